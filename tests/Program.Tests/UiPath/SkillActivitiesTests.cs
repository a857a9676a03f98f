/*
 * Runs the three workflow activities through WorkflowInvoker against the server from
 * StandInServer. VantageActivationService creates a work item from an InputSkillDocument,
 * VantageMessagingService reports where the item is and its notifications, and
 * VantageMappingService copies the skill result into workflow variables. Between activation and
 * mapping, Respond plays the responder through the RT API: it moves the work item to the responder
 * instance and stores a zipped result stream. Run sets the connection inputs on every call, and
 * SkillInputs adds the organization, department and skill names that select the process.
 */
using System;
using System.Activities;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.EventDriven;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Program.Tests.Support;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Enums;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model.WorkItemNotificationInfo;
using Torlatix.Vantage.Connectors.UiPath.Activities;
using Xunit;

namespace Program.Tests.UiPath
{
    /// <summary>
    /// The three UiPath activities as the robot runs them (the System.Activities stand-in) against the stand-in server;
    /// the activity server's part (the responder's stream) is done here through the RT API.
    /// </summary>
    [Collection(StandInServerCollection.Name)]
    public class SkillActivitiesTests
    {
        /// <summary>
        /// Injected through the xUnit collection, so every test class in that collection shares
        /// this one server instance.
        /// </summary>
        private readonly StandInServer _server;

        public SkillActivitiesTests(StandInServer server)
        {
            _server = server;
        }

        [Fact]
        public void LogsInOrFailsWithTheMessageOfTheClient()
        {
            // VantageApiClient.GetInstance returns a shared client. A failed activity login must
            // leave it logged out, and Login with the right password then succeeds on that same
            // instance.
            var api = VantageApiClient.GetInstance();
            // The activity surfaces the failure as a plain Exception whose message names the URL
            // and the user.
            var fail = Assert.Throws<Exception>(() => Run(new VantageMessagingService(), Inputs(("WorkItemId", 1)), _server.Url, "wrong"));
            Assert.Equal($"Server is not available or access denied. Verify connection settings: URL {_server.Url}, user name ('{StandInServer.User}').", fail.Message);
            Assert.False(api.IsLoggedIn);

            Assert.True(api.Login(_server.Url, new NetworkCredential(StandInServer.User, StandInServer.Password)));
            Assert.True(api.IsLoggedIn);
        }

        [Fact]
        public void ActivateSkillSendsTheZippedDocumentToTheInitializer()
        {
            // Activate returns the new work item ID. The item sits at initializer instance 21 with
            // one pending notification, whose stream holds the zipped input document.
            var id = Activate();

            var factory = _server.CreateFactory();
            var workItem = factory.CreateProcessService().GetWorkItemData(id);
            Assert.Equal(21, workItem.ActivityInstanceID);
            var eda = factory.CreateEventDrivenService();
            var notification = eda.GetPendingNotificationsAsync(workItem).Result.Single();
            Assert.Equal(21, notification.ActivityInstanceID);
            // Root metadata.json and the root's files come first, then one folder per child; "1.0"
            // is the first child at depth one and holds its own metadata.json and files.
            using (var zip = new ZipArchive(eda.GetEventStreamAsync(notification.RelatedStream).Result))
            {
                Assert.Equal(new[] { "metadata.json", "invoice.pdf", "1.0/metadata.json", "1.0/page.txt" }, zip.Entries.Select(e => e.FullName));
                var root = JObject.Parse(new StreamReader(zip.GetEntry("metadata.json").Open()).ReadToEnd());
                // The root JSON carries name, type and custom values in insertion order. Children
                // appear only as folders, not as a ChildDocuments property, and no ID property is
                // written.
                Assert.Equal("Skill", (string)root["DocumentName"]);
                Assert.Equal("Invoice", (string)root["DocumentType"]);
                Assert.Equal("Channel=mail;Customer=ACME", string.Join(";", root["CustomValues"].Select(v => v["Key"] + "=" + v["Value"])));
                Assert.Null(root["ChildDocuments"]);
                Assert.Null(root["ID"]);
                Assert.Equal("Page", (string)JObject.Parse(new StreamReader(zip.GetEntry("1.0/metadata.json").Open()).ReadToEnd())["DocumentName"]);
                Assert.Equal("page one", new StreamReader(zip.GetEntry("1.0/page.txt").Open()).ReadToEnd());
            }

            // a child document's children are zipped in its folder
            var parent = new InputSkillDocument { DocumentName = "Batch" };
            // Folder names combine depth and index: the root's children are 1.0 and 1.1, and each
            // of their children sits at 2.0 inside the parent's folder, for example 1.1/2.0 for
            // the page of B.
            foreach (var name in new[] { "A", "B" })
            {
                var child = new InputSkillDocument { DocumentName = name };
                child.ChildDocumentsCollection.Add(InputSkillDocument.CreateDocument(name + " page", "page.txt", new MemoryStream(Encoding.ASCII.GetBytes(name))));
                parent.ChildDocumentsCollection.Add(child);
            }
            // Calls Archivator.Zip directly, without the activity or the server.
            using (var zip = new ZipArchive(Archivator.Zip(parent)))
            {
                Assert.Equal(new[] { "metadata.json", "1.0/metadata.json", "1.0/2.0/metadata.json", "1.0/2.0/page.txt", "1.1/metadata.json", "1.1/2.0/metadata.json", "1.1/2.0/page.txt" },
                    zip.Entries.Select(e => e.FullName));
            }
        }

