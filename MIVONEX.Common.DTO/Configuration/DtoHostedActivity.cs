namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// One activity which is _hosted_ by the worker machine.
    /// </summary>
    public class DtoHostedActivity
    {
        /// <summary>
        /// Activity metadata (available to worker)
        /// </summary>
        public DtoActivityInfo ActivityInfo { get; set; }

        /// <summary>
        /// Versioning range describing which versions of activity can be executed on this particular host. Null means that any version is acceptable
        /// </summary>
        public DtoVersionRange VersionRange { get; set; }
    }
}
