/*
 * Carries one permission record tying a role, a client organization and an application identifier
 * to a numeric permission value.
 */
using System;

namespace MIVONEX.Common.DTO
{
    public class DtoClientOrganizationApplicationPermission : DtoBase<DtoClientOrganizationApplicationPermission>
    {
        public DtoClientOrganizationApplicationPermission()
        {
            // Turns off the inherited SerializeMetadata flag on each new instance.
            SerializeMetadata = false;
        }

        public int ID { get; set; }
        public int RoleID { get; set; }
        public int ClientOrganizationID { get; set; }
        public Guid ApplicationIdentifier { get; set; }
        public long Permissions { get; set; }
    }
}
