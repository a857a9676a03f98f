/*
 * Links a role ID to a process ID, with an application permissions value held as a long.
 */
namespace MIVONEX.Common.DTO.Permissions
{
    public class DtoProcessMonitorPermission
    {
        public int RoleID { get; set; }
        public int ProcessID { get; set; }
        public long ApplicationPermissions { get; set; }
    }
}
