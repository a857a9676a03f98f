using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// Configuration for activity servers.
    /// This class represents how activities are bounded to concrete hosts.
    /// </summary>
    public class DtoActivityServerRunConfiguration
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DtoActivityServerRunConfiguration()
        {
            // The lists start empty rather than null, so callers can add periods, hosts and
            // process ids straight after construction. An explicit null in incoming JSON can still
            // replace them.
            this.ActiveTimePeriods = new List<DtoTimePeriod>();
            this.ActivityHostConfigurations = new List<DtoActivityHostConfiguration>();
            this.ReservedForProcesses = new List<Guid>();
        }

        /// <summary>
        /// All of the time periods the server must be active during
        /// </summary>
        public IList<DtoTimePeriod> ActiveTimePeriods { get; set; }

        /// <summary>
        /// Host specific configurations: Which hosts are to process which activities
        /// </summary>
        public IList<DtoActivityHostConfiguration> ActivityHostConfigurations { get; set; }

        /// <summary>
        /// Disable timeouts for selected Processes.
        /// </summary>
        public IList<Guid> ReservedForProcesses { get; set; }

        /// <summary>
        /// Model snapshot which is used in various places (like export)
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public DtoSnapshot Snapshot { get; set; }
    }
}
