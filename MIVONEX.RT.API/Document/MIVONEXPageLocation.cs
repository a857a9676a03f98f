namespace MIVONEX.RT.API.Document
{
    using System;
    using System.Linq;
    using MIVONEX.RT.API.Document.Model;
    using MIVONEX.Common.Interfaces.Document.Modification;

    /// <summary>
    /// Base class for page related <see cref="MIVONEXField"/> locations, as page level fields and all
    /// related <see cref="MIVONEXCell"/>s.
    /// </summary>
    public abstract class MIVONEXPageLocation : ModelObject
    {
        /// <summary>
        /// Required by deserialization
        /// </summary>
        protected MIVONEXPageLocation()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXPageLocation"/> class.
        /// </summary>
        /// <param name="mediaId">The id of the media that contains the location.</param>
        protected MIVONEXPageLocation(Guid mediaId)
            : this()
        {
            this.MediaId = mediaId;
        }

        internal MIVONEXPage owner
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the id of the image that contains the location.
        /// </summary>
        /// <value>
        /// The image id.
        /// </value>
        public Guid MediaId
        {
            // MediaId is stored as a string. Unlike MIVONEXRow.ID there is no empty check, so a
            // missing or malformed stored value makes the Guid constructor throw.
            get { return new Guid(this.GetValue<string>("MediaId")); }
            internal set { this.SetValue("MediaId", value.ToString()); }
        }

        /// <summary>
        /// Gets the media referenced by the alternative.
        /// </summary>
        public MIVONEXMedia Media
        {
            get
            {
                // Returns null when the location is not attached to a page, or when none of the
                // owner's media has an ID equal to MediaId.
                if (owner != null)
                {
                    return owner.Media.FirstOrDefault(m => m.ID == this.MediaId);
                }
                else
                {
                    return null;
                }
            }
        }

        internal void internalRemovePageLocation()
        {
            // A detached location is left as is, with no removal and no notification.
            if (owner != null)
            {
                owner.internalPageLocations.Remove(this);
                this.NotifyModification(owner, "internalPageLocations", this, ModificationType.ItemDeleted, null);
            }
        }
    }
}
