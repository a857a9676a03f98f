// Stand-in for the MIVONEX platform's REST services (used by the tests and the example), not the product.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.EventDriven;
using Newtonsoft.Json.Linq;

namespace MIVONEX.Server
{
    /// <summary>
    /// The process service (api/v2.1/processService/): storages, work items, locks, commits, heartbeats,
    /// event-driven streams and notifications.
    /// </summary>
    internal static class ProcessService
    {
        public static void Register(Router r, State s)
        {
            r.Prefix = "api/v2.1/processService/";
            r.Ping("WorkItems/Ping", "process service");
            r.Add("GET", "Storages", c => Reply.Json(s.Storages));
            r.Add("POST", "WorkItems", c =>
            {
                var created = s.CreateWorkItem(c.Json<DtoWorkItemData>(), int.Parse(c.Query("fromParent") ?? "0"), c.User);
                return Reply.Json(created, created.TimeStampBytes);
            });
            r.Add("DELETE", "WorkItems/{id:int}", c => Change(s, c, "Deleted", w => w.Status = DtoWorkItemStatus.Deleted));
            r.Add("DELETE", "WorkItems/All/Deleted", c => Reply.Json(RemoveDeleted(s, 0)));
            r.Add("DELETE", "WorkItems/Process/{id:int}/Deleted", c => Reply.Json(RemoveDeleted(s, c.Int("id"))));
            r.Add("GET", "WorkItems/{id:int}/load", c => Reply.Json(s.WorkItem(c.Int("id"))));
            r.Add("GET", "WorkItems/query", c => Reply.Json(Query(s, c)));
            r.Add("GET", "WorkItems/available/{max:int}/instance/{id:int}", c => Reply.Json(Available(s, c, -1)));
            r.Add("GET", "WorkItems/storage/{sid:int}/available/{max:int}/instance/{id:int}", c => Reply.Json(Available(s, c, c.Int("sid"))));
            r.Add("GET", "WorkItems/{id:int}/children", c =>
                Reply.Json(s.Parents.Where(p => p.Value == c.Int("id")).Select(p => s.WorkItem(p.Key)).Where(w => w.Status != DtoWorkItemStatus.Deleted).ToList()));
            r.Add("GET", "WorkItems/audit/{id:int}", c => Reply.Json(s.Audits.Where(a => a.WorkItemID == c.Int("id")).ToList()));
            r.Add("POST", "WorkItems/Search", c => Reply.Json(Search(s, c.Json<DtoWorkItemSelectQuery>())));
            r.Add("POST", "WorkItems/lock", c => Reply.Json(LockNext(s, c)));
            r.Add("PUT", "WorkItems/{id:int}/lock", c => Change(s, c, "Locked", w => Lock(s, w, false)));
            r.Add("PUT", "WorkItems/{id:int}/forcelock", c => Change(s, c, "ForceLocked", w => Lock(s, w, true)));
            r.Add("PUT", "WorkItems", c => Commit(s, c, c.Json<DtoWorkItemData>()));
            r.Add("PUT", "WorkItems/{id:int}/upgrade", c => Change(s, c, "Upgraded", w => Upgrade(s, w)));
            r.Add("POST", "HeartBeats", c =>
            {
                var heartbeat = c.Json<DtoHeartbeat>();
                s.Heartbeats[s.WorkItem(heartbeat.WorkItemID).WorkItemID] = heartbeat.ReportedAt == default(DateTime) ? DateTime.UtcNow : heartbeat.ReportedAt;
                return Reply.Json(heartbeat);
            });
            r.Add("GET", "HeartBeats/expired/id", c => Reply.Json(Expired(s, c).Select(w => w.WorkItemID)));
            r.Add("GET", "HeartBeats/expired/data", c => Reply.Json(Expired(s, c)));

            r.Add("POST", "EventDrivenStreams", c => Reply.Json(Receive(s, c, s.Instance(int.Parse(c.Query("activityInstanceId"))))));
            r.Add("POST", "EventDrivenStreams/workitems/{guid:guid}", c =>
            {
                var workItem = s.WorkItemByGuid(c.Guid("guid")) ?? throw Fail.NotFound("Work item " + c["guid"]);
                var info = new DtoEventDrivenStreamInfo { WorkItemIdentifier = workItem.WorkItemGuid, CreationTime = DateTime.UtcNow };
                s.EventStreams[info.ID] = c.Body();
                var header = c.Request.Headers["eventDrivenStreamContent"];
                s.Notify(workItem, workItem.ActivityInstanceID, info.ID, header == null ? null : JObject.Parse(header)["Message"]?.Value<string>());
                return Reply.Json(info);
            });
            r.Add("GET", "EventDrivenStreams/{guid:guid}/stream", c =>
                Reply.Bytes(s.EventStreams.TryGetValue(c.Guid("guid"), out var data) ? data : throw Fail.NotFound("Stream " + c["guid"])));
            r.Ping("EventDrivenNotifications/Ping", "event-driven notifications");
            r.Add("GET", "EventDrivenNotifications/{id:int}", c => Reply.Json(Notification(s, c.Int("id"))));
            r.Add("GET", "EventDrivenNotifications/find", c =>
            {
                var instances = ConfigService.Find(s, c).Select(i => i.Info.ActivityInstanceID).ToList();
                return Reply.Json(s.Notifications.Values.Where(n => instances.Contains(n.ActivityInstanceID) && n.Status == DtoNotificationStatus.Ready));
            });
            r.Add("GET", "EventDrivenNotifications/workitems/{id:int}", c => Reply.Json(s.Notifications.Values.Where(n => n.WorkItemID == c.Int("id"))));
            r.Add("PUT", "EventDrivenNotifications/{id:int}/status", c =>
            {
                var notification = Notification(s, c.Int("id"));
                var status = (DtoNotificationStatus)JObject.Parse(c.Text()).GetValue("status", StringComparison.OrdinalIgnoreCase).Value<int>();
                if (c.Query("force") != "true")
                {
                    State.CheckRowVersion(notification.TimeStampBytes, c.IfMatch, "Notification " + notification.ID);
                    if (status != DtoNotificationStatus.Ready && notification.Status != DtoNotificationStatus.Ready)
                    {
                        throw Fail.Conflict("Notification " + notification.ID + " is locked by another.");
                    }
                }
                notification.Status = status;
                notification.ModifiedAt = DateTime.UtcNow;
                notification.TimeStampBytes = s.NextRowVersion();
                return Reply.Json(notification, notification.TimeStampBytes);
            });
            r.Add("DELETE", "EventDrivenNotifications/{id:int}", c =>
            {
                var notification = Notification(s, c.Int("id"));
                State.CheckRowVersion(notification.TimeStampBytes, c.IfMatch, "Notification " + notification.ID);
                return Reply.Json(s.Notifications.Remove(notification.ID));
            });
        }

