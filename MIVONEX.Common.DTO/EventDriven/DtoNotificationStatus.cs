/*
 * Notification states; Ready is 0, so a new value defaults to it.
 */
namespace MIVONEX.Common.DTO.EventDriven
{
    public enum DtoNotificationStatus
    {
        Ready,
        Locked,
    }
}
