using System;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Describes a location that has an image.
    /// </summary>
    public class MIVONEXImageBasedPageLocation : MIVONEXPageLocation
    {
        /// <summary>
        /// Sets no values. Only code inside this assembly can create an instance without a media
        /// ID.
        /// </summary>
        internal MIVONEXImageBasedPageLocation()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEX.RT.API.Document.MIVONEXImageBasedPageLocation"/> class with the specified media ID and frame index.
        /// </summary>
        /// <param name="mediaID">The <see cref="System.Guid"/> of the media (image) that is the basic for the object.</param>
        /// <param name="mediaFrameIndex">The media frame index.</param>
        public MIVONEXImageBasedPageLocation(Guid mediaID, Int32 mediaFrameIndex)
            : base(mediaID)
        {
            // Only the frame index is set here. XRes, YRes, Width and Height stay unset until they
            // are assigned.
            MediaFrameIndex = mediaFrameIndex;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEX.RT.API.Document.MIVONEXImageBasedPageLocation"/> class.
        /// </summary>
        /// <param name="mediaID">The media ID.</param>
        /// <param name="mediaFrameIndex">Index of the media frame.</param>
        /// <param name="xResolution">The x resolution.</param>
        /// <param name="yResolution">The y resolution.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public MIVONEXImageBasedPageLocation(Guid mediaID, Int32 mediaFrameIndex, Double xResolution, Double yResolution, Int32 width, Int32 height)
            : this(mediaID, mediaFrameIndex)
        {
            // Chains to the two-argument constructor, so the media ID and frame index are set
            // before the resolution and size.
            XRes = xResolution;
            YRes = yResolution;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Gets or sets the frame index of the image.
        /// </summary>
        public Int32 MediaFrameIndex
        {
            // The store key is "FrameIndex", not the property name. Stored values are read and
            // written under this key, so renaming it to match the property would lose them.
            get { return GetValue<Int32>("FrameIndex"); }
            set { SetValue("FrameIndex", value); }
        }

        /// <summary>
        /// Gets or sets the X resolution of the image.
        /// </summary>
        /// <remarks>
        /// The values are typically defined by the scanner when digitizing a paper document and stored in the image 
        /// itself. The image is optimal for operating at this resolution so using another resolution makes the image 
        /// too large or too small for the monitor size. 
        /// </remarks>
        public Double? XRes
        {
            // Declared nullable, unlike MediaFrameIndex, so it can hold null when no resolution
            // has been given.
            get { return GetValue<Double?>("XRes"); }
            set { SetValue("XRes", value); }
        }

        /// <summary>
        /// Gets or sets the Y resolution of the image.
        /// </summary>
        /// <remarks>
        /// The values are typically defined by the scanner when digitizing a paper document and stored in the image 
        /// itself. The image is optimal for operating at this resolution so using another resolution makes the image 
        /// too large or too small for the monitor size. 
        /// </remarks>
        public Double? YRes
        {
            get { return GetValue<Double?>("YRes"); }
            set { SetValue("YRes", value); }
        }

        /// <summary>
        /// Gets or sets the width of the image.
        /// </summary>
        /// <remarks>
        /// The values are typically defined by the scanner when digitizing a paper document and stored in the image 
        /// itself.
        /// </remarks>
        public Int32? Width
        {
            // Nullable like the resolutions. The two-argument constructor never assigns Width or
            // Height.
            get { return GetValue<Int32?>("Width"); }
            set { SetValue("Width", value); }
        }

        /// <summary>
        /// Gets or sets the height of the image.
        /// </summary>
        /// <remarks>
        /// The values are typically defined by the scanner when digitizing a paper document and stored in the image 
        /// itself.
        /// </remarks>
        public Int32? Height
        {
            get { return GetValue<Int32?>("Height"); }
            set { SetValue("Height", value); }
        }
    }
}
