namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Enums
{
    /// <summary>
    /// The state of an event-driven notification; converted by name from MIVONEX.Common.DTO.EventDriven.DtoNotificationStatus.
    /// </summary>
    public enum NotificationStatus
    {
        /// <summary>
        /// Names must match DtoNotificationStatus, since conversion goes by name.
        /// </summary>
        Ready,
        Locked,
    }
}
