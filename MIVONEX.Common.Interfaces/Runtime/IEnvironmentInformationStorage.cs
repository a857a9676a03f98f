/*
 * Reports counts, database name and system Guid; all are async except GetSystemGuid.
 */
using System;
using System.Threading.Tasks;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IEnvironmentInformationStorage
    {
        Task<int> GetActivityInstancesCountAsync();
        Task<int> GetProcessesCountAsync();
        Task<string> GetDatabaseNameAsync();
        Guid GetSystemGuid();
    }
}
