using System.Collections.Generic;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Bulk edit request applied to the work items in WorkItemsToUpdate. NewPriority and
    /// NewLogLevel are nullable, so an unset value can be told apart from a real one.
    /// </summary>
    public class DtoProcessMonitorEditData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoProcessMonitorEditData"/> class.
        /// </summary>
        public DtoProcessMonitorEditData()
        {
            // The setter is private, so this list is the only instance. Callers fill it rather
            // than replace it.
            WorkItemsToUpdate = new List<DtoWorkItemData>();
        }

        /// <summary>
        /// Gets the work items that should be updated.
        /// </summary>
        /// <value>
        /// The work items that should be updated.
        /// </value>
        public IList<DtoWorkItemData> WorkItemsToUpdate { get; private set; }

        /// <summary>
        /// Gets or sets the new priority for all work items in the working items to update collection.
        /// </summary>
        /// <value>
        /// The new priority.
        /// </value>
        public int? NewPriority { get; set; }

        /// <summary>
        /// Gets or sets the new external user.
        /// </summary>
        /// <value>
        /// The new external user.
        /// </value>
        public string NewExternalUser { get; set; }

        /// <summary>
        /// Gets the new external role.
        /// </summary>
        /// <value>
        /// The new external role.
        /// </value>
        public string NewExternalRole { get; set; }

        /// <summary>
        /// Gets the log level for work items.
        /// </summary>
        /// <value>
        /// The log level.
        /// </value>
        public MIVONEX.Common.DTO.MIVONEXSystem.LogLevel? NewLogLevel { get; set; }
    }
}
