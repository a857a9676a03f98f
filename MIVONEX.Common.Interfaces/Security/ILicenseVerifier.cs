/*
 * Verifies a token's signature against a public key given as bytes.
 */
namespace MIVONEX.Common.Interfaces.Security
{
    public interface ILicenseVerifier
    {
        bool VerifySignature(string token, byte[] publicKey);
    }
}
