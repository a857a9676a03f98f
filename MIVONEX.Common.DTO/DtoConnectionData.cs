namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Plain holder with no validation. Either property may be null or empty when read.
    /// </summary>
    public class DtoConnectionData
    {
        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        /// <value>
        /// The connection string.
        /// </value>
        public string ConnectionString
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the provider.
        /// </summary>
        /// <value>
        /// The provider.
        /// </value>
        public string Provider
        {
            get; set;
        }
    }
}
