/*
 * Stands in for the remote document service when documents are kept in memory. Media types come
 * from an injected media type service, and every other call does nothing, returns an empty or
 * default result, or throws a networking exception. Calls that only read metadata or record side
 * data succeed quietly, while copying, loading, reassigning and splitting streams fail. The
 * in-memory path therefore works only as long as a document never needs data from a backing store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Document;
using MIVONEX.RT.API.Document.Conversion;
using MIVONEX.RT.API.Document.Helper;
using MIVONEX.RT.API.Document.Model;

namespace MIVONEX.RT.API.Document.Factories
    {
        internal class LocalDocumentService : IDocumentRestServiceCommunicator
        {
            private readonly ISTGMediaTypeService _mediaTypeService;

            public LocalDocumentService(ISTGMediaTypeService mediaTypeService)
            {
                _mediaTypeService = mediaTypeService;
            }

            /// <summary>
            /// Each read asks the media type service again and builds a new list, so a caller that
            /// changes the list does not change what the service holds.
            /// </summary>
            public List<DtoMediaType> AvailableMediaTypes => _mediaTypeService.LoadAvailableMediaTypes().ToList();

            public string Name => "";

            /// <summary>
            /// Reports success without doing anything, so extension owner changes are accepted but
            /// not kept.
            /// </summary>
            public bool AdjustExtensionOwners(DtoMediaOwnerModification modifiedExtensions, int storageId)
            {
                return true;
            }

            public Stream CopyDocument(string storageTag, int storageID)
            {
                throw new MIVONEXDocumentNetworkingException(
                    "You cannot copy documents with a document service that's supposed to work locally.");
            }

            public DtoWorkItemData CopyDocumentForProcess(Guid documentTag, string processType, int storageID)
            {
                throw new MIVONEXDocumentNetworkingException(
                    "You cannot copy documents with a document service that's supposed to work locally.");
            }

            /// <summary>
            /// Returns an empty list rather than null, so a local document never has any audits to
            /// show.
            /// </summary>
            public List<DtoDocumentAudit> GetDocumentAudits(Guid documentID)
            {
                return new List<DtoDocumentAudit>();
            }
            public DtoDocumentTreeItem LoadDocumentTree(Guid documentID)
            {
                // No document tree is known locally, so callers get null here.
                return null;
            }

            public Stream LoadStream(string storageTag)
            {
                throw new MIVONEXDocumentNetworkingException(
                    "You cannot load any document stream with a document service that's supposed to work locally.");
            }

            public DownloadDocumentStreamResult LoadStreamsAll(string storageTag, DtoDocumentLoadingConfiguration docLoadingConfig)
            {
                throw new MIVONEXDocumentNetworkingException(
                    "You cannot load the document streams with a document service that's supposed to work locally.");
            }

            public DtoWorkItemData ReassignDocument(string streamTag, DtoWorkItemData parentWorkItem, Guid transationToken)
            {
                throw new MIVONEXDocumentNetworkingException(
                    "You cannot reassign document streams with a document service that's supposed to work locally.");
            }

            public void RemoveChildWorkItems(DtoWorkItemData rootWorkItem)
            {
                //no-op
            }

            public void SaveDocumentAudits(List<DtoDocumentAudit> documentAudits, DtoWorkItemData rootDocumentWorkItem)
            {
                //no-op
            }

            public DtoWorkItemData SaveStreams(DtoSaveStreamsData dataToSave)
            {
                // Nothing in dataToSave is stored; the caller gets back a new work item with
                // default values, so the save looks successful.
                return new DtoWorkItemData();
            }

            public IList<DtoWorkItemData> SplitAndReassignDocuments(Guid sourceDocumentID, IList<Guid> childDocumentIds, DtoWorkItemData parrentWI)
            {
                throw new MIVONEXDocumentNetworkingException(
                    "You cannot split and reassign documents with a document service that's supposed to work locally.");
            }

        }
    }
