/*
 * Declares a MIVONEXException subtype that adds no data and differs from its base only by type;
 * every constructor forwards its arguments unchanged, including the protected one the serializer
 * calls.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXClaimsSearchException : MIVONEXException
    {
        #region Constructors
        public MIVONEXClaimsSearchException() { }

        protected MIVONEXClaimsSearchException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
        public MIVONEXClaimsSearchException(string message) : base(message) { }

        public MIVONEXClaimsSearchException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #endregion

    }
}
