using System;
using System.Collections.Generic;
using System.Linq;
using MIVONEX.Common.DTO.Metadata;


namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Serves as a filter for editing locks.
    /// </summary>
    public class DtoWorkItemLockFilter
    {
        /// <summary>
        /// Gets or sets the IDs of the activity types inside the designer process that should be edited.
        /// </summary>
        /// <value>The activity type IDs.</value>
        public IList<int> ActivityTypeIDs { get; set; }
        /// <summary>
        /// Gets or sets the runtime process IDs that should be edited.
        /// </summary>
        /// <value>The runtime process IDs.</value>
        public IList<int> ProcessIDs { get; set; }
        /// <summary>
        /// Gets or sets the process types that should be edited.
        /// </summary>
        /// <value>The process types.</value>
        public IList<Guid> ProcessTypes { get; set; }
        /// <summary>
        /// Gets or sets the excpluded instances from editing.
        /// </summary>
        /// <value>The excluded instance IDs.</value>
        public IList<int> ExcludedInstanceIDs { get; set; }
    }
}
