using System;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Represents a periodic heartbeat message for a particular work item
    /// </summary>
    public class DtoHeartbeat : DtoBase<DtoHeartbeat>
    {
        /// <summary>
        /// Gets or sets the work item ID.
        /// </summary>
        /// <value>
        /// The work item ID.
        /// </value>
        public int WorkItemID { get; set; }

        /// <summary>
        /// Gets or sets the date and time of the heartbeat.
        /// </summary>
        /// <value>
        /// The reported at.
        /// </value>
        public DateTime ReportedAt { get; set; }

        /// <summary>
        /// Gets or sets the additional text information provided with the heartbeat.
        /// </summary>
        /// <value>
        /// The activity message.
        /// </value>
        public string ActivityMessage { get; set; }
    }
}
