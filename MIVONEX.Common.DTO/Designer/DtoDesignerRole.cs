/*
 * Designer role DTO whose Display attributes order Name, Description and Type as fields 1 to 3;
 * Name is required with the message "Field is required", and the key, owner, link and Guid members
 * carry Ignore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MIVONEX.Common.DTO.Enumerations;
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO.Designer
{
    public class DtoDesignerRole : DtoBase<DtoDesignerRole>, IDtoBase<Int32>, IDtoBase
    {

        public DtoDesignerRole() : base()
        {
            // Both collections start empty, so a new role can take instances and permissions
            // without null checks.
            this.RoleInstances = new List<DtoDesignerRoleInstance>();
            this.ApplicationPermissions = new List<DtoRoleApplicationPermission>();
        }

        [Ignore]
        public Int32 ID { get; set; }

        [Required(ErrorMessage = "Field is required")]
        [Display(Name = "Name", Order = 1)]
        public string Name { get; set; }

        [Display(Name = "Description", Order = 2)]
        [InputType(InputType.textarea)]
        public string Description { get; set; }

        /// <summary>
        /// The enumeration input is bound to DtoRoleType, the same enum as the property.
        /// </summary>
        [Display(Name = "Type", Order = 3)]
        [InputType(InputType.enumeration, typeof(DtoRoleType))]
        public DtoRoleType Type { get; set; }

        [Ignore]
        public Int32 ClientOrganizationID { get; set; }

        [Ignore]
        public IList<DtoDesignerRoleInstance> RoleInstances { get; set; }
        
        [Ignore]
        public IList<DtoRoleApplicationPermission> ApplicationPermissions { get; set; }

        [Ignore]
        public Guid DTGuid { get; set; }
    }
}
