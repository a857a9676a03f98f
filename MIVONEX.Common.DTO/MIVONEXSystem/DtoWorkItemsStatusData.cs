/*
 * Records a work item status together with its creation time.
 */
using System;

namespace MIVONEX.Common.DTO.MIVONEXSystem
{
    public class DtoWorkItemsStatusData : CrossDomainDto
    {
        public DtoWorkItemStatus WorkItemStatus { get; set; }
        public DateTime CreationTimeStamp { get; set; }
    }
}
