/*
 * Carries one diagram shape to update in an environment, together with the runtime token and
 * subscriber.
 */
namespace MIVONEX.Common.DTO
{
    using System;

    public class DtoSingleInstanceUpdateData
    {
        public DtoDiagramShape ActivityToUpdate { get; set; }
        public int EnvironmentId { get; set; }
        public String RuntimeToken { get; set; }
        public String Subscriber { get; set; }
    }
}
