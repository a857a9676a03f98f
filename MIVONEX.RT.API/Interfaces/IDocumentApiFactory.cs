using MIVONEX.Common.Interfaces.Document;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// Entry point of the document API.
    /// </summary>
    public interface IDocumentApiFactory
    {
        /// <summary>
        /// Creates the document factory.
        /// </summary>
        IDocumentFactory CreateDocumentFactory();

        /// <summary>
        /// Creates the media type service.
        /// </summary>
        ISTGMediaTypeService CreateMediaTypeService();

        /// <summary>
        /// Creates the document converter.
        /// </summary>
        IDocumentConverter CreateDocumentConverter();
    }
}
