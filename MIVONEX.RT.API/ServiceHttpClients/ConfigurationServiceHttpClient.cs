/*
 * Wraps the configuration service's HTTP routes as typed calls. Each method builds a relative
 * route from the prefix constants plus an id, name or flag. It then passes that route to the
 * single ServiceHttpClientBase held in ConfigServiceHttpClient, which sends the request and
 * returns the result typed as the method asks. The constructors differ only in how that client's
 * base URI is formed: from a given or default URL, or from the options endpoint. In both cases a
 * versioned appendix from ApiVersionHelper is added. Dispose cancels and releases the client and
 * sets it to null, so no method should be called afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Configuration;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Utilities.Extensions;
using MIVONEX.RT.API.Interfaces;
using Newtonsoft.Json;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    /// <summary>
    /// The document type loaders at the end are explicit IConfigurationService members, so they can
    /// be reached only through that interface.
    /// </summary>
    [Obsolete("This class will become obsolete in version 3+")]
    public class ConfigurationServiceHttpClient : IDisposable, ISTGHttpClient, IConfigurationService
    {
        /// <summary>
        /// Prefixes end in a slash so an id or name can be appended directly; VARIABLES_PREFIX has
        /// none because it sits between two other segments.
        /// </summary>
        private const string PROCESSES_PREFIX           = "Processes/";
        private const string ACTIVITY_INSTANCES_PREFIX  = "ActivityInstances/";
        private const string ACTIVITY_TYPES_PREFIX      = "ActivityTypes/";
        private const string SERVICE_REGISTRATION       = "registrations/";
        private const string VARIABLES_PREFIX           = "variables";
        /// <summary>
        /// Media type for the JSON bodies sent by RegisterRuntimeService and UpdateRuntimeService.
        /// </summary>
        private const string APPLICATION_JSON = "application/json";

        /// <summary>
        /// The setter is private so that Dispose can clear the client after releasing it.
        /// </summary>
        internal ServiceHttpClientBase ConfigServiceHttpClient { get; private set; }
        /// <summary>
        /// Only the internal constructor sets this; with the string-URL constructor it stays null.
        /// </summary>
        internal Uri ServiceEndpoint { get; }

        /// <summary>
        /// Delegates to the internal constructor with the factory's default handler, options and
        /// authenticator and no version override.
        /// </summary>
        [Obsolete("This class will become obsolete in version 3+")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Disposed object in IDisposable.Dispose() method implmentation")]
        public ConfigurationServiceHttpClient() : 
            this( ClientFactory.InternalDefault.GetHandler(), ClientFactory.InternalDefault.InternalOptions, ClientFactory.InternalDefault.GetAuthenticator() ) { }

        [Obsolete("This class will become obsolete in version 3+")]
        public ConfigurationServiceHttpClient(string serviceUrl)
        {
            var helper = new ApiVersionHelper(MIVONEX.OEM.ServiceType.Configuration);

            // A null serviceUrl falls back to the helper's default address; a given one is trimmed
            // first.
            serviceUrl = serviceUrl?.Trim() ?? helper.ServiceAddress;
            var appendix = helper.InsertVersionIntoUrlAppendix( helper.ServiceAppendix );

            if (!serviceUrl.EndsWith("/"))
            {
                serviceUrl += '/';
            }

            var uri = new Uri(serviceUrl + appendix);

            this.ConfigServiceHttpClient = new ServiceHttpClientBase(ClientFactory.InternalDefault.GetHandler(), uri, ClientFactory.InternalDefault.GetAuthenticator());
            // new TimeSpan(0, 3, 0) is three minutes per request.
            this.ConfigServiceHttpClient.Timeout = new TimeSpan(0, 3, 0);

        }
 
        internal ConfigurationServiceHttpClient(HttpMessageHandler httpMessageHandler, IClientFactoryOptionsInternal options, Authenticator authenticator, string versionOverride = null)
        {
            // versionOverride is handed to the helper and so changes only the version placed in
            // the appendix.
            var helper = new ApiVersionHelper(MIVONEX.OEM.ServiceType.Configuration, versionOverride);

            var appendix = helper.InsertVersionIntoUrlAppendix(helper.ServiceAppendix);
            var uri = options.ConfigurationServiceEndpoint.ToUriWithAppendix(appendix);

            ConfigServiceHttpClient = new ServiceHttpClientBase(httpMessageHandler, uri, authenticator);
            ConfigServiceHttpClient.Timeout = new TimeSpan(0, 3, 0);
            this.ServiceEndpoint = options.ConfigurationServiceEndpoint.Uri;   // Intentionally not using Uri from Client, in case appendix/formatting changed
        }

        public Task<string> PingAsync()
        {
            return this.ConfigServiceHttpClient.GetAsync<string>($"Ping");
        }

        /// <summary>
        /// Load process information for the process model for a given process type.
        /// </summary>
        /// <param name="processType"></param>
        /// <returns></returns>
        public DtoProcessInfo LoadProcessInfo(string processType)
        {
            // For processType "X" the route is "Processes/X".
            return this.ConfigServiceHttpClient.Get<DtoProcessInfo>($"{PROCESSES_PREFIX}{processType}");
        }

        /// <summary>
        /// Load information on all activity types registered with the Configuration Service.
        /// </summary>
        /// <returns></returns>
        public IList<DtoActivityInfo> LoadRegisteredActivities()
        {
            return this.ConfigServiceHttpClient.Get<IList<DtoActivityInfo>>($"{ACTIVITY_TYPES_PREFIX}");
        }

        /// <summary>
        /// Load information on all processes registered with the Configuration Service.
        /// </summary>
        /// <returns></returns>
        public IList<DtoProcessInfo> LoadProcesses()
        {
            return this.ConfigServiceHttpClient.Get<IList<DtoProcessInfo>>($"{PROCESSES_PREFIX}");
        }

        /// <summary>
        /// Load all present and future processes.
        /// </summary>
        public IList<DtoProcessInfo> LoadAllProcesses()
        {
            return this.ConfigServiceHttpClient.Get<IList<DtoProcessInfo>>($"{PROCESSES_PREFIX}All");
        }

        /// <summary>
        /// Load all present processes that host the specified activity type.
        /// </summary>
        /// <param name="activityTypeId"></param>
        /// <returns></returns>
        public IList<DtoProcessInfo> LoadHostingProcesses(string activityTypeId)
        {
            // The route has the same shape as LoadProcessInfo's, Processes/{id}; only the expected
            // result type differs.
            return this.ConfigServiceHttpClient.Get<IList<DtoProcessInfo>>($"{PROCESSES_PREFIX}{activityTypeId}");
        }

        /// <summary>
        /// Load all present and future processes that host the specified activity type.
        /// </summary>
        /// <param name="activityTypeId"></param>
        /// <returns></returns>
        public IList<DtoProcessInfo> LoadAllHostingProcesses(string activityTypeId)
        {
            return this.ConfigServiceHttpClient.Get<IList<DtoProcessInfo>>($"{PROCESSES_PREFIX}{activityTypeId}/All");
        }

        /// <summary>
        /// Load information on the activity instances for a given process.
        /// </summary>
        /// <param name="processId"></param>
        /// <returns></returns>
        [Obsolete("This method is obsolete and will be removed in version 1.6+. Use the overload method with the restrictByUser parameter.")]
        public IList<DtoActivityInstanceInfo> LoadActivityInstancesInfo(string processId)
        {
            // false.ToString() gives "False", so the route ends in "/activityInstances/False".
            return LoadActivityInstancesInfo(processId, false.ToString());
        }

        /// <summary>
        /// Load information on the activity instances for a given process.
        /// </summary>
        /// <param name="processId"></param>
        /// <param name="restrictByUser"></param>
        /// <returns></returns>
        public IList<DtoActivityInstanceInfo> LoadActivityInstancesInfo(string processId, string restrictByUser)
        {
            // restrictByUser goes into the path unchanged; processId "7" with "True" gives
            // "Processes/7/activityInstances/True".
            return this.ConfigServiceHttpClient.Get<IList<DtoActivityInstanceInfo>>($"{PROCESSES_PREFIX}{processId}/activityInstances/{restrictByUser}");
        }

        /// <summary>
        /// Load information on a particular activity instance.
        /// </summary>
        /// <param name="activityInstanceId"></param>
        /// <returns></returns>
        public DtoActivityInstanceInfo LoadActivityInstanceInfo(string activityInstanceId)
        {
            return this.ConfigServiceHttpClient.Get<DtoActivityInstanceInfo>($"{ACTIVITY_INSTANCES_PREFIX}{activityInstanceId}");
        }

        /// <summary>
        /// Load configuration values for the given activity instance.
        /// </summary>
        /// <param name="activityInstanceId"></param>
        /// <returns></returns>
        public DtoActivityInstanceConfiguration LoadActivityConfiguration(string activityInstanceId)
        {
            return this.ConfigServiceHttpClient.Get<DtoActivityInstanceConfiguration>($"{ACTIVITY_INSTANCES_PREFIX}{activityInstanceId}/configuration");
        }

        /// <summary>
        /// Load the parent process configuration for the given activity instance.
        /// </summary>
        /// <param name="activityInstanceId"></param>
        public DtoActivityProcessDefinition LoadActivityProcessConfig(string activityInstanceId)
        {
            return this.ConfigServiceHttpClient.Get<DtoActivityProcessDefinition>($"{ACTIVITY_INSTANCES_PREFIX}{activityInstanceId}/Process");
        }

        /// <summary>
        /// Instruct the configuration service to perform database cleanup for all closed activity and process instances.
        /// </summary>
        /// <returns>Returns true if the cleanup succeeded.</returns>
        public bool ProcessCleanup()
        {
            // POSTs to "Processes/cleanup" with no body, because the content factory returns null,
            // and reads the answer as a bool.
            return this.ConfigServiceHttpClient.Post<bool, HttpContent>($"{PROCESSES_PREFIX}{"cleanup"}", () => null);
        }

        /// <summary>
        /// Synchronous form of LoadActivityPackageDataAsync; both use the route
        /// ActivityPackage/{activityId}.
        /// </summary>
        public Stream LoadActivityPackageData(int activityId)
        {
            return this.ConfigServiceHttpClient.GetStream($"ActivityPackage/{activityId}");
        }

        public async Task<Stream> LoadActivityPackageDataAsync(int activityId)
        {
            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context, so callers that block on the task don't wait on their own context.
            return await ConfigServiceHttpClient.GetWrappedStreamAsync($"ActivityPackage/{activityId}").ConfigureAwait(false);
        }

        public DtoActivityInfo LoadActivityType(int activityId)
        {
            // The literal "ActivityTypes/" matches ACTIVITY_TYPES_PREFIX.
            return this.ConfigServiceHttpClient.Get<DtoActivityInfo>($"ActivityTypes/{activityId}");
        }

        /// <summary>
        /// Load information on any activity instances currently in a paused state.
        /// </summary>
        /// <returns></returns>
        public IList<DtoActivityInstanceInfo> GetPausedInstances()
        {
            return this.ConfigServiceHttpClient.Get<IList<DtoActivityInstanceInfo>>($"{ACTIVITY_INSTANCES_PREFIX}{"paused"}");
        }

        /// <summary>
        /// Load distinct Activity types for Activity Instances that are in running Processes.
        /// </summary>
        /// <returns></returns>
        public IList<DtoActivityInfo> FindAgentsInProcesses()
        {
            return this.ConfigServiceHttpClient.Get<IList<DtoActivityInfo>>($"{ACTIVITY_INSTANCES_PREFIX}{"agents"}");
        }

        /// <summary>
        /// Get all registered runtime services.
        /// </summary>
        /// <returns></returns>
        public IList<DtoRuntimeServiceRegistration> GetRuntimeServices()
        {
            // The bare "registrations/" route has no id and returns every registration.
            return this.ConfigServiceHttpClient.Get<IList<DtoRuntimeServiceRegistration>>(SERVICE_REGISTRATION);
        }

        public DtoRuntimeServiceRegistration GetRuntimeService(int id)
        {
            var service = $"{SERVICE_REGISTRATION}{id}";
            // The async GET is turned into a plain return value through GetResultFromTask, so this
            // method returns synchronously.
            return ConfigServiceHttpClient.GetAsync<DtoRuntimeServiceRegistration>(service).GetResultFromTask();
        }

        public bool DeleteRuntimeService(int id)
        {
            return this.ConfigServiceHttpClient.Delete<bool>($"{SERVICE_REGISTRATION}{id}");
        }
           
        public DtoRuntimeServiceRegistration RegisterRuntimeService(DtoRuntimeServiceRegistration registration)
        {
            // JSON is produced once, outside the content factory, so each call of the factory only
            // wraps the same string in a new StringContent.
            var json = JsonConvert.SerializeObject(registration);
            return this.ConfigServiceHttpClient.Post<DtoRuntimeServiceRegistration, HttpContent>(SERVICE_REGISTRATION, () => new StringContent(json, System.Text.Encoding.UTF8, APPLICATION_JSON));
        }

        public DtoRuntimeServiceRegistration UpdateRuntimeService(DtoRuntimeServiceRegistration registration)
        {
            var json = JsonConvert.SerializeObject(registration);
            // The PUT goes to the collection route with no id in the path; the registration
            // travels only in the JSON body.
            return this.ConfigServiceHttpClient.Put<DtoRuntimeServiceRegistration, HttpContent>(SERVICE_REGISTRATION, () =>
            new StringContent(json, System.Text.Encoding.UTF8, APPLICATION_JSON));
        }

        public DtoActivityServerConfiguration GetActivityServerConfiguration(int activityServerId)
        {
            return this.ConfigServiceHttpClient
                .GetAsync<DtoActivityServerConfiguration>($"{SERVICE_REGISTRATION}{activityServerId}/configuration").GetResultFromTask();
        }

        public IList<DtoActivityInstanceUpdateInfo> GetInstancesUpdateInfo    (IList<int> activityInstanceIDs)
        {
            // Ids are joined with commas into the query, so [3, 5, 8] gives
            // "activityinstanceids=3,5,8" and an empty list gives an empty value.
            string service = $"{ACTIVITY_INSTANCES_PREFIX}/UpdateInfo?activityinstanceids={string.Join(",",activityInstanceIDs)}";

            return ConfigServiceHttpClient.Get<IList<DtoActivityInstanceUpdateInfo>>(service);
        }

        public bool HasActivityTypeInstances(int activityTypeID)
        {
            string service = $"{ACTIVITY_TYPES_PREFIX}{activityTypeID}/HasInstances";
            // POST with no body to ActivityTypes/{id}/HasInstances; the reply is read as a bool.
            return ConfigServiceHttpClient.Post<bool, HttpContent>(service, () => null);
        }


        public void Dispose()
        {
            // After the first call the client is null, so a repeated Dispose does nothing.
            if ( this.ConfigServiceHttpClient != null )
            {
                // Pending requests are cancelled before the client is disposed so that none are
                // still using it when it is released.
                this.ConfigServiceHttpClient.CancelPendingRequests();
                this.ConfigServiceHttpClient.Dispose();
                this.ConfigServiceHttpClient = null;
            }
        }

        public IList<DtoActivityInfo> FindActivity(string activityName, string activityVersion)
        {
            // A null, empty or whitespace version queries by name only; otherwise the route is
            // ActivityTypes/{name}/{version}.
            if (string.IsNullOrWhiteSpace(activityVersion))
                return ConfigServiceHttpClient.Get<IList<DtoActivityInfo>>($"{ACTIVITY_TYPES_PREFIX}{activityName}");
            else
                return ConfigServiceHttpClient.Get<IList<DtoActivityInfo>>($"{ACTIVITY_TYPES_PREFIX}{activityName}/{activityVersion}");
        }

        public async Task<IList<DtoActivityInfo>> GetActivityTypes(Guid activityGuid)
        {
            // The empty Guid is rejected before any request is sent.
            if (activityGuid == Guid.Empty) throw new ArgumentException("activityGuid must not be the empty guid.");
            // The "N" format writes the Guid as 32 hex digits without hyphens.
            return await ConfigServiceHttpClient.GetAsync<IList<DtoActivityInfo>>($"{ACTIVITY_TYPES_PREFIX}?typeGuid={activityGuid.ToString("N")}").ConfigureAwait(false);
        }

        public bool IsNewerVariablesVersionAvailable(int activityInstanceId, int version)
        {
            // Instance 12 and version 4 give "ActivityInstances/12/variables/4"; the reply is read
            // as a bool.
            return ConfigServiceHttpClient.Get<bool>($"{ACTIVITY_INSTANCES_PREFIX}{activityInstanceId}/{VARIABLES_PREFIX}/{version}");
        }

        IList<DtoDocumentType> IConfigurationService.LoadDocumentTypesForProcess(int processId)
        {
            return ConfigServiceHttpClient.Get<IList<DtoDocumentType>>($"{PROCESSES_PREFIX}{processId}/documenttypes");
        }

        Task<IList<DtoDocumentType>> IConfigurationService.LoadDocumentTypesForProcessAsync(int processId)
        {
            // The task is returned without awaiting, so the caller observes its completion and any
            // failure.
            return ConfigServiceHttpClient.GetAsync<IList<DtoDocumentType>>($"{PROCESSES_PREFIX}{processId}/documenttypes");
        }
    }
}
