using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Holds all necessary data for splitting the child documents to a new work item.
    /// </summary>
    public class DtoSplitDocumentHelper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoSplitDocumentHelper"/> class.
        /// </summary>
        public DtoSplitDocumentHelper()
        {
        }

        /// <summary>
        /// Gets or sets the parent document work item.
        /// </summary>
        /// <value>
        /// The parent document work item.
        /// </value>
        public DtoWorkItemData ParentDocumentWorkItem
        {
            // ParentDocumentWorkItem and ParentDocumentID are set independently. Nothing here
            // checks that they belong together.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the parent document id.
        /// </summary>
        /// <value>
        /// The parent document id.
        /// </value>
        public Guid ParentDocumentID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the list with the document ids that should be transferred to a new workItem.
        /// </summary>
        /// <value>
        /// The child documents to split.
        /// </value>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "must be set from BL")]
        public IList<Guid> ChildDocumentsToSplit
        {
            // Not created by the constructor, so the list is null until the caller sets it.
            get;
            set;
        }
    }
}
