using System;
using System.Collections.Generic;

namespace MIVONEX.Common.DTO.MIVONEXSystem.Metrics
{
    /// <summary>
    /// Counter values captured for a context at a point in time.
    /// </summary>
	public class DtoMetricSnapshot
	{
        public DateTime Timestamp { get; set; }
        public string Context { get; set; }
        /// <summary>
        /// Starts as an empty list, so it is never null unless reassigned.
        /// </summary>
        public IList<DtoCounterValue> CounterValues { get; set; } = new List<DtoCounterValue>();
    }
}
