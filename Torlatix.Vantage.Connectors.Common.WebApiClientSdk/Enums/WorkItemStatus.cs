namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Enums
{
    /// <summary>
    /// The state of a work item; converted by name from MIVONEX.Common.DTO.DtoWorkItemStatus.
    /// </summary>
    public enum WorkItemStatus
    {
        /// <summary>
        /// Names must match DtoWorkItemStatus, since conversion goes by name.
        /// </summary>
        Ready,
        Locked,
        Deleted,
        Error,
        Reserved,
        Done,
        WaitingMerge,
        SuspendedNoConditionalRouteMatched,
    }
}
