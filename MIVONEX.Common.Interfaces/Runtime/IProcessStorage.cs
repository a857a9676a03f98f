/*
 * Declares loading, finding, cleaning and deleting process definitions by Guid type, int id,
 * activity type, activity instance, or name and version. Separate methods return tree-shaped and
 * EDA process lists.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IProcessStorage
    {
        DtoProcessInfo LoadProcessInfo(Guid processType);

        /// <summary>
        /// List form of the Guid lookup, returning every match for one processType.
        /// </summary>
        IList<DtoProcessInfo> LoadProcessInfos(Guid processType);

        DtoProcessInfo LoadProcessInfo(int processId);

        IList<DtoProcessInfo> LoadProcesses();

        IList<DtoProcessInfo> LoadProcessesForType(int activityTypeId);

        IList<DtoProcessInfo> LoadAllProcessesForType(int activityTypeId);

        DtoProcessInfo LoadProcessForActivityInstance(int activityInstanceID);

        bool CleanOldProcesses();

        IList<DtoProcessInfo> LoadAllProcesses();

        bool DeleteProcess(int processID);

        bool DeleteProcess(System.Guid processType);

        /// <summary>
        /// Returns a DtoDeleteProcessEnum rather than a bool, so callers can check deletability
        /// before calling DeleteProcess.
        /// </summary>
        DtoDeleteProcessEnum CanDeleteProcessCheck(int processID);

        DtoProcessInfo FindProcessByNameAndVersion(string processName, int versionMajor, int versionMinor);

        IList<DtoProcessInfo> LoadAllProcessesTree();

        IList<DtoProcessInfo> LoadEDAProcessesForType(Guid activityType);

        IList<DtoProcessInfo> LoadEDAProcesses();
    }
}
