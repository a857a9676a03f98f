using System;

namespace MIVONEX.Common.DTO.MIVONEXSystem.Metrics
{
    /// <summary>
    /// Query for metrics at a point in time with a given rate.
    /// </summary>
	public class DtoMetricQuery
	{
        /// <summary>
        /// When unset, this is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime PointInTime { get; set; }
        public DtoMetricRate Rate { get; set; }
    }
}
