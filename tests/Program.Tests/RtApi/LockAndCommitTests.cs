/*
 * Exercises the process service's locking, commit, upgrade, heartbeat and purge calls against the
 * shared test server. Each test gets an ISTGProcess client from the StandInServer fixture and
 * makes fresh work items through Create. It then checks the status, TimeStamp and IDs the service
 * hands back. Other tests' work items live on the same server, so the purge counts are checked
 * only as lower bounds.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.RT.API.Interfaces;
using Program.Tests.Support;
using Xunit;

namespace Program.Tests.RtApi
{
    /// <summary>
    /// Every class in this xUnit collection shares one StandInServer instance, and xUnit does not
    /// run those classes in parallel with each other.
    /// </summary>
    [Collection(StandInServerCollection.Name)]
    public class LockAndCommitTests
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own client, but all of
        /// them talk to the same server.
        /// </summary>
        private readonly ISTGProcess _process;

        public LockAndCommitTests(StandInServer server)
        {
            _process = server.CreateFactory().CreateProcessService();
        }

        /// <summary>
        /// Only process, instance and priority are sent; callers use the returned record's
        /// WorkItemID and TimeStamp.
        /// </summary>
        private DtoWorkItemData Create(int process, int instance, int priority = 50)
        {
            return _process.CreateWorkItem(new DtoWorkItemData { ProcessID = process, ActivityInstanceID = instance, Priority = priority });
        }

        [Fact]
        public void LocksTheNextAvailableWorkItemOfTheFilter()
        {
            // This instance-22 item is not of activity type 3 (WorkItemTests shows type 3 covering
            // instance 24), so the filter must pass it over.
            Create(2, 22, 100);
            var first = Create(2, 24, 100);
            var filter = new DtoWorkItemLockFilter { ActivityTypeIDs = new List<int> { 3 }, ProcessIDs = new List<int> { 2 } };

            var locked = _process.LockNextAvailableWorkItem(filter);
            Assert.Equal(new object[] { first.WorkItemID, DtoWorkItemStatus.Locked }, new object[] { locked.WorkItemID, locked.Status });
            // A filter naming no activity types and no processes is refused rather than matching
            // everything.
            Assert.Throws<ArgumentException>(() => _process.LockNextAvailableWorkItem(new DtoWorkItemLockFilter()));
        }

        [Fact]
        public void LocksAGivenWorkItemOnceUnlessForcedAndRefusesAStaleETag()
        {
            var workItem = Create(2, 22);
            // Read before the lock and commit, so its TimeStamp goes out of date once they run.
            var stale = _process.GetWorkItemData(workItem.WorkItemID);
            Assert.Equal(DtoWorkItemStatus.Locked, _process.LockWorkItem(workItem).Status);
            workItem.Status = DtoWorkItemStatus.Ready;
            _process.CommitWorkItem(workItem);

            // A stale TimeStamp makes the plain lock return null instead of throwing.
            Assert.Null(_process.LockWorkItem(stale));
            var locked = _process.LockWorkItemExtended(workItem);
            // The item is already locked by the extended call, so the plain lock again answers
            // with null.
            Assert.Null(_process.LockWorkItem(workItem));
            // The extended variant reports the same refusal as a locking exception that wraps the
            // service error.
            Assert.IsType<OwinServiceException>(Assert.Throws<MIVONEXWorkItemLockingException>(() => _process.LockWorkItemExtended(workItem)).InnerException);
            // Locking by ID alone overrides the existing lock and issues a new TimeStamp.
            var forced = _process.ForceLockWorkItem(workItem.WorkItemID);
            Assert.Equal(DtoWorkItemStatus.Locked, forced.Status);
            Assert.NotEqual(locked.TimeStamp, forced.TimeStamp);
        }

        [Fact]
        public void CommitsAndUpgradesAWorkItem()
        {
            var workItem = _process.LockWorkItem(Create(1, 12));
            workItem.ActivityInstanceID = 13;
            workItem.Status = DtoWorkItemStatus.Ready;
            workItem.Message = "validated";
            // CommitWorkItem writes the server's new TimeStamp back into workItem, which is why
            // the read-back value equals it.
            _process.CommitWorkItem(workItem);
            var read = _process.GetWorkItemData(workItem.WorkItemID);
            Assert.Equal(new object[] { 13, DtoWorkItemStatus.Ready, "validated", read.TimeStamp }, new object[] { read.ActivityInstanceID, read.Status, read.Message, workItem.TimeStamp });

            // The upgrade moves the item from process 1, instance 13 to process 2, instance 23,
            // and again updates workItem's TimeStamp in place.
            _process.UpgradeWorkItem(workItem);
            read = _process.GetWorkItemData(workItem.WorkItemID);
            Assert.Equal(new object[] { 2, 23, read.TimeStamp }, new object[] { read.ProcessID, read.ActivityInstanceID, workItem.TimeStamp });
        }

        [Fact]
        public void ReportsHeartbeatsAndRemovesDeletedWorkItems()
        {
            var workItem = _process.LockWorkItem(Create(2, 22));
            // A heartbeat older than this limit counts as expired, so an item locked a moment ago,
            // with a limit one minute ahead, is reported.
            var limit = DateTime.UtcNow.AddMinutes(1);
            Assert.Contains(workItem.WorkItemID, _process.GetWorkItemIDsWithExpiredHeartbeat(limit, 1000));
            Assert.Contains(_process.GetWorkItemsWithExpiredHeartbeat(limit, 1000), w => w.WorkItemID == workItem.WorkItemID);
            // Reported one hour ahead, later than the limit, so the item must drop out of the
            // expired list.
            _process.ReportHeartbeat(new DtoHeartbeat { WorkItemID = workItem.WorkItemID, ReportedAt = DateTime.UtcNow.AddHours(1) });
            // The heartbeat is sent without waiting for the answer: give it up to 5 s to arrive.
            Assert.True(SpinWait.SpinUntil(() => !_process.GetWorkItemIDsWithExpiredHeartbeat(limit, 1000).Contains(workItem.WorkItemID), 5000));

            var other = Create(1, 12);
            // Both items are only marked deleted here; GetWorkItemData still returns them until a
            // purge runs.
            _process.DeleteWorkItem(workItem);
            _process.DeleteWorkItem(other);
            // This purges process 2 only, so the deleted process-1 item is still readable
            // afterwards.
            Assert.True(_process.RemoveDeletedWorkItemsForProcess(2) >= 1);
            Assert.Null(_process.GetWorkItemData(workItem.WorkItemID));
            Assert.NotNull(_process.GetWorkItemData(other.WorkItemID));
            // The unfiltered purge then removes the process-1 item as well.
            Assert.True(_process.RemoveDeletedWorkItems() >= 1);
            Assert.Null(_process.GetWorkItemData(other.WorkItemID));
        }
    }
}
