using System;
using System.Collections.Generic;
using  MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Represents process Statistics summary: top level Statistics group count.
    /// </summary>
    public class DtoProcessStatistics : DtoStatisticsBase
    {
        /// <summary>
        /// Gets or sets the process id.
        /// </summary>
        /// <value>
        /// The process id.
        /// </value>
        public int  ProcessId { get; set; }

        /// <summary>
        /// Gets or sets the name of the process.
        /// </summary>
        /// <value>
        /// The name of the process.
        /// </value>
        public string ProcessName { get; set; }

        /// <summary>
        /// Gets or sets the moment Statistics information was loaded.
        /// </summary>
        /// <value>
        /// The time the Statistics information was loaded.
        /// </value>
        public DateTime LoadedAt { get; set; }

        /// <summary>
        /// Gets or sets the activity Statisticss.
        /// </summary>
        /// <value>
        /// The activity Statisticss.
        /// </value>
        public IList<DtoActivityStatistics> ActivityStatistics { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DtoProcessStatistics"/> class.
        /// </summary>
        public DtoProcessStatistics()
        {
            // ActivityStatistics starts empty, so a process with no per-activity figures still has
            // a collection to walk. The inherited ready, in progress, error, done and reserved
            // counts hold this process's own figures. LoadedAt stays DateTime.MinValue until set.
            this.ActivityStatistics = new List<DtoActivityStatistics>();
        }
    }
}
