using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Designtime
{
    /// <summary>
    /// Interface for user DTO persistance
    /// </summary>
    public interface IUserStorage
    {
        /// <summary>
        /// Get users from specific environment.
        /// </summary>
        /// <param name="environmentId">Environment unique identifier</param>
        /// <returns>Users in environment</returns>
        IList<DtoUser> GetUsers(Int32? environmentId);

        /// <summary>
        /// Get specific user based on unique identifier.
        /// </summary>
        /// <param name="userId">User unique identifier.</param>
        /// <returns>User description</returns>
        DtoUser GetUser(Int32 userId);

        /// <summary>
        /// Create new existing user from user DTO.
        /// </summary>
        /// <param name="user">User description.</param>
        /// <returns>Created user description</returns>
        DtoUser CreateUser(DtoUser user);

        /// <summary>
        /// Update existing user.
        /// </summary>
        /// <param name="user"></param>
        /// <returns>Updated user</returns>
        DtoUser UpdateUser(DtoUser user);

        /// <summary>
        /// Delete existing user
        /// </summary>
        /// <param name="userId">User unique identifier</param>
        /// <returns>True in case user was deleted, otherwise false.</returns>
        Boolean DeleteUser(Int32 userId);
    }
}
