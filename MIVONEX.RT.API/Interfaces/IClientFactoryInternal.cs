using System.Net.Http;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.RT.API.ServiceHttpClients;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// The internal side of a <see cref="ClientFactory"/>: its handler, options, authenticator and service clients.
    /// </summary>
    internal interface IClientFactoryInternal
    {
        Authenticator GetAuthenticator();
        HttpMessageHandler GetHandler();
        /// <summary>
        /// The configuration, process and document service endpoints, as
        /// IClientFactoryOptionsInternal exposes them.
        /// </summary>
        IClientFactoryOptionsInternal InternalOptions { get; }
        ConfigurationService GetConfigServiceClient();
        ProcessService GetProcessServiceClient();
        DocumentService GetDocumentServiceClient();
        IDocumentRestServiceCommunicator GetDocumentRestServiceCommunicator();
    }
}
