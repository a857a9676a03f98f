/*
 * Pairs a process with the environment claims assigned to it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO.Designer;

namespace MIVONEX.Common.DTO
{
    public class DtoProcessClaims
    {
        public DtoProcessInfo Process { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until set.
        /// </summary>
        public IList<DtoEnvironmentClaim> AssignedClaims { get; set; }
    }
}
