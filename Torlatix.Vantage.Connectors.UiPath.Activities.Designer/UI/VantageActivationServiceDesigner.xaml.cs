/*
 * Workflow designer for the VantageActivationService activity. It reads the connection and skill
 * settings straight from the activity's model item. It uses them to test a login, to look up the
 * configured process before opening the server's Skill Designer or Skill Monitor page, and to back
 * its combo boxes through Utils. Context-menu, focus and key events are passed to a HelpProvider,
 * so Help and F1 open the activation topic.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Activities.Presentation;
using System.Activities.Presentation.Metadata;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk;
using Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Infrastructure;
using Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions;
using Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Properties;
using MessageBox = Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Infrastructure.MessageBox;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.UI
{
    public partial class VantageActivationServiceDesigner: ActivityDesigner
    {
        /// <summary>
        /// Each designer instance gets its own provider, tied to the activation help topic.
        /// </summary>
        HelpProvider helpProvider = new HelpProvider(typeof(VantageActivationServiceDesigner), ServiceHelper.HLP_MAP_ID_ActivateSkill);

        public VantageActivationServiceDesigner()
        {
            InitializeComponent();
        }

        public static void RegisterMetadata(AttributeTableBuilder builder)
        {
            // Attaches this designer to VantageActivationService in the attribute table being
            // built by the caller.
            builder.AddCustomAttributes(typeof(VantageActivationService), new DesignerAttribute(typeof(VantageActivationServiceDesigner)));
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each Settings access rereads the model item. Any exception from the login is
                // caught below and shown in an error dialog titled with the activity's display
                // name.
                VantageApiClient.GetInstance().Login(Settings.ServerUrl, new NetworkCredential(Settings.UserName, Settings.Password));
                MessageBox.ShowInfoMessage(Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Properties.Resources.ConnectionSuccessfully, this.ModelItem.GetDisplayName());
            }
            catch (Exception ex)
            {
                MessageBox.ShowErrorMessage(ex, this.ModelItem.GetDisplayName());
            }
        }

        private void BtnSkillDesigner_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var process = GetProcessForReference();
                if (process != null)
                {
                    // An empty ServerUrl makes the Uri constructor throw, and the catch reports
                    // it.
                    var url = new Uri(Settings.ServerUrl);
                    Process.Start($"{url.GetLeftPart(UriPartial.Authority)}/SkillDesigner");
                }
                else
                {
                    MessageBox.ShowErrorMessage(Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Properties.Resources.ErrorCreateProcessEditorLink, this.ModelItem.GetDisplayName());
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowErrorMessage(ex, this.ModelItem.GetDisplayName());
            }
        }

        private void BtnSkillMonitor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Does the same lookup and null check as BtnSkillDesigner_Click, but opens the
                // /SkillMonitor page instead.
                var process = GetProcessForReference();
                if (process != null)
                {
                    var url = new Uri(Settings.ServerUrl);
                    Process.Start($"{url.GetLeftPart(UriPartial.Authority)}/SkillMonitor");
                }
                else
                {
                    MessageBox.ShowErrorMessage(Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Properties.Resources.ErrorCreateProcessMonitorLink, this.ModelItem.GetDisplayName());
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowErrorMessage(ex, this.ModelItem.GetDisplayName());
            }
        }

        private MIVONEX.Common.DTO.DtoProcessInfo GetProcessForReference()
        {
            var settings = Settings;
            // Blocks on the task's Result. A null task gives null, which the callers treat as no
            // process found. Settings is captured once, so every argument comes from a single read
            // of the model item.
            return Utils.Execute(api => api.GetProcessByNameAsync(settings.Organization, settings.Department, settings.Skill)?.Result, settings.ServerUrl, settings.UserName, settings.Password, false);
        }

        /// <summary>
        /// Builds a new settings object on every access from the model item's current text values.
        /// Null values become an empty string, so callers never get null.
        /// </summary>
        private VantageSettings Settings =>
            new VantageSettings
            {
                ServerUrl = this.ModelItem.GetTextValue("ServerUrl") ?? "",
                UserName = this.ModelItem.GetTextValue("UserName") ?? "",
                Password = this.ModelItem.GetTextValue("Password") ?? "",
                Organization = this.ModelItem.GetTextValue("Organization") ?? "",
                Department = this.ModelItem.GetTextValue("Department") ?? "",
                Skill = this.ModelItem.GetTextValue("Skill") ?? ""
            };

        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            // Passes freshly read settings to Utils, together with this designer and its model
            // item.
            Utils.ComboBox_DropDownOpened(Settings, this, this.ModelItem, sender, e);
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            Utils.ComboBox_DropDownClosed(this.ModelItem, sender, e);
        }

        private void ComboBox_Initialized(object sender, EventArgs e)
        {
            Utils.ComboBox_Initialized(this.ModelItem, sender, e);
        }
        /// <summary>
        /// The help provider runs before the base handler, so the Help item is already swapped when
        /// base processing runs.
        /// </summary>
        protected override void OnContextMenuLoaded(ContextMenu menu)
        {
            helpProvider.OnContextMenuLoaded(menu);
            base.OnContextMenuLoaded(menu);
        }
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            helpProvider.OnLostFocus(e);
            base.OnLostFocus(e);
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // An F1 press is marked handled here, before the base handler sees it.
            helpProvider.OnKeyUp(e);
            base.OnKeyUp(e);
        }
    }
}
