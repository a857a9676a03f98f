/*
 * Declares permission and role queries driven by a ClaimsPrincipal: role checks, permission data,
 * application permissions, roles data and all roles. It also exposes access rights per process and
 * a cache timestamp string.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Permissions;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IPermissionStorage
    {
        bool CheckUsers();

        /// <summary>
        /// Kept for callers holding a raw token string; the ClaimsPrincipal overload below replaces
        /// it.
        /// </summary>
        [Obsolete("This method is obsolete, use other overload")]
        bool IsTokenAuthorizedForRole(string token, string role);
        bool IsTokenAuthorizedForRole(ClaimsPrincipal principal, string role);
        IList<DtoPermissionData> LoadPermissionData(ClaimsPrincipal principal);
        IList<DtoProcessMonitorPermission> LoadApplicationPermissions(ClaimsPrincipal principal, Guid applicationId);
        IList<DtoEnvironmentClaim> GetAccessRightsForProcess(int processID);

        string GetPermissionCacheTimeStamp();
        DtoRolesData GetRolesDataForPrincipal(ClaimsPrincipal principal);

        IList<DtoRole> LoadAllRoles();
    }
}
