using MIVONEX.Common.DTO.Metadata;
using System.ComponentModel.DataAnnotations;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Name is required and must be at least 3 characters. Description and MimeType only have
    /// MinLength, which treats null as valid, so they may be omitted. IsSystem carries [Ignore].
    /// </summary>
    public class DtoMediaTypeDefinition : DtoBase<DtoMediaTypeDefinition>
    {
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>
        /// The ID.
        /// </value>
        [Key]
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [Required(ErrorMessage = "Media Type name is required")]
        [MinLength(3, ErrorMessage = "Minimum length is 3 characters")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        [InputType(InputType.textarea)]
        [MinLength(3, ErrorMessage = "Minimum length is 3 characters")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the MIME type.
        /// </summary>
        /// <value>
        /// The MIME type.
        /// </value>
        [MinLength(3, ErrorMessage = "Minimum length is 3 characters")]
        public string MimeType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is system type.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is system type; otherwise, <c>false</c>.
        /// </value>
        [Ignore]
        public bool IsSystem { get; set; }
    }
}
