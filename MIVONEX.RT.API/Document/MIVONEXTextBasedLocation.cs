using System;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Describes a location that has a text base.
    /// </summary>
    public class MIVONEXTextBasedLocation : MIVONEXLocation
    {
        /// <summary>
        /// Sets no media ID. Only code inside this assembly can create an instance this way.
        /// </summary>
        internal MIVONEXTextBasedLocation()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEX.RT.API.Document.MIVONEXTextBasedLocation"/> class with the specified media ID.
        /// </summary>
        /// <param name="mediaId">The media ID.</param>
        public MIVONEXTextBasedLocation(Guid mediaId)
            : base(mediaId)
        { }

        /// <summary>
        /// Gets or sets the length of the location.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public Int32 Length
        {
            // The keys "Length", "Offset" and "Anchor" are the same ones
            // MIVONEXTextBasedPageLocation uses.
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

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // An unloaded location returns fixed text at once, so getOwnerField is reached only
            // when IsLoaded is true.
            if (IsLoaded == false)
            {
                return "Text based location is not loaded";
            }

            String field = getOwnerField();
            // A null or empty owner field gives the bare label. Otherwise the field name is shown
            // in brackets, as in "Text Based Location (Field: Name)".
            if (String.IsNullOrEmpty(field))
            {
                return "Text Based Location";
            }
            else
            {
                return String.Format("Text Based Location (Field: {0})", field);
            }
        }
    }
}
