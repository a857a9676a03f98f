using System;
using System.Net.Http;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.RT.API.Interfaces;
using MIVONEX.RT.API.ServiceHttpClients;

namespace MIVONEX.RT.API
{
    /// <summary>
    /// Creates the service objects of the RT API. The clients of one factory share one message handler, one
    /// <see cref="Authenticator"/> (one login) and the endpoints of its <see cref="ClientFactoryOptions"/>.
    /// </summary>
    public class ClientFactory : IClientFactoryInternal
    {
        private static readonly object _lock = new object();
        private static ClientFactory _default;

        private readonly ClientFactoryOptions _options;
        /// <summary>
        /// One handler serves the authenticator and every client of this factory, so they all share
        /// its connections and settings.
        /// </summary>
        private readonly HttpMessageHandler _handler = new HttpClientHandler();
        private readonly Authenticator _authenticator;
        /// <summary>
        /// Each service client is created once, on first use, and then shared by all wrappers the
        /// factory hands out. Lazy&lt;T&gt; makes this creation thread-safe by default.
        /// </summary>
        private readonly Lazy<ConfigurationService> _configService;
        private readonly Lazy<ProcessService> _processService;
        private readonly Lazy<DocumentService> _documentService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientFactory"/> class.
        /// </summary>
        /// <param name="options">The endpoints and login of the clients.</param>
        public ClientFactory(ClientFactoryOptions options)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
            _authenticator = new Authenticator(_handler, options.Endpoints);
            // The authenticator receives the Windows login only here. UseWindowsLogin must
            // therefore be called on the options before the factory is created.
            if (options.WindowsLogin != null)
            {
                _authenticator.SetWindowsLogin(options.WindowsLogin);
            }

            _configService = new Lazy<ConfigurationService>(() => new ConfigurationService(_handler, _options, _authenticator));
            _processService = new Lazy<ProcessService>(() => new ProcessService(_handler, _options, _authenticator));
            _documentService = new Lazy<DocumentService>(() => new DocumentService(_handler, _options, _authenticator));
        }

        /// <summary>
        /// The factory behind the parameterless constructors; its endpoints come from the application configuration.
        /// </summary>
        public static ClientFactory Default
        {
            get
            {
                // The lock ensures that concurrent first calls create only one default factory.
                lock (_lock)
                {
                    return _default ?? (_default = new ClientFactory(new ClientFactoryOptions(ServiceEndpoints.FromConfiguration())));
                }
            }
        }

        internal static IClientFactoryInternal InternalDefault => Default;

        /// <summary>
        /// Drops the default factory with its login; the next use creates a new one.
        /// </summary>
        public static void Clear()
        {
            lock (_lock)
            {
                // Service objects created from the old default keep its handler and authenticator.
                _default = null;
            }
        }

        public ISTGConfiguration CreateConfigurationService()
        {
            return new MIVONEXConfiguration(_configService.Value);
        }

        public ISTGEventDriven CreateEventDrivenService()
        {
            // Each call creates a new event-driven client, but it uses the shared configuration
            // client.
            return new MIVONEXEventDriven(new EventDrivenService(_handler, _options, _authenticator), _configService.Value);
        }

        public ISTGProcess CreateProcessService()
        {
            return new MIVONEXProcess(_processService.Value);
        }

        public ISTGSearch CreateSearchService()
        {
            return new MIVONEXSearch(_documentService.Value);
        }

        Authenticator IClientFactoryInternal.GetAuthenticator()
        {
            return _authenticator;
        }

        HttpMessageHandler IClientFactoryInternal.GetHandler()
        {
            return _handler;
        }

        IClientFactoryOptionsInternal IClientFactoryInternal.InternalOptions => _options;

        ConfigurationService IClientFactoryInternal.GetConfigServiceClient()
        {
            return _configService.Value;
        }

        ProcessService IClientFactoryInternal.GetProcessServiceClient()
        {
            return _processService.Value;
        }

        DocumentService IClientFactoryInternal.GetDocumentServiceClient()
        {
            return _documentService.Value;
        }

        IDocumentRestServiceCommunicator IClientFactoryInternal.GetDocumentRestServiceCommunicator()
        {
            // Each call creates a new communicator over the shared document client.
            return new DocumentRestServiceCommunicator(_documentService.Value);
        }
    }
}
