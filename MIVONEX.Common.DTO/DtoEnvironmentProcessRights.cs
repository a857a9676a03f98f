/*
 * Groups one designer role with its role instances, environment mappings and application
 * permissions for transfer as a single object.
 */
using System.Collections.Generic;
using MIVONEX.Common.DTO.Designer;

namespace MIVONEX.Common.DTO
{
    ///<summary>
    /// Responsible for holding the role and its corresponding mappings
    ///</summary>
    public class DtoEnvironmentProcessRights : DtoBase<DtoEnvironmentProcessRights>
    {
        /// <summary>
        /// All three lists start empty, so callers can add to them without null checks;
        /// DesignerRole stays null until it is set.
        /// </summary>
        public DtoEnvironmentProcessRights()
        {
            RoleInstances = new List<DtoDesignerRoleInstance>();
            EnvironmentMappings = new List<DtoDesignerRoleMapping>();
            RoleApplicationPermissions = new List<DtoRoleApplicationPermission>();
        }

        public DtoDesignerRole DesignerRole { get; set; }

        public IList<DtoDesignerRoleInstance> RoleInstances { get; set; }

        public IList<DtoDesignerRoleMapping> EnvironmentMappings { get; set; }

        public IList<DtoRoleApplicationPermission> RoleApplicationPermissions { get; set; }
    }
}
