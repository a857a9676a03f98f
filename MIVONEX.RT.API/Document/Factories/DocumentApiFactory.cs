using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Document;
using MIVONEX.RT.API.Document;
using MIVONEX.RT.API.Document.Conversion;
using MIVONEX.RT.API.Document.Factories;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.RT.API.Interfaces;

namespace MIVONEX.RT.API.Document.Factories
    {
        /// <summary>
        /// This class is the basic, public implementation to the document API providers. It can work as a wrapper around the <see cref="ClientFactory"/>, the recommended way to do it, or by using the static methods. You need to use this class for some of the functionality of the document API.
        /// </summary>
        /// <example>
        /// Configures the DocumentApiFactory for working in-memory.
        /// <code>
        /// var api =  new DocumentApiFactory(new FactoryOptions { WorkLocally = true });
        /// </code>
        /// Specifies custom available media types
        /// <code>
        /// var mediaTypes = new List&lt;DtoMediaType&gt;
        ///         {
        ///           new DtoMediaType {MediaTypeName = "Pdf", FileExtension = "pdf", MediaTypeExplanation = "A music notation file"}
        ///         };
        /// var api = new DocumentApiFactory(new FactoryOptions {CustomMediaTypes = mediaTypes});
        /// </code>
        /// Specifies custom available media types and document types
        /// <code>
        /// var mediaTypes = new List&lt;DtoMediaType&gt;
        ///             {
        ///                 new DtoMediaType {MediaTypeName = "Pdf", FileExtension = "pdf", MediaTypeExplanation = "A music notation file"}
        ///             };
        /// var documentTypes = new List&lt;DtoDocumentTypeDefinition&gt;
        /// {
        ///     new DtoDocumentTypeDefinition
        ///     {
        ///         DocumentID = 1,
        ///         DocumentTypeName = "Document_Import_Test",
        ///         DocumentProcessGuid = new Guid("E9DF4A61-03A4-4E62-805C-FF8E6C2BD83A"),
        ///         InheritanceObjectDescriptions = new List&lt;DtoInheritanceObjectDescription&gt;()
        ///         {
        ///             new DtoInheritanceObjectDescription
        ///             {
        ///                 ObjectType = MetadataObjectType.Index,
        ///                 ObjectIdentifier = Guid.NewGuid(),
        ///                 ObjectValue = "MyIndex",
        ///                 AllowedIndexCLientType = DtoIndex.ClientType.Client
        ///             },
        ///             new DtoInheritanceObjectDescription
        ///             {
        ///                 ObjectType = MetadataObjectType.Name,
        ///                 ObjectIdentifier = Guid.NewGuid(),
        ///                 ObjectValue = "MyName"
        ///             }
        ///         }
        ///     },
        /// };
        /// var api = new DocumentApiFactory(new FactoryOptions {CustomMediaTypes = mediaTypes, DocumentTypes = documentTypes});
        /// </code>
        /// Using the <see cref="ClientFactory"/>, sets the <see cref="FactoryOptions"/> for the <see cref="DocumentApiFactory"/> and gets it back.
        /// <code>
        /// ClientFactory.SetupSettings(new FactorySettings());
        /// var docFac = ClientFactory.CreateDocumentApiFactory(new FactoryOptions());
        /// </code>
        /// </example>
        public class DocumentApiFactory : IDocumentApiFactory
        {
            /// <summary>
            /// Built once in the constructor and never replaced, so every service this instance
            /// hands out sees the same options object; later changes to its properties take effect
            /// only for providers not yet created.
            /// </summary>
            private readonly DocumentFactoryOptions _options;
            private readonly Lazy<IDocumentTypeProvider> _docTypeProvider;
            /// <summary>
            /// All three providers are lazy, so the client factory is only asked for a communicator
            /// when a network-bound service is first needed. Purely local use never touches it.
            /// </summary>
            private readonly Lazy<IDocumentRestServiceCommunicator> _lazyCommunicator;
            private readonly Lazy<ISTGMediaTypeService> _lazyMediaTypeService;
            private readonly IClientFactoryInternal _factory;


            /// <summary>
            /// Initializes a new instance of the <see cref="DocumentApiFactory"/> class.
            /// </summary>
            /// <param name="options">The factory options to be used.</param>
            /// <exception cref="System.ArgumentNullException">options</exception>
            public DocumentApiFactory(DocumentFactoryOptions options)
                : this(options, ClientFactory.InternalDefault)
            { }

            [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "the lazy communicator doesn't have stuff to dispose")]
            internal DocumentApiFactory(DocumentFactoryOptions options, IClientFactoryInternal factory)
            {
                _options = options ?? throw new ArgumentNullException(nameof(options));
                _factory = factory ?? throw new ArgumentNullException(nameof(factory));

                //the creation of the DocumentRestService uses the client factory and constructs an endpoint at construction time so we wrap it in a lazy to enable configuration of endpoints and the likes.
                _lazyCommunicator = new Lazy<IDocumentRestServiceCommunicator>(() => { return _factory.GetDocumentRestServiceCommunicator(); });
                // The lambdas read _lazyCommunicator when they run, not when they are built.
                // Forcing this value only forces the communicator if the network branch of
                // GetMediaTypeProvider is taken.
                _lazyMediaTypeService = new Lazy<ISTGMediaTypeService>(() =>
                {
                    return GetMediaTypeProvider(_options, _lazyCommunicator);
                });
                _docTypeProvider = new Lazy<IDocumentTypeProvider>(() =>
                {
                    return GetDocumentTypeProvider(_options, _lazyCommunicator);
                });
            }

            /// <summary>
            /// Creates the document factory using the current options.
            /// </summary>
            /// <returns>an <see cref="IDocumentFactory"/> instance</returns>
            public IDocumentFactory CreateDocumentFactory()
            {
                // In local mode the returned factory wraps the shared lazy providers, so repeated
                // calls reuse the same media type and document type providers. In network mode
                // each call builds a new factory around the one shared communicator.
                if (_options.WorkLocally)
                {
                    return new OfflineDocumentFactory(_docTypeProvider.Value, _lazyMediaTypeService.Value);
                }
                else
                {
                    return new MIVONEXDocumentFactory(_lazyCommunicator.Value);
                }
            }

            /// <summary>
            /// Creates the media type service using the current options.
            /// </summary>
            /// <returns>an <see cref="ISTGMediaTypeService"/> that can be used to load the avaliable media types.</returns>
            public ISTGMediaTypeService CreateMediaTypeService()
            {
                return _lazyMediaTypeService.Value;
            }

            /// <summary>
            /// Creates the document converter using the current options.
            /// </summary>
            /// <returns>
            /// an <see cref="IDocumentConverter" />
            /// </returns>
            public IDocumentConverter CreateDocumentConverter()
            {
                // The media type service is shared with this instance, but a new document factory
                // is created on every call.
                return new DocumentConverter(_lazyMediaTypeService.Value, CreateDocumentFactory()) {WorkLocally = _options.WorkLocally};
            }

            /// <summary>
            /// Creates a document converter using the specified options. This doesn't depend on instantiating a <see cref="DocumentApiFactory"/>, but will create completely standalone services in
            /// the process.
            /// </summary>
            /// <param name="options">The options.</param>
            /// <returns></returns>
            /// <exception cref="System.ArgumentNullException">options</exception>
            [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "MIVONEXMediaTypeService doesn't really need disposal.")]
            public static IDocumentConverter CreateDocumentConverter(DocumentFactoryOptions options)
            {
                if (options == null) throw new ArgumentNullException(nameof(options));
                // Standalone path. The media type service and the document factory each get their
                // communicator through their own call to ClientFactory.InternalDefault,
                // independent of any DocumentApiFactory instance.
                return new DocumentConverter(
                    GetMediaTypeProvider(options, new Lazy<IDocumentRestServiceCommunicator>(() => { return ClientFactory.InternalDefault.GetDocumentRestServiceCommunicator(); })),
                    CreateDocumentFactory(options)){WorkLocally = options.WorkLocally};
            }


            /// <summary>
            /// Creates a <see cref="IDocumentZipConverter"/> that can convert MIVONEX Documents to ZIPs and vice versa.
            /// </summary>
            /// <returns>an instance of <see cref="IDocumentZipConverter" /></returns>
            public static IDocumentZipConverter CreateZipConverter()
            {
                return new DocumentZipConverter();
            }

            /// <summary>
            /// Creates a <see cref="IDocumentTypeConverter" /> that can convert standalone document type streams to other formats.
            /// </summary>
            /// <returns></returns>
            public static IDocumentTypeConverter CreateDocumentTypeConverter()
            {
                return new DocumentTypeConverter();
            }

            #region helpers, private methods
            private static IDocumentFactory CreateDocumentFactory(DocumentFactoryOptions options)
            {
                if (options == null) throw new ArgumentNullException(nameof(options));
                IDocumentFactory factory;
                if (options.WorkLocally)
                {
                    // Passing a null communicator is only valid here because WorkLocally is true.
                    // That forces the local branch in both helpers, so the communicator is never
                    // dereferenced.
                    factory = new OfflineDocumentFactory(
                        GetDocumentTypeProvider(options, null),
                        GetMediaTypeProvider(options, null));
                }
                else
                {
                    factory =  new MIVONEXDocumentFactory(ClientFactory.InternalDefault.GetDocumentRestServiceCommunicator());
                }        
                return factory;
            }

            [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The caller will take care of it (and the MIVONEXMediaTypeService doesn't really need disposal)")]
            private static ISTGMediaTypeService GetMediaTypeProvider(DocumentFactoryOptions options, Lazy<IDocumentRestServiceCommunicator> communicator)
            {
                ISTGMediaTypeService mediaService = null;
                // Any non-null CustomMediaTypes, even an empty list, selects the local service
                // although WorkLocally is false. With WorkLocally and no custom types, the local
                // service starts with an empty list. Only the network branch reads
                // communicator.Value, so it must not be null there.
                if (options.CustomMediaTypes != null || options.WorkLocally)
                {
                    mediaService = new LocalMediaTypeService(options.CustomMediaTypes ?? new List<DtoMediaType>());
                }
                else
                {
                    mediaService = new MIVONEXMediaTypeService(communicator.Value);
                }
                return mediaService;
            }

            [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "GiuliaMemoryStreamProvider doesn't require disposal here.")]
            private static IDocumentTypeProvider GetDocumentTypeProvider(DocumentFactoryOptions options, Lazy<IDocumentRestServiceCommunicator> communicator)
            {
                IDocumentTypeProvider provider = null;
                // Same rule as for media types: non-null DocumentTypes or WorkLocally selects the
                // in-memory provider, and only the network branch dereferences communicator.
                if (options.DocumentTypes != null || options.WorkLocally)
                {
                    var coll = new List<DtoDocumentTypeDefinition>();

                    if (options.DocumentTypes != null)
                    {
                        // The definitions are copied into a new list, so items added to
                        // options.DocumentTypes afterwards are not seen by this provider.
                        coll.AddRange(options.DocumentTypes);
                    }
                    provider = new RecoveringDocumentTypeProvider(coll, new DocumentTypeConverter());
                }
                else
                {
                    provider = new DefaultDocumentTypeProvider(new GiuliaMemoryStreamProvider(communicator.Value, -1, false));
                }
                return provider;
            }
            #endregion
        }
    }
