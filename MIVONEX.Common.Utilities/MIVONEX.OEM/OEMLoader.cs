using System;
using System.Configuration;

namespace MIVONEX.OEM
{
    /// <summary>
    /// Loads the OEM plug-in named by the appSetting "OEM" ("Namespace.Type, Library"); without it the DevOEM.
    /// </summary>
    public static class OEMLoader
    {
        public const string OEMSettingName = "OEM";

        public static IGiuliaOEM LoadCustomOEMInterface()
        {
            var typeName = ConfigurationManager.AppSettings[OEMSettingName];
            if (string.IsNullOrWhiteSpace(typeName))
            {
                return new DevOEM();
            }
            // The true argument makes an unknown type throw here. A type not implementing
            // IGiuliaOEM, or lacking a public parameterless constructor, also throws.
            return (IGiuliaOEM)Activator.CreateInstance(Type.GetType(typeName, true));
        }
    }
}
