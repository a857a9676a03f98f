/*
 * Carries one work item between services, with its process, activity, document, status and
 * scheduling data. The constructor gives the three collections empty instances, turns metadata
 * serialization off, sets priority to the -1 "unset" value and picks the default log level.
 * TimeStamp exposes the raw TimeStampBytes as Base64 text, and the bytes themselves are kept out
 * of JSON. Apart from the constructor, only TimeStamp, Priority and TimeToEnd contain logic.
 */
using MIVONEX.Common.DTO.MIVONEXSystem;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO
{
    public class DtoWorkItemData: DtoBase<DtoWorkItemData>
    {
        public DtoWorkItemData()
        {
            Indexes = new Dictionary<string, DtoDocumentIndex>();
            RoutingData = new List<DtoRoutingInfo>();
            TransactionalAudits = new List<DtoWorkItemAudit>();
            SerializeMetadata = false;
            // This assignment goes through the Priority setter, which stores -1 because -1 lies
            // outside 1..100.
            Priority = -1;
            LogLevel = LogLevel.DEFAULT;
        }

        public int WorkItemID { get; set; }
        public Guid WorkItemGuid { get; set; }
        public int ActivityInstanceID { get; set; }
        public int ProcessID { get; set; }
        public string ProcessName { get; set; }
        public Guid ProcessType { get; set; }
        public int ProcessVersionMajor { get; set; }
        public int ProcessVersionMinor { get; set; }
        public string ProjectName { get; set; }
        public string ClientName { get; set; }
        public Guid DocumentID { get; set; }
        public int DocumentCount { get; set; }
        public DtoWorkItemStatus Status { get; set; }
        public string Message { get; set; }
        public DateTime ExpirationDate { get; set; }
        public DateTime WarnDate { get; set; }
        public DateTime DateCreated { get; set; }
        public string ActivityName { get; set; }
        public bool IsChild { get; set; }
        public int? PreviousInstanceID { get; set; }
        public string TimeStamp
        {
            get
            {
                // A missing byte array reads as an empty string rather than null, so the getter
                // never returns null.
                if (TimeStampBytes == null)
                    return string.Empty;
                return Convert.ToBase64String(TimeStampBytes);
            }
            set
            {
                // Null, empty or whitespace input leaves TimeStampBytes unchanged instead of
                // clearing it. Any other text must be valid Base64, or FromBase64String throws a
                // FormatException.
                if (!string.IsNullOrWhiteSpace(value))
                    TimeStampBytes = Convert.FromBase64String(value);
            }
        }

        /// <summary>
        /// Excluded from JSON, because the same value is carried by the TimeStamp string.
        /// </summary>
        [JsonIgnore]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public byte[] TimeStampBytes { get; set; }
        public string ExternalUserName { get; set; }
        public string ExternalRoleName { get; set; }

        /// <summary>
        /// Gets or sets the sla override.
        /// </summary>
        /// <value>The sla override.</value>
        public DtoWorkItemSLA SLAOverride { get; set; }

        private int _priority;

        /// <summary>
        /// Gets or sets the priority. Value must be between 1 and 100. If isn't set or is outside of the range the value will be -1.
        /// </summary>
        /// <value>The priority.</value>
        public int Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                // Out-of-range values are not rejected but collapsed to -1. For example, 0 and 150
                // both store -1, while 1 and 100 are kept as given.
                if (value < 1 || value > 100)
                {
                    _priority = -1;
                }
                else
                {
                    _priority = value;
                }
            }
        }

        public int TimeToEnd
        {
            get
            {
                // Expiration dates not after this fixed cutoff, including an unset default
                // DateTime, count as no expiration and yield 0.
                if (ExpirationDate > new DateTime(1973, 1, 1))
                {
                    var toNow = DateTime.UtcNow;
                    // Gives the whole seconds left until expiry, which turn negative once it has
                    // passed; an expiry 90.7 seconds ahead returns 90. DateTime subtraction
                    // ignores Kind, so ExpirationDate is treated as if it were UTC.
                    return (int)(ExpirationDate - toNow).TotalSeconds;
                }
                return 0;
            }
        }

        public Dictionary<string, DtoDocumentIndex> Indexes { get; set; }
        public int DocumentStorageID { get; set; }
        public IList<DtoRoutingInfo> RoutingData { get; set; }
        public IList<DtoWorkItemAudit> TransactionalAudits { get; set; }
        public DateTime? ModifiedAt { get; set; }
        public string ModifiedBy { get; set; }
        public LogLevel LogLevel { get; set; }
    }
}
