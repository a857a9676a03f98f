/*
 * Declares a MIVONEXException subtype with nothing but forwarding constructors, including the
 * protected serialization one, so the base decides everything about message, inner exception and
 * what is serialized.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXWorkItemLockingException : MIVONEXException
    {
        #region Constructors

        public MIVONEXWorkItemLockingException() { }

        public MIVONEXWorkItemLockingException(string message) : base(message) { }

        public MIVONEXWorkItemLockingException(string message, Exception innerException) : base(message, innerException) { }


        protected MIVONEXWorkItemLockingException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
