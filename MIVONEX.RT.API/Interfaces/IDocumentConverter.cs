using MIVONEX.RT.API.Document;
using MIVONEX.RT.API.Document.Conversion;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// Converts documents to DTO packages and back.
    /// </summary>
    public interface IDocumentConverter
    {
        /// <summary>
        /// Creates a new document from exported document data.
        /// </summary>
        MIVONEXDocument ConvertToMIVONEXDocument(DtoExportedDocumentData data);

        /// <summary>
        /// Exports a document to a DTO package.
        /// </summary>
        DtoExportedDocumentData ConvertToDtoDocumentPackage(MIVONEXDocument mivonexDocument, ExportPackageConversionOptions options);
    }
}
