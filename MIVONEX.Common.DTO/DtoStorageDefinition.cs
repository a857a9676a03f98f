using MIVONEX.Common.DTO.Metadata;
using System.ComponentModel.DataAnnotations;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Storage Definition Class
    /// </summary>
    public class DtoStorageDefinition : DtoBase<DtoStorageDefinition>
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
        [Required(ErrorMessage = "Name is required")]
        [MinLength(3, ErrorMessage = "Minimum length is 3 characters")]
        [RegularExpression(@"/^[^\x00-\x1F,\x21-\x2c,\x2e-\x2f,\x3a-\x40,\x5b-\x5e,\x60-\x60,\x7B-\x7f]+$/", ErrorMessage = "Only alphanumeric allowed")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the field type.
        /// </summary>
        /// <value>
        /// The field type.
        /// </value>
        [InputType(InputType.enumeration)]
        [Display(Name = "Field Type")]
        public DtoMIVONEXDataType FieldType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is indexed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is indexed; otherwise, <c>false</c>.
        /// </value>
        [Ignore]
        [InputType(InputType.checkbox)]
        [Display(Name = "Is Indexed")]
        public bool IsIndexed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DtoStorageDefinition"/> is reserved.
        /// </summary>
        /// <value>
        ///   <c>true</c> if reserved; otherwise, <c>false</c>.
        /// </value>
        [Ignore]
        public bool Reserved { get; set; }

        /// <summary>
        /// Gets or sets who reserved a field.
        /// </summary>
        [Ignore]
        public string ReservedBy { get; set; }
    }
}
