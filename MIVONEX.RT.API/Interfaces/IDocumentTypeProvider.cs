using MIVONEX.Common.DTO.Document;
using MIVONEX.RT.API.Document;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// Supplies the document types of a document.
    /// </summary>
    internal interface IDocumentTypeProvider
    {
        /// <summary>
        /// Loads the document type of the given DTO document.
        /// </summary>
        MIVONEXDocumentType LoadDocumentType(DtoDocument document, int processId);

        /// <summary>
        /// Loads the document type by its name.
        /// </summary>
        MIVONEXDocumentType LoadDocumentType(string documentTypeName, int processId);
    }
}
