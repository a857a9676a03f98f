/*
 * Declares a subtype of MIVONEXUpdateException that adds nothing, so handlers for
 * MIVONEXUpdateException or MIVONEXException also receive it; it has no (code, message)
 * constructor, so ErrorCode can only be set through the property.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXConcurrencyException : MIVONEXUpdateException
    {
        #region Constructors

        public MIVONEXConcurrencyException() { }

        public MIVONEXConcurrencyException(string message) : base(message) { }

        public MIVONEXConcurrencyException(string message, Exception innerException)
            : base(message, innerException)
        { }


        protected MIVONEXConcurrencyException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
