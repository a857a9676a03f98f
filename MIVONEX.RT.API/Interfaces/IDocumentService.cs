using System;
using MIVONEX.RT.API.Document.Model;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// The document service client as the RT API uses it.
    /// </summary>
    public interface IDocumentService : MIVONEX.Common.Interfaces.Services.IDocumentService
    {
        /// <summary>
        /// Adds the document structure data to the transaction with this ID.
        /// </summary>
        void AppendTransactionalAction(Guid transactionID, DocumentStructureData docStructure);
    }
}
