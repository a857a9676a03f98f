/*
 * Builds HTTP endpoints, host names and port numbers for a named service from application
 * settings, using keys made of the service name followed by "ServiceAddress" or "ServicePort". The
 * overloads differ only in where the settings come from: the running process configuration, a
 * KeyValueConfigurationCollection, a NameValueCollection, or an opened Configuration object. Each
 * endpoint builder calls the matching port lookup, so a missing or unparsable port falls back to
 * the caller's default. A missing address becomes the "+" wildcard host in the endpoint builders
 * and "localhost" in the host name and address lookups.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;

namespace MIVONEX.Common.Utilities.Services
{
    [Obsolete("Obsoleted, use MIVONEXServiceInfo.GetServiceAddress method")]
    public static class ConfigurationHelper
    {
        /// <summary>
        /// Reads the running process's app settings and hands them to the NameValueCollection
        /// overload.
        /// </summary>
        public static string GetServiceEndPoint(string serviceName, int defaultPort)
        {
            return GetServiceEndPoint(ConfigurationManager.AppSettings, serviceName, defaultPort);
        }

        public static string GetServiceEndPoint(KeyValueConfigurationCollection appSettings, string serviceName, int defaultPort)
        {
            if (appSettings == null)
            {
                throw new ArgumentNullException("appSettings");
            }

            var serviceAddressKey = string.Format("{0}ServiceAddress", serviceName);

            var serviceAddress = appSettings.AllKeys.Contains(serviceAddressKey) ? appSettings[serviceAddressKey].Value : "+";
            if (!string.IsNullOrWhiteSpace(serviceAddress) && serviceAddress.ToLower().StartsWith("http://"))
            {
                return string.Format("{0}:{1}/", string.IsNullOrWhiteSpace(serviceAddress) ? "+" : serviceAddress, GetServicePort(appSettings, serviceName, defaultPort));
            }
            return string.Format("http://{0}:{1}/", string.IsNullOrWhiteSpace(serviceAddress) ? "+" : serviceAddress, GetServicePort(appSettings, serviceName, defaultPort));
        }

        public static int GetServicePort(KeyValueConfigurationCollection appSettings, string serviceName, int defaultPort)
        {
            if (appSettings == null)
            {
                throw new ArgumentNullException("appSettings");
            }

            var servicePortKey = string.Format("{0}ServicePort", serviceName);

            var servicePort = defaultPort;
            if (appSettings.AllKeys.Contains(servicePortKey))
            {
                // int.TryParse sets the out value to 0 when parsing fails, so the default has to
                // be restored here. Without this step an entry such as "abc" would give port 0
                // instead of defaultPort.
                if (!int.TryParse(appSettings[servicePortKey].Value, out servicePort))
                {
                    servicePort = defaultPort;
                }
            }

            return servicePort;
        }

        /// <summary>
        /// Follows the same address and port rules as the KeyValueConfigurationCollection overload,
        /// but reads the values as plain strings from a NameValueCollection.
        /// </summary>
        public static string GetServiceEndPoint(NameValueCollection appSettings, string serviceName, int defaultPort)
        {
            if (appSettings == null)
            {
                throw new ArgumentNullException("appSettings");
            }

            var serviceAddressKey = string.Format("{0}ServiceAddress", serviceName);

            var serviceAddress = appSettings.AllKeys.Contains(serviceAddressKey) ? appSettings[serviceAddressKey] : "+";
            if (!string.IsNullOrWhiteSpace(serviceAddress) && serviceAddress.ToLower().StartsWith("http://"))
            {
                return string.Format("{0}:{1}/", string.IsNullOrWhiteSpace(serviceAddress) ? "+" : serviceAddress, GetServicePort(appSettings, serviceName, defaultPort));
            }
            return string.Format("http://{0}:{1}/", string.IsNullOrWhiteSpace(serviceAddress) ? "+" : serviceAddress, GetServicePort(appSettings, serviceName, defaultPort));
        }

        public static string GetServiceHostname(string serviceName)
        {
            return GetServiceHostname(ConfigurationManager.AppSettings, serviceName);
        }

        public static string GetServiceHostname(NameValueCollection appSettings, string serviceName)
        {
            if (appSettings == null)
            {
                throw new ArgumentNullException("appSettings");
            }

            var serviceAddressKey = string.Format("{0}ServiceAddress", serviceName);

            var serviceAddress = appSettings.AllKeys.Contains(serviceAddressKey) ? appSettings[serviceAddressKey] : "localhost";

            return serviceAddress.ToLower().Replace("http://", "").Replace("/", "");
        }

        public static int GetServicePort(NameValueCollection appSettings, string serviceName, int defaultPort)
        {
            if (appSettings == null)
            {
                throw new ArgumentNullException("appSettings");
            }

            var servicePortKey = string.Format("{0}ServicePort", serviceName);

            var servicePort = defaultPort;
            if (appSettings.AllKeys.Contains(servicePortKey))
            {
                if (!int.TryParse(appSettings[servicePortKey], out servicePort))
                {
                    servicePort = defaultPort;
                }
            }

            return servicePort;
        }

        /// <summary>
        /// Returns the configured value unchanged, with no scheme, port or trailing slash added,
        /// and returns "localhost" when the key is absent.
        /// </summary>
        public static string GetServiceAddress(System.Configuration.Configuration config, string serviceName)
        {
            if (config == null)
            {
                throw new System.ArgumentNullException("config");
            }

            var appSettings = config.AppSettings.Settings;
            var serviceAddressKey = $"{serviceName}ServiceAddress";
            if (!appSettings.AllKeys.Contains(serviceAddressKey))
            {
                return "localhost";
            }

            return appSettings[serviceAddressKey].Value;
        }

        /// <summary>
        /// Looks up the port in an opened Configuration object and falls back to defaultPort, as
        /// the other overloads do.
        /// </summary>
        public static int GetServicePort(System.Configuration.Configuration config, string serviceName, int defaultPort)
        {
            if (config == null)
            {
                throw new System.ArgumentNullException("config");
            }
            var appSettings = config.AppSettings.Settings;
            var servicePortKey = $"{serviceName}ServicePort";

            var servicePort = defaultPort;
            if (appSettings.AllKeys.Contains(servicePortKey))
            {
                if (!int.TryParse(appSettings[servicePortKey].Value, out servicePort))
                {
                    servicePort = defaultPort;
                }
            }

            return servicePort;
        }
    }
}
