using MIVONEX.Common.DTO.Metadata;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Dto Document Type Definition Class
    /// </summary>
    public class DtoDocumentTypeDefinition : DtoBase<DtoDocumentTypeDefinition>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoDocumentTypeDefinition"/> class.
        /// </summary>
        public DtoDocumentTypeDefinition()
        {
            // Both lists start empty and carry [Ignore]. Description has MinLength but not
            // Required, and MinLength treats null as valid. So Description may be omitted, but it
            // cannot be one or two characters long.
            FieldDefinitions = new List<DtoStorageDefinition>();
            TableDefinitions = new List<DtoTableDefinition>();
        }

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
        [Required(ErrorMessage = "Document Type name is required")]
        [MinLength(3, ErrorMessage = "Minimum length is 3 characters")]
        [RegularExpression(@"/^[^\x00-\x1F,\x21-\x2c,\x2e-\x2f,\x3a-\x40,\x5b-\x5e,\x60-\x60,\x7B-\x7f]+$/", ErrorMessage = "Only alphanumeric allowed")]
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
        /// Gets or sets the field definitions.
        /// </summary>
        /// <value>
        /// The field definitions.
        /// </value>
        [Ignore]
        public IList<DtoStorageDefinition> FieldDefinitions { get; set; }

        /// <summary>
        /// Gets or sets the table definitions.
        /// </summary>
        /// <value>
        /// The table definitions.
        /// </value>
        [Ignore]
        public IList<DtoTableDefinition> TableDefinitions { get; set; }
    }
}
