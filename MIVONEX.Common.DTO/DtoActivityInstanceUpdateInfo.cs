/*
 * Reports an activity instance's last modification time, which may be null, and its variables
 * version.
 */
using System;

namespace MIVONEX.Common.DTO
{   
    public class DtoActivityInstanceUpdateInfo
    {
        public int ActivityInstanceID { get; set; }
        public DateTime? LastModification { get; set; }
        public int VariablesVersion { get; set; }
    }
}
