/*
 * Attaches a role, by RoleID and the optional Role object, to project, process, process type and
 * activity instance keys; each key is nullable, so any of them may stay unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO.Designer
{
    public class DtoDesignerRoleInstance : DtoBase<DtoDesignerRoleInstance>, IDtoBase<System.Int32>, IDtoBase
    {

        public int ID { get; set; }
        public Int32? ProjectID { get; set; }
        public Int32? ProcessID { get; set; }

        public Guid? ProcessTypeDTGuid { get; set; }
        public Int32? ActivityInstanceID { get; set; }
        public Guid? ActivityInstanceDTGuid { get; set; }

        public Int32 RoleID { get; set; }
        public DtoDesignerRole Role { get; set; }
    }
}
