using System.Configuration;

namespace MIVONEX.Common.Utilities.Settings
{
    /// <summary>
    /// Typed reader of the application settings.
    /// </summary>
    public interface IAppSettings
    {
        bool ReadBool(string key);
    }

    /// <summary>
    /// Reads the appSettings of the application's configuration file.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        public bool ReadBool(string key)
        {
            bool value;
            // A missing, empty or unparsable value reads as false. Parsing ignores case, so "True"
            // and "true" both count.
            return bool.TryParse(ConfigurationManager.AppSettings[key], out value) && value;
        }
    }
}
