namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Used for serialization purposes
    /// </summary>
    public class DtoDocumentDataWorkItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoDocumentDataWorkItem"/> class.
        /// </summary>
        public DtoDocumentDataWorkItem()
        {
        }

        /// <summary>
        /// Gets or sets the document data.
        /// </summary>
        /// <value>
        /// The document data.
        /// </value>
        public DtoDocumentData DocumentData
        {
            // Both references start null. Nothing here ties WorkItem to
            // DocumentData.WorkItemIdentifier.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the work item data.
        /// </summary>
        /// <value>
        /// The work item data.
        /// </value>
        public DtoWorkItemData WorkItem
        {
            get;
            set;
        }
    }
}
