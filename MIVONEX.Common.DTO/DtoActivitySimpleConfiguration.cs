/*
 * Holds an activity instance's configuration as string key-value pairs, with a flag telling
 * whether keys may be changed. Every property is marked Ignore.
 */
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    public class DtoActivitySimpleConfiguration : DtoBase<DtoActivitySimpleConfiguration>
    {
        [Ignore]
        public int ActivityInstanceID { get; set; }

        [Ignore]
        public SerializableDictionary<string, string> Configuration { get; set; }

        [Ignore]
        public bool IsKeyChangingAllowed { get; set; }
    }
}
