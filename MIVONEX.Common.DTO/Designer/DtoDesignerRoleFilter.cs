using MIVONEX.Common.DTO.Enumerations;

namespace MIVONEX.Common.DTO.Designer
{
    /// <summary>
    /// Filter criteria for designer roles.
    /// </summary>
    public class DtoDesignerRoleFilter
    {
        /// <summary>
        /// ID of the client organization that needs assignment.
        /// </summary>
        public int? ClientOrganizationID { get; set; }

        /// <summary>
        /// Project this activity instance belongs to.
        /// </summary>
        public int? ProjectID { get; set; }

        /// <summary>
        /// ID of the process that needs assignment.
        /// </summary>
        public int? ProcessID { get; set; }

        /// <summary>
        /// ID of the activity instance that needs assignment.
        /// </summary>
        public int? ActivityInstanceID { get; set; }

        /// <summary>
        /// Filter based on client organization to which the role belongs to.
        /// </summary>
        public DtoRoleTypeFilter TypeFilter { get; set; }
    }
}
