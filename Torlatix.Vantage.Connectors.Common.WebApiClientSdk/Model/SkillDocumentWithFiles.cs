/*
 * Adds named file streams, kept out of JSON output, that Archivator.Zip writes beside each
 * document's metadata.
 */
namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model
{
    using System.Collections.Generic;
    using System.IO;

    using Newtonsoft.Json;

    public class SkillDocumentWithFiles : SkillDocument
    {
        [JsonIgnore]
        public Dictionary<string, Stream> Files { get; set; } = new Dictionary<string, Stream>();
    }
}
