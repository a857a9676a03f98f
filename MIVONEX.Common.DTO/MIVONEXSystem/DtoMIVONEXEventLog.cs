/*
 * Holds one stored log entry for display: its level, source, thread, user, domain and exception
 * text, plus the work item, activity, process, client and project context it was written in. Each
 * property has an InputType attribute that picks a single-line text box or a multi-line text area.
 * Every property except ID is marked read-only, so a metadata-driven form shows the record but
 * cannot edit it. The context fields are nullable, so an entry can carry none of them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO.MIVONEXSystem
{
    public class DtoMIVONEXEventLog : DtoBase<DtoMIVONEXEventLog>
    {
        /// <summary>
        /// The Key attribute marks ID as the record's identity, and ID is the only property without
        /// ReadOnly.
        /// </summary>
        [InputType(InputType.text)]
        [Key]
        public int ID { get; set; }

        /// <summary>
        /// Level is the only read-only property without a Display label, so a form falls back to
        /// its property name.
        /// </summary>
        [InputType(InputType.text)]
        [ReadOnly(true)]
        public LogLevel Level { get; set; }

        /// <summary>
        /// Longer free-text fields use textarea instead of text; this one, Message and
        /// ExceptionInfo are the three that do.
        /// </summary>
        [InputType(InputType.textarea)]
        [ReadOnly(true)]
        [Display(Name = "Location information")]
        public string LocationInformation { get; set; }

        [InputType(InputType.textarea)]
        [ReadOnly(true)]
        [Display(Name = "Log message")]
        public string Message { get; set; }

        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Thread identifier")]
        public string ThreadName { get; set; }

        /// <summary>
        /// Here TimeStamp is a plain DateTime, unlike the Base64 string of the same name on work
        /// item data.
        /// </summary>
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Time stamp")]
        public DateTime TimeStamp { get; set; }

        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Username")]
        public string UserName { get; set; }

        [InputType(InputType.textarea)]
        [ReadOnly(true)]
        [Display(Name = "Exception information")]
        public string ExceptionInfo { get; set; }

        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Application domain")]
        public string Domain { get; set; }
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Logger name")]
        public string LoggerName { get; set; }

        /// <summary>
        /// An entry written outside any logging session keeps null here rather than an empty Guid.
        /// </summary>
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Logging session identifier")]
        public Guid? SessionId { get; set; }

        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Work item identifier")]
        public int? WorkItemId { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Activity instance identifier")]
        public int? ActivityInstanceId { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Activity type identifier")]
        public int? ActivityTypeID { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Activity instance name")]
        public string ActivityInstanceName { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Activity type name")]
        public string ActivityTypeName { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Activity instance version")]
        public string ActivityInstanceVersion { get; set; }
        
        /// <summary>
        /// These process fields are nullable copies of the work item's process data, so entries not
        /// tied to a process leave them null.
        /// </summary>
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Process identifier")]
        public int? ProcessID { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Process type")]
        public Guid? ProcessType { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Process major version")]
        public int? ProcessVersionMajor { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Process minor version")]
        public int? ProcessVersionMinor { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Process name")]
        public string ProcessName { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Process time")]
        public int? ProcessTime { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Process warning period")]
        public int? WarningPeriod { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Client name")]
        public string ClientName { get; set; }
        
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Project name")]
        public string ProjectName { get; set; }

        /// <summary>
        /// Stores which kind of source produced the entry, as a MIVONEXLogMessageSource value.
        /// </summary>
        [InputType(InputType.text)]
        [ReadOnly(true)]
        [Display(Name = "Log message source")]
        public MIVONEXLogMessageSource MessageSource { get; set; }
    }
}
