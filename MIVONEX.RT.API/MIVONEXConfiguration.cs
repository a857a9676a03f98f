using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Configuration;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.DTO.Licensing;
using MIVONEX.Common.DTO.Search;
using MIVONEX.RT.API.Cache;
using MIVONEX.RT.API.Interfaces;
using MIVONEX.RT.API.ServiceHttpClients;
using MIVONEX.Common.Utilities.Exceptions;

namespace MIVONEX.RT.API
{
    /// <summary>
    /// MIVONEX implementation for the IConfiguration interface; this class provides implementation for locating and loading
    /// activitiy and process definitions and creating activities.
    /// </summary>
    public sealed class MIVONEXConfiguration : IDisposable, ISTGConfiguration, ISTGConfigurationInternal
    {
        #region Private Members
        /// <summary>
        /// Static, so all instances using the same configuration service URI share one cache.
        /// Disposing any of them removes the shared entry: instances already built keep the removed
        /// cache, and later ones get a new empty cache.
        /// </summary>
        private static ConcurrentDictionary<string, ConfigLayerCache> _caches = new ConcurrentDictionary<string, ConfigLayerCache>();

        private readonly ConfigurationService _configService;
        private readonly ConfigLayerCache _cachedData;
        #endregion Private Members

        #region Constructor
        /// <summary>MIVONEXConfiguration constructor.</summary>
        public MIVONEXConfiguration()
            : this(ClientFactory.InternalDefault.GetConfigServiceClient())
        {
        }

        /// <summary>MIVONEXConfiguration constructor for testing.</summary>
        /// <param name="configurationServiceHttpClient">The configuration service HTTP client used for sending HTTP requests to MIVONEX Configuration service.</param>
        internal MIVONEXConfiguration(ConfigurationService configurationServiceHttpClient)
        {
            // The key is the endpoint's absolute URI; clients for the same URI share cached
            // activities, process activities and process settings.
            _cachedData = _caches.GetOrAdd(configurationServiceHttpClient.ServiceEndpoint.AbsoluteUri, (url) => new ConfigLayerCache());
            _configService = configurationServiceHttpClient;
        }
        #endregion Constructor

        #region Public Methods
        /// <summary>Invokes the Configuration service ping endpoint.</summary>
        /// <returns>Ping response .</returns>
        public Task<string> PingAsync()
        {
            return _configService.PingAsync();
        }

        /// <summary>Loads the defined processes.</summary>
        /// <returns>The read-only collection of processes.</returns>
        public IReadOnlyCollection<DtoProcessInfo> LoadProcesses()
        {
            var list = _configService.LoadProcesses();

            // The service list is copied first, so later changes to it do not show through the
            // read-only view.
            return new ReadOnlyCollection<DtoProcessInfo>(new List<DtoProcessInfo>(list));
        }

        /// <summary>Loads all defined processes.</summary>
        /// <returns>List of all Processes</returns>
        public IReadOnlyCollection<DtoProcessInfo> LoadAllProcesses()
        {
            var list = _configService.LoadAllProcesses();

            return new ReadOnlyCollection<DtoProcessInfo>(new List<DtoProcessInfo>(list));
        }

        public IReadOnlyCollection<DtoDocumentType> LoadDocumentTypesForProcess(int processId)
        {
            // Unlike the other loaders this wraps the returned list without a copy. A null result
            // makes the ReadOnlyCollection constructor throw.
            var result = ((IConfigurationService)_configService).LoadDocumentTypesForProcess(processId);
            return new ReadOnlyCollection<DtoDocumentType>(result);
        }

        /// <summary>Loads the available process hosting agents for activities of a specific type.</summary>
        /// <param name="activityTypeIdentifier">The activity type identifier.</param>
        /// <returns>
        /// An enumerable of Process objects having at least one Activity Agent of type specified by the parameter
        /// </returns>
        public IReadOnlyCollection<DtoProcessInfo> LoadAvailableProcesses(int activityTypeIdentifier)
        {
            // The integer identifier is sent in its string form.
            var list = _configService.LoadHostingProcesses(activityTypeIdentifier.ToString());

            return new ReadOnlyCollection<DtoProcessInfo>(new List<DtoProcessInfo>(list));
        }

