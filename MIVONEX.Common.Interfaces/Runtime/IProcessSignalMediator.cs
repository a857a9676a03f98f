/*
 * Converts work item notification messages into activity statistics; implementers are IDisposable,
 * so callers dispose them after use.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IProcessSignalMediator : IDisposable
    {
        IList<DtoActivityStatistics> ConvertMessagesAndNotify(IList<DtoWorkItemNotificationData> messageList);
    }
}
