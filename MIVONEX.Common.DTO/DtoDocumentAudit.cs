using System;
namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Holds all needed information for a single audit step.
    /// </summary>
    [Serializable]
    public class DtoDocumentAudit : CrossDomainDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoDocumentAudit"/> class.
        /// </summary>
        public DtoDocumentAudit()
        {
        }

        /// <summary>
        /// Gets or sets the document ID.
        /// </summary>
        /// <value>
        /// The document ID.
        /// </value>
        public Guid DocumentID
        {
            // DocumentID, WorkItemAuditIdentifier and WorkItemAudit are set independently.
            // Changing one does not update the others.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the WorkItem Audit´s Identifier.
        /// </summary>
        /// <value>
        /// The work item audit identifier.
        /// </value>
        public Guid WorkItemAuditIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the work item audit.
        /// </summary>
        /// <value>
        /// The work item audit.
        /// </value>
        public DtoWorkItemAudit WorkItemAudit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the object.
        /// </summary>
        /// <value>
        /// The object.
        /// </value>
        public String Object
        {
            // Object, Property, Action and Value are free text with no validation, and they are
            // null until set.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the property.
        /// </summary>
        /// <value>
        /// The property.
        /// </value>
        public String Property
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        public String Action
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public String Value
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        public DateTime TimeStamp
        {
            // Reads as DateTime.MinValue when never set. This type does not fix a time zone.
            get;
            set;
        }
    }
}
