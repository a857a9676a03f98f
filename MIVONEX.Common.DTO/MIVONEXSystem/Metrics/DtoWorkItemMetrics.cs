using System;
using System.Collections.Generic;

namespace MIVONEX.Common.DTO.MIVONEXSystem.Metrics
{
    /// <summary>
    /// One timestamp applies to every metric in the list. The list starts empty.
    /// </summary>
    public class DtoWorkItemMetricCollection
    {
        public DateTime Timestamp { get; set; }
        public IList<DtoWorkItemMetric> WorkItemMetrics { get; set; } = new List<DtoWorkItemMetric>();

    }
    /// <summary>
    /// A named work item metric value reported by a service.
    /// </summary>
    public class DtoWorkItemMetric
    {
        /// <summary>
        /// Several services can report the same Name, so Service separates them.
        /// </summary>
        public string Service { get; set; }
        public string Name { get; set; }
        public long Value { get; set; }
    }
}
