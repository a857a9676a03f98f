/*
 * Declares the asynchronous contract for event-driven exchange. A stream is sent to an activity
 * instance or stored, and the exchange is tracked through notification records. Callers can fetch,
 * list as pending, lock, force-unlock and delete these notifications. The contract also looks up
 * event-driven processes, their activity instances, activity definitions and document types.
 */
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.DTO.EventDriven;
using MIVONEX.Common.DTO.Search;
using System;
using System.Collections.Generic;
using System.IO;

namespace MIVONEX.RT.API.Interfaces
{
    public interface ISTGEventDriven {
        System.Threading.Tasks.Task<string> PingAsync();
        /// <summary>
        /// Takes the raw payload as a Stream and answers with a notification record, not a stream
        /// identifier.
        /// </summary>
        System.Threading.Tasks.Task<DtoEventDrivenNotification> SendToActivityAsync(DtoActivityInstanceInfo activityInstance, Stream streamData);
        System.Threading.Tasks.Task<DtoEventDrivenStreamInfo> StoreEventStreamAsync(DtoEventDrivenStreamPayload eventDrivenStreamPayload);
        System.Threading.Tasks.Task<DtoEventDrivenNotification> GetNotificationAsync(int notificationId);
        /// <summary>
        /// Streams are keyed by Guid, while notifications are keyed by int.
        /// </summary>
        System.Threading.Tasks.Task<Stream> GetEventStreamAsync(Guid streamGuid);
        /// <summary>
        /// Pending notifications can be narrowed either by an activity selector or by a single work
        /// item.
        /// </summary>
        System.Threading.Tasks.Task<IList<DtoEventDrivenNotification>> GetPendingNotificationsAsync(DtoActivitySelector selector);
        System.Threading.Tasks.Task<IList<DtoEventDrivenNotification>> GetPendingNotificationsAsync(DtoWorkItemData workItem);
        System.Threading.Tasks.Task<DtoEventDrivenNotification> LockNotificationAsync(DtoEventDrivenNotification notification);
        /// <summary>
        /// Takes only an id, so a lock can be released without the notification object that
        /// LockNotificationAsync returned.
        /// </summary>
        System.Threading.Tasks.Task ForceUnlockNotificationAsync(int notificationId);
        System.Threading.Tasks.Task DeleteNotificationAsync(DtoEventDrivenNotification notification);
        System.Threading.Tasks.Task<IList<DtoProcessInfo>> GetEventDrivenProcessesAsync(Guid activityTypeFilter);
        System.Threading.Tasks.Task<IList<DtoProcessInfo>> GetEventDrivenProcessesAsync();
        System.Threading.Tasks.Task<IList<DtoActivityInstanceInfo>> FindEventDrivenActivities(int processId);
        System.Threading.Tasks.Task<Stream> GetActivityDefinitionAsync(int activityInstanceId);
        System.Threading.Tasks.Task<IList<DtoDocumentType>> GetDocumentTypesForProcessAsync(int processId);
    }
}