        [Fact]
        public void ActivateSkillRefusesMissingOrUnknownSkill()
        {
            // Sets each of the three names to whitespace in turn; the activity rejects it with an
            // ArgumentException whose ParamName is that input's name.
            foreach (var name in new[] { "Organization", "Department", "Skill" })
            {
                var inputs = SkillInputs(("InputSkillDocument", new InputSkillDocument()));
                inputs[name] = " ";
                Assert.Equal(name, Assert.Throws<ArgumentException>(() => Run(new VantageActivationService(), inputs)).ParamName);
            }

            // A well-formed but unknown skill reaches the server, and the client's error message
            // carries the organization/department/skill path.
            var unknown = SkillInputs(("InputSkillDocument", new InputSkillDocument { DocumentName = "Skill" }));
            unknown["Skill"] = "Payroll";
            var fail = Assert.Throws<VantageApiClientExceptions>(() => Run(new VantageActivationService(), unknown));
            Assert.Equal("Inner Vantage exception - Skill not found: Torlatix/Vantage/Payroll", fail.Message);
        }

        [Fact]
        public void GetSkillStatusTellsWhereTheWorkItemIsAndItsNotifications()
        {
            var id = Activate();
            var activity = new VantageMessagingService();

            // The WorkItemInformation output holds the work item's process, current activity and
            // status, along with its notifications.
            var info = (WorkItemNotificationInfo)Run(activity, Inputs(("WorkItemId", id)))["WorkItemInformation"];

            Assert.Equal(id, info.WorkItemInfo.WorkItemID);
            Assert.Equal(2, info.WorkItemInfo.ProcessId);
            Assert.Equal("Invoice Intake", info.WorkItemInfo.ProcessName);
            Assert.Equal("Receive", info.WorkItemInfo.ActivityName);
            Assert.Equal(WorkItemStatus.Ready, info.WorkItemInfo.Status);
            // Right after activation the item is Ready at the event-driven initializer "Receive",
            // with one Ready notification.
            Assert.Equal(ActivityExecutionType.EventDrivenInitializer, info.WorkItemInfo.ActivityInfo.ActivityExecutionType);
            var notification = info.Notifications.Single();
            Assert.Equal(id, notification.WorkItemID);
            Assert.Equal(NotificationStatus.Ready, notification.Status);
            Assert.Equal("Receive", notification.ActivityInfo.ActivityInstanceName);
            Assert.StartsWith("Stream of ", notification.Message);

            // one activity of the workflow run for several work items at once (a parallel loop)
            var ids = new[] { id, Activate(), Activate(), Activate() };
            // One activity instance runs concurrently on four work items through Task.Run, and
            // each run must return the ID it was given, in the same order as ids.
            var runs = ids.Select(i => Task.Run(() => ((WorkItemNotificationInfo)Run(activity, Inputs(("WorkItemId", i)))["WorkItemInformation"]).WorkItemInfo.WorkItemID)).ToArray();
            Assert.Equal(ids, runs.Select(r => r.Result));
        }

