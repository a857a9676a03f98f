/*
 * Runs document scenarios against the shared server fixture the way a host would. Each test body
 * goes through RunInHost and Checked, signs in with the fixture's fixed user, and then uses
 * objects built directly rather than through a client factory. SaveOrderType saves a new type with
 * a unique name for process 1 on each call, and CreateOrder locks a new work item and fills a new
 * document of that type. Tests commit the work item together with its document before loading it
 * back, then check saving, audits, child copy, split and merge, copying to another process and
 * index search.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MIVONEX.Common.DTO;
using MIVONEX.RT.API;
using MIVONEX.RT.API.Document;
using MIVONEX.RT.API.Document.Factories;
using Program.Tests.Support;
using Xunit;

namespace Program.Tests.RtApi.Documents
{
    /// <summary>
    /// Documents of work items on the stand-in server, reached as a host reaches them: through the default client factory
    /// (so each test runs in <see cref="StandInServer.RunInHost"/>).
    /// </summary>
    [Collection(StandInServerCollection.Name)]
    public class ServerDocumentTests
    {
        private readonly StandInServer _server;

        public ServerDocumentTests(StandInServer server)
        {
            _server = server;
        }

        /// <summary>Runs a test body in the host domain; an assertion failure comes back as text (xunit's exceptions do not cross domains).</summary>
        private static void Checked(Action body)
        {
            // Only exceptions whose type is not serializable are rewrapped, and the new message
            // keeps the full ToString text, stack trace included. Serializable exceptions
            // propagate unchanged.
            try
            {
                body();
            }
            catch (Exception e) when (!e.GetType().IsSerializable)
            {
                throw new InvalidOperationException(e.ToString());
            }
        }

        /// <summary>Logs the default factory in as the stand-in's user.</summary>
        private static MIVONEXProcess Login()
        {
            // The credentials must be set before Login, whose result is asserted so that a failed
            // sign-in stops the test at once.
            MIVONEXLogin.SetCredential(StandInServer.User, StandInServer.Password);
            Assert.True(MIVONEXLogin.Login());
            return new MIVONEXProcess();
        }

        /// <summary>Saves a document type of its own for process 1: an indexed text and decimal field and a table of lines.</summary>
        private static string SaveOrderType()
        {
            // The name ends in a GUID in "N" format (32 hex digits, no hyphens), so each call
            // saves a distinct type; the second argument is process 1.
            var type = new MIVONEXDocumentType("Order" + Guid.NewGuid().ToString("N"), 1);
            type.AppendFieldDefinition(new MIVONEXFieldDefinition("Number", DtoMIVONEXDataType.MIVONEXString, true));
            type.AppendFieldDefinition(new MIVONEXFieldDefinition("Total", DtoMIVONEXDataType.MIVONEXDecimal, true));
            type.AppendTableDefinition(new MIVONEXTableDefinition("Lines").AppendColumnDefinition("Item", DtoMIVONEXDataType.MIVONEXString));
            type.Save();
            return type.DocumentTypeName;
        }

        /// <summary>A locked work item at Validate whose new document of the type has values, a row, a page with a text medium and named children.</summary>
        private static MIVONEXDocument CreateOrder(MIVONEXProcess process, string type, string number, decimal total, params string[] children)
        {
            // The work item is created and locked for process 1 at activity instance 12, and the
            // document is bound to it through its constructor.
            var workItem = process.LockWorkItem(process.CreateWorkItem(new DtoWorkItemData { ProcessID = 1, ActivityInstanceID = 12 }));
            var doc = new MIVONEXDocument(workItem);
            doc.Initialize(type);
            doc.IndexFields[0].FieldValue.Set(number);
            doc.IndexFields[1].FieldValue.Set(total);
            doc.Tables[0].InsertNewRow().Cells[0].CellValue.Set("bolt");
            // The page text contains the order number so that a loaded page can be matched to its
            // order.
            var media = new MIVONEXMediaBuilder().CreateMedia("scan", ".txt", new MIVONEXMediaTypeService().GetMediaType("Text"))
                .WithStream(new MemoryStream(Encoding.UTF8.GetBytes("page of " + number))).Finish();
            doc.AppendPage(new MIVONEXPage()).AppendMedia(media);
            foreach (var name in children)
            {
                // Each child is initialized with the parent's type and named in the order given.
                var child = doc.AppendChild();
                child.Initialize(type);
                child.Name = name;
            }
            return doc;
        }

        [Fact]
        public void MediaTypesComeFromTheServer()
        {
            _server.RunInHost(() => Checked(() =>
            {
                Login();
                // Default options leave WorkLocally unset, so media types come from the server.
                // Here the unknown "Midi" gives null, where the local service creates a type.
                var service = new DocumentApiFactory(new DocumentFactoryOptions()).CreateMediaTypeService();
                Assert.Equal(7, service.GetMediaType("pdf").MediaTypeID);
                Assert.Null(service.GetMediaType("Midi"));
                // The server reports IDs 1 to 3 as system types and 4 to 8 as available, 8 types
                // in all.
                Assert.Equal(new[] { 1, 2, 3 }, service.LoadSystemMediaTypes().Select(m => m.MediaTypeID));
                Assert.Equal(new[] { 4, 5, 6, 7, 8 }, service.LoadAvailableMediaTypes().Select(m => m.MediaTypeID));
                Assert.Equal(8, service.LoadAllMediaTypes().Count);
            }));
        }

        [Fact]
        public void WorkItemDocumentIsSavedAndLoadedBackLazily()
        {
            _server.RunInHost(() => Checked(() =>
            {
                var process = Login();
                var typeName = SaveOrderType();
                var type = MIVONEXDocumentType.Load(typeName, 1);
                Assert.Equal(new[] { "Number", "Total" }, type.FieldDefinitions.Select(f => f.FieldName));
                Assert.Equal("Item", type.TableDefinitions.Single().ColumnDefinitions.Single().Name);

                var doc = CreateOrder(process, typeName, "A-1", 12.5m, "first", "second");
                var workItem = doc.WorkItem;
                // The commit stores the work item together with its document, which the load below
                // depends on.
                process.CommitWorkItem(workItem, doc);

                // LoadDocument takes the work item data fetched again by ID and returns the same
                // document ID, with its values, row, children and page medium.
                var loaded = process.LoadDocument(process.GetWorkItemData(workItem.WorkItemID));
                Assert.Equal(doc.ID, loaded.ID);
                Assert.Equal(new object[] { "A-1", 12.5m }, loaded.IndexFields.Select(f => f.FieldValue.Get()));
                Assert.Equal("bolt", loaded.Tables[0].Rows[0].Cells[0].CellValue.Get());
                Assert.Equal(new[] { "first", "second" }, loaded.ChildDocuments.Select(c => c.Name));
                Assert.Equal("page of A-1", new StreamReader(loaded.Pages[0].DefaultMedia.MediaStream).ReadToEnd());

                // Changes the number, deletes the second child and saves, and the static Load then
                // reads the result back.
                loaded.IndexFields[0].FieldValue.Set("A-2");
                loaded.ChildDocuments[1].DeleteDocument();
                loaded.Save();
                var again = MIVONEXDocument.Load(process.GetWorkItemData(workItem.WorkItemID));
                Assert.Equal("A-2", again.IndexFields[0].FieldValue.Get());
                Assert.Equal("first", again.ChildDocuments.Single().Name);
                // The audit records the value change as "old -> new" under the property Text.
                Assert.Contains(again.GetDocumentAudits(), a => a.Action == "Value Changed" && a.Property == "Text" && a.Value == "A-1 -> A-2");
            }));
        }

        [Fact]
        public void ChildrenAreCopiedSplitMergedAndCopiedForAnotherProcess()
        {
            _server.RunInHost(() => Checked(() =>
            {
                var process = Login();
                var doc = CreateOrder(process, SaveOrderType(), "B-1", 1m, "first", "second");
                var workItem = doc.WorkItem;
                process.CommitWorkItem(workItem, doc);
                doc = process.LoadDocument(process.GetWorkItemData(workItem.WorkItemID));

                // The copy is appended at the end and stores its source's ID in the custom value
                // CopyFrom, so [first, second] becomes [first, second, first].
                var copy = doc.CopyChildDocument(0);
                Assert.Equal(doc.ChildDocuments[0].ID.ToString(), copy.LoadCustomValue("CopyFrom"));
                Assert.NotEqual(doc.ChildDocuments[0].ID, copy.ID);
                Assert.Equal(new[] { "first", "second", "first" }, doc.ChildDocuments.Select(c => c.Name));

                // Splitting "second" off removes it from the document and creates a child work
                // item whose document is that child.
                var split = doc.CreateWorkItemsForChildren(new[] { doc.ChildDocuments[1].ID });
                Assert.Equal(new[] { "first", "first" }, doc.ChildDocuments.Select(c => c.Name));
                Assert.Equal(split.Single().WorkItemID, process.GetChildWorkItems(workItem).Single().WorkItemID);
                Assert.Equal("second", process.LoadDocument(process.GetWorkItemData(split[0].WorkItemID)).Name);

                // Merging marks the split work item as Deleted and puts the child back, so the
                // tree again has three children.
                doc.MergeChildWorkItems();
                Assert.Equal(DtoWorkItemStatus.Deleted, process.GetWorkItemData(split[0].WorkItemID).Status);
                Assert.Equal(3, DocumentConverting.LoadTreeDataForDocument(doc).ChildDocuments.Count);

                // Copies the document into the process with this fixed GUID. The result is a work
                // item of process 2 whose document has a new ID but the same values, and the
                // source work item gets a DocumentSaved audit.
                var other = doc.CopyForProcess("6d69766f-6e65-7800-0000-000000000010");
                Assert.Equal(2, other.ProcessID);
                var otherDoc = process.LoadDocument(other);
                Assert.NotEqual(doc.ID, otherDoc.ID);
                Assert.Equal("B-1", otherDoc.IndexFields[0].FieldValue.Get());
                Assert.Contains(process.GetWorkItemAudits(workItem.WorkItemID), a => a.Action == "DocumentSaved");
            }));
        }

        [Fact]
        public void DocumentsAreFoundByTheirIndexValues()
        {
            _server.RunInHost(() => Checked(() =>
            {
                var process = Login();
                var type = SaveOrderType();
                // Both order numbers start with a unique tag, so the searches below match only
                // this test's documents on the shared server.
                var tag = Guid.NewGuid().ToString("N");
                var small = CreateOrder(process, type, tag + "-1", 100m);
                var large = CreateOrder(process, type, tag + "-2", 900.5m);
                process.CommitWorkItem(small.WorkItem, small);
                process.CommitWorkItem(large.WorkItem, large);

                var search = new MIVONEXSearch();
                // Index values come back as text, with the decimal 100m as "100".
                Assert.Equal(new[] { tag + "-1", "100" }, search.GetIndexValuesForDocument(small.ID).Select(i => i.IndexValue));
                // Two documents with two index fields each give four values.
                Assert.Equal(4, search.GetIndexValuesForDocuments(2, new[] { small.ID, large.ID }).Count);
                Func<string, SearchOperator, object, DtoIndexFilter> filter = (field, op, value) => new DtoIndexFilter { Field = field, Operator = op, Value = value };
                Func<IList<DtoSearchResult>, IEnumerable<Guid>> found = r => r.SelectMany(x => x.DocumentMatches).Select(m => m.DocumentID);
                var first = filter("Number", SearchOperator.Equal, tag + "-1");
                var second = filter("Number", SearchOperator.Equal, tag + "-2");
                // Without an operator the filters match either number; with And, two different
                // equal numbers match nothing.
                Assert.Equal(new[] { small.ID, large.ID }, found(search.PerformSearch(new[] { first, second })));
                Assert.Empty(search.PerformSearch(new[] { first, second }, Operator.And));
                // StartsWith on the tag matches both orders, and Total > 500 keeps only the 900.5
                // one.
                var both = search.PerformSearch(new[] { filter("Number", SearchOperator.StartsWith, tag), filter("Total", SearchOperator.Greater, 500) }, Operator.And);
                Assert.Equal(new[] { large.ID }, found(both));
                Assert.Equal(large.WorkItem.WorkItemID, both.Single().WorkItemID);

                var reloaded = process.LoadDocument(process.GetWorkItemData(small.WorkItem.WorkItemID));
                // Saving the changed total updates the stored index value from 100 to 150.
                reloaded.IndexFields[1].FieldValue.Set(150m);
                reloaded.Save();
                Assert.Equal(new[] { tag + "-1", "150" }, search.GetIndexValuesForDocument(small.ID).Select(i => i.IndexValue));

                // Unsetting the number and saving removes its index value, so the equality search
                // for it finds nothing.
                reloaded.IndexFields[0].FieldValue.Unset();
                reloaded.Save();
                Assert.Empty(search.PerformSearch(new[] { first }));
            }));
        }
    }
}
