// The example: a caller sends an input file to the "Invoice Intake" skill of the stand-in MIVONEX server, the activity
// server's part runs the sample activities on the new work item, and the caller reads back what came of it.
using System;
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

namespace Program.Example
{
    /// <summary>
    /// Starts the stand-in server, then plays the caller and the activity server against it.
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
                var endpoints = new ServiceDiscovery().GetServiceEndpointsAsync(url).Result;
                var options = new ClientFactoryOptions(endpoints);
                options.UseWindowsLogin(User, Password);
                var caller = new ClientFactory(options);

                // 1. The caller starts the skill with the input file. (The UiPath part: Activate Skill.)
                var workItemId = SendToSkill(caller, input);

                // 2. The activity server runs the skill's activities on the new work item.
                RunActivityServer(endpoints, workItemId);

                // 3. The caller reads back what came of it. (The UiPath part: Get Skill Status, Map Skill Results.)
                ReadBack(caller, workItemId);
                return 0;
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
            }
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

        /// <summary>Sends the file to the initializer of the skill's newest version; the answer names the new work item.</summary>
        private static int SendToSkill(ClientFactory caller, string input)
        {
            var eda = caller.CreateEventDrivenService();
            var skill = eda.GetEventDrivenProcessesAsync().Result
                .Single(p => p.ClientName == Organization && p.ProjectName == Department && p.ProcessName == Skill);
            var initializer = eda.FindEventDrivenActivities(skill.ProcessID).Result.Single(a => a.ExecutionType == DtoActivityExecutionType.EventDrivenInitializer);
            using (var file = File.OpenRead(input))
            {
                var notification = eda.SendToActivityAsync(initializer, file).Result;
                Console.WriteLine("Sent {0} to {1} of {2} {3}.{4}: work item {5}, \"{6}\"", Path.GetFileName(input), initializer.ActivityInstanceName,
                    skill.ProcessName, skill.ProcessVersionMajor, skill.ProcessVersionMinor, notification.WorkItemID, notification.Message);
                return notification.WorkItemID;
            }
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

        /// <summary>Prints the work item, its notifications and their streams as the caller reads them.</summary>
        private static void ReadBack(ClientFactory caller, int workItemId)
        {
            var eda = caller.CreateEventDrivenService();
            var workItem = caller.CreateProcessService().GetWorkItemData(workItemId);
            var instance = caller.CreateConfigurationService().LoadActivityInstanceInfo(workItem.ActivityInstanceID);
            Console.WriteLine("Caller reads work item {0}: {1} at {2}, \"{3}\"", workItem.WorkItemID, workItem.Status, instance.ActivityInstanceName, workItem.Message);
            foreach (var notification in eda.GetPendingNotificationsAsync(workItem).Result)
            {
                Console.WriteLine("Notification {0} ({1}): \"{2}\", stream:", notification.ID, notification.Status, notification.Message);
                Console.WriteLine(new StreamReader(eda.GetEventStreamAsync(notification.RelatedStream).Result).ReadToEnd());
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

            // The responder: its stream is stored for the work item, where the caller finds it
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
