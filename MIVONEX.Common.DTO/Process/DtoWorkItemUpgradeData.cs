/*
 * Reports on upgrading one work item: whether it can be upgraded, whether the upgrade succeeded
 * and its message, the activity instance and the process name and version involved, and the work
 * item itself.
 */
namespace MIVONEX.Common.DTO.Process
{
    public class DtoWorkItemUpgradeData
    {
        public bool CanBeUpgraded { get; set; }
        public string UpgradeMessage { get; set; }
        public bool UpgradeSuccessfull { get; set; }
        public int ActivityInstanceID { get; set; }
        public string ActivityInstanceName { get; set; }
        public string ProcessName { get; set; }
        public string ProcessVersion { get; set; }
        public DtoWorkItemData WorkItem { get; set; }
    }

}
