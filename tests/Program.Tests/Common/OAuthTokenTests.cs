/*
 * Checks that a token request is form-encoded with every field present, and that a token from the
 * server counts as expired one minute before its ".expires" time.
 */
using System;
using MIVONEX.Common.Utilities.OAuth;
using Newtonsoft.Json;
using Xunit;

namespace Program.Tests.Common
{
    public class OAuthTokenTests
    {
        [Fact]
        public void TokenRequestIsUrlEncodedFormData()
        {
            var request = new AuthenticationTokenRequest { GrantType = "password", Username = "ann b", Password = "p&w=1", ClientId = "rt" };
            // The space becomes "+", while "&" and "=" are percent-encoded. Fields left unset
            // still appear with empty values.
            Assert.Equal("grant_type=password&username=ann+b&password=p%26w%3D1&client_id=rt&client_secret=&machine_name=&token=&win_token=", request.ToQueryString());
        }

        [Fact]
        public void TokenFromServerExpiresOneMinuteEarly()
        {
            var json = "{\"access_token\":\"abc\",\".expires\":\"" + DateTime.UtcNow.AddMinutes(2).ToString("o") + "\"}";
            var token = JsonConvert.DeserializeObject<AuthenticationToken>(json);
            Assert.Equal("abc", token.Id);
            Assert.False(token.IsExpired());
            // 30 seconds ahead falls inside the one-minute margin, so the token counts as expired,
            // while two minutes ahead did not.
            token.ExpiresUtc = DateTime.UtcNow.AddSeconds(30);
            Assert.True(token.IsExpired());
        }
    }
}
