using System;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// A location on a document, this is mostly used to denote original capture positions (for example when we have read a table using OCR).
    /// </summary>
    public abstract class DtoPageLocation
    {
        /// <summary>
        /// The id of the media object that was the source of the capture text.
        /// </summary>
        public Guid MediaID { get; set; }

        /// <summary>
        /// The id of the DtoPage that the location pertains to.
        /// </summary>
        public Guid PageID { get; set; }
    }
}
