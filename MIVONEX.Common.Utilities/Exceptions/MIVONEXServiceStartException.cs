/*
 * Declares a MIVONEXException subtype that carries nothing beyond message and inner exception; the
 * protected constructor exists for the formatter, and with no GetObjectData override of its own,
 * serialization follows the base.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXServiceStartException : MIVONEXException
    {
        public MIVONEXServiceStartException() { }

        // This constructor is needed for serialization.
        protected MIVONEXServiceStartException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        public MIVONEXServiceStartException(string message)
            : base(message)
        {
        }

        public MIVONEXServiceStartException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
