/*
 * Carries the role, process and activity identifiers used to look up a permission.
 */
namespace MIVONEX.Common.DTO
{
    public class DtoPermissionData
    {
        public DtoPermissionData()
        {
        }

        public int RoleID { get; set; }
        /// <summary>
        /// Nullable, so a permission can be given for a role without a specific role instance.
        /// </summary>
        public int? RoleInstanceID { get; set; }
        public int ProcessID { get; set; }
        public int ActivityTypeID { get; set; }
        public int ActivityInstanceID { get; set; }
    }
}
