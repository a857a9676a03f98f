/*
 * Declares storage for event-driven notifications tied to work items: lookup, add, delete, search
 * by selector, and lock or force-unlock. It also resolves a work item from a stream Guid and
 * returns the stream definition for an activity instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.EventDriven;
using MIVONEX.Common.DTO.Search;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IEventDrivenNotificationsStorage
    {
        IList<DtoEventDrivenNotification> GetNotificationsFor(DtoWorkItemData workItemData);
        DtoEventDrivenNotification AddNotification(DtoEventDrivenNotification notification);
        DtoWorkItemData GetCorrelatedWorkitemByStreamId(Guid streamGuid);
        bool DeleteNotification(DtoEventDrivenNotification notification);
        DtoEventDrivenNotification GetNotification(int notificationId);
        Stream GetStreamDefinitionFor(DtoActivityInstanceInfo activityInstanceInfo);
        DtoEventDrivenNotification LockNotification(DtoEventDrivenNotification notification);
        /// <summary>
        /// Takes only an id, unlike LockNotification, which takes the DTO.
        /// </summary>
        DtoEventDrivenNotification ForceUnlockNotification(int notificationId);
        IList<DtoEventDrivenNotification> FindNotifications(DtoActivitySelector selector);
    }
}
