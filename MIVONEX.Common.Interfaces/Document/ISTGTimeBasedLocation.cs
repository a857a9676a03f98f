using System;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent a source of field that is defined by time interval, for example in audio file.
    /// </summary>
    public interface ISTGTimeBasedLocation : ISTGLocation, IModificationSubject
    {
        /// <summary>
        /// Gets or sets a start time of the word.
        /// </summary>
        TimeSpan StartTime { get; set; }

        /// <summary>
        /// Gets or sets a duration in miliseconds.
        /// </summary>
        Int32 Duration { get; set; }
    }
}
