using System.Security.Claims;
using MIVONEX.Common.Interfaces.Services;

namespace MIVONEX.Common.Interfaces.MIVONEXSystem
{
    /// <summary>
    /// Controllers expose the calling user's principal and, through the base interface, a platform
    /// logger.
    /// </summary>
    public interface ISTGApiController : ISTGLoggerBase
    {
        /// <summary>
        /// ClaimsPrincipal of current logged in user.
        /// </summary>
        ClaimsPrincipal ClaimsPrincipal { get; }
    }
}
