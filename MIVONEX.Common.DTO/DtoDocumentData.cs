using System;
using System.Collections.Generic;
namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Transports document basic and index data
    /// </summary>
    public class DtoDocumentData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoDocumentData"/> class.
        /// </summary>
        public DtoDocumentData()
        {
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
        /// Gets or sets the parent document identifier.
        /// </summary>
        /// <value>
        /// The parent document identifier.
        /// </value>
        public Guid? ParentDocumentID
        {
            // Nullable, so "no parent given" is null rather than some Guid value.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the work item identifier.
        /// </summary>
        /// <value>
        /// The work item identifier.
        /// </value>
        public Guid? WorkItemIdentifier
        {
            // Nullable. It is null when no work item identifier was supplied.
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
        /// Gets or sets the document index.
        /// </summary>
        /// <value>
        /// The document index.
        /// </value>
        public IList<DtoDocumentIndex> DocumentIndex
        {
            // This list is not created by the constructor, unlike the lists in
            // DtoDocumentTreeItem, so it is null until set.
            get;
            set;
        }
    }
}
