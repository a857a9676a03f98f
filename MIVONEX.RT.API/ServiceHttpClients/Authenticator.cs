using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MIVONEX.Common.Utilities;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.Common.Utilities.Extensions;
using MIVONEX.Common.Utilities.OAuth;
using MIVONEX.OEM;
using Newtonsoft.Json;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    /// <summary>
    /// Holds the credentials and the OAuth token that all service clients of one <see cref="ClientFactory"/> share.
    /// </summary>
    /// <remarks>
    /// On the wire:
    /// - Token: POST {Authentication endpoint}api/v2.1/auth/token, body application/x-www-form-urlencoded as
    ///   AuthenticationTokenRequest.ToQueryString() builds it, with grant_type "password" (username, password),
    ///   "client_credentials" (appSettings ClientId/ClientSecret, see AuthenticationTypeSwitch) or "refresh_token"
    ///   (token = the refresh token). A Windows login POSTs the same form with grant_type "windows" to
    ///   {WindowsAuthentication endpoint}token, the Windows credentials (given user/password or the current user's)
    ///   on the connection. Answer: AuthenticationToken JSON; a 400 {error, error_description} or a 401 fails the login
    ///   with MIVONEXUnauthorizedException.
    /// - Pings: GET {Authentication endpoint}api/v2.1/auth/Ping and GET {WindowsAuthentication endpoint}Ping, text answer.
    /// </remarks>
    internal class Authenticator
    {
        private const string FormContentType = "application/x-www-form-urlencoded";

        private readonly HttpMessageHandler _handler;
        private readonly ServiceEndpoints _endpoints;
        private readonly AuthenticationTypeSwitch _authenticationType = new AuthenticationTypeSwitch();
        /// <summary>
        /// This flag and _windowsCredential are always set together. A Windows login with a null
        /// credential means the current user's account.
        /// </summary>
        private bool _windowsLogin;
        private NetworkCredential _windowsCredential;

        /// <summary>
        /// Initializes a new instance of the <see cref="Authenticator"/> class.
        /// </summary>
        /// <param name="handler">The handler of the service clients, used for the authentication service too.</param>
        /// <param name="endpoints">The endpoints holding the authentication services.</param>
        internal Authenticator(HttpMessageHandler handler, ServiceEndpoints endpoints)
        {
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));
            _endpoints = endpoints ?? throw new ArgumentNullException(nameof(endpoints));
        }

        /// <summary>
        /// The current token (its Id is sent as the Bearer value), null before the login and after the logout.
        /// </summary>
        public AuthenticationToken AuthenticationToken { get; set; }

        /// <summary>
        /// True once a login was attempted with the credentials set.
        /// </summary>
        public bool FirstLoginStarted { get; private set; }

        /// <summary>
        /// Logs in with user name and password.
        /// </summary>
        public void SetUserPasswordAuth(string userName, string password)
        {
            // The Windows fields are cleared so the next Authenticate uses the password grant,
            // unless the appSettings switch forces client credentials or Windows.
            _authenticationType.UserName = userName;
            _authenticationType.Password = password;
            _windowsLogin = false;
            _windowsCredential = null;
        }

        /// <summary>
        /// Logs in as the current Windows user.
        /// </summary>
        public void SetWindowsAuthMethod()
        {
            SetWindowsLogin(null);
        }

        /// <summary>
        /// Logs in at the Windows authentication service with the given Windows account, or the current user's if null.
        /// </summary>
        internal void SetWindowsLogin(NetworkCredential credential)
        {
            // With a null credential the user name and password become null, and the request sends
            // no user name.
            _authenticationType.UserName = credential?.UserName;
            _authenticationType.Password = credential?.Password;
            _windowsLogin = true;
            _windowsCredential = credential;
        }

        /// <summary>
        /// Gets a new token for the credentials set.
        /// </summary>
        /// <returns>true when a token was received.</returns>
        /// <exception cref="MIVONEXUnauthorizedException">The service refused the credentials.</exception>
        public bool Authenticate()
        {
            // This is set before the request, so it stays true even when the login throws.
            FirstLoginStarted = true;

            var request = CreateRequest();
            // Precedence: the client-credentials switch wins over a Windows login, which wins over
            // user and password.
            if (_authenticationType.UseClientCredentialsGrant)
            {
                request.GrantType = "client_credentials";
                AuthenticationToken = RequestToken(_handler, GetAuthenticationUri("token"), request);
            }
            else if (_windowsLogin || _authenticationType.UseWindowsGrant)
            {
                request.GrantType = "windows";
                request.Username = _authenticationType.UserName;
                // The Windows credentials must go on the connection, so this needs its own handler
                // rather than the shared one. Default credentials are used only when no explicit
                // account was given. The handler is disposed after this one request.
                using (var windowsHandler = new HttpClientHandler { UseDefaultCredentials = _windowsCredential == null, Credentials = _windowsCredential })
                {
                    // The Windows service's token URL has no version appendix:
                    // {WindowsAuthentication endpoint}token.
                    AuthenticationToken = RequestToken(windowsHandler, _endpoints.WindowsAuthentication.ToUriWithAppendix("token"), request);
                }
            }
            else
            {
                request.GrantType = "password";
                request.Username = _authenticationType.UserName;
                request.Password = _authenticationType.Password;
                AuthenticationToken = RequestToken(_handler, GetAuthenticationUri("token"), request);
            }

            // A body of JSON null deserializes to null, and the method then returns false without
            // throwing.
            return AuthenticationToken != null;
        }

        /// <summary>
        /// Renews the token with its refresh token; logs in again if there is none or it is refused.
        /// </summary>
        public void RefreshAuthentication()
        {
            var refreshToken = AuthenticationToken?.RefreshToken;
            if (!string.IsNullOrEmpty(refreshToken))
            {
                var request = CreateRequest();
                request.GrantType = "refresh_token";
                request.Token = refreshToken;
                // Only a refusal falls back to a new login. Network and other service errors
                // propagate.
                try
                {
                    AuthenticationToken = RequestToken(_handler, GetAuthenticationUri("token"), request);
                    return;
                }
                catch (MIVONEXUnauthorizedException)
                {
                    // the refresh token has expired: log in again below
                }
            }

            // This logs in with the credentials currently set. Its MIVONEXUnauthorizedException
            // reaches the caller.
            Authenticate();
        }

        /// <summary>
        /// Pings the authentication service.
        /// </summary>
        public Task<string> PingAsync()
        {
            return PingAsync(GetAuthenticationUri("Ping"));
        }

        /// <summary>
        /// Pings the Windows authentication service.
        /// </summary>
        public Task<string> PingWindowsAuthServiceAsync()
        {
            return PingAsync(_endpoints.WindowsAuthentication.ToUriWithAppendix("Ping"));
        }

        private AuthenticationTokenRequest CreateRequest()
        {
            // Client id, secret and machine name go with every grant, including refresh and
            // Windows.
            return new AuthenticationTokenRequest
            {
                ClientId = _authenticationType.ClientId,
                ClientSecret = _authenticationType.ClientSecret,
                MachineName = Environment.MachineName
            };
        }

        private Uri GetAuthenticationUri(string path)
        {
            var helper = new ApiVersionHelper(ServiceType.Authentication);
            return _endpoints.Authentication.ToUriWithAppendix(helper.InsertVersionIntoUrlAppendix(helper.ServiceAppendix) + path);
        }

        private async Task<string> PingAsync(Uri uri)
        {
            // The false argument leaves the shared handler undisposed, so the service clients keep
            // using it after this client is gone.
            using (var client = new HttpClient(_handler, false))
            using (var response = await client.GetAsync(uri).ConfigureAwait(false))
            {
                await response.ThrowOwinServiceErrorAsync().ConfigureAwait(false);
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        private static AuthenticationToken RequestToken(HttpMessageHandler handler, Uri tokenUri, AuthenticationTokenRequest request)
        {
            using (var client = new HttpClient(handler, false))
            using (var content = new StringContent(request.ToQueryString(), Encoding.UTF8, FormContentType))
            using (var response = client.PostAsync(tokenUri, content).GetResultSynchronous())
            {
                if (!response.IsSuccessStatusCode)
                {
                    var error = OwinServiceExceptionHelper.HandleOwinServiceError(response);
                    // A 401 whose body maps to another exception type is wrapped, keeping the
                    // original as inner exception. RefreshAuthentication's catch and callers of
                    // Authenticate can then rely on MIVONEXUnauthorizedException.
                    if (response.StatusCode == HttpStatusCode.Unauthorized && !(error is MIVONEXUnauthorizedException))
                    {
                        error = new MIVONEXUnauthorizedException("The authentication service refused the credentials.", error);
                    }
                    throw error;
                }

                var json = response.Content.ReadAsStringAsync().GetResultSynchronous();
                return JsonConvert.DeserializeObject<AuthenticationToken>(json, JsonHelper.GetDefaultJSONSerializerSetting());
            }
        }
    }
}
