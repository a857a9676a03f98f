/*
 * Describes a process within its owning project and client. Validation and display attributes
 * cover the editable fields, and the rest are marked Ignore. It carries hierarchy, version, lock
 * state and SLA data alongside the name and description, and DtoProcessExport copies most of these
 * fields when converting.
 */
namespace MIVONEX.Common.DTO
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics.CodeAnalysis;
    using Metadata;

    public class DtoProcess : DtoBase<DtoProcess>
    {
        [Key]
        public int ProcessID { get; set; }

        /// <summary>
        /// Nullable, so a process without a parent can be represented with null.
        /// </summary>
        [Ignore]
        public int? ParentProcessID { get; set; }

        [Ignore]
        public Guid ProcessType { get; set; }

        [Required(ErrorMessage = "Required")]
        [MinLength(3, ErrorMessage = "Minimum length 3")]
        [RegularExpression(@"/^[\w\-\s]+$/", ErrorMessage = "Only alphanumeric allowed")]
        [MaxLength(100, ErrorMessage = "Maximum length 50")]
        [DisplayName("Name")]
        public string ProcessName { get; set; }

        [Required(ErrorMessage = "The priority must be set.")]
        [InputType(InputType.number)]
        [DisplayName("Priority")]
        public int Priority { get; set; }

        /// <summary>
        /// Stored as an int and labelled SLA time in forms.
        /// </summary>
        [Required(ErrorMessage = "The SLA time must be set.")]
        [InputType(InputType.number)]
        [DisplayName("SLA time")]
        public int ProcessTime { get; set; }

        [Ignore]
        public int WarnPeriod { get; set; }

        [InputType(InputType.textarea)]
        public string Description { get; set; }

        /// <summary>
        /// OwnerProjectID also carries [Key], so this type has two Key properties, ProcessID and
        /// OwnerProjectID.
        /// </summary>
        [Key]
        public int OwnerProjectID { get; set; }

        [Ignore]
        public string OwnerProjectName { get; set; }

        [Ignore]
        public string OwnerClientName { get; set; }

        [Ignore]
        public int OwnerClientID { get; set; }

        [Ignore]
        public int ActivitiesCount { get; set; }

        [Ignore]
        public int ProcessVersionMajor { get; set; }

        [Ignore]
        public int ProcessVersionMinor { get; set; }

        [Ignore]
        public DateTime LastEditTime { get; set; }

        [Ignore]
        public Guid ProcessThumbnail { get; set; }

        /// <summary>
        /// IsLocked, LockedBy and IsLockedByMe are stored values; nothing in this type derives one
        /// from another.
        /// </summary>
        [Ignore]
        public bool IsLocked { get; set; }

        [Ignore]
        public string LockedBy { get; set; }

        [Ignore]
        public int DefaultDocumentStorage { get; set; }

        [Ignore]
        public bool IsLockedByMe { get; set; }
    }

}
