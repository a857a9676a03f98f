/*
 * Declares the central document storage: persisting, downloading, copying and removing documents,
 * keeping audits and document trees, counting and checking documents, and changing owners of child
 * work items. It exposes the work item, index, activity instance and media type storages as
 * settable properties, linking it to the other storage contracts. Writes can join a Guid
 * transaction that is ended by CommitTransaction or RollbackTransaction, and stream downloads
 * return an IDisposable that must stay undisposed until the out stream has been read.
 */
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace MIVONEX.Common.Interfaces.Runtime
{
    /// <summary>
    /// Callback used when copying a document; it sees the document DTO plus a source and a target
    /// stream and returns a bool.
    /// </summary>
    public delegate bool DocumentCopyDelegate(DtoDocumentData dtoDocument, Stream source, Stream target);

    /// <summary>
    /// Callback handed to ChangeOwnersForChilds; it receives one work item.
    /// </summary>
    public delegate void PromoteParentDelegate(DtoWorkItemData workItemData);

    public interface IDocumentStorage
    {
        IWorkItemStorage WorkItemStorage { get; set; }

        IDocumentIndexStorage DocumentIndexStorage { get; set; }

        IActivityInstanceStorage ActivityInstanceMIVONEXStorage { get; set; }

        IMediaTypeStorage MediaTypeStorage { get; set; }

        int DocumentStorageIdentifier { get; }

        void CommitTransaction(Guid transactionId);

        void RollbackTransaction(Guid transactionId);

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "in order to close connection only after DB stream is loaded, IDisposable must be returned and stream and DTO must be send out as out parameters")]
        IDisposable DownloadDocument(Guid documentID, out DtoDocumentData documentDTO, out Stream documentStream);

        Stream DownloadDocumentStream(Guid documentId);

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "in order to close connection only after DB stream is read, IDisposable must be returned and stream must be send out as out parameters")]
        IDisposable DownloadDocumentStream(Guid documentId, out Stream documentStream);

        /// <summary>
        /// Loads the streams under a root document as chosen by the loading configuration; the
        /// enumerable must be consumed before the returned handle is disposed.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "in order to close connection only after DB stream is loaded, IDisposable must be returned and stream must be send out as out parameters")]
        IDisposable LoadDocumentStreams(Guid rootDocument, DtoDocumentLoadingConfiguration docLoadingConfig, out IEnumerable<DocumentStreamData> documentStreams);

        StoreResult PersistDocument(DtoDocumentData documentToSave, Stream documentStream);

        StoreResult PersistDocument(DtoDocumentData documentToSave, Stream documentStream, Guid transactionID);

        bool RemoveDocument(DtoDocumentData documentToSave, Guid transactionID);

        Tuple<DtoWorkItemData, StoreResult> CopyDocumentIntoProcess(string documentId, string processType, Guid transactionID, DocumentCopyDelegate manipulationDelegate);

        /// <summary>
        /// Unlike the other downloads, the disposable comes back inside a Tuple together with the
        /// StoreResult, while the copied stream is an out parameter.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Due to disposable mechanism, values must be returned trough output parameters")]
        Tuple<IDisposable, StoreResult> CopyDocument(Guid sourceDocumentID, out Stream copiedDocumentStream, IList<DtoMediaType> availableMediaTypes, DocumentCopyDelegate manipulationDelegate);

        bool SaveDocumentAudits(IList<DtoDocumentAudit> documentAudits);

        IList<DtoDocumentAudit> GetDocumentAudits(Guid documentID);

        DtoDocumentTreeItem LoadDocumentTree(Guid documentID);

        IList<DtoDocumentTreeItem> LoadFlatDocumentTree(Guid workItemIdentifier);

        int DeleteDocumentsForWorkItems(IList<Guid> workItemIds);

        int CountWorkItemDocument(Guid workItemIdentifier);

        bool CheckDocumentExists(Guid documentID);

        long DocumentCount();

        /// <summary>
        /// transactionId is nullable here, unlike the other write methods, so the call may also be
        /// made without a transaction.
        /// </summary>
        void ChangeOwnersForChilds(
            Guid documentId,
            IList<DtoWorkItemData> childWorkItems,
            PromoteParentDelegate promoteDelegate,
            Guid? transactionId);
    }
}
