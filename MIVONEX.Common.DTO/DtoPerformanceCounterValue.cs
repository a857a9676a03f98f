using System;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Could represent a some in datetime typically used by the MIVONEX Performance Monitoring Services
    /// to capture counters and was necessitated by the need to visually display the counter over time.
    /// </summary>
    public class DtoPerformanceCounterValue
    {
        /// <summary>
        /// The date and time the entry was captured.
        /// </summary>
        public DateTime CapturedAt { get; set; }

        /// <summary>
        /// The Value of the counter at a certain point in time.
        /// </summary>
        public float Value { get; set; }
    }
}
