using MIVONEX.Common.DTO.MIVONEXSystem.Metrics;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVONEX.Common.Interfaces.Metrics
{
    /// <summary>
    /// An interface that describes a reporter implementation, that reports collected metric to
    /// particular service implementation.
    /// </summary>
    public interface IMetricReporter
    {
        /// <summary>
        /// Reports a collection of data points to the implemented metric service.
        /// </summary>
        /// <param name="metricSnapshots">A <see cref="IEnumerable{T}"/> of <see cref="DtoMetricSnapshot"/>s to report.</param>
        /// <returns><c>true</c> if the report was successfull; <c>false</c> otherwise.</returns>
        Task<bool> ReportMetricsAsync(IEnumerable<DtoMetricSnapshot> metricSnapshots);
    }
}
