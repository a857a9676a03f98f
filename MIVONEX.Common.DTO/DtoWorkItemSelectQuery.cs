using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MIVONEX.Common.DTO.Designer;
using MIVONEX.Common.DTO.Metadata;


namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Represents the select query for work item objects.
    /// </summary>
    public class DtoWorkItemSelectQuery : DtoSelectQuery<DtoWorkItemData>
    {
        /// <summary>
        /// Holds the raw string last assigned to WorkItemStatusFilter; WorkItemStatuses is derived
        /// from it only at assignment and is not kept in step afterwards.
        /// </summary>
        private string wiStatus;

        /// <summary>
        /// Every collection starts empty rather than null, so callers can add to them directly.
        /// Paging defaults to the first page of 100 items, and document index conditions combine
        /// with And.
        /// </summary>
        public DtoWorkItemSelectQuery()
        {
            this.ActivityInstancesIds = new List<int>();
            this.ProcessesIds = new List<int>();
            this.FilterData = new List<DtoFilterData<DtoWorkItemData>>();
            this.WorkItemStatuses = new List<DtoWorkItemStatus>();
            this.DocumentIndexFilter = new DtoIndexSearchDefinition();
            this.DocumentIndexFilter.Operator = Operator.And;
            PageNumber = 1;
            PageSize = 100;
        }

        /// <summary>
        /// Gets or sets the processes that should be included in the selection.
        /// </summary>
        /// <value>
        /// The collection of process IDs that should be included in the selection.
        /// </value>
        public IList<int> ProcessesIds { get; set; }

        /// <summary>
        /// Gets or sets the activity instances that should be included in the selection.
        /// </summary>
        /// <value>
        /// The activity instances that should be included in the selection.
        /// </value>
        public IList<int> ActivityInstancesIds { get; set; }

        /// <summary>
        /// Gets or sets the work item statuses that will be queried. Default is "Pending".
        /// </summary>
        /// <value>
        /// The work item status filter.
        /// </value>
        [Obsolete("Please do not use this property to filter by statuses. Use the WorkItemStatuses list instead", false)]
        public string WorkItemStatusFilter
        {
            get
            {
                return this.wiStatus;
            }

            set
            {
                this.wiStatus = value;
                // Each assignment replaces the list and discards statuses added to
                // WorkItemStatuses before it. A null, empty or whitespace value leaves the list
                // empty.
                this.WorkItemStatuses = new List<DtoWorkItemStatus>();
                
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // The value is split on commas and empty entries are dropped, so "a,,b" yields
                    // two entries.
                    string[] workItemStatuses = value.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                    // An exact, case-sensitive "all" entry anywhere in the value leaves the list
                    // empty.
                    if (!workItemStatuses.Contains("all"))
                    {
                        foreach (string workItemStatus in workItemStatuses)
                        {
                            DtoWorkItemStatus status;

                            // Entries that do not parse as a DtoWorkItemStatus are skipped
                            // silently.
                            if (Enum.TryParse<DtoWorkItemStatus>(workItemStatus, out status))
                            {
                                this.WorkItemStatuses.Add(status);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to include deleted work items in the select result.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the deleted work items should be included in the select result; otherwise, <c>false</c>.
        /// </value>
        public bool IncludeDeleted { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to include done work items in the select result.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the done work items should be included, otherwise <c>false</c>.
        /// </value>
        public bool IncludeDone { get; set; }

        /// <summary>
        /// Gets or sets the external user roles options for filtering.
        /// </summary>
        /// <value>The external user roles.</value>
        public ExternalUserRolesOptions ExternalUserRoleFiltering { get; set; }

        /// <summary>
        /// Gets or sets the work item statuses that will be queried.
        /// </summary>
        /// <value>
        /// The work item statuses.
        /// </value>
        public IList<DtoWorkItemStatus> WorkItemStatuses { get; set; }

        /// <summary>
        /// Gets or sets additional document index filtering.
        /// </summary>
        /// <value>
        /// The document index filter.
        /// </value>
        public DtoIndexSearchDefinition DocumentIndexFilter { get; set; }
    }
}
