using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.RT.API;
using MIVONEX.RT.API.Document;
using Program.Tests.Support;
using Xunit;

namespace Program.Tests.RtApi.Routing
{
    /// <summary>
    /// Routes work items of the stand-in's "Invoice Routing" process (data.json, instances 31-35) with
    /// MIVONEXProcess.MoveWorkItemInProcess as the activity server does: definitions from the configuration service,
    /// a server document, the work item committed and read back.
    /// </summary>
    [Collection(StandInServerCollection.Name)]
    public class RoutingTests
    {
        private readonly StandInServer _server;

        public RoutingTests(StandInServer server)
        {
            _server = server;
        }

        /// <summary>
        /// Creates and locks a work item at the instance with a document of the given Amount, routes it by the instance's
        /// definition and returns the work item read back from the server (moved: what MoveWorkItemInProcess returned).
        /// </summary>
        private static DtoWorkItemData Move(int instanceId, double amount, out DtoWorkItemData moved, params int[] hostedActivities)
        {
            var process = new MIVONEXProcess();
            var configuration = new MIVONEXConfiguration();
            var workItem = process.LockWorkItem(process.CreateWorkItem(new DtoWorkItemData { ProcessID = 3, ActivityInstanceID = instanceId }));
            // Expiration one hour after creation, so the Review route's halving of the time left
            // gives exactly 30 minutes (60 → 30), as the first check asserts.
            workItem.ExpirationDate = workItem.DateCreated.AddHours(1);
            var type = new MIVONEXDocumentType("Invoice", 3);
            type.AppendFieldDefinition(new MIVONEXFieldDefinition("Amount", DtoMIVONEXDataType.MIVONEXDouble));
            var document = new MIVONEXDocument(workItem);
            document.Initialize(type);
            // Index 0 is Amount, the only field appended to the type; the route conditions and
            // filters read this value.
            document.IndexFields[0].FieldValue.Set(amount);
            // With no hosted activities passed, the work item is committed at its destination
            // rather than kept locked in memory.
            moved = process.MoveWorkItemInProcess(configuration.LoadActivityInstanceProcessSettings(instanceId), document, workItem, hostedActivities, configuration);
            // The work item is read back from the server, so the assertions see what was
            // committed, not the object the move changed.
            return process.GetWorkItemData(workItem.WorkItemID);
        }

        [Fact]
        public void ConditionalRoutesUnderEachMultipleMatchBehavior()
        {
            _server.RunInHost(() =>
            {
                MIVONEXLogin.SetCredential(StandInServer.User, StandInServer.Password);
                // Check: FailIfMultiMatch, Amount > 1000 to Review (33) halving the time left, Amount > 5000 to Approve (34), no default route
                var read = Move(31, 2000, out _);
                Assert.Equal(33, read.ActivityInstanceID);
                Assert.Equal(read.DateCreated.AddMinutes(30), read.ExpirationDate);
                Assert.Equal(DtoWorkItemStatus.Ready, read.Status);
                Assert.Equal(DTORoutingAction.Routed, read.RoutingData.Single().Action);

                // 10 matches neither Amount > 1000 nor Amount > 5000, and there is no default
                // route, so the work item stays at 31 and is suspended.
                read = Move(31, 10, out _);
                Assert.Equal(31, read.ActivityInstanceID);
                Assert.Equal(DtoWorkItemStatus.SuspendedNoConditionalRouteMatched, read.Status);

                // 9000 matches both routes; under FailIfMultiMatch the work item stays at 31 in
                // Error, with the reason in Message.
                read = Move(31, 9000, out _);
                Assert.Equal(31, read.ActivityInstanceID);
                Assert.Equal(DtoWorkItemStatus.Error, read.Status);
                Assert.Contains("Multiple route matches", read.Message);

                // Pick: PickFirstMatching, the same routes in the other order
                Assert.Equal(34, Move(32, 9000, out _).ActivityInstanceID);
            });
        }

        [Fact]
        public void DefaultRouteActivityFilterAndHostedDestination()
        {
            _server.RunInHost(() =>
            {
                MIVONEXLogin.SetCredential(StandInServer.User, StandInServer.Password);
                // Approve: default route to Review, whose filter takes only Amount < 5000, else Review routes on to Done (35)
                var read = Move(34, 2000, out _);
                Assert.Equal(33, read.ActivityInstanceID);
                Assert.Equal(DtoWorkItemStatus.Ready, read.Status);

                // 9000 fails Review's Amount < 5000 filter, so the routing data records a Filtered
                // step at 33 and the work item goes on to 35.
                read = Move(34, 9000, out _);
                Assert.Equal(35, read.ActivityInstanceID);
                Assert.Contains(read.RoutingData, r => r.Action == DTORoutingAction.Filtered && r.SourceInstanceID == 33);

                // Review's type (3) hosted here and Approve does not stop transactional processing: kept locked, not committed
                read = Move(34, 2000, out var moved, 3);
                Assert.Equal(33, moved.ActivityInstanceID);
                Assert.Equal(DtoWorkItemStatus.Locked, moved.Status);
                Assert.Equal(34, read.ActivityInstanceID);
            });
        }

        [Fact]
        public void EndActivityDeletesWorkItem()
        {
            _server.RunInHost(() =>
            {
                MIVONEXLogin.SetCredential(StandInServer.User, StandInServer.Password);
                // Routing from 35 deletes the work item: MoveWorkItemInProcess returns null and
                // the server copy reads back as Deleted.
                Assert.Equal(DtoWorkItemStatus.Deleted, Move(35, 0, out var moved).Status);
                Assert.Null(moved);
            });
        }
    }
}
