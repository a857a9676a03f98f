namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// PageLocation for generic text based documents. This will be either text within a document (for things like Word or RTF) or the IndexPosition of a character in a text file.
    /// </summary>
    public class DtoTextBasedPageLocation : DtoPageLocation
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
