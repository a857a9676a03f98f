/*
 * Tests DtoFilterData queries over DtoWorkItemData. A filter names a field, an operator and a
 * value; a group combines its filters with And or Or; GetQueryable turns groups into a LINQ query.
 * The same four items serve every test, and Ids runs one group over them plus any extra items and
 * returns the matching IDs.
 */
using System.ComponentModel;
using System.Linq;
using MIVONEX.Common.DTO;
using Newtonsoft.Json;
using Xunit;

namespace Program.Tests.Dto
{
    public class FilterTests
    {
        /// <summary>
        /// Items 1 to 3 share process 7. Only 1 and 2 have names starting with "Inv", only 1 has a
        /// name ending in "ices", and only 4 has process 8.
        /// </summary>
        private static readonly DtoWorkItemData[] Items =
        {
            new DtoWorkItemData { WorkItemID = 1, ProcessID = 7, ProcessName = "Invoices" },
            new DtoWorkItemData { WorkItemID = 2, ProcessID = 7, ProcessName = "Inventory" },
            new DtoWorkItemData { WorkItemID = 3, ProcessID = 7, ProcessName = "Orders" },
            new DtoWorkItemData { WorkItemID = 4, ProcessID = 8, ProcessName = "Archive" },
        };

        private static DtoFilterData<DtoWorkItemData> Group(Operator op, params DtoFilter<DtoWorkItemData>[] filters)
        {
            return new DtoFilterData<DtoWorkItemData> { FilterOperator = op, Filters = filters.ToList() };
        }

        private static DtoFilter<DtoWorkItemData> Filter(string field, SearchOperator op, object value)
        {
            return new DtoFilter<DtoWorkItemData> { Field = field, Operator = op, Value = value };
        }

        private static int[] Ids(DtoFilterData<DtoWorkItemData> group, params DtoWorkItemData[] more)
        {
            // Extra items are appended after the fixed four, so a matching extra item comes last,
            // as the expected arrays show.
            return group.GetQueryable(Items.Concat(more).AsQueryable()).Select(i => i.WorkItemID).ToArray();
        }

        [Fact]
        public void QueryFromClientFiltersAndOrdersWorkItems()
        {
            // Process 7 together with a name starting with "Inv" leaves items 1 and 2, and
            // descending order by WorkItemID gives 2, 1.
            var query = new DtoWorkItemSelectQuery { OrderBy = "WorkItemID", SortDirection = ListSortDirection.Descending };
            query.FilterData.Add(Group(Operator.And, Filter("ProcessID", SearchOperator.Equal, 7), Filter("ProcessName", SearchOperator.StartsWith, "Inv")));
            // the server receives the query as JSON: numbers arrive as Int64
            var received = JsonConvert.DeserializeObject<DtoWorkItemSelectQuery>(JsonConvert.SerializeObject(query));
            // The test runs the deserialized query, not the original, so the Int64 values must
            // still compare correctly with the int fields.
            Assert.Equal(new[] { 2, 1 }, received.GetQueryable(Items.AsQueryable()).Select(i => i.WorkItemID));
        }

        [Fact]
        public void OrGroupAndRangeOperatorsCombine()
        {
            // Equal | Greater acts as greater-or-equal, so 2 ≤ ID < 4 gives 2 and 3. The Or group
            // takes item 4 by its process and item 1 by its name ending.
            Assert.Equal(new[] { 2, 3 }, Ids(Group(Operator.And, Filter("WorkItemID", SearchOperator.Equal | SearchOperator.Greater, 2), Filter("WorkItemID", SearchOperator.Less, 4))));
            Assert.Equal(new[] { 1, 4 }, Ids(Group(Operator.Or, Filter("ProcessID", SearchOperator.Equal, 8), Filter("ProcessName", SearchOperator.EndsWith, "ices"))));
        }

        [Fact]
        public void NegatedTextOperatorMatchesMissingText()
        {
            // Not | Contains excludes items 1 and 2, whose names contain "nv". Item 5 has no
            // ProcessName and still matches, so missing text counts as not containing.
            Assert.Equal(new[] { 3, 4, 5 }, Ids(Group(Operator.And, Filter("ProcessName", SearchOperator.Not | SearchOperator.Contains, "nv")), new DtoWorkItemData { WorkItemID = 5 }));
        }

        [Fact]
        public void ListContainsTakesJsonListOfIds()
        {
            // The value is a JSON array held in a string; only item 4 has a process ID in [8, 9].
            Assert.Equal(new[] { 4 }, Ids(Group(Operator.And, Filter("ProcessID", SearchOperator.ListContains, "[8,9]"))));
        }
    }
}
