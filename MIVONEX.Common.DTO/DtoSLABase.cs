using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Represents a base for other SLA DTOs: DtoProcessSLA and DtoActivitySLA.
    /// Holds SLA summary numbers.
    /// </summary>
    public class DtoSLABase : DtoBase<DtoSLABase>
    {
        /// <summary>
        /// Gets or sets the OK count.
        /// </summary>
        /// <value>
        /// The OK count.
        /// </value>
        public int OKCount { get; set; }

        /// <summary>
        /// Gets or sets the close to count.
        /// </summary>
        /// <value>
        /// The close to count.
        /// </value>
        public int CloseToCount { get; set; }

        /// <summary>
        /// Gets or sets the overdue count.
        /// </summary>
        /// <value>
        /// The overdue count.
        /// </value>
        public int OverdueCount { get; set; }
    }
}
