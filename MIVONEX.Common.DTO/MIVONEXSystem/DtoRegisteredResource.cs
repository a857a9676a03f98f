/*
 * Describes a registered resource: its name, location, type and addresses, plus an optional parent
 * resource ID that lets resources form a hierarchy. The constructor turns metadata serialization
 * off.
 */
using System;

namespace MIVONEX.Common.DTO.MIVONEXSystem
{
    public class DtoRegisteredResource : DtoBase<DtoRegisteredResource>
    {
        public DtoRegisteredResource()
        {
            SerializeMetadata = false;
        }

        public int RegisteredResourceID { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public DtoRegisteredResourceType Type { get; set; }
        public string BaseResourceAddress { get; set; }
        public string ResourceAPIEndPoint { get; set; }
        public int? ParentRegisteredResourceID { get; set; }
    }
}
