using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Licensing;
using MIVONEX.Common.DTO.Search;
using MIVONEX.RT.API.Interfaces;
using Newtonsoft.Json;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    /// <summary>
    /// The configuration service client of the RT API, with the calls the obsolete public client lacks.
    /// </summary>
    internal class ConfigurationService : ConfigurationServiceHttpClient
    {
        /// <summary>
        /// This is relative to the versioned configuration base address, so requests go to
        /// {endpoint}api/v2.1/configService/Licenses/.
        /// </summary>
        private const string LICENSES_PREFIX = "Licenses/";

        internal ConfigurationService(HttpMessageHandler httpMessageHandler, IClientFactoryOptionsInternal options, Authenticator authenticator, string versionOverride = null)
            : base(httpMessageHandler, options, authenticator, versionOverride)
        {
        }

        /// <summary>
        /// GET ServiceEndpoints: the endpoints of all services.
        /// </summary>
        public Task<ServiceEndpoints> GetServiceEndpointsAsync()
        {
            // Unlike ServiceDiscovery, this call goes through the authenticated client and its
            // token.
            return ConfigServiceHttpClient.GetAsync<ServiceEndpoints>("ServiceEndpoints");
        }

        /// <summary>
        /// POST Licenses/ with the license token: adds a license.
        /// </summary>
        public Task<DtoLicenseToken> AddLicenseAsync(DtoLicenseToken license)
        {
            // The object is serialized once. The factory then builds a new content object from the
            // same string each time it is invoked.
            var json = JsonConvert.SerializeObject(license);
            return ConfigServiceHttpClient.PostAsync<DtoLicenseToken>(LICENSES_PREFIX, () => new StringContent(json, Encoding.UTF8, ServiceHttpClientBase.APPLICATION_JSON));
        }

        /// <summary>
        /// GET Licenses/activities/{activityLicenseId}: the license entry of an activity license.
        /// </summary>
        public Task<DtoActivityLicenseEntry> GetActivityLicenseAsync(Guid activityLicenseId)
        {
            // The D format is the hyphenated 8-4-4-4-12 form, without braces.
            return ConfigServiceHttpClient.GetAsync<DtoActivityLicenseEntry>($"{LICENSES_PREFIX}activities/{activityLicenseId:D}");
        }

        /// <summary>
        /// GET Licenses/{licenseId}: a license token, -1 for the current license.
        /// </summary>
        public Task<DtoLicenseToken> GetLicenseAsync(int licenseId)
        {
            return ConfigServiceHttpClient.GetAsync<DtoLicenseToken>($"{LICENSES_PREFIX}{licenseId}");
        }

        /// <summary>
        /// GET ActivityInstances/search?{selector query}: the activity instances the selector matches.
        /// </summary>
        public IList<DtoActivityInstanceInfo> SearchActivityInstances(DtoActivitySelector searchCondition)
        {
            // The selector's ToQuery output is appended unchanged after the question mark. This
            // call blocks until the answer arrives.
            return ConfigServiceHttpClient.Get<IList<DtoActivityInstanceInfo>>($"ActivityInstances/search?{searchCondition.ToQuery()}");
        }
    }
}
