using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Defines the information that is needed to load the document.
    /// </summary>
    public class DtoDocumentLoadingConfiguration
    {
        /// <summary>
        /// Gets or sets the media types.
        /// </summary>
        /// <value>
        /// The media types.
        /// </value>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "As this object is classical DTO, is OK to have setter on list because the list will be set from outside")]
        public List<DtoMediaType> DocumentParts
        {
            // Not created by default, so consumers must expect a null list.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the depth.
        /// </summary>
        /// <value>
        /// The depth.
        /// </value>
        public int Depth
        {
            // Defaults to 0 and is not range-checked here.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the maximum size of the media.
        /// </summary>
        /// <value>
        /// The maximum size of the media.
        /// </value>
        public double MaxMediaSize
        {
            // A double that defaults to 0. No unit or limit is enforced here.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is transactional
        /// indicates that a work item should be created in the remote system.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is transactional; otherwise, <c>false</c>.
        /// </value>
        public bool IsTransactional
        {
            // Only a flag. Creating the remote work item is left to whoever reads it.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the identifier of the work item that is the owner of the document parts.
        /// Only needed if the document parts are located on a remote storage.
        /// </summary>
        /// <value>
        /// The documentOwnerIdentifier.
        /// </value>
        public DtoWorkItemData WorkItemOwner
        {
            // Per the summary, this is needed only for remote storage, so it may stay null
            // otherwise.
            get;
            set;
        }
    }
}
