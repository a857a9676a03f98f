/*
 * Declares setting up a storage from document storage connection information.
 */
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces
{
    public interface IDynamicStorage
    {
        void Initialize(DTODocumentStorageConnection storageInfo);
    }
}
