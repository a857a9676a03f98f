using System;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.DTO.Designer
{
    /// <summary>
    /// DTO description of Activity Service Configuration Snapshot used on ActivityServiceConfigurationSnapshot table.
    /// </summary>
    public class DtoActivityServerConfigurationSnapshot
    {
        /// <summary>
        /// Gets or sets the ID of snapshot.
        /// </summary>
        /// <value>
        /// The ID of snapshot.
        /// </value>
        public System.Int32 ID { get; set; }

        /// <summary>
        /// Gets or sets the Snapshot of server configuration.
        /// </summary>
        /// <value>
        /// The Snapshot.
        /// </value>
        public System.String Snapshot { get; set; }

        /// <summary>
        /// Gets or sets the created by user for Snapshot.
        /// </summary>
        /// <value>
        /// The created by user for Snapshot.
        /// </value>
        public System.String CreatedByUser { get; set; }

        /// <summary>
        ///Gets or sets the creation time.
        /// </summary>
        /// <value>
        /// The creation time.
        /// </value>
        public System.DateTime CreatedAt { get; set; }
 

    }
}
