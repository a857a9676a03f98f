/*
 * Exception for networking errors in document conversion; the parameterless constructor supplies a
 * message saying the object is configured not to call a web service.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.RT.API.Document.Conversion
{
    [Serializable]
    public class MIVONEXDocumentNetworkingException : MIVONEX.Common.Utilities.Exceptions.MIVONEXException
    {
        public MIVONEXDocumentNetworkingException()
            : base("The object is configured to not call a web service.")
        { }

        public MIVONEXDocumentNetworkingException(string message)
            : base(message)
        { }

        public MIVONEXDocumentNetworkingException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Deserialization constructor required for the Serializable attribute to work.
        /// </summary>
        protected MIVONEXDocumentNetworkingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
