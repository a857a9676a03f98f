using MIVONEX.Common.DTO;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Designtime
{
    /// <summary>
    /// Interface to handle Project Related Methods  in DB.
    /// </summary>
    public interface IProjectStorage
    {
        /// <summary>
        /// Projects are listed per client organization id, while single loads and deletes use the
        /// project id.
        /// </summary>
        IList<DtoProject> LoadProjectsForClient(int clientOrganizationID);
        DtoProject LoadProject(int projectID);
        bool DeleteProject(int projectID);
        DtoProject CreateProject(DtoProject project);
        bool UpdateProject(DtoProject project);

    }
}
