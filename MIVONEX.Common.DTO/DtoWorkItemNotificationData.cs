namespace MIVONEX.Common.DTO
{
    ///<summary>
    /// Contains information about a work item - this is used when doing notification since we don't want to pass back and
    /// of the actual custom data (that would literaly bog the system down with overhead).
    ///</summary>
    public class DtoWorkItemNotificationData
    {
        /// <summary>
        /// Gets or sets the ID of the work item.
        /// </summary>
        public int WorkItemID { get; set; }

        /// <summary>
        /// Gets or sets the ID of the process the work item belongs to.
        /// </summary>
        public int ProcessID { get; set; }

        /// <summary>
        /// Gets or sets the ID of the activity the work item belongs to.
        /// </summary>
        public int ActivityInstanceID { get; set; }

        /// <summary>
        /// Gets or sets the ID of the previous activity. This field is used only for work items stored in queues, due to the ability of the
        /// activity instances to assign its work item to queues before transitioning to another instance, in which case no queue will be linked to the work items.
        /// </summary>
        public int? PreviousActivityInstanceID { get; set; }

        /// <summary>
        /// Gets or sets the work item in progress status.
        /// </summary>
        public DtoWorkItemStatus Status { get; set; }
    }
}
