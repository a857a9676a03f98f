using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Represents a base for other Statistics DTOs: DtoProcessStatistics and DtoActivityStatistics.
    /// Holds Statistics summary numbers.
    /// </summary>
    public class DtoStatisticsBase : DtoBase<DtoStatisticsBase>
    {
        /// <summary>
        /// Gets or sets the ready count.
        /// </summary>
        /// <value>
        /// The number of 'ready' work items.
        /// </value>
        public int ReadyCount { get; set; }

        /// <summary>
        /// Gets or sets the in progress count.
        /// </summary>
        /// <value>
        /// The 'in progress' count.
        /// </value>
        public int InProgressCount { get; set; }

        /// <summary>
        /// Gets or sets the error count.
        /// </summary>
        /// <value>
        /// The 'with error' work item count.
        /// </value>
        public int ErrCount { get; set; }

        /// <summary>
        /// Gets or sets the done count.
        /// </summary>
        /// <value>
        /// The 'done' work item count.
        /// </value>
        public int DoneCount { get; set; }

        /// <summary>
        /// Gets or sets the reserved count.
        /// </summary>
        /// <value>
        /// The 'reserved' work item count.
        /// </value>
        public int ReservedCount { get; set; }
    }
}
