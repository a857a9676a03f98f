// Stand-in for the MIVONEX platform's REST services (used by the tests and the example), not the product.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using MIVONEX.Common.DTO;
using Newtonsoft.Json;

namespace MIVONEX.Server
{
    /// <summary>
    /// The configuration service (api/v2.1/configService/): processes, activity instances and types, packages,
    /// document types, the event-driven activities; licences are always refused.
    /// </summary>
    internal static class ConfigService
    {
        public static void Register(Router r, State s)
        {
            r.Prefix = "api/v2.1/configService/";
            r.Ping("Ping", "configuration service");
            r.Add("GET", "Processes", c => Reply.Json(Infos(s, s.Newest)));
            r.Add("GET", "Processes/All", c => Reply.Json(Infos(s, s.Processes)));
            r.Add("GET", "Processes/{type:guid}", c =>
                Reply.Json(Infos(s, s.Newest.Where(p => p.Info.ProcessType == c.Guid("type"))).FirstOrDefault() ?? throw Fail.NotFound("Process type " + c["type"])));
            r.Add("GET", "Processes/{typeId:int}", c => Reply.Json(Infos(s, s.Newest.Where(p => Hosts(p, c.Int("typeId"))))));
            r.Add("GET", "Processes/{typeId:int}/All", c => Reply.Json(Infos(s, s.Processes.Where(p => Hosts(p, c.Int("typeId"))))));
            r.Add("GET", "Processes/{id:int}/activityInstances/{restrictByUser}", c =>
                Reply.Json(s.Process(c.Int("id")).Instances.Select(i => i.Info).ToList()));
            r.Add("GET", "Processes/{id:int}/documenttypes", c => Reply.Json(s.Process(c.Int("id")).DocumentTypes));
            r.Add("GET", "ActivityInstances/search", c => Reply.Json(Find(s, c).Select(i => i.Info).ToList()));
            // An unknown instance (0 for a process definition without default route) is null, as the clients expect.
            r.Add("GET", "ActivityInstances/{id:int}", c => Reply.Json(s.AllInstances.FirstOrDefault(i => i.Info.ActivityInstanceID == c.Int("id"))?.Info));
            r.Add("GET", "ActivityInstances/{id:int}/configuration", c => Reply.Json(Configuration(s.Instance(c.Int("id")))));
            r.Add("GET", "ActivityInstances/{id:int}/Process", c => Reply.Json(s.Instance(c.Int("id")).Route));
            r.Add("GET", "ActivityInstances/{id:int}/variables/{version:int}", c =>
                Reply.Json(s.Instance(c.Int("id")).VariablesVersion > c.Int("version")));
            r.Add("GET", "ActivityTypes/{id:int}", c => Reply.Json(Type(s, c.Int("id")).Info));
            r.Add("GET", "ActivityTypes/{name}", c => Reply.Json(Types(s, c["name"], null)));
            r.Add("GET", "ActivityTypes/{name}/{version}", c => Reply.Json(Types(s, c["name"], c["version"])));
            r.Add("POST", "ActivityTypes/{id:int}/HasInstances", c =>
                Reply.Json(s.AllInstances.Any(i => i.Info.ActivityTypeID == Type(s, c.Int("id")).Info.ActivityTypeID)));
            r.Add("GET", "ActivityPackage/{id:int}", c => Reply.Bytes(Package(Type(s, c.Int("id")))));
            r.Add("GET", "EventDrivenActivities/processes", c =>
            {
                var filter = c.Query("activityTypeFilter") == null ? Guid.Empty : Guid.Parse(c.Query("activityTypeFilter"));
                return Reply.Json(Infos(s, s.Newest.Where(p => p.Instances.Any(i => IsEventDriven(i) && (filter == Guid.Empty
                    || s.ActivityTypes.Any(t => t.Info.ActivityTypeID == i.Info.ActivityTypeID && t.Info.ActivityTypeGuid == filter))))));
            });
            r.Add("POST", "Licenses", NoLicense);
            r.Add("GET", "Licenses/{id:int}", NoLicense);
            r.Add("GET", "Licenses/activities/{id:guid}", NoLicense);
            r.Ping("EventDrivenActivities/Ping", "event-driven activities");
            r.Add("GET", "EventDrivenActivities/find", c => Reply.Json(Find(s, c).Where(IsEventDriven).Select(i => i.Info).ToList()));
            r.Add("GET", "EventDrivenActivities/{id:int}/definition", c =>
                Reply.Bytes(Encoding.UTF8.GetBytes((s.Instance(c.Int("id")).Definition ?? throw Fail.NotFound("The definition of activity instance " + c["id"])).ToString(Formatting.None))));
        }

