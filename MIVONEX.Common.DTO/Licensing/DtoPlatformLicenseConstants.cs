/*
 * One-letter codes telling one-time volume ("o") from renewable volume ("r").
 */
namespace MIVONEX.Common.DTO.Licensing
{
    public static class DtoPlatformLicenseConstants
    {
        public const string OnetimeVolume = "o";
        public const string RenewableVolume = "r";
    }
}
