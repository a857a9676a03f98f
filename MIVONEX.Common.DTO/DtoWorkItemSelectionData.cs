using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Represents a work item selection filter
    /// </summary>
    public class DtoWorkItemSelectionData
    {
        public DtoWorkItemSelectionData()
        {
            // Both allow-lists start empty, not null, so callers can add IDs straight away.
            this.AlllowedActivityInstances = new List<int>();
            this.AllowedProcesses = new List<int>();
            // ActivityInstanceFilter and StorageFilter start at -1 rather than 0. MaxItems stays 0
            // and StatusFilter holds its enum's zero value until set. Code reading a new filter
            // must expect -1 in both fields.
            this.ActivityInstanceFilter = -1;
            this.StorageFilter = -1;
        }

        /// <summary>
        /// Allowed activity instances for the specified user
        /// </summary>
        public IList<int> AlllowedActivityInstances { get; set; }

        /// <summary>
        /// Allowed processes to select from for the specified user
        /// </summary>
        public IList<int> AllowedProcesses { get; set; }

        /// <summary>
        /// Maximum number of records to be returned.
        /// </summary>
        public int MaxItems { get; set; }

        /// <summary>
        /// Gets or sets the work item status filter.
        /// </summary>
        /// <value>
        /// The status filter.
        /// </value>
        public DtoWorkItemStatus StatusFilter { get; set; }

        /// <summary>
        /// Gets or sets the storage filter.
        /// </summary>
        /// <value>
        /// The storage filter.
        /// </value>
        public int StorageFilter { get; set; }

        /// <summary>
        /// Gets or sets the activity instance ID filter.
        /// </summary>
        /// <value>
        /// The activity instance filter.
        /// </value>
        public int ActivityInstanceFilter { get; set; }
    }
}
