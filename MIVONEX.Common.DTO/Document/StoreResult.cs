/*
 * Holds a success flag and counts of inserted or updated media and documents, and of inserted work
 * items.
 */
namespace MIVONEX.Common.DTO.Document
{
    public class StoreResult
    {
        public bool Success { get; set; }
        public int MediaInserted { get; set; }
        public int MediaUpdated { get; set; }
        public int DocumentsInserted { get; set; }
        public int DocumentsUpdated { get; set; }
        public int WorkItemsInserted { get; set; }
    }
}
