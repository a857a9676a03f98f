/*
 * Describes one routing step from a source activity instance to a destination, with the
 * expression, its result and the action taken.
 */
using Newtonsoft.Json;
using System;

namespace MIVONEX.Common.DTO
{
    public class DtoRoutingInfo : DtoBase<DtoRoutingInfo>
    {
        public DtoRoutingInfo()
        {
            // Turns off the inherited SerializeMetadata flag on each new instance.
            SerializeMetadata = false;
        }

        public int SourceInstanceID { get; set; }

        public string SourceInstanceName {get; set;}


        public int DestinationInstanceID { get; set; }

        public string DestinationInstanceName { get; set; }

        public string Expression { get; set; }

        public string Result { get; set; }

        public DTORoutingAction Action { get; set; }
    }
}
