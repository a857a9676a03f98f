/*
 * Serves as the common base for most exception types in this namespace and adds a settable
 * ErrorCode. The GetObjectData override only delegates and the protected constructor reads
 * nothing, so ErrorCode is not written to the serialization stream and is at its default after
 * deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXException : Exception
    {
        #region Constructors
        public MIVONEXException() { }

        public ErrorCode ErrorCode { get; set; }

        protected MIVONEXException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context)
        {
        }
        public MIVONEXException(string message) : base(message) { }

        public MIVONEXException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #endregion

        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
