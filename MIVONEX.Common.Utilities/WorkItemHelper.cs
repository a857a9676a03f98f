/*
 * A null item is replaced by a new one with the given ID and timestamp; an existing item takes the
 * new timestamp only when it is not blank, and keeps its ID.
 */
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Utilities
{
    internal static class WorkItemHelper
    {
        internal static DtoWorkItemData CreateOrUpdateWorkItemTimeStamp(DtoWorkItemData workItem, int workItemId, string timeStamp)
        {
            if (workItem == null)
            {
                workItem = new DtoWorkItemData()
                {
                    WorkItemID = workItemId,
                    TimeStamp = timeStamp
                };
            }
            else if (!string.IsNullOrWhiteSpace(timeStamp))
            {
                workItem.TimeStamp = timeStamp;
            }

            return workItem;
        }
    }
}
