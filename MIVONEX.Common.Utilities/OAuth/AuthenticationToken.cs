/*
 * Plain data shapes for an OAuth-style token exchange: AuthenticationToken holds a token read back
 * from JSON and can tell whether it is about to lapse, while AuthenticationTokenRequest holds the
 * grant fields and flattens them into form-style text.
 */
using Newtonsoft.Json;
using System;

namespace MIVONEX.Common.Utilities.OAuth
{
    public class AuthenticationToken
    {
        // MIVONEX Specific
        public string ClientId { get; set; }

        // OAuth 2.0 specific
        [JsonProperty("access_token")]
        public string Id { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        // Info of this token
        [JsonProperty("username")]
        public string Username { get; set; }

        public string Password { get; set; }

        public string MachineName { get; set; }

        // Internal state of a decoded token
        [JsonIgnore]
        public string ProtectedTicket { get; set; }

        [JsonProperty(".issued")]
        public DateTime IssuedUtc { get; set; }

        [JsonProperty(".expires")]
        public DateTime ExpiresUtc { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// Counts the token as expired from one minute before ExpiresUtc, so callers renew early;
        /// for example, with ExpiresUtc at 10:00:30 and the clock at 09:59:45, now plus one minute
        /// is 10:00:45, which is later, so this returns true.
        /// </summary>
        public bool IsExpired()
        {
            return ExpiresUtc < DateTime.UtcNow.AddMinutes(1);
        }
    }

    public class AuthenticationTokenRequest
    {
        [JsonProperty("grant_type")]
        public string GrantType { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("client_secret")]
        public string ClientSecret { get; set; }

        [JsonProperty("machine_name")]
        public string MachineName { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("win_token")]
        public string WinToken { get; set; }

        /// <summary>
        /// Each value is URL-encoded, so characters such as &amp; or = in a password cannot split
        /// the text into extra pairs; the eight keys always appear in this fixed order.
        /// </summary>
        public string ToQueryString()
        {
            return string.Format(
                "grant_type={0}&username={1}&password={2}&client_id={3}&client_secret={4}&machine_name={5}&token={6}&win_token={7}",
                System.Net.WebUtility.UrlEncode(GrantType),
                System.Net.WebUtility.UrlEncode(Username),
                System.Net.WebUtility.UrlEncode(Password),
                System.Net.WebUtility.UrlEncode(ClientId),
                System.Net.WebUtility.UrlEncode(ClientSecret),
                System.Net.WebUtility.UrlEncode(MachineName),
                System.Net.WebUtility.UrlEncode(Token),
                System.Net.WebUtility.UrlEncode(WinToken)
            );
        }

        /// <summary>
        /// Only GrantType and MachineName are filled in; the four null arguments render as empty
        /// text, so the username, password, client id and secret keys appear with no value, and the
        /// two filled values are not URL-encoded here.
        /// </summary>
        public string ToGrantString()
        {
            return string.Format(
                "grant_type={0}&username={1}&password={2}&client_id={3}&client_secret={4}&machine_name={5}",
                GrantType,
                null,
                null,
                null,
                null,
                MachineName
            );
        }
    }
}
