/*
 * Designer for the VantageMessagingService activity: it registers itself as that activity's
 * designer and lets the user test the configured server URL and credentials through a hyperlink.
 * Context-menu, focus-loss and key-up events are forwarded to a HelpProvider built with the
 * GetStatusActivity help id before the base handling runs. Its Settings carries only the URL, user
 * name and password.
 */
using System;
using System.Runtime.Remoting.Activation;
using System.Activities.Presentation.Metadata;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk;
using Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions;
using System.Activities.Presentation;
using System.Windows.Input;
using MessageBox = Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Infrastructure.MessageBox;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.UI
{
    public partial class VantageMessagingServiceDesigner : System.Activities.Presentation.ActivityDesigner
    {
        private HelpProvider HelpProvider = new HelpProvider(typeof(VantageMessagingServiceDesigner), ServiceHelper.HLP_MAP_ID_GetStatusActivity);
        public VantageMessagingServiceDesigner()
        {
            InitializeComponent();
        }
        public static void RegisterMetadata(AttributeTableBuilder builder)
        {
            builder.AddCustomAttributes(typeof(VantageMessagingService), new DesignerAttribute(typeof(VantageMessagingServiceDesigner)));
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Login is called on the instance returned by VantageApiClient.GetInstance(), and
                // each Settings access re-reads the model item. Any exception from the login is
                // shown as an error dialog captioned with the activity's display name.
                VantageApiClient.GetInstance().Login(Settings.ServerUrl, new System.Net.NetworkCredential(Settings.UserName, Settings.Password));
                MessageBox.ShowInfoMessage(Properties.Resources.ConnectionSuccessfully, ModelItem.GetDisplayName());
            }
            catch (Exception ex)
            {
                MessageBox.ShowErrorMessage(ex, ModelItem.GetDisplayName());
            }
        }

        #region Properties
        /// <summary>
        /// Built anew on each get from three model item text properties, with null values replaced
        /// by empty strings; Organization, Department and Skill are left unset.
        /// </summary>
        private VantageSettings Settings
        {
            get
            {

                return new VantageSettings
                {
                    ServerUrl = ModelItem.GetTextValue("ServerUrl") ?? "",
                    UserName = ModelItem.GetTextValue("UserName") ?? "",
                    Password = ModelItem.GetTextValue("Password") ?? ""
                };
            }
        }
        #endregion

        protected override void OnContextMenuLoaded(ContextMenu menu)
        {
            // The HelpProvider sees the menu before the base designer handles it.
            this.HelpProvider.OnContextMenuLoaded(menu);
            base.OnContextMenuLoaded(menu);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            this.HelpProvider.OnLostFocus(e);
            base.OnLostFocus(e);
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            this.HelpProvider.OnKeyUp(e);
            base.OnKeyUp(e);
        }
    }
}
