/*
 * Declares the document index storage: reading indexed fields per activity type, searching the
 * index, loading index entries for one or many documents, and saving or removing indexes, with a
 * Guid transaction id on saves and on one of the removal overloads.
 */
using MIVONEX.Common.DTO;
using System;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IDocumentIndexStorage
    {
        IList<DtoDocumentIndex> IndexedFields(int activityTypeID, IList<Guid> documentIdRestriction);
        /// <summary>
        /// The false second argument makes this a warning, not an error, so existing callers still
        /// compile; new code should use the DtoIndexSearchDefinition overload below.
        /// </summary>
        [Obsolete("This method is obsoleted, please use the other overloade.", false)]
        IList<DtoSearchResult> SearchIndex(int activityTypeID, IList<DtoIndexFilter> filter, IList<Guid> documentIdRestriction, Operator oper = Operator.And);
        IList<DtoDocumentIndex> LoadIndexForDocument(Guid documentID);
        IList<DtoDocumentMatch> LoadIndexForDocuments(IList<Guid> documentIDs);
        void SaveDocumentIndexes(DtoDocumentData documentToSave, Guid transactionID);
        int RemoveDocumentIndexes(IList<Guid> documentIDs, Guid transactionID);
        int RemoveDocumentIndexes(IList<Guid> documentIDs);
        IList<DtoSearchResult> SearchIndex(
            int activityTypeID,
            IList<Guid> documentIdRestriction,
            DtoIndexSearchDefinition indexFilter);
    }
}
