/*
 * Client for the event-driven endpoints of two services. The configuration service is used for
 * process and activity lookup and for activity definitions. The process service is used for event
 * streams, notifications and ping. Each constructor builds one ServiceHttpClientBase per service
 * from a base address plus a versioned appendix, and both share one handler and authenticator.
 * Stream uploads pass SendAsync a content factory that rewinds seekable streams, so the body can
 * be built again. Notification updates carry the notification's TimeStamp, and a successful lock
 * writes the new value back so a later call can use it.
 */
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.EventDriven;
using MIVONEX.Common.DTO.Search;
using MIVONEX.RT.API.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "We have to cache that httpclient")]
    internal class EventDrivenService
    {
        /// <summary>
        /// Relative path of the stream resource on the process service. Stored streams are read
        /// back under it as {guid}/stream.
        /// </summary>
        private const string StreamServicePath = "EventDrivenStreams";
        /// <summary>
        /// Relative path of the activity resource on the configuration service.
        /// </summary>
        private const string ActivitiesPath = "EventDrivenActivities";
        /// <summary>
        /// Relative path of the notification resource on the process service.
        /// </summary>
        private const string NotificationServicePath = "EventDrivenNotifications";

        /// <summary>
        /// Process service client, used for streams, notifications and the second ping.
        /// </summary>
        private readonly ServiceHttpClientBase _processSvcHttpClient;
        /// <summary>
        /// Configuration service client, used for the first ping, process and activity lookup, and
        /// activity definitions.
        /// </summary>
        private ServiceHttpClientBase _configSvcHttpClient;

        /// <summary>
        /// Takes the handler, endpoint options and authenticator from
        /// ClientFactory.InternalDefault. The handler is kept by both clients and is not disposed
        /// here.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "we intend to reuse the httpclient")]
        public EventDrivenService()
            : this(ClientFactory.InternalDefault.GetHandler(),
                ClientFactory.InternalDefault.InternalOptions,
                ClientFactory.InternalDefault.GetAuthenticator())
        {
        }

        /// <summary>
        /// versionOverride goes unchanged into both ApiVersionHelper instances, so both services
        /// get the same override. The appendix from each helper, with the version inserted, is
        /// joined to the matching endpoint from options.
        /// </summary>
        public EventDrivenService(HttpMessageHandler httpMessageHandler, IClientFactoryOptionsInternal options, Authenticator authenticator, string versionOverride = null)
        {
            // Config Service
            var helperConfigService = new ApiVersionHelper(OEM.ServiceType.Configuration, versionOverride);
            var apiAppendixConfig = helperConfigService.InsertVersionIntoUrlAppendix(helperConfigService.ServiceAppendix);
            Uri uriConfig = options.ConfigurationServiceEndpoint.ToUriWithAppendix(apiAppendixConfig);
            _configSvcHttpClient = new ServiceHttpClientBase(httpMessageHandler, uriConfig, authenticator);
            // new TimeSpan(0, 3, 0) is 0 hours, 3 minutes and 0 seconds, so each request on this
            // client may run for up to three minutes.
            _configSvcHttpClient.Timeout = new TimeSpan(0, 3, 0);

            // Process Service
            var helperProcessService = new ApiVersionHelper(OEM.ServiceType.Process, versionOverride);
            var apiAppendixProcess = helperProcessService.InsertVersionIntoUrlAppendix(helperProcessService.ServiceAppendix);
            Uri uriProcess = options.ProcessServiceEndpoint.ToUriWithAppendix(apiAppendixProcess);
            _processSvcHttpClient = new ServiceHttpClientBase(httpMessageHandler, uriProcess, authenticator);
            _processSvcHttpClient.Timeout = new TimeSpan(0, 3, 0);
        }

        /// <summary>
        /// Both clients share the single serviceUrl and differ only in their service appendix.
        /// Plain string concatenation adds no separator, so any slash between the two parts must
        /// already be in serviceUrl or the appendix. No version override is applied, and the
        /// authenticator comes from the default factory.
        /// </summary>
        public EventDrivenService(HttpMessageHandler handler, string serviceUrl)
        {
            // Config Service
            var helperConfigService = new ApiVersionHelper(OEM.ServiceType.Configuration);
            var apiAppendixConfig = helperConfigService.InsertVersionIntoUrlAppendix(helperConfigService.ServiceAppendix);
            Uri uriConfig = new Uri(serviceUrl + apiAppendixConfig);
            _configSvcHttpClient = new ServiceHttpClientBase(handler, uriConfig, ClientFactory.InternalDefault.GetAuthenticator());
            _configSvcHttpClient.Timeout = new TimeSpan(0, 3, 0);

            // Process Service
            var helperProcessService = new ApiVersionHelper(OEM.ServiceType.Process);
            var apiAppendixProcess = helperProcessService.InsertVersionIntoUrlAppendix(helperProcessService.ServiceAppendix);
            Uri uriProcess = new Uri(serviceUrl + apiAppendixProcess);
            _processSvcHttpClient = new ServiceHttpClientBase(handler, uriProcess, ClientFactory.InternalDefault.GetAuthenticator());
            _processSvcHttpClient.Timeout = new TimeSpan(0, 3, 0);
        }

        /// <summary>
        /// The two services are pinged one after the other, not in parallel. If the first call
        /// throws, the second is never made. On success the two replies are joined with a newline.
        /// </summary>
        public async Task<string> PingAsync()
        {
            var configServicePing = await _configSvcHttpClient.GetAsync<String>($"{Constants.EventDrivenConfigSvcEndPoints.PingEndPoint}").ConfigureAwait(false);
            var processServicePing = await _processSvcHttpClient.GetAsync<String>($"{Constants.EventDrivenProcessSvcEndPoints.PingEndPoint}").ConfigureAwait(false);

            return configServicePing + "\n" + processServicePing;
        }

        
        /// <summary>
        /// Posts the stream as an octet-stream body, addressed by the selector's query string.
        /// </summary>
        public async Task<DtoEventDrivenNotification> SendToActivityAsync(DtoActivitySelector selector, Stream streamData)
        {
            var req = new HttpRequestMessage(HttpMethod.Post, EventDrivenService.StreamServicePath + ToQuery(selector));
            // The factory can be called again for a resend. The first call works for any stream. A
            // later call only works if the stream can seek, and then it is rewound to position 0.
            // A forward-only stream that was already sent cannot be replayed, so the factory
            // throws.
            bool streamSent = false;
            return await _processSvcHttpClient.SendAsync<DtoEventDrivenNotification>(req,
                () =>
                {
                    if (!streamData.CanSeek && streamSent)
                    {
                        throw new InvalidOperationException($"Rewinding the stream to send to an activity is not possible. {new {activity = selector.ActivityName, streamPos = streamData.CanSeek}}");
                    }
                    streamSent = true;
                    if (streamData.CanSeek) streamData.Position = 0;
                    // StreamContent disposes the stream it holds when the content is disposed. The
                    // caller's stream therefore goes in through a NonDisposableStream wrapper
                    // instead of directly.
                    return new StreamContent(new NonDisposableStream(streamData))
                    {
                        Headers = { ContentType = new MediaTypeHeaderValue("application/octet-stream") }
                    };
                }).ConfigureAwait(false);
        }

        
        /// <summary>
        /// Same upload as the selector overload, but the target is the activity instance id in the
        /// query string.
        /// </summary>
        public async Task<DtoEventDrivenNotification> SendToActivityAsync(DtoActivityInstanceInfo activityInstance, Stream streamData)
        {
            var req = new HttpRequestMessage(HttpMethod.Post, $"{StreamServicePath}?activityInstanceId={activityInstance.ActivityInstanceID}");
            bool streamSent = false;
            return await _processSvcHttpClient.SendAsync<DtoEventDrivenNotification>(req,
                () =>
                {
                    if (!streamData.CanSeek && streamSent)
                    {
                        throw new InvalidOperationException($"Rewinding the stream to send to an activity is not possible. {new {activity = activityInstance.ActivityInstanceID, streamPos = streamData.CanSeek}}");
                    }
                    streamSent = true;
                    if (streamData.CanSeek) streamData.Position = 0;
                    return new StreamContent(new NonDisposableStream(streamData))
                    {
                        Headers = { ContentType = new MediaTypeHeaderValue("application/octet-stream") }
                    };
                }).ConfigureAwait(false);
        }


        /// <summary>
        /// Metadata for a stored event stream. It is sent as JSON in a request header, not in the
        /// body.
        /// </summary>
        internal class DtoEventDrivenStreamContent
        {
            public DtoWorkItemData WorkItemData{ get; set; }
            public String Message{ get; set; }
        }

        
        /// <summary>
        /// The JSON metadata, holding the message and the work item guid, goes in the
        /// eventDrivenStreamContent header. dto.Data is the body, under the same rewind-or-throw
        /// rule as the uploads above.
        /// </summary>
        public async Task<DtoEventDrivenStreamInfo> StoreEventStreamAsync(DtoEventDrivenStreamPayload dto)
        {
            var streamData = new DtoEventDrivenStreamContent()
            {
                Message = dto.Message,
                WorkItemData = new DtoWorkItemData()
                {
                    WorkItemGuid = dto.WorkItemIdentifier
                }
            };
            // The work item guid appears twice: in the URL path and inside the header metadata.
            var req = new HttpRequestMessage(HttpMethod.Post, $"{StreamServicePath}/workitems/{dto.WorkItemIdentifier}");
            req.Headers.Add("eventDrivenStreamContent", Newtonsoft.Json.JsonConvert.SerializeObject(streamData));
            bool streamSent = false;

            return await _processSvcHttpClient.SendAsync<DtoEventDrivenStreamInfo>(req,
                () =>
                {
                    if (!dto.Data.CanSeek && streamSent)
                    {
                        throw new InvalidOperationException($"Rewinding this stream to store it for a workitem is not possible. {new {workitem = dto.WorkItemIdentifier, streamPos = dto.Data.CanSeek}}");
                    }
                    streamSent = true;
                    if (dto.Data.CanSeek) dto.Data.Position = 0;
                    return new StreamContent(new NonDisposableStream(dto.Data))
                    {
                        Headers = { ContentType = new MediaTypeHeaderValue("application/octet-stream") }
                    };
                }).ConfigureAwait(false);
        }

        /// <summary>
        /// Get's a stream for a stored event
        /// </summary>
        /// <param name="streamGuid">The stream id, that was return when the stream was stored</param>
        /// <returns>A stream with the unprocessed data</returns>
        
        public async Task<Stream> GetEventStreamAsync(Guid streamGuid)
        {
            return await _processSvcHttpClient.GetWrappedStreamAsync($"{StreamServicePath}/{streamGuid}/stream").ConfigureAwait(false);
        }


        /// <summary>
        /// Reads a single notification by its integer id.
        /// </summary>
        public async Task<DtoEventDrivenNotification> GetNotificationAsync(int notificationId)
        {
            return await _processSvcHttpClient.GetAsync<DtoEventDrivenNotification>($"{NotificationServicePath}/{notificationId}").ConfigureAwait(false);
        }


        public async Task<IList<DtoEventDrivenNotification>> GetNotificationsAsync(DtoActivitySelector activityIdentifier)
        {
            // This literal path is the same as NotificationServicePath followed by /find.
            return await _processSvcHttpClient.GetAsync<IList<DtoEventDrivenNotification>>("EventDrivenNotifications/find" + ToQuery(activityIdentifier)).ConfigureAwait(false);
        }


        /// <summary>
        /// The notification must carry the TimeStamp it was read with, because it is sent with the
        /// PUT. An empty one is rejected before any request is made.
        /// </summary>
        public async Task<DtoEventDrivenNotification> LockNotificationAsync(DtoEventDrivenNotification notification)
        {
            if (String.IsNullOrEmpty(notification.TimeStamp))
            {
                throw new ArgumentException("The notification must have a timestamp", nameof(notification));
            }
            // The body is a local function so PutAsync can build a new content object when it
            // needs one. The JSON is encoded as UTF-16, because that is what Encoding.Unicode
            // produces.
            HttpContent content() => new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new { status = DtoNotificationStatus.Locked }), Encoding.Unicode, "application/json");
            var result = await _processSvcHttpClient.PutAsync<DtoEventDrivenNotification>($"{NotificationServicePath}/{notification.ID}/status", notification.TimeStamp, content).ConfigureAwait(false);

            // Update your notification to avoid TimeStamp conflicts in consecutive calls
            if (result == null)
            {
                return null;
            }
            // The new TimeStamp is copied into both the caller's notification and the returned
            // one. That way either object can be passed to DeleteNotificationAsync or another
            // update without sending a stale stamp.
            if (!String.IsNullOrEmpty(result.TimeStamp))
            {
                notification.TimeStamp = result.TimeStamp;
                result.Result.TimeStamp = result.TimeStamp;
            }
            return result.Result;
        }

        /// <summary>
        /// No TimeStamp is sent, and force=true is added to the query. The status goes back to
        /// Ready whatever timestamp the server holds. Only the returned object gets the new stamp,
        /// because there is no caller object to update.
        /// </summary>
        public async Task<DtoEventDrivenNotification> ForceUnlockNotificationAsync(int notificationId)
        {
            HttpContent content() => new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new { status = DtoNotificationStatus.Ready }), Encoding.Unicode, "application/json");
            var result = await _processSvcHttpClient.PutAsync<DtoEventDrivenNotification>($"{NotificationServicePath}/{notificationId}/status?force=true", null, content).ConfigureAwait(false);
            if (result == null)
            {
                return null;
            }
            if (!String.IsNullOrWhiteSpace(result.TimeStamp))
            {
                result.Result.TimeStamp = result.TimeStamp;
            }
            return result.Result;
        }

        /// <summary>
        /// Sends the notification's current TimeStamp. After LockNotificationAsync this is the
        /// stamp that call wrote back.
        /// </summary>
        public async Task DeleteNotificationAsync(DtoEventDrivenNotification notification)
        {
            await _processSvcHttpClient.SafeDeleteAsyncInternal($"{NotificationServicePath}/{notification.ID}", notification.TimeStamp).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the integer WorkItemID, not a guid, in the path.
        /// </summary>
        public async Task<IList<DtoEventDrivenNotification>> GetNotificationsAsync(DtoWorkItemData workItemData)
        {
            return await _processSvcHttpClient.GetAsync<IList<DtoEventDrivenNotification>>($"{EventDrivenService.NotificationServicePath}/workitems/{workItemData.WorkItemID}").ConfigureAwait(false);
        }

        /// <summary>
        /// Adds each non-empty selector field as name=value&amp;, then cuts the last character.
        /// Example: ClientName "A B" and ProcessId 7 give ?ClientName=A+B&amp;, then the process id
        /// parameter =7&amp;, and the trailing &amp; is removed. An empty selector leaves only "?",
        /// which the cut turns into an empty string. Name values are URL-encoded; numeric ids and
        /// the guid are not. A null selector throws NullReferenceException.
        /// </summary>
        private static string ToQuery(DtoActivitySelector s)
        {
            StringBuilder query = new StringBuilder("?");
            if (!String.IsNullOrEmpty(s.ClientName))
            {
                query.Append("ClientName=" + HttpUtility.UrlEncode(s.ClientName) + "&");
            }
            if (!String.IsNullOrEmpty(s.ProjectName))
            {
                query.Append("ProjectName=" + HttpUtility.UrlEncode(s.ProjectName) + "&");
            }
            if (!String.IsNullOrEmpty(s.ProcessName))
            {
                query.Append("ProcessName=" + HttpUtility.UrlEncode(s.ProcessName) + "&");
            }
            if (!String.IsNullOrEmpty(s.ActivityName))
            {
                query.Append("ActivityName=" + HttpUtility.UrlEncode(s.ActivityName) + "&");
            }
            // Ids of zero or less, and an empty guid below, count as not set and are left out.
            if (s.ProcessId > 0)
            {
                query.Append($"{Constants.ActivityEndPoints.ProcessIdQueryParam}={s.ProcessId}&");
            }
            if (s.ActivityInstanceId > 0)
            {
                query.Append($"{Constants.ActivityEndPoints.ActivityInstanceIdQueryParam}={s.ActivityInstanceId}&");
            }
            if (s.ActivityInstanceIdentifier != Guid.Empty)
            {
                // The D format writes the guid as 32 hex digits with hyphens.
                query.Append($"{Constants.ActivityEndPoints.ActivityInstanceIdentifierQueryParam}={s.ActivityInstanceIdentifier:D}&");
            }
            query.Length -= 1;
            return query.ToString();
        }


        /// <summary>
        /// Gets all the Event Driven public processes available.
        /// </summary>
        /// <returns>List of DtoProcessInfo</returns>
        
        public async Task<IList<DtoProcessInfo>> GetEventDrivenProcessesAsync(Guid activityTypeFilter)
        {
            // Interpolating the Guid writes it in its default hyphenated form.
            return await _configSvcHttpClient.GetAsync<IList<DtoProcessInfo>>($"{ActivitiesPath}/processes?activityTypeFilter={activityTypeFilter}").ConfigureAwait(false);
        }

        /// <summary>
        /// Gets all the Event Driven activities that are available for a given search string
        /// </summary>
        /// <returns>List of DtoActivityInstanceInfo</returns>
        
        public async Task<IList<DtoActivityInstanceInfo>> FindEventDrivenActivities(DtoActivitySelector selector)
        {
            // Uses the same selector query as the notification search, but on the configuration
            // service.
            return await _configSvcHttpClient.GetAsync<IList<DtoActivityInstanceInfo>>("EventDrivenActivities/find" + ToQuery(selector)).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the underlying definition for a service activity instance.
        /// </summary>
        /// <returns>Stream containing the activity definition.</returns>
        public async Task<Stream> GetActivityDefinitionAsync(int activityInstanceId)
        {
            // The activity definition comes back as a stream from the configuration service,
            // addressed by activity instance id.
            return await _configSvcHttpClient.GetWrappedStreamAsync($"{ActivitiesPath}/{activityInstanceId}/definition").ConfigureAwait(false);
        }
    }
}
