/*
 * Declares read access to process statistics and SLA data, for one process id or all processes.
 */
using MIVONEX.Common.DTO;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IProcessStatisticsStorage
    {
        IList<DtoProcessStatistics> GetAllStatistics();
        DtoProcessStatistics GetProcessStatistics(int processID);
        DtoProcessSLA GetProcessSLA(int processID);
        IList<DtoProcessSLA> GetAllSLA();
    }
}
