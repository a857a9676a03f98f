using System;
using System.Collections.Generic;
using  MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Represents process SLA summary: top level SLA group count.
    /// </summary>
    public class DtoProcessSLA : DtoSLABase
    {
        /// <summary>
        /// Gets or sets the process id.
        /// </summary>
        /// <value>
        /// The process id.
        /// </value>
        public int ProcessId { get; set; }

        /// <summary>
        /// Gets or sets the name of the process.
        /// </summary>
        /// <value>
        /// The name of the process.
        /// </value>
        public string ProcessName { get; set; }

        /// <summary>
        /// Gets or sets the moment SLA information was loaded.
        /// </summary>
        /// <value>
        /// The time the SLA information was loaded.
        /// </value>
        public DateTime LoadedAt { get; set; }

        /// <summary>
        /// Gets or sets the activity SLAs.
        /// </summary>
        /// <value>
        /// The activity SLAs.
        /// </value>
        public IList<DtoActivitySLA> ActivitySLAs { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DtoProcessSLA"/> class.
        /// </summary>
        public DtoProcessSLA()
        {
            // ActivitySLAs starts empty, so a process with no per-activity figures still has a
            // collection to walk. The inherited OK, close-to and overdue counts hold this
            // process's own figures. LoadedAt stays DateTime.MinValue until set.
            this.ActivitySLAs = new List<DtoActivitySLA>();
        }
    }
}
