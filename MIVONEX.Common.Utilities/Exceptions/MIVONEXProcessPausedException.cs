/*
 * Declares a stateless MIVONEXException subtype whose public and protected constructors map one to
 * one onto the base's, so being caught by type is the only way it differs from MIVONEXException.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXProcessPausedException : MIVONEXException
    {
        #region Constructors

        public MIVONEXProcessPausedException() { }

        public MIVONEXProcessPausedException(string message) : base(message) { }

        public MIVONEXProcessPausedException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected MIVONEXProcessPausedException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
