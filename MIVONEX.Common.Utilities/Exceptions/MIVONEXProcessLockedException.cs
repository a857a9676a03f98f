/*
 * Declares a MIVONEXException subtype with only forwarding constructors, giving callers a distinct
 * type to catch; since nothing is added, serialization and ErrorCode behave exactly as in the
 * base.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXProcessLockedException : MIVONEXException
    {
        #region Constructors

        public MIVONEXProcessLockedException() { }

        public MIVONEXProcessLockedException(string message) : base(message) { }

        public MIVONEXProcessLockedException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected MIVONEXProcessLockedException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
