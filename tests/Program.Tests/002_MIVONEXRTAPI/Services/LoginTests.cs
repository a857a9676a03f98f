using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.RT.API;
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
        public void LogsInAndOutThroughTheDefaultFactory()
        {
            _server.RunInHost(() =>
            {
                MIVONEXLogin.SetCredential(StandInServer.User, StandInServer.Password);
                Assert.True(MIVONEXLogin.Login());
                Assert.NotEmpty(new MIVONEXConfiguration().LoadAllProcesses());
                MIVONEXLogin.Logout();
            });
        }
    }
}
