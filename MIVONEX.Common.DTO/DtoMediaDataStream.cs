using System;
namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// DtoMediaDataStrean
    /// </summary>
    public class DtoMediaDataStream
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoMediaDataStream"/> class.
        /// </summary>
        public DtoMediaDataStream()
        {
        }

        /// <summary>
        /// Gets or sets the DocumentMediaID.
        /// </summary>
        /// <value>
        /// The DocumentMediaID.
        /// </value>
        public Guid DocumentMediaID
        {
            // Holds metadata only. No stream is kept here despite the type name.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the DocumentID.
        /// </summary>
        /// <value>
        /// The DocumentID.
        /// </value>
        public Guid DocumentID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the DocumentMediaType.
        /// </summary>
        /// <value>
        /// The DocumentMediaType.
        /// </value>
        public DtoMediaType DocumentMediaType
        {
            // A reference type that is null until set.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the DocumentMediaSize.
        /// </summary>
        /// <value>
        /// The DocumentMediaSize.
        /// </value>
        public double DocumentMediaSize
        {
            // A double that defaults to 0. No unit is defined here.
            get;
            set;
        }
    }
}