        private static DtoEventDrivenNotification Notification(State s, int id) =>
            s.Notifications.TryGetValue(id, out var notification) ? notification : throw Fail.NotFound("Notification " + id);

        /// <summary>Checks If-Match on the work item of the route, changes, audits and answers it (a lock) or true, with the new row version.</summary>
        private static Reply Change(State s, Ctx c, string action, Action<DtoWorkItemData> change)
        {
            var workItem = s.WorkItem(c.Int("id"));
            State.CheckRowVersion(workItem.TimeStampBytes, c.IfMatch, "Work item " + workItem.WorkItemID);
            change(workItem);
            s.Touch(workItem, c.User);
            s.Audit(workItem, action, c.User);
            return Reply.Json(action.EndsWith("Locked") ? (object)workItem : true, workItem.TimeStampBytes);
        }

        /// <summary>Locks a work item; 409 when it is locked or deleted, unless forced.</summary>
        private static void Lock(State s, DtoWorkItemData workItem, bool force)
        {
            if (!force && (workItem.Status == DtoWorkItemStatus.Locked || workItem.Status == DtoWorkItemStatus.Deleted))
            {
                throw Fail.Conflict("Work item " + workItem.WorkItemID + " is " + workItem.Status + ".");
            }
            workItem.Status = DtoWorkItemStatus.Locked;
            s.Heartbeats[workItem.WorkItemID] = DateTime.UtcNow;
        }

        private static int RemoveDeleted(State s, int processId)
        {
            var gone = s.WorkItems.Values.Where(w => w.Status == DtoWorkItemStatus.Deleted && (processId == 0 || w.ProcessID == processId)).Select(w => w.WorkItemID).ToList();
            foreach (var id in gone)
            {
                s.WorkItems.Remove(id);
                s.Parents.Remove(id);
                s.Heartbeats.Remove(id);
                s.Notifications.Values.Where(n => n.WorkItemID == id).ToList().ForEach(n => s.Notifications.Remove(n.ID));
            }
            return gone.Count;
        }

