namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Enums
{
    /// <summary>
    /// The execution type of an activity instance; converted by name from MIVONEX.Common.DTO.DtoActivityExecutionType.
    /// </summary>
    public enum ActivityExecutionType
    {
        /// <summary>
        /// Names must match the DTO enum's, since conversion goes by name.
        /// </summary>
        TimeDriven,
        DocumentDriven,
        External,
        System,
        Agent,
        EventDrivenInitializer,
        EventDrivenResponder,
    }
}
