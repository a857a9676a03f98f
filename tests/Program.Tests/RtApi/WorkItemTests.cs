/*
 * Covers creating, reading, listing, filtering and paging work items through an ISTGProcess client
 * on the shared server. Create always uses process 2 and lets a test choose instance, priority and
 * message. The service also writes values back into the object passed to CreateWorkItem. Items
 * made by other tests are present too, so list checks use Contains and DoesNotContain. A per-test
 * message tag narrows the paging query to this test's own items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.RT.API.Interfaces;
using Program.Tests.Support;
using Xunit;

namespace Program.Tests.RtApi
{
    [Collection(StandInServerCollection.Name)]
    public class WorkItemTests
    {
        private readonly ISTGProcess _process;

        public WorkItemTests(StandInServer server)
        {
            _process = server.CreateFactory().CreateProcessService();
        }

        private DtoWorkItemData Create(int instance, int priority = 50, string message = null)
        {
            return _process.CreateWorkItem(new DtoWorkItemData { ProcessID = 2, ActivityInstanceID = instance, Priority = priority, Message = message });
        }

        [Fact]
        public void CreatesAChildAndDeletesWorkItems()
        {
            // Exactly one storage is default, and its ID 1 is what a new work item gets.
            Assert.Equal(1, _process.GetDocumentStorages().Single(s => s.IsDefault).ID);
            var sent = new DtoWorkItemData { ProcessID = 2, ActivityInstanceID = 22, Priority = 500, DocumentID = Guid.NewGuid(), DocumentCount = 3 };
            var parent = _process.CreateWorkItem(sent);
            // CreateWorkItem overwrites the sent object: the sent 500, new Guid and count 3 come
            // back as -1, Guid.Empty and 0.
            Assert.Equal(new object[] { -1, Guid.Empty, 0 }, new object[] { sent.Priority, sent.DocumentID, sent.DocumentCount });
            // The activity name is filled in from instance 22; the parent is not a child.
            Assert.Equal(new object[] { "Validate", 1, false }, new object[] { parent.ActivityName, parent.DocumentStorageID, parent.IsChild });
            // The returned TimeStamp is also written into the sent object.
            Assert.Equal(parent.TimeStamp, sent.TimeStamp);

            // The second argument names the parent, which makes the new item a child.
            var child = _process.CreateWorkItem(new DtoWorkItemData { ProcessID = 2, ActivityInstanceID = 24 }, parent.WorkItemID);
            Assert.True(child.IsChild);
            Assert.Equal(child.WorkItemID, _process.GetChildWorkItems(parent).Single().WorkItemID);
            _process.DeleteWorkItem(child);
            // A deleted item stays readable with status Deleted.
            Assert.Equal(DtoWorkItemStatus.Deleted, _process.GetWorkItemData(child.WorkItemID).Status);
            // A deleted child is no longer listed under its parent.
            Assert.Empty(_process.GetChildWorkItems(parent));
        }

        [Fact]
        public void RefusesInvalidWorkItemDataItself()
        {
            // A null item, a missing ProcessID, and a missing ActivityInstanceID (even with a
            // parent ID) are each refused with an argument exception.
            Assert.Throws<ArgumentNullException>(() => _process.CreateWorkItem(null));
            Assert.Throws<ArgumentOutOfRangeException>(() => _process.CreateWorkItem(new DtoWorkItemData { ActivityInstanceID = 22 }));
            Assert.Throws<ArgumentOutOfRangeException>(() => _process.CreateWorkItem(new DtoWorkItemData { ProcessID = 2 }, 1));
        }

        [Fact]
        public void ListsAndReadsWorkItemsByStateAndInstance()
        {
            var ready = Create(24);
            var locked = _process.LockWorkItem(Create(24));
            var types = new Collection<int> { 3 };
            var processes = new Collection<int> { 2 };

            var available = _process.GetAvailableWorkItemsForInstance(24, 1000).Select(w => w.WorkItemID).ToList();
            Assert.Contains(ready.WorkItemID, available);
            // Locked items are not available, even at the same instance.
            Assert.DoesNotContain(locked.WorkItemID, available);
            available = _process.GetAvailableWorkItems(types, processes, 1000).Select(w => w.WorkItemID).ToList();
            Assert.Contains(ready.WorkItemID, available);
            Assert.DoesNotContain(locked.WorkItemID, available);
            // Activity type 2 does not cover instance 24, so the ready item is absent.
            Assert.DoesNotContain(ready.WorkItemID, _process.GetAvailableWorkItems(new Collection<int> { 2 }, processes, 1000).Select(w => w.WorkItemID));
            var lockedOnes = _process.GetWorkItems(types, processes, 1000, DtoWorkItemStatus.Locked).Select(w => w.WorkItemID).ToList();
            Assert.Contains(locked.WorkItemID, lockedOnes);
            Assert.DoesNotContain(ready.WorkItemID, lockedOnes);

            Assert.Equal("Review", _process.GetWorkItemData(ready.WorkItemID).ActivityName);
            // The locked item's audit trail holds exactly Created then Locked, in that order.
            Assert.Equal(new[] { "Created", "Locked" }, _process.GetWorkItemAudits(locked.WorkItemID).Select(a => a.Action));
        }

        [Fact]
        public void FiltersOrdersAndPagesWorkItems()
        {
            // A new Guid as Message marks this test's items, so the filter ignores items from
            // other tests.
            var tag = Guid.NewGuid().ToString();
            var low = Create(22, 10, tag);
            Create(22, 30, tag);
            Create(22, 20, tag);
            // This one is at instance 24 and is excluded by the instance filter.
            Create(24, 40, tag);
            // Three items match; by descending priority they are 30, 20, 10, so page 1 holds 30
            // and 20 and page 2 holds only 10.
            var query = new DtoWorkItemSelectQuery { OrderBy = "Priority", SortDirection = ListSortDirection.Descending, PageSize = 2, PageNumber = 2 };
            query.ActivityInstancesIds.Add(22);
            query.FilterData.Add(new DtoFilterData<DtoWorkItemData> { Filters = new List<DtoFilter<DtoWorkItemData>> { new DtoFilter<DtoWorkItemData> { Field = "Message", Operator = SearchOperator.Equal, Value = tag } } });

            var page = _process.GetWorkItemsFilteredOrderedPaged(query);
            // Total 3 with page size 2 gives 2 pages, and page 2's single item is the priority-10
            // one.
            Assert.Equal(new object[] { 3, 2 }, new object[] { page.Total, page.PageCount });
            Assert.Equal(low.WorkItemID, page.PageData.Single().WorkItemID);
        }
    }
}
