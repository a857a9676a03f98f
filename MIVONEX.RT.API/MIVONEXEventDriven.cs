using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.DTO.EventDriven;
using MIVONEX.Common.DTO.Search;
using MIVONEX.RT.API.Interfaces;
using MIVONEX.RT.API.ServiceHttpClients;

namespace MIVONEX.RT.API
{
	/// <summary>
	/// Exposes eventdriven interfaces.
	/// </summary>
	public class MIVONEXEventDriven : ISTGEventDriven
	{
		/// <summary>
		/// Holds a reference to the event driven service client
		/// </summary>
		private readonly EventDrivenService _service;

		/// <summary>
		/// Kept apart from _service so document types for a process can be loaded from the
		/// configuration client.
		/// </summary>
		private readonly IConfigurationService _configService;

		/// <summary>
		/// Initializes a new instance of the <see cref="MIVONEXEventDriven"/> class.
		/// </summary>
		public MIVONEXEventDriven() : this(new EventDrivenService(), ClientFactory.InternalDefault.GetConfigServiceClient())
		{}
		/// <summary>
		/// Initializes a new instance of the <see cref="MIVONEXEventDriven"/> class.
		/// Testing only
		/// </summary>
		internal MIVONEXEventDriven(EventDrivenService service, IConfigurationService configService)
		{
			_service = service;
			_configService = configService;
		}

		/// <summary>Invokes the Configuration service ping endpoint.</summary>
		/// <returns>Response from ping request.</returns>
		public Task<string> PingAsync()
		{
			// The ping goes to the event-driven client, not the configuration client.
			return _service.PingAsync();
		}

		#region Eventdriven Methods

		/// <summary>
		/// Invokes a Send item to an eventdriven activity.
		/// </summary>
		/// <param name="activityInstance"></param>
		/// <param name="streamData"></param>
		/// <returns>The notification of the new work item</returns>
		/// <exception cref="ArgumentNullException">activityInstance or streamData is null.</exception>
		public Task<DtoEventDrivenNotification> SendToActivityAsync(
			DtoActivityInstanceInfo activityInstance, Stream streamData)
		{
			// The stream is checked before the activity, so when both are null the exception names
			// streamData.
			if (streamData == null)
				throw new ArgumentNullException("streamData");

			if (activityInstance == null)
			{
				throw new ArgumentNullException("activityInstance");
			}

			// These checks run synchronously, so invalid arguments throw from the call itself
			// instead of surfacing through the returned task.
			return _service.SendToActivityAsync(activityInstance, streamData);

		}

		/// <summary>
		/// Stores eventdriven stream in the cloud and returns its monitoring location.
		/// </summary>
		/// <param name="eventDrivenStreamPayload"> </param>
		/// <exception cref="ArgumentNullException">eventDrivenStreamPayload is null.</exception>
		/// <returns>The EventDrivenStreamInfo</returns>
		public Task<DtoEventDrivenStreamInfo> StoreEventStreamAsync(DtoEventDrivenStreamPayload eventDrivenStreamPayload)
		{
			if (eventDrivenStreamPayload == null)
			{
				throw new ArgumentNullException("eventDrivenStreamPayload");
			}

			return _service.StoreEventStreamAsync(eventDrivenStreamPayload);
		}

		/// <summary>
		/// Gets a stored event stream.
		/// </summary>
		/// <param name="streamGuid"></param>
		/// <returns>Stream</returns>
		public Task<Stream> GetEventStreamAsync(Guid streamGuid)
		{
			// Guid is a value type and cannot be null, so the empty guid is the only value
			// rejected here.
			if (Guid.Empty == streamGuid)
			{
				throw new ArgumentException("The streamGuid must not be the empty guid.", "streamGuid");
			}
 
			return _service.GetEventStreamAsync(streamGuid);
		}

		#endregion


		#region Notifications

		/// <summary>
		/// Gets a processed notification from the queue.
		/// </summary>
		/// <param name="notificationId"></param>
		/// <returns>Notification</returns>
		public Task<DtoEventDrivenNotification> GetNotificationAsync(int notificationId)
		{
			// Zero and negative IDs throw before any request is made.
			if (notificationId <= 0)
			{
				throw new ArgumentOutOfRangeException("notificationId", "The ID must be higher than 0");
			}

			return _service.GetNotificationAsync(notificationId);
		}

