/*
 * Declares design-time storage for activity instances in processes: checking whether activity
 * types are still used, loading and saving instance configurations, listing instances per process
 * or per activity type Guid, reading configuration variables as raw bytes, upgrading an instance
 * to a new type id, and searching with a selector.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;
using System.IO;
using MIVONEX.Common.DTO.Search;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface IActivityInstanceStorage
    {
        bool CheckProcessesForUseActivityType(int typeId);
        /// <summary>
        /// The batch form takes many type ids at once and returns a list of ints instead of one
        /// boolean.
        /// </summary>
        IList<int> CheckProcessesForUseActivityTypes(IList<int> typeIds);
        DtoActivityInstanceConfiguration LoadActivityInstanceConfiguration(int activityId);
        Stream GenerateEDAStreamDescription(int activityInstanceId);
        int SaveActivityInstanceConfiguration(DtoActivityConfiguration configuration);
        IList<DtoActivityInstanceConfiguration> LoadAllActivityInstancesForProcess(int processId);
        IList<DtoActivityInstanceInfo> LoadActivityInstancesForProcess(int processId); //DtoActivityInstance.ActivityPackageId == 0 for multiple versions
        IList<DtoActivityInstanceInfo> LoadActivityInstancesForProcess(int processId, Guid activityTypeGuid);
        DtoActivityConfiguration LoadActivityInstanceConfiguration(int activityTypeId, int? activityInstanceId);
        /// <summary>
        /// Returns byte arrays keyed by integer ids, given a list of activity ids.
        /// </summary>
        IDictionary<int, byte[]> GetActivitiesConfigurationVariables(IList<int> activityIds);
        DtoDesignerActivity UpgradeActivityInstance(int activityInstanceId, int newActivityTypeId);
        DtoActivityInstanceInfo LoadActivityInstance(int activityInstanceID);
        IList<Common.DTO.Designer.DtoActivityInstanceUpgradeData> LoadActivityInstancesForUpgrade(int processID);
        IList<DtoDesignerActivityInstanceInfo> FindActivityInstances(DtoActivitySelector selector); 
    }
}
