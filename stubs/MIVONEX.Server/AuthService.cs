// Stand-in for the MIVONEX platform's REST services (used by the tests and the example), not the product.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace MIVONEX.Server
{
    /// <summary>
    /// Service discovery and the authentication services (token and ping), as the RT API's ServiceDiscovery and
    /// Authenticator call them: GET api/v2.1/configService/ServiceEndpoints, POST api/v2.1/auth/token (form fields of
    /// AuthenticationTokenRequest; grants password and refresh_token), GET api/v2.1/auth/Ping, and the Windows
    /// authentication service under api/windowsauthenticationservice/ (token with grant windows, the account given
    /// by HTTP Basic authentication on the connection; Ping).
    /// </summary>
    internal static class AuthService
    {
        public const string WindowsBase = "api/windowsauthenticationservice/";

        public static void Register(Router r, State s)
        {
            r.Add("GET", "api/v2.1/configService/ServiceEndpoints", c =>
            {
                var own = new Uri(c.Request.Url, r.BasePath);
                return Reply.Json(new
                {
                    Authentication = new { Uri = own },
                    WindowsAuthentication = new { Uri = new Uri(own, WindowsBase) },
                    Configuration = new { Uri = own },
                    Process = new { Uri = own },
                    Document = new { Uri = own }
                });
            }, true);
            r.Ping("api/v2.1/auth/Ping", "authentication service", true);
            r.Ping(WindowsBase + "Ping", "Windows authentication service", true);
            r.Add("POST", "api/v2.1/auth/token", c =>
            {
                var form = Form(c.Text());
                switch (Field(form, "grant_type"))
                {
                    case "password":
                        return Token(s, s.Users.Any(u => u.UserName == Field(form, "username") && u.Password == Field(form, "password")) ? Field(form, "username") : null);
                    case "refresh_token":
                        return Token(s, s.UserOfToken("refresh:" + Field(form, "token")));
                    default:
                        return Refuse("unsupported_grant_type", "The grant type " + Field(form, "grant_type") + " is not supported.");
                }
            }, true);
            r.Add("POST", WindowsBase + "token", c =>
            {
                // The listener's own Basic authentication can hang GetContext on Mono: challenge and read the header here.
                var basic = c.Request.Headers["Authorization"];
                if (basic == null || !basic.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                {
                    var challenge = Reply.Json(new { Message = "Windows credentials are required." });
                    challenge.Status = 401;
                    challenge.Headers["WWW-Authenticate"] = "Basic realm=\"MIVONEX\"";
                    return challenge;
                }
                var account = Encoding.UTF8.GetString(Convert.FromBase64String(basic.Substring(6).Trim())).Split(new[] { ':' }, 2);
                var form = Form(c.Text());
                return Token(s, Field(form, "grant_type") == "windows" && account.Length == 2 && s.Users.Any(u => u.UserName == account[0] && u.Password == account[1])
                    ? account[0] : null);
            }, true);
        }

        private static string Field(Dictionary<string, string> form, string name) => form.TryGetValue(name, out var value) ? value : null;

        /// <summary>The fields of a form-urlencoded body.</summary>
        private static Dictionary<string, string> Form(string body) => body.Split('&').Select(p => p.Split(new[] { '=' }, 2))
            .GroupBy(p => WebUtility.UrlDecode(p[0])).ToDictionary(g => g.Key, g => g.First().Length > 1 ? WebUtility.UrlDecode(g.First()[1]) : string.Empty);

        /// <summary>An OAuth error answer (400 with error and error_description).</summary>
        private static Reply Refuse(string error, string description)
        {
            var refused = Reply.Json(new { error, error_description = description });
            refused.Status = 400;
            return refused;
        }

        /// <summary>The token answer for a user, or the OAuth invalid_grant error when the user is null.</summary>
        private static Reply Token(State s, string user)
        {
            if (user == null)
            {
                return Refuse("invalid_grant", "The user name or password is incorrect.");
            }
            var now = DateTime.UtcNow;
            return Reply.Json(new Newtonsoft.Json.Linq.JObject
            {
                ["access_token"] = s.Issue(user, TimeSpan.FromSeconds(s.TokenLifetimeSeconds), string.Empty),
                ["token_type"] = "bearer",
                ["expires_in"] = s.TokenLifetimeSeconds,
                ["username"] = user,
                [".issued"] = now,
                [".expires"] = now.AddSeconds(s.TokenLifetimeSeconds),
                ["refresh_token"] = s.Issue(user, TimeSpan.FromDays(1), "refresh:")
            });
        }
    }
}
