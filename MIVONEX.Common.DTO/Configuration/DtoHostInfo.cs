namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// Encapsulates host information
    /// </summary>
    public class DtoHostInfo
    {
        /// <summary>
        /// The number of cores available to the operating system.
        /// </summary>
        public int AvailableCores { get; set; }

        /// <summary>
        /// The amount of physical memory (in megabytes) as observed by Widows
        /// </summary>
        public long MemoryInMegabyte { get; set; }

        /// <summary>
        /// Physical name of the host
        /// </summary>
        public string PhysicalName { get; set; }

        /// <summary>
        /// IPV4 Address of the host
        /// </summary>
        public string Ipv4Address { get; set; }

        /// <summary>
        /// Returns the IANA Time Zone for the current host
        /// </summary>
        public string IanaTimeZone { get; set; }
    }
}
