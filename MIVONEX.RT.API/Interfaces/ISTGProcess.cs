/*
 * Declares the runtime's work-item contract. Work items are created, listed, locked, deleted and
 * audited. Their documents are loaded and committed, they are moved along a process definition,
 * and they are kept alive through heartbeats. ISTGProcessInternal extends it with document-fire
 * methods and with events named for what follows loads, saves, commits, custom actions, locks,
 * deletes and creation. It also adds a process-move overload that takes paused activities.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using MIVONEX.Common.DTO;
using MIVONEX.RT.API.Document;

namespace MIVONEX.RT.API.Interfaces
{
    public interface ISTGProcess
    {
        #region commit/create/search/delete/lock

        /// <summary>
        /// Returns DTODocumentStorageConnection values, the same type that the storage-taking
        /// overloads further down accept.
        /// </summary>
        IList<DTODocumentStorageConnection> GetDocumentStorages();
        /// <summary>
        /// One overload commits the work item together with a root MIVONEXDocument; the other
        /// commits the work item alone.
        /// </summary>
        void CommitWorkItem(DtoWorkItemData workItem, MIVONEXDocument rootDocument);
        void CommitWorkItem(DtoWorkItemData workItem);
        /// <summary>
        /// The non-obsolete creation entry point. The obsolete overloads below pass process id,
        /// activity instance id, SLA override or storage as separate arguments.
        /// </summary>
        DtoWorkItemData CreateWorkItem(DtoWorkItemData workItem);

        [Obsolete("Use the newer CreateWorkItem(DtoWorkItemData) method instead")]
        DtoWorkItemData CreateWorkItem(int processId, DtoWorkItemData workItem);

        [Obsolete("Use the newer CreateWorkItem(DtoWorkItemData) method instead")]
        DtoWorkItemData CreateWorkItem(int processId, int activityInstanceID);

        [Obsolete("Use the newer CreateWorkItem(DtoWorkItemData) method instead")]
        DtoWorkItemData CreateWorkItem(int processId, int activityInstanceID, DtoWorkItemSLA overrideSLA);

        [Obsolete("Use the newer CreateWorkItem(DtoWorkItemData) method instead")]
        DtoWorkItemData CreateWorkItem(int processId, DtoWorkItemData workItem, DTODocumentStorageConnection documentStorage);

        [Obsolete("Use the newer CreateWorkItem(DtoWorkItemData) method instead")]
        DtoWorkItemData CreateWorkItem(int processId, int activityInstanceID, DTODocumentStorageConnection documentStorage);

        [Obsolete("Use the newer CreateWorkItem(DtoWorkItemData) method instead")]
        DtoWorkItemData CreateWorkItem(int processId, int activityInstanceID, DtoWorkItemSLA overrideSLA,
                                       DTODocumentStorageConnection documentStorage); 

        /// <summary>
        /// Takes a parent work item id; GetChildWorkItems reads work items back from a root work
        /// item.
        /// </summary>
        DtoWorkItemData CreateWorkItem(DtoWorkItemData workItem, int parentWorkItemId);
        void DeleteWorkItem(DtoWorkItemData workItem);
        /// <summary>
        /// Filters take Collection&lt;int&gt;, while LockNextAvailableWorkItem takes
        /// IList&lt;int&gt;, so callers must supply the matching collection type.
        /// </summary>
        IList<DtoWorkItemData> GetAvailableWorkItems(Collection<int> activityTypes, Collection<int> processes, int maxItems);
        IList<DtoWorkItemData> GetAvailableWorkItems(Collection<int> activityTypes, Collection<int> processes, int maxItems, DTODocumentStorageConnection documentStorage);
        IList<DtoWorkItemData> GetAvailableWorkItemsForInstance(int activityInstanceId, int maxItems);
        IList<DtoWorkItemData> GetAvailableWorkItemsForInstance(int activityInstanceId, int maxItems, DTODocumentStorageConnection documentStorage);
        /// <summary>
        /// Unlike GetAvailableWorkItems, these overloads also take a DtoWorkItemStatus.
        /// </summary>
        IList<DtoWorkItemData> GetWorkItems(Collection<int> activityTypes, Collection<int> processes, int maxItems, DtoWorkItemStatus status);
        IList<DtoWorkItemData> GetWorkItems(Collection<int> activityTypes, Collection<int> processes, int maxItems, DtoWorkItemStatus status, DTODocumentStorageConnection documentStorage);

        /// <summary>
        /// There are three lock routes, each returning a DtoWorkItemData: by activity type and
        /// process lists, by a DtoWorkItemLockFilter, or for a given work item.
        /// </summary>
        DtoWorkItemData LockNextAvailableWorkItem(IList<int> activityTypes, IList<int> processes);
        DtoWorkItemData LockNextAvailableWorkItem(DtoWorkItemLockFilter lockFilter);
        DtoWorkItemData LockWorkItem(DtoWorkItemData workItem);

        DtoWorkItemData LockWorkItemExtended(DtoWorkItemData workItem);

        /// <summary>
        /// ForceLockWorkItem takes the same Int32 id and is the replacement that the attribute
        /// names.
        /// </summary>
        [Obsolete("This method is obsolete and will be removed in version 2.5+, use the ForceLockWorkItem method instead.")]
        DtoWorkItemData LockWorkItem(Int32 workItemID);
        DtoWorkItemData ForceLockWorkItem(Int32 workItemID);

        #endregion

        #region processing
        /// <summary>
        /// The caller supplies the process definition, the document, the work item and a
        /// configuration layer.
        /// </summary>
        DtoWorkItemData MoveWorkItemInProcess(DtoActivityProcessDefinition processDefinition, MIVONEXDocument document, DtoWorkItemData workItem, ISTGConfiguration configLayer);
        /// <summary>
        /// Adds hostedActivities ids; the internal interface further extends this with
        /// pausedActivities.
        /// </summary>
        DtoWorkItemData MoveWorkItemInProcess(DtoActivityProcessDefinition processDefinition, MIVONEXDocument document, DtoWorkItemData workItem, IList<int> hostedActivities, ISTGConfiguration configLayer);
        void UpgradeWorkItem(DtoWorkItemData workItem);
        IList<DtoWorkItemData> GetChildWorkItems(DtoWorkItemData rootWorkItem);
        /// <summary>
        /// One overload takes a DtoDocumentLoadingConfiguration; the other takes only the work
        /// item.
        /// </summary>
        MIVONEXDocument LoadDocument(DtoWorkItemData workItem, DtoDocumentLoadingConfiguration docLoadingConfig);
        MIVONEXDocument LoadDocument(DtoWorkItemData workItem);
        IList<DtoWorkItemAudit> GetWorkItemAudits(int workItemID);
        DtoWorkItemData GetWorkItemData(Int32 workItemID);
        DtoPagingData<DtoWorkItemData> GetWorkItemsFilteredOrderedPaged(DtoWorkItemSelectQuery workItemSelectQuery);

        int RemoveDeletedWorkItems();
        /// <summary>
        /// Both take an expiration time and maxItems. This one returns ids only, while the next
        /// returns full DtoWorkItemData.
        /// </summary>
        IList<Int32> GetWorkItemIDsWithExpiredHeartbeat(DateTime expirationTime, int maxItems);
        IList<DtoWorkItemData> GetWorkItemsWithExpiredHeartbeat(DateTime expirationTime, int maxItems);
        /// <summary>
        /// The internal interface also declares an asynchronous HeartBeat that takes a work item
        /// and an activity message.
        /// </summary>
        void ReportHeartbeat(DtoHeartbeat heartbeat);
        /// <summary>
        /// The per-process counterpart of RemoveDeletedWorkItems, scoped by a process id.
        /// </summary>
        int RemoveDeletedWorkItemsForProcess(int processID);
        #endregion

        System.Threading.Tasks.Task<string> PingAsync();
    }

    /// <summary>
    /// FireDocumentSave and FireDocumentLoad take DocumentEventArgs, the same argument type as
    /// AfterDocumentSave and AfterDocumentLoad.
    /// </summary>
    internal interface ISTGProcessInternal : ISTGProcess {
        void FireDocumentSave(DocumentEventArgs eventArgs);
        void FireDocumentLoad(DocumentEventArgs eventArgs);

        event EventHandler<DocumentEventArgs> AfterDocumentLoad;
        event EventHandler<DocumentEventArgs> AfterDocumentSave;
        event EventHandler<DtoWorkItemData> AfterCommitWorkItem;
        event EventHandler<DocumentEventArgs> AfterCustomAction;
        /// <summary>
        /// AfterLockWorkItem and AfterCreateWorkItem use plain EventHandler, so handlers get no
        /// work item, unlike AfterCommitWorkItem and AfterDeleteWorkItem.
        /// </summary>
        event EventHandler AfterLockWorkItem;
        event EventHandler<DtoWorkItemData> AfterDeleteWorkItem;
        event EventHandler AfterCreateWorkItem;

        System.Threading.Tasks.Task HeartBeat(DtoWorkItemData workItem, string activityMessage);
        /// <summary>
        /// The same move as the public overload, with an extra pausedActivities list.
        /// </summary>
        DtoWorkItemData MoveWorkItemInProcess(DtoActivityProcessDefinition processDefinition, MIVONEXDocument document, DtoWorkItemData workItem, IList<int> hostedActivities, IList<int> pausedActivities, ISTGConfiguration configLayer);
    }
}
