/*
 * Drives the sample activity plug-ins as the platform would. Each test resolves a plug-in by type
 * name, gives it a configuration, and calls Process with work items from the collection's shared
 * server fixture. Settings builds a configuration from serialized settings, while
 * LogInAndLoadConfiguration fetches a stored one after logging in. Tests that use the static
 * MIVONEX client classes run inside the fixture's RunInHost; the others use services from the
 * fixture's factory.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.EventDriven;
using MIVONEX.Common.Interfaces.Activities;
using MIVONEX.Common.Utilities.Activities;
using MIVONEX.RT.API;
using MIVONEX.RT.API.Activity;
using MIVONEX.RT.API.Interfaces;
using Program.Tests.Support;
using Xunit;

namespace Program.Tests.RtApi.Activities
{
    /// <summary>
    /// The custom activity base classes, loaded, initialized and called as the activity server does with its plug-ins.
    /// </summary>
    [Collection(StandInServerCollection.Name)]
    public class ActivityTests
    {
        /// <summary>
        /// Shared across the collection, so work items created by one test stay visible to the
        /// others, and the assertions avoid exact global counts.
        /// </summary>
        private readonly StandInServer _server;

        public ActivityTests(StandInServer server)
        {
            _server = server;
        }

        /// <summary>Loads a plug-in by the interface of its execution type (event-driven ones by their own) and gives it its settings.</summary>
        private static T Load<T>(Type plugIn, DtoActivityInstanceConfiguration configuration) where T : ISTGActivity
        {
            // When the resolver returns null, as the summary says for event-driven types, the
            // fallback to T makes this assertion pass trivially.
            Assert.Equal(typeof(T), new ActivityTypeResolver().GetActivityTypeInterface(configuration.ActivityInstance.ExecutionType) ?? typeof(T));
            // The type's full name plus this test assembly's name gives the assembly-qualified
            // form the helper loads.
            var activity = new ActivityImplementationHelper().LoadActivityImplementation<T>(plugIn.FullName + ", Program.Tests");
            // Settings are given before Process, because the activities read ActivityConfiguration
            // there.
            activity.InitializeSettings(configuration);
            return activity;
        }

        /// <summary>A configuration as the platform stores it: the settings as XML bytes.</summary>
        private static DtoActivityInstanceConfiguration Settings<TSettings>(DtoActivityExecutionType type, TSettings settings)
        {
            // The settings are serialized as their own type, so the root element follows
            // TSettings, for example <Validate> for SampleSettings.
            var xml = new MemoryStream();
            new XmlSerializer(typeof(TSettings)).Serialize(xml, settings);
            // Only the execution type and the settings bytes are filled in; the rest of the
            // instance info stays at its defaults.
            return new DtoActivityInstanceConfiguration { ActivityInstance = new DtoActivityInstanceInfo { ExecutionType = type }, Configuration = xml.ToArray() };
        }

        private static DtoActivityInstanceConfiguration LogInAndLoadConfiguration(int activityInstanceId)
        {
            // Credentials are set before Login, and Login happens before any configuration is
            // loaded.
            MIVONEXLogin.SetCredential(StandInServer.User, StandInServer.Password);
            MIVONEXLogin.Login();
            var configuration = new MIVONEXConfiguration();
            // Makes two server calls: first the instance info by ID, then the configuration stored
            // for that instance.
            return configuration.LoadActivityInstanceConfiguration(configuration.LoadActivityInstanceInfo(activityInstanceId));
        }

        [Fact]
        public void UnattendedActivityProcessesLockedWorkItemAndItsDocument()
        {
            // The body uses the static client classes, so it runs through the fixture's RunInHost.
            _server.RunInHost(() =>
            {
                var validate = Load<ISTGUnattendedActivity>(typeof(SampleValidate), LogInAndLoadConfiguration(12));
                var process = new MIVONEXProcess();
                // The work item is created and committed with a new invoice document first, so
                // there is a stored document to lock and load.
                var workItem = process.CreateWorkItem(new DtoWorkItemData { ProcessID = 1, ActivityInstanceID = 12 });
                var document = SampleInitializer.NewInvoice(workItem);
                process.CommitWorkItem(workItem, document);

                // The work item is locked before its document is loaded and processed, and its
                // status is set to Ready before the result is committed.
                workItem = process.LockWorkItem(process.GetWorkItemData(workItem.WorkItemID));
                document = process.LoadDocument(workItem);
                validate.Process(workItem, document);
                workItem.Status = DtoWorkItemStatus.Ready;
                process.CommitWorkItem(workItem, document);

                workItem = process.GetWorkItemData(workItem.WorkItemID);
                Assert.Equal("Validated, strict: True", workItem.Message); // from the instance's XML configuration
                Assert.Equal("1000", process.LoadDocument(workItem).LoadCustomValue("ReviewLimit")); // its variable over the default
            });
        }

        [Fact]
        public void ProcessTimerStartsWorkItemAtInstanceOfItsSettings()
        {
            // Services come from the fixture's factory instead of the static client, so this test
            // runs outside RunInHost.
            var factory = _server.CreateFactory();
            // The timer's settings are a plain string dictionary, and SampleTimer parses
            // ActivityInstanceID from it.
            var settings = new SerializableDictionary<string, string> { { "ActivityInstanceID", "12" } };
            var timer = Load<ISTGProcessTimer>(typeof(SampleTimer), Settings(DtoActivityExecutionType.TimeDriven, settings));

            timer.Process(factory.CreateProcessService(), factory.CreateConfigurationService());

            // Reloads the started work item from the server to confirm it was stored at instance
            // 12 of process 1.
            var started = factory.CreateProcessService().GetWorkItemData(((SampleTimer)timer).Started.WorkItemID);
            Assert.Equal(12, started.ActivityInstanceID);
            Assert.Equal(1, started.ProcessID);
        }

        [Fact]
        public void SystemAgentReportsThroughPlatformHeartbeat()
        {
            var factory = _server.CreateFactory();
            var process = factory.CreateProcessService();
            // Makes sure at least one work item waits at instance 24, so the reported count is
            // positive.
            process.CreateWorkItem(new DtoWorkItemData { ProcessID = 2, ActivityInstanceID = 24 });
            var agent = Load<ISTGSystemAgentActivity>(typeof(SampleAgent), Settings(DtoActivityExecutionType.System, new SampleSettings { ActivityInstanceID = 24 }));
            // SampleAgent calls the delegate directly in Process, so it is set before Process; it
            // captures the message into reported.
            string reported = null;
            ((ISTGActivityNotification)agent).SetPlatformHeartbeatDelegate((workItem, message) => reported = message);

            agent.Process(process, factory.CreateConfigurationService());

            // The count depends on other tests' items at instance 24, so only a positive number
            // and the instance name are required.
            Assert.Matches("^[1-9][0-9]* waiting at Review$", reported);
        }

        [Fact]
        public void InitializerTurnsEventStreamIntoDocumentThatIsRouted()
        {
            _server.RunInHost(() =>
            {
                var initializer = Load<ISTGEventDrivenInitializerActivity>(typeof(SampleInitializer), LogInAndLoadConfiguration(21));
                Assert.Equal(500, ((SampleInitializer)initializer).ActivityConfiguration.ReviewLimit); // no configuration: the defaults
                // The definition stream lists the field names the initializer expects.
                Assert.Contains("InvoiceNumber", new StreamReader(initializer.GenerateStreamDefinition()).ReadToEnd());
                var configuration = new MIVONEXConfiguration();
                var process = new MIVONEXProcess();
                var eda = new MIVONEXEventDriven();
                var receive = configuration.LoadActivityInstanceInfo(21);
                // Sending to the receive instance yields a result whose WorkItemID and
                // RelatedStream are used to fetch the work item and the stored stream.
                var sent = eda.SendToActivityAsync(receive, new MemoryStream(Encoding.UTF8.GetBytes("InvoiceNumber=INV-7\nAmount=250"))).Result;

                var workItem = process.LockWorkItem(process.GetWorkItemData(sent.WorkItemID));
                // The initializer turns the stored stream into a document, and
                // MoveWorkItemInProcess then routes the work item by the receive instance's
                // process settings.
                var document = initializer.Process(workItem, eda.GetEventStreamAsync(sent.RelatedStream).Result);
                process.MoveWorkItemInProcess(configuration.LoadActivityInstanceProcessSettings(receive), document, workItem, configuration);

                workItem = process.GetWorkItemData(sent.WorkItemID);
                // Routing moved the work item from instance 21 to 22 and left it Ready.
                Assert.Equal(22, workItem.ActivityInstanceID);
                Assert.Equal(DtoWorkItemStatus.Ready, workItem.Status);
                // The InvoiceNumber line of the sent stream reached the stored document.
                Assert.Equal("INV-7", process.LoadDocument(workItem).IndexFields.Single(f => f.FieldName == "InvoiceNumber").FieldValue.Text);
            });
        }

        [Fact]
        public void ResponderStreamIsStoredForItsWorkItem()
        {
            _server.RunInHost(() =>
            {
                var responder = Load<ISTGEventDrivenResponderActivity>(typeof(SampleResponder), LogInAndLoadConfiguration(23));
                // The document is built in memory and never committed; only the responder's stream
                // is stored.
                var workItem = new MIVONEXProcess().CreateWorkItem(new DtoWorkItemData { ProcessID = 2, ActivityInstanceID = 23 });
                var document = SampleInitializer.NewInvoice(workItem);
                document.IndexFields.Single(f => f.FieldName == "InvoiceNumber").FieldValue.Set("INV-8");
                var eda = new MIVONEXEventDriven();

                // The payload ties the responder's stream to the work item with the message
                // "Answered", and Wait blocks until it is stored.
                eda.StoreEventStreamAsync(new DtoEventDrivenStreamPayload(responder.Process(workItem, document), workItem, "Answered")).Wait();

                // Single requires exactly one pending notification for this new work item.
                var notification = eda.GetPendingNotificationsAsync(workItem).Result.Single();
                Assert.Equal(23, notification.ActivityInstanceID);
                Assert.Equal("Answered", notification.Message);
                // Amount has no text and the responder drops it, so the stream holds only the
                // InvoiceNumber line.
                Assert.Equal("InvoiceNumber=INV-8", new StreamReader(eda.GetEventStreamAsync(notification.RelatedStream).Result).ReadToEnd());
            });
        }
    }
}
