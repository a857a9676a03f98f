using System.IO;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.RT.API.Document;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// Converts document types between their DTO forms and the model.
    /// </summary>
    public interface IDocumentTypeConverter
    {
        /// <summary>
        /// Creates a document type from its definition.
        /// </summary>
        MIVONEXDocumentType ConvertToMIVONEXDocumentType(DtoDocumentTypeDefinition docType, int processID);

        /// <summary>
        /// Converts a document type to a transferable DTO.
        /// </summary>
        DtoDocumentType ConvertToDtoDocumentType(MIVONEXDocumentType docType);

        /// <summary>
        /// Reads an exported document type definition from a JSON stream.
        /// </summary>
        DtoDocumentTypeDefinition DeserializeExportedDocumentType(Stream docTypeStream);

        /// <summary>
        /// Recovers the document type definition from a DTO document.
        /// </summary>
        DtoDocumentTypeDefinition RecoverTypeFromDtoDocument(DtoDocument document);
    }
}
