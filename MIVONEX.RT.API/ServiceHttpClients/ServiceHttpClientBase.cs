using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MIVONEX.Common.Interfaces.Http;
using MIVONEX.Common.Utilities;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.Common.Utilities.Extensions;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    /// <summary>
    ///     base http client that will handle transparent authentication on the consumer's behalf.
    /// </summary>
    internal class ServiceHttpClientBase : HttpClient, IHttpClient
    {
        public const string APPLICATION_JSON = "application/json";

        #region member variables

        /// <summary>
        ///     Provides a lock object for thread safety
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        ///     of this object
        /// </summary>
        private readonly Authenticator _authenticator;

        #endregion //member varaiables

        #region constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ServiceHttpClientBase" /> class.
        /// </summary>
        /// <param name="handler">The handler.</param>
        /// <param name="baseUri">Service base URL.</param>
        /// <param name="authenticator">The authenticator.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public ServiceHttpClientBase(HttpMessageHandler handler, Uri baseUri, Authenticator authenticator)
            : base(handler, false)
        {
            // New up the HttpClient with the handler, but DON'T dispose the handler when you are finished

            if (baseUri != null)
                BaseAddress = EnsureTrailingSlash(baseUri);

            // A null authenticator is rejected, while a null baseUri is allowed and leaves
            // BaseAddress unset. In that case every url passed in must be absolute.
            _authenticator = authenticator ?? throw new ArgumentNullException("authenticator");

            InitializeSetting();
        }

        /// <summary>
        ///     Ensures the trailing slash.
        /// </summary>
        /// <param name="serviceBaseUrl">The service base URL.</param>
        /// <returns></returns>
        private static Uri EnsureTrailingSlash(Uri serviceBaseUrl)
        {
            var serviceUrlString = serviceBaseUrl.AbsoluteUri.Trim();
            return serviceUrlString.EndsWith("/") ? serviceBaseUrl : new Uri(serviceUrlString + "/");
        }

        /// <summary>
        ///     Initializes the setting.
        /// </summary>
        private void InitializeSetting()
        {
            // The lock is static, so header changes and authentication are serialized across every
            // instance of this class, not just this one.
            lock (_lock)
            {
                // Requests are sent without an Expect: 100-continue header, so bodies go out
                // without waiting for an interim response.
                DefaultRequestHeaders.ExpectContinue = false;

                //for keeping the TCP-IP connection open and reduce latency due to reconnection
                DefaultRequestHeaders.Add("Connection", "Keep-alive");
            }

            //ServicePointManager.UseNagleAlgorithm indicates whether the Nagle algorithm is used.
            //Setting it to true enables the Nagle algorithm; setting it to false disables the Nagle algorithm,
            //which improves the latency and optimizes larger data transfers. The default is true.
            ServicePointManager.UseNagleAlgorithm = true;

            //A false value speeds up the client/server connection because the client will not wait for the server to respond.
            ServicePointManager.Expect100Continue = false;
        }

        #endregion //constructors

        #region authentication

        /// <summary>
        ///     Gets the authenticator.
        /// </summary>
        /// <returns></returns>
        private Authenticator GetAuthenticator()
        {
            return _authenticator;
        }

        /// <summary>
        ///     Authenticates the specified if required.
        /// </summary>
        private void AuthenticateIfNeeded()
        {
            // Holding the shared lock makes concurrent 401s authenticate one after another instead
            // of racing on the same authenticator and header.
            lock (_lock)
            {
                // With no token yet a full Authenticate is done; once a token exists only a
                // refresh is tried. Either way the header is then rebuilt from whatever token
                // results.
                if (GetAuthenticator().AuthenticationToken == null)
                    GetAuthenticator().Authenticate();
                else

                    GetAuthenticator().RefreshAuthentication();

                AddHeaderIfAuthenticated();
            }
        }

        /// <summary>
        ///     Adds the header if authenticated.
        /// </summary>
        private void AddHeaderIfAuthenticated()
        {
            var token = GetAuthenticator().AuthenticationToken;

            // With no token the request goes out without an Authorization header. The 401 that
            // follows is what triggers the first authentication.
            if (token == null) return;

            lock (_lock)
            {
                // The header lives in DefaultRequestHeaders, so it applies to every later request
                // from this instance that doesn't set its own.
                DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.Id);
            }
        }

        #endregion //authentication

        #region get streams

        public Stream GetStream(string url)
        {
            return GetWrappedStreamAsync(url).GetResultFromTask();
        }

        public async Task<StreamResponse> GetWrappedStreamAsync(string url)
        {
            // Every public call follows the same pattern: set the header from the current token,
            // send, and on 401 authenticate and send exactly once more. A second 401 is not
            // retried.
            AddHeaderIfAuthenticated();
            var response = await GetStreamResponseAsync(url).ConfigureAwait(false);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // The 401 response is disposed before the retry so its connection is released. The
                // retried response replaces it.
                response.Dispose();
                AuthenticateIfNeeded();

                response = await GetStreamResponseAsync(url).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    // Only a failed retry throws here. A non-success first attempt other than 401
                    // falls through to the stream check below.
                    var exception = OwinServiceExceptionHelper.HandleOwinServiceError(response.HttpResponseMessage);
                    response.Dispose();
                    throw exception;
                }
            }

            // When the response carries no stream, it is disposed here and the caller gets null
            // instead of an error. Otherwise the caller owns the returned response and must
            // dispose it.
            if (!response.HasStream)
            {
                response.Dispose();
                return null;
            }

            return response;
        }


        private async Task<StreamResponse> GetStreamResponseAsync(string url)
        {

            HttpResponseMessage response = null;
            try
            {
                // ResponseHeadersRead returns as soon as headers arrive, so the body is streamed
                // rather than buffered. The response is kept with the stream because it must stay
                // undisposed while the stream is read.
                response = await base.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    return new StreamResponse(await response.Content.ReadAsStreamAsync().ConfigureAwait(false),
                       response);
                }
                return new StreamResponse(null, response);
            }
            catch (Exception)
            {
                // Disposed only on failure. On success, ownership passes to the returned
                // StreamResponse.
                response?.Dispose();
                throw;
            }
        }

        #endregion //get streams

        #region get 

        /// <summary>
        ///     gets the specified URL.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="url">Relative URL</param>
        /// <returns>
        ///     the type that was asked for.
        /// </returns>
        public TResult Get<TResult>(string url)
        {
            AddHeaderIfAuthenticated();

            // The first attempt suppresses exceptions so a 401 is reported through status instead
            // of thrown. The retry is called without that flag.
            var result = base.GetAsync(url).GetResult<TResult>(out var status, throwExceptions: false);

            if (status == HttpStatusCode.Unauthorized)
            {
                AuthenticateIfNeeded();

                result = base.GetAsync(url).GetResult<TResult>(out status, sync: true);
            }

            return result;
        }

        /// <summary>
        /// gets asynchronously
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="url">Relative URL</param>
        /// <returns>the type that was asked for</returns>
        public async Task<TResult> GetAsync<TResult>(string url) where TResult : class
        {
            AddHeaderIfAuthenticated();

            var response = await base.GetAsync(url).ConfigureAwait(false);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                AuthenticateIfNeeded();
                response = await base.GetAsync(url).ConfigureAwait(false);
            }

            // 404 is returned as null instead of an error, which is why TResult is constrained to
            // class.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            await response.ThrowOwinServiceErrorAsync().ConfigureAwait(false);

            // A string is returned as the raw body instead of being JSON-deserialized. The cast
            // through object is needed because TResult is generic.
            if (typeof(TResult) == typeof(string))
            {
                return (TResult)(object)(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }

            return await DeserializeJsonAsync<TResult>(response.Content).ConfigureAwait(false);

        }

        public HttpResponseMessage Get(string url)
        {
            AddHeaderIfAuthenticated();

            // Blocks on the task. The raw response is returned whatever its status, and the caller
            // checks it and disposes it.
            var result = base.GetAsync(url).Result;

            if (result.StatusCode == HttpStatusCode.Unauthorized)
            {
                AuthenticateIfNeeded();

                result = base.GetAsync(url).Result;
            }

            return result;

        }

        #endregion //get

        #region send async

        /// <summary>
        ///     Sends the asynchronous.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="contentGenerator">because a string content can only be used once, we need to generate it again from the original objects you can i.e. clone
        ///     the request before you call get result.</param>
        /// <returns>result</returns>
        public HttpResponseMessage Send(HttpRequestMessage request, Func<HttpContent> contentGenerator)
        {
            AddHeaderIfAuthenticated();

            HttpResponseMessage result;
            // The generator is called once per attempt because content cannot be sent twice. Each
            // instance is disposed by its using block after its send.
            using (var stringContent = contentGenerator())
            {
                request.Content = stringContent;

                result = base.SendAsync(request).Result;

                if (result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    AuthenticateIfNeeded();

                    // The first send leaves the old Authorization header on this request, and a
                    // header already on a request takes precedence over DefaultRequestHeaders.
                    // Removing it from the clone lets the header just refreshed by
                    // AuthenticateIfNeeded apply.
                    request = request.Clone();

                    request.Headers.Remove("authorization");
                    using (var retryContent = contentGenerator())
                    {
                        request.Content = retryContent;
                        result = base.SendAsync(request).Result;
                    }

                }
            }
            return result;
        }

        public Stream GetStream(string url, Func<HttpContent> contentGenerator, out HttpResponseMessage response)
        {
            AddHeaderIfAuthenticated();
            using (var content = contentGenerator())
            {
                // The POST body comes from the generator and is regenerated for the retry. Any
                // non-success after the retry throws below.
                response = base.PostAsync(url, content).GetResultSynchronous();
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    AuthenticateIfNeeded();
                    using (var retryContent = contentGenerator())
                    {
                        response = base.PostAsync(url, retryContent).GetResultSynchronous();
                    }
                }

                if (response.IsSuccessStatusCode)
                {
                    // The returned stream belongs to the response handed back through the out
                    // parameter, so the caller must keep that response alive while reading and
                    // dispose it afterwards.
                    return response.Content.ReadAsStreamAsync().GetResultSynchronous();
                }
                throw OwinServiceExceptionHelper.HandleOwinServiceError(response);
            }
        }

        #endregion //send async

        #region post

        /// <summary>
        ///     posts the specified URL. always sets the content type to json.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <typeparam name="TContentType"></typeparam>
        /// <param name="url">Relative URL</param>
        /// <param name="contentGenerator">because a string content can only be used once, we need to generate it again from the original objects you can i.e. clone
        ///     the request before you call get result.</param>
        /// <returns>the type that was asked for</returns>
        public TResult Post<TResult, TContentType>(string url, Func<TContentType> contentGenerator)
            where TContentType : HttpContent
        {
            AddHeaderIfAuthenticated();
            TResult result;
            using (var content = contentGenerator())
            {
                // The first attempt suppresses exceptions so a 401 can be seen through status.
                // Only a 401 triggers the retry with fresh content.
                result = base.PostAsync(url, content).GetResult<TResult>(out var status, throwExceptions: false);

                if (status == HttpStatusCode.Unauthorized)
                {
                    AuthenticateIfNeeded();
                    using (var lprofileContent = contentGenerator())
                    {
                        result = base.PostAsync(url, lprofileContent).GetResult<TResult>(out status, sync: true);
                    }
                }
            }
            return result;
        }


        /// <summary>
        ///     posts asynchronous.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="url">live profile iUrl</param>
        /// <param name="contentGenerator">because a string content can only be used once, we need to generate it again from the original objects you can i.e. clone
        ///     the request before you call get result.</param>
        /// <returns>reuslt</returns>
        public async Task<TResult> PostAsync<TResult>(string url, Func<HttpContent> contentGenerator)
        {
            AddHeaderIfAuthenticated();
            using (var content = contentGenerator())
            {
                var response = await base.PostAsync(url, content).ConfigureAwait(false);

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    AuthenticateIfNeeded();
                    // Fresh content for the retry. The first instance is disposed with the outer
                    // using block.
                    using (var clone = contentGenerator())
                    {
                        response = await base.PostAsync(url, clone).ConfigureAwait(false);
                    }
                }

                // Errors from the final response, whether first attempt or retry, are raised
                // before deserialization is tried.
                await response.ThrowOwinServiceErrorAsync().ConfigureAwait(false);

                return await DeserializeJsonAsync<TResult>(response.Content).ConfigureAwait(false);
            }
        }

        /// <summary>
        ///     posts asynchronous.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="url">live profile iUrl</param>
        /// <param name="eTag">the E tag.</param>
        /// <param name="contentGenerator">because a string content can only be used once, we need to generate it again from the original objects you can i.e. clone
        ///     the request before you call get result.</param>
        /// <returns>
        ///     reuslt
        /// </returns>
        public async Task<ETagResult<TResult>> PostAsync<TResult>(string url, string eTag, Func<HttpContent> contentGenerator)
        {
            return await SendRequestAsync<TResult>(HttpMethod.Post, url, eTag, contentGenerator).ConfigureAwait(false);
        }


        /// <summary>
        ///     Gets the request MSG.
        /// </summary>
        /// <param name="httpMethod">The HTTP method.</param>
        /// <param name="url">The URL.</param>
        /// <param name="eTag">The E tag.</param>
        /// <param name="contentGenerator">because a string content can only be used once, we need to generate it again from the original objects you can i.e. clone
        ///     the request before you call get result.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The http client disposes these messages for us")]
        private static HttpRequestMessage GetRequestMsg(HttpMethod httpMethod, string url, string eTag, Func<HttpContent> contentGenerator)
        {
            HttpRequestMessage msg = new HttpRequestMessage(httpMethod, url);

            // The If-Match header carries the caller's eTag so the server can reject the change if
            // the resource has changed since.
            msg.Headers.AddAsIfMatchHeader(eTag);

            // A null generator is allowed and sends the request with no body, for example a
            // DELETE.
            if (contentGenerator != null)
            {
                msg.Content = contentGenerator();
            }

            return msg;
        }

        /// <summary>
        ///     Sends the specified MSG.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="msg">The MSG.</param>
        /// <param name="contentGenerator">because a string content can only be used once, we need to generate it again from the original objects you can i.e. clone
        ///     the request before you call get result.</param>
        /// <returns></returns>
        public async Task<TResult> SendAsync<TResult>(HttpRequestMessage msg, Func<HttpContent> contentGenerator)
        {
            AddHeaderIfAuthenticated();

            // The content is replaced from the generator, so any content already on msg is
            // overwritten.
            msg.Content = contentGenerator();
            HttpResponseMessage response = await base.SendAsync(msg).ConfigureAwait(false);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                AuthenticateIfNeeded();
                // A request message that has been sent cannot be sent again, so the retry goes out
                // on a clone with the stale Authorization header removed, letting the refreshed
                // default header apply.
                HttpRequestMessage cloneMsg = msg.Clone();
                cloneMsg.Headers.Remove("authorization");
                cloneMsg.Content = contentGenerator();

                response = await base.SendAsync(cloneMsg).ConfigureAwait(false);
            }

            await response.ThrowOwinServiceErrorAsync().ConfigureAwait(false);

            return await DeserializeJsonAsync<TResult>(response.Content).ConfigureAwait(false);

        }


        public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage msg, Func<HttpContent> contentGenerator)
        {
            AddHeaderIfAuthenticated();

            // Unlike SendAsync<TResult>, the response is returned as is, without error checking,
            // and the caller must inspect and dispose it.
            msg.Content = contentGenerator();
            HttpResponseMessage response = await base.SendAsync(msg).ConfigureAwait(false);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                AuthenticateIfNeeded();
                HttpRequestMessage cloneMsg = msg.Clone();
                cloneMsg.Headers.Remove("authorization");
                cloneMsg.Content = contentGenerator();

                response = await base.SendAsync(cloneMsg).ConfigureAwait(false);
            }

            return response;
        }

        #endregion //post

        #region deserialize

        /// <summary>
        ///     Deserializes the json.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="stream">The stream.</param>
        /// <returns></returns>
        private static T DeserializeJson<T>(Stream stream)
        {
            // The default settings from JsonHelper are used for every response, so all results
            // share the same deserialization rules.
            var serializer = JsonSerializer.Create(JsonHelper.GetDefaultJSONSerializerSetting());
            // Disposing the StreamReader also disposes the stream it reads, so the stream cannot
            // be used after this returns.
            using (StreamReader streamReader = new StreamReader(stream))
            using (JsonTextReader jsonTextReader = new JsonTextReader(streamReader))
            {
                return serializer.Deserialize<T>(jsonTextReader);
            }
        }

        /// <summary>
        ///     Deserializes the json.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="content">The content.</param>
        /// <returns></returns>
        private static async Task<T> DeserializeJsonAsync<T>(HttpContent content)
        {
            using (var stream = await content.ReadAsStreamAsync().ConfigureAwait(false))
            {
                return DeserializeJson<T>(stream);
            }
        }

        #endregion //deserialize

        #region delete

        /// <summary>
        ///     Puts the asynchronous.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="url">URL.</param>
        /// <param name="eTag">The E tag.</param>
        /// <param name="contentGenerator">because a string content can only be used once, we need to generate it again from the original objects you can i.e. clone
        ///     the request before you call get result.</param>
        /// <returns></returns>
        public async Task<ETagResult<TResult>> PutAsync<TResult>(string url, string eTag, Func<HttpContent> contentGenerator)
        {
            return await SendRequestAsync<TResult>(HttpMethod.Put, url, eTag, contentGenerator).ConfigureAwait(false);
        }

        /// <summary>
        ///     Deletes the asynchronous.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="url">The URL.</param>
        /// <param name="eTag">The E tag.</param>
        /// <param name="contentGenerator">because a string content can only be used once, we need to generate it again from the original objects you can i.e. clone
        ///     the request before you call get result.</param>
        /// <returns></returns>
        public async Task<ETagResult<TResult>> DeleteAsync<TResult>(string url, string eTag, Func<HttpContent> contentGenerator)
        {
            return await SendRequestAsync<TResult>(HttpMethod.Delete, url, eTag, contentGenerator).ConfigureAwait(false);
        }

        /// <summary>
        ///     Sends the request asynchronous.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="method">The method.</param>
        /// <param name="url">The URL.</param>
        /// <param name="eTag">The E tag.</param>
        /// <param name="contentGenerator">because a string content can only be used once, we need to generate it again from the original objects you can i.e. clone
        ///     the request before you call get result.</param>
        /// <returns></returns>
        private async Task<ETagResult<TResult>> SendRequestAsync<TResult>(HttpMethod method, string url, string eTag, Func<HttpContent> contentGenerator)
        {
            AddHeaderIfAuthenticated();

            HttpRequestMessage msg = GetRequestMsg(method, url, eTag, contentGenerator);

            HttpResponseMessage response = await base.SendAsync(msg).ConfigureAwait(false);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                AuthenticateIfNeeded();
                // A new message is built instead of resending msg, because a request message can
                // be sent only once and its content was consumed by the first attempt.
                var cloneMsg = GetRequestMsg(method, url, eTag, contentGenerator);

                response = await base.SendAsync(cloneMsg).ConfigureAwait(false);
            }

            // 404 yields null, not an ETagResult, so callers must check for null before reading
            // Result.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }

            await response.ThrowOwinServiceErrorAsync().ConfigureAwait(false);

            var result = await DeserializeJsonAsync<TResult>(response.Content).ConfigureAwait(false);

            // TimeStamp comes from the response's ETag header and pairs the result with the
            // version the server returned.
            return new ETagResult<TResult>
            {
                Result = result,
                TimeStamp = response.Headers.GetTimestampFromETag()
            };
        }

        #endregion //delete

        #region put

        /// <summary>
        /// puts the specified URL.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <typeparam name="TContentType"></typeparam>
        /// <param name="url">The URL.</param>
        /// <param name="contentGenerator">because a string content can only be used once, we need to generate it again from the original objects you can i.e. clone
        ///     the request before you call get result.</param>
        /// <returns>the type specified</returns>
        public TResult Put<TResult, TContentType>(string url, Func<TContentType> contentGenerator)
            where TContentType : HttpContent
        {
            AddHeaderIfAuthenticated();
            TResult result;
            using (var content = contentGenerator())
            {
                // This holds the pending task, not a stream. GetResult waits on it and reports the
                // status.
                var streamResult = base.PutAsync(url, content);
                result = streamResult.GetResult<TResult>(out var status, throwExceptions: false);

                if (status == HttpStatusCode.Unauthorized)
                {
                    AuthenticateIfNeeded();
                    using (var retry = contentGenerator())
                    {
                        result = base.PutAsync(url, retry).GetResult<TResult>(out status, sync: true);
                    }
                }
            }
            return result;
        }

        #endregion //put

        #region delete

        /// <summary>
        /// Deletes the asynchronous internal. only handles authentication failure and not found.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns></returns>
        public async Task DeleteAsyncInternal(string url)
        {
            AddHeaderIfAuthenticated();
            var response = await base.DeleteAsync(url).ConfigureAwait(false);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                AuthenticateIfNeeded();
                response = await base.DeleteAsync(url).ConfigureAwait(false);
            }

            // 404 is treated as success, so deleting something already gone does not throw.
            if (response.StatusCode == HttpStatusCode.NotFound)
                return;

            await response.ThrowOwinServiceErrorAsync().ConfigureAwait(false);
        }

        /// <summary>
        ///     Safes the delete asynchronous internal. only handles authentication failure and not found.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="eTag">The E tag.</param>
        /// <returns></returns>
        public async Task SafeDeleteAsyncInternal(string url, string eTag)
        {
            AddHeaderIfAuthenticated();

            var msg = new HttpRequestMessage(HttpMethod.Delete, url);

            //if the eTag was not given we will let the api check for the eTag existance. So ignore it.
            msg.Headers.AddAsIfMatchHeader(eTag);

            var response = await base.SendAsync(msg).ConfigureAwait(false);

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                AuthenticateIfNeeded();

                // Rebuilt for the same reason: the first message has already been sent and cannot
                // be reused, so the If-Match header is added again on the new one.
                msg = new HttpRequestMessage(HttpMethod.Delete, url);
                msg.Headers.AddAsIfMatchHeader(eTag);

                response = await base.SendAsync(msg).ConfigureAwait(false);
            }

            // As with DeleteAsyncInternal, a missing resource counts as deleted. Other failures,
            // including an If-Match mismatch, are raised below.
            if (response.StatusCode == HttpStatusCode.NotFound)
                return;

            await response.ThrowOwinServiceErrorAsync().ConfigureAwait(false);
        }

        /// <summary>
        ///     Deletes the specified URL.
        /// </summary>
        /// <typeparam name="TResult">The type of the result.</typeparam>
        /// <param name="url">The URL.</param>
        /// <returns></returns>
        public TResult Delete<TResult>(string url)
        {
            AddHeaderIfAuthenticated();

            // The first attempt suppresses exceptions so a 401 is reported through status and can
            // be retried once.
            var result = base.DeleteAsync(url).GetResult<TResult>(out var status, throwExceptions: false);

            if (status == HttpStatusCode.Unauthorized)
            {
                AuthenticateIfNeeded();

                result = base.DeleteAsync(url).GetResult<TResult>(out status, sync: true);
            }
            return result;
        }

        #endregion //delete
    }
}
