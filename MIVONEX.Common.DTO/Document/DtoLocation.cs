using System;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// A location on a document, this is mostly used to denote original capture positions of a piece of captured text (for example when verifying it).
    /// </summary>
    public abstract class DtoLocation
    {
        /// <summary>
        /// The unique guid of the media object the location pertains to.
        /// </summary>
        public Guid MediaID { get; set; }

        /// <summary>
        /// The type of location (will be 'ImageBased' or 'TextBased');
        /// </summary>
        public string Type { get; set; }
    }
}
