/*
 * Rebuilds a server-side failure from an HTTP error response. OwinServiceErrorData mirrors the
 * JSON error body; OwinServiceExceptionHelper reads and deserializes the body, and
 * GetExceptionFromResponseOrResult then either recreates the exception type the server named, with
 * an OwinServiceException holding the server's message, stack trace and status code as its inner
 * exception, or returns an OwinServiceException, or a MIVONEXUnauthorizedException for
 * authentication failures. GetOwinErrorAsync reads the body asynchronously and catches any read or
 * parse failure; HandleOwinServiceError blocks on the read and catches only the JSON exceptions
 * and AggregateException.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MIVONEX.Common.Utilities.Exceptions
{
    /// <summary>
    /// Properties are matched to the JSON fields by name; a field missing from the body leaves its
    /// property null.
    /// </summary>
    public class OwinServiceErrorData
    {
        public string ExceptionType { get; set; }

        public string Message { get; set; }

        public string ExceptionMessage { get; set; }

        public string StackTrace { get; set; }
    }

    [Serializable]
    public class OwinServiceException : Exception
    {
        /// <summary>
        /// Set only by the constructors that take a stackTrace argument.
        /// </summary>
        private string _stackTrace;

        /// <summary>
        /// Returns only the supplied text, never the runtime trace, so an instance built without a
        /// stackTrace argument reports null even after it has been thrown.
        /// </summary>
        public override string StackTrace
        {
            get { return _stackTrace; }
        }

        public OwinServiceException()
            : base()
        {
        }

        public OwinServiceException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructors without a responseCode leave ResponseCode at 0, which is not a defined
        /// HttpStatusCode member.
        /// </summary>
        public OwinServiceException(string message, HttpStatusCode responseCode)
            : base(message)
        {
            ResponseCode = responseCode;
        }

        public OwinServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public OwinServiceException(string message, Exception innerException, HttpStatusCode responseCode)
            : base(message, innerException)
        {
            ResponseCode = responseCode;
        }

        /// <summary>
        /// Neither the stack trace text nor ResponseCode is restored here or written by
        /// GetObjectData, so after deserialization they read null and 0.
        /// </summary>
        protected OwinServiceException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        public OwinServiceException(string message, string stackTrace)
            : base(message)
        {
            _stackTrace = stackTrace;
        }

        public OwinServiceException(string message, string stackTrace, HttpStatusCode responseCode)
            : base(message)
        {
            _stackTrace = stackTrace;
            ResponseCode = responseCode;
        }

        public OwinServiceException(string message, Exception innerException, string stackTrace)
            : base(message, innerException)
        {
            _stackTrace = stackTrace;
        }

        public OwinServiceException(string message, Exception innerException, string stackTrace, HttpStatusCode responseCode)
            : base(message, innerException)
        {
            _stackTrace = stackTrace;
            ResponseCode = responseCode;
        }

        public HttpStatusCode ResponseCode { get; private set; }

        public override void GetObjectData(SerializationInfo serializationInfo, StreamingContext streamingContext)
        {
            base.GetObjectData(serializationInfo, streamingContext);
        }
    }

    public static class OwinServiceExceptionHelper
    {
        /// <summary>
        /// Reads the body without blocking and returns, rather than throws, the exception the
        /// caller should raise; a null Content gives a null body string, which is still passed to
        /// the deserializer, and any failure there other than the two JSON exceptions lands in the
        /// general catch.
        /// </summary>
        public static async Task<Exception> GetOwinErrorAsync(HttpResponseMessage response)
        {
            if (response == null)
                throw new ArgumentNullException("response");

            var result = response.Content == null ? null : await response.Content.ReadAsStringAsync();
            OwinServiceErrorData owinServiceErrorData = null;
            try
            {
                // Non-JSON text lands in the first catch and leaves owinServiceErrorData null,
                // which sends the response through the no-body path of
                // GetExceptionFromResponseOrResult.
                owinServiceErrorData = JsonConvert.DeserializeObject<OwinServiceErrorData>(result);
            }
            catch (JsonReaderException)
            {
                //If the result has no data after the operation or was not a serialized object, no exception should be thrown, will treat it below
            }
            catch (JsonSerializationException jsonSerialzationException)
            {
                // JSON that parses but cannot be mapped onto OwinServiceErrorData ends here: a 401
                // becomes MIVONEXUnauthorizedException with Error "Unknown", anything else an
                // OwinServiceException describing the request, with no status code.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new MIVONEXUnauthorizedException("Unauthorized response status", jsonSerialzationException) { Error = "Unknown" };
                }
                return new OwinServiceException(GetExceptionMessageFromRequest(response, result), jsonSerialzationException);
            }
            catch (Exception genericException)
            {
                // Any other failure takes the same 401-or-not choice, again without a status code
                // on the OwinServiceException.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new MIVONEXUnauthorizedException("Unauthorized response status", genericException) { Error = "Unknown" };
                }
                return new OwinServiceException(GetExceptionMessageFromRequest(response, result), genericException);
            }

            return GetExceptionFromResponseOrResult(response, owinServiceErrorData, result);
        }

        /// <summary>
        /// Synchronous counterpart of GetOwinErrorAsync: .Result blocks the calling thread until
        /// the body is read, and a failed read surfaces as the AggregateException caught below.
        /// </summary>
        public static Exception HandleOwinServiceError(HttpResponseMessage response)
        {
            if (response == null)
                throw new ArgumentNullException("response");

            string result = null;
            OwinServiceErrorData owinServiceErrorData = null;
            try
            {
                // Reading and parsing share one try, so if the read fails result stays null and
                // the message built in the catch shows an empty response body.
                result = response.Content.ReadAsStringAsync().Result;
                owinServiceErrorData = JsonConvert.DeserializeObject<OwinServiceErrorData>(result);
            }
            catch (JsonReaderException)
            {
                //If the result has no data after the operation or was not a serialized object, no exception should be thrown, will treat it below
            }
            catch (JsonSerializationException jsonSerialzationException)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new MIVONEXUnauthorizedException("Unauthorized response status", jsonSerialzationException) { Error = "Unknown" };
                }
                return new OwinServiceException(GetExceptionMessageFromRequest(response, result), jsonSerialzationException, response.StatusCode);
            }
            catch (AggregateException aggregateException)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new MIVONEXUnauthorizedException("Unauthorized response status", aggregateException) { Error = "Unknown" };
                }
                return new OwinServiceException(GetExceptionMessageFromRequest(response, result), aggregateException, response.StatusCode);
            }

            return GetExceptionFromResponseOrResult(response, owinServiceErrorData, result);
        }

        /// <summary>
        /// Decides the final exception. Without a parsed body or an ExceptionType it looks for an
        /// authentication error; otherwise it tries to create the named type by reflection and
        /// keeps the OwinServiceException built from the body whenever that type can't be used.
        /// </summary>
        private static Exception GetExceptionFromResponseOrResult(HttpResponseMessage response, OwinServiceErrorData owinServiceErrorData, string result)
        {
            if (owinServiceErrorData == null || owinServiceErrorData.ExceptionType == null)
            {
                var authError = TryGetAuthError(result);
                // Only a 400 whose body has an error field becomes unauthorized:
                // {"error":"invalid_grant","error_description":"d"} gives Error "invalid_grant"
                // and ErrorDescription "d"; a 401 without a usable body gets the generic
                // OwinServiceException below.
                if (response.StatusCode == HttpStatusCode.BadRequest && authError?.error != null)
                {
                    return new MIVONEXUnauthorizedException(authError.error, authError.error_description);
                }
                return new OwinServiceException(GetExceptionMessageFromRequest(response, result), response.StatusCode);
            }

            // Example: ExceptionMessage "Order not found" gives "Order not found - See inner
            // exception for details."; an empty ExceptionMessage uses Message unchanged, such as
            // "An error has occurred.".
            var message = (string.IsNullOrEmpty(owinServiceErrorData.ExceptionMessage)) ?
                owinServiceErrorData.Message :
                string.Format("{0} - See inner exception for details.", owinServiceErrorData.ExceptionMessage);

            // Built from ExceptionMessage and the server's stack trace, not from message; it is
            // the fallback result and, when ExceptionMessage is set, the inner exception of the
            // recreated one.
            var owinServiceException = new OwinServiceException(owinServiceErrorData.ExceptionMessage, owinServiceErrorData.StackTrace, response.StatusCode);

            // Type.GetType returns null for a name it cannot resolve; a name without an assembly
            // qualifier is looked up only in the calling assembly and the core library, so other
            // types fall back to owinServiceException.
            var exceptionType = Type.GetType(owinServiceErrorData.ExceptionType);

            Exception returnException = owinServiceException;

            if (exceptionType != null)
            {
                // Abstract types and interfaces can't be instantiated and non-Exception types
                // can't be cast to Exception, so all of these keep the fallback.
                if (exceptionType.IsAbstract || exceptionType.IsInterface || !typeof(Exception).IsAssignableFrom(exceptionType))
                {
                    returnException = owinServiceException;
                }
                else
                {
                    try
                    {
                        if (string.IsNullOrEmpty(owinServiceErrorData.ExceptionMessage))
                        {
                            // With no ExceptionMessage only a (string) constructor is sought, so
                            // no inner exception is attached and the server stack trace is not
                            // carried.
                            returnException = (Exception)Activator.CreateInstance(exceptionType, message);
                        }
                        else
                        {
                            // Needs a public (string, Exception) constructor on the named type;
                            // System.InvalidOperationException, for example, has one and gets
                            // owinServiceException as its inner exception.
                            returnException = (Exception)Activator.CreateInstance(exceptionType, message, owinServiceException);
                        }
                    }
                    catch (MissingMethodException)
                    {
                        // Raised by Activator.CreateInstance when the type has no constructor
                        // matching those arguments.
                        returnException = owinServiceException;
                    }
                }
            }

            return returnException;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "If this isn't a json, null is enough.")]
        private static AuthenticationError TryGetAuthError(string result)
        {
            try
            {
                // Any failure, including a null or non-JSON result, returns null; the caller tests
                // authError?.error, so null here just skips the 400 branch.
                return JsonConvert.DeserializeObject<AuthenticationError>(result);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a multi-line diagnostic text; a 404 with reason "Not Found" and body "x" gives
        /// the lines "Requested url: &lt;uri&gt;", "ReasonPhrase: Not Found", "HTTP Response:
        /// NotFound", "Response body: x", and the ReasonPhrase line is left out when the phrase is
        /// empty.
        /// </summary>
        private static string GetExceptionMessageFromRequest(HttpResponseMessage response, string result)
        {
            var sb = new StringBuilder();
            // Precondition: response.RequestMessage must be non-null, since its RequestUri is read
            // directly.
            sb.AppendLine(string.Format("Requested url: {0}", response.RequestMessage.RequestUri));
            if (!string.IsNullOrEmpty(response.ReasonPhrase))
            {
                sb.AppendLine(string.Format("ReasonPhrase: {0}", response.ReasonPhrase));
            }
            sb.AppendLine(string.Format("HTTP Response: {0}", response.StatusCode));
            sb.AppendLine(string.Format("Response body: {0}", result));
            return sb.ToString();
        }

        /// <summary>
        /// Shape of an authentication error body; the lower-case property names are the JSON field
        /// names error and error_description.
        /// </summary>
        internal class AuthenticationError
        {
            public string error { get; set; }
            public string error_description { get; set; }
        }
    }
}
