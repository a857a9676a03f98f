using MIVONEX.Common.DTO.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace MIVONEX.Common.DTO.Search
{
    /// <summary>
    /// Represents activity selection criteria used in queries
    /// </summary>
    public class DtoActivitySelector : IDtoQueryParam
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public DtoActivitySelector()
        {
            // The list starts empty rather than null. ToQuery also tolerates null and then omits
            // the parameter.
            ActivityTypeGuids = new List<Guid>();
        }
        /// <summary>
        /// The name of the client entity to which the activity instance belongs.
        /// If this parameter is null or empty string the client will NOT be taken into consideration when searching for the activity instances.
        /// </summary>
        public string ClientName { get; set; }
        
        /// <summary>
        /// The name of the project entity to which the activity instance belongs.
        /// If this parameter is null or empty string the project will NOT be taken into consideration when searching for the activity instances.
        /// </summary>
        public string ProjectName { get; set; }
        
        /// <summary>
        /// The name of the process instance to which the activity instance belongs.
        /// </summary>
        public string ProcessName { get; set; }

        /// <summary>
        /// The name of the activity instance.
        /// </summary>
        public string ActivityName { get; set; }

        /// <summary>
        /// The identifier of the activity instance.
        /// </summary>
        public Guid ActivityInstanceIdentifier { get; set; }

        /// <summary>
        /// Activity type guid
        /// </summary>
        [Obsolete("ActivityTypeGuid is not used anymore for searching, use ActivityTypeGuids list instead.")]
        public Guid ActivityTypeGuid
        {
            get
            {
                return actTypeGuid;
            }

            set
            {
                // The getter returns this stored value, which no longer reflects ActivityTypeGuids
                // once that list is changed directly.
                actTypeGuid = value;
                // Assigning replaces the whole list with one entry and discards guids added
                // earlier. Guid.Empty is added like any other value.
                ActivityTypeGuids = new List<Guid>() { value };
            }
        }

        /// <summary>
        /// Guids of activity type
        /// <value>List of guids</value>
        /// </summary>
        public IList<Guid> ActivityTypeGuids { get; set; }

        /// <summary>
        /// Represents the identifier of the activity type.
        /// </summary>
        public int ActivityTypeID { get; set; }

        /// <summary>
        /// Represents the identifier of the activity instance.
        /// </summary>
        public int ActivityInstanceId { get; set; }

        /// <summary>
        /// The identifier (in database context) of the process instance to which the activity instance belongs.
        /// </summary>
        public int ProcessId { get; set; }


        /// <summary>
        /// Unlike the other criteria, this one is always written by ToQuery, as its final
        /// parameter.
        /// </summary>
        public bool OnlyLatestProcessVersion { get; set; }

        private Guid actTypeGuid;

        /// <summary>
        /// Generates query from the given instance of <see cref="DtoActivitySelector"/> class
        /// </summary>
        /// <returns></returns>
        public string ToQuery()
        {
            // Builds a URL query string. Blank strings, Guid.Empty and IDs of zero or less are
            // left out, and string values are escaped. For ClientName "A B" and ProcessId 5 the
            // result is "ClientName=A%20B&ProcessId=5&OnlyLatestProcessVersion=False".
            var sb = new StringBuilder();
            if (!String.IsNullOrWhiteSpace(ClientName))
                sb.Append("ClientName=" + Uri.EscapeDataString(ClientName) + "&");

            if (!String.IsNullOrWhiteSpace(ProjectName))
                sb.Append("ProjectName=" + Uri.EscapeDataString(ProjectName) + "&");

            if (!String.IsNullOrWhiteSpace(ProcessName))
                sb.Append("ProcessName=" + Uri.EscapeDataString(ProcessName) + "&");

            if (!String.IsNullOrWhiteSpace(ActivityName))
                sb.Append("ActivityName=" + Uri.EscapeDataString(ActivityName) + "&");


            if (ActivityInstanceIdentifier != Guid.Empty)
                sb.Append(string.Format("{0}={1}&", nameof(ActivityInstanceIdentifier), ActivityInstanceIdentifier));

            if(ActivityTypeGuids != null && ActivityTypeGuids.Count > 0)
                sb.Append("ActivityTypeGuids=" + string.Join("&ActivityTypeGuids=", ActivityTypeGuids) + "&");

            if (ActivityTypeID > 0)
                sb.Append(string.Format("{0}={1}&", nameof(ActivityTypeID), ActivityTypeID));

            if (ActivityInstanceId > 0)
                sb.Append(string.Format("{0}={1}&", nameof(ActivityInstanceId), ActivityInstanceId));

            if (ProcessId > 0)
                sb.Append(string.Format("{0}={1}&", nameof(ProcessId), ProcessId));

            
            // This pair has no trailing separator because it always closes the string. Any
            // parameter appended after it needs a leading "&".
            sb.Append(string.Format("{0}={1}", nameof(OnlyLatestProcessVersion), OnlyLatestProcessVersion));
            return sb.ToString();
        }


    }
}
