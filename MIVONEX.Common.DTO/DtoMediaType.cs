using System;
namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// The DTO for Media Types.
    /// </summary>
    public class DtoMediaType
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoMediaType"/> class.
        /// </summary>
        public DtoMediaType()
        {
        }

        /// <summary>
        /// Gets or sets the media type ID.
        /// </summary>
        /// <value>
        /// The media type ID.
        /// </value>
        public int MediaTypeID
        {
            // MediaTypeID and MediaTypeIdentifier are separate keys. Nothing here keeps them
            // consistent.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the media type identifier.
        /// </summary>
        /// <value>
        /// The media type identifier.
        /// </value>
        public Guid MediaTypeIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the media type name.
        /// </summary>
        /// <value>
        /// The media type name.
        /// </value>
        public string MediaTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the media type description.
        /// </summary>
        /// <value>
        /// The media type description.
        /// </value>
        public string MediaTypeDescription
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the media type MIME type.
        /// </summary>
        /// <value>
        /// The media type MIME type.
        /// </value>
        public string MediaTypeMimeType
        {
            // Stored as given, without checking the MIME format.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is system media type.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is system media type; otherwise, <c>false</c>.
        /// </value>
        public bool IsSystemMediaType
        {
            // IsSystemMediaType and SystemMediaType are set independently. Nothing here keeps them
            // in step.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the system media.
        /// </summary>
        /// <value>
        /// The type of the system media.
        /// </value>
        public DtoSystemMediaType SystemMediaType
        {
            get;
            set;
        }
    }
}
