namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    /// <summary>
    /// A table of a document in metadata.json: the column names and the rows of cell texts.
    /// </summary>
    public class Table
    {
        public string Name { get; set; }

        public List<string> Header { get; set; } = new List<string>();

        /// <summary>
        /// Each row holds one text per cell, in Header order, because SetTable adds the row to a
        /// DataTable as an array.
        /// </summary>
        public List<List<string>> Rows { get; set; } = new List<List<string>>();

        /// <summary>
        /// The mapping activity records this JSON as the mapped value of a table, to detect a key
        /// that is mapped twice.
        /// </summary>
        public override string ToString() => JsonConvert.SerializeObject(this);
    }
}
