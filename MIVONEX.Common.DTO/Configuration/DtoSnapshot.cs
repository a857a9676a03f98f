namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// Snapshot data object
    /// </summary>
    public class DtoSnapshot
    {
        /// <summary>
        /// Primary key for the current item
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// A name used to present the item to the users.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A full description of the item.
        /// </summary>
        public string Description { get; set; }
    }
}
