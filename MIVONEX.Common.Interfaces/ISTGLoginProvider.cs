/*
 * Declares credential login and retrieval of a user's group claims, and can be registered in the
 * IOCContainer.
 */
using System.Collections.Generic;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces
{
    public interface ISTGLoginProvider : IIOCContainerItem
    {
        void Login(string username, string password);
        IList<DtoEnvironmentClaim> GetUserGroups(string username, string password);
    }
}
