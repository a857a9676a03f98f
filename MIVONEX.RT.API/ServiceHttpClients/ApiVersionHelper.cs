/*
 * Builds versioned service URLs. A constructor looks up the service's info in
 * MIVONEXServiceHelper.ServiceInfos and fixes the version: "2.1", or a non-empty override.
 * InsertVersionIntoUrlAppendix places "v" plus that version after the first path segment.
 */
using System;
using System.Linq;
using System.Text;
using MIVONEX.Common.Utilities.Services;
using MIVONEX.OEM;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    internal class ApiVersionHelper
    {
        private const string CurrentVersion = "2.1";

        private readonly MIVONEXServiceInfo _serviceInfo;
        private readonly string _version;

        public ApiVersionHelper(ServiceType serviceType)
        {
            _serviceInfo = MIVONEXServiceHelper.ServiceInfos[serviceType];
            _version = CurrentVersion;
        }

        public ApiVersionHelper(ServiceType serviceType, string versionOverride)
        {
            _serviceInfo = MIVONEXServiceHelper.ServiceInfos[serviceType];
            _version = string.IsNullOrEmpty(versionOverride) ? CurrentVersion : versionOverride;
        }

        public string ServiceAddress => _serviceInfo.GetServiceAddress();

        public string ServiceAppendix => _serviceInfo.ApiAppendix;

        /// <summary>
        /// Empty segments are dropped and each segment gets a trailing slash, so "/api/jobs"
        /// becomes "api/v2.1/jobs/". An appendix with no non-empty segment makes splitAppendix[0]
        /// throw IndexOutOfRangeException.
        /// </summary>
        public string InsertVersionIntoUrlAppendix(string apiAppendix)
        {
            var splitAppendix = apiAppendix.Split(new[] {"/"}, StringSplitOptions.RemoveEmptyEntries);
            var result = new StringBuilder($"{splitAppendix[0]}/v{_version}/");

            foreach (var value in splitAppendix.Skip(1))
            {
                result.Append(value + "/");
            }

            return result.ToString();
        }
    }
}
