using System;
using System.Collections.Generic;
using System.IO;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// Caches the streams of a document tree by storage tag and persists the modified ones as one unit of work.
    /// </summary>
    internal interface IStreamProvider : IDisposable
    {
        /// <summary>
        /// Supplies the work item the document tree belongs to.
        /// </summary>
        Func<DtoWorkItemData> GetWorkItemData { get; set; }

        /// <summary>
        /// The storage that holds the streams.
        /// </summary>
        int StorageIdentifier { get; set; }

        /// <summary>
        /// Whether the provider stays open while serializing.
        /// </summary>
        bool KeepAlive { get; set; }

        /// <summary>
        /// Whether persisting sends the streams and disposes them.
        /// </summary>
        TransactionalFlags TransactionalSettings { get; set; }

        /// <summary>
        /// Gets the stream stored under the tag, loading it if it is not cached.
        /// </summary>
        Stream GetReadStream(string storageTag, DtoDocumentLoadingConfiguration docLoadingConfig = null, DtoWorkItemData workItemOwner = null);

        /// <summary>
        /// Gets an empty stream to write the content stored under the tag.
        /// </summary>
        Stream GetWriteStream(string storageTag);

        /// <summary>
        /// Gets an empty stream to write the model object to.
        /// </summary>
        Stream GetWriteStream(ModelObject model);

        /// <summary>
        /// Adds a stream under the tag.
        /// </summary>
        void AddStream(string tag, Stream streamToAdd);

        /// <summary>
        /// Marks the stream under the tag for deletion.
        /// </summary>
        void RemoveStream(string storageTag);

        /// <summary>
        /// Marks the stream under the tag as modified.
        /// </summary>
        void MarkStreamAsModified(string streamTag);

        /// <summary>
        /// Whether there are modified streams.
        /// </summary>
        bool HasModifications();

        /// <summary>
        /// Persists the modified streams.
        /// </summary>
        void PersistStreams();

        /// <summary>
        /// Copies the document stored under the tag and returns the copy.
        /// </summary>
        Stream PerformCopy(string storageTag);

        /// <summary>
        /// Removes a cached stream so that it is loaded again when needed.
        /// </summary>
        bool UnloadCachedStream(Stream documentStream);

        /// <summary>
        /// Gets a media type by id.
        /// </summary>
        DtoMediaType GetDtoMediaType(int mediaTypeID);

        /// <summary>
        /// Gets a system media type.
        /// </summary>
        DtoMediaType GetDtoMediaType(DtoSystemMediaType type);

        /// <summary>
        /// Gets the index values of a document.
        /// </summary>
        List<DtoDocumentIndex> GetDocumentIndices(Guid id);

        /// <summary>
        /// Closes the provider after an external read.
        /// </summary>
        void Close();

        /// <summary>
        /// Notes that the stream of a media changed.
        /// </summary>
        void MediaStreamWasChanged(Guid mediaId);

        /// <summary>
        /// Notes a media moved to another document.
        /// </summary>
        void RememberMovedMedia(DtoMovedMedia movedMedia);

        /// <summary>
        /// Notes a media copied to another document.
        /// </summary>
        void RememberCopiedMedia(DtoCopiedMedia copiedMedia, MediaCopy copy);

        /// <summary>
        /// Adds the pages added to documents that must be licensed on save.
        /// </summary>
        void SetPagesAddedToDocuments(PageLicenses pageLicenses);

        /// <summary>
        /// Brings the document tree structure in line with the documents.
        /// </summary>
        void SyncStructureMedia(MIVONEXDocument rootDocument);
    }
}
