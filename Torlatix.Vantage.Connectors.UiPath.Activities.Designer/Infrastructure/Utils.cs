/*
 * Supplies the designer's server calls and the combo-box handlers that let a user pick an
 * organization, department and skill. Execute runs a client call on a worker thread with a
 * 30-second limit and rethrows any failure on the calling thread. The drop-down handler uses it to
 * fill the list from the server's processes. The close handler copies the chosen values into the
 * activity's Organization, Department and Skill properties.
 */
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk;
using Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions;
using System;
using System.Activities.Presentation.Model;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Infrastructure
{
    internal class Utils
    {
        public static TResult Execute<TResult>(Func<VantageApiClient, TResult> func, string url, string user, string password, bool skipLogin = false)
        {
            Exception exception = null;
            object result = null;
            // The worker shares exception and result with the caller, which reads them only after
            // the wait below.
            var thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    var api = VantageApiClient.GetInstance();
                    if (!skipLogin)
                    {
                        api.Login(url, new NetworkCredential(user, password));
                    }
                    result = func(api);
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception e)
                {
                    // An abort caused by the timeout is swallowed above, so only real failures are
                    // recorded here.
                    exception = e;
                }
            }));
            thread.Start();
            if (!thread.Join(TimeSpan.FromSeconds(30)))
            {
                // When the call outlasts 30 seconds, the worker is aborted and a TimeoutException
                // replaces any result.
                thread.Abort();
                exception = new TimeoutException(string.Format("Request timeout {0} seconds has been expired.", 30));
            }
            if (exception != null)
            {
                throw exception;
            }
            return (TResult)result;
        }

        public static void ComboBox_DropDownOpened(VantageSettings settings, System.Windows.UIElement uIElement, ModelItem modelItem, object sender, EventArgs e)
        {
            try
            {
                uIElement.Focus();
                var cmbBox = (ComboBox)sender;
                var value = ((ComboBox)sender).SelectedItem;
                // Blocks the UI thread for up to 30 seconds while the worker waits on the
                // asynchronous process query.
                var processes = Execute(api => api.GetAllProcessesAsync()?.Result, settings.ServerUrl, settings.UserName, settings.Password);
                cmbBox.Items.Clear();
                processes.ToList().ForEach(p =>
                {

                    // Each item shows client / project / process and carries those three values as
                    // Organization, Department and Skill.
                    cmbBox.Items.Add(new ComboBoxItem<string, VantageSettings>(
                        p.ClientName + " / " + p.ProjectName + " / " + p.ProcessName,
                        new VantageSettings
                        {
                            Organization = p.ClientName,
                            Department = p.ProjectName,
                            Skill = p.ProcessName
                        }));
                });
                cmbBox.SelectedItem = value;
            }
            catch (Exception exception)
            {
                // Failures, timeouts included, are reported through MessageBox.ShowErrorMessage
                // with the activity's display name instead of propagating.
                MessageBox.ShowErrorMessage(exception, modelItem.GetDisplayName());
            }
        }

        public static void ComboBox_DropDownClosed(ModelItem modelItem, object sender, EventArgs e)
        {
            if (((ComboBox)sender)?.SelectedItem != null)
            {
                var settings = (VantageSettings)((ComboBox)sender)?.SelectedValue;
                // SetValue ignores blank fields, so a selection with an empty part keeps that
                // property's previous value.
                modelItem.SetValue("Organization", settings.Organization);
                modelItem.SetValue("Department", settings.Department);
                modelItem.SetValue("Skill", settings.Skill);
            }
            ((ComboBox)sender).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        public static void ComboBox_Initialized(ModelItem modelItem, object sender, EventArgs e)
        {
            // Properties that are not literals read as null and show as empty text in the label.
            var organization = modelItem.GetTextValue("Organization");
            var department = modelItem.GetTextValue("Department");
            var skill = modelItem.GetTextValue("Skill");
            var cmb = (ComboBox)sender;
            var settings = new VantageSettings
            {
                Organization = organization,
                Department = department,
                Skill = skill
            };
            cmb.Items.Add(new ComboBoxItem<string, VantageSettings>(
                organization + "/" + department + "/" + skill,
                settings));
            // Selecting the single current-value item makes the box show the stored choice before
            // any server query.
            cmb.SelectedItem = cmb.Items[0];
        }
    }
}