        /// <summary>Loads the all available processes for specific activity type.</summary>
        /// <param name="activityTypeIdentifier">The activity type identifier.</param>
        /// <returns>Processes list for activity type</returns>
        public IReadOnlyCollection<DtoProcessInfo> LoadAllAvailableProcesses(int activityTypeIdentifier)
        {
            var list = _configService.LoadAllHostingProcesses(activityTypeIdentifier.ToString());

            return new ReadOnlyCollection<DtoProcessInfo>(new List<DtoProcessInfo>(list));
        }

        /// <summary>Loads the activity instances for process.</summary>
        /// <param name="process">The process to load the instances for.</param>
        /// <returns></returns>
        public IReadOnlyCollection<DtoActivityInstanceInfo> LoadActivityInstancesForProcess(DtoProcessInfo process)
        {
            // Defaults to unrestricted, so this overload can be served from the cache.
            return LoadActivityInstancesForProcess(process, false);
        }
        /// <summary>Loads the activity instances for process.</summary>
        /// <param name="process">The process to load the instances for.</param>
        /// <param name="restrictByUser">It indicates whether or not to restrict activities by user.</param>
        /// <returns>
        /// A list of ActivityInfo containing information about an existing activity instance
        /// </returns>
        public IReadOnlyCollection<DtoActivityInstanceInfo> LoadActivityInstancesForProcess(DtoProcessInfo process, bool restrictByUser)
        {
            if (process == null)
            {
                throw new ArgumentNullException("process");
            }

            List<DtoActivityInstanceInfo> activityInstances = null;

            var containsKey = false;
            var foundEntry = false;
            // Only unrestricted results are cached, per process ID; user-restricted lists are
            // always loaded from the service and never cached.
            if (!restrictByUser && _cachedData.CachedProcessActivities.ContainsKey(process.ProcessID))
            {
                containsKey = true;
                // The key may be removed between ContainsKey and TryGetValue; foundEntry then
                // stays false and the list is loaded again.
                foundEntry = _cachedData.CachedProcessActivities.TryGetValue(process.ProcessID, out activityInstances);
            }

            if (!foundEntry)
            {
                // The flag is sent to the service as "True" or "False".
                activityInstances = new List<DtoActivityInstanceInfo>(_configService.LoadActivityInstancesInfo(process.ProcessID.ToString(), restrictByUser.ToString()));
            }

            // Nothing is added when the key was seen, so a reload after a concurrent removal is
            // not cached again. The cached list is shared by every caller through its read-only
            // wrapper.
            if (!containsKey && !restrictByUser && activityInstances != null)
                _cachedData.CachedProcessActivities.TryAdd(process.ProcessID, activityInstances);

            return new ReadOnlyCollection<DtoActivityInstanceInfo>(activityInstances);
        }


        /// <summary>Searches for an activity</summary>
        /// <param name="activityName">Name of the activity.</param>
        /// <param name="activityVersion">The activity version.</param>
        /// <returns>
        /// An enumerable of ActivityInfo containing information about all registered activities
        /// that match the search criteria otherwise an empty IEnumerable.
        /// </returns>
        public IReadOnlyCollection<DtoActivityInfo> FindRegisteredActivities(string activityName, string activityVersion)
        {
            // Empty or whitespace names also throw ArgumentNullException; the version is passed on
            // unchecked.
            if (string.IsNullOrWhiteSpace(activityName))
            {
                throw new ArgumentNullException("activityName");
            }

            var list = _configService.FindActivity(activityName, activityVersion);

            return new ReadOnlyCollection<DtoActivityInfo>(list);
        }

        /// <summary>Loads the registered activities for an activity type.</summary>
        /// <param name="activityGuid">The activity type unique identifier</param>
        /// <returns>
        /// An enumerable of ActivityInfo containing information about all registered activities
        /// </returns>
        async Task<IReadOnlyCollection<DtoActivityInfo>> ISTGConfigurationInternal.GetRegisteredActivitiesAsync(Guid activityGuid)
        {
            // In an async method this exception is placed on the returned task, not thrown at the
            // call.
            if (Guid.Empty == activityGuid)
            {
                throw new ArgumentException("activityGuid must not be the empty guid.");
            }

            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context.
            var result = await _configService.GetActivityTypes(activityGuid).ConfigureAwait(false);

            return new ReadOnlyCollection<DtoActivityInfo>(result);
        }

