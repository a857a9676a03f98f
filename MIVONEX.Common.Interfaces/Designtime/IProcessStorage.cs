/*
 * Declares design-time process persistence: listing by project or client organization, loading by
 * id or Guid, create, update and delete, locking and unlocking, and checking or listing activities
 * that need upgrading.
 */
using MIVONEX.Common.DTO;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Designtime
{

    /// <summary>
    /// Interface to handle Project Level Process Methods in DB.
    /// </summary>
    public interface IProcessStorage
    {
        IList<DtoProcess> LoadProcessesForProject(int projectID);
        IList<DtoProcess> LoadProcessesForClientOrganization(int clientOrganizationID);
        DtoProcess LoadProcess(int processID);
        DtoProcess LoadProcess(System.Guid processTpe);
        DtoProcess CreateProcess(DtoProcess process);
        bool DeleteProcess(int processID);
        bool UpdateProcess(DtoProcess process);
        /// <summary>
        /// Locking takes lock data, while unlocking needs only the process id.
        /// </summary>
        bool LockProcess(int processID, DtoProcessLockData user);
        bool UnlockProcess(int processID);
        bool HasProcessesToUpgradeActivities(DtoActivityUpgradeData upgradeData);
        IList<DtoActivityUpgradeResult> GetActivitiesToUpgrade(DtoActivityUpgradeData upgradeData);
    }
}
