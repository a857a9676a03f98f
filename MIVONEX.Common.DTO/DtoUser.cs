/*
 * Describes a user or group by name. The name is required and must be at least three characters,
 * and the ID is marked Ignore.
 */
namespace MIVONEX.Common.DTO
{
    using System.ComponentModel.DataAnnotations;
    using Metadata;

    public class DtoUser : DtoBase<DtoUser>
    {
        [Ignore]
        public int ID { get; set; }

        [InputType(InputType.text)]
        [Required(ErrorMessage = "User name is required")]
        [MinLength(3, ErrorMessage = "Minimum length 3")]
        public string Name { get; set; }

        [Display(Name = "Is group")]
        [InputType(InputType.checkbox)]
        public bool IsGroup { get; set; }
    }
}
