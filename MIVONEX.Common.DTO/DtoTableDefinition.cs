using MIVONEX.Common.DTO.Metadata;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// The columns of a table reuse DtoStorageDefinition.
    /// </summary>
    public class DtoTableDefinition : DtoBase<DtoTableDefinition>
    {
        public DtoTableDefinition()
        {
            // ColumnDefinitions starts empty and carries [Ignore]. Description may be null,
            // because MinLength accepts null, but it cannot be one or two characters long.
            ColumnDefinitions = new List<DtoStorageDefinition>();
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
        [Required(ErrorMessage = "Name is required")]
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
        /// Gets or sets the column definitions.
        /// </summary>
        /// <value>
        /// The column definitions.
        /// </value>
        [Ignore]
        public IList<DtoStorageDefinition> ColumnDefinitions { get; set; }
    }
}
