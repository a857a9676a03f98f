using System;
using System.Threading.Tasks;

namespace MIVONEX.RT.API.Interfaces {
    /// <summary>
    /// A service discovery service to grab the service endpoints of particular TGMonitor service implementations.
    /// </summary>
    public interface IServiceDiscovery {
        /// <summary>
        /// Gets the service endpoints to the TGMonitor service implementations based on the provided configuration endpoint. This 
        /// involves obtaining the configuration from the service in the building this activity works in and / or alternatively loading the 
        /// configuration from local cache.
        /// </summary>
        /// <param name="configServiceEndpoint">The configuration endpoint which is the base URL of the TGMonitor service, f.ex http://localhost:8089/json/tgMS</param>
        /// <returns>ServiceEndpoints as <see cref="ServiceEndpoints"/> to create services with the base URLs.</returns>
        /// <example ref="Examples/IServiceDiscovery/GetServiceEndpointsStringAsync.cs" />
        Task<ServiceEndpoints> GetServiceEndpointsAsync(string configServiceEndpoint);

        /// <summary>
        /// Gets the service endpoints to the TGMonitor service implementations based on the provided configuration endpoint. This 
        /// involves obtaining the configuration from the service in the building this activity works in and / or alternatively loading the 
        /// configuration from local cache.
        /// </summary>
        /// <param name="configServiceEndpoint">The configuration endpoint which is the base URL of the TGMonitor service, f.ex http://localhost:8089/json/tgMS</param>
        /// <returns>ServiceEndpoints as <see cref="ServiceEndpoints"/> to create services with the base URLs.</returns>
        /// <example ref="Examples/IServiceDiscovery/GetServiceEndpointsAsync.cs" />
        Task<ServiceEndpoints> GetServiceEndpointsAsync(Uri configServiceEndpoint);
    }
}
