using System.Collections.Generic;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Holds the informations to be transferred for one document, all the audit steps that were performed.
    /// </summary>
    public class DtoDocumentAuditWorkItemData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoDocumentAuditWorkItemData"/> class.
        /// </summary>
        public DtoDocumentAuditWorkItemData()
        {
            // Starts as an empty list so audits can be added without a null check. The setter can
            // still assign null.
            DocumentAudits = new List<DtoDocumentAudit>();
        }

        /// <summary>
        /// Gets or sets the work item data.
        /// </summary>
        /// <value>
        /// The work item data.
        /// </value>
        public DtoWorkItemData WorkItemData
        {
            // Not created by the constructor, so it is null until set.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the document audits.
        /// </summary>
        /// <value>
        /// The document audits.
        /// </value>
        public IList<DtoDocumentAudit> DocumentAudits
        {
            get;
            set;
        }
    }
}
