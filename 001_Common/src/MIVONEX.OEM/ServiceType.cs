using System;

namespace MIVONEX.OEM
{
    /// <summary>
    /// The REST services which a service host runs. The service names that the RT API uses stand for the same services.
    /// </summary>
    [Flags]
    public enum ServiceType
    {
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

        ConfigurationService = Configuration,
        DocumentService = Document,
        ProcessService = Process,
        ActivityServer = Configuration,
    }

    /// <summary>
    /// The kind of process which hosts services.
    /// </summary>
    public enum ServiceHostType
    {
        ServiceHost,
        ActivityHost,
        ActivityLauncher,
    }
}
