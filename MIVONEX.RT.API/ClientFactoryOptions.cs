using System;
using System.Net;
using MIVONEX.RT.API.Interfaces;

namespace MIVONEX.RT.API
{
    /// <summary>
    /// The endpoints and the login of the clients a <see cref="ClientFactory"/> creates.
    /// </summary>
    public class ClientFactoryOptions : IClientFactoryOptionsInternal
    {
        public ClientFactoryOptions(ServiceEndpoints endpoints)
        {
            Endpoints = endpoints ?? throw new ArgumentNullException(nameof(endpoints));
        }

        internal ServiceEndpoints Endpoints { get; }

        /// <summary>
        /// Stays null until UseWindowsLogin is called. ClientFactory reads it only in its
        /// constructor.
        /// </summary>
        internal NetworkCredential WindowsLogin { get; private set; }

        public IServiceEndpoint ConfigurationServiceEndpoint => Endpoints.Configuration;

        public IServiceEndpoint ProcessServiceEndpoint => Endpoints.Process;

        public IServiceEndpoint DocumentServiceEndpoint => Endpoints.Document;

        /// <summary>
        /// Logs the clients in at the Windows authentication service with the given Windows account.
        /// </summary>
        public void UseWindowsLogin(string userName, string password)
        {
            // Each call replaces the credential stored before.
            WindowsLogin = new NetworkCredential(userName, password);
        }
    }
}
