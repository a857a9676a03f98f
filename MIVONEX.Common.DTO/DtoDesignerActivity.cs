/*
 * Describes an activity as shown in the process designer, along with a simple tag type. The
 * Display orders put the fields in the sequence Name, Upgrade Code, Description, CPU Architecture,
 * Is Enabled, Vendor, Version, Background color, whatever their declaration order. ReadOnly marks
 * values that are shown but not edited. Properties marked Ignore carry execution, configuration,
 * tag and default process behaviour data alongside the displayed fields.
 */
namespace MIVONEX.Common.DTO
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics.CodeAnalysis;
    using Enumerations;
    using Metadata;
    using System;

    public class DtoDesignerActivityTag : DtoBase<DtoDesignerActivity>
    {
        [Key]
        public int Id { get; set; }

        public string Text { get; set; }
    }

    public class DtoDesignerActivity : DtoBase<DtoDesignerActivity>
    {
        [Key]
        public int ID { get; set; }

        [Display(Name = "Name", Order = 0)]
        [ReadOnly(true)]
        public string Name { get; set; }

        [Display(Name = "Description", Order = 2)]
        [InputType(InputType.textarea)]
        public string Description { get; set; }

        [Display(Name = "Is Enabled", Order = 4)]
        [InputType(InputType.checkbox)]
        public bool IsEnabled { get; set; }

        [Display(Name = "Vendor", Order = 5)]
        [ReadOnly(true)]
        public string Vendor { get; set; }

        [Display(Name = "Version", Order = 6)]
        [ReadOnly(true)]
        public string Version { get; set; }

        /// <summary>
        /// The type GUID is shown under the label Upgrade Code as a text input, at display position
        /// 1 between Name and Description.
        /// </summary>
        [Display(Name = "Upgrade Code", Order = 1)]
        [ReadOnly(true)]
        [InputType(InputType.text)]
        public Guid ActivityTypeGuid { get; set; }

        [Display(Name = "Background color", Order = 7)]
        [InputType(InputType.colorpicker)]
        public string ActivityBackgroundColor { get; set; }

        [Ignore]
        public DtoActivityExecutionType ExecutionType { get; set; }

        /// <summary>
        /// The enumeration type for the input is passed explicitly as DtoActivityExecutionVersion;
        /// the field is read-only and labelled CPU Architecture.
        /// </summary>
        [Display(Name = "CPU Architecture", Order = 3)]
        [InputType(InputType.enumeration, typeof(Enumerations.DtoActivityExecutionVersion))]
        [ReadOnly(true)]
        public DtoActivityExecutionVersion ExecutionVersion { get; set; }

        [Ignore]
        public bool ContainsHelp { get; set; }

        [Ignore]
        public DtoActivityConfigurationType ConfigurationType { get; set; }

        [Ignore]
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "DTO contains only primitives")]
        public string ActivityConfigurationURL { get; set; }

        [Ignore]
        public string ActivityEntryPoint { get; set; }

        /// <summary>
        /// Tags has no initializer, so it is null until assigned.
        /// </summary>
        [Ignore]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public IList<DtoDesignerActivityTag> Tags { get; set; }

        [Ignore]
        public DtoActivityConfiguration Configuration { get; set; }

        [Ignore]
        public DtoActivityProcessDefinition DefaultProcessBehaviour { get; set; }

        [Ignore]
        public Guid ActivityTypeRowGuid { get; set; }

    }
}
