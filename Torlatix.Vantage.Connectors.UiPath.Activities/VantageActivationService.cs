/*
 * Starts processing in Vantage by creating a work item for the configured organization, department
 * and skill from an InputSkillDocument, and returns the new work item's id. BeginExecute reads the
 * document after the base skill arguments. Execute makes the call on the background thread and
 * stores the id, and EndExecute writes it to WorkItemId.
 */
using System.Activities;
using System.ComponentModel;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model;

namespace Torlatix.Vantage.Connectors.UiPath.Activities
{
    [Category("TORLATIX Vantage")]
    [DisplayName("Activate Skill")]
    [Description("Activity for UiPath, which is used for sending files to TORLATIX Vantage.")]
    public class VantageActivationService : AsyncSkillVantageActivity
    {
        #region Public Properties

        #region Output

        [Category("Output")]
        [DisplayName("Work Item Id")]
        [Description("Identifier as a result of creating work item in Vantage.")]
        public OutArgument<int> WorkItemId { get; set; }

        #endregion Output

        [Category("Input")]
        [DisplayName("InputSkillDocument")]
        [Description("The instance of InputSkillDocument to be sent to Vantage")]
        [RequiredArgument]
        public InArgument<InputSkillDocument> InputSkillDocument { get; set; }

        #endregion Public Properties

        protected override void BeginExecute(AsyncCodeActivityContext context)
        {
            base.BeginExecute(context);

            _inputSkillDocument = InputSkillDocument.Get(context);

        }

        protected override void EndExecute(AsyncCodeActivityContext context)
        {
            base.EndExecute(context);

            // If Execute failed, _workItemId still holds its previous value (0 on a first run)
            // when it is set here, before EndInvoke rethrows the failure.
            WorkItemId.Set(context, _workItemId);
        }

        private InputSkillDocument _inputSkillDocument;
        private int _workItemId;

        protected override void Execute(VantageApiClient api)
        {
            _log.WriteTrace($"Creating new workitem for the skill {_skill}...");
            
            // Blocking on Result turns a failed task into an AggregateException, which the base
            // class unwraps before rethrowing.
            _workItemId = api.CreateWorkItemAsync(_organization, _department, _skill, _inputSkillDocument).Result;
            _log.WriteTrace($"{_organization}/{_department}/{_skill} : work item id #{_workItemId} was created.");
        }
    }
}
