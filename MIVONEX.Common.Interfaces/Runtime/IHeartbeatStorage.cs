/*
 * Declares heartbeat storage for work items: reporting, deleting, and finding work items whose
 * heartbeat is older than a given time, capped at maxItems.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IHeartbeatStorage
    {
        [Obsolete("This method is obsolete and will be removed in version 1.6+, use the other overload method")]
        void InsertInitialHeartbeat(int workItemID, int activityInstanceID);

        [Obsolete("This method is obsolete and will be removed in version 1.6+, use the other overload method")]
        void ReportHeartbeat(int workItemID, int activityInstanceID, string activityMessage);

        /// <summary>
        /// Replaces both obsolete methods; it takes one DtoHeartbeat instead of separate ids and
        /// message.
        /// </summary>
        void ReportHeartbeat(DtoHeartbeat heartbeat);

        void DeleteHeartbeat(int workItemID);

        IList<int> GetExpiredWorkItemIDs(DateTime lastRefreshTime, int maxItems);

        IList<DtoWorkItemData> GetExpiredWorkItems(DateTime lastRefreshTime, int maxItems);
    }
}
