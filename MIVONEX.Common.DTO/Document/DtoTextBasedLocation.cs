namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// DtoLocation for the start position of some characters in a plain text file or the text in a document converted to a textual form.
    /// </summary>
    public class DtoTextBasedLocation : DtoLocation
    {
        /// <summary>
        /// The length of the text - in characters.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// The character offset (in regard to the text buffer in the referenced Media object) of where the captured text was read.
        /// If the Anchor is set, then this should be the character offset of the anchor in the media.
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// The anchor (or search term) that was used to locate the captured text.
        /// </summary>
        public string Anchor { get; set; }
    }
}
