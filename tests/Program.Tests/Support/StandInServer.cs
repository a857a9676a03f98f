using System;
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using MIVONEX.RT.API;

namespace Program.Tests.Support
{
    /// <summary>
    /// Starts the stand-in MIVONEX server (stubs/MIVONEX.Server) in its own process on 127.0.0.1 and a free port.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        public const string User = "operator";
        public const string Password = "Op3rator!";

        private readonly Process _process;

        public StandInServer() : this("data.json")
        {
        }

        internal StandInServer(string dataFile)
        {
            // Port 0 lets the OS choose a free port. The listener is stopped right away so the
            // server process can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port + "/";

            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // The server runs under mono from the test output directory, where the executable and
            // the data file are looked up.
            _process = Process.Start(new ProcessStartInfo("mono", "MIVONEX.Server.exe " + Url + " " + dataFile)
            {
                WorkingDirectory = baseDir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // This blocks until the server writes its first line, which is taken as the sign that
            // it listens before discovery runs.
            _process.StandardOutput.ReadLine();

            // .Result blocks the constructor until discovery has finished.
            Endpoints = new ServiceDiscovery().GetServiceEndpointsAsync(Url).Result;
        }

        public string Url { get; }

        public ServiceEndpoints Endpoints { get; }

        /// <summary>
        /// A client factory of its own, logged in as the data file's user.
        /// </summary>
        public ClientFactory CreateFactory()
        {
            var options = new ClientFactoryOptions(Endpoints);
            options.UseWindowsLogin(User, Password);
            return new ClientFactory(options);
        }

        /// <summary>
        /// Runs the action in an AppDomain whose app.config points the service endpoints at this server, as a host
        /// of the RT API configures it; the default client factory of that domain logs in there.
        /// </summary>
        public void RunInHost(CrossAppDomainDelegate action)
        {
            // A unique file name keeps concurrent runs from sharing a config; the file is removed
            // in the finally below.
            var config = Path.Combine(Path.GetTempPath(), "mivonex-host-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, "<configuration><appSettings>"
                + Setting("Authentication", Endpoints.Authentication) + Setting("WindowsAuthentication", Endpoints.WindowsAuthentication)
                + Setting("Configuration", Endpoints.Configuration) + Setting("Process", Endpoints.Process)
                + Setting("Document", Endpoints.Document) + "</appSettings></configuration>");
            var domain = AppDomain.CreateDomain("host", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = config,
            });
            try
            {
                // The action runs inside the new domain, so state it leaves there is lost when the
                // domain is unloaded.
                domain.DoCallBack(action);
            }
            finally
            {
                // The domain is unloaded and the config deleted even when the action throws.
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        private static string Setting(string service, ServiceEndpoint endpoint)
        {
            // The key is the service name followed by ServiceEndpoint, e.g.
            // ProcessServiceEndpoint.
            return "<add key=\"" + service + "ServiceEndpoint\" value=\"" + endpoint.Uri.AbsoluteUri + "\" />";
        }

        public void Dispose()
        {
            // Kill only if the process is still running. The wait is bounded at 5 seconds so
            // Dispose cannot hang.
            if (!_process.HasExited)
            {
                _process.Kill();
            }
            _process.WaitForExit(5000);
            _process.Dispose();
        }
    }
}
