using MIVONEX.Common.DTO.MIVONEXSystem.Metrics;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Metrics
{
    /// <summary>
    /// An interface for interacting with the metric cache
    /// </summary>
    public interface IMetricCache
    {
        /// <summary>
        /// Adds a snapshot to the cache.
        /// </summary>
        /// <param name="snapshot">Snapshot to add to the cache.</param>
        void AddSnapshotToCache(DtoMetricSnapshot snapshot);

        /// <summary>
        /// Clears the cache.
        /// </summary>
        void ClearCache();


        /// <summary>
        /// Removes given snaphots from the cache.
        /// Snapshots to remove.
        /// <remarks>This method removes only <see cref="DtoBaseValueMetricSnapshot"/>s. <see cref="DtoStringValueMetricSnapshot"/> don't get removed
        /// as they're only report type .</remarks> 
        /// </summary>
        void RemoveFromCache(IEnumerable<DtoMetricSnapshot> snapshots);

        /// <summary>
        /// Gets all current snapshots in the cache. Does not remove items.
        /// </summary>
        /// <returns>Snapshots cached.</returns>
        IEnumerable<DtoMetricSnapshot> GetSnapshots();
        
    }
}
