/*
 * Declares a data-free MIVONEXException subtype whose four constructors, including the protected
 * serialization one, pass their arguments straight to the base.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXDbInterceptionException : MIVONEXException
    {
        protected MIVONEXDbInterceptionException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public MIVONEXDbInterceptionException() { }

        public MIVONEXDbInterceptionException(string message) : base(message) { }

        public MIVONEXDbInterceptionException(string message, Exception inner) : base(message, inner) { }
    }
}
