/*
 * Describes a claim in an environment by display name, account name, SID, claim type, scope and a
 * parent string.
 */
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO.Enumerations;
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    public class DtoEnvironmentClaim
    {
        public string Name { get; set; }

        public string SamAccountName { get; set; }

        public string SID { get; set; }

        public DtoClaimType Type { get; set; }

        public DtoClaimScope Scope { get; set; }

        public string Parent { get; set; }
    }
}
