/*
 * Describes an activity instance as the designer shows it: IDs, Guids, name, type and version, and
 * the process it belongs to. Unlike DtoActivityInstanceInfo, it carries the activity type Guid and
 * a DtoProcess.
 */
using System;

namespace MIVONEX.Common.DTO
{
    public class DtoDesignerActivityInstanceInfo : DtoBase<DtoDesignerActivityInstanceInfo>
    {
        public DtoDesignerActivityInstanceInfo() : base()
        { }

        public int ActivityInstanceID { get; set; }

        public string ActivityInstanceName { get; set; }

        public DtoActivityExecutionType ExecutionType { get; set; }

        public int ActivityTypeID { get; set; }

        public Guid ActivityTypeGuid { get; set; }

        public string ActivityTypeName { get; set; }

        public string Version { get; set; }

        public Guid ActivityInstanceGuid { get; set; }

        public DtoProcess Process { get; set; }
    }
}
