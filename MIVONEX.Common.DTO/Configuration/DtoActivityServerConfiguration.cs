using System;

namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// Configuration for the activity server.
    /// </summary>
    public class DtoActivityServerConfiguration
    {
        /// <summary>
        /// Identifier of this concrete entity
        /// </summary>
        public int ID { get; set; }
        
        /// <summary>
        /// Identifier of owner
        /// </summary>
        public int ActivityServerId { get; set; }

        /// <summary>
        /// Holds the actual configuration.
        /// </summary>
        public DtoActivityServerRunConfiguration Configuration { get; set; }

        /// <summary>
        /// User name of the User who last updated the configuration
        /// </summary>
        public string UpdatedByUser { get; set; }

        /// <summary>
        /// Time of last update
        /// </summary>
        public DateTime UpdatedAt { get; set; }
    }
}
