using System;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Describes a location that has a time base.
    /// </summary>
    public class MIVONEXTimeBasedPageLocation : MIVONEXPageLocation
    {
        internal MIVONEXTimeBasedPageLocation()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEX.RT.API.Document.MIVONEXTimeBasedPageLocation"/> class with the specified media ID.
        /// </summary>
        /// <param name="mediaId">The media ID.</param>
        public MIVONEXTimeBasedPageLocation(Guid mediaId)
            : base(mediaId)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEX.RT.API.Document.MIVONEXTimeBasedPageLocation"/> class.
        /// </summary>
        /// <param name="mediaId">The media ID.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="duration">The duration.</param>
        public MIVONEXTimeBasedPageLocation(Guid mediaId, TimeSpan startTime, Int32 duration)
            : this(mediaId)
        {
            // Set after the chained constructor has stored the media ID.
            StartTime = startTime;
            Duration = duration;
        }

        /// <summary>
        /// Gets or sets the start time of the location.
        /// </summary>
        public TimeSpan StartTime
        {
            // Kept as ticks with the same key as MIVONEXTimeBasedLocation, which this class does
            // not derive from. Two minutes is stored as 1200000000.
            get { return new TimeSpan(GetValue<Int64>("StartTime")); }
            set { SetValue("StartTime", value.Ticks); }
        }

        /// <summary>
        /// Gets or sets the duration of the location.
        /// </summary>
        public Int32 Duration
        {
            // Int32, not ticks. No unit conversion is applied on get or set.
            get { return GetValue<Int32>("Duration"); }
            set { SetValue("Duration", value); }
        }
    }
}
