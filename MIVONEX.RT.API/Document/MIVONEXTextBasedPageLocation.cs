using System;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Describes a location that has a text base.
    /// </summary>
    public class MIVONEXTextBasedPageLocation : MIVONEXPageLocation
    {
        /// <summary>
        /// Sets no media ID. Only code inside this assembly can create an instance this way.
        /// </summary>
        internal MIVONEXTextBasedPageLocation()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEX.RT.API.Document.MIVONEXTextBasedPageLocation"/> class with the specified media ID.
        /// </summary>
        /// <param name="mediaId">The media ID.</param>
        public MIVONEXTextBasedPageLocation(Guid mediaId)
            : base(mediaId)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEX.RT.API.Document.MIVONEXTextBasedPageLocation"/> class.
        /// </summary>
        /// <param name="mediaId">The media ID.</param>
        /// <param name="anchor">The anchor.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="length">The length.</param>
        public MIVONEXTextBasedPageLocation(Guid mediaId, String anchor, Int32 offset, Int32 length)
            : this(mediaId)
        {
            // Assigned after the chained constructor has set the media ID. Each value goes into
            // the store under its own key.
            Anchor = anchor;
            Offset = offset;
            Length = length;
        }

        /// <summary>
        /// Gets or sets the length of the location.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public Int32 Length
        {
            // This class derives from MIVONEXPageLocation, not MIVONEXTextBasedLocation. For that
            // reason Length, Offset and Anchor are declared again here with the same keys.
            get { return GetValue<Int32>("Length"); }
            set { SetValue("Length", value); }
        }

        /// <summary>
        /// Gets or sets the offset of the locations.
        /// </summary>
        /// <value>
        /// The offset.
        /// </value>
        public Int32 Offset
        {
            get { return GetValue<Int32>("Offset"); }
            set { SetValue("Offset", value); }
        }

        /// <summary>
        /// Gets or sets the anchor of the location.
        /// </summary>
        /// <value>
        /// The anchor.
        /// </value>
        public String Anchor
        {
            get { return GetValue<String>("Anchor"); }
            set { SetValue("Anchor", value); }
        }
    }
}
