/*
 * Stores a system setting and loads one by its string key.
 */
using MIVONEX.Common.DTO.Settings;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface ISystemSettingsStorage
    {

        DtoSystemSetting Store(DtoSystemSetting sysSetting);

        DtoSystemSetting LoadSetting(string key);
    }
}
