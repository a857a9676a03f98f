namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Where one service runs. There is no constructor, so Server and the strings start null and
    /// ServiceType holds its enum's zero value.
    /// </summary>
    public class DtoServiceLocation
    {
        /// <summary>
        /// Service location unique key.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The server on which the service is running.
        /// </summary>
        public DtoServer Server { get; set; }

        /// <summary>
        /// Service name.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Service type, WPF or Service.
        /// </summary>
        public DtoServiceLocationType ServiceType { get; set; }

        /// <summary>
        /// Service locator, in the form of URL or process name.
        /// </summary>
        public string ServiceLocation { get; set; }
    }
}
