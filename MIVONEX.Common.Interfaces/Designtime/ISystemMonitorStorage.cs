/*
 * Declares storage for system monitoring data: service location health entries and their groups,
 * performance counters and system information, with lock and unlock pairs for health entries and
 * performance counters.
 */
using MIVONEX.Common.DTO;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface ISystemMonitorStorage
    {
        IList<DtoServiceLocationHealth> GetServiceLocationHealth();

        DtoServiceLocationHealth GetServiceLocationHealth(string locationId);

        /// <summary>
        /// Returns a bool, while the matching unlock returns nothing.
        /// </summary>
        bool LockServiceLocationHealth(DtoServiceLocationHealth healthItem);

        void UnLockServiceLocationHealth(DtoServiceLocationHealth healthItem);

        IList<DtoServiceLocationHealthGroup> GetServiceLocationHealthGroups();

        IList<DtoPerformanceCounter> GetPerformanceCounter();

        bool LockPerformanceCounter(DtoPerformanceCounter performanceCounter);

        void UnLockPerformanceCounter(DtoPerformanceCounter performanceCounter);

        DtoSystemInfo GetSystemInfo();
    }
}
