/*
 * Declares a MIVONEXException subtype that can carry an ErrorCode through its (code, message)
 * constructor; MIVONEXConcurrencyException derives from it, so a handler for this type also
 * catches concurrency failures.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXUpdateException : MIVONEXException
    {
        #region Constructors

        public MIVONEXUpdateException() { }

        public MIVONEXUpdateException(ErrorCode code, string message) : base(message)
        {
            ErrorCode = code;
        }

        public MIVONEXUpdateException(string message) : base(message) { }

        public MIVONEXUpdateException(string message, Exception innerException)
            : base(message, innerException)
        { }


        protected MIVONEXUpdateException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
