using System;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Describes a location that has a time base.
    /// </summary>
    public class MIVONEXTimeBasedLocation : MIVONEXLocation
    {
        internal MIVONEXTimeBasedLocation()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEX.RT.API.Document.MIVONEXTimeBasedLocation"/> class with the specified media ID.
        /// </summary>
        /// <param name="mediaId">The media ID.</param>
        internal MIVONEXTimeBasedLocation(Guid mediaId)
            : base(mediaId)
        { }

        /// <summary>
        /// Gets or sets the start time of the location.
        /// </summary>
        public TimeSpan StartTime
        {
            // Stored as Int64 ticks of 100 ns each. A start of 1.5 seconds is stored as 15000000
            // and read back as the same TimeSpan.
            get { return new TimeSpan(GetValue<Int64>("StartTime")); }
            set { SetValue("StartTime", value.Ticks); }
        }

        /// <summary>
        /// Gets or sets the duration of the location.
        /// </summary>
        public Int32 Duration
        {
            // Stored as a plain Int32 with no tick conversion, unlike StartTime.
            get { return GetValue<Int32>("Duration"); }
            set { SetValue("Duration", value); }
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // Fixed text when not loaded. The owner field name is added only when it is non-empty.
            if (IsLoaded == false)
            {
                return "Time based location is not loaded";
            }

            String field = getOwnerField();
            if (String.IsNullOrEmpty(field))
            {
                return "Time Based Location";
            }
            else
            {
                return String.Format("Time Based Location (Field: {0})", field);
            }
        }
    }
}
