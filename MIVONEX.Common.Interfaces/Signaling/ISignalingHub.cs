/*
 * Lets a client join or leave a named signaling group asynchronously.
 */
using System.Threading.Tasks;

namespace MIVONEX.Common.Interfaces.Signaling
{
    public interface ISignalingHub
    {
        Task JoinGroup(string groupName);
        Task LeaveGroup(string groupName);
    }
}
