/*
 * Gets the set of service endpoints from the configuration service without logging in. The string
 * overload only parses its argument and hands it to the Uri overload, which builds the versioned
 * address, sends one GET with a new HttpClient, checks the answer and deserializes its JSON body.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using MIVONEX.Common.Utilities;
using MIVONEX.Common.Utilities.Extensions;
using MIVONEX.OEM;
using MIVONEX.RT.API.Interfaces;
using MIVONEX.RT.API.ServiceHttpClients;
using Newtonsoft.Json;

namespace MIVONEX.RT.API
{
    /// <summary>
    /// Asks the configuration service for the endpoints of all services:
    /// GET {configuration endpoint}api/v2.1/configService/ServiceEndpoints (no login needed), answer <see cref="ServiceEndpoints"/> JSON.
    /// </summary>
    public class ServiceDiscovery : IServiceDiscovery
    {
        public Task<ServiceEndpoints> GetServiceEndpointsAsync(string configServiceEndpoint)
        {
            // The Uri constructor throws on a null or malformed string, so no request is sent in
            // that case.
            return GetServiceEndpointsAsync(new Uri(configServiceEndpoint));
        }

        public async Task<ServiceEndpoints> GetServiceEndpointsAsync(Uri configServiceEndpoint)
        {
            var helper = new ApiVersionHelper(ServiceType.Configuration);
            // ToUriWithAppendix trims slashes so exactly one separates the base address from the
            // versioned path.
            var uri = new ServiceEndpoint(configServiceEndpoint).ToUriWithAppendix(helper.InsertVersionIntoUrlAppendix(helper.ServiceAppendix) + "ServiceEndpoints");

            // A plain HttpClient without the factory's handler, so the request carries no token.
            using (var client = new HttpClient())
            using (var response = await client.GetAsync(uri).ConfigureAwait(false))
            {
                // The answer's status is checked here, before its body is read and deserialized.
                await response.ThrowOwinServiceErrorAsync().ConfigureAwait(false);
                var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return JsonConvert.DeserializeObject<ServiceEndpoints>(json, JsonHelper.GetDefaultJSONSerializerSetting());
            }
        }
    }
}
