/*
 * Pairs an activity type Guid with a list of version strings that starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace MIVONEX.Common.DTO
{
    public class DtoActivityUpgradeData
    {
        public DtoActivityUpgradeData()
        {
            Versions = new List<string>();
        }
        public Guid ActivityType { get; set; }
        public IList<string> Versions { get; set; }
    }
}
