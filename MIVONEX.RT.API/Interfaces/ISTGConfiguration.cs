using System;
using System.Collections.Generic;
using System.IO;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Configuration;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.DTO.Licensing;
using MIVONEX.Common.DTO.Search;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// Load methods return IReadOnlyCollection, so callers cannot add to or remove from the
    /// results.
    /// </summary>
    public interface ISTGConfiguration {
        IReadOnlyCollection<DtoProcessInfo> LoadProcesses();
        IReadOnlyCollection<DtoProcessInfo> LoadAllProcesses();
        IReadOnlyCollection<DtoProcessInfo> LoadAvailableProcesses(int activityIdentifier);
        IReadOnlyCollection<DtoProcessInfo> LoadAllAvailableProcesses(int activityIdentifier);
        /// <summary>
        /// The one-argument overload takes no restrictByUser flag. Use the two-argument form when
        /// the result must depend on that flag.
        /// </summary>
        IReadOnlyCollection<DtoActivityInstanceInfo> LoadActivityInstancesForProcess(DtoProcessInfo process);
        IReadOnlyCollection<DtoActivityInstanceInfo> LoadActivityInstancesForProcess(DtoProcessInfo process, bool restrictByUser);
        DtoActivityInstanceConfiguration LoadActivityInstanceConfiguration(DtoActivityInstanceInfo activityInstance);
        /// <summary>
        /// Takes the version the caller already holds, so it can check for newer variables without
        /// reloading the whole configuration.
        /// </summary>
        bool IsNewerVariablesVersionAvailable(int activityInstanceId, int version);
        DtoActivityProcessDefinition LoadActivityInstanceProcessSettings(DtoActivityInstanceInfo activityInstance);
        /// <summary>
        /// Same lookup as the overload above, keyed by the instance id instead of an info object.
        /// </summary>
        DtoActivityProcessDefinition LoadActivityInstanceProcessSettings(int activityInstanceID);
        DtoActivityInstanceInfo LoadActivityInstanceInfo(int activityInstanceIdentifier);
        DtoProcessInfo LoadNewestProcessInfo(DtoProcessInfo process);
        /// <summary>
        /// Identifies the process by its type Guid rather than by an existing process info.
        /// </summary>
        DtoProcessInfo LoadNewestProcessInfo(Guid processType);
        IReadOnlyCollection<DtoActivityInfo> FindRegisteredActivities(string activityName, string activityVersion);
        /// <summary>
        /// Returns a Stream rather than a buffer, so the caller reads it and disposes it. The async
        /// form below returns the same kind of result.
        /// </summary>
        Stream LoadPackageForActivity(int activityId);
        System.Threading.Tasks.Task<Stream> LoadPackageForActivityAsync(int activityId);
        DtoActivityInfo LoadActivityType(int activityId);
        bool HasActivityTypeInstances(int activityTypeID);
        IReadOnlyCollection<DtoDocumentType> LoadDocumentTypesForProcess(int processId);
        System.Threading.Tasks.Task<string> PingAsync();

        /// <summary>
        /// Gets a license entry for a given activity license GUID.
        /// </summary>
        /// <param name="activityLicenseId">The activity license identifier to get the license entry for.</param>
        /// <returns>A corresponding license entry with the activity license identifier.</returns>
        /// <example ref="Examples/ISTGConfiguration/GetActivityLicenseAsync.cs" />
        System.Threading.Tasks.Task<DtoActivityLicenseEntry> GetActivityLicenseAsync(Guid activityLicenseId);

        /// <summary>
        /// Gets the current license that is used in this instance. Please note that the current implementation of the activity runtime does 
        /// not support multiple licenses, therefore all license entries in the returned license token will only use the first registered 
        /// license in the service, not all licenses. If all licenses are needed, the currently registered license entries need to be iterated
        /// and checked against <see cref="GetActivityLicenseAsync(Guid)"/> or a similar function that checks against an individual 
        /// activity license.
        /// </summary>
        /// <returns>The current license used by this instance (not all activity licenses in this license are valid, only the first one).</returns>
        /// <example ref="Examples/ISTGConfiguration/GetCurrentLicenseAsync.cs" />
        System.Threading.Tasks.Task<DtoLicenseToken> GetCurrentLicenseAsync();

        /// <summary>
        /// Unlike the Load methods, this returns a mutable IList.
        /// </summary>
        IList<DtoActivityInstanceInfo> SearchActivityInstances(DtoActivitySelector searchCondition);
    }

    /// <summary>
    /// Internal, so code outside this assembly sees only the public ISTGConfiguration members, even
    /// on an object that implements both.
    /// </summary>
    internal interface ISTGConfigurationInternal : ISTGConfiguration {
        IList<DtoActivityInstanceInfo> GetPausedInstances();
        IList<DtoActivityInfo> FindAgentsInProcesses();
        DtoRuntimeServiceRegistration RegisterRuntimeService(DtoRuntimeServiceRegistration registration);
        DtoRuntimeServiceRegistration UpdateRuntimeService(DtoRuntimeServiceRegistration registration);
        /// <summary>
        /// Returns a bool result instead of throwing for the outcome of the delete.
        /// </summary>
        bool DeleteRuntimeService(int id);
        IList<DtoRuntimeServiceRegistration> GetRuntimeServices();
        DtoRuntimeServiceRegistration GetRuntimeService(int id);
        DtoActivityServerConfiguration GetActivityServerConfiguration(int id);
        System.Threading.Tasks.Task<IReadOnlyCollection<DtoActivityInfo>> GetRegisteredActivitiesAsync(Guid activityGuid);
        /// <summary>
        /// Takes a list of ids so that several instances are queried in one call.
        /// </summary>
        IList<DtoActivityInstanceUpdateInfo> GetInstancesUpdateInfo(IList<int> activityInstanceIDs);
        void ClearActivityCache(int activityInstanceId);
        System.Threading.Tasks.Task<ServiceEndpoints> GetServiceEndpointsAsync();

        /// <summary>
        /// Adds a license token to the runtime data service. This method will throw an exception if the license 
        /// token issuer does not match the allowed issuer in TGMonitor. 
        /// </summary>
        /// <param name="license">The token to add and persist to the runtime data service as <see cref="DtoLicenseToken"/>.</param>
        /// <returns>The license token that was added to the database as <see cref="DtoLicenseToken"/>.</returns>
        System.Threading.Tasks.Task<DtoLicenseToken> AddLicenseAsync(DtoLicenseToken license);
    }
}
