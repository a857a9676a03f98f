using System;
using System.Collections.Generic;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Used to serialize document index and document data
    /// </summary>
    public class DtoDocumentTreeItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoDocumentTreeItem"/> class.
        /// </summary>
        public DtoDocumentTreeItem()
        {
            // Both lists start empty, so a leaf item carries empty collections rather than null.
            DocumentIndexes = new List<DtoDocumentIndex>();
            // Children are the same type, which forms a recursive tree. Nothing here stops an item
            // from appearing in its own subtree.
            ChildDocuments = new List<DtoDocumentTreeItem>();
        }

        /// <summary>
        /// Gets or sets the document identifier.
        /// </summary>
        /// <value>
        /// The document identifier.
        /// </value>
        public Guid DocumentID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the document.
        /// </summary>
        /// <value>
        /// The name of the document.
        /// </value>
        public String DocumentName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the parent document identifier.
        /// </summary>
        /// <value>
        /// The parent document identifier.
        /// </value>
        public Guid ParentDocumentID
        {
            // Not nullable, unlike DtoDocumentData.ParentDocumentID, so there is no null to mark a
            // missing parent.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the document indexes.
        /// </summary>
        /// <value>
        /// The document indexes.
        /// </value>
        public IList<DtoDocumentIndex> DocumentIndexes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the child documents.
        /// </summary>
        /// <value>
        /// The child documents.
        /// </value>
        public IList<DtoDocumentTreeItem> ChildDocuments
        {
            get;
            set;
        }
    }
}
