/*
 * Links an environment and a role, each by ID and name, to the list of claims assigned in that
 * pairing.
 */
namespace MIVONEX.Common.DTO
{
    using System.Collections.Generic;

    public class DtoEnvironmentRoleMapping : DtoBase<DtoEnvironmentRoleMapping>
    {
        public int EnvironmentID { get; set; }

        public string EnvironmentName { get; set; }

        public int RoleID { get; set; }

        public string RoleName { get; set; }

        public IList<DtoEnvironmentClaim> AssignedClaims { get; set; }
    }
}
