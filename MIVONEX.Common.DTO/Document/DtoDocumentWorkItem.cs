namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// Container for a work item and its associated document
    /// </summary>
    public class DtoDocumentWorkItem
    {
        /// <summary>
        /// The associated document
        /// </summary>
        public DtoDocument Document { get; set; }

        /// <summary>
        /// The work item itself.
        /// </summary>
        public DtoWorkItemData WorkItem { get; set; }
    }
}
