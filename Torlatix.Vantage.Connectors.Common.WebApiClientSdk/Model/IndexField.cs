namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model
{
    /// <summary>
    /// An index field of a document in metadata.json: its name, value and type name (e.g. "Integer").
    /// </summary>
    public class IndexField
    {
        public string Name { get; set; }

        /// <summary>
        /// The client overwrites this from the process's field definitions when a result is read
        /// back.
        /// </summary>
        public string Type { get; set; }

        public string Value { get; set; }
    }
}
