/*
 * Declares CRUD over document storage connection records keyed by an int id; one upsert method
 * covers insert and update and returns the connection.
 */
using MIVONEX.Common.DTO;
using System.Collections.Generic;
using System.Net.Http;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IDocumentStoragesStorage
    {
        DTODocumentStorageConnection GetStorageInfo(int storageID);

        DTODocumentStorageConnection UpsertDocumentStorageConnection(DTODocumentStorageConnection connection);

        IList<DTODocumentStorageConnection> GetAvailableDocumentStorages();

        void RemoveDocumentStorage(int id);
    }
}
