// Stand-in for the MIVONEX platform's REST services (used by the tests and the example), not the product.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.DTO.EventDriven;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MIVONEX.Server
{
    /// <summary>A user who may get a token.</summary>
    internal sealed class User
    {
        public string UserName;
        public string Password;
    }

    /// <summary>A registered activity type and the files of its package (name to text).</summary>
    internal sealed class ActivityType
    {
        public DtoActivityInfo Info;
        public Dictionary<string, string> Package = new Dictionary<string, string>();
    }

    /// <summary>An activity instance with its routing, variables and (event-driven) definition.</summary>
    internal sealed class Instance
    {
        public DtoActivityInstanceInfo Info;
        public DtoActivityProcessDefinition Route = new DtoActivityProcessDefinition();
        public Dictionary<string, string> Variables = new Dictionary<string, string>();
        public int VariablesVersion;
        public string Configuration;
        public JToken Definition;
    }

    /// <summary>A process version with its activity instances and document types.</summary>
    internal sealed class Process
    {
        public DtoProcessInfo Info;
        public List<Instance> Instances = new List<Instance>();
        public List<DtoDocumentType> DocumentTypes = new List<DtoDocumentType>();
    }

    /// <summary>A saved document: its data part and its stream.</summary>
    internal sealed class Doc
    {
        public DtoDocumentData Data;
        public byte[] Bytes;
        public int Storage;
    }

    /// <summary>A saved media stream.</summary>
    internal sealed class Media
    {
        public DtoMediaDataStream Data;
        public byte[] Bytes;
        public int Storage;
    }

    /// <summary>A saved document type stream.</summary>
    internal sealed class DocType
    {
        public DtoDocumentTypeData Data;
        public byte[] Bytes;
    }

    /// <summary>
    /// All state: seeded from the data file, then changed in memory by the requests (callers hold the lock on it).
    /// </summary>
    internal sealed class State
    {
        public int TokenLifetimeSeconds = 3600;
        public List<User> Users = new List<User>();
        public List<DTODocumentStorageConnection> Storages = new List<DTODocumentStorageConnection>();
        public List<DtoMediaType> MediaTypes = new List<DtoMediaType>();
        public List<ActivityType> ActivityTypes = new List<ActivityType>();
        public List<Process> Processes = new List<Process>();

        public readonly SortedDictionary<int, DtoWorkItemData> WorkItems = new SortedDictionary<int, DtoWorkItemData>();
        public readonly Dictionary<int, int> Parents = new Dictionary<int, int>();
        public readonly Dictionary<int, DateTime> Heartbeats = new Dictionary<int, DateTime>();
        public readonly List<DtoWorkItemAudit> Audits = new List<DtoWorkItemAudit>();
        public readonly SortedDictionary<int, DtoEventDrivenNotification> Notifications = new SortedDictionary<int, DtoEventDrivenNotification>();
        public readonly Dictionary<Guid, byte[]> EventStreams = new Dictionary<Guid, byte[]>();
        public readonly List<Doc> Docs = new List<Doc>();
        public readonly List<Media> Medias = new List<Media>();
        public readonly List<DocType> DocTypes = new List<DocType>();
        public readonly List<DtoDocumentAudit> DocAudits = new List<DtoDocumentAudit>();

        private readonly Dictionary<string, Tuple<string, DateTime>> _tokens = new Dictionary<string, Tuple<string, DateTime>>();
        private int _lastWorkItem;
        private int _lastNotification;
        private long _rowVersion;

        public static State Load(string dataFile)
        {
            var state = JsonConvert.DeserializeObject<State>(File.ReadAllText(dataFile));
            foreach (var process in state.Processes)
            {
                foreach (var instance in process.Instances)
                {
                    var type = state.ActivityTypes.FirstOrDefault(t => t.Info.ActivityTypeID == instance.Info.ActivityTypeID);
                    instance.Info.Process = process.Info;
                    instance.Info.ActivityTypeName = instance.Info.ActivityTypeName ?? type?.Info.ActivityName;
                    instance.Info.Version = instance.Info.Version ?? type?.Info.ActivityVersion;
                    instance.Route.ActivityInstance = instance.Info;
                }
                process.DocumentTypes.ForEach(t => t.ProcessID = process.Info.ProcessID);
            }
            return state;
        }

        /// <summary>Issues a random token of a kind ("" for access tokens, "refresh:" for refresh tokens) for the user.</summary>
        public string Issue(string user, TimeSpan lifetime, string kind)
        {
            var bytes = new byte[32];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }
            var token = Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            lock (_tokens)
            {
                _tokens[kind + token] = Tuple.Create(user, DateTime.UtcNow.Add(lifetime));
            }
            return token;
        }

        /// <summary>The user of a token (with its kind prefix) that is known and not expired, else null.</summary>
        public string UserOfToken(string token)
        {
            lock (_tokens)
            {
                return _tokens.TryGetValue(token, out var entry) && entry.Item2 > DateTime.UtcNow ? entry.Item1 : null;
            }
        }

        /// <summary>A new row version (8 bytes, rising), as a database would give.</summary>
        public byte[] NextRowVersion()
        {
            var bytes = BitConverter.GetBytes(++_rowVersion);
            Array.Reverse(bytes);
            return bytes;
        }

        /// <summary>Refuses a change whose If-Match does not name the current row version.</summary>
        public static void CheckRowVersion(byte[] current, string ifMatch, string what)
        {
            if (!string.IsNullOrEmpty(ifMatch) && ifMatch != Convert.ToBase64String(current ?? new byte[0]))
            {
                throw Fail.Conflict(what + " was changed in the meantime (its row version differs from If-Match).");
            }
        }

        public IEnumerable<Instance> AllInstances => Processes.SelectMany(p => p.Instances);

        public Instance Instance(int id) =>
            AllInstances.FirstOrDefault(i => i.Info.ActivityInstanceID == id) ?? throw Fail.NotFound("Activity instance " + id);

        public Process Process(int id) =>
            Processes.FirstOrDefault(p => p.Info.ProcessID == id) ?? throw Fail.NotFound("Process " + id);

        public Process ProcessOf(Instance instance) => Processes.First(p => p.Instances.Contains(instance));

        /// <summary>The newest version of each process type.</summary>
        public IEnumerable<Process> Newest => Processes.GroupBy(p => p.Info.ProcessType)
            .Select(g => g.OrderByDescending(p => p.Info.ProcessVersionMajor).ThenByDescending(p => p.Info.ProcessVersionMinor).First());

        public DtoWorkItemData WorkItem(int id) =>
            WorkItems.TryGetValue(id, out var workItem) ? workItem : throw Fail.NotFound("Work item " + id);

        public DtoWorkItemData WorkItemByGuid(Guid id) => WorkItems.Values.FirstOrDefault(w => w.WorkItemGuid == id);

        /// <summary>Puts the work item at an activity instance and copies the process data into it.</summary>
        public void Place(DtoWorkItemData workItem, Instance instance)
        {
            var process = ProcessOf(instance).Info;
            workItem.ActivityInstanceID = instance.Info.ActivityInstanceID;
            workItem.ActivityName = instance.Info.ActivityInstanceName;
            workItem.ProcessID = process.ProcessID;
            workItem.ProcessName = process.ProcessName;
            workItem.ProcessType = process.ProcessType;
            workItem.ProcessVersionMajor = process.ProcessVersionMajor;
            workItem.ProcessVersionMinor = process.ProcessVersionMinor;
            workItem.ClientName = process.ClientName;
            workItem.ProjectName = process.ProjectName;
        }

        /// <summary>Stores a new work item at its activity instance (a child when parentId is above 0).</summary>
        public DtoWorkItemData CreateWorkItem(DtoWorkItemData workItem, int parentId, string user)
        {
            var instance = Instance(workItem.ActivityInstanceID);
            if (workItem.ProcessID > 0 && ProcessOf(instance).Info.ProcessID != workItem.ProcessID)
            {
                throw new Fail(400, "Activity instance " + workItem.ActivityInstanceID + " is not part of process " + workItem.ProcessID + ".");
            }
            if (parentId > 0)
            {
                WorkItem(parentId);
            }
            Place(workItem, instance);
            workItem.WorkItemID = ++_lastWorkItem;
            if (parentId > 0)
            {
                Parents[workItem.WorkItemID] = parentId;
            }
            workItem.WorkItemGuid = workItem.WorkItemGuid == Guid.Empty ? Guid.NewGuid() : workItem.WorkItemGuid;
            workItem.IsChild = parentId > 0;
            workItem.Status = DtoWorkItemStatus.Ready;
            workItem.DateCreated = DateTime.UtcNow;
            workItem.ModifiedAt = workItem.DateCreated;
            workItem.ModifiedBy = user;
            if (workItem.DocumentStorageID <= 0)
            {
                var process = ProcessOf(instance).Info;
                workItem.DocumentStorageID = process.DefaultDocumentStorage > 0 ? process.DefaultDocumentStorage
                    : Storages.Where(s => s.IsDefault).Select(s => s.ID).FirstOrDefault();
            }
            workItem.TimeStampBytes = NextRowVersion();
            WorkItems[workItem.WorkItemID] = workItem;
            Audit(workItem, "Created", user);
            return workItem;
        }

        /// <summary>Marks a work item as changed: new row version, who and when.</summary>
        public void Touch(DtoWorkItemData workItem, string user)
        {
            workItem.TimeStampBytes = NextRowVersion();
            workItem.ModifiedAt = DateTime.UtcNow;
            workItem.ModifiedBy = user;
        }

        public void Audit(DtoWorkItemData workItem, string action, string user)
        {
            Audits.Add(new DtoWorkItemAudit
            {
                WorkItemID = workItem.WorkItemID,
                ParentWorkItemID = Parents.TryGetValue(workItem.WorkItemID, out var parent) ? parent : (int?)null,
                ActivityInstanceID = workItem.ActivityInstanceID,
                ActivityInstanceName = workItem.ActivityName,
                Action = action,
                UserName = user,
                MachineName = Environment.MachineName,
                TimeStamp = DateTime.UtcNow
            });
        }

        /// <summary>Creates a notification for an activity instance about a work item and a stream.</summary>
        public DtoEventDrivenNotification Notify(DtoWorkItemData workItem, int activityInstanceId, Guid stream, string message)
        {
            var notification = new DtoEventDrivenNotification
            {
                ID = ++_lastNotification,
                Status = DtoNotificationStatus.Ready,
                WorkItemID = workItem.WorkItemID,
                ActivityInstanceID = activityInstanceId,
                CreationTime = DateTime.UtcNow,
                ModifiedAt = DateTime.UtcNow,
                Message = message,
                RelatedStream = stream,
                TimeStampBytes = NextRowVersion()
            };
            Notifications[notification.ID] = notification;
            return notification;
        }
    }
}
