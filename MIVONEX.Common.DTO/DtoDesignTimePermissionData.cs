using MIVONEX.Common.DTO.Enumerations;
namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Data necessary for RightsEditForm. All information that is initially changed on the form.
    /// </summary>
    public class DtoDesignTimePermissionData
    {
        /// <summary>
        /// Defines the role for these rights
        /// </summary>
        public int RoleID
        {
            // There are no checks here. RoleID and ClientOrganizationID read as 0 when never set.
            get;
            set;
        }

        /// <summary>
        /// All flags that are enabled for rights
        /// </summary>
        public DtoProcessEditorPermissions AllowedFlags
        {
            // All allowed flags travel in this one value and are replaced together on set.
            get;
            set;
        }

        /// <summary>
        /// The client organization ID.
        /// </summary>
        public int ClientOrganizationID
        {
            get;
            set;
        }
    }
}
