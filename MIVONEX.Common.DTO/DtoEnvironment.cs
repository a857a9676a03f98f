/*
 * Describes a target environment reached through a configuration service address. It also holds a
 * development flag and a list of publish users.
 */
namespace MIVONEX.Common.DTO
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Metadata;

    public class DtoEnvironment : DtoBase<DtoEnvironment>
    {
        /// <summary>
        /// PublishUsers starts as an empty list rather than null; the setter can still replace it.
        /// </summary>
        public DtoEnvironment()
        {
            PublishUsers = new List<DtoUser>();
        }

        [Key]
        public int ID { get; set; }

        [Display(Name = "Name", Order = 1)]
        [Required(ErrorMessage = "Name is required")]
        public string Name { get; set; }

        /// <summary>
        /// Name and address are both Required, so validation rejects null, empty or whitespace-only
        /// values; the label shows the expected address pattern.
        /// </summary>
        [Display(Name = "Configuration service address (http(s)://<server>(:<port>)/(suffix))", Order = 2)]
        [Required(ErrorMessage = "Configuration service address is required")]
        [InputType(InputType.url)]
        public string ConfigurationServiceAddress { get; set; }

        [Ignore]
        public Guid SystemGuid { get; set; }

        [Display(Name = "Is Development Environment", Order = 3, Description = "If this flag is set the Process Editor will threat the current environment as development enabling development features, such as overriding the process during publish.")]
        [InputType(InputType.checkbox)]
        public bool IsDevelopment { get; set; }

        [Ignore]
        public IList<DtoUser> PublishUsers { get; set; }
    }
}
