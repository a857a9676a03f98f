/*
 * Types a disposable queue of work item notification data that can also report its item count.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Runtime
{
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "Used to type the generic queue")]
    public interface IWorkItemMonitorQueue : ISTGQueue<DtoWorkItemNotificationData>, IDisposable
    {
        int Count();
    }
}
