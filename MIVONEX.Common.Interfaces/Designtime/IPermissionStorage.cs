/*
 * Declares loading design-time permissions and per-application client organization permissions for
 * a ClaimsPrincipal, the latter filtered by application Guid.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface IPermissionStorage
    {
        IList<DtoDesignTimePermissionData> LoadPermissionData(ClaimsPrincipal principal);
        IList<DtoClientOrganizationApplicationPermission> LoadApplicationPermissions(ClaimsPrincipal principal, Guid applicationId);

    }
}
