using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Interfaces.Document.Modification;
using System;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent document.
    /// </summary>
    public interface ISTGDocument : ISTGCustomValueHolder, IModificationSubject, IStoreable, IDisposable
    {
        /// <summary>
        /// Gets document type name.
        /// </summary>
        String DocumentType { get; }

        /// <summary>
        /// Set document name.
        /// </summary>
        String Name { get; set; }

        /// <summary>
        /// Gets unique document identifier.
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// Gets oritinal workitem used to create instance of document class.
        /// </summary>
        DtoWorkItemData WorkItem { get; }

        /// <summary>
        /// Gets parent document of current document, if current document is child document; otherwise null.
        /// </summary>
        ISTGDocument ParentDocument { get; }

        /// <summary>
        /// Gets list of index fields.
        /// </summary>
        IReadOnlyCollection<ISTGField> IndexFields { get; }

        /// <summary>
        /// Set to true, if document is modified
        /// </summary>
        Boolean IsModified { get; set; }

        /// <summary>
        /// Gets modifications of the document.
        /// </summary>
        IReadOnlyDictionary<String, IModificationSubject> Modifications { get; }

        /// <summary>
        /// Load all tables from document session.
        /// </summary>
        /// <returns>Collection with tables.</returns>
        IReadOnlyCollection<ISTGTable> Tables { get; }

        /// <summary>
        /// Load child document from current document session. The child documents are loaded from cache of this document., the cache is updated by parent document session.
        /// </summary>
        /// <returns>Collection with child documents.</returns>
        IReadOnlyCollection<ISTGDocument> ChildDocuments { get; }

        /// <summary>
        /// Load all media from document session.
        /// </summary>
        /// <returns>Collection with media.</returns>
        IReadOnlyCollection<ISTGMedia> Media { get; }

        /// <summary>
        /// Load all pages from the document session.
        /// </summary>
        /// <returns>Collection with pages.</returns>
        IReadOnlyCollection<ISTGPage> Pages { get; }

        /// <summary>
        /// Initializes document by using document type and workitem.
        /// </summary>
        /// <param name="docTypeName">Document type name.</param>
        void Initialize(String docTypeName);

        /// <summary>
        /// Loads document type from database session.
        /// </summary>
        /// <param name="docTypeName">Document type name.</param>
        /// <returns>Document type.</returns>
        ISTGDocumentType LoadDocTypeByName(String docTypeName);

        /// <summary>
        /// Exchanges workitems of current document with workitems of child document; the workitems are exchanged with same sequence
        /// like child documents.
        /// In case the workitems of child documents are not loaded, they will be lazy loaded from database; every child
        /// document, that does not have workitem assigned in database will result in exception.
        /// </summary>
        void MergeChildWorkItems();

        /// <summary>
        /// Creates new partial workitems for child document with less data, than child has loaded.
        /// </summary>
        /// <param name="childDocumentIds">List of child document identifiers.</param>
        /// <returns>Collection with workitems corresponding to specific childs.</returns>
        IList<DtoWorkItemData> CreateWorkItemsForChildren(IList<Guid> childDocumentIds);

        /// <summary>
        /// Appends new page to the end of pages.
        /// </summary>
        /// <param name="pageToAdd">Page to add.</param>
        /// <returns>Newly appended page.</returns>
        ISTGPage AppendPage(ISTGPage pageToAdd);

        /// <summary>
        /// Inserts new page to the position. Position is zero based index of pages collection.
        /// </summary>
        /// <param name="pageToInsert">Page to insert.</param>
        /// <param name="position">Zero based position.</param>
        /// <returns>Newly inserted page.</returns>
        ISTGPage InsertPage(ISTGPage pageToInsert, int position);

        /// <summary>
        /// Moves page from one position to another. Both positions are based on zero based index similar to pages collection.
        /// </summary>
        /// <param name="oldIndex">Source page position in pages collection.</param>
        /// <param name="newIndex">Destinatiopn page position in page collection.</param>
        /// <returns>Reference to moved page.</returns>
        ISTGPage MovePage(int oldIndex, int newIndex);

        /// <summary>
        /// Copies a page at the specified page position.
        /// </summary>
        /// <param name="pageIndex">Page index.</param>
        /// <param name="copyMedia">Determines if also media in page is copied.</param>
        /// <returns>Newly created page.</returns>
        ISTGPage CopyPage(Int32 pageIndex, Boolean copyMedia = true);

        /// <summary>
        /// Move current page to destination document at destination page position.
        /// </summary>
        /// <param name="destinationDocument">Destination document.</param>
        /// <param name="sourceIndex">Zero-based source index.</param>
        /// <param name="destinationIndex">Zero-based destination index.</param>
        /// <returns>Reference to moved page.</returns>
        ISTGPage MovePageTo(ISTGDocument destinationDocument, Int32 sourceIndex, Int32 destinationIndex);

        /// <summary>
        /// Appends media to the end of media collection.
        /// </summary>
        /// <param name="mediaToAdd">Media to add.</param>
        void AppendMedia(ISTGMedia mediaToAdd);

        /// <summary>
        /// Inserts child document at the specified position.
        /// </summary>
        /// <param name="documentToAdd">Child document to add to current document.</param>
        /// <param name="position">Position for new child document.</param>
        /// <returns>Document document added into current document.</returns>
        ISTGDocument InsertChildDocument(ISTGDocument documentToAdd, int position);

        /// <summary>
        /// Appends new child document to the end of existing child documents list.
        /// </summary>
        /// <param name="documentToAdd">Document to add to list.</param>
        /// <returns>Document added into current document.</returns>
        ISTGDocument AppendChild(ISTGDocument documentToAdd);

        /// <summary>
        /// Creates a workitem of current document for specific process. The result workitem is prepared to be part of specific process
        /// an can be submitted for job to activity runtime.
        /// </summary>
        /// <param name="processType">Process type id.</param>
        /// <returns>Workitem dedicated to specific process.</returns>
        DtoWorkItemData CopyForProcess(string processType);

        /// <summary>
        /// Copies a child document at the specified child index.
        /// </summary>
        /// <param name="childDocumentIndex">Zero-based child index.</param>
        /// <returns>Newly created document.</returns>
        ISTGDocument CopyChildDocument(Int32 childDocumentIndex);

        /// <summary>
        /// Copies the specified child document.
        /// </summary>
        /// <param name="childDocument">Child document (with same parent as current document).</param>
        /// <returns>Newly created document.</returns>
        ISTGDocument CopyChildDocument(ISTGDocument childDocument);

        /// <summary>
        /// Copies a current document into the same
        /// </summary>
        /// <returns></returns>
        ISTGDocument CopyDocument();
        /// <summary>
        /// Moves a child document to a specific destination document.
        /// </summary>
        /// <param name="childToMove">Child document to move.</param>
        /// <param name="destinationDocument">Destination document.</param>
        /// <param name="destinationIndex">Zero-based destination index.</param>
        /// <returns>Moved child document.</returns>
        ISTGDocument MoveChildDocumentTo(ISTGDocument childToMove, ISTGDocument destinationDocument, Int32 destinationIndex);

        /// <summary>
        /// Moves a child document to a specific destination document.
        /// </summary>
        /// <param name="childIndexToMove">Zero-based index of child document to move.</param>
        /// <param name="destinationDocument">Destination document.</param>
        /// <param name="destinationIndex">Zero-based destination index.</param>
        /// <returns>Moved child document.</returns>
        ISTGDocument MoveChildDocumentTo(Int32 childIndexToMove, ISTGDocument destinationDocument, Int32 destinationIndex);

        /// <summary>
        /// Move document to specified position
        /// </summary>
        /// <param name="destinationIndex">Zero-based destination index.</param>
        void MoveDocument(Int32 destinationIndex);

        /// <summary>
        /// Moves a child document to a new position.
        /// </summary>
        /// <param name="sourceIndex">Source child index.</param>
        /// <param name="destinationIndex">Destination child index.</param>
        /// <returns>Moved child document.</returns>
        ISTGDocument MoveChildDocument(Int32 sourceIndex, Int32 destinationIndex);

        /// <summary>
        /// Removes a child document from the current document.
        /// </summary>
        /// <param name="childDocumentToDelete">Child document to delete.</param>
        void DeleteChildDocument(ISTGDocument childDocumentToDelete);

        /// <summary>
        /// Removes a child document at a specific child index.
        /// </summary>
        /// <param name="childDocumentIndex">Zero-based child index.</param>
        void DeleteChildDocument(Int32 childDocumentIndex);

        /// <summary>
        /// Remove document from repository.
        /// </summary>
        void DeleteDocument();

        /// <summary>
        /// Removes page at the specified index from the document.
        /// </summary>
        /// <param name="pageIndex">Zero-based index.</param>
        void DeletePage(Int32 pageIndex);

        /// <summary>
        /// Removes media from the document.
        /// </summary>
        /// <param name="mediaId">Media unique identifier to remove.</param>
        void RemoveMedia(Guid mediaId);

        /// <summary>
        /// Removes specific media from the document.
        /// </summary>
        /// <param name="media"></param>
        void RemoveMedia(ISTGMedia media);

        /// <summary>
        /// Save document and all document parts into storage.
        /// </summary>
        void Save();

        /// <summary>
        /// Gets all document audits.
        /// </summary>
        /// <returns>List of document audits.</returns>
        IList<DtoDocumentAudit> GetDocumentAudits();
    }
}
