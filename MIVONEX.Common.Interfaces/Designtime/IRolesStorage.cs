/*
 * Defines the storage contract for designer roles. Basic create, read, update and delete come from
 * ICRUDStorage, keyed by an int role ID. The other members query granting, client, system and
 * runtime roles, load and save role mappings per environment and permissions per application, and
 * answer claim-based checks for publishing a process or deploying a license.
 */
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Designer;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.Interfaces.Designtime
{
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    public interface IRolesStorage: ICRUDStorage<DtoDesignerRole, int>
    {
        IList<DtoDesignerRole> GetGrantingRoles(DtoDesignerRoleFilter roleFilter);

        IList<DtoDesignerRole> GetClientRoles(int clientID); // Team or Organization

        IEnumerable<DtoDesignerRoleMapping> SaveMappings(int roleId, int environmentId, IList<DtoDesignerRoleMapping> mappings);

        IEnumerable<DtoDesignerRoleMapping> LoadMappings(int roleId, int environmentId);

        /// <summary>
        /// Batch form of the single-role load above, for several role IDs within one environment.
        /// </summary>
        IEnumerable<DtoDesignerRoleMapping> LoadMappings(IList<int> rolesId, int environmentId);

        IEnumerable<DtoDesignerRoleMapping> LoadProcessMappingsForEnvironment(int processId, int environmentId);
     
        /// <summary>
        /// The application ID is nullable here, but saving requires a concrete one.
        /// </summary>
        IEnumerable<DtoRoleApplicationPermission> LoadApplicationPermissions(int roleId, Guid? applicationId);

        IEnumerable<DtoRoleApplicationPermission> SaveApplicationPermissions(int roleId, Guid applicationId, IList<DtoRoleApplicationPermission> permissions);
        bool CanProcessBePublished(int processID, int environmentID, IList<string> userClaims);

        /// <summary>
        /// Takes no environment and returns a different mapping type.
        /// </summary>
        IEnumerable<DtoEnvironmentRoleMapping> LoadMappings(int roleId);

        DtoDesignerRole CreateDefaultSystemRole(DtoDesignerRole item);

        IList<DtoDesignerRole> GetSystemRoles();

        IList<DtoEnvironmentWithRoleMapping> LoadEnvironmentsWithRoleMappings(int roleId);
        IList<DtoDesignerRole> GetRuntimeRolesForPublishingProcess(int processID);
        IList<DtoDesignerRole> GetRuntimeRolesForPublishingClientOrganization(int clientOrganizationID);

        bool CanDeployLicense(int environmentID, IList<string> userClaims);
    }
}
