using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// Represents mapping of activities and bundles which run on this particular host. 
    /// Also, holds some information about running environment.
    /// </summary>
    public class DtoActivityHostConfiguration
    {
        /// <summary>
        /// Name of particular host
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// If true, force activity host process to run in x86 process.
        /// </summary>
        public bool Force32Bit { get; set; }

        /// <summary>
        /// Indicates whether an host is to serve as an agent host dedicated exclusively to document analysis.
        /// </summary>
        public bool IsAgentHost { get; set; }

        /// <summary>
        /// Is current HAC item enabled? (Ignored HAC won't be run by Server)
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// All activities which are assigned to this host.
        /// </summary>
        public IList<DtoHostedActivity> Activities { get; set; }

        /// <summary>
        /// All bundles which are assigned to this host
        /// </summary>
        public IList<DtoHostedActivityBundle> Bundles { get; set; }
    }
}
