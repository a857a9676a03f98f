using System;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// DtoPageLocation for an audio or video file - indicating the offset in time into the media file.
    /// </summary>
    public class DtoTimeBasedPageLocation : DtoPageLocation
    {
        /// <summary>
        /// The starting time of the item in relation to the media buffer.
        /// </summary>
        public TimeSpan StartTime { get; set; }

        /// <summary>
        /// The duration of the item in number of milliseconds.
        /// </summary>
        public int Duration { get; set; }
    }
}
