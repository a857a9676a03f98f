using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO.MIVONEXSystem.Metrics;

namespace MIVONEX.Common.Interfaces.MIVONEXSystem
{
    /// <summary>
    /// Loaded metrics come back grouped per work item collection. Cleanup takes a DateTime cut-off,
    /// unlike the int used by the event log cleanup.
    /// </summary>
    public interface ISTGMetricsStorage
    {
        /// <summary>
        /// Retrieves store metrics data.
        /// </summary>
        /// <param name="metricQuery">Specifies which data you would like to retrieve.</param>
        /// <returns>Collection of metric collections.</returns>
        IEnumerable<DtoWorkItemMetricCollection> LoadMetrics(DtoMetricQuery metricQuery);

        /// <summary>
        /// Retrieves totals of counted metrics data.
        /// </summary>
        /// <param name="metricQuery">Specifies which data you would like to retrieve.</param>
        /// <returns>Collection of metric collections grouped by totals.</returns>
        /// <remarks>The <see cref="DtoMetricQuery.Map"/> property defines how the totals will be grouped.</remarks>
        IEnumerable<DtoWorkItemMetricCollection> LoadMetricsTotals(DtoMetricQuery metricQuery);

        /// <summary>
        /// Store metrics in to the database.
        /// </summary>
        /// <param name="metricsSnapshots">Metrics to store.</param>
        void AddMetricsSnapshots(IEnumerable<DtoMetricSnapshot> metricsSnapshots);

        /// <summary>
        /// Removes old counter data.
        /// </summary>
        /// <param name="olderThan">Remove all data prior ot this date.</param>
        /// <returns>Number of removed data points.</returns>
        int CleanUpMetrics(DateTime olderThan);
    }
}
