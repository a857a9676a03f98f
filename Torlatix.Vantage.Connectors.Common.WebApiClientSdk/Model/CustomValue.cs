using Newtonsoft.Json;

namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model
{
    /// <summary>
    /// A key/value pair; getDefaultFromActivity fills the keys from initializer settings. Both
    /// ToString overloads return Json.NET output, and one takes the caller's formatting.
    /// </summary>
    public class CustomValue
    {
        public string Key { get; set; }
        public string Value { get; set; }

        //Additional methods
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }

        public string ToString(Newtonsoft.Json.Formatting jsonFormatting)
        {
            return JsonConvert.SerializeObject(this, jsonFormatting);
        }
    }
}
