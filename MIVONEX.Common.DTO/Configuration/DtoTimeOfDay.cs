using System;
using System.Linq;

namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// Represent a time of the day e.g from 08:00 to 12:00
    /// </summary>
    public class DtoTimeOfDay
    {
        // These fields are private, public getter and setter assure default behaviour
        /// <summary>
        /// Hour
        /// </summary>
        private int _hour;
        /// <summary>
        /// Minute
        /// </summary>
        private int _minute;

        /// <summary>
        /// Seconds
        /// </summary>
        private int _second;

        /// <summary>
        /// Initializes a new instance of the DtoTimeOfDay
        /// </summary>
        public DtoTimeOfDay()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DtoTimeOfDay
        /// </summary>
        /// <param name="hour">Initial hour value.</param>
        /// <param name="minute">Initial minute value.</param>
        /// <param name="second">Initial second value.</param>
        public DtoTimeOfDay(int hour, int minute, int second)
        {
            // The properties are set through their setters, so values wrap instead of being stored
            // raw. For example, (25, 61, 75) becomes 01:01:15.
            this.Hour = hour;
            this.Minute = minute;
            this.Second = second;
        }

        /// <summary>
        /// Converts a DateTime object into DtoTimeOfDay object. The original object looses the date information.
        /// </summary>
        /// <param name="dateTime">DT object from which we need the time part.</param>
        /// <returns>DtoTimeOfDay object with values in DateTime.</returns>
        public static DtoTimeOfDay FromDateTime(DateTime dateTime)
        {
            // DateTime parts are already in range, so nothing wraps here. Milliseconds and the
            // date are dropped.
            return new DtoTimeOfDay(dateTime.Hour, dateTime.Minute, dateTime.Second);
        }

        /// <summary>
        /// Gets or sets the hour.
        /// </summary>
        /// <remarks>
        /// We ensure that this property is always in accordance with 24 hour convention.
        /// </remarks>
        public int Hour
        {
            // Overflow never carries into the next unit. Setting Minute to 61 gives 1 and leaves
            // Hour as it was.
            get { return this._hour % 24; }
            // The C# remainder keeps the sign of the dividend, so -1 stays -1 rather than becoming
            // 23.
            set { this._hour = value % 24; }
        }

        /// <summary>
        /// Gets or sets the minute.
        /// </summary>
        /// <remarks>
        /// We ensure that this property is always in accordance with convention (60 minutes == 1 hour).
        /// </remarks>
        public int Minute
        {
            get { return this._minute % 60; }
            set { this._minute = value % 60; }
        }

        /// <summary>
        /// Gets or sets the second.
        /// </summary>
        /// <remarks>
        /// We ensure that this property is always in accordance with convention (60 seconds == 1 minute).
        /// </remarks>
        public int Second
        {
            get { return this._second % 60; }
            set { this._second = value % 60; }
        }
    }
}
