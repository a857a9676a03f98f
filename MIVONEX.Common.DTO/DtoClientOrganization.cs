/*
 * Describes a client organization, with validation and display attributes on its editable fields.
 * Its colour scheme is exposed both as the raw ColorsString and as a DtoClientColors object built
 * lazily from that string.
 */
namespace MIVONEX.Common.DTO
{
    using MIVONEX.Common.DTO.Metadata;
    using System;

    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics.CodeAnalysis;


    public class DtoClientOrganization : DtoBase<DtoClientOrganization>
    {
        /// <summary>
        /// Cache behind Colors; it is null until the first read or assignment.
        /// </summary>
        private DtoClientColors _colors;

        [ReadOnly(true)]
        [Key]
        public int ID { get; set; }

        [Required(ErrorMessage = "Required")]
        [MinLength(3, ErrorMessage = "Minimum length 3")]
        [RegularExpression(@"/^[\w\-\s]+$/", ErrorMessage = "Only alphanumeric allowed")]
        [MaxLength(100, ErrorMessage = "Maximum length 50")]
        public string Name { get; set; }

        [InputType(InputType.textarea)]
        public string Description { get; set; }

        [Ignore]
        public int ProjectCount { get; set; }

        [Ignore]
        public DateTime LastEditTime { get; set; }

        [Ignore]
        public Guid LogoImageId { get; set; }

        [Ignore]
        public Guid CssFileId { get; set; }

        [Ignore]
        public DtoClientColors Colors
        {
            get
            {
                // The colours are built once from ColorsString on first read, and a null or blank
                // string yields the default colours. Later changes to ColorsString are not seen
                // until Colors is set to null.
                if (_colors == null)
                {
                    _colors = new DtoClientColors(ColorsString);
                }

                return _colors;
            }
            set
            {
                _colors = value;
            }
        }

        [Ignore]
        public string ColorsString { get; set; }
    }
}
