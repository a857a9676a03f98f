namespace MIVONEX.RT.API.Document
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using MIVONEX.RT.API.Document.Model;
    using MIVONEX.Common.Interfaces.Document.Modification;

    /// <summary>
    /// Base class for <see cref="MIVONEXField"/>´s and <see cref="MIVONEXCell"/>´s location and alternative
    /// locations property.
    /// </summary>
    /// <remarks>Note that this class is only used for serialization purposes</remarks>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1012:AbstractTypesShouldNotHaveConstructors",
        Justification = "Required for serialization")]
    public abstract class MIVONEXLocation : ModelObject
    {
        /// <summary>
        /// Required by deserialization
        /// </summary>
        protected MIVONEXLocation()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXLocation"/> class.
        /// </summary>
        /// <param name="mediaId">The id of the media that contains the location.</param>
        public MIVONEXLocation(Guid mediaId)
        {
            // Stored through the internal setter as a string; see MediaId.
            this.MediaId = mediaId;
        }

        /// <summary>
        /// Gets or sets the Id of the media containing the location.
        /// </summary>
        /// <value>
        /// The media Id.
        /// </value>
        public Guid MediaId
        {
            // Guid(string) throws ArgumentNullException when no id is stored and FormatException
            // when the text is not a valid GUID. MIVONEXMedia.ID maps a missing value to
            // Guid.Empty instead.
            get { return new Guid(this.GetValue<string>("MediaId")); }
            internal set { this.SetValue("MediaId", value.ToString()); }
        }

        /// <summary>
        /// Used for storing the Owner Field´s id if available. This method is called during serialization. See <see cref="DocumentSerializer"/>.
        /// </summary>
        /// <returns>The owner field name</returns>
        /// <remarks>This method is only used during serialization and is NOT part of the public API</remarks>
        protected internal string getOwnerField()
        {
            IModificationListener listener = null;
            // An owner is reported only when exactly one listener exists. With zero listeners,
            // several listeners, or a single listener that is not a MIVONEXField, the result is an
            // empty string.
            if (ModificationListeners.Count == 1)
            {
                listener = ModificationListeners.First();
            }

            if (listener != null)
            {
                MIVONEXField f = listener as MIVONEXField;
                if (f != null)
                {
                    return f.FieldName;
                }
            }

            return string.Empty;
        }
    }
}