        private static int ActivityTypeOf(State s, DtoWorkItemData w) => s.Instance(w.ActivityInstanceID).Info.ActivityTypeID;

        private static List<int> Ints(string list) => (list ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();

        private static List<DtoWorkItemData> Query(State s, Ctx c)
        {
            var types = Ints(c.Query("activityTypeIds"));
            var processes = Ints(c.Query("processIds"));
            var statuses = Ints(c.Query("statuses"));
            var storage = int.Parse(c.Query("storageId") ?? "-1");
            return s.WorkItems.Values.Where(w => (types.Count == 0 || types.Contains(ActivityTypeOf(s, w))) && (processes.Count == 0 || processes.Contains(w.ProcessID))
                    && (statuses.Count == 0 ? w.Status != DtoWorkItemStatus.Deleted : statuses.Contains((int)w.Status)) && (storage <= 0 || w.DocumentStorageID == storage))
                .Take(int.Parse(c.Query("maxResults") ?? "100")).ToList();
        }

        private static List<DtoWorkItemData> Available(State s, Ctx c, int storage) =>
            s.WorkItems.Values.Where(w => w.ActivityInstanceID == c.Int("id") && w.Status == DtoWorkItemStatus.Ready
                && (storage <= 0 || w.DocumentStorageID == storage)).Take(c.Int("max")).ToList();

        /// <summary>Filters (lists, statuses, index of the documents, the query's own filters), orders and pages the work items.</summary>
        private static DtoPagingData<DtoWorkItemData> Search(State s, DtoWorkItemSelectQuery q)
        {
            var index = q.DocumentIndexFilter ?? new DtoIndexSearchDefinition();
            var found = s.WorkItems.Values.Where(w => (q.IncludeDeleted || w.Status != DtoWorkItemStatus.Deleted) && (q.IncludeDone || w.Status != DtoWorkItemStatus.Done)
                && (q.ProcessesIds == null || q.ProcessesIds.Count == 0 || q.ProcessesIds.Contains(w.ProcessID))
                && (q.ActivityInstancesIds == null || q.ActivityInstancesIds.Count == 0 || q.ActivityInstancesIds.Contains(w.ActivityInstanceID))
                && (q.WorkItemStatuses == null || q.WorkItemStatuses.Count == 0 || q.WorkItemStatuses.Contains(w.Status))
                && (index.FilterData.Count == 0 || s.Docs.Any(d => d.Data.WorkItemIdentifier == w.WorkItemGuid && DocumentService.Matches(index.FilterData, index.Operator, d.Data.DocumentIndex, null))));
            q.FilterData = q.FilterData ?? new List<DtoFilterData<DtoWorkItemData>>();
            var all = q.GetQueryable(found.AsQueryable()).ToList();
            var size = q.PageSize > 0 ? q.PageSize : Math.Max(all.Count, 1);
            var page = Math.Max(q.PageNumber, 1);
            return new DtoPagingData<DtoWorkItemData>
            {
                PageData = all.Skip((page - 1) * size).Take(size).ToList(),
                Total = all.Count,
                PageNumber = page,
                PageSize = size,
                PageCount = (all.Count + size - 1) / size
            };
        }

        /// <summary>Locks the available work item of highest priority (then oldest) that the filter matches; null when none.</summary>
        private static DtoWorkItemData LockNext(State s, Ctx c)
        {
            var f = c.Json<DtoWorkItemLockFilter>();
            var next = s.WorkItems.Values.Where(w => w.Status == DtoWorkItemStatus.Ready
                    && (f.ActivityTypeIDs == null || f.ActivityTypeIDs.Count == 0 || f.ActivityTypeIDs.Contains(ActivityTypeOf(s, w)))
                    && (f.ProcessIDs == null || f.ProcessIDs.Count == 0 || f.ProcessIDs.Contains(w.ProcessID))
                    && (f.ProcessTypes == null || f.ProcessTypes.Count == 0 || f.ProcessTypes.Contains(w.ProcessType))
                    && (f.ExcludedInstanceIDs == null || !f.ExcludedInstanceIDs.Contains(w.ActivityInstanceID)))
                .OrderByDescending(w => w.Priority).ThenBy(w => w.WorkItemID).FirstOrDefault();
            if (next != null)
            {
                c.Args["id"] = next.WorkItemID.ToString(CultureInfo.InvariantCulture);
                Change(s, c, "Locked", w => Lock(s, w, false));
            }
            return next;
        }

        /// <summary>Takes over what the activity changed (place, status, message, routing, document); false when the work item is deleted.</summary>
        private static Reply Commit(State s, Ctx c, DtoWorkItemData sent)
        {
            var workItem = s.WorkItem(sent.WorkItemID);
            State.CheckRowVersion(workItem.TimeStampBytes, c.IfMatch, "Work item " + workItem.WorkItemID);
            if (workItem.Status == DtoWorkItemStatus.Deleted)
            {
                return Reply.Json(false);
            }
            var next = s.Instance(sent.ActivityInstanceID);
            if (s.ProcessOf(next).Info.ProcessID != workItem.ProcessID)
            {
                throw new Fail(400, "Activity instance " + sent.ActivityInstanceID + " is not part of process " + workItem.ProcessID + ".");
            }
            s.Place(workItem, next);
            workItem.Status = sent.Status;
            workItem.Message = sent.Message;
            workItem.Priority = sent.Priority;
            workItem.ExpirationDate = sent.ExpirationDate;
            workItem.RoutingData = sent.RoutingData;
            workItem.PreviousInstanceID = sent.PreviousInstanceID;
            workItem.ExternalUserName = sent.ExternalUserName;
            workItem.ExternalRoleName = sent.ExternalRoleName;
            workItem.SLAOverride = sent.SLAOverride ?? workItem.SLAOverride;
            workItem.LogLevel = sent.LogLevel;
            workItem.DocumentID = sent.DocumentID == Guid.Empty ? workItem.DocumentID : sent.DocumentID;
            if (workItem.Status != DtoWorkItemStatus.Locked)
            {
                s.Heartbeats.Remove(workItem.WorkItemID);
            }
            s.Audits.AddRange(sent.TransactionalAudits ?? new List<DtoWorkItemAudit>());
            s.Touch(workItem, c.User);
            s.Audit(workItem, "Committed", c.User);
            return Reply.Json(true, workItem.TimeStampBytes);
        }

        /// <summary>Moves the work item to the newest version of its process, to the instance with the same identifier or name.</summary>
        private static void Upgrade(State s, DtoWorkItemData workItem)
        {
            var current = s.Instance(workItem.ActivityInstanceID).Info;
            var newest = s.Newest.First(p => p.Info.ProcessType == workItem.ProcessType);
            s.Place(workItem, newest.Instances.FirstOrDefault(i => i.Info.Identifier == current.Identifier && i.Info.Identifier != Guid.Empty)
                ?? newest.Instances.FirstOrDefault(i => i.Info.ActivityInstanceName == current.ActivityInstanceName)
                ?? throw Fail.Conflict("Version " + newest.Info.ProcessVersionMinor + " has no activity instance " + current.ActivityInstanceName + "."));
        }

        /// <summary>The locked work items whose last heartbeat (or change) is older than expirationdate (yyyyMMddHHmm).</summary>
        private static List<DtoWorkItemData> Expired(State s, Ctx c)
        {
            var limit = DateTime.ParseExact(c.Query("expirationdate"), "yyyyMMddHHmm", CultureInfo.InvariantCulture);
            return s.WorkItems.Values.Where(w => w.Status == DtoWorkItemStatus.Locked
                    && (s.Heartbeats.TryGetValue(w.WorkItemID, out var beat) ? beat : w.ModifiedAt ?? w.DateCreated) < limit)
                .Take(int.Parse(c.Query("maxItems") ?? "100")).ToList();
        }

        /// <summary>A stream for an event-driven initializer: stored, with a new work item at the initializer and a notification for it.</summary>
        private static DtoEventDrivenNotification Receive(State s, Ctx c, Instance initializer)
        {
            if (initializer.Info.ExecutionType != DtoActivityExecutionType.EventDrivenInitializer)
            {
                throw new Fail(400, "Activity instance " + initializer.Info.ActivityInstanceID + " is not an event-driven initializer.");
            }
            var stream = Guid.NewGuid();
            s.EventStreams[stream] = c.Body();
            var workItem = s.CreateWorkItem(new DtoWorkItemData { ActivityInstanceID = initializer.Info.ActivityInstanceID, ExpirationDate = DateTime.UtcNow }, 0, c.User);
            return s.Notify(workItem, initializer.Info.ActivityInstanceID, stream, "Stream of " + c.Body().Length + " bytes received.");
        }
    }
}
