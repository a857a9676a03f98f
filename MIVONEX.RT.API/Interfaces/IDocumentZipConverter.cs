using System.IO;
using MIVONEX.RT.API.Document.Conversion;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// Writes exported document data to a zip package and reads it back.
    /// </summary>
    public interface IDocumentZipConverter
    {
        /// <summary>
        /// Writes the document package as zip into the output stream.
        /// </summary>
        void CreateDocumentZip(Stream outputStream, DtoExportedDocumentData data);

        /// <summary>
        /// Reads a document package from a zip stream.
        /// </summary>
        DtoExportedDocumentData LoadDocumentZip(Stream stream);
    }
}
