/*
 * Carries one role's permission value for one application identifier.
 */
using System;

namespace MIVONEX.Common.DTO
{
    public class DtoRoleApplicationPermission : DtoBase<DtoRoleApplicationPermission>
    {
        public DtoRoleApplicationPermission()
        {
            // Turns off the inherited SerializeMetadata flag on each new instance.
            SerializeMetadata = false;
        }

        public int ID { get; set; }

        public int RoleID { get; set; }

        public Guid ApplicationIdentifier { get; set; }

        public long Permissions { get; set; }
    }
}