        /// <summary>Refuses every licence call: this stand-in holds no licences.</summary>
        private static Reply NoLicense(Ctx c)
        {
            throw new Fail(403, "The MIVONEX stand-in server holds no licences; licence calls are refused.",
                "MIVONEX.Common.Utilities.Exceptions.MIVONEXLicenseException, MIVONEX.Common.Utilities");
        }

        /// <summary>The instances matching the selector in the query (the fields of DtoActivitySelector).</summary>
        public static IEnumerable<Instance> Find(State s, Ctx c)
        {
            var processId = c.Query("ProcessId");
            var instanceId = c.Query("ActivityInstanceId");
            var identifier = c.Query("ActivityInstanceIdentifier");
            var typeId = c.Query("ActivityTypeID");
            var typeGuids = (c.Request.QueryString.GetValues("ActivityTypeGuids") ?? new string[0]).Select(Guid.Parse).Where(g => g != Guid.Empty).ToList();
            var processes = c.Query("OnlyLatestProcessVersion") == "True" ? s.Newest : s.Processes;
            return processes.SelectMany(p => p.Instances.Where(i =>
                Same(c.Query("ClientName"), p.Info.ClientName) && Same(c.Query("ProjectName"), p.Info.ProjectName)
                && Same(c.Query("ProcessName"), p.Info.ProcessName) && Same(c.Query("ActivityName"), i.Info.ActivityInstanceName)
                && (processId == null || int.Parse(processId) == p.Info.ProcessID)
                && (instanceId == null || int.Parse(instanceId) == i.Info.ActivityInstanceID)
                && (identifier == null || Guid.Parse(identifier) == i.Info.Identifier)
                && (typeId == null || int.Parse(typeId) == i.Info.ActivityTypeID)
                && (typeGuids.Count == 0 || s.ActivityTypes.Any(t => t.Info.ActivityTypeID == i.Info.ActivityTypeID && typeGuids.Contains(t.Info.ActivityTypeGuid))))).ToList();
        }

        private static bool Same(string wanted, string value) => wanted == null || string.Equals(wanted, value, StringComparison.OrdinalIgnoreCase);

        public static bool IsEventDriven(Instance i) =>
            i.Info.ExecutionType == DtoActivityExecutionType.EventDrivenInitializer || i.Info.ExecutionType == DtoActivityExecutionType.EventDrivenResponder;

        private static bool Hosts(Process p, int activityTypeId) => p.Instances.Any(i => i.Info.ActivityTypeID == activityTypeId);

        /// <summary>The process infos with their live work item figures.</summary>
        private static List<DtoProcessInfo> Infos(State s, IEnumerable<Process> processes)
        {
            return processes.Select(p =>
            {
                var items = s.WorkItems.Values.Where(w => w.ProcessID == p.Info.ProcessID && w.Status != DtoWorkItemStatus.Deleted).ToList();
                p.Info.WorkItemsCount = items.Count;
                p.Info.HasWorkItemsInError = items.Any(w => w.Status == DtoWorkItemStatus.Error);
                return p.Info;
            }).ToList();
        }

        private static DtoActivityInstanceConfiguration Configuration(Instance i)
        {
            var values = new SerializableDictionary<string, string>();
            foreach (var variable in i.Variables)
            {
                values[variable.Key] = variable.Value;
            }
            return new DtoActivityInstanceConfiguration
            {
                ActivityInstance = i.Info,
                VariableValues = values,
                VariableValuesVersion = i.VariablesVersion,
                Configuration = i.Configuration == null ? null : Encoding.UTF8.GetBytes(i.Configuration),
                ProcessSettingsAsXML = Encoding.UTF8.GetString(i.Route.Serialize())
            };
        }

        private static ActivityType Type(State s, int id) =>
            s.ActivityTypes.FirstOrDefault(t => t.Info.ActivityTypeID == id) ?? throw Fail.NotFound("Activity type " + id);

        private static List<DtoActivityInfo> Types(State s, string name, string version) =>
            s.ActivityTypes.Select(t => t.Info).Where(t => string.Equals(t.ActivityName, name, StringComparison.OrdinalIgnoreCase)
                && (version == null || t.ActivityVersion == version)).ToList();

        /// <summary>Zips the package files of an activity type.</summary>
        private static byte[] Package(ActivityType type)
        {
            if (type.Package.Count == 0)
            {
                throw Fail.NotFound("The package of activity type " + type.Info.ActivityTypeID);
            }
            using (var memory = new MemoryStream())
            {
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    foreach (var file in type.Package)
                    {
                        using (var writer = new StreamWriter(zip.CreateEntry(file.Key).Open(), new UTF8Encoding(false)))
                        {
                            writer.Write(file.Value);
                        }
                    }
                }
                return memory.ToArray();
            }
        }
    }
}
