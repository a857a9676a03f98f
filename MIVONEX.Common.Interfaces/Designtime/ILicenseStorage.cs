/*
 * Declares reading license tokens, sync and async, and the system state; insertion passes a
 * callback that receives a token and an ISystemGuidUpdater and returns a token.
 */
using MIVONEX.Common.DTO.Licensing;
using MIVONEX.Common.Interfaces.MIVONEXSystem;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface ILicenseStorage
    {
        Task<IList<DtoLicenseToken>> GetTokensAsync();

        Task<DtoLicenseToken> InsertLicenseAsync(System.Func<DtoLicenseToken, ISystemGuidUpdater, DtoLicenseToken> func);

        Task<DtoLicenseToken> GetTokenAsync(int id);

        DtoSystemState GetSystemState();

        DtoLicenseToken GetToken(int id);
    }
}
