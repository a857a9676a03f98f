using Newtonsoft.Json;
using System;

namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model
{
    /// <summary>
    /// Describes a table column by its name, type and dynamic flag. Both ToString overloads render
    /// the object as Json.NET output, and the second lets the caller choose the indentation.
    /// </summary>
    public class ColumnHeader
    {

        public string Name { get; set; }
        public string Type { get; set; }
        public bool IsDynamic { get; set; }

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
