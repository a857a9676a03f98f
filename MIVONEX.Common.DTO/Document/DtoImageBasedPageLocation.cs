namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// PageLocation for image based documents
    /// </summary>
    public class DtoImageBasedPageLocation : DtoPageLocation
    {
        /// <summary>
        /// If a media is sent containing an animated gif or a multi-page tiff etc. this index indicates which frame of the media this corresponds to.
        /// Defaults to 0, indicating the first frame in a multi-frame image.
        /// </summary>
        public int MediaFrameIndex { get; set; }

        /// <summary>
        /// The X resolution for the image media, in DPI.
        /// </summary>
        public double? XRes { get; set; }

        /// <summary>
        /// The Y resolution for the image media, in DPI.
        /// </summary>
        public double? YRes { get; set; }

        /// <summary>
        /// The media frame's Width in pixels.
        /// </summary>
        public int? Width { get; set; }

        /// <summary>
        /// The media frame's height in pixels.
        /// </summary>
        public int? Height { get; set; }
    }
}
