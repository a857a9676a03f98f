using System.Linq;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent factory, which can be used to create new instances of document class using IOC container.
    /// </summary>
    public interface ISTGDocumentFactory
    {
        /// <summary>
        /// Loads document from the workitem definition.
        /// </summary>
        /// <param name="workItem">Workitem definition.</param>
        /// <param name="docLoadingConfig">Document loading configuration for this thread or null</param>
        /// <returns>Document instance with specified workitem.</returns>
        ISTGDocument Load(DtoWorkItemData workItem, DtoDocumentLoadingConfiguration docLoadingConfig=null);
    }
}
