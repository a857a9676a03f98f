using System;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Launcher
{
    /// <summary>
    /// This IOC container item provides means to launch host process for activities with each configuration.
    /// </summary>
    public interface IActivityLauncher : IIOCContainerItem
    {
        /// <summary>
        /// Gets the list of all started hosts.
        /// 
        /// NOTE: This list can be used to check status using <see cref="IHostLauncher.GetStatusAsync"/> and terminate using <see cref="IHostLauncher.Dispose"/>
        /// </summary>
        IList<IHostLauncher> StartedHosts { get; }

        /// <summary>
        /// Gets utc time of launcher service start (approximate).
        /// </summary>
        DateTime ServiceStartedAt { get; }
    }
}
