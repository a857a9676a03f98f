using System.Configuration;

namespace MIVONEX.Common.Utilities.Configuration
{
    /// <summary>
    /// The "Storage" configuration section: names the storage implementation ("Namespace.Type, Library" or "Library").
    /// </summary>
    public class StorageInjectorConfiguration : ConfigurationSection
    {
        /// <summary>
        /// Required: loading the section without a storageType attribute throws a
        /// ConfigurationErrorsException.
        /// </summary>
        [ConfigurationProperty("storageType", IsRequired = true)]
        public string StorageType
        {
            get { return (string)this["storageType"]; }
            set { this["storageType"] = value; }
        }
    }
}