		/// <summary>
		/// Gets a list of notifications.
		/// </summary>
		/// <param name="selector">The selector.</param>
		/// <returns>List of not yet timed out notifications</returns>
		public Task<IList<DtoEventDrivenNotification>> GetPendingNotificationsAsync(DtoActivitySelector selector)
		{
			// The selector is forwarded unchecked, so a null selector reaches the service.
			return _service.GetNotificationsAsync(selector);
		}

		/// <summary>
		/// Gets a list of notifications.
		/// </summary>
		/// <param name="workItem">The workitem.</param>
		/// <returns>IEnumerable of DtoEventDrivenNotification</returns>
		/// <exception cref="ArgumentNullException">null workItem</exception>
		public Task<IList<DtoEventDrivenNotification>> GetPendingNotificationsAsync(DtoWorkItemData workItem)
		{
			if (workItem == null)
			{
				throw new ArgumentNullException("workItem");
			}

			return _service.GetNotificationsAsync(workItem);
		}

		/// <summary>
		/// Locks a notification for use
		/// </summary>
		/// <param name="notification">The notification to lock, typically obtained from a call to GetNotifications</param>
		/// <returns>Notification</returns>
		/// <exception cref="ArgumentNullException">null notification</exception>
		public Task<DtoEventDrivenNotification> LockNotificationAsync(DtoEventDrivenNotification notification)
		{
			if (notification == null)
			{
				throw new ArgumentNullException("notification");
			}

			return _service.LockNotificationAsync(notification);
		}

		/// <summary>
		/// Forcibly unlocks notification.
		/// </summary>
		/// <param name="notificationId">Notification Id</param>
		/// <returns>A task representing the operation</returns>
		public Task ForceUnlockNotificationAsync(int notificationId)
		{
            // Unlike GetNotificationAsync, the ID is forwarded without a range check.
            return _service.ForceUnlockNotificationAsync(notificationId);
		}

		public Task DeleteNotificationAsync(DtoEventDrivenNotification notification)
		{
			if (notification == null)
			{
				throw new ArgumentNullException("notification");
			}

			// The ID must be positive before the delete is sent. The exception names
			// "notification" because the ID is a member of that argument, not a parameter of its
			// own.
			if (notification.ID <= 0)
			{
				throw new ArgumentOutOfRangeException("notification", "The ID must be higher than 0");
			}

			return _service.DeleteNotificationAsync(notification);
		}
        #endregion

		public Task<IList<DtoProcessInfo>> GetEventDrivenProcessesAsync()
		{
			// Forwards Guid.Empty as the filter, so this overload and a call to the other overload
			// with Guid.Empty reach the service identically.
			return _service.GetEventDrivenProcessesAsync(Guid.Empty);
		}

		public Task<IList<DtoProcessInfo>> GetEventDrivenProcessesAsync(Guid activityTypeFilter)
		{
			return _service.GetEventDrivenProcessesAsync(activityTypeFilter);
		}

		/// <summary>
		/// Find all event drivable activities in a given process
		/// </summary>
		/// <param name="processId"></param>
		/// <returns></returns>
		public Task<IList<DtoActivityInstanceInfo>> FindEventDrivenActivities(int processId)
		{
			// Only ProcessId is set on the selector; its other members keep their default values.
			return _service.FindEventDrivenActivities(new DtoActivitySelector {ProcessId = processId});
		}

		/// <summary>
		/// Gets the activity definition.
		/// </summary>
		/// <param name="activityInstanceId">The activity instance identifier.</param>
		/// <returns></returns>
		public Task<Stream> GetActivityDefinitionAsync(int activityInstanceId)
		{
			return _service.GetActivityDefinitionAsync(activityInstanceId);
		}

		/// <inheritdoc />
		public Task<IList<DtoDocumentType>> GetDocumentTypesForProcessAsync(int processId)
		{
			// This is the only member that uses the configuration client; all other members go
			// through the event-driven client.
			return _configService.LoadDocumentTypesForProcessAsync(processId);
		}
	}
}
