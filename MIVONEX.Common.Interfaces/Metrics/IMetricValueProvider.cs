namespace MIVONEX.Common.Interfaces.Metrics
{
    /// <summary>
    /// Interface exposing the value of a metric object
    /// </summary>
    /// <typeparam name="T">Type of metric</typeparam>
    public interface IMetricValueProvider<out T>
    {
        /// <summary>
        /// Value of the metric
        /// </summary>
        T Value { get;}

        /// <summary>
        /// Get the value of the metric
        /// </summary>
        /// <param name="resetMetric">if set to <c>true</c> [reset].</param>
        /// <returns>Metric value</returns>
        T GetValue(bool resetMetric = false);
    }
}
