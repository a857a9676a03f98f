/*
 * Turns work item and notification DTOs into data contract types with empty namespaces that can
 * also be rendered as JSON. WorkItemNotificationInfo checks its inputs and looks up the work
 * item's ActivityInfo in a caller-supplied cache keyed by ActivityInstanceID. It then builds a
 * WorkItemInfo and maps each notification to a NotificationInfo with that notification's own
 * cached ActivityInfo. Null DTO messages are stored as empty strings.
 */
namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Enums;
    using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Extensions;
    using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model.ActivitySettings;

    using Newtonsoft.Json;

    using MIVONEX.Common.DTO;
    using MIVONEX.Common.DTO.EventDriven;

    namespace WorkItemNotificationInfo
    {
        [DataContract(Namespace = "")]
        public class NotificationInfo
        {
            public NotificationInfo(DtoEventDrivenNotification eventDrivenNotification, ActivityInfo activityInfo)
            {
                this.Message = eventDrivenNotification.Message ?? string.Empty;
                // Status is mapped by name onto the local NotificationStatus through
                // ConvertByName.
                this.Status = eventDrivenNotification.Status.ConvertByName<NotificationStatus>(false);
                this.CreationTime = eventDrivenNotification.CreationTime;
                this.WorkItemID = eventDrivenNotification.WorkItemID;
                this.ActivityInfo = activityInfo;
                this.Id = eventDrivenNotification.ID;
            }

            [DataMember]
            public string Message { get; set; }

            [DataMember]
            public NotificationStatus Status { get; set; }

            [DataMember]
            public int WorkItemID { get; set; }

            [DataMember]
            public DateTime CreationTime { get; set; }

            [DataMember]
            public ActivityInfo ActivityInfo { get; set; }

            [DataMember]
            public int Id { get; set; }

            /// <summary>
            /// Serializes this notification with Newtonsoft JSON in the given formatting.
            /// </summary>
            public string ToString(Formatting jsonFormatting) => JsonConvert.SerializeObject(this, jsonFormatting);
        }

        [DataContract(Namespace = "")]
        public class WorkItemInfo
        {
            /// <summary>
            /// Copies the process ID and the process and activity names from the DTO, which the
            /// value-based constructor does not set.
            /// </summary>
            public WorkItemInfo(DtoWorkItemData workItemData, ActivityInfo activityInfo)
            {
                this.WorkItemID = workItemData.WorkItemID;
                this.Message = workItemData.Message ?? string.Empty;
                this.Status = workItemData.Status.ConvertByName<WorkItemStatus>(false);
                this.ActivityInfo = activityInfo;
                this.ProcessId = workItemData.ProcessID;
                this.ProcessName = workItemData.ProcessName;
                this.ActivityName = workItemData.ActivityName;
            }

            /// <summary>
            /// Builds from plain values, so ProcessId stays 0 and ProcessName and ActivityName stay
            /// null.
            /// </summary>
            public WorkItemInfo(int workItemId, string message, WorkItemStatus status, ActivityInfo activityInfo)
            {
                this.WorkItemID = workItemId;
                this.Message = message ?? string.Empty;
                this.Status = status;
                this.ActivityInfo = activityInfo;
            }

            [DataMember]
            public int WorkItemID { get; set; }

            [DataMember]
            public string Message { get; set; }

            [DataMember]
            public WorkItemStatus Status { get; set; }

            [DataMember]
            public ActivityInfo ActivityInfo { get; set; }

            [DataMember]
            public int ProcessId { get; set; }

            [DataMember]
            public string ProcessName { get; set; }

            [DataMember]
            public string ActivityName { get; set; }

            public string ToString(Formatting jsonFormatting) => JsonConvert.SerializeObject(this, jsonFormatting);
        }

        [DataContract(Name = "WorkItemNotificationInfo", Namespace = "")]
        public class WorkItemNotificationInfo
        {
            public WorkItemNotificationInfo(
                DtoWorkItemData workItemData,
                IEnumerable<DtoEventDrivenNotification> notifications,
                Dictionary<int, ActivityInfo> activitiesCache)
            {
                // Only workItemData and activitiesCache are required; notifications may be null.
                if (workItemData == null)
                {
                    throw new ArgumentNullException(nameof(workItemData));
                }

                if (activitiesCache == null)
                {
                    throw new ArgumentNullException(nameof(activitiesCache));
                }

                // Checked up front so a missing entry fails with a message naming the ID, rather
                // than with a dictionary KeyNotFoundException.
                if (!activitiesCache.ContainsKey(workItemData.ActivityInstanceID))
                {
                    throw new VantageApiClientExceptions(
                        $"Activity cache does not contain ActivityInstanceID: {workItemData.ActivityInstanceID}");
                }

                var activityInfo = activitiesCache[workItemData.ActivityInstanceID];
                this.WorkItemInfo = new WorkItemInfo(workItemData, activityInfo);
                // Notifications is a deferred Select over the caller's sequence. The cache lookup
                // and NotificationInfo creation run each time it is enumerated. A notification
                // whose ActivityInstanceID is missing from the cache therefore throws
                // KeyNotFoundException at enumeration, not here. Later changes to the sequence or
                // cache also show up. A null or empty sequence gives an empty list instead.
                this.Notifications = notifications != null && notifications.Any()
                                        ? notifications.Select(
                                            n => new NotificationInfo(n, activitiesCache[n.ActivityInstanceID]))
                                        : new List<NotificationInfo>();
            }

            [DataMember]
            public WorkItemInfo WorkItemInfo { get; set; }

            [DataMember]
            public IEnumerable<NotificationInfo> Notifications { get; set; }
        }
    }
}
