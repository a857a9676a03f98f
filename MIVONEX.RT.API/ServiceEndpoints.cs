using System;
using MIVONEX.Common.Utilities.Services;
using MIVONEX.OEM;
using MIVONEX.RT.API.Interfaces;

namespace MIVONEX.RT.API
{
    /// <summary>
    /// The base addresses of the platform's services, as <see cref="ServiceDiscovery"/> gets them
    /// (JSON: {"Authentication":{"Uri":"http://host:8099/"}, "WindowsAuthentication":..., "Configuration":..., "Process":..., "Document":...}).
    /// </summary>
    public class ServiceEndpoints
    {
        public ServiceEndpoint Authentication { get; set; }

        public ServiceEndpoint WindowsAuthentication { get; set; }

        public ServiceEndpoint Configuration { get; set; }

        public ServiceEndpoint Process { get; set; }

        public ServiceEndpoint Document { get; set; }

        /// <summary>
        /// Reads the endpoints from the application configuration (see MIVONEXServiceInfo.GetServiceAddress).
        /// </summary>
        internal static ServiceEndpoints FromConfiguration()
        {
            // Every service must have an address configured; a null or relative address makes new
            // Uri throw, and no partial result is returned.
            return new ServiceEndpoints
            {
                Authentication = FromConfiguration(ServiceType.Authentication),
                WindowsAuthentication = FromConfiguration(ServiceType.WindowsAuthentication),
                Configuration = FromConfiguration(ServiceType.Configuration),
                Process = FromConfiguration(ServiceType.Process),
                Document = FromConfiguration(ServiceType.Document)
            };
        }

        private static ServiceEndpoint FromConfiguration(ServiceType serviceType)
        {
            return new ServiceEndpoint(new Uri(MIVONEXServiceHelper.ServiceInfos[serviceType].GetServiceAddress()));
        }
    }

    /// <summary>
    /// The base address of one service.
    /// </summary>
    public class ServiceEndpoint : IServiceEndpoint
    {
        public ServiceEndpoint(Uri uri)
        {
            // Null is rejected here so ToUriWithAppendix and other callers can always rely on Uri.
            Uri = uri ?? throw new ArgumentNullException(nameof(uri));
        }

        public Uri Uri { get; }

        public Uri ToUriWithAppendix(string appendix)
        {
            return new Uri(Uri.AbsoluteUri.TrimEnd('/') + "/" + appendix.TrimStart('/'));
        }
    }
}
