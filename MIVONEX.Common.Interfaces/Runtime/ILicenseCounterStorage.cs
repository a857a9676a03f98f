/*
 * Declares reads of license tokens (first, last, last of each year, by id) and an async insert
 * whose factory receives a token and an ISystemGuidUpdater and returns the token to insert.
 */
using MIVONEX.Common.DTO.Licensing;
using MIVONEX.Common.Interfaces.MIVONEXSystem;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface ILicenseCounterStorage
    {
        #region Read

        DtoLicenseToken GetLastToken();

        IList<DtoLicenseToken> GetLastTokenOfEachYear();

        DtoLicenseToken GetFirstToken();

        Task<DtoLicenseToken> InsertLicenseAsync(Func<DtoLicenseToken, ISystemGuidUpdater, DtoLicenseToken> createNewToken);

        Task<DtoLicenseToken> GetTokenAsync(int id);

        #endregion Read
    }
}
