// The example: a UiPath robot activates the "Invoice Intake" skill of the stand-in MIVONEX server with an input file,
// the activity server's part runs the sample activities on the new work item, and the robot reads the skill's status
// and maps its result to workflow variables.
using System;
using System.Activities;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.EventDriven;
using MIVONEX.Common.Interfaces.Activities;
using MIVONEX.Common.Utilities.Activities;
using MIVONEX.RT.API;
using MIVONEX.RT.API.Activity;
using MIVONEX.RT.API.Document;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model.WorkItemNotificationInfo;
using Torlatix.Vantage.Connectors.UiPath.Activities;

namespace Program.Example
{
    /// <summary>
    /// Starts the stand-in server, then plays the robot (the UiPath activities) and the activity server against it.
    /// </summary>
    internal static class Program
    {
        internal const string User = "operator";
        internal const string Password = "Op3rator!";
        private const string Organization = "Torlatix";
        private const string Department = "Vantage";
        private const string Skill = "Invoice Intake";

        private static int Main()
        {
            var input = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "invoice.txt");
            var server = StartServer(out var url);
            try
            {
                // 1. The robot activates the skill with the input file (Activate Skill); the work item id comes back.
                int workItemId;
                using (var file = File.OpenRead(input))
                {
                    var document = InputSkillDocument.CreateDocument("Skill", Path.GetFileName(input), file).AddCustomValue("Channel", "example");
                    document.DocumentType = "Invoice";
                    workItemId = (int)Run(new VantageActivationService(), url, ("InputSkillDocument", document))["WorkItemId"];
                }
                Console.WriteLine("Activate Skill sent {0} to {1}/{2}/{3}: work item {4}", Path.GetFileName(input), Organization, Department, Skill, workItemId);

                // 2. The activity server runs the skill's activities on the new work item.
                RunActivityServer(new ServiceDiscovery().GetServiceEndpointsAsync(url).Result, workItemId);

                // 3. The robot reads where the work item is (Get Skill Status) and maps the result to its variables (Map Skill Results).
                var info = (WorkItemNotificationInfo)Run(new VantageMessagingService(), url, ("WorkItemId", workItemId))["WorkItemInformation"];
                Console.WriteLine("Get Skill Status: work item {0} of {1} at {2}, {3}, \"{4}\"", info.WorkItemInfo.WorkItemID, info.WorkItemInfo.ProcessName,
                    info.WorkItemInfo.ActivityName, info.WorkItemInfo.Status, info.WorkItemInfo.Message);
                foreach (var notification in info.Notifications)
                {
                    Console.WriteLine("  notification {0} from {1} ({2}): \"{3}\"", notification.Id, notification.ActivityInfo.ActivityInstanceName, notification.Status, notification.Message);
                }
                var mapping = new Dictionary<string, string>
                {
                    { "Invoice_InvoiceNumber", "number" }, { "Invoice_Amount", "amount" }, { "Invoice_InvoiceDate", "date" }, { "Invoice_Lines", "lines" },
                };
                var variables = Run(new VantageMappingService(), url, ("WorkItemId", workItemId), ("Mapping", mapping),
                    ("number", ""), ("amount", 0m), ("date", DateTime.MinValue), ("lines", new DataTable()));
                Console.WriteLine("Map Skill Results: number = {0}, amount = {1}, date = {2:yyyy-MM-dd}, files: {3}", variables["number"], variables["amount"], variables["date"],
                    string.Join(", ", ((IEnumerable<KeyValuePair<string, byte[]>>)variables["OutputFiles"]).Select(f => f.Key)));
                var lines = (DataTable)variables["lines"];
                Console.WriteLine("  lines (DataTable {0}): {1}", lines.TableName, string.Join(" | ", lines.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                foreach (DataRow row in lines.Rows)
                {
                    Console.WriteLine("    " + string.Join(" | ", row.ItemArray));
                }
                return 0;
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
            }
        }

        /// <summary>
        /// Runs a UiPath activity as the robot does (the System.Activities stand-in), with the server's settings and, for
        /// a skill activity, the skill's names; the other inputs are its arguments and workflow variables.
        /// </summary>
        private static IDictionary<string, object> Run(Activity activity, string url, params (string Name, object Value)[] inputs)
        {
            var all = inputs.ToDictionary(i => i.Name, i => i.Value);
            all["ServerUrl"] = url;
            all["UserName"] = User;
            all["Password"] = Password;
            if (activity is AsyncSkillVantageActivity)
            {
                all["Organization"] = Organization;
                all["Department"] = Department;
                all["Skill"] = Skill;
            }
            return WorkflowInvoker.Invoke(activity, all);
        }

        /// <summary>Starts the stand-in server (beside this program, with its data.json) on 127.0.0.1 and a free port.</summary>
        private static Process StartServer(out string url)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            var server = Process.Start(new ProcessStartInfo("mono", "MIVONEX.Server.exe " + url + " data.json")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            Console.WriteLine(server.StandardOutput.ReadLine());
            return server;
        }

        /// <summary>
        /// Runs <see cref="ActivityServer"/> in an application domain whose configuration points the RT API's default
        /// endpoints at the server, as the activity server's own configuration does.
        /// </summary>
        private static void RunActivityServer(ServiceEndpoints endpoints, int workItemId)
        {
            var config = Path.Combine(Path.GetTempPath(), "activity-server-" + Guid.NewGuid().ToString("N") + ".config");
            var services = new[]
            {
                Tuple.Create("Authentication", endpoints.Authentication), Tuple.Create("WindowsAuthentication", endpoints.WindowsAuthentication),
                Tuple.Create("Configuration", endpoints.Configuration), Tuple.Create("Process", endpoints.Process), Tuple.Create("Document", endpoints.Document),
            };
            File.WriteAllText(config, "<configuration><appSettings>"
                + string.Concat(services.Select(s => "<add key=\"" + s.Item1 + "ServiceEndpoint\" value=\"" + s.Item2.Uri.AbsoluteUri + "\" />"))
                + "</appSettings></configuration>");
            var domain = AppDomain.CreateDomain("activity server", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = config,
            });
            try
            {
                domain.SetData(nameof(workItemId), workItemId);
                domain.DoCallBack(ActivityServer.Run);
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }
    }

