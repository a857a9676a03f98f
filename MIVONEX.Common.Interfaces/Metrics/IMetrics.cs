using MIVONEX.Common.DTO.MIVONEXSystem.Metrics;

namespace MIVONEX.Common.Interfaces.Metrics
{
    /// <summary>
    /// An interface describing interaction with metrics.
    /// NOTE: Counter names are case insensitive.
    /// </summary>
    public interface IMetrics
    {
        /// <summary>
        /// Increments the named counter value by one. Counter is created if needed.
        /// </summary>
        /// <param name="counterName">Name of the counter.</param>
        void CounterIncrement(string counterName);

        /// <summary>
        /// Decrements the named counter value by one. Counter is created if needed.
        /// </summary>
        /// <param name="counterName">Name of the counter.</param>
        void CounterDecrement(string counterName);

        /// <summary>
        /// Increments the named counter value by specified value. Counter is created if needed.
        /// </summary>
        /// <param name="counterName">Name of the counter.</param>
        /// <param name="value">Value to increment by.</param>
        void CounterIncrement(string counterName, long value);

        /// <summary>
        /// Decrements the named counter value by specified value. Counter is created if needed.
        /// </summary>
        /// <param name="counterName">Name of the counter.</param>
        /// <param name="value">Value to decrement by.</param>
        void CounterDecrement(string counterName, long value);

        /// <summary>
        /// Gets the snapshot of current metrics information
        /// </summary>
        /// <returns><see cref="DtoMetricSnapshot"/> providing the snephsot</returns>
        DtoMetricSnapshot GetSnapshot();
    }

}
