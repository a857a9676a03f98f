/*
 * Declares a MIVONEXException subtype with no extra data; MIVONEXExceptionHelper builds it from
 * failed HTTP requests and MIVONEXUnauthorizedException derives from it, so catching this type
 * also catches unauthorized failures.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXCommunicationException : MIVONEXException
    {
        #region Constructors

        public MIVONEXCommunicationException() { }

        public MIVONEXCommunicationException(string message) : base(message) { }

        public MIVONEXCommunicationException(string message, Exception innerException)
            : base(message, innerException)
        { }


        protected MIVONEXCommunicationException(
           SerializationInfo info,
           StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
