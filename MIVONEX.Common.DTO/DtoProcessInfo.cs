using System;
using System.ComponentModel.DataAnnotations;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Describes one runtime process. ProcessType is a Guid and ProcessVersionMajor and
    /// ProcessVersionMinor give the version. The remaining members are settings and status for that
    /// process: priority, processing and warning times, client and project names, paused state and
    /// work item counts. ProcessID carries the DataAnnotations Key attribute, so tools that honour
    /// it treat ProcessID as the identity. The constructor sets nothing, so strings start null,
    /// numbers zero and flags false until filled.
    /// </summary>
    public class DtoProcessInfo : DtoBase<DtoProcessInfo>
    {
        public DtoProcessInfo()
        {
        }

        /// <summary>
        /// Gets or sets process ID
        /// </summary>
        /// <value>
        /// The process ID.
        /// </value>
        [Key]
        public int ProcessID { get; set; }

        /// <summary>
        /// Gets or sets process body Guid
        /// </summary>
        /// <value>
        /// The process type.
        /// </value>
        public Guid ProcessType { get; set; }

        /// <summary>
        /// Gets or sets process body version major number
        /// </summary>
        /// <value>
        /// The process body version major number.
        /// </value>
        public int ProcessVersionMajor { get; set; }

        /// <summary>
        /// Gets or sets process body version minor number
        /// </summary>
        /// <value>
        /// The process body version minor number.
        /// </value>
        public int ProcessVersionMinor { get; set; }

        /// <summary>
        /// Gets or sets the name of the process.
        /// </summary>
        /// <value>
        /// The name of the process.
        /// </value>
        public string ProcessName { get; set; }

        /// <summary>
        /// Gets or sets the priority of the process.
        /// </summary>
        /// <value>
        /// The priority of the process.
        /// </value>
        public int Priority { get; set; }

        /// <summary>
        /// Gets or sets the processing time for a process.
        /// </summary>
        /// <value>
        /// The processing time.
        /// </value>
        public int ProcessTime { get; set; }

        /// <summary>
        /// Gets or sets the WARN time for a process.
        /// </summary>
        /// <value>
        /// The WARN time.
        /// </value>
        public int WarningPeriod { get; set; }

        /// <summary>
        /// Gets or sets the client name.
        /// </summary>
        /// <value>
        /// The name of the client.
        /// </value>
        public string ClientName { get; set; }

        /// <summary>
        /// Gets or sets the project name.
        /// </summary>
        /// <value>
        /// The name of the project.
        /// </value>
        public string ProjectName { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether the process has diagram data or not.
        /// </summary>
        public bool HasDiagramData { get; set; }

        /// <summary>
        /// Gets or sets the default document storage ID.
        /// </summary>
        public int DefaultDocumentStorage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this process is paused.
        /// </summary>
        public bool IsPaused { get; set; }

        /// <summary>
        /// Gets or sets the number of work items for this process.
        /// </summary>
        public int WorkItemsCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this process has work items in error or not.
        /// </summary>
        public bool HasWorkItemsInError { get; set; }
    }
}