        [Fact]
        public void MapSkillResultsPutsTheResultIntoVariables()
        {
            // After Respond the work item is at the responder with the result stream, which the
            // mapping reads.
            var id = Activate();
            Respond(id, Invoice("INV-7", "1234.50"));
            // Keys are document type and field or table name joined by "_", and values are output
            // variable names. Receipt_Total also targets "number" but names a type absent from the
            // result, so "number" keeps the Invoice value.
            var mapping = new Dictionary<string, string>
            {
                { "Invoice_InvoiceNumber", "number" }, { "Invoice_Amount", "amount" }, { "Invoice_InvoiceDate", "date" },
                { "Invoice_Paid", "paid" }, { "Invoice_Lines", "lines" }, { "Receipt_Total", "number" },
            };

            // Each variable is passed in with a value of its target type, and the activity
            // converts the string values to that type, for example "1234.50" to 1234.50m and
            // "2024-03-01" to the date.
            var outputs = Run(new VantageMappingService(), SkillInputs(("WorkItemId", id), ("Mapping", mapping),
                ("number", ""), ("amount", 0m), ("date", DateTime.MinValue), ("paid", false), ("lines", new DataTable())));

            Assert.Equal("INV-7", outputs["number"]);
            Assert.Equal(1234.50m, outputs["amount"]);
            Assert.Equal(new DateTime(2024, 3, 1), outputs["date"]);
            Assert.Equal(true, outputs["paid"]);
            // A table maps into a DataTable whose columns come from the header and whose rows hold
            // the cells, so row 1 reads Ink|1|3.00.
            var lines = (DataTable)outputs["lines"];
            Assert.Equal("Description,Quantity,Price", string.Join(",", lines.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
            Assert.Equal("Ink|1|3.00", string.Join("|", lines.Rows[1].ItemArray));
            // OutputFiles holds the responder zip's entries as name and bytes, in archive order.
            Assert.Equal(new[] { "metadata.json", "result.pdf" }, ((IEnumerable<KeyValuePair<string, byte[]>>)outputs["OutputFiles"]).Select(f => f.Key));
            var result = (SkillDocument)outputs["SkillResult"];
            Assert.Equal(2, result.ProcessID);
            // The field types match the process's Invoice definition, even though Invoice sets no
            // types.
            Assert.Equal("String,Decimal,DateTime,Boolean", string.Join(",", result.IndexFields.Select(f => f.Type)));

            var factory = _server.CreateFactory();
            var workItem = factory.CreateProcessService().GetWorkItemData(id);
            // After mapping, no notification is left pending for the work item.
            Assert.Empty(factory.CreateEventDrivenService().GetPendingNotificationsAsync(workItem).Result);
        }

        [Fact]
        public void MapSkillResultsReportsUnsetAndDuplicateMappings()
        {
            var id = Activate();
            // Without a response the mapping returns no files and a null result, and the item's
            // notification stays at "Receive".
            var pending = Run(new VantageMappingService(), SkillInputs(("WorkItemId", id)));
            Assert.Empty((IEnumerable<KeyValuePair<string, byte[]>>)pending["OutputFiles"]);
            Assert.Null(pending["SkillResult"]);
            var status = (WorkItemNotificationInfo)Run(new VantageMessagingService(), Inputs(("WorkItemId", id)))["WorkItemInformation"];
            Assert.Equal("Receive", status.Notifications.Single().ActivityInfo.ActivityInstanceName);

            id = Activate();
            Respond(id, Invoice("INV-8", "12.5"));
            var log = new StringWriter();
            // Mapping errors go to Trace instead of being thrown. A named listener captures them
            // and is removed in finally, so no later test writes to it.
            Trace.Listeners.Add(new TextWriterTraceListener(log, "WorkflowLogging"));
            IDictionary<string, object> outputs;
            try
            {
                var mapping = new Dictionary<string, string> { { "Invoice_InvoiceNumber", "count" }, { "Invoice_Amount", "missing" } };
                outputs = Run(new VantageMappingService(), SkillInputs(("WorkItemId", id), ("Mapping", mapping), ("count", 0)));
            }
            finally
            {
                Trace.Listeners.Remove("WorkflowLogging");
            }
            // The failed conversion leaves the variable at its input value of 0.
            Assert.Equal(0, outputs["count"]);
            Assert.Contains("Cannot set the variable value count, Details: Failed to convert value INV-8 to type System.Int32", log.ToString());
            // "missing" is not among the inputs, and this is logged as an incorrect variable type.
            Assert.Contains("Cannot set the variable value missing, Details: Incorrect variable type", log.ToString());

            // A child of the same type yields a second InvoiceNumber, and mapping that field to
            // one variable then throws.
            id = Activate();
            var twice = Invoice("INV-9", "1");
            twice.ChildDocuments.Add(Invoice("INV-10", "2"));
            Respond(id, twice);
            var fail = Assert.Throws<InvalidOperationException>(() => Run(new VantageMappingService(),
                SkillInputs(("WorkItemId", id), ("Mapping", new Dictionary<string, string> { { "Invoice_InvoiceNumber", "number" } }), ("number", ""))));
            Assert.StartsWith("Failed to map multiple values to Document: Invoice. Field InvoiceNumber.", fail.Message);
        }

        [Fact]
        public void ClientFindsTheSkillItsDefinitionsDefaultsAndResult()
        {
            var api = VantageApiClient.GetInstance();
            api.Login(_server.Url, new NetworkCredential(StandInServer.User, StandInServer.Password));

            // The names differ in case from the ones SkillInputs uses and still find process 2.
            Assert.Equal(2, api.GetProcessByNameAsync("TORLATIX", "vantage", "invoice intake").Result.ProcessID);
            // Process 2 has initializer instance 21 and responder instance 23, the IDs that the
            // other tests and Respond rely on.
            Assert.Equal(21, api.GetInitializerActivityInstanceInfoAsync(2).Result.ActivityInstanceID);
            Assert.Equal(23, api.GetResponderActivityInstanceInfoAsync(2).Result.ActivityInstanceID);
            var definition = api.GetDocumentDefinitions(2).Single();
            Assert.Equal("Invoice", definition.DocumentType);
            Assert.Equal(2, definition.ProcessID);
            Assert.Equal("InvoiceNumber:String,Amount:Decimal,InvoiceDate:DateTime,Paid:Boolean", string.Join(",", definition.IndexFields.Select(f => f.Name + ":" + f.Type)));
            Assert.Equal("Lines:Description,Quantity,Price", string.Join(";", definition.Tables.Select(t => t.Name + ":" + string.Join(",", t.Header))));
            // The initializer defaults give each custom value a placeholder text.
            var defaults = api.GetEdaInitializerSettingsWithDefaultValues(21).Result;
            Assert.Equal("Skill", defaults.DocumentName);
            Assert.Equal("Channel=<Set data here>;Customer=<Set data here>", string.Join(";", defaults.CustomValues.Select(v => v.Key + "=" + v.Value)));

            var id = Activate();
            Respond(id, Invoice("INV-11", "5"));
            // After Respond the item is at responder 23. GetWorkItem returns the typed result
            // document and its files, whose metadata carries the response's document name.
            Assert.Equal(23, api.GetWorkItemData(id).ActivityInstanceID);
            var result = api.GetWorkItem(id);
            Assert.Equal("Decimal", result.Document.GetIndexFieldByName("Amount").Type);
            Assert.Equal("Invoice INV-11", api.GetMetaData(result.Files).DocumentName);
        }

        /// <summary>Runs an activity with the settings of the stand-in server.</summary>
        private IDictionary<string, object> Run(Activity activity, IDictionary<string, object> inputs, string url = null, string password = StandInServer.Password)
        {
            // Writes into the caller's dictionary and overwrites any earlier values. url and
            // password default to the server's, so tests pass them only to provoke a failed login.
            inputs["ServerUrl"] = url ?? _server.Url;
            inputs["UserName"] = StandInServer.User;
            inputs["Password"] = password;
            // WorkflowInvoker runs the activity synchronously and returns its output arguments by
            // name.
            return WorkflowInvoker.Invoke(activity, inputs);
        }

        private static IDictionary<string, object> Inputs(params (string Name, object Value)[] inputs)
        {
            // Names must be unique, because ToDictionary throws on a duplicate key.
            return inputs.ToDictionary(i => i.Name, i => i.Value);
        }

        private static IDictionary<string, object> SkillInputs(params (string Name, object Value)[] inputs)
        {
            // Set after the caller's inputs, so these override them; tests that need a blank or
            // unknown name change the entry afterwards.
            var all = Inputs(inputs);
            all["Organization"] = "Torlatix";
            all["Department"] = "Vantage";
            all["Skill"] = "Invoice Intake";
            return all;
        }

        /// <summary>Activates the skill with a document holding a file, custom values and a child document.</summary>
        private int Activate()
        {
            // The calls chain on the same document, and the custom values keep the order Channel
            // then Customer, which the zip test asserts.
            var document = InputSkillDocument.CreateDocument("Skill", "invoice.pdf", new MemoryStream(Encoding.ASCII.GetBytes("%PDF-1.4")))
                .AddCustomValue("Channel", "mail")
                .AddCustomValues(new[] { new KeyValuePair<string, string>("Customer", "ACME") });
            document.DocumentType = "Invoice";
            document.ChildDocumentsCollection.Add(InputSkillDocument.CreateDocument("Page",
                new[] { new KeyValuePair<string, Stream>("page.txt", new MemoryStream(Encoding.ASCII.GetBytes("page one"))) }));
            return (int)Run(new VantageActivationService(), SkillInputs(("InputSkillDocument", document)))["WorkItemId"];
        }

        private static SkillDocument Invoice(string number, string amount)
        {
            // Values are strings, as in the responder's JSON, and the mapping converts them to the
            // defined types.
            var document = new SkillDocument { DocumentType = "Invoice", DocumentName = "Invoice " + number };
            document.IndexFields.AddRange(new[]
            {
                new IndexField { Name = "InvoiceNumber", Value = number }, new IndexField { Name = "Amount", Value = amount },
                new IndexField { Name = "InvoiceDate", Value = "2024-03-01" }, new IndexField { Name = "Paid", Value = "true" },
            });
            document.Tables.Add(new Table
            {
                Name = "Lines",
                Header = { "Description", "Quantity", "Price" },
                Rows = { new List<string> { "Pen", "2", "1.50" }, new List<string> { "Ink", "1", "3.00" } },
            });
            return document;
        }

        /// <summary>
        /// The activity server's part: moves the work item to the responder and stores the responder's stream for it
        /// (metadata.json at the root and a result file).
        /// </summary>
        private void Respond(int id, SkillDocument result)
        {
            var factory = _server.CreateFactory();
            var process = factory.CreateProcessService();
            // Locks the item and commits it at responder instance 23 with status Done, where the
            // mapping activity expects it.
            var workItem = process.LockWorkItem(process.GetWorkItemData(id));
            workItem.ActivityInstanceID = 23;
            workItem.Status = DtoWorkItemStatus.Done;
            process.CommitWorkItem(workItem);

            var zip = new MemoryStream();
            // leaveOpen is true, so disposing the archive finishes the zip without closing the
            // MemoryStream, which is then rewound and stored.
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                // The result document is serialized with Json.NET as the root metadata.json, next
                // to a small result file.
                foreach (var file in new Dictionary<string, string> { { "metadata.json", JsonConvert.SerializeObject(result) }, { "result.pdf", "%PDF-1.4" } })
                {
                    using (var writer = new StreamWriter(archive.CreateEntry(file.Key).Open()))
                    {
                        writer.Write(file.Value);
                    }
                }
            }
            zip.Position = 0;
            // Wait makes the store finish before the test goes on to run the mapping activity.
            factory.CreateEventDrivenService().StoreEventStreamAsync(new DtoEventDrivenStreamPayload(zip, workItem, "Responded.")).Wait();
        }
    }
}
