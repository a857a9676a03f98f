using System;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Contains information about a work items SLA.
    /// </summary>
    public class DtoWorkItemSLA
    {
        /// <summary>
        /// Gets or sets the creation time of the work item.
        /// </summary>
        /// <value>
        /// The creation time.
        /// </value>
        [Obsolete("Do not use CreationDate as it is not used in SLA calculation and will be removed in version 1.6+. Use ExpirationDateTime instead.")]
        public DateTime CreationTime { get; set; }

        /// <summary>
        /// Gets or sets the expiration time for the work item.
        /// </summary>
        /// <value>
        /// The expiration time for the work item.
        /// </value>
        /// <remarks>If the expiration time of the work item, as well as its parent work items are null, the item will never expire (SLA time = -1). If parent items has expiration time, the first active expiration datetime from a parent item will overwrite a nonexisting one or update the local one if closer to expiration.</remarks>
        public DateTime? ExpirationDateTime { get; set; }

        /// <summary>
        /// Gets or sets the SLA time for the work item.
        /// </summary>
        /// <value>
        /// The SLA time for the work item.
        /// </value>
        public int SLATime { get; set; }

        /// <summary>
        /// Gets or sets the warning period.
        /// </summary>
        /// <value>
        /// The warning period.
        /// </value>
        public int WarnPeriod { get; set; }
    }
}
