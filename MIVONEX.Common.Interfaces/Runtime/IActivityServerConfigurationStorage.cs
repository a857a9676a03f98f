using MIVONEX.Common.DTO.Configuration;
using System;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Runtime
{
    /// <summary>
    /// Interface for custom activity server configuration persistance into database
    /// </summary>
    public interface IActivityServerConfigurationStorage
    {
        /// <summary>
        /// Inserts activity server configuration.
        /// </summary>
        /// <param name="configuration">Activity Server configuration to create.</param>
        /// <returns>Newly created configuration.</returns>
        DtoActivityServerConfiguration InsertConfiguration(DtoActivityServerConfiguration configuration);

        /// <summary>
        /// Gets activity server configuration by id.
        /// </summary>
        /// <param name="id">Configuration unique identifier.</param>
        /// <returns>Activity Server configuration.</returns>
        DtoActivityServerConfiguration GetConfiguration(Int32 id);

        /// <summary>
        /// Gets activity server configuration by server id.
        /// </summary>
        /// <param name="id">Server unique identifier.</param>
        /// <returns>Activity Server configuration.</returns>
        DtoActivityServerConfiguration GetConfigurationByServerId(Int32 id);

        /// <summary>
        /// Get activity server configurations.
        /// </summary>
        /// <returns>List of activity server configurations.</returns>
        IList<DtoActivityServerConfiguration> GetConfigurations();

        /// <summary>
        /// Update activity server configuration.
        /// </summary>
        /// <param name="configuration">Activity Server configuration.</param>
        /// <returns>Updated activity Server configuration.</returns>
        DtoActivityServerConfiguration UpdateConfiguration(DtoActivityServerConfiguration configuration);

        /// <summary>
        /// Delete activity server configuration.
        /// </summary>
        /// <param name="id">Activity Server configuration unique identifier.</param>
        void DeleteConfiguration(Int32 id);
    }
}
