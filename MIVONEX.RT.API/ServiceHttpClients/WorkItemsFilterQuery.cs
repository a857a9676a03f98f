/*
 * Holds work item filter values and turns them into a URL query fragment.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Xml.Serialization;
using MIVONEX.Common.Interfaces.Services;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    public class WorkItemsFilterQuery : IWorkItemsFilterQuery
    {
        /// <summary>
        /// Lists are only written when they are not null, joined with commas. MaxResults and
        /// StorageId are always written, even when they are 0. Every pair ends in "&amp;", and no
        /// "?" is added. Example: ProcessIds {3,5}, MaxResults 10, StorageId 0 gives
        /// "processIds=3,5&amp;maxResults=10&amp;storageId=0&amp;". An empty but non-null list
        /// gives "name=&amp;".
        /// </summary>
        public string ToQuery()
        {
            var sb = new StringBuilder();
            if (ActivityTypeIds != null)
            {
                sb.Append("activityTypeIds=").Append(string.Join(",", ActivityTypeIds)).Append("&");
            }
            if (ProcessIds != null)
            {
                sb.Append("processIds=").Append(string.Join(",", ProcessIds)).Append("&");
            }
            sb.Append("maxResults=").Append(MaxResults.ToString()).Append("&");
            sb.Append("storageId=").Append(StorageId.ToString()).Append("&");
            if (Statuses != null)
            {
                sb.Append("statuses=").Append(string.Join(",", Statuses)).Append("&");
            }
            return sb.ToString();
        }

        #region IWorkItemsFilterQuery

        public IList<int> ActivityTypeIds { get; set; }

        public IList<int> ProcessIds { get; set; }

        public int MaxResults { get; set; }

        public int StorageId { get; set; }

        public IList<int> Statuses { get; set; }

        #endregion

    }
}
