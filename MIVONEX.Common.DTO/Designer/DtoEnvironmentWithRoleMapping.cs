/*
 * Pairs an environment with its role mappings; the list starts empty and only this assembly can
 * replace it.
 */
using System;
using System.Collections.Generic;
namespace MIVONEX.Common.DTO.Designer
{
    public class DtoEnvironmentWithRoleMapping
    {
        public DtoEnvironmentWithRoleMapping()
        {
            this.RoleMappings = new List<DtoDesignerRoleMapping>();
        }
        public DtoEnvironment Environment { get; set; }
        public IList<DtoDesignerRoleMapping> RoleMappings { get; internal set; }
    }
}
