/*
 * Declares an exception that derives straight from Exception rather than MIVONEXException, so
 * handlers catching MIVONEXException do not receive it; it adds no data, and the Serializable
 * attribute with the protected constructor lets a formatter rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class ActivityInitializationException : Exception
    {
        #region Constructors

        public ActivityInitializationException() { }

        // This constructor is needed for serialization.
        protected ActivityInitializationException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        public ActivityInitializationException(string message)
            : base(message)
        {
        }

        public ActivityInitializationException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion
    }
}
