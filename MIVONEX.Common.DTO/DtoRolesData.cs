using System.Collections.Generic;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// UserRoles may hold several role names and is null until set.
    /// </summary>
    public class DtoRolesData
    {
        public string UserName { get; set; }

        /// <summary>
        /// Gets the roles names defined for the current user. (On most cases it is only one role, but in complex environment
        /// the user can be member in several groups or have several roles defined).
        /// </summary>
        public IList<string> UserRoles { get; set; }
    }
}
