using MIVONEX.Common.DTO;
using System;
namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// Carries the document tree and whether it changed. One instance is shared with the save data
    /// and the transactional data, so a change shows in both.
    /// </summary>
    [Serializable()]
    public class DocumentStructureData
    {
        /// <summary>
        /// Gets or sets the document tree.
        /// </summary>
        /// <value>
        /// The document tree.
        /// </value>
        public DtoDocumentTreeItem DocumentTree
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DocumentStructureData"/> is modified.
        /// </summary>
        /// <value>
        ///   <c>true</c> if modified; otherwise, <c>false</c>.
        /// </value>
        public bool IsModified
        {
            get;
            set;
        }
    }
}
