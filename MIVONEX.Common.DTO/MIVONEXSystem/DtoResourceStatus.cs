using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO.MIVONEXSystem
{
    /// <summary>
    /// Counters starts as an empty list, so it is non-null by default.
    /// </summary>
    public class DtoResourceStatus
    {
        public DtoResourceStatus()
        {
            Counters = new List<DtoResourceStatusCounters>();
        }

        public int StatusID { get; set; }
        public int ResourceOwnerID { get; set; }
        public bool IsAlive { get; set; }
        
        /// <summary>
        /// Internal and JsonIgnore, so ProcessID and InstanceName are neither visible outside this
        /// assembly nor written to JSON.
        /// </summary>
        [JsonIgnore]
        internal int ProcessID { get; set; }

        [JsonIgnore]
        internal string InstanceName { get; set; }

        /// <summary>
        /// The CPU utilization percentage of the entire server.
        /// </summary>
        public double Cpu { get; set; }

        /// <summary>
        /// Represents the maximal amount of memory in MB that can be allocated by the service.
        /// </summary>
        public double Memory { get; set; }
        
        /// <summary>
        /// The UTC timestamp refering to the moment in time when the service was started.
        /// </summary>
        public DateTime? StartedAt { get; set; }

        /// <summary>
        /// Unlike DtoCounterValue, each counter holds an int value.
        /// </summary>
        public IList<DtoResourceStatusCounters> Counters { get; set; }
    }
}
