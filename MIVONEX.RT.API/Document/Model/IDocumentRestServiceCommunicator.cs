using System;
using System.Collections.Generic;
using System.IO;
using MIVONEX.Common.DTO;
using MIVONEX.RT.API.Document.Helper;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// The backend of the document API: loads, copies and saves the streams of document trees.
    /// </summary>
    internal interface IDocumentRestServiceCommunicator
    {
        /// <summary>
        /// All media types of the backend.
        /// </summary>
        List<DtoMediaType> AvailableMediaTypes { get; }

        /// <summary>
        /// Copies the document stored under the tag and returns the copy.
        /// </summary>
        Stream CopyDocument(string storageTag, int storageID);

        /// <summary>
        /// Copies a document tree for another process.
        /// </summary>
        DtoWorkItemData CopyDocumentForProcess(Guid documentID, string processType, int storageID);

        /// <summary>
        /// Gets the audits of a document.
        /// </summary>
        List<DtoDocumentAudit> GetDocumentAudits(Guid documentID);

        /// <summary>
        /// Loads the tree of a document.
        /// </summary>
        DtoDocumentTreeItem LoadDocumentTree(Guid documentID);

        /// <summary>
        /// Loads one stream by storage tag.
        /// </summary>
        Stream LoadStream(string storageTag);

        /// <summary>
        /// Loads a root document with the streams the configuration asks for.
        /// </summary>
        DownloadDocumentStreamResult LoadStreamsAll(string storageTag, DtoDocumentLoadingConfiguration docLoadingConfig);

        /// <summary>
        /// Removes the work items of the child documents.
        /// </summary>
        void RemoveChildWorkItems(DtoWorkItemData rootWorkItem);

        /// <summary>
        /// Saves document audits.
        /// </summary>
        void SaveDocumentAudits(List<DtoDocumentAudit> documentAudits, DtoWorkItemData rootDocumentWorkItem);

        /// <summary>
        /// Saves the streams in one transaction.
        /// </summary>
        DtoWorkItemData SaveStreams(DtoSaveStreamsData dataToSave);

        /// <summary>
        /// Splits child documents into work items of their own.
        /// </summary>
        IList<DtoWorkItemData> SplitAndReassignDocuments(Guid sourceDocumentID, IList<Guid> childDocumentIds, DtoWorkItemData parrentWI);
    }
}
