using System;
using System.Collections.Generic;
using System.IO;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Used to define the modification of owner for a document
    /// </summary>
    [Serializable]
    public class DtoMediaOwnerModification : CrossDomainDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoMediaOwnerModification"/> class.
        /// </summary>
        public DtoMediaOwnerModification()
        {
            // Starts as an empty list. DocumentStream and WorkItemOwner stay null unless set,
            // which per their summaries happens only for transfers to another environment or for
            // remote storage.
            ExtensionIdentifiers = new List<Guid>();
        }

        /// <summary>
        /// Gets or sets the new owner identifier.
        /// </summary>
        /// <value>
        /// The new owner identifier.
        /// </value>
        public Guid NewOwner { get; set; }

        /// <summary>
        /// Gets or sets the extension identifiers.
        /// </summary>
        /// <value>
        /// The extension identifiers.
        /// </value>
        public IList<Guid> ExtensionIdentifiers { get; set; }

        /// <summary>
        /// Gets or sets the document stream - used if the document is transferred to an other environemnt.
        /// </summary>
        /// <value>
        /// The document stream.
        /// </value>
        public Stream DocumentStream { get; set; }

        /// <summary>
        /// Gets or sets the work item owner of the document.
        /// Only needed for documents that are located on a remote storage.
        /// </summary>
        /// <value>
        /// The new owner identifier.
        /// </value>
        public DtoWorkItemData WorkItemOwner { get; set; }
    }
}
