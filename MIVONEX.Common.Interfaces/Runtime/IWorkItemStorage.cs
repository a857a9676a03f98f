/*
 * Declares the work item storage: creating root and child work items, locking, reserving, saving,
 * upgrading, deleting, moving items between activity instances or statuses, and searching with
 * paging and role filters. Document storages are reached through the settable GetDocumentStorage
 * function, which maps an int to an IDocumentStorage, so the document storage is picked per key
 * rather than fixed. Writes that touch documents take a Guid transaction id.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Process;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IWorkItemStorage
    {
        Func<int, IDocumentStorage> GetDocumentStorage { get; set; }

        DtoWorkItemData InsertNewWorkItem(DtoWorkItemData newWorkItem);

        /// <summary>
        /// A call with only the DTO binds to the first overload, because C# prefers the candidate
        /// that needs no defaulted arguments; pass a transaction id to reach this one.
        /// </summary>
        DtoWorkItemData InsertNewWorkItem(DtoWorkItemData newWorkItem, Guid? transactionId = null);

        DtoWorkItemData CreateChildWorkItem(DtoWorkItemData parentWorkItem, Guid documentIdentifier, Guid? transactionId = null
            );

        DtoActivityInstanceInfo DeleteWorkItem(DtoWorkItemData workItem);

        IList<int> MarkAsDeleted(IList<DtoWorkItemData> workItems);

        DtoWorkItemData LockFirstAvailableWorkItem(IList<DtoPermissionData> permissions);

        DtoWorkItemData LockWorkItem(DtoWorkItemData workItem);

        /// <summary>
        /// Takes only an id, unlike LockWorkItem, which takes the DTO.
        /// </summary>
        DtoWorkItemData ForceLockWorkItem(int workItemID);

        DtoWorkItemData ReserveWorkItem(DtoWorkItemData workItem);

        IList<DtoWorkItemData> LoadAvailableWorkItems(DtoWorkItemSelectionData filter);

        IList<DtoWorkItemData> LoadChildWorkItems(int rootWorkItemID);

        string SaveWorkItem(DtoWorkItemData workItem);

        string UpgradeWorkItem(DtoWorkItemData workItem);

        void CleanChildWorkItems(DtoWorkItemData rootWorkItem);

        DtoWorkItemData ReAssignDocument(DtoDocumentData childDocument, DtoWorkItemData parentWorkItem, Guid transactionId);

        DtoWorkItemData LoadWorkItem(int workItemID);

        IList<DtoWorkItemData> LoadWorkItems(IList<int> workItemIDs);

        DtoWorkItemData LoadWorkItem(Guid workItemIdentifier);

        DtoWorkItemData LoadWorkItemForDocument(Guid ownerDocumentID);

        int RemoveDeletedWorkItmes(int processID);

        IList<int> ChangeWorkItemsActivityInstance(IList<DtoWorkItemData> workItemsToUpdate, int newActivityInstanceID);

        IList<int> ChangeWorkItemsStatus(IList<DtoWorkItemData> workItemsToUpdate, DtoWorkItemStatus newStatus);

        IList<string> GetListOfExternalRoleNames();

        DtoWorkItemValidity CheckIfWorkItemIsValidForDocumentLoad(DtoWorkItemData workItem);

        IList<DtoWorkItemUpgradeData> ValidateWorkItemsForUpgrade(IList<DtoWorkItemData> workItems);

        /// <summary>
        /// ValidateWorkItemsForUpgrade returns the same DtoWorkItemUpgradeData element type this
        /// overload accepts, so its result can be passed straight in.
        /// </summary>
        IEnumerable<DtoWorkItemUpgradeData> UpgradeWorkItems(IList<DtoWorkItemUpgradeData> workItems, ClaimsPrincipal principal);

        IEnumerable<DtoWorkItemUpgradeData> UpgradeWorkItems(int processID, ClaimsPrincipal principal);

        /// <summary>
        /// Gets fitlered, ordered, paginated work item data.
        /// </summary>
        /// <param name="searchQuery">Filter/paging/order.</param>
        /// <param name="requiredRoleInstanceIDs">The roles to search for.</param>
        /// <param name="currentClaims">The roles to check permissions over.</param>
        /// <returns>Paged data.</returns>
        DtoPagingData<DtoWorkItemData> SearchWorkItems(DtoWorkItemSelectQuery searchQuery, IList<int> requiredRoleInstanceIDs,
            DtoRolesData currentClaims);

        /// <summary>
        /// Unlike SaveWorkItem, which returns a string, the async form returns the saved
        /// DtoWorkItemData and requires a transaction id.
        /// </summary>
        System.Threading.Tasks.Task<DtoWorkItemData> SaveWorkItemAsync(DtoWorkItemData workItem, Guid transactionId);
    }
}
