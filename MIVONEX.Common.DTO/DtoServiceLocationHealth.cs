namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Pairs one service location with its health and state. Nothing is set on creation, so Service
    /// is null and the Health and State enums hold their zero value until assigned.
    /// </summary>
    public class DtoServiceLocationHealth
    {
        /// <summary>
        /// Gets or sets the uniq service health key.
        /// </summary>
        /// <value>
        /// The uniq service health key.
        /// </value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the service location detail.
        /// </summary>
        /// <value>
        /// The service location detail.
        /// </value>
        public DtoServiceLocation Service { get; set; }

        /// <summary>
        /// Gets or sets the current health status.
        /// </summary>
        /// <value>
        /// The current health status.
        /// </value>
        public DtoServiceHealth Health { get; set; }

        /// <summary>
        /// Gets or sets the service current state.
        /// </summary>
        /// <value>
        /// The service current state.
        /// </value>
        public DtoServiceState State { get; set; }

        /// <summary>
        /// Gets or sets name of the test method.
        /// </summary>
        /// <value>
        /// The name of the test method.
        /// </value>
        public string TestMethod { get; set; }
    }
}
