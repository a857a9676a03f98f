using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Search;

namespace MIVONEX.Common.Interfaces.Runtime
{
    /// <summary>
    /// Interface for activity instance server storage.
    /// </summary>
    public interface IActivityInstanceStorage
    {
        /// <summary>
        /// Load activity instance info for specific activity instance id.
        /// </summary>
        /// <param name="activityInstanceid">Activity instance unique identifier</param>
        /// <returns>Activity instance info</returns>
        DtoActivityInstanceInfo LoadActivityInstance(Int32 activityInstanceid);

        /// <summary>
        /// Load activity instances.
        /// </summary>
        /// <returns></returns>
        IList<DtoActivityInstanceInfo> LoadActivityInstances();

        /// <summary>
        /// Load activity instances from activity type.
        /// </summary>
        /// <param name="activityTypeId">Type unique identifier</param>
        /// <returns>List of activity instances mapped to activity type.</returns>
        IList<DtoActivityInstanceInfo> LoadActivityInstancesForType(Int32 activityTypeId);

        /// <summary>
        /// Load activity instances for specified process.
        /// </summary>
        /// <param name="processID">Process unique identifier.</param>
        /// <returns>List of activity reference for process</returns>
        IList<DtoActivityInstanceInfo> LoadProcessActivities(Int32 processID);

        /// <summary>
        /// Load configuration for activity instance.
        /// </summary>
        /// <param name="activityInstanceId">Activity instance unique identifier.</param>
        /// <returns>Activity instance configuration</returns>
        DtoActivityInstanceConfiguration LoadActivityConfiguration(Int32 activityInstanceId);


        /// <summary>
        /// searching for available newer version of variables for activity instance
        /// </summary>
        /// <param name="activityInstanceId"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        Boolean IsNewerVariablesVersionAvailable(Int32 activityInstanceId, Int32 version);


        /// <summary>
        /// Load activityinstanceShort (select from ActivityInstance/ActivityInstanceConfig)
        /// </summary>
        /// <param name="activityInstanceId"></param>
        /// <returns></returns>
        DtoActivityProcessDefinition LoadProcessConfiguration(Int32 activityInstanceId);

        /// <summary>
        /// Load activity statistics.
        /// </summary>
        /// <param name="activityInstanceID">Activity instance unique identifier</param>
        /// <returns>Activity statistics</returns>
        DtoActivityStatistics LoadActivityInstanceStatistics(Int32 activityInstanceID);

        /// <summary>
        /// Load activity SLA.
        /// </summary>
        /// <param name="activityInstanceID">Activity instance unique identifier</param>
        /// <returns>Activity SLA</returns>
        DtoActivitySLA LoadActivityInstanceSLA(Int32 activityInstanceID);

        /// <summary>
        /// Load system process starter for specifed process guid type.
        /// </summary>
        /// <param name="processType">Process guid type.</param>
        /// <returns>System process starter</returns>
        DtoActivityInstanceInfo LoadSystemProcessStarter(Guid processType);

        /// <summary>
        /// Pause activity instance based on unique identifier.
        /// </summary>
        /// <param name="activityInstanceId">Activity instance unique identifier.</param>
        /// <returns>Whether pausing is successfull or not</returns>
        Boolean PauseActivityInstance(Int32 activityInstanceId);

        /// <summary>
        /// Resume activity instance bsed on activity instance unique identifier.
        /// </summary>
        /// <param name="activityInstanceId">Activity instance unique identifier.</param>
        /// <returns>Whether resume is successfull or not.</returns>
        Boolean ResumeActivityInstance(Int32 activityInstanceId);

        /// <summary>
        /// Get Activity instances based on designer map.
        /// </summary>
        /// <param name="map">Map of process.</param>
        /// <returns>List of activity instances mapped to designer data</returns>
        IList<DtoActivityInstanceInfo> GetActivityInstancesForMappedDesignerData(DtoProcessInstanceMap map);

        /// <summary>
        /// Get all paused activity instances in database.
        /// </summary>
        /// <returns>List of paused activity instances.</returns>
        IList<DtoActivityInstanceInfo> GetPausedInstances();

        /// <summary>
        /// Get report results for specific activity instance.
        /// </summary>
        /// <param name="activityInstanceIDs">List of activity instance identifiers.</param>
        /// <returns>List of report results mapped to activity instance.</returns>
        IList<DtoActivityInstanceUpdateInfo> GetUpdateInfos(IList<Int32> activityInstanceIDs);



        /// <summary>
        /// Find activity instances based on permissions
        /// </summary>
        /// <param name="selector">Selector object, containing serach parameters</param>
        /// <returns>Activity reference for processes</returns>
        IList<DtoActivityInstanceInfo> FindActivityInstances(DtoActivitySelector selector);
    }
}
