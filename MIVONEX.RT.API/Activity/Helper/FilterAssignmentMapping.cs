/*
 * Pairs a display label with an assignment filter option value.
 */
using System;

namespace MIVONEX.RT.API.Activity.Helper
{
    internal class FilterAssignmentMapping
    {
        public String DisplayName { get; set; }
        public WorkItemAssignmentFilterOptions Value { get; set; }
    }
}
