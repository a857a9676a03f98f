/*
 * Describes a variable with a name, description, input type and values. A separate type holds the
 * result of checking whether a variable can be created.
 */
namespace MIVONEX.Common.DTO
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Metadata;

    public class DtoVariable : DtoBase<DtoVariable>
    {
        [Key]
        public int ID { get; set; }

        [Required(ErrorMessage = "'Name' is required")]
        [MinLength(3, ErrorMessage = "Minimum length is 3 characters")]
        public string Name { get; set; }

        /// <summary>
        /// MinLength treats null as valid, so a description may be omitted, but a supplied one must
        /// have at least three characters.
        /// </summary>
        [InputType(InputType.textarea)]
        [MinLength(3, ErrorMessage = "Minimum length is 3 characters")]
        public string Description { get; set; }

        [InputType(InputType.enumeration)]
        public InputType Type { get; set; }

        [Ignore]
        public IList<DtoVariableValue> VariableValues { get; set; }
    }

    public class DtoVariableValidationResult
    {
        public bool CanCreate { get; set; }

        public string ValidationMessage { get; set; }

        public DtoVariable ExistingVariable { get; set; }
    }
}
