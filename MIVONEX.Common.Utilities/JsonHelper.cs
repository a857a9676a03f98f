/*
 * Supplies the JSON serializer settings for the platform's serialization.
 */
using Newtonsoft.Json;

namespace MIVONEX.Common.Utilities
{
    public static class JsonHelper
    {
        /// <summary>
        /// The JSON settings of the platform's services and clients.
        /// </summary>
        public static JsonSerializerSettings GetDefaultJSONSerializerSetting()
        {
            // Each call returns a new instance, so a caller that changes it affects no one else;
            // reference loops are skipped, type names carry full assembly names, and dates are
            // read as UTC DateTime.
            return new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Full,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                DateParseHandling = DateParseHandling.DateTime,
            };
        }
    }
}
