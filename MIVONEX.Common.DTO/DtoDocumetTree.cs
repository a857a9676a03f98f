using System;
using System.Collections.Generic;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// DTO Document Tree Class
    /// </summary>
    public class DtoDocumetTree
    {
        /// <summary>
        /// Gets or sets the documentID.
        /// </summary>
        /// <value>
        /// The documentID.
        /// </value>
        public Guid DocumentID { get; set; }

        /// <summary>
        /// Gets or sets the HasChild.
        /// </summary>
        /// <value>
        /// The HasChild
        /// </value>
        public bool HasChild
        {
            // Set separately from Child. Nothing keeps HasChild and Child in agreement.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Child.
        /// </summary>
        /// <value>
        /// The Child.
        /// </value>
        public IList<DtoDocumetTree> Child
        {
            // Not initialized, so Child is null until a list is assigned.
            get;
            set;
        }
    }
}
