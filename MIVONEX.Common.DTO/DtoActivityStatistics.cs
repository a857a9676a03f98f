using  MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Represents activity Statistics summary: SLA group count for process Statistics object.
    /// </summary>
    public class DtoActivityStatistics : DtoStatisticsBase
    {
        /// <summary>
        /// Gets or sets the activity instance id.
        /// </summary>
        /// <value>
        /// The activity instance id.
        /// </value>
        public int ActivityInstanceId { get; set; }

        /// <summary>
        /// Gets or sets the name of the activity instance.
        /// </summary>
        /// <value>
        /// The name of the activity instance.
        /// </value>
        public string ActivityInstanceName { get; set; }
    }
}
