/*
 * Adds payload encoding, optionally with a content type, to ILicenseVerification's token check.
 */
using MIVONEX.Common.Interfaces.Security;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface ITokenizr : ILicenseVerification
    {

        string Encode(object payload);

        string Encode(object payload, string contentType);
    }
}
