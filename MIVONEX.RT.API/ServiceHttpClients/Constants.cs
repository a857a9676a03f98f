namespace MIVONEX.RT.API.ServiceHttpClients
{
    /// <summary>
    /// Relative paths and query parameter names of the event-driven service calls.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Event-driven calls on the configuration service.
        /// </summary>
        internal static class EventDrivenConfigSvcEndPoints
        {
            /// <summary>
            /// The path is relative to the versioned configuration base address and has no leading
            /// slash.
            /// </summary>
            public const string PingEndPoint = "EventDrivenActivities/Ping";
        }

        /// <summary>
        /// Event-driven calls on the process service.
        /// </summary>
        internal static class EventDrivenProcessSvcEndPoints
        {
            /// <summary>
            /// The path is relative to the process service base address.
            /// </summary>
            public const string PingEndPoint = "EventDrivenNotifications/Ping";
        }

        /// <summary>
        /// Query parameters that select activity instances (named as in DtoActivitySelector.ToQuery()).
        /// </summary>
        internal static class ActivityEndPoints
        {
            /// <summary>
            /// These values are the query keys the service receives. Renaming one breaks matching
            /// with queries built by DtoActivitySelector.ToQuery().
            /// </summary>
            public const string ProcessIdQueryParam = "ProcessId";
            public const string ActivityInstanceIdQueryParam = "ActivityInstanceId";
            public const string ActivityInstanceIdentifierQueryParam = "ActivityInstanceIdentifier";
        }
    }
}
