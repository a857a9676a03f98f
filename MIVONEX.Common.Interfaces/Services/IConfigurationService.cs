/*
 * Declares an obsolete configuration contract that loads process and activity instance information
 * and configuration by string ids, plus ping, process cleanup, package data and a variables
 * version check.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Services
{
    [Obsolete("This interface will become obsolete in version 3+")]
    public interface IConfigurationService
    {
        string Ping();
        DtoProcessInfo LoadProcessInfo(string processType);

        IList<DtoProcessInfo> LoadHostingProcesses(string activityTypeId);

        IList<DtoActivityInstanceInfo> LoadActivityInstancesInfo(string processId);

        DtoActivityInstanceInfo LoadActivityInstanceInfo(string activityInstanceId);

        DtoActivityInstanceConfiguration LoadActivityConfiguration(string activityInstanceId);

        DtoActivityProcessDefinition LoadActivityProcessConfig(string activityInstanceId);

        bool ProcessCleanup();

        /// <summary>
        /// Unlike the lookups above, which take ids as strings, this and
        /// IsNewerVariablesVersionAvailable take int ids.
        /// </summary>
        System.IO.Stream LoadActivityPackageData(int activityId);

        bool IsNewerVariablesVersionAvailable(int activityInstanceId, int version);
    }
}
