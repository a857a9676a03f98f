namespace MIVONEX.Common.Interfaces.Metrics
{
    /// <summary>
    /// Interface that declares that the metric object can be reset
    /// </summary>
    /// <typeparam name="T">Type of the metric</typeparam>
    public interface IResetableMetric<T>
    {
        /// <summary>
        /// Gets the value and reset the metric
        /// </summary>
        /// <returns>The value before reset</returns>
        T Reset();
    }
}
