using System.Collections.Generic;
using System.Threading.Tasks;
using MIVONEX.Common.DTO.Document;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// The configuration service calls the event-driven API uses.
    /// </summary>
    public interface IConfigurationService
    {
        /// <summary>
        /// MIVONEXConfiguration calls this through the interface and wraps the returned list
        /// read-only.
        /// </summary>
        IList<DtoDocumentType> LoadDocumentTypesForProcess(int processId);
        Task<IList<DtoDocumentType>> LoadDocumentTypesForProcessAsync(int processId);
    }
}
