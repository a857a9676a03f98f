/*
 * Loads a stored document type definition by name through an injected stream provider and returns
 * it ready for use by one process. The overload that takes a document only checks it for null and
 * forwards its type name. The name overload builds the storage tag, reads and deserializes the
 * stream, and rejects any version other than the current one. It then marks the object as
 * unmodified and stamps it with the caller's process ID.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO.Document;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.RT.API.Interfaces;

namespace MIVONEX.RT.API.Document.Factories
    {
        internal class DefaultDocumentTypeProvider : IDocumentTypeProvider
        {
            private IStreamProvider _streamProvider;

            public DefaultDocumentTypeProvider(IStreamProvider streamProvider)
            {
                _streamProvider = streamProvider;
            }

            public MIVONEXDocumentType LoadDocumentType(DtoDocument document, int processId)
            {
                if (document == null) throw new ArgumentNullException(nameof(document));
                return LoadDocumentType(document.DocumentType, processId);
            }

            public MIVONEXDocumentType LoadDocumentType(string documentTypeName, int processId)
            {
                if (string.IsNullOrWhiteSpace(documentTypeName))
                    throw new ArgumentException(@"Document type name must not be empty", nameof(documentTypeName));

                using (var serializer = new ModelObjectSerializer<MIVONEXDocumentType>(_streamProvider))
                {
                    var collectionTag = StorageTag.GetStorageTagForDocumentType(documentTypeName, "", processId, -1);
                    using (var documentStream = _streamProvider.GetReadStream(collectionTag, null, null))
                    {
                        var docType = ModelObject.LoadFromStream<MIVONEXDocumentType>(documentStream, serializer);
                        // Only an exact match with the current version passes, so both older and
                        // newer stored versions throw.
                        if (docType.Version != MIVONEXDocumentType.DocTypeVersion)
                        {
                            throw new InvalidOperationException(
                                $"The provided document type version has invalid version. Only document types up to version {MIVONEXDocumentType.DocTypeVersion} are supported");
                        }
                        // The process ID comes from the argument, not from the stored stream, so
                        // the same stored type can be handed to different processes.
                        docType.HasModifications = false;
                        docType.ProcessID = processId;
                        return docType;
                    }
                }
            }
        }
    }
