/*
 * Holds work item filter criteria and a result cap for QueryWorkItems; ToQuery renders them as one
 * string.
 */
using System;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Services
{
    public interface IWorkItemsFilterQuery
    {
        IList<Int32> ActivityTypeIds { get; set; }
        Int32 MaxResults { get; set; }
        IList<Int32> ProcessIds { get; set; }
        IList<Int32> Statuses { get; set; }
        Int32 StorageId { get; set; }
        String ToQuery();

    }
}
