namespace MIVONEX.Common.Interfaces
{
    /// <summary>
    /// Interface to Cache
    /// </summary>
    public interface ICache
    {
        /// <summary>
        /// Gets the name of the cache
        /// </summary>
        string Name { get; }
    }
}
