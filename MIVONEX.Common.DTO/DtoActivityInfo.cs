/*
 * Describes an activity type: its ID and Guid, name, version, entry type and execution type and
 * version. It derives from CrossDomainDto, which is a MarshalByRefObject.
 */
using MIVONEX.Common.DTO.Enumerations;

namespace MIVONEX.Common.DTO
{
    public class DtoActivityInfo : CrossDomainDto
    {
        public DtoActivityInfo()
        {
            // A new instance uses AnyCPU until a caller sets another execution version.
            ActivityExecutionVersion = DtoActivityExecutionVersion.AnyCPU;
        }

        public int ActivityTypeID { get; set; }

        public System.Guid ActivityTypeGuid { get; set; }

        public string ActivityName { get; set; }

        public string ActivityVersion { get; set; }

        public string ActivityEntryType { get; set; }

        public DtoActivityExecutionType ActivityExecutionType { get; set; }

        public DtoActivityExecutionVersion ActivityExecutionVersion { get; set; }
    }
}