        /// <summary>Loads the configuration for an activity instance found by its metadata.</summary>
        /// <param name="activityInstance">The activity instance whose configuration is to be retrieved.</param>
        /// <returns>
        /// A DtoActivityInfo that describes the activity instance searched by ID (if exists)
        /// or null if there is no activity instance configuration for an instance with given ID
        /// </returns>
        public DtoActivityInstanceConfiguration LoadActivityInstanceConfiguration(DtoActivityInstanceInfo activityInstance)
        {
            if (activityInstance == null)
            {
                throw new ArgumentNullException("activityInstance");
            }

            DtoActivityInstanceConfiguration activityInstanceConfiguration = null;
            try
            {
                activityInstanceConfiguration = _configService.LoadActivityConfiguration(activityInstance.ActivityInstanceID.ToString());
            }
            catch (MIVONEXProcessPausedException e)
            {
                // Only the paused-process exception is wrapped, with the original kept as inner
                // exception; any other failure propagates unchanged.
                throw new ActivityInitializationException(string.Format("Can not retrieve activity configuration for activity (ID = {0}) because the process (ID = {1}) is paused.", activityInstance.ActivityInstanceID, activityInstance.Process.ProcessID), e);
            }

            return activityInstanceConfiguration;
        }

        /// <summary>
        /// Checks for a newer activity variables version
        /// </summary>
        /// <param name="activityInstanceId">The activity instance ID.</param>
        /// <param name="version">The latest version loaded for the activity instance.</param>
        /// <returns></returns>
        public bool IsNewerVariablesVersionAvailable(int activityInstanceId, int version)
        {
            return _configService.IsNewerVariablesVersionAvailable(activityInstanceId, version);
        }


        /// <summary>Loads the configuration for an activity instance found by its metadata.</summary>
        /// <param name="activityInstance">The activity instance whose configuration is to be retrieved.</param>
        /// <returns>
        /// A DtoActivityInfo that describes the activity instance searched by ID (if exists)
        /// or null if there is no activity instance configuration for an instance with given ID
        /// </returns>
        public DtoActivityProcessDefinition LoadActivityInstanceProcessSettings(
            DtoActivityInstanceInfo activityInstance)
        {
            if (activityInstance == null)
            {
                throw new ArgumentNullException("activityInstance");
            }

            // Forwards to the ID overload, which checks the ID and uses the settings cache.
            return LoadActivityInstanceProcessSettings(activityInstance.ActivityInstanceID);
        }


        /// <summary>Loads the configuration for an activity instance found by its ID.</summary>
        /// <param name="activityInstanceID">The activity instance ID.</param>
        /// <returns>
        /// A DtoActivityInfo that describes the activity instance searched by ID (if exists)
        /// or null if there is no activity instance configuration for an instance with given ID
        /// </returns>
        public DtoActivityProcessDefinition LoadActivityInstanceProcessSettings(int activityInstanceID)
        {
            // Zero and negative IDs are rejected before any cache or service access.
            if (activityInstanceID <= 0)
            {
                throw new ArgumentException("Activity Instance ID should be a positive integer!", "activityInstanceID");
            }

            DtoActivityProcessDefinition dtoActivityProcessDefinition = null;

            var containsKey = false;
            var foundEntry = false;
            // Same cache pattern as LoadActivityInstancesForProcess: a key that disappears between
            // ContainsKey and TryGetValue causes a reload that is not added back.
            if (_cachedData.CachedProcessSettings.ContainsKey(activityInstanceID))
            {
                containsKey = true;
                foundEntry = _cachedData.CachedProcessSettings.TryGetValue(activityInstanceID,
                    out dtoActivityProcessDefinition);
            }

            if (!foundEntry)
            {
                dtoActivityProcessDefinition = _configService.LoadActivityProcessConfig(activityInstanceID.ToString());
            }

            // Null results are not cached, so an instance without settings queries the service on
            // every call.
            if (!containsKey && dtoActivityProcessDefinition != null)
                _cachedData.CachedProcessSettings.TryAdd(activityInstanceID, dtoActivityProcessDefinition);

            return dtoActivityProcessDefinition;
        }

