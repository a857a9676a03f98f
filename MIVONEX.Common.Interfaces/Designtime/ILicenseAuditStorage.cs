/*
 * Declares asynchronous paged querying and insertion of license audit tokens.
 */
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Licensing;
using System.Threading.Tasks;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface ILicenseAuditStorage
    {
        /// <summary>
        /// Results come wrapped in paging data built for the given query.
        /// </summary>
        Task<DtoPagingData<DtoAuditToken>> GetAuditsAsync(DtoAuditQuery query);

        Task<DtoAuditToken> InsertAuditAsync(DtoAuditToken dtoAuditToken);
    }
}
