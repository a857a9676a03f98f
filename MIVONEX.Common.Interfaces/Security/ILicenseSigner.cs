/*
 * Encodes a payload into a string, optionally with a content type.
 */
namespace MIVONEX.Common.Interfaces.Security
{
    public interface ILicenseSigner
    {
        string Encode(object payload);

        string Encode(object payload, string contentType);
    }
}
