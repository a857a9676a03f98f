/*
 * Groups the system-level storages for the event log, registered resources and metrics behind one
 * object.
 */
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.Interfaces.MIVONEXSystem;

namespace MIVONEX.Common.Interfaces
{
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    public interface ISTGSystemStorages 
    {
        ISTGEventLogStorage EventLogStorage { get; }
        ISTGRegisteredResourceStorage SystemResourcesStorage { get; }
        ISTGMetricsStorage MetricsStorage { get; }
       
    }
}
