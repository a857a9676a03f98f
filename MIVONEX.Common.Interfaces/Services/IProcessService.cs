using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Services
{
    /// <summary>
    /// The attribute has no error flag, so callers still compile and only get a warning.
    /// </summary>
    [Obsolete( "This interface will become obsolete in version 3+" )]
    public interface IProcessService
    {
        String Ping();

        IList< DTODocumentStorageConnection > GetAvailableStorages();

        DtoWorkItemData CreateWorkItem( DtoWorkItemData workItem );

        /// <summary>
        /// Returns the work item with the identifier specified.
        /// If no work item is found, null is returned.  It is the responsibility of the host to check for this.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        DtoWorkItemData GetWorkItem( Int32 id );

        Boolean DeleteWorkItem( DtoWorkItemData workItem );

        /// <summary>
        /// Locks next available work from the pool of the work items that fit the filter criteria provided. 
        /// </summary>
        /// <param name="activityTypeIds">Comma separated list of activity ids to filter.
        /// Only results for activities of these types will be returned.
        /// Pass null to apply no filtering.</param>
        /// <param name="processIds">Comma separated list of process ids to filter.
        /// Only results for activities associated with these process ids will be returned.
        /// Pass null to apply no filtering.</param>
        DtoWorkItemData LockNextAvailableWorkItem( string activityTypeIds, string processIds );

        /// <summary>
        /// Locks next available work from the pool of the work items that fit the filter criteria provided. 
        /// </summary>
        DtoWorkItemData LockNextAvailableWorkItem(DtoWorkItemLockFilter lockFilter);
        
        /// <summary>
        /// Locks the work item with the specified Id, do not raise an exception if the work item is locked and lock is expired. Adds information on previus worker.
        /// </summary>
        /// <param name="workItemId">Work item id to lock</param>
        DtoWorkItemData ForceLockWorkItem( string workItemId );

        /// <summary>
        /// Locks the work item with the specified TransitionID, this method will throw an exception if already locked
        /// </summary>
        DtoWorkItemData LockWorkItem( DtoWorkItemData workItem );

        /// <summary>
        /// maxItems is a String here, unlike the int in GetNextAvailableWorkItemsForInstance.
        /// Callers must format the number as text.
        /// </summary>
        IList< DtoWorkItemData > GetNextAvailableWorkItems( String activityTypeIds, String processIds, String maxItems );

        IList< DtoWorkItemData > GetNextAvailableWorkItems( String activityTypeIds, String processIds, String maxItems, Int32 storageID );

        /// <summary>
        /// status and maxItems are passed as text. IWorkItemsFilterQuery carries statuses as
        /// integers instead.
        /// </summary>
        IList< DtoWorkItemData > GetWorkItems( String activityTypeIds, String processIds, String maxItems, String status );
        
        IList< DtoWorkItemData > GetWorkItems( String activityTypeIds, String processIds, String maxItems, String status, Int32 storageID );

        Boolean CommitWorkItem( DtoWorkItemData processedWorkItem );

        Boolean UpgradeWorkItem( DtoWorkItemData workItem );
        /// <summary>
        /// Work item ids are strings here and in GetWorkItemAudits, but GetWorkItem takes an Int32.
        /// Callers convert between the two forms.
        /// </summary>
        IList< DtoWorkItemData > GetChildWorkItems( String rootworkItemId );
        IList< DtoWorkItemAudit > GetWorkItemAudits( String workItemId );

        Int32 RemoveDeletedWorkItems();

        /// <summary>
        /// Removes work items based on the criteria provided(by processId).
        /// </summary>
        /// <param name="processID">process identifier</param>        
        /// <returns>Number of deleted work items</returns>
        Int32 RemoveDeletedWorkItems(Int32 processID);

        /// <summary>
        /// The filter holds integer lists, while LockNextAvailableWorkItem and GetWorkItems take
        /// comma-separated strings for the same criteria.
        /// </summary>
        IList<DtoWorkItemData> QueryWorkItems( IWorkItemsFilterQuery query );

        /// <summary>
        /// Gets next available work items based on the given activity instance.
        /// </summary>
        /// <param name="activityInstanceId">Activity instance id. Only results for activity instances of these type will be returned.</param>
        /// <param name="maxItems">Maximum number of the items to be received.</param>
        /// <returns>List of availabe work items.</returns>
        IList<DtoWorkItemData> GetNextAvailableWorkItemsForInstance(int activityInstanceId, int maxItems);
        /// <summary>
        /// This overload adds a storage id. The other overload has no storage argument.
        /// </summary>
        IList<DtoWorkItemData> GetNextAvailableWorkItemsForInstance(int activityInstanceId, int maxItems , int storageId);

        /// <summary>
        /// Gets ids of expired work items.
        /// </summary>
        /// <param name="expirationTime">Time of expiration to query.</param>
        /// <param name="maxItems">Max number of items to query.</param>
        /// <returns>List of expired work items.</returns>
        IList<Int32> GetExpiredWorkItemIDs( DateTime expirationTime, Int32 maxItems );
        /// <summary>
        /// Returns full work items, while GetExpiredWorkItemIDs returns only their ids. Both are
        /// capped by maxItems.
        /// </summary>
        IList< DtoWorkItemData > GetExpiredWorkItems( DateTime expirationTime, Int32 maxItems );

        /// <summary>
        /// Checks if work item for document is still valid.
        /// </summary>
        /// <returns>DTO to receive whether the work item is valid, not valid or procssing has ended.</returns>
        DtoWorkItemValidity CheckIfWorkItemIsValidForDocumentLoad( DtoWorkItemData workItem );

        /// <summary>
        /// This is the only asynchronous member. Await the Task so that failures are observed.
        /// </summary>
        Task ReportHeartbeat(DtoHeartbeat heartbeat);
        DtoPagingData<DtoWorkItemData> SearchWorkItems(DtoWorkItemSelectQuery searchCriteria);
    }
}
