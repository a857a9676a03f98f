/*
 * Client callback that receives one event-driven notification as a single DTO.
 */
using MIVONEX.Common.DTO.EventDriven;

namespace MIVONEX.Common.Interfaces.Signaling
{
    public interface IEventDrivenNotificationSignalingContract
    {
        void OnEventNotification( DtoEventDrivenNotification notification );
    }
}
