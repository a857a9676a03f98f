/*
 * Chooses an authentication grant from credentials. ClientId and ClientSecret come from
 * application settings, and a missing key gives an empty string. Both flags are recomputed from
 * the current property values on every read.
 */
using System;
using System.Configuration;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    internal class AuthenticationTypeSwitch
    {
        public AuthenticationTypeSwitch()
        {
            ClientId = ConfigurationManager.AppSettings[ClientIdSettingName] ?? string.Empty;
            ClientSecret = ConfigurationManager.AppSettings[ClientSecretSettingName] ?? string.Empty;
        }

        public const string ClientIdSettingName = "ClientId";
        public const string ClientSecretSettingName = "ClientSecret";

        public string ClientId { get; set; }

        public string ClientSecret { get; set; }

        /// <summary>
        /// True only when both values are non-blank; whitespace alone counts as missing.
        /// </summary>
        public bool UseClientCredentialsGrant
        {
            get
            {
                return !(String.IsNullOrWhiteSpace(ClientId) || String.IsNullOrWhiteSpace(ClientSecret));
            }
        }

        /// <summary>
        /// Depends only on Password: it is true for a null or empty password whatever UserName
        /// holds, and it can be true together with UseClientCredentialsGrant.
        /// </summary>
        public bool UseWindowsGrant => string.IsNullOrEmpty(Password);

        public string UserName { get; set; }

        public string Password { get; set; }

    }
}
