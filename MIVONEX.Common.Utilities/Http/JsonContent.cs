/*
 * UTF-8 application/json HTTP content; object arguments are serialized by Json.NET first, while
 * string arguments are sent as written.
 */
using Newtonsoft.Json;
using System.Net.Http;
using System.Text;

namespace MIVONEX.Common.Utilities.Http
{
    internal class JsonContent : StringContent
    {
        public JsonContent(string content)
            : base(content, Encoding.UTF8, "application/json")
        { }
        public JsonContent(object content)
            : this(JsonConvert.SerializeObject(content))
        { }
    }
}