    /// <summary>
    /// The activity server's part: it takes the initializer's notification, loads the activity of each activity
    /// instance the work item reaches through <see cref="ActivityImplementationHelper"/>, runs it and routes the work item.
    /// </summary>
    internal static class ActivityServer
    {
        private static readonly MIVONEXConfiguration Configuration = new MIVONEXConfiguration();
        private static readonly MIVONEXProcess Process = new MIVONEXProcess();
        private static readonly MIVONEXEventDriven EventDriven = new MIVONEXEventDriven();

        public static void Run()
        {
            MIVONEXLogin.SetCredential(Program.User, Program.Password);
            MIVONEXLogin.Login();
            var workItemId = (int)AppDomain.CurrentDomain.GetData("workItemId");

            // The initializer: its notification's stream becomes the document of the work item
            var workItem = Process.LockWorkItem(Process.GetWorkItemData(workItemId));
            var notification = EventDriven.GetPendingNotificationsAsync(workItem).Result.Single(n => n.ActivityInstanceID == workItem.ActivityInstanceID);
            notification = EventDriven.LockNotificationAsync(notification).Result;
            var document = Load<ISTGEventDrivenInitializerActivity>(workItem).Process(workItem, EventDriven.GetEventStreamAsync(notification.RelatedStream).Result);
            EventDriven.DeleteNotificationAsync(notification).Wait();
            Route(workItem, document);

            // The unattended activity on the work item and its document, as saved by the route before
            workItem = Process.LockWorkItem(Process.GetWorkItemData(workItemId));
            document = Process.LoadDocument(workItem);
            Load<ISTGUnattendedActivity>(workItem).Process(workItem, document);
            Route(workItem, document);

            // The responder: its stream is stored for the work item, where Map Skill Results finds it
            workItem = Process.LockWorkItem(Process.GetWorkItemData(workItemId));
            document = Process.LoadDocument(workItem);
            var response = Load<ISTGEventDrivenResponderActivity>(workItem).Process(workItem, document);
            EventDriven.StoreEventStreamAsync(new DtoEventDrivenStreamPayload(response, workItem, "Invoice " + document.IndexFields[0].FieldValue.Text + " answered")).Wait();
            Route(workItem, document);
        }

        /// <summary>
        /// Loads the activity of the work item's activity instance: the entry type of its activity type from the
        /// plug-in library Samples.Activities, given the instance's configuration and variables.
        /// </summary>
        private static T Load<T>(DtoWorkItemData workItem) where T : ISTGActivity
        {
            var instance = Configuration.LoadActivityInstanceInfo(workItem.ActivityInstanceID);
            var entryType = Configuration.LoadActivityType(instance.ActivityTypeID).ActivityEntryType;
            var activity = new ActivityImplementationHelper().LoadActivityImplementation<T>(entryType + ", Samples.Activities", instance);
            ActivityImplementationHelper.InitializeActivitySettings(activity, Configuration.LoadActivityInstanceConfiguration(instance));
            Console.WriteLine("Activity server runs {0} ({1}) on work item {2}", instance.ActivityInstanceName, entryType, workItem.WorkItemID);
            return activity;
        }

        /// <summary>Routes the work item by its activity instance's definition; the document is saved with the commit.</summary>
        private static void Route(DtoWorkItemData workItem, MIVONEXDocument document)
        {
            var from = Configuration.LoadActivityInstanceInfo(workItem.ActivityInstanceID).ActivityInstanceName;
            var moved = Process.MoveWorkItemInProcess(Configuration.LoadActivityInstanceProcessSettings(workItem.ActivityInstanceID), document, workItem, Configuration);
            Console.WriteLine("  routed from {0} to {1}", from, moved == null ? "the end (work item finished)"
                : Configuration.LoadActivityInstanceInfo(moved.ActivityInstanceID).ActivityInstanceName + ", " + moved.Status);
        }
    }
}
