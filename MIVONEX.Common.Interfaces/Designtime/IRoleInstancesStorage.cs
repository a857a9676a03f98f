/*
 * Adds to generic CRUD over role instances keyed by int: listing by role, creating a batch, and
 * moving instances from an old to a new process id.
 */
using MIVONEX.Common.DTO.Designer;
using System.Collections.Generic;
using System.Net.Http;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface IRoleInstancesStorage : ICRUDStorage<DtoDesignerRoleInstance, int>
    {
        IList<DtoDesignerRoleInstance> GetAllForRole(int roleId);
        IList<DtoDesignerRoleInstance> CreateInstances(IList<DtoDesignerRoleInstance> instances);
        IList<DtoDesignerRoleInstance> UpdateRoleInstancesProcessID(int oldProcessID, int newProcessID);
    }
}
