/*
 * Declares updating the system GUID version, reading its current settings entry, and a skip gated
 * by a masterKey string.
 */
using MIVONEX.Common.DTO.Settings;

namespace MIVONEX.Common.Interfaces.MIVONEXSystem
{
    public interface ISystemGuidUpdater
    {
        string UpdateSystemGuidVersion();

        DtoSystemSetting GetCurrentSystemGuidEntry();

        bool ForceSkip(string masterKey);
    }
}
