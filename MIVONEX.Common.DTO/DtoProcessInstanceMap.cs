using System.Collections.Generic;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Maps the process to its actual instance
    /// </summary>
    public class DtoProcessInstanceMap
    {
        ///<summary>
        /// Represents a production definition.
        ///</summary>
        public DtoProcess Process { get; set; }

        ///<summary>
        /// Represents the collection of activities that represent a particular instance.
        ///</summary>
        public IList<DtoActivityInstanceConfiguration> RuntimeInstanceMap { get; set; }
    }
}
