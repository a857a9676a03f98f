/*
 * Wraps a process service client to create, query, lock, commit, delete and route work items
 * through a process, and raises "after" events to subscribers. Many public methods only check
 * their arguments and forward to the IProcessService given at construction. The create, delete,
 * lock and commit events fire only when the service returns a result or reports success. Routing
 * runs from MoveWorkItemInProcess to calculateNextActivity (which recurses and uses
 * calculateRouteID for conditional routes), then to applyPriorityFactor, and finally to
 * CommitWorkItem, which saves and times the document before committing the work item.
 * MoveWorkItemInProcess stores the source activity in PreviousInstanceID so that a failed save can
 * restore it, and each commit clears it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.RT.API.Interfaces;
using MIVONEX.RT.API.Process;
using MIVONEX.RT.API.ServiceHttpClients;
using MIVONEX.RT.API.Document;
using MIVONEX.RT.API.Document.Model;

namespace MIVONEX.RT.API
{
    /// <summary>
    /// Implements both the public ISTGProcess surface and ISTGProcessInternal; the internal
    /// interface's events, fire methods, heartbeat and six-argument move are implemented explicitly
    /// and forward to or mirror the class's own members.
    /// </summary>
    public sealed class MIVONEXProcess : IDisposable, ISTGProcess, ISTGProcessInternal
    {
        /// <summary>
        /// Set once by the constructor; all work item operations here go through this client, while
        /// document load and save go through MIVONEXDocument.
        /// </summary>
        private readonly IProcessService _processService;
        /// <summary>
        /// Filled from ExpressionExecutor.Instance on the first calculateNextActivity call;
        /// calculateRouteID uses it and relies on that call having set it first.
        /// </summary>
        private ExpressionExecutor _expressionExecution;
        /// <summary>
        /// Shared by the timed document load and save; Restart clears the previous reading, so each
        /// event reports only the duration of its own call.
        /// </summary>
        private Stopwatch _stopwatch = new Stopwatch();
        /// <summary>
        /// Holds the subscribers of all seven events, keyed by the string constants below; Dispose
        /// releases it and sets it to null, after which events can no longer be added, removed or
        /// raised.
        /// </summary>
        private EventHandlerList _eventHandlerList = new EventHandlerList();

        /// <summary>
        /// Keys into _eventHandlerList; each event's add/remove accessors and its raise method use
        /// the same constant, so they all reach the same list entry.
        /// </summary>
        private const string AfterCreateWorkItemEvent = "AfterCreateWorkItem";
        private const string AfterDeleteWorkItemEvent = "AfterDeleteWorkItem";
        private const string AfterLockWorkItemEvent = "AfterLockWorkItem";
        private const string AfterCommitWorkItemEvent = "AfterCommitWorkItem";
        private const string AfterDocumentLoadEvent = "AfterDocumentLoad";
        private const string AfterDocumentSaveEvent = "AfterDocumentSave";
        private const string AfterCustomActionEvent = "AfterCustomAction";

        /// <summary>
        /// Raised with null EventArgs after a CreateWorkItem overload, including the deprecated
        /// ones that forward to it, gets a non-null result from the service.
        /// </summary>
        event EventHandler ISTGProcessInternal.AfterCreateWorkItem
        {
            add { _eventHandlerList.AddHandler(AfterCreateWorkItemEvent, value); }
            remove { _eventHandlerList.RemoveHandler(AfterCreateWorkItemEvent, value); }
        }

        /// <summary>
        /// Receives the work item that was passed to DeleteWorkItem, and is raised only when the
        /// service reports that the delete succeeded.
        /// </summary>
        event EventHandler<DtoWorkItemData> ISTGProcessInternal.AfterDeleteWorkItem
        {
            add { _eventHandlerList.AddHandler(AfterDeleteWorkItemEvent, value); }
            remove { _eventHandlerList.RemoveHandler(AfterDeleteWorkItemEvent, value); }
        }

        /// <summary>
        /// Raised with null EventArgs when a lock by filter, a lock by work item or a force lock
        /// returns a non-null work item.
        /// </summary>
        event EventHandler ISTGProcessInternal.AfterLockWorkItem
        {
            add { _eventHandlerList.AddHandler(AfterLockWorkItemEvent, value); }
            remove { _eventHandlerList.RemoveHandler(AfterLockWorkItemEvent, value); }
        }

        /// <summary>
        /// Receives the caller's work item after a commit that the service reports as successful,
        /// with PreviousInstanceID already cleared.
        /// </summary>
        event EventHandler<DtoWorkItemData> ISTGProcessInternal.AfterCommitWorkItem
        {
            add { _eventHandlerList.AddHandler(AfterCommitWorkItemEvent, value); }
            remove { _eventHandlerList.RemoveHandler(AfterCommitWorkItemEvent, value); }
        }

        /// <summary>
        /// Raised after LoadDocument with the measured load duration, or by callers of the explicit
        /// FireDocumentLoad with arguments they built themselves.
        /// </summary>
        event EventHandler<DocumentEventArgs> ISTGProcessInternal.AfterDocumentLoad
        {
            add { _eventHandlerList.AddHandler(AfterDocumentLoadEvent, value); }
            remove { _eventHandlerList.RemoveHandler(AfterDocumentLoadEvent, value); }
        }

        /// <summary>
        /// Raised after the document save inside CommitWorkItem, or through the explicit
        /// FireDocumentSave with arguments supplied by the caller.
        /// </summary>
        event EventHandler<DocumentEventArgs> ISTGProcessInternal.AfterDocumentSave
        {
            add { _eventHandlerList.AddHandler(AfterDocumentSaveEvent, value); }
            remove { _eventHandlerList.RemoveHandler(AfterDocumentSaveEvent, value); }
        }

        /// <summary>
        /// Raised only by fireAction, which carries the caller's action name in ActionText.
        /// </summary>
        event EventHandler<DocumentEventArgs> ISTGProcessInternal.AfterCustomAction
        {
            add { _eventHandlerList.AddHandler(AfterCustomActionEvent, value); }
            remove { _eventHandlerList.RemoveHandler(AfterCustomActionEvent, value); }
        }

        /// <summary>
        /// Uses the process service client returned by ClientFactory.InternalDefault.
        /// </summary>
        public MIVONEXProcess() : this(ClientFactory.InternalDefault.GetProcessServiceClient())
        {
        }

        /// <summary>
        /// The service is stored as given, without a null check.
        /// </summary>
        internal MIVONEXProcess(IProcessService processService)
        {
            _processService = processService;
        }

        /// <summary>
        /// Returns the service's task directly, without awaiting it.
        /// </summary>
        public Task<string> PingAsync()
        {
            return _processService.PingAsync();
        }

        /// <summary>
        /// Returns the service's count without any argument checks;
        /// RemoveDeletedWorkItemsForProcess calls the service overload that takes a process ID.
        /// </summary>
        public int RemoveDeletedWorkItems()
        {
            return _processService.RemoveDeletedWorkItems();
        }

        public int RemoveDeletedWorkItemsForProcess(int processID)
        {
            return _processService.RemoveDeletedWorkItems(processID);
        }

        /// <summary>
        /// The ID values of these storages are what the storage-aware overloads write into
        /// DocumentStorageID or StorageId.
        /// </summary>
        public IList<DTODocumentStorageConnection> GetDocumentStorages()
        {
            return _processService.GetAvailableStorages();
        }

        /// <summary>
        /// CheckWorkItemData validates and rewrites the caller's object in place, so the caller's
        /// instance is changed even if the service call then fails. The method returns the
        /// service's result rather than the argument.
        /// </summary>
        public DtoWorkItemData CreateWorkItem(DtoWorkItemData workItem)
        {
            CheckWorkItemData(workItem);

            workItem = _processService.CreateWorkItem(workItem);
            if (workItem != null)
            {
                // Subscribers receive null for EventArgs; no work item data travels with this
                // event.
                OnAfterCreateWorkItem(null);
            }

            return workItem;
        }

        /// <summary>
        /// Create a work item as a child of an existing work item. This is useful for parallel processing. The current work item can be used as the parent
        /// work item, and the new work item will be created as a child. The new work item will have an OwningWorkItemID set to the Parent work item's 
        /// WorkItemID.
        /// The owning work item may later be used to determine the overall parallel process status. Each parallel work item will complete the process in
        /// its own time. The MIVONEXOne administrator is responsible for identifying which work items have been created as children, and monitoring their 
        /// activity status along the process.
        /// To best use this novel processing pattern, the user may create a final work item after all parallel processes are complete, and may attempt to 
        /// load the parenting work item and see if any child work items exist. If not, then the parent must be the last remaining child work item. Implicitly,
        /// this indicates all work items have completed and the final work item may continue in the process.
        /// </summary>
        /// <param name="workItem"></param>
        /// <param name="parentWorkItemId"></param>
        /// <returns></returns>
        public DtoWorkItemData CreateWorkItem(DtoWorkItemData workItem, int parentWorkItemId)
        {
            // Applies the same normalisation as the one-argument overload; parentWorkItemId is
            // passed to the service without a range check.
            CheckWorkItemData(workItem);

            workItem = _processService.CreateWorkItem(workItem, parentWorkItemId);
            if (workItem != null)
            {
                OnAfterCreateWorkItem(null);
            }

            return workItem;
        }

        /// <summary>
        /// Throws for a missing work item, or for a ProcessID or ActivityInstanceID below 1. It
        /// then rewrites fields the caller may not set: priority, expiration, SLA, document ID,
        /// document count and storage ID. Example: Priority 0 or 150 becomes -1, while 50 is kept.
        /// </summary>
        private static void CheckWorkItemData(DtoWorkItemData workItem)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem");
            }

            if (workItem.ProcessID < 1)
            {
                throw new ArgumentOutOfRangeException("workItem", "The workItem.ProcessID must be greater than 0.");
            }

            if (workItem.ActivityInstanceID < 1)
            {
                throw new ArgumentOutOfRangeException("workItem", "The workItem.ActivityInstanceID must be greater than 0.");
            }

            if (workItem.Priority < 1 || workItem.Priority > 100)
            {
                // A value outside 1..100 is replaced by -1 rather than rejected, whereas
                // checkParamsAndCreateWorkItem throws for an explicit out-of-range priority.
                workItem.Priority = -1;
            }

            // The expiration is reset to the current UTC time whatever the caller set, including
            // values set by checkParamsAndCreateWorkItem.
            workItem.ExpirationDate = DateTime.UtcNow;
            if (workItem.SLAOverride == null)
            {
                workItem.SLAOverride = new DtoWorkItemSLA
                                       {
                                           ExpirationDateTime = null //ensure that the server will perform the lookup
                                       };
            }
            else if (workItem.SLAOverride.ExpirationDateTime != null && workItem.SLAOverride.ExpirationDateTime.Value.Kind != DateTimeKind.Utc)
            {
                // A Local time is converted to UTC; ToUniversalTime also treats an Unspecified
                // kind as local time.
                workItem.SLAOverride.ExpirationDateTime = workItem.SLAOverride.ExpirationDateTime.Value.ToUniversalTime();
            }

            // A new work item starts with no document: the document ID is cleared and the count is
            // set to zero.
            workItem.DocumentID = Guid.Empty;
            workItem.DocumentCount = 0;
            // Any zero or negative storage ID becomes -1, the same value the deprecated overloads
            // use for "no storage".
            if (workItem.DocumentStorageID <= 0)
            {
                workItem.DocumentStorageID = -1;
            }
        }
        

        #region deprecated CreateWorkItem methods 

        /// <summary>
        /// Forwards with a storage whose ID is -1; CheckWorkItemData keeps that value.
        /// </summary>
        [Obsolete("Use the newer CreateWorkItem(DtoWorkItemData) method instead", false)]
        public DtoWorkItemData CreateWorkItem(int processId, DtoWorkItemData workItem)
        {
            return CreateWorkItem(processId, workItem, new DTODocumentStorageConnection {ID = -1});
        }

        /// <summary>
        /// Builds a bare work item for the instance and sets processId through the storage
        /// overload. Example: activityInstanceID 0 passes the &gt;= 0 test in
        /// checkParamsAndCreateWorkItem, but CheckWorkItemData rejects it because it requires at
        /// least 1.
        /// </summary>
        [Obsolete("Use the newer CreateWorkItem(DtoWorkItemData) method instead", false)]
        public DtoWorkItemData CreateWorkItem(int processId, int activityInstanceID)
        {
            return CreateWorkItem(processId, checkParamsAndCreateWorkItem(activityInstanceID));
        }

        /// <summary>
        /// This call resolves to the SLA overload of checkParamsAndCreateWorkItem, which requires a
        /// non-null SLA and converts its expiration to UTC.
        /// </summary>
        [Obsolete("Use the newer CreateWorkItem(DtoWorkItemData) method instead", false)]
        public DtoWorkItemData CreateWorkItem(int processId, int activityInstanceID, DtoWorkItemSLA overrideSLA)
        {
            return CreateWorkItem(processId, checkParamsAndCreateWorkItem(activityInstanceID, overrideSLA));
        }

        /// <summary>
        /// Writes processId and the storage ID into the caller's work item before forwarding, so
        /// these arguments replace any values already on it.
        /// </summary>
        [Obsolete("Use the newer CreateWorkItem(DtoWorkItemData) method instead", false)]
        public DtoWorkItemData CreateWorkItem(int processId, DtoWorkItemData workItem, DTODocumentStorageConnection documentStorage)
        {
            if (documentStorage == null)
            {
                throw new ArgumentNullException("documentStorage");
            }

            if (workItem == null)
            {
                throw new ArgumentNullException("workItem");
            }

            workItem.ProcessID = processId;
            workItem.DocumentStorageID = documentStorage.ID;
            return CreateWorkItem(workItem);
        }

        [Obsolete("Use the newer CreateWorkItem(DtoWorkItemData) method instead", false)]
        public DtoWorkItemData CreateWorkItem(int processId, int activityInstanceID, DTODocumentStorageConnection documentStorage)
        {
            return CreateWorkItem(processId, checkParamsAndCreateWorkItem(activityInstanceID), documentStorage);
        }

        [Obsolete("Use the newer CreateWorkItem(DtoWorkItemData) method instead", false)]
        public DtoWorkItemData CreateWorkItem(int processId, int activityInstanceID, DtoWorkItemSLA overrideSLA, DTODocumentStorageConnection documentStorage)
        {
            return CreateWorkItem(processId, checkParamsAndCreateWorkItem(activityInstanceID, overrideSLA), documentStorage);
        }

        /// <summary>
        /// None of the callers in this class pass a priority, so it stays null and becomes 0, which
        /// CheckWorkItemData later turns into -1. CheckWorkItemData also overwrites the
        /// ExpirationDate set here.
        /// </summary>
        private static DtoWorkItemData checkParamsAndCreateWorkItem(int activityInstanceID, int? priority = null)
        {
            if (activityInstanceID < 0)
            {
                throw new ArgumentOutOfRangeException("activityInstanceID");
            }
            if (priority != null)
            {
                if (priority.Value > 100 || priority.Value < 1)
                {
                    throw new ArgumentOutOfRangeException("priority", "The valid range for priority is between 1 an 100.");
                }
            }

            return new DtoWorkItemData
            {
                ActivityInstanceID = activityInstanceID, 
                ExpirationDate = DateTime.UtcNow,
                Priority = priority.HasValue ? priority.Value : 0
            };
        }

        /// <summary>
        /// Converts a non-UTC SLA expiration in place on the caller's SLA object, then attaches
        /// that same object to the new work item.
        /// </summary>
        private static DtoWorkItemData checkParamsAndCreateWorkItem(int activityInstanceID, DtoWorkItemSLA overrideSLA, int? priority = null)
        {
            if (overrideSLA == null)
            {
                throw new ArgumentNullException("overrideSLA");
            }

            if (overrideSLA.ExpirationDateTime != null && overrideSLA.ExpirationDateTime != null && overrideSLA.ExpirationDateTime.Value.Kind != DateTimeKind.Utc)
            {
                overrideSLA.ExpirationDateTime = overrideSLA.ExpirationDateTime.Value.ToUniversalTime();
            }

            var result = checkParamsAndCreateWorkItem(activityInstanceID, priority);
            result.SLAOverride = overrideSLA;
            return result;
        }

        #endregion

        /// <summary>
        /// AfterDeleteWorkItem fires only when the service returns true; a false result raises
        /// neither an event nor an exception.
        /// </summary>
        public void DeleteWorkItem(DtoWorkItemData workItem)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem");
            }

            if (_processService.DeleteWorkItem(workItem))
            {
                OnAfterDeleteWorkItem(workItem);
            }
        }

        /// <summary>
        /// Wraps the two lists into a lock filter; a null activityTypes list makes the filter
        /// overload throw ArgumentException.
        /// </summary>
        [Obsolete("Use LockNextAvailableWorkItem(DtoWorkItemLockFilter) instead.")]
        public DtoWorkItemData LockNextAvailableWorkItem(IList<int> activityTypes, IList<int> processes)
        {
            var lockFilter = new DtoWorkItemLockFilter
            {
                ActivityTypeIDs = activityTypes, 
                ProcessIDs      = processes
            };
            return LockNextAvailableWorkItem(lockFilter);
        }

        /// <summary>
        /// Requires a filter that has ActivityTypeIDs; ProcessIDs and the other filter fields go to
        /// the service unchecked. A null result means nothing was locked, and no event fires.
        /// </summary>
        public DtoWorkItemData LockNextAvailableWorkItem(DtoWorkItemLockFilter lockFilter)
        {
            if (lockFilter == null)
            {
                throw new ArgumentNullException("lockFilter");
            }
            if(lockFilter.ActivityTypeIDs == null)
            {
                throw new ArgumentException("lockFilter.ActivityTypeIDs must not be null.");
            }

            var result = _processService.LockNextAvailableWorkItem(lockFilter);

            if (result != null)
            {
                OnAfterLockWorkItem(null);
            }

            return result;
        }

        /// <summary>
        /// Locks a work item to indicate that this service has taken ownership of the work item.
        /// </summary>
        /// <param name="workItem">The current status of the work item.</param>
        /// <returns>The updated work item with the current status.</returns>
        public DtoWorkItemData LockWorkItem(DtoWorkItemData workItem)
        {
            // Lock failures return null here instead of throwing.
            return LockWorkItem(workItem, false);
        }

        /// <summary>
        /// Locks a work item to indicate that this service has taken ownership of the work item.
        /// This method will throw an exception if the work item locking was somehow unsuccessful.
        /// </summary>
        /// <param name="workItem">The current status of the work item.</param>
        /// <returns>The updated work item with the current status.</returns>
        public DtoWorkItemData LockWorkItemExtended(DtoWorkItemData workItem)
        {
            // Passing true means an HTTP 409 from the service arrives as a
            // MIVONEXWorkItemLockingException that wraps the original exception.
            return LockWorkItem(workItem, true);
        }

        /// <summary>
        /// Locks a work item to indicate that this service has taken ownership of the work item.
        /// </summary>
        /// <param name="workItem">The current status of the work item.</param>
        /// <returns>The updated work item with the current status.</returns>
        /// <param name="shouldThrow">Whether the custom exceptions should be thrown for conflict and bad request.</param>
        private DtoWorkItemData LockWorkItem(DtoWorkItemData workItem, bool shouldThrow)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem");
            }

            DtoWorkItemData result = null;
            // With shouldThrow false, both a MIVONEXWorkItemLockingException and any
            // OwinServiceException yield null. With true, a locking exception is rethrown
            // unchanged, a 409 Conflict is wrapped in a new MIVONEXWorkItemLockingException, and
            // any other status is rethrown unchanged.
            try
            {
                result = _processService.LockWorkItem(workItem);
            }
            catch (MIVONEXWorkItemLockingException)
            {
                if (shouldThrow)
                {
                    throw;
                }

                return null;
            }
            catch (OwinServiceException ex)
            {
                if (shouldThrow)
                {
                    if (ex.ResponseCode == HttpStatusCode.Conflict)
                    {
                        throw new MIVONEXWorkItemLockingException("Work item was not locked. See inner exception for details.", ex);
                    }

                    throw;
                }
                
                return null;
            }

            // Only a non-null result raises the lock event; the failure paths above return before
            // reaching this point.
            if (result != null)
            {
                OnAfterLockWorkItem(null);
            }

            return result;
        }

        /// <summary>
        /// Makes two service calls: one reads the current work item, then the non-throwing lock
        /// returns null if the lock fails.
        /// </summary>
        public DtoWorkItemData LockWorkItem(int workItemID)
        {
            DtoWorkItemData workItem = GetWorkItemData(workItemID);
            return LockWorkItem(workItem);
        }

        /// <summary>
        /// Accepts ID 0, sends the ID to the service as a string, and uses the service's force lock
        /// instead of the normal lock on a work item object.
        /// </summary>
        public DtoWorkItemData ForceLockWorkItem(int workItemID)
        {
            if (workItemID < 0)
            {
                throw new ArgumentOutOfRangeException("workItemID");
            }

            var result = _processService.ForceLockWorkItem(workItemID.ToString());

            if (result != null)
            {
                OnAfterLockWorkItem(null);
            }

            return result;
        }

        /// <summary>
        /// Delegates with no storage, which the full overload turns into StorageId -1.
        /// </summary>
        public IList<DtoWorkItemData> GetAvailableWorkItems(Collection<int> activityTypes, Collection<int> processes, int maxItems)
        {
            return GetAvailableWorkItems(activityTypes, processes, maxItems, null);
        }

        public IList<DtoWorkItemData> GetAvailableWorkItems(Collection<int> activityTypes, Collection<int> processes, int maxItems, DTODocumentStorageConnection documentStorage)
        {
            if (activityTypes == null)
            {
                throw new ArgumentNullException("activityTypes");
            }

            if (maxItems < 1)
            {
                throw new ArgumentOutOfRangeException("maxItems");
            }

            // Requests only work items in Ready status; GetWorkItems builds the same filter with a
            // status chosen by the caller. processes may be null and is passed through as is.
            var filter = new WorkItemsFilterQuery
                         {
                             ActivityTypeIds = activityTypes, 
                             ProcessIds      = processes, 
                             MaxResults      = maxItems,
                             StorageId       = documentStorage?.ID ?? -1,
                             Statuses        = new List<int> { (int) DtoWorkItemStatus.Ready }
                         };

            return _processService.QueryWorkItems(filter);
        }

        /// <summary>
        /// Both values must be at least 1; the service's result is copied into a new list with
        /// ToList.
        /// </summary>
        public IList<DtoWorkItemData> GetAvailableWorkItemsForInstance(int activityInstanceId, int maxItems)
        {
            if (activityInstanceId < 1)
            {
                throw new ArgumentOutOfRangeException("activityInstanceId");
            }

            if (maxItems < 1)
            {
                throw new ArgumentOutOfRangeException("maxItems");
            }

            return _processService.GetNextAvailableWorkItemsForInstance(activityInstanceId, maxItems)
                                  .ToList();
        }

        /// <summary>
        /// Performs the same checks as the overload above, plus a required storage whose ID is
        /// passed to the service.
        /// </summary>
        public IList<DtoWorkItemData> GetAvailableWorkItemsForInstance(int activityInstanceId, int maxItems, DTODocumentStorageConnection documentStorage)
        {
            if (activityInstanceId < 1)
            {
                throw new ArgumentOutOfRangeException("activityInstanceId");
            }

            if (maxItems < 1)
            {
                throw new ArgumentOutOfRangeException("maxItems");
            }

            if (documentStorage == null)
            {
                throw new ArgumentNullException("documentStorage");
            }

            return _processService.GetNextAvailableWorkItemsForInstance(activityInstanceId, maxItems, documentStorage.ID)
                                  .ToList();
        }

        /// <summary>
        /// Only the root's WorkItemID is used, and it is sent to the service as a string.
        /// </summary>
        public IList<DtoWorkItemData> GetChildWorkItems(DtoWorkItemData rootWorkItem)
        {
            if (rootWorkItem == null)
            {
                throw new ArgumentNullException("rootWorkItem");
            }

            return _processService.GetChildWorkItems(rootWorkItem.WorkItemID.ToString()).ToList();
        }

        /// <summary>
        /// Accepts ID 0, whereas GetWorkItemAudits requires at least 1.
        /// </summary>
        public DtoWorkItemData GetWorkItemData(int workItemID)
        {
            if (workItemID < 0)
            {
                throw new ArgumentOutOfRangeException("workItemID");
            }

            return _processService.GetWorkItem(workItemID);
        }

        public IList<DtoWorkItemData> GetWorkItems(Collection<int> activityTypes, Collection<int> processes, int maxItems, DtoWorkItemStatus status)
        {
            return GetWorkItems(activityTypes, processes, maxItems, status, null);
        }

        /// <summary>
        /// Builds the same filter as GetAvailableWorkItems, but with the caller's status as the
        /// only status.
        /// </summary>
        public IList<DtoWorkItemData> GetWorkItems(Collection<int> activityTypes, Collection<int> processes, int maxItems, DtoWorkItemStatus status, DTODocumentStorageConnection documentStorage)
        {
            if (activityTypes == null)
            {
                throw new ArgumentNullException("activityTypes");
            }

            if (maxItems < 1)
            {
                throw new ArgumentOutOfRangeException("maxItems");
            }

            var filter = new WorkItemsFilterQuery
                         {
                             ActivityTypeIds = activityTypes, 
                             ProcessIds      = processes, 
                             MaxResults      = maxItems,
                             StorageId       = documentStorage?.ID ?? -1,
                             Statuses        = new List<int> { (int) status }
                         };

            return _processService.QueryWorkItems(filter);
        }

        /// <summary>
        /// Only a null query is rejected; paging, filtering and ordering are left to the service.
        /// </summary>
        public DtoPagingData<DtoWorkItemData> GetWorkItemsFilteredOrderedPaged(DtoWorkItemSelectQuery workItemSelectQuery)
        {
            if (workItemSelectQuery == null)
            {
                throw new ArgumentNullException("workItemSelectQuery");
            }

            return _processService.SearchWorkItems(workItemSelectQuery);
        }

        /// <summary>
        /// Unless the work item is in Error status, this saves the document first and commits the
        /// work item only after the save succeeds. An Error work item is committed without touching
        /// the document, so rootDocument may be null in that case.
        /// </summary>
        public void CommitWorkItem(DtoWorkItemData workItem, MIVONEXDocument rootDocument)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem");
            }

            if (workItem.Status != DtoWorkItemStatus.Error)
            {
                if (rootDocument == null)
                {
                    throw new ArgumentNullException("rootDocument");
                }
                try
                {
                    // Kept to detect whether the save produced a new timestamp on the document's
                    // work item.
                    var oldTimestamp = rootDocument.WorkItem.TimeStampBytes;

                    // The timing covers only Save, and the save event fires only if Save did not
                    // throw.
                    _stopwatch.Restart();
                    rootDocument.Save();
                    _stopwatch.Stop();
                    FireDocumentSave(rootDocument.ID, _stopwatch.Elapsed, workItem.WorkItemID, workItem.ActivityInstanceID);

                    // The new timestamp is copied only when the old and new values both exist and
                    // differ byte by byte, so the commit below sends the timestamp the save left
                    // on the document's work item.
                    if (oldTimestamp != null && rootDocument.WorkItem.TimeStampBytes != null && !oldTimestamp.SequenceEqual(rootDocument.WorkItem.TimeStampBytes))
                    {
                        workItem.TimeStampBytes = rootDocument.WorkItem.TimeStampBytes;
                    }
                }
                catch (Exception)
                {
                    // MoveWorkItemInProcess sets PreviousInstanceID before routing; restoring it
                    // returns the work item to its source activity when the save fails. The
                    // exception is then rethrown and no commit takes place.
                    if (workItem.PreviousInstanceID.HasValue)
                    {
                        workItem.ActivityInstanceID = workItem.PreviousInstanceID.Value;
                    }

                    throw;
                }
            }

            // PreviousInstanceID is cleared after every commit call that returns, whether it
            // succeeded or not; the commit event fires only when the result is true.
            var result = _processService.CommitWorkItem(workItem);
            workItem.PreviousInstanceID = null;
            if (result)
            {
                OnAfterCommitWorkItem(workItem);
            }
        }

        /// <summary>
        /// Commits without any document save, timestamp copy or restore of ActivityInstanceID.
        /// </summary>
        public void CommitWorkItem(DtoWorkItemData workItem)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem");
            }
            
            var result = _processService.CommitWorkItem(workItem);
            workItem.PreviousInstanceID = null;
            if (result)
            {
                OnAfterCommitWorkItem(workItem);
            }
        }

        /// <summary>
        /// Forwards to the service's upgrade call without raising any event.
        /// </summary>
        public void UpgradeWorkItem(DtoWorkItemData workItem)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem");
            }
            
            _processService.UpgradeWorkItem(workItem);
        }

        /// <summary>
        /// Passes an empty hosted list, so every next activity counts as not hosted and the work
        /// item is committed as Ready or WaitingMerge rather than kept Locked.
        /// </summary>
        public DtoWorkItemData MoveWorkItemInProcess(DtoActivityProcessDefinition processDefinition, MIVONEXDocument document, DtoWorkItemData workItem, ISTGConfiguration configLayer)
        {
            return MoveWorkItemInProcess(processDefinition, document, workItem, new List<int>(), configLayer);
        }

        /// <summary>
        /// IDs below 1 are rejected; the ID goes to the service as a string.
        /// </summary>
        public IList<DtoWorkItemAudit> GetWorkItemAudits(int workItemID)
        {
            if (workItemID < 1)
            {
                throw new ArgumentOutOfRangeException("workItemID");
            }

            return _processService.GetWorkItemAudits(workItemID.ToString());
        }

        /// <summary>
        /// Both expired-heartbeat queries pass their arguments to the service unchecked; this one
        /// returns only IDs, the next returns full work items.
        /// </summary>
        public IList<int> GetWorkItemIDsWithExpiredHeartbeat(DateTime expirationTime, int maxItems)
        {
            return _processService.GetExpiredWorkItemIDs(expirationTime, maxItems);
        }

        public IList<DtoWorkItemData> GetWorkItemsWithExpiredHeartbeat(DateTime expirationTime, int maxItems)
        {
            return _processService.GetExpiredWorkItems(expirationTime, maxItems);
        }

        /// <summary>
        /// The task returned by the service is not awaited here; the internal HeartBeat builds the
        /// DtoHeartbeat itself and returns that task to its caller.
        /// </summary>
        public void ReportHeartbeat(DtoHeartbeat heartbeat)
        {
            _processService.ReportHeartbeat(heartbeat);
        }

        /// <summary>
        /// Only the event list is released; the service client and the stopwatch are left as they
        /// are. A second call finds the list null and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_eventHandlerList != null)
            {
                _eventHandlerList.Dispose();
                _eventHandlerList = null;
            }
        }

        #region Internal methods
        /// <summary>
        /// Forwards with no paused activities, which the full overload replaces with an empty list.
        /// </summary>
        public DtoWorkItemData MoveWorkItemInProcess(DtoActivityProcessDefinition processDefinition, MIVONEXDocument document, DtoWorkItemData workItem, IList<int> hostedActivities, ISTGConfiguration configLayer)
        {
            return MoveWorkItemInProcess(processDefinition, document, workItem, hostedActivities, null, configLayer);
        }
        
        /// <summary>
        /// Scales the work item's lifetime, measured from DateCreated, by priorityFactor and writes
        /// the result as the new ExpirationDate. Example: created at 10:00 UTC and expiring at
        /// 12:00 UTC gives 120 minutes; a factor of 0.5 moves the expiration to 11:00, and a factor
        /// of 2 moves it to 14:00.
        /// </summary>
        private static void applyPriorityFactor(DtoWorkItemData workItem, double priorityFactor)
        {
            // Both dates are brought to UTC first so the subtraction below compares like with
            // like; ToUniversalTime treats Unspecified values as local time.
            if (workItem.ExpirationDate.Kind != DateTimeKind.Utc)
            {
                workItem.ExpirationDate = workItem.ExpirationDate.ToUniversalTime();
            }
            if (workItem.DateCreated.Kind != DateTimeKind.Utc)
            {
                workItem.DateCreated = workItem.DateCreated.ToUniversalTime();
            }

            var ttl = workItem.ExpirationDate - workItem.DateCreated;
            var minutesToAdjust = ttl.TotalMinutes * priorityFactor;

            workItem.ExpirationDate = workItem.DateCreated.AddMinutes(minutesToAdjust);
        }


        /// <summary>
        /// Forwards the validity check to the service; what to do with the result is left to the
        /// caller.
        /// </summary>
        internal DtoWorkItemValidity CheckIfWorkItemIsValidForDocumentLoad(DtoWorkItemData workItem)
        {
            return _processService.CheckIfWorkItemIsValidForDocumentLoad(workItem);
        }

        /// <summary>
        /// Times MIVONEXDocument.Load with the shared stopwatch and raises AfterDocumentLoad with
        /// the document ID and the duration. docLoadingConfig is passed to Load as given, whereas
        /// the overload below passes null.
        /// </summary>
        public MIVONEXDocument LoadDocument(DtoWorkItemData workItem, DtoDocumentLoadingConfiguration docLoadingConfig)
        {
            MIVONEXDocument result = null;

            _stopwatch.Restart();
            result = MIVONEXDocument.Load(workItem, docLoadingConfig);
            _stopwatch.Stop();

            FireDocumentLoad(result.ID, _stopwatch.Elapsed, workItem.WorkItemID, workItem.ActivityInstanceID);

            return result;
        }

        public MIVONEXDocument LoadDocument(DtoWorkItemData workItem)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem");
            }

            MIVONEXDocument result = null;

            _stopwatch.Restart();
            result = MIVONEXDocument.Load(workItem, null);
            _stopwatch.Stop();

            FireDocumentLoad(result.ID, _stopwatch.Elapsed, workItem.WorkItemID, workItem.ActivityInstanceID);

            return result;
        }

        /// <summary>
        /// Raises AfterDocumentLoad with arguments the caller has built; the private overload below
        /// builds them from a measured time.
        /// </summary>
        void ISTGProcessInternal.FireDocumentLoad(DocumentEventArgs eventArgs)
        {
            var eh = _eventHandlerList[AfterDocumentLoadEvent] as EventHandler<DocumentEventArgs>;
            if (eh != null)
            {
                eh(this, eventArgs);
            }
        }

        /// <summary>
        /// Event arguments are created only when there is a subscriber.
        /// </summary>
        private void FireDocumentLoad(Guid documentID, TimeSpan takenTime, int workItemID, int instanceID)
        {
            var eh = _eventHandlerList[AfterDocumentLoadEvent] as EventHandler<DocumentEventArgs>;
            if (eh != null)
            {
                eh(this, new DocumentEventArgs
                         {
                             DocumentID = documentID,
                             ActionTime = takenTime,
                             WorkItemID = workItemID,
                             ActivityInstanceID = instanceID
                         });
            }
        }

        /// <summary>
        /// Raises AfterCustomAction; actionName becomes ActionText, and the other fields are filled
        /// the same way as for the load and save events.
        /// </summary>
        internal void fireAction(Guid documentID, TimeSpan takenTime, int workItemID, int instanceID, string actionName)
        {
            var eh = _eventHandlerList[AfterCustomActionEvent] as EventHandler<DocumentEventArgs>;
            if (eh != null)
            {
                eh(this, new DocumentEventArgs
                         {
                             DocumentID = documentID,
                             ActionTime = takenTime,
                             WorkItemID = workItemID,
                             ActivityInstanceID = instanceID,
                             ActionText = actionName
                         });
            }
        }

        /// <summary>
        /// Finds the next activity in this order: a matching conditional route first, otherwise the
        /// default destination. It then skips any activity whose ActivityFilter evaluates false by
        /// recursing from that activity's own settings. Each route taken multiplies priorityFactor,
        /// and each routing decision adds a DtoRoutingInfo to routingData. Example: a route with
        /// factor 0.5 leads to a filtered activity whose default route has factor 2, giving 1.0
        /// overall.
        /// </summary>
        internal DtoActivityInstanceInfo calculateNextActivity(DtoActivityProcessDefinition process, ISTGConfiguration configLayer, MIVONEXDocument document,
            List<DtoRoutingInfo> routingData, out bool isNextMerger, ref double priorityFactor)
        {
            var rootDocument = document;
            DtoActivityInstanceInfo nextActivity = null;
            // The executor is fetched on first use and kept for later calls, including those made
            // by calculateRouteID.
            if (_expressionExecution == null)
            {
                _expressionExecution = ExpressionExecutor.Instance;
            }

            if (process.ConditionalRoutes != null && process.ConditionalRoutes.Count > 0)
            {
                var routeResult = calculateRouteID(rootDocument, process.ConditionalRoutes, process.MultiRoutesBehavior);
                // calculateRouteID returns -1 when no route matched, so any destination of 0 or
                // less falls through to the default route.
                if (routeResult.DestinationActivityInstanceID > 0)
                {
                    priorityFactor = priorityFactor * routeResult.PriorityFactor;
                    nextActivity = configLayer.LoadActivityInstanceInfo(routeResult.DestinationActivityInstanceID);
                    var ri = new DtoRoutingInfo
                    {
                        Action = DTORoutingAction.Routed, 
                        SourceInstanceID = process.ActivityInstance.ActivityInstanceID,
                        SourceInstanceName = process.ActivityInstance.ActivityInstanceName,
                        DestinationInstanceID = nextActivity.ActivityInstanceID,
                        DestinationInstanceName = nextActivity.ActivityInstanceName,
                        Expression = routeResult.Expression,
                        Result = routeResult.Result,
                    };
                    routingData.Add(ri);
                }
                else
                {
                    nextActivity = null;
                }
            }

            // Reached when there are no conditional routes or none of them matched.
            if (nextActivity == null)
            {
                nextActivity = configLayer.LoadActivityInstanceInfo(process.DefaultDestinationActivityID);
                priorityFactor = priorityFactor * process.PriorityFactor;

                // A default-route entry is recorded only when conditional routes existed, so a
                // step with only a default destination adds no routing entry.
                if (process.ConditionalRoutes != null && process.ConditionalRoutes.Count > 0)
                {
                    var ri = new DtoRoutingInfo
                    {
                        Action = DTORoutingAction.DefaultRoute, 
                        SourceInstanceID = process.ActivityInstance.ActivityInstanceID,
                        SourceInstanceName = process.ActivityInstance.ActivityInstanceName,
                        DestinationInstanceID = nextActivity?.ActivityInstanceID ?? 0,
                        DestinationInstanceName = nextActivity?.ActivityInstanceName,
                        Expression = string.Empty,
                        Result = string.Empty
                    };
                    routingData.Add(ri);
                }
            }

            // No default destination could be loaded, so there is nothing to route to;
            // MoveWorkItemInProcess then suspends the work item.
            if (nextActivity == null)
            {
                isNextMerger = false;
                return nextActivity;
            }
            else
            {
                // From here on, process refers to the next activity's settings, which the filter
                // check and any recursion below use.
                process = configLayer.LoadActivityInstanceProcessSettings(nextActivity);
                if (process != null)
                {
                    isNextMerger = process.IsMerger;
                }
                else
                {
                    isNextMerger = false;
                }
            }

            // IsChild is read from the document's work item here; MoveWorkItemInProcess reads it
            // from the work item passed to it when choosing WaitingMerge.
            if (isNextMerger && rootDocument.WorkItem.IsChild)
            {
                return nextActivity; //When evaluating parallel flows, only check the filter once the merger point is reached. 
            }

            // Missing settings or an empty filter count as passing; only a filter that evaluates
            // false causes the activity to be skipped.
            if (process == null || string.IsNullOrWhiteSpace(process.ActivityFilter) || _expressionExecution.EvaluateExpression(rootDocument, process.ActivityFilter))
            {
                return nextActivity;
            }
            else
            {
                // The Filtered entry records the skipped activity and its printed filter, with no
                // destination.
                if (!string.IsNullOrWhiteSpace(process.ActivityFilter))
                {
                    var ri = new DtoRoutingInfo
                    {
                        Action = DTORoutingAction.Filtered, 
                        SourceInstanceID = process.ActivityInstance.ActivityInstanceID,
                        SourceInstanceName = process.ActivityInstance.ActivityInstanceName,
                        Expression = process.ActivityFilter,
                        Result = _expressionExecution.PrintExpression(rootDocument, process.ActivityFilter),
                    };
                    routingData.Add(ri);
                }

                // Routing continues from the skipped activity as if the work item had passed
                // through it, using that activity's routes and priority factors. The recursion
                // stops at the first activity whose filter passes, at a merger for a child work
                // item, or when no destination is found.
                return calculateNextActivity(process, configLayer, rootDocument, routingData, out isNextMerger, ref priorityFactor);
            }
        }

        /// <summary>
        /// Evaluates the route conditions in collection order. With PickFirstMatching the first
        /// true condition wins at once; with any other behavior every route is evaluated, and a
        /// second match throws NotSupportedException, which MoveWorkItemInProcess turns into an
        /// Error status. With no match the result has destination -1 and factor 1.0.
        /// </summary>
        private DtoRoutingResult calculateRouteID(MIVONEXDocument rootDocument, ICollection<DtoActivityRoute> availableRoutes, 
            DtoMultipleMatchingRoutesBehavior multipleMatchingRoutesBehavior)
        {
            // Holds the first matched destination only so that a second match can be detected; it
            // is not returned.
            var result = -1;
            var routingResult = new DtoRoutingResult
            {
                DestinationActivityInstanceID = -1,
                PriorityFactor = 1.0
            };
            foreach (var route in availableRoutes)
            {
                if (_expressionExecution.EvaluateExpression(rootDocument, route.RouteCondition))
                {
                    if (multipleMatchingRoutesBehavior == DtoMultipleMatchingRoutesBehavior.PickFirstMatching)
                    {
                        routingResult.DestinationActivityInstanceID = route.DestinationActivityID;
                        routingResult.Expression = route.RouteCondition;
                        routingResult.PriorityFactor = route.PriorityFactor;
                        routingResult.Result = _expressionExecution.PrintExpression(rootDocument, route.RouteCondition);
                        return routingResult;
                    }
                    else
                    {
                        if (result < 0)
                        {
                            routingResult.DestinationActivityInstanceID = route.DestinationActivityID;
                            routingResult.Expression = route.RouteCondition;
                            routingResult.PriorityFactor = route.PriorityFactor;
                            routingResult.Result = _expressionExecution.PrintExpression(rootDocument, route.RouteCondition);
                            result = route.DestinationActivityID;
                        }
                        else
                        {
                            throw new NotSupportedException("Multiple route matches are not supported in the current configuration.");
                        }
                    }
                }
            }

            return routingResult;
        }

        /// <summary>
        /// Works like the explicit FireDocumentLoad, but raises the save event.
        /// </summary>
        void ISTGProcessInternal.FireDocumentSave(DocumentEventArgs eventArgs)
        {
            var eh = _eventHandlerList[AfterDocumentSaveEvent] as EventHandler<DocumentEventArgs>;
            if (eh != null)
            {
                eh(this, eventArgs);
            }
        }

        /// <summary>
        /// Raised by CommitWorkItem after a save that completed, carrying the Save duration.
        /// </summary>
        private void FireDocumentSave(Guid documentID, TimeSpan takenTime, int workItemID, int instanceID)
        {
            var eh = _eventHandlerList[AfterDocumentSaveEvent] as EventHandler<DocumentEventArgs>;
            if (eh != null)
            {
                eh(this, new DocumentEventArgs
                         {
                             DocumentID = documentID,
                             ActionTime = takenTime,
                             WorkItemID = workItemID,
                             ActivityInstanceID = instanceID
                         });
            }
        }

        /// <summary>
        /// Forwards to the internal HeartBeat.
        /// </summary>
        Task ISTGProcessInternal.HeartBeat(DtoWorkItemData workItem, string activityMessage)
        {
            return HeartBeat(workItem, activityMessage);
        }

        /// <summary>
        /// Builds a heartbeat from only the work item ID and the message, and returns the service's
        /// task unawaited so the caller can await or ignore it.
        /// </summary>
        internal Task HeartBeat(DtoWorkItemData workItem, string activityMessage)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem");
            }

            var heartbeat = new DtoHeartbeat
            {
                WorkItemID = workItem.WorkItemID, 
                ActivityMessage = activityMessage
            };

            return _processService.ReportHeartbeat(heartbeat);
        }

        /// <summary>
        /// Moves the work item from its current activity and decides whether to hand it off or keep
        /// it. An end activity deletes the work item and returns null. A routing error commits it
        /// with Error status, and a missing next activity commits it as suspended. A next activity
        /// that is unhosted or paused, or that follows a StopsTransactionalProcessing step, commits
        /// it as Ready or WaitingMerge. Otherwise it is kept Locked and returned.
        /// </summary>
        internal DtoWorkItemData MoveWorkItemInProcess(DtoActivityProcessDefinition processDefinition, MIVONEXDocument document, DtoWorkItemData workItem, IList<int> hostedActivities, IList<int> pausedActivities, ISTGConfiguration configLayer)
        {
            if (processDefinition == null)
            {
                throw new ArgumentNullException("processDefinition");
            }
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem");
            }
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            // A null list counts as empty, so with a null hostedActivities every next activity is
            // treated as not hosted.
            if (hostedActivities == null)
            {
                hostedActivities = new List<int>();
            }
            if (pausedActivities == null)
            {
                pausedActivities = new List<int>();
            }

            // An end activity deletes the work item through DeleteWorkItem, which raises
            // AfterDeleteWorkItem on success; the document is not saved.
            if (processDefinition.IsEndActivity)
            {
                DeleteWorkItem(workItem);
                return null;
            }

            // Recorded before routing so CommitWorkItem can restore the source activity if the
            // document save throws.
            workItem.PreviousInstanceID = workItem.ActivityInstanceID;
            DtoActivityInstanceInfo nextActivity = null;
            var priorityFactor = 1.0;

            var ri = new List<DtoRoutingInfo>();
            var isNextMerger = false;
            try
            {
                nextActivity = calculateNextActivity(processDefinition, configLayer, document, ri, out isNextMerger, ref priorityFactor);
                // Routing entries are attached only when routing succeeds; on the error path
                // below, RoutingData keeps its previous value.
                workItem.RoutingData = ri;
            }
            catch (NotSupportedException e)
            {
                // With Error status, CommitWorkItem skips the document save and only commits the
                // work item, which still points at its source activity.
                workItem.Status = DtoWorkItemStatus.Error;
                workItem.Message = e.Message;

                // Dispose together with Save is set on every path that hands the work item back;
                // the path that keeps the work item here sets only Save.
                document.Serializer.StreamProvider.TransactionalSettings = TransactionalFlags.Dispose | TransactionalFlags.Save;
                CommitWorkItem(workItem, document);
                return workItem;
            }

            // ActivityInstanceID stays on the source activity, and the document is saved and
            // committed with the suspended status.
            if (nextActivity == null)
            {
                workItem.Status = DtoWorkItemStatus.SuspendedNoConditionalRouteMatched;
                workItem.Message = "There is no next activity configured";

                document.Serializer.StreamProvider.TransactionalSettings = TransactionalFlags.Dispose | TransactionalFlags.Save;
                CommitWorkItem(workItem, document);
            }
            else
            {
                // From here on the work item points at the next activity; if the document save in
                // the commit throws, CommitWorkItem restores the source activity.
                workItem.ActivityInstanceID = nextActivity.ActivityInstanceID;

                // hostedActivities is matched by activity type ID, pausedActivities by activity
                // instance ID. Example: with hosted types {3}, a next activity of type 3 whose
                // instance is not paused stays here, while type 4 or a paused instance is handed
                // off.
                if (processDefinition.StopsTransactionalProcessing || !hostedActivities.Contains(nextActivity.ActivityTypeID) || pausedActivities.Contains(nextActivity.ActivityInstanceID))
                {
                    workItem.Status = isNextMerger && workItem.IsChild ? DtoWorkItemStatus.WaitingMerge : (workItem.Status = DtoWorkItemStatus.Ready);

                    // The accumulated route factor changes ExpirationDate only on hand-off; the
                    // stay-here path leaves the expiration unchanged.
                    applyPriorityFactor(workItem, priorityFactor);

                    document.Serializer.StreamProvider.TransactionalSettings = TransactionalFlags.Dispose | TransactionalFlags.Save;
                    CommitWorkItem(workItem, document);
                }
                else
                {
                    // Staying here commits nothing unless the current step forces persistence or
                    // is a merger reached by a child work item; the work item is returned Locked
                    // or WaitingMerge.
                    workItem.Status = isNextMerger && workItem.IsChild ? DtoWorkItemStatus.WaitingMerge : DtoWorkItemStatus.Locked;
                    if (processDefinition.ForceDataPersistence || (processDefinition.IsMerger && workItem.IsChild))
                    {
                        document.Serializer.StreamProvider.TransactionalSettings = TransactionalFlags.Save;
                        CommitWorkItem(workItem, document);
                    }
                }
            }

            return workItem;
        }

        /// <summary>
        /// Each raise method reads the current delegate for its key and calls it only if someone
        /// has subscribed.
        /// </summary>
        private void OnAfterCreateWorkItem(EventArgs e)
        {
            var eh = _eventHandlerList[AfterCreateWorkItemEvent] as EventHandler;
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// The argument is the same work item the caller passed to DeleteWorkItem.
        /// </summary>
        private void OnAfterDeleteWorkItem(DtoWorkItemData e)
        {
            var eh = _eventHandlerList[AfterDeleteWorkItemEvent] as EventHandler<DtoWorkItemData>;
            if (eh != null)
            {
                eh(this, e);
            }
        }

        private void OnAfterLockWorkItem(EventArgs e)
        {
            var eh = _eventHandlerList[AfterLockWorkItemEvent] as EventHandler;
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// The argument is the caller's own work item, so subscribers see its post-commit field
        /// values.
        /// </summary>
        private void OnAfterCommitWorkItem(DtoWorkItemData e)
        {
            var eh = _eventHandlerList[AfterCommitWorkItemEvent] as EventHandler<DtoWorkItemData>;
            if (eh != null)
            {
                eh(this, e);
            }
        }

        /// <summary>
        /// Explicit implementation that makes the six-argument move reachable through
        /// ISTGProcessInternal by forwarding to the internal method.
        /// </summary>
        DtoWorkItemData ISTGProcessInternal.MoveWorkItemInProcess(DtoActivityProcessDefinition processDefinition, MIVONEXDocument document, DtoWorkItemData workItem, 
            IList<int> hostedActivities, IList<int> pausedActivities, ISTGConfiguration configLayer)
        {
            return MoveWorkItemInProcess(processDefinition, document, workItem, hostedActivities, pausedActivities, configLayer);
        }
        #endregion
    }
}
