using MIVONEX.Common.DTO;
using MIVONEX.RT.API.Document;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// Creates or loads the root document of a work item.
    /// </summary>
    public interface IDocumentFactory
    {
        /// <summary>
        /// Creates a new document in the scope of the given work item.
        /// </summary>
        MIVONEXDocument CreateMIVONEXDoc(DtoWorkItemData workItem);

        /// <summary>
        /// Loads the document of the given work item.
        /// </summary>
        MIVONEXDocument LoadDocument(DtoWorkItemData workItem, DtoDocumentLoadingConfiguration docLoadingConfig = null);
    }
}
