/*
 * Declares storage for document media binaries: persisting, downloading, copying, removing and
 * re-owning media, with Guid-keyed transactions ended by CommitTransaction or RollbackTransaction.
 * Downloads that return an IDisposable hand out the stream through out parameters, and the caller
 * must finish reading that stream before disposing the returned handle. MediaTypeStorage is
 * exposed as a settable property alongside these operations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;

namespace MIVONEX.Common.Interfaces.Runtime
{
    /// <summary>
    /// Callback that the first AdjustMediaOwners overload receives; it takes one media DTO and
    /// returns a bool.
    /// </summary>
    public delegate bool AdjustMediaOwnerDelegate(DtoMediaDataStream dtoMedia);

    public interface IDocumentMediaStorage
    {
        IMediaTypeStorage MediaTypeStorage { get; set; }

        void CommitTransaction(Guid transactionId);

        void RollbackTransaction(Guid transactionId);

        /// <summary>
        /// Pairs a Guid-to-Guid dictionary with the StoreResult of copying the listed media into
        /// destinationDocument.
        /// </summary>
        Tuple<IDictionary<Guid, Guid>, StoreResult> CopyMedia(
            Guid destinationDocument,
            IList<Guid> mediaIdentifiersToCopy);

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "By design")]
        IDisposable DownloadDocumentMedia(Guid mediaID, out DtoMediaDataStream mediaDTO, out Stream mediaStream);

        Stream DownloadDocumentMediaStream(Guid documentMediaId);

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "in order to close connection only after DB stream is loaded, IDisposable must be returned and stream must be send out as out parameters")]
        IDisposable DownloadDocumentMediaStream(Guid documentMediaId, out Stream mediaStream);

        StoreResult PersistDocumentMedia(DtoMediaDataStream mediaToSave, Stream mediaStream);

        StoreResult PersistDocumentMedia(DtoMediaDataStream mediaToSave, Stream mediaStream, Guid transactionID);

        bool RemoveDocumentMedia(DtoMediaDataStream mediaToSave, Guid transactionID);

        double GetMediaSize(Guid mediaId);

        long MediaCount();

        int AdjustMediaOwners(DtoMediaOwnerModification modifiedMedia, AdjustMediaOwnerDelegate manipulationDelegate);

        void AdjustMediaOwners(IList<DtoMovedMedia> movedMedia, Guid transactionId);

        StoreResult CopyMedia(IList<DtoCopiedMedia> copiedMedia, Guid transactionId);

        StoreResult SaveDocumentTree(Guid rootDocumentId, Stream mediaStream, Guid transactionId);
    }
}
