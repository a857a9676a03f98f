namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// Custom value used in document import configuration
    /// </summary>
    public class DtoCustomValue
    {
        /// <summary>
        /// Name of the key-value pair
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Value of the key-value pair.
        /// </summary>
        public string Value { get; set; }
    }
}
