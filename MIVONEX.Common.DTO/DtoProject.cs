/*
 * Describes a project within a client organization. It has name validation and a description text
 * area, and last edit time and process count are marked Ignore.
 */
namespace MIVONEX.Common.DTO
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using Metadata;

    public class DtoProject : DtoBase<DtoProject>
    {
        [Key]
        public int ID { get; set; }

        /// <summary>
        /// Name must be present and at least three characters long; MinLength and MaxLength count
        /// the characters of the string.
        /// </summary>
        [Required(ErrorMessage = "Required")]
        [MinLength(3, ErrorMessage = "Minimum length 3")]
        [MaxLength(100, ErrorMessage = "Maximum length 50")]
        [RegularExpression(@"/^[\w\-\s]+$/", ErrorMessage = "Only alphanumeric allowed")]
        public string Name { get; set; }

        [InputType(InputType.textarea)]
        public string Description { get; set; }

        /// <summary>
        /// OwnerClientOrganizationID is also marked [Key], alongside ID.
        /// </summary>
        [Key]
        public int OwnerClientOrganizationID { get; set; }

        [Ignore]
        public DateTime LastEditTime { get; set; }

        [Ignore]
        public int ProcessCount { get; set; }
    }
}
