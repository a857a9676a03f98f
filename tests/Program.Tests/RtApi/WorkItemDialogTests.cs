/*
 * Builds FilterViewModel objects from WorkItemSelectionDialogSettings and checks the
 * DtoWorkItemSelectQuery that GetSelectQuery returns. Where a test loads data, it passes that
 * query to GetWorkItemsFilteredOrderedPaged. Settings with fixed IDs or names narrow the query and
 * turn off the matching dropdowns. An index filter is first resolved through the search service
 * into work item IDs. The tests cover the default query, settings that match nothing, paging over
 * a fixed activity, and the lookup by names plus an index value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.RT.API;
using MIVONEX.RT.API.Activity;
using MIVONEX.RT.API.Activity.ViewModels;
using MIVONEX.RT.API.Document;
using Program.Tests.Support;
using Xunit;

namespace Program.Tests.RtApi
{
    /// <summary>
    /// The work-item selection dialog's filter and paged load against the stand-in. WorkItemsViewModel.LoadData and
    /// AvailableWorkItemsViewModel call Dispatcher.Invoke(Action) and the WPF MessageBox, which Mono lacks: the load is
    /// made here as LoadData makes it, with the query the filter builds.
    /// </summary>
    [Collection(StandInServerCollection.Name)]
    public class WorkItemDialogTests
    {
        private readonly StandInServer _server;

        public WorkItemDialogTests(StandInServer server)
        {
            _server = server;
        }

        [Fact]
        public void DefaultFilterQueriesActiveWorkItemsOfAllProcessesByExpiration()
        {
            // Each test builds its own factory from the shared server.
            var factory = _server.CreateFactory();
            var settings = new WorkItemSelectionDialogSettings { ProcessLayer = factory.CreateProcessService(), ConfigurationLayer = factory.CreateConfigurationService() };

            var filter = new FilterViewModel(settings, factory.CreateSearchService());
            var query = filter.GetSelectQuery();

            // These are the defaults when the settings fix nothing: first page of 100, ascending
            // by ExpirationDate, Ready items only.
            Assert.Equal(100, query.PageSize);
            Assert.Equal(1, query.PageNumber);
            Assert.Equal("ExpirationDate", query.OrderBy);
            Assert.Equal(ListSortDirection.Ascending, query.SortDirection);
            Assert.Equal(new[] { DtoWorkItemStatus.Ready }, query.WorkItemStatuses);
            // The process list is -1 followed by every loaded process ID, in the order
            // LoadAllProcesses returns them.
            Assert.Equal(new[] { -1 }.Concat(settings.ConfigurationLayer.LoadAllProcesses().Select(p => p.ProcessID)), query.ProcessesIds);
            Assert.Empty(query.ActivityInstancesIds);
            Assert.True(filter.IsProcessFilteringEnabled && filter.IsActivityInstanceFilteringEnabled);

            // A random Guid matches no indexed document, so the index filter finds nothing.
            filter.IndexFilters.Add(new IndexFilterViewModel(new DtoIndexFilter { Field = "InvoiceNumber", Operator = SearchOperator.Equal, Value = Guid.NewGuid().ToString("N") }, DtoMIVONEXDataType.MIVONEXString));
            // With no hit, GetSelectQuery returns null instead of a query.
            Assert.Null(filter.GetSelectQuery());
        }

        [Fact]
        public void FilterOpensWhenNoLoadedProcessMatchesTheSettings()
        {
            var factory = _server.CreateFactory();
            var configuration = factory.CreateConfigurationService();

            // IDs that match no loaded activity type or process still build the filter; the
            // selection is just left null.
            Assert.Null(new FilterViewModel(new WorkItemSelectionDialogSettings { ConfigurationLayer = configuration, ActivityTypeID = 99 }, factory.CreateSearchService()).SelectedActivityInstance);
            Assert.Null(new FilterViewModel(new WorkItemSelectionDialogSettings { ConfigurationLayer = configuration, ProcessID = 99 }, factory.CreateSearchService()).SelectedProcess);
        }

        [Fact]
        public void FixedActivityIsLoadedPageByPage()
        {
            var factory = _server.CreateFactory();
            var process = factory.CreateProcessService();
            // Three items are created so that, with two per page, at least two pages exist.
            var created = Enumerable.Range(0, 3).Select(i => process.CreateWorkItem(2, 24).WorkItemID).ToList();
            var settings = new WorkItemSelectionDialogSettings { ProcessLayer = process, ConfigurationLayer = factory.CreateConfigurationService(), ProcessID = 2, ActivityInstanceID = 24, WorkItemsPerPage = 2 };

            var filter = new FilterViewModel(settings, factory.CreateSearchService());
            var query = filter.GetSelectQuery();

            // Fixing ProcessID and ActivityInstanceID disables both dropdowns and pins the query
            // to them.
            Assert.False(filter.IsProcessFilteringEnabled || filter.IsActivityInstanceFilteringEnabled);
            Assert.Equal(new[] { 2 }, query.ProcessesIds);
            Assert.Equal(new[] { 24 }, query.ActivityInstancesIds);
            var first = process.GetWorkItemsFilteredOrderedPaged(query);
            Assert.Equal(2, first.PageData.Count);
            // PageCount is Total rounded up over a page size of 2; for example, a Total of 5 gives
            // (5 + 1) / 2 = 3 pages.
            Assert.Equal((first.Total + 1) / 2, first.PageCount);
            var seen = new List<DtoWorkItemData>();
            // The loop resets PageNumber to 1 and reads every page with the same query object.
            for (query.PageNumber = 1; query.PageNumber <= first.PageCount; query.PageNumber++)
            {
                seen.AddRange(process.GetWorkItemsFilteredOrderedPaged(query).PageData);
            }
            // No item repeats across pages and none is lost: the distinct count equals Total.
            Assert.Equal(first.Total, seen.Select(w => w.WorkItemID).Distinct().Count());
            // xUnit's Subset takes the superset first, so this asserts that every created ID was
            // seen.
            Assert.Subset(new HashSet<int>(seen.Select(w => w.WorkItemID)), new HashSet<int>(created));
            // Joined page by page, the items are still in ascending ExpirationDate order.
            Assert.Equal(seen.OrderBy(w => w.ExpirationDate).Select(w => w.WorkItemID), seen.Select(w => w.WorkItemID));
        }

        [Fact]
        public void ProcessAndActivityByNameWithIndexFilterFindTheIndexedWorkItem()
        {
            _server.RunInHost(() =>
            {
                MIVONEXLogin.SetCredential(StandInServer.User, StandInServer.Password);
                var process = new MIVONEXProcess();
                var workItem = process.LockWorkItem(process.CreateWorkItem(2, 24));
                var type = new MIVONEXDocumentType("Invoice", 2);
                type.AppendFieldDefinition(new MIVONEXFieldDefinition("InvoiceNumber", DtoMIVONEXDataType.MIVONEXString, true));
                var document = new MIVONEXDocument(workItem);
                document.Initialize(type);
                var number = Guid.NewGuid().ToString("N");
                document.IndexFields.Single(f => f.FieldName == "InvoiceNumber").FieldValue.Set(number);
                workItem.Status = DtoWorkItemStatus.Ready;
                // Committing with the document stores the InvoiceNumber value that the index
                // filter later searches for.
                process.CommitWorkItem(workItem, document);
                // Names instead of IDs pick the process and activity instance; the query must
                // still come out at instance 24.
                var settings = new WorkItemSelectionDialogSettings { ProcessLayer = process, ConfigurationLayer = new MIVONEXConfiguration(), ProcessName = "%INTAKE", ActivityInstanceName = "review" };

                var filter = new FilterViewModel(settings, ClientFactory.Default.CreateSearchService());
                filter.IndexFilters.Add(new IndexFilterViewModel(new DtoIndexFilter { Field = "InvoiceNumber", Operator = SearchOperator.Equal, Value = number }, DtoMIVONEXDataType.MIVONEXString));
                var query = filter.GetSelectQuery();

                Assert.Equal(new[] { 24 }, query.ActivityInstancesIds);
                // The index filter is resolved into a single filter whose value is the found work
                // item's ID.
                Assert.Equal(workItem.WorkItemID, query.FilterData.Single().Filters.Single().Value);
                Assert.Equal(workItem.WorkItemID, process.GetWorkItemsFilteredOrderedPaged(query).PageData.Single().WorkItemID);
                // A name that matches no instance makes the constructor throw, unlike the
                // unmatched IDs above, which only leave the selection null.
                Assert.Throws<InvalidOperationException>(() => new FilterViewModel(new WorkItemSelectionDialogSettings { ConfigurationLayer = settings.ConfigurationLayer, ProcessName = "%take", ActivityInstanceName = "missing" }, null));
            });
        }
    }
}
