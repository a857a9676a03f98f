using System;
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Represents the audit data of a particular work item
    /// </summary>
    /// <remarks>
    /// Notice that this class doesn't decent from IDto entity, hence its not audited and logged on commit.
    /// </remarks>
    [Serializable]
    public class DtoWorkItemAudit : CrossDomainDto
    {
        /// <summary>
        /// Defines the identifier of the header that will hold the audit id.
        /// </summary>
        public const string HEADER_WORK_ITEM_AUDIT = "HeaderWorkItemAudit";

        /// <summary>
        /// Initializes a new instance of the <see cref="DtoWorkItemAudit"/> class.
        /// </summary>
        public DtoWorkItemAudit()
        {
            // Each instance gets a fresh WorkItemAuditID at construction, so two audits built
            // separately never share one unless a caller or deserializer overwrites it. TimeStamp
            // is not set here and stays DateTime.MinValue until assigned. TypeIdentifier returns
            // the runtime type name, so a derived audit type reports its own name, not this
            // class's.
            this.WorkItemAuditID = Guid.NewGuid();
        }

        /// <summary>
        /// Gets or sets the work item audit identifier.
        /// </summary>
        /// <value>
        /// The work item audit identifier.
        /// </value>
        public Guid WorkItemAuditID { get; set; }

        /// <summary>
        /// Gets or sets the parent work item ID.
        /// </summary>
        /// <value>
        /// The parent work item ID.
        /// </value>
        public int? ParentWorkItemID { get; set; }

        /// <summary>
        /// Gets or sets the action that was performed on the work item.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        public string Action { get; set; }

        /// <summary>
        /// Gets or sets the work item ID on which the action was performed.
        /// </summary>
        /// <value>
        /// The work item ID.
        /// </value>
        public int WorkItemID { get; set; }

        /// <summary>
        /// Gets or sets the activity instance ID.
        /// </summary>
        /// <value>
        /// The activity instance ID.
        /// </value>
        public int? ActivityInstanceID { get; set; }

        /// <summary>
        /// Gets or sets the name of the activity instance.
        /// </summary>
        /// <value>
        /// The name of the activity instance.
        /// </value>
        public string ActivityInstanceName { get; set; }

        /// <summary>
        /// Gets or sets the session ID on which the action was performed.
        /// </summary>
        /// <value>
        /// The session ID.
        /// </value>
        public Guid? SessionID { get; set; }

        /// <summary>
        /// Gets or sets the list of the documents that were attached on that moment to the work item.
        /// </summary>
        /// <value>
        /// The document list.
        /// </value>
        public string DocumentList { get; set; }

        /// <summary>
        /// Gets or sets the external name of the user.
        /// </summary>
        /// <value>
        /// The external name of the user.
        /// </value>
        public string ExternalUserName { get; set; }

        /// <summary>
        /// Gets or sets the external name of the role.
        /// </summary>
        /// <value>
        /// The external name of the role.
        /// </value>
        public string ExternalRoleName { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the machine name where the action was performed.
        /// </summary>
        /// <value>
        /// The name of the machine.
        /// </value>
        public string MachineName { get; set; }

        /// <summary>
        /// Gets or sets the time stamp of the action.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets the type identifier of the audit.
        /// </summary>
        [Ignore]
        public string TypeIdentifier => this.GetType().Name;
    }
}
