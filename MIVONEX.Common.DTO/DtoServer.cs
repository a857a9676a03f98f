namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Runtime server
    /// </summary>
    public class DtoServer
    {
        /// <summary>
        /// Server uniq identifier.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Server name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Server domain.
        /// </summary>
        public string Domain { get; set; }
    }
}
