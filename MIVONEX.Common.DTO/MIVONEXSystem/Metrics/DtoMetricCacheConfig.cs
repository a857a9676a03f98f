namespace MIVONEX.Common.DTO.MIVONEXSystem.Metrics
{
    /// <summary>
    /// Snapshot interval and expiration settings of the metrics cache.
    /// </summary>
	public class DtoMetricCacheConfig
	{
        /// <summary>
        /// SnapshotIterval allows fractions, while CacheExpiration holds whole numbers only.
        /// </summary>
        public double SnapshotIterval { get; set; }
        public int CacheExpiration { get; set; }
    }
}
