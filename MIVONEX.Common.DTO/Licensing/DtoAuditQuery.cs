namespace MIVONEX.Common.DTO.Licensing
{
    using System;

    /// <summary>
    /// Gets objects for a paged view of the audit collection.
    /// </summary>
    public class DtoAuditQuery
    {
        /// <summary>
        /// Gets or sets the page size
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Gets or sets the page index of data being returned
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Gets or sets the guid of the license of the audits
        /// </summary>
        public Guid Id { get; set; } 
    }
}
