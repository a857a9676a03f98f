/*
 * Adds the activity type ID and activity instance ID to the work item status data.
 */
using MIVONEX.Common.DTO.MIVONEXSystem;

namespace MIVONEX.Common.DTO
{
    public class DtoActivityStatusData : DtoWorkItemsStatusData
    {
        public int ActivityTypeID { get; set; }
        public int ActivityInstanceID { get; set; }
    }
}
