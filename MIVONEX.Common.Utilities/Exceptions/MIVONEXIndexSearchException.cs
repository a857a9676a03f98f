/*
 * Declares a MIVONEXException subtype adding no state, told apart from other failures only by its
 * type; the protected constructor passes serialized data to the base and the public ones forward
 * message and inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXIndexSearchException : MIVONEXException
    {
        #region Constructors
        public MIVONEXIndexSearchException() { }

        protected MIVONEXIndexSearchException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
        public MIVONEXIndexSearchException(string message) : base(message) { }

        public MIVONEXIndexSearchException(string message, Exception innerException)
            : base(message, innerException)
        { }

        #endregion

    }
}