        /// <summary>
        /// Loads the newest process information from database for specified process.
        /// </summary>
        /// <param name="process">The process data object.</param>
        /// <returns>
        /// The DTO instance containing latest process information loaded from database.
        /// </returns>
        public DtoProcessInfo LoadNewestProcessInfo(DtoProcessInfo process)
        {
            if (process == null)
            {
                throw new ArgumentNullException("process");
            }

            // Rejects negative process IDs and an empty process type.
            if (process.ProcessID < 0 || Guid.Empty == process.ProcessType)
            {
                throw new ArgumentException("ProcessID must be greater than 0 and ProcessType must be a valid Guid.", "process");
            }

            // Only ProcessType reaches the service, so the newest info is chosen by type, not by
            // the given process ID.
            return LoadNewestProcessInfo(process.ProcessType);
        }

        /// <summary>
        /// Loads the newest process information from database for specified process Type.
        /// </summary>
        /// <param name="processType">The process Type.</param>
        /// <returns>
        /// The DTO instance containing latest process information loaded from database.
        /// </returns>
        public DtoProcessInfo LoadNewestProcessInfo(Guid processType)
        {
            if (processType == Guid.Empty)
            {
                throw new ArgumentException("ProcessType must be a valid Guid.", "processType");
            }

            return _configService.LoadProcessInfo(processType.ToString());
        }

        /// <summary>Loads the activity instance data.</summary>
        /// <param name="activityInstanceIdentifier">The activity instance identifier.</param>
        /// <returns>
        /// The DTO instance holding information needed for running and activity.
        /// </returns>
        public DtoActivityInstanceInfo LoadActivityInstanceInfo(int activityInstanceIdentifier)
        {
            DtoActivityInstanceInfo dtoActivityInfo = null;

            var containsKey = false;
            var foundEntry = false;
            // The ID is not checked here and goes to the cache and service as given. Same cache
            // rules as the process settings: a null result is not cached.
            if (_cachedData.CachedActivities.ContainsKey(activityInstanceIdentifier))
            {
                containsKey = true;
                foundEntry = _cachedData.CachedActivities.TryGetValue(activityInstanceIdentifier, out dtoActivityInfo);
            }

            if (!foundEntry)
            {
                dtoActivityInfo = _configService.LoadActivityInstanceInfo(activityInstanceIdentifier.ToString());

            }

            if (!containsKey && dtoActivityInfo != null)
                _cachedData.CachedActivities.TryAdd(activityInstanceIdentifier, dtoActivityInfo);

            return dtoActivityInfo;
        }

        /// <summary>Load the package data for an activity.</summary>
        /// <param name="activityId">The activity identifier.</param>
        /// <returns>The ZIP package data as a stream.</returns>
        public Stream LoadPackageForActivity(int activityId)
        {
            return _configService.LoadActivityPackageData(activityId);
        }

        /// <summary>Load the package data for an activity.</summary>
        /// <param name="activityId">The activity identifier.</param>
        /// <returns>The ZIP package data as a stream.</returns>
        public Task<Stream> LoadPackageForActivityAsync(int activityId)
        {
            return _configService.LoadActivityPackageDataAsync(activityId);
        }

        /// <summary>Load an activity type.</summary>
        /// <param name="activityId">The activity type identifier.</param>
        /// <returns>The DtoActivityInfo.</returns>
        public DtoActivityInfo LoadActivityType(int activityId)
        {
            return _configService.LoadActivityType(activityId);
        }

        IList<DtoActivityInstanceInfo> ISTGConfigurationInternal.GetPausedInstances()
        {
            return _configService.GetPausedInstances();
        }

        IList<DtoActivityInfo> ISTGConfigurationInternal.FindAgentsInProcesses()
        {
            return _configService.FindAgentsInProcesses();
        }

        DtoRuntimeServiceRegistration ISTGConfigurationInternal.RegisterRuntimeService(DtoRuntimeServiceRegistration registration)
        {
            return _configService.RegisterRuntimeService(registration);
        }

