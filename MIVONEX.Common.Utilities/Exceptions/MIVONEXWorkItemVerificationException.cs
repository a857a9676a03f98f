/*
 * Declares an exception deriving from MIVONEXException that adds no data or behaviour; its four
 * constructors map one to one onto the base's, the protected one being used when a formatter
 * rebuilds an instance.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXWorkItemVerificationException : MIVONEXException
    {
        #region Constructors

        public MIVONEXWorkItemVerificationException() { }

        protected MIVONEXWorkItemVerificationException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
        public MIVONEXWorkItemVerificationException(string message) : base(message) {}

        public MIVONEXWorkItemVerificationException(string message, Exception innerException)
            : base(message, innerException) {}

        #endregion
    }
}
