/*
 * Defines the SDK's own exception type. Every constructor except the serialization one puts a
 * fixed prefix in front of the message, joining any caller text with " - ". VantageApiClient
 * throws it for lookup failures, SSL failures and errors that come back out of tasks.
 */
using System;
using System.Runtime.Serialization;

namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk
{
    [Serializable]
    public class VantageApiClientExceptions : Exception
    {
        public static readonly string vantageErr = "Inner Vantage exception";

        public VantageApiClientExceptions() : base(vantageErr) { }

        public VantageApiClientExceptions(string message)
            : base($"{vantageErr} - {message}") { }

        public VantageApiClientExceptions(string message, Exception innerException)
            : base($"{vantageErr} - {message}", innerException) { }

        protected VantageApiClientExceptions(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
