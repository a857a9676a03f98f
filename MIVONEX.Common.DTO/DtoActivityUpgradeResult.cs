/*
 * Returns a process with its activity instances. The list starts empty, and its private setter
 * means outside code fills it but cannot replace it.
 */
using System.Collections.Generic;

namespace MIVONEX.Common.DTO
{
    public class DtoActivityUpgradeResult
    {
        public DtoActivityUpgradeResult()
        {
            Activities = new List<DtoActivityInstanceInfo>();
        }

        public DtoProcess Process { get; set; }

        public IList<DtoActivityInstanceInfo> Activities { get; private set; }
    }
}
