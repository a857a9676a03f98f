/*
 * A named runtime variable whose value is kept as a string together with its input type.
 */
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    public class DtoRuntimeActivityVariable
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public InputType Type { get; set; }
    }
}
