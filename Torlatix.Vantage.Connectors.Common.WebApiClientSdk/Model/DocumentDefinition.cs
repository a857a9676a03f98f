/*
 * Describes a document's type, name, index fields, tables, custom values and process. The lists
 * start empty, so a new instance holds no null list until a setter assigns one.
 */
namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    public class DocumentDefinition
    {
        public string DocumentType { get; set; }

        public string DocumentName { get; set; }

        public List<IndexField> IndexFields { get; set; } = new List<IndexField>();

        public List<Table> Tables { get; set; } = new List<Table>();

        public List<CustomValue> CustomValues { get; set; } = new List<CustomValue>();

        public int ProcessID { get; set; }

        /// <summary>
        /// Both ToString overloads return the object as Newtonsoft JSON.
        /// </summary>
        public override string ToString() => JsonConvert.SerializeObject(this);

        public string ToString(Formatting jsonFormatting) => JsonConvert.SerializeObject(this, jsonFormatting);
    }
}
