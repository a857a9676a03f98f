/*
 * Reports how far a Vantage work item has got in its processing. It reads the WorkItemId argument,
 * fetches the work item's notification info on the background thread and writes it to
 * WorkItemInformation. It derives from the base activity directly, so it needs only the connection
 * settings and no organization, department or skill. Execute also traces the current process,
 * activity, status and message, and the last notification when there is one.
 */
using System.Activities;
using System.ComponentModel;
using System.Linq;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model.WorkItemNotificationInfo;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure;

namespace Torlatix.Vantage.Connectors.UiPath.Activities
{
    [Category("TORLATIX Vantage")]
    [DisplayName("Get Skill Status")]
    [Description("Activity for UiPath, which is used to getting processing status from TORLATIX Vantage.")]
    public class VantageMessagingService : AsyncBaseWorkItemActivity
    {
        #region Public Properties

        #region Input

        [Category("Input")]
        [DisplayName("Work Item Id")]
        [Description("Identifier of work item in Vantage.")]
        [RequiredArgument]
        public InArgument<int> WorkItemId { get; set; }

        #endregion Input

        #region Output

        [Category("Output")]
        [DisplayName("Work Item Information")]
        [Description("The information about processing stage of work item in Vantage.")]
        public OutArgument<WorkItemNotificationInfo> WorkItemInformation { get; set; }

        #endregion Ouput

        #endregion Public Properties

        protected override void BeginExecute(AsyncCodeActivityContext context)
        {
            base.BeginExecute(context);

            _workItemId = WorkItemId.Get(context);
            Validator.Default.ValidateParam(_workItemId, "WorkItemId");
        }

        protected override void EndExecute(AsyncCodeActivityContext context)
        {
            base.EndExecute(context);

            // Runs before EndInvoke rethrows any failure from Execute, so the output is set from
            // whatever _workItemInfo holds at that point.
            WorkItemInformation.Set(context, _workItemInfo);
        }

        #region WorkItemNotificationInfo actions

        private WorkItemNotificationInfo _workItemInfo;
        private int _workItemId;

        protected override void Execute(VantageApiClient api)
        {
            _log.WriteTrace($"Trying to get work item info by ID {_workItemId}...");

            _workItemInfo = api.GetWorkItemNotificationInfo(_workItemId);

            _log.WriteTrace($"{_workItemInfo.WorkItemInfo.ProcessName} work item #{_workItemInfo.WorkItemInfo.WorkItemID}, activity: '{_workItemInfo.WorkItemInfo.ActivityName}', status: '{_workItemInfo.WorkItemInfo.Status}', message: '{_workItemInfo.WorkItemInfo.Message}'.");
            // Last() throws on an empty sequence, so the count check guards it; only the final
            // item in the sequence is logged.
            if (_workItemInfo.Notifications.Count() > 0)
            {
                var lastNotification = _workItemInfo.Notifications.Last();
                _log.WriteTrace($"Last notification received: #{lastNotification.Id}, message: {lastNotification.Message}, activity: {lastNotification.ActivityInfo.ActivityInstanceName}, execution type: { lastNotification.ActivityInfo.ActivityExecutionType.ToString()}");
            }
        }

        #endregion WorkItemNotificationInfo actions
    }
}
