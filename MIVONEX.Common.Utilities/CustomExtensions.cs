/*
 * Extension methods that block on an HTTP response task and turn the response into a deserialized
 * value or a stream, plus a request copier. GetResult and GetStream record the status code first
 * and read content only on a success status. On failure they throw the exception that
 * OwinServiceExceptionHelper.HandleOwinServiceError builds from the response. The parameterless
 * GetResult overload forwards with throwExceptions left at true, so it throws on every non-success
 * status.
 */
#define CODE_ANALYSIS
using MIVONEX.Common.Utilities.Exceptions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace MIVONEX.Common.Utilities
{
    public static partial class CustomExtensions
    {
        /// <summary>
        /// Content is deserialized only for a success status with non-null content. With
        /// throwExceptions false, a non-success status returns without throwing only when it is
        /// 401: the result is default(TResult) and statusCode holds 401. Every other non-success
        /// status throws either way.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        public static TResult GetResult<TResult>(this Task<HttpResponseMessage> task, out HttpStatusCode statusCode, bool throwExceptions = true)
        {
            var result = default(TResult);
            // The using disposes the response, so the content has to be read and deserialized
            // inside this block.
            using (var response = task.GetResultSynchronous())
            {
                //this is in case caller does not care about the actual result and only wants the statusCode
                statusCode = response.StatusCode;
                if (response.IsSuccessStatusCode && response.Content != null)
                {
                    result = Newtonsoft.Json.JsonConvert.DeserializeObject<TResult>(response.Content.ReadAsStringAsync().GetResultSynchronous(), JsonHelper.GetDefaultJSONSerializerSetting());
                }
                else if (throwExceptions)
                {
                    throw OwinServiceExceptionHelper.HandleOwinServiceError(response);
                }
                else if (statusCode == HttpStatusCode.Unauthorized)
                {
                }
                else
                {
                    throw OwinServiceExceptionHelper.HandleOwinServiceError(response);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a new request with the same method, URI, version, properties and request headers;
        /// Content and its headers are not copied. Header values go through
        /// TryAddWithoutValidation, so they are carried over without being parsed again. The caller
        /// owns and disposes the returned message.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Disposed in caller")]
        public static HttpRequestMessage Clone(this HttpRequestMessage contentRequestMessage)
        {
            if (contentRequestMessage == null)
            {
                throw new ArgumentNullException("contentRequestMessage");
            }

            var requestMessage = new HttpRequestMessage(contentRequestMessage.Method, contentRequestMessage.RequestUri);
            requestMessage.Version = contentRequestMessage.Version;

            foreach (var contentRequestMessageProperty in contentRequestMessage.Properties)
            {
                requestMessage.Properties.Add(contentRequestMessageProperty);
            }

            foreach (var contentRequestMessageHeader in contentRequestMessage.Headers)
            {
                requestMessage.Headers.TryAddWithoutValidation(contentRequestMessageHeader.Key, contentRequestMessageHeader.Value);
            }

            return requestMessage;
        }

        public static TResult GetResult<TResult>(this Task<HttpResponseMessage> task)
        {
            HttpStatusCode statusCode;
            return task.GetResult<TResult>(out statusCode);
        }

        /// <summary>
        /// The response is not disposed here: the returned stream comes from its content, and
        /// disposing the response would dispose that content too. With throwExceptions false, any
        /// failure status returns null with statusCode set.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        public static Stream GetStream(this Task<HttpResponseMessage> task, out HttpStatusCode statusCode, bool throwExceptions = true)
        {
            var response = task.GetResultSynchronous();
            //this is in case caller does not care about the actual result and only wants the statusCode
            statusCode = response.StatusCode;
            Stream result = null;
            if (response.IsSuccessStatusCode)
            {
                result = response.Content.ReadAsStreamAsync().GetResultSynchronous();
            }
            else if (throwExceptions)
            {
                throw OwinServiceExceptionHelper.HandleOwinServiceError(response);
            }

            return result;
        }
    }
}
