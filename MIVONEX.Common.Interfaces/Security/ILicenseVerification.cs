/*
 * Checks a token string and returns whether it verifies.
 */
namespace MIVONEX.Common.Interfaces.Security
{
    public interface ILicenseVerification
    {
        bool VerifyToken(string token);
    }
}
