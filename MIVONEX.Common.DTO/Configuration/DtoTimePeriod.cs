using System.Linq;

namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// A DtoTimePeriod defines a period of time on a given day of the week. This provides a recurring time period that defines an event over a period of time.
    /// For example you can define the office hours of an organization by setting a preset period of time from the time the office opens until it closes defining this as a sequence
    /// of time periods operating over all days of the week.
    /// </summary>
    public class DtoTimePeriod
    {
        /// <summary>
        /// The time the time period starts.
        /// </summary>
        public DtoTimeOfDay From { get; set; }

        /// <summary>
        /// The time the time period ends.
        /// </summary>
        public DtoTimeOfDay To { get; set; }

        /// <summary>
        /// The day of the week the period should occur on.
        /// </summary>
        public DtoWeekDay Day { get; set; }
    }
}