        DtoRuntimeServiceRegistration ISTGConfigurationInternal.UpdateRuntimeService(DtoRuntimeServiceRegistration registration)
        {
            return _configService.UpdateRuntimeService(registration);

        }

        bool ISTGConfigurationInternal.DeleteRuntimeService(int id)
        {
            return _configService.DeleteRuntimeService(id);
        }

        IList<DtoRuntimeServiceRegistration> ISTGConfigurationInternal.GetRuntimeServices()
        {
            return _configService.GetRuntimeServices();
        }

        DtoRuntimeServiceRegistration ISTGConfigurationInternal.GetRuntimeService(int id)
        {
            return _configService.GetRuntimeService(id);
        }

        DtoActivityServerConfiguration ISTGConfigurationInternal.GetActivityServerConfiguration(int serverId)
        {
            return _configService.GetActivityServerConfiguration(serverId);
        }

        IList<DtoActivityInstanceUpdateInfo> ISTGConfigurationInternal.GetInstancesUpdateInfo(IList<int> activityInstanceIDs)
        {
            return _configService.GetInstancesUpdateInfo(activityInstanceIDs);
        }

        /// <summary>
        /// Deletes the activity instance configuration from cache
        /// </summary>
        /// <param name="activityInstanceId">Activity instance Id.</param>
        void ISTGConfigurationInternal.ClearActivityCache(int activityInstanceId)
        {
            DtoActivityInstanceInfo dtoActivityInfo;
            // Removes the instance from the activity and process settings caches; the per-process
            // activity lists are left untouched. Missing keys are ignored.
            _cachedData.CachedActivities.TryRemove(activityInstanceId, out dtoActivityInfo);

            DtoActivityProcessDefinition processDef;
            _cachedData.CachedProcessSettings.TryRemove(activityInstanceId, out processDef);
        }

        Task<ServiceEndpoints> ISTGConfigurationInternal.GetServiceEndpointsAsync()
        {
            return _configService.GetServiceEndpointsAsync();
        }

        /// <inheritdoc/>
        Task<DtoLicenseToken> ISTGConfigurationInternal.AddLicenseAsync(DtoLicenseToken license)
        {
            return _configService.AddLicenseAsync(license);
        }

        /// <inheritdoc/>
        public Task<DtoActivityLicenseEntry> GetActivityLicenseAsync(Guid activityLicenseId)
        {
            return _configService.GetActivityLicenseAsync(activityLicenseId);
        }

        /// <inheritdoc/>
        public Task<DtoLicenseToken> GetCurrentLicenseAsync()
        {
            return _configService.GetLicenseAsync(-1);
        }

        /// <summary>
        /// Searches the activity instances.
        /// </summary>
        /// <param name="searchCondition">The search condition.</param>
        /// <returns>Activity instance info</returns>
        public IList<DtoActivityInstanceInfo> SearchActivityInstances(DtoActivitySelector searchCondition)
        {
            if (searchCondition == null)
            {
                throw new ArgumentNullException("searchCondition");
            }

            // Besides being non-null, the condition needs an activity name that is not empty or
            // whitespace.
            if (string.IsNullOrWhiteSpace(searchCondition.ActivityName))
            {
                throw new ArgumentException("The Activity name field is mandatory");
            }

            return _configService.SearchActivityInstances(searchCondition);
        }

        /// <summary>
        /// Check if there are any activities with this type
        /// </summary>
        /// <param name="activityTypeID">The activityTypeID</param>
        /// <returns>True if there are any</returns>
        public bool HasActivityTypeInstances(int activityTypeID)
        {
            return _configService.HasActivityTypeInstances(activityTypeID);
        }

        #endregion //Public Methods

        #region internal methods

        internal bool ProcessCleanup()
        {
            return _configService.ProcessCleanup();
        }

        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            ConfigLayerCache cachedData;
            // Removes the cache shared by every instance for this URI; other existing instances
            // keep referencing the removed cache object.
            _caches.TryRemove(_configService.ServiceEndpoint.AbsoluteUri, out cachedData);
        }

        #endregion
    }
}
