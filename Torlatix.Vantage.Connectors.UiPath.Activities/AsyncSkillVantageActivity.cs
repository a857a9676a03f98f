/*
 * Adds the Organization, Department and Skill arguments that name the Vantage skill a work item
 * belongs to. Its BeginExecute hook, which the base calls before the connection settings are read,
 * copies the three values into protected fields for the derived Execute and passes each to
 * ValidateParam. Derived hooks call base.BeginExecute first so that these fields are filled.
 */
using System.Activities;
using System.ComponentModel;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure;

namespace Torlatix.Vantage.Connectors.UiPath.Activities
{
    public abstract class AsyncSkillVantageActivity : AsyncBaseWorkItemActivity
    {
        #region Protected members fields

        protected string _organization;
        protected string _department;
        protected string _skill;


        #endregion Protected members fields

        #region Public Properties 

        #region Settings

        [Category("Settings")]
        [DisplayName("Organization")]
        [Description("Organization name on the Vantage server.")]
        [RequiredArgument]
        public InArgument<string> Organization { get; set; }

        [Category("Settings")]
        [DisplayName("Department")]
        [Description("Department name on the Vantage server.")]
        [RequiredArgument]
        public InArgument<string> Department { get; set; }

        [Category("Settings")]
        [DisplayName("Skill")]
        [Description("Skill name on the Vantage server.")]
        [RequiredArgument]
        public InArgument<string> Skill { get; set; }

        #endregion Settings

        #endregion Public properties

        protected override void BeginExecute(AsyncCodeActivityContext context)
        {
            // Unlike the base connection settings, null values here are not replaced with empty
            // strings before validation.
            _organization = Organization.Get(context);
            _department = Department.Get(context);
            _skill = Skill.Get(context);

            Validator.Default.ValidateParam(_organization, "Organization");
            Validator.Default.ValidateParam(_department, "Department");
            Validator.Default.ValidateParam(_skill, "Skill");            
        }
    }
}
