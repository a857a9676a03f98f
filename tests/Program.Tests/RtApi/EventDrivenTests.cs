/*
 * Checks the event-driven service and the process service made from one ClientFactory of the
 * shared server. It first looks up event-driven processes, activities, definitions and document
 * types. It then follows a stream sent to the initializer activity, which creates a work item
 * whose related stream holds the sent bytes. Streams stored against that work item with a message
 * show up as pending notifications, which are then locked, force-unlocked and deleted. Two tests
 * check that stored bytes come back whole when a new client stores as its first call and when a
 * stream read from the server is forwarded. Async calls are blocked on with Result or Wait.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.EventDriven;
using MIVONEX.Common.DTO.Search;
using MIVONEX.RT.API;
using MIVONEX.RT.API.Interfaces;
using Program.Tests.Support;
using Xunit;

namespace Program.Tests.RtApi
{
    [Collection(StandInServerCollection.Name)]
    public class EventDrivenTests
    {
        private readonly StandInServer _server;
        private readonly ISTGEventDriven _eventDriven;
        private readonly ISTGProcess _process;

        public EventDrivenTests(StandInServer server)
        {
            _server = server;
            var factory = server.CreateFactory();
            _eventDriven = factory.CreateEventDrivenService();
            _process = factory.CreateProcessService();
        }

        /// <summary>
        /// Reads the whole stream as text and disposes it, so each returned stream can only be read
        /// once here.
        /// </summary>
        private static string Read(Stream stream)
        {
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void FindsEventDrivenProcessesActivitiesAndDefinitions()
        {
            // With no filter only process 2 is event-driven. Each fixed GUID filter matches either
            // that process or none.
            Assert.Equal(2, _eventDriven.GetEventDrivenProcessesAsync().Result.Single().ProcessID);
            Assert.Equal(2, _eventDriven.GetEventDrivenProcessesAsync(new Guid("6d69766f-6e65-7800-0000-000000000104")).Result.Single().ProcessID);
            Assert.Empty(_eventDriven.GetEventDrivenProcessesAsync(new Guid("6d69766f-6e65-7800-0000-000000000102")).Result);

            var activities = _eventDriven.FindEventDrivenActivities(2).Result;
            // Instances 21 and 23 are event-driven. Only 21 has a JSON definition, and 23 returns
            // null.
            Assert.Equal(new[] { 21, 23 }, activities.Select(a => a.ActivityInstanceID));
            Assert.Contains("\"RootDocumentName\":\"Skill\"", Read(_eventDriven.GetActivityDefinitionAsync(21).Result));
            Assert.Null(_eventDriven.GetActivityDefinitionAsync(23).Result);
            Assert.Equal("Invoice", _eventDriven.GetDocumentTypesForProcessAsync(2).Result.Single().Name);
        }

        [Fact]
        public void SendsToAnInitializerStoresStreamsAndHandlesNotifications()
        {
            // Picks the one activity whose execution type is EventDrivenInitializer.
            var initializer = _eventDriven.FindEventDrivenActivities(2).Result.Single(a => a.ExecutionType == DtoActivityExecutionType.EventDrivenInitializer);
            // Sending returns a notification that names the new work item and a related stream
            // holding the sent bytes.
            var sent = _eventDriven.SendToActivityAsync(initializer, new MemoryStream(Encoding.UTF8.GetBytes("package"))).Result;
            var workItem = _process.GetWorkItemData(sent.WorkItemID);
            Assert.Equal(21, workItem.ActivityInstanceID);
            Assert.Equal("package", Read(_eventDriven.GetEventStreamAsync(sent.RelatedStream).Result));

            // The stored result is tied to the work item by its GUID and carries the message
            // "done".
            var stored = _eventDriven.StoreEventStreamAsync(new DtoEventDrivenStreamPayload(new MemoryStream(Encoding.UTF8.GetBytes("result")), workItem, "done")).Result;
            Assert.Equal(workItem.WorkItemGuid, stored.WorkItemIdentifier);
            var notifications = _eventDriven.GetPendingNotificationsAsync(workItem).Result;
            // The notification from the send is listed first, and the stored result is found by
            // its message.
            Assert.Equal(sent.ID, notifications.First().ID);
            Assert.Equal("result", Read(_eventDriven.GetEventStreamAsync(notifications.Single(n => n.Message == "done").RelatedStream).Result));

            var notification = _eventDriven.GetNotificationAsync(sent.ID).Result;
            var selector = new DtoActivitySelector { ProcessId = 2, ActivityInstanceId = 21 };
            Assert.Contains(_eventDriven.GetPendingNotificationsAsync(selector).Result, n => n.ID == sent.ID);
            // Locking sets the status to Locked and removes the notification from the pending list
            // for the activity selector.
            Assert.Equal(DtoNotificationStatus.Locked, _eventDriven.LockNotificationAsync(notification).Result.Status);
            Assert.DoesNotContain(_eventDriven.GetPendingNotificationsAsync(selector).Result, n => n.ID == sent.ID);
            // A DTO with only the ID cannot be locked. GetAwaiter().GetResult() rethrows the
            // ArgumentException itself instead of wrapping it in AggregateException as Wait does.
            Assert.Throws<ArgumentException>(() => _eventDriven.LockNotificationAsync(new DtoEventDrivenNotification { ID = sent.ID }).GetAwaiter().GetResult());

            // Force-unlocking by ID returns the status to Ready, and after deletion a lookup
            // returns null.
            _eventDriven.ForceUnlockNotificationAsync(sent.ID).Wait();
            notification = _eventDriven.GetNotificationAsync(sent.ID).Result;
            Assert.Equal(DtoNotificationStatus.Ready, notification.Status);
            _eventDriven.DeleteNotificationAsync(notification).Wait();
            Assert.Null(_eventDriven.GetNotificationAsync(sent.ID).Result);
        }

        [Fact]
        public void AStreamStoredAsTheFirstCallOfANewClientComesBackWhole()
        {
            // Only the instance ID is set, and that is enough for a send.
            var initializer = new DtoActivityInstanceInfo { ActivityInstanceID = 21 };
            var workItem = _process.GetWorkItemData(_eventDriven.SendToActivityAsync(initializer, new MemoryStream(Encoding.UTF8.GetBytes("package"))).Result.WorkItemID);

            // A new factory's service stores the stream as its first call, and the original
            // service must then read back the full bytes.
            var stored = _server.CreateFactory().CreateEventDrivenService()
                .StoreEventStreamAsync(new DtoEventDrivenStreamPayload(new MemoryStream(Encoding.UTF8.GetBytes("result")), workItem, "done")).Result;
            Assert.Equal("result", Read(_eventDriven.GetEventStreamAsync(stored.ID).Result));
        }

        [Fact]
        public void AStreamReadFromTheServerIsSentOnAndStored()
        {
            var initializer = new DtoActivityInstanceInfo { ActivityInstanceID = 21 };
            var sent = _eventDriven.SendToActivityAsync(initializer, new MemoryStream(Encoding.UTF8.GetBytes("package"))).Result;
            // The stream returned by the server goes straight into another send, and that work
            // item's stream is stored again; the final read must still give the original text.
            var forwarded = _eventDriven.SendToActivityAsync(initializer, _eventDriven.GetEventStreamAsync(sent.RelatedStream).Result).Result;
            var workItem = _process.GetWorkItemData(forwarded.WorkItemID);
            var stored = _eventDriven.StoreEventStreamAsync(new DtoEventDrivenStreamPayload(_eventDriven.GetEventStreamAsync(forwarded.RelatedStream).Result, workItem, "done")).Result;
            Assert.Equal("package", Read(_eventDriven.GetEventStreamAsync(stored.ID).Result));
        }
    }
}
