/*
 * Checks the client's connection and sign-in paths: endpoint discovery with a ping to each
 * service, the static MIVONEXLogin flow run inside the server host, and token renewal after
 * expiry. The last test starts its own short-lived server from a rewritten copy of data.json.
 * Because of that, token expiry can be reached within seconds.
 */
using System;
using System.IO;
using System.Security.Authentication;
using System.Text.RegularExpressions;
using System.Threading;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.RT.API;
using MIVONEX.RT.API.Interfaces;
using Program.Tests.Support;
using Xunit;

namespace Program.Tests.RtApi
{
    [Collection(StandInServerCollection.Name)]
    public class LoginTests
    {
        private readonly StandInServer _server;

        public LoginTests(StandInServer server)
        {
            _server = server;
        }

        [Fact]
        public void DiscoversTheEndpointsAndPingsEveryService()
        {
            // Endpoints are discovered from the server URL rather than configured by hand; .Result
            // blocks until discovery finishes.
            var options = new ClientFactoryOptions(new ServiceDiscovery().GetServiceEndpointsAsync(_server.Url).Result);
            options.UseWindowsLogin(StandInServer.User, StandInServer.Password);
            var factory = new ClientFactory(options);
            // The session reuses the factory's authenticator, reached through the internal
            // interface, so its pings carry the same login.
            var session = new Session(((IClientFactoryInternal)factory).GetAuthenticator());

            Assert.Contains("configuration service", factory.CreateConfigurationService().PingAsync().Result);
            Assert.Contains("process service", factory.CreateProcessService().PingAsync().Result);
            // The reply names both parts on separate lines; '.' does not match a newline, so the
            // pattern needs the explicit \n between them.
            Assert.Matches("event-driven activities.*\n.*event-driven notifications", factory.CreateEventDrivenService().PingAsync().Result);
            Assert.Contains("authentication service", session.PingAuthenticationServiceAsync().Result);
            Assert.Contains("Windows authentication service", session.PingWindowsAuthenticationServiceAsync().Result);
        }

        [Fact]
        public void LogsInAndOutThroughTheDefaultFactory()
        {
            // MIVONEXLogin and MIVONEXConfiguration use static, default-factory state, so they are
            // driven inside RunInHost.
            _server.RunInHost(() =>
            {
                MIVONEXLogin.SetCredential(StandInServer.User, "wrong");
                // A wrong password surfaces as an unauthorized exception at Login, not at
                // SetCredential.
                Assert.Throws<MIVONEXUnauthorizedException>(() => MIVONEXLogin.Login());
                // Logout clears the failed attempt so the credential can be set again.
                MIVONEXLogin.Logout();

                MIVONEXLogin.SetCredential(StandInServer.User, StandInServer.Password);
                Assert.True(MIVONEXLogin.Login());
                // Setting a credential while logged in is refused.
                Assert.Throws<AuthenticationException>(() => MIVONEXLogin.SetCredential(StandInServer.User, StandInServer.Password));
                // A configuration object created without a factory works through the logged-in
                // default.
                Assert.NotEmpty(new MIVONEXConfiguration().LoadAllProcesses());
                MIVONEXLogin.Logout();
            });
        }

        [Fact]
        public void GetsAMissingOrExpiredTokenOnA401AndTheCallGoesThrough()
        {
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // The regex sets the token lifetime to 1 s whatever number and spacing data.json has;
            // the rest of the data is kept.
            File.WriteAllText(Path.Combine(baseDir, "data-short-token.json"), Regex.Replace(File.ReadAllText(Path.Combine(baseDir, "data.json")),
                "\"TokenLifetimeSeconds\":\\s*\\d+", "\"TokenLifetimeSeconds\": 1"));
            // Disposing at the end of the using block stops this second server.
            using (var shortLived = new StandInServer("data-short-token.json"))
            {
                var factory = shortLived.CreateFactory();
                var authenticator = ((IClientFactoryInternal)factory).GetAuthenticator();
                var configuration = factory.CreateConfigurationService();

                Assert.NotEmpty(configuration.LoadAllProcesses());
                var first = authenticator.AuthenticationToken.Id;
                // 1.5 s is longer than the 1 s lifetime, so the next call gets a 401 and the
                // authenticator must fetch a new token, hence the changed Id.
                Thread.Sleep(1500);
                Assert.NotEmpty(configuration.LoadAllProcesses());
                Assert.NotEqual(first, authenticator.AuthenticationToken.Id);

                // an upload after the token expired: the retry carries the renewed token
                Thread.Sleep(1500);
                // A three-byte stream is uploaded to instance 21; a positive WorkItemID shows the
                // upload went through after the renewal.
                var sent = factory.CreateEventDrivenService().SendToActivityAsync(new DtoActivityInstanceInfo { ActivityInstanceID = 21 }, new MemoryStream(new byte[] { 1, 2, 3 })).Result;
                Assert.True(sent.WorkItemID > 0);
            }
        }
    }
}
