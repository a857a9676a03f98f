/*
 * Declares an exception derived directly from Exception, so it sits outside the MIVONEXException
 * hierarchy and has no ErrorCode; it has no fields, and its GetObjectData override only delegates,
 * so serialization stores just what Exception stores.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class RESTServiceException : Exception
    {
        public RESTServiceException()
            : base()
        {
        }

        public RESTServiceException(string message)
            : base(message)
        {
        }

        public RESTServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected RESTServiceException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        public override void GetObjectData(SerializationInfo serializationInfo, StreamingContext streamingContext)
        {
            base.GetObjectData(serializationInfo, streamingContext);
        }
    }
}
