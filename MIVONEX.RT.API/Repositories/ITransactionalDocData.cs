using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.RT.API.Document.Model;

namespace MIVONEX.RT.API.Repositories
{
    /// <summary>
    /// Receives the pending state of a document stream provider for an external transactional repository.
    /// </summary>
    internal interface ITransactionalDocData
    {
        /// <summary>
        /// The cached streams by storage tag.
        /// </summary>
        void SetBinaryDataStreams(ConcurrentDictionary<string, Stream> streams);

        /// <summary>
        /// The storage tags of the streams to delete.
        /// </summary>
        void SetDeletedStreams(IList<string> deletedStreams);

        /// <summary>
        /// The audits by document id.
        /// </summary>
        void SetDocAudits(ConcurrentDictionary<Guid, DtoDocumentAuditWorkItemData> audits);

        /// <summary>
        /// The index values by document id.
        /// </summary>
        void SetDocIndicies(ConcurrentDictionary<Guid, IList<DtoDocumentIndex>> indices);

        /// <summary>
        /// The storage tags of the modified streams.
        /// </summary>
        void SetModifiedStreams(HashSet<string> modifiedStreams);

        /// <summary>
        /// The document names by document id.
        /// </summary>
        void SetNames(ConcurrentDictionary<Guid, string> names);

        /// <summary>
        /// The copied and moved media.
        /// </summary>
        void SetRearrangedMedia(RearrangedMedia rearrangedMedia);

        /// <summary>
        /// The storage tags of the sources of copied media.
        /// </summary>
        void SetMediaStorageTagReferences(Dictionary<Guid, string> mediaStorageTagReferences);

        /// <summary>
        /// The added pages to license.
        /// </summary>
        void SetLicensesToPay(PageLicenses licenses);

        /// <summary>
        /// The document tree.
        /// </summary>
        void SetCurrentTree(DocumentStructureData tree);
    }
}
