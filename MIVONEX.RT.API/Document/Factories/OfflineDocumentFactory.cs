/*
 * Creates in-memory documents that never reach a backing store. Each new document gets its own
 * memory stream provider over a local document service, along with the shared document type and
 * media type services passed in at construction. Loading an existing document is not supported and
 * always throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Document;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.RT.API.Interfaces;

namespace MIVONEX.RT.API.Document.Factories
    {
        internal class OfflineDocumentFactory : IDocumentFactory
        {
            private readonly IDocumentTypeProvider _documentTypeProvider;
            private readonly ISTGMediaTypeService _mediaTypeService;

            public OfflineDocumentFactory(IDocumentTypeProvider documentTypeProvider, ISTGMediaTypeService mediaTypeService)
            {
                _documentTypeProvider = documentTypeProvider;
                _mediaTypeService = mediaTypeService;
            }

            [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "No other way to construct an offline MIVONEXDocument. Also, the doc itself would dispose those objects.")]
            public MIVONEXDocument CreateMIVONEXDoc(DtoWorkItemData workItem)
            {
                if (workItem == null) throw new ArgumentNullException(nameof(workItem));
                // A new local service and provider are made on each call, so no two documents
                // created here share them.
                var streamProvider = new GiuliaMemoryStreamProvider(new LocalDocumentService(_mediaTypeService), -1, false);
                var mivonexDoc = MIVONEXDocument.CreateRootDocument(workItem, new ModelObjectSerializer<MIVONEXDocument>(streamProvider));
                // The document type provider is set after creation, so every document from this
                // factory shares the one provider.
                mivonexDoc.DocumentTypeProvider = _documentTypeProvider;
                return mivonexDoc;
            }

            public MIVONEXDocument LoadDocument(DtoWorkItemData workItem, DtoDocumentLoadingConfiguration docLoadingConfig = null)
            {
                throw new NotImplementedException("To support this, we'd first have to have a backing store where to take the doc from.");
            }
        }
    }
