using System;

namespace MIVONEX.OEM
{
    /// <summary>
    /// The REST services which a service host runs.
    /// </summary>
    [Flags]
    public enum ServiceType
    {
        /// <summary>
        /// Each value is a distinct power of two, so a host's services combine with |. None is the
        /// empty set, and a new value needs an unused bit.
        /// </summary>
        None = 0,
        Authentication = 1,
        WindowsAuthentication = 2,
        Configuration = 4,
        Design = 8,
        Document = 16,
        Process = 32,
        ProcessMonitor = 64,
        SystemMonitorService = 128,
        ThinDocument = 256,
        ActivityLauncher = 512,
    }

    /// <summary>
    /// The kind of process which hosts services.
    /// </summary>
    public enum ServiceHostType
    {
        /// <summary>
        /// ActivityLauncher shares its name with a ServiceType flag but not its value.
        /// </summary>
        ServiceHost,
        ActivityHost,
        ActivityLauncher,
    }
}
