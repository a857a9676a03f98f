using Newtonsoft.Json;
using MIVONEX.Common.DTO.JSONConverters;
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Every member is marked Ignore, so attribute-driven code that honours Ignore skips this whole
    /// type.
    /// </summary>
    public class DtoActivityConfiguration : DtoBase<DtoActivityConfiguration>
    {
        [Ignore]
        public int ActivityInstanceID { get; set; }

        /// <summary>
        /// This property contains JSON serialized configuration
        /// Use the JSON RAW converter so that when serializing the JSON it will not get parsed into its own structure.
        /// </summary>
        [Ignore]
        [JsonConverter(typeof(RawJsonConverter))]
        public object Configuration { get; set; }

        /// <summary>
        /// Not created by this class; stays null until a caller assigns it.
        /// </summary>
        [Ignore]
        public DtoActivityConfigurationVariable ActivityConfigurationVariable { get; set; }
    }
}
