namespace MIVONEX.Common.Interfaces.Metrics
{
    /// <summary>
    /// A Counter is a monotonically increasing count, that can optionally be reset to zero.
    /// </summary>
    public interface ICounter : IResetableMetric<long>
    {
        /// <summary>
        /// Decrement the current count by one.
        /// </summary>
        void Decrement();

        /// <summary>
        /// Decrement the current count by <paramref name="amount"/> provided.
        /// </summary>
        /// <param name="amount">The amount to decrement the current count by.</param>
        void Decrement(long amount);

        /// <summary>
        /// Increment the current count by one.
        /// </summary>
        void Increment();

        /// <summary>
        /// Increment the current count by <paramref name="amount"/> provided.
        /// </summary>
        /// <param name="amount">The amount to increment the current count by.</param>
        void Increment(long amount);

    }
}
