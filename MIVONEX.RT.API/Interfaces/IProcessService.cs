using System.Threading.Tasks;
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// The process service client as the RT API uses it.
    /// </summary>
    public interface IProcessService : MIVONEX.Common.Interfaces.Services.IProcessService
    {
        Task<string> PingAsync();
        /// <summary>
        /// Creates the work item as a child of the given parent work item.
        /// </summary>
        DtoWorkItemData CreateWorkItem(DtoWorkItemData workItem, int parentWorkItemID);
    }
}
