/*
 * Declares a message-only exception outside the MIVONEXException hierarchy, so a catch for that
 * base lets it pass; each constructor forwards unchanged to Exception, and the protected
 * info/context one is what a formatter calls when deserializing.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class ActivityProcessingException : Exception
    {
        #region Constructors

        public ActivityProcessingException() { }

        // This constructor is needed for serialization.
        protected ActivityProcessingException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        public ActivityProcessingException(string message)
            : base(message)
        {
        }

        public ActivityProcessingException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion

    }
}
