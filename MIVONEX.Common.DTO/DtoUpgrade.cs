/*
 * Describes a request to upgrade a process in an environment, with switches for variables and
 * roles. A separate result type holds a success flag and an error message.
 */
namespace MIVONEX.Common.DTO
{
    public class DtoUpgrade
    {
        public int ClientOrganizationID { get; set; }

        public int ProcessID { get; set; }

        public int EnvironmentID { get; set; }

        public string UpgradeUser { get; set; }

        public string Subscriber { get; set; }

        public bool UpgradeVariables { get; set; }

        public bool UpgradeRoles { get; set; }
    }

    public class DtoUpgradeResult
    {
        public bool IsUpgraded { get; set; }

        public string ErrorMessage { get; set; }
    }
}
