using System;
using System.Diagnostics.CodeAnalysis;


namespace MIVONEX.Common.DTO.MIVONEXSystem
{
    /// <summary>
    /// Holds six counters for one activity type: available and error counts per minute, hour and
    /// day.
    /// </summary>
    [Serializable]
    public class DtoActivityStatusInfo
    {
        /// <summary>
        /// Represents the number of available work items per minute
        /// </summary>
        public const string WORK_ITEMS_PER_MINUTE = "WPM";
        /// <summary>
        /// Represents the number of available work items per hour
        /// </summary>
        public const string WORK_ITEMS_PER_HOUR = "WPH";
        /// <summary>
        /// Represents the number of available work items per day
        /// </summary>
        public const string WORK_ITEMS_PER_DAY = "WPD";


        /// <summary>
        /// Error counterparts of the three rates above. These strings become each counter's Name,
        /// so changing them changes how the counters are identified.
        /// </summary>
        public const string ERROR_WORK_ITEMS_PER_MINUTE = "EWPM";
        public const string ERROR_WORK_ITEMS_PER_HOUR = "EWPH";
        public const string ERROR_WORK_ITEMS_PER_DAY = "EWPD";

        /// <summary>
        /// There is no parameterless constructor, so every instance needs an activity type id.
        /// </summary>
        public DtoActivityStatusInfo(int activityTypeId)
        {
            ActivityName = string.Empty;
            ActivityVersion = string.Empty;
            // Each counter is tagged with the same activity type id and its matching constant
            // name, and starts at 0. The properties are never null after construction.
            WorkItemsPerDay = new DtoResourceStatusCounters() { ResourceIdentifier = activityTypeId, Name = WORK_ITEMS_PER_DAY, Value = 0 };
            WorkItemsPerHour = new DtoResourceStatusCounters() { ResourceIdentifier = activityTypeId, Name = WORK_ITEMS_PER_HOUR, Value = 0 };
            WorkItemsPerMinute = new DtoResourceStatusCounters() { ResourceIdentifier = activityTypeId, Name = WORK_ITEMS_PER_MINUTE, Value = 0 };
            ErrorWorkItemsPerDay = new DtoResourceStatusCounters() { ResourceIdentifier = activityTypeId, Name = ERROR_WORK_ITEMS_PER_DAY, Value = 0 };
            ErrorWorkItemsPerHour = new DtoResourceStatusCounters() { ResourceIdentifier = activityTypeId, Name = ERROR_WORK_ITEMS_PER_HOUR, Value = 0 };
            ErrorWorkItemsPerMinute = new DtoResourceStatusCounters() { ResourceIdentifier = activityTypeId, Name = ERROR_WORK_ITEMS_PER_MINUTE, Value = 0 };
        }
       
        /// <summary>
        /// The name of the activity for which the metrics are retrieved.
        /// </summary>
        public string ActivityName { get; set; }
        /// <summary>
        /// Represents the version of the activity for which the metrics are retrieved
        /// </summary>
        public string ActivityVersion { get; set; }
        /// <summary>
        /// Represents the number of available work items per minute
        /// </summary>
        public DtoResourceStatusCounters WorkItemsPerMinute { get; set; }
        /// <summary>
        /// Represents the number of available work items per hour
        /// </summary>
        public DtoResourceStatusCounters WorkItemsPerHour { get; set; }
        /// <summary>
        /// Represents the number of available work items per day
        /// </summary>
        public DtoResourceStatusCounters WorkItemsPerDay { get; set; }


        /// <summary>
        /// These are set up in the constructor in the same way as the three available-item
        /// counters.
        /// </summary>
        public DtoResourceStatusCounters ErrorWorkItemsPerMinute { get; set; }
        public DtoResourceStatusCounters ErrorWorkItemsPerHour { get; set; }
        public DtoResourceStatusCounters ErrorWorkItemsPerDay { get; set; }
    }
}
