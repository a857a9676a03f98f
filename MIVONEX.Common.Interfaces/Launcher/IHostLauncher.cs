using MIVONEX.Common.DTO.MIVONEXSystem;
using System;
using System.Threading.Tasks;

namespace MIVONEX.Common.Interfaces.Launcher
{
    /// <summary>
    /// This interface provides means to control the host at entity level.
    /// 
    /// Extends IDisposable interface to enable easy termination for returned reference and when continue to Dispose of
    /// the launch item.
    /// </summary>
    public interface IHostLauncher : IDisposable
    {
        /// <summary>
        /// Gets the name of the host launched by this item.
        /// </summary>
        string HostName { get; }

        /// <summary>
        /// Retrieves the status of this host.
        /// </summary>
        /// <returns>Status with identification.</returns>
        Task<DtoResourceStatus> GetStatusAsync();

        /// <summary>
        /// Pings host on network level.
        /// </summary>
        /// <returns>Ping result from entity in debug output. No guarantees for this to bear any
        /// information.</returns>
        string Ping();
    }
}
