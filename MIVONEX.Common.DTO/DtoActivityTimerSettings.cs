/*
 * Describes when a timed activity runs: Mode picks the schedule kind, and the object keeps one
 * settings object for each kind. The constructor creates all four, so each one exists even when
 * Mode does not use it.
 */
using System.Xml.Serialization;

namespace MIVONEX.Common.DTO
{
    [XmlRoot("TimerSettings")]
    public class DtoActivityTimerSettings
    {
        public DtoActivityTimerSettings()
        {
            Mode = DtoTimerMode.Continuous;
            ContinousProperties = new DtoContinuous();
            DailyProperties = new DtoDaily();
            WeeklyProperties = new DtoWeekly();
            MonthlyProperties = new DtoMonthly();
        }

        [XmlAttribute]
        public DtoTimerMode Mode { get; set; }

        /// <summary>
        /// IsNullable false means that a null value leaves the element out rather than writing it
        /// as nil.
        /// </summary>
        [XmlElement("Continuous", IsNullable = false)]
        public DtoContinuous ContinousProperties { get; set; }

        [XmlElement("Daily", IsNullable = false)]
        public DtoDaily DailyProperties { get; set; }

        [XmlElement("Weekly", IsNullable = false)]
        public DtoWeekly WeeklyProperties { get; set; }

        [XmlElement("Monthly", IsNullable = false)]
        public DtoMonthly MonthlyProperties { get; set; }
    }
}
