/*
 * Designer for the VantageMappingService activity: it reads connection and project settings from
 * the activity's model item and lets the user map Vantage document fields to UiPath workflow
 * variables. BtnMapping_Click finds the process by organization, department and skill, then loads
 * its document definitions. It opens MappingMetadata seeded by GetNodes with the current mapping
 * and writes the accepted pairs back to the Mapping property as a VisualBasic dictionary
 * expression, creating any missing variables in the last scope. The hyperlink tests the login,
 * combo box events are handed to Utils, and help events go through a HelpProvider.
 */
using System;
using System.Activities;
using System.Activities.Presentation.Metadata;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Microsoft.VisualBasic.Activities;
using Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions;
using Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Infrastructure;
using System.Windows.Input;
using System.Activities.Presentation.Model;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model;
using System.Activities.Presentation;
using MessageBox = Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Infrastructure.MessageBox;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.UI
{
    public partial class VantageMappingServiceDesigner : System.Activities.Presentation.ActivityDesigner
    {
        /// <summary>
        /// Help context for this designer; the three overrides below forward context-menu,
        /// focus-loss and key-up events to it before the base handling runs.
        /// </summary>
        private HelpProvider helpProvider = new HelpProvider(typeof(VantageMappingServiceDesigner), ServiceHelper.HLP_MAP_ID_MapResult);

        public VantageMappingServiceDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Maps VantageMappingService to this designer in the given attribute table, so the
        /// workflow designer uses this class when it draws that activity.
        /// </summary>
        public static void RegisterMetadata(AttributeTableBuilder builder)
        {
            builder.AddCustomAttributes(typeof(VantageMappingService), new DesignerAttribute(typeof(VantageMappingServiceDesigner)));
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Settings is rebuilt on each access, so the URL, user name and password are each
                // read from the model item separately. A failed login surfaces as an exception and
                // is shown as an error dialog captioned with the activity's display name.
                VantageApiClient.GetInstance().Login(Settings.ServerUrl, new System.Net.NetworkCredential(Settings.UserName, Settings.Password));
                MessageBox.ShowInfoMessage(Properties.Resources.ConnectionSuccessfully, ModelItem.GetDisplayName());
            }
            catch (Exception ex)
            {
                MessageBox.ShowErrorMessage(ex, ModelItem.GetDisplayName());
            }

        }

        /// <summary>
        /// Builds a fresh snapshot of six text properties of the model item on every get. Any
        /// property whose GetTextValue is null becomes an empty string, so no field of the result
        /// is null.
        /// </summary>
        private VantageSettings Settings
        {
            get
            {

                return new VantageSettings
                {
                    ServerUrl = ModelItem.GetTextValue("ServerUrl") ?? "",
                    UserName = ModelItem.GetTextValue("UserName") ?? "",
                    Password = ModelItem.GetTextValue("Password") ?? "",
                    Organization = ModelItem.GetTextValue("Organization") ?? "",
                    Department = ModelItem.GetTextValue("Department") ?? "",
                    Skill = ModelItem.GetTextValue("Skill") ?? ""
                };
            }
        }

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
            helpProvider.OnKeyUp(e);
            base.OnKeyUp(e);
        }

        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            // Only the drop-down-opened handler passes the current Settings and this designer on
            // to Utils; the other two handlers pass just the model item.
            Utils.ComboBox_DropDownOpened(Settings, this, ModelItem, sender, e);
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            Utils.ComboBox_DropDownClosed(ModelItem, sender, e);
        }

        private void ComboBox_Initialized(object sender, EventArgs e)
        {
            Utils.ComboBox_Initialized(ModelItem, sender, e);
        }

        private void BtnMapping_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Settings is captured once so that both server calls and the error messages use
                // the same values, even though each access re-reads the model item.
                var settings = Settings;
                // The async process lookup is blocked on with .Result, and the null-conditional
                // turns a null task into a null process. This call passes false as the last
                // argument to Utils.Execute, while the definitions call passes true.
                var process = Utils.Execute(api => api.GetProcessByNameAsync(settings.Organization, settings.Department, settings.Skill)?.Result,
                    settings.ServerUrl, settings.UserName, settings.Password, false);
                // A missing process aborts with a message naming the path as
                // Organization/Department/Skill, for example Org1/Dept1/Skill1; the catch below
                // shows it as an error dialog.
                if (process == null)
                    throw new InvalidOperationException(string.Format(Properties.Resources.NotFoundProject, $"{settings.Organization}/{settings.Department}/{settings.Skill}"));

                // Scopes are collected before the dialog so that the same collection both seeds
                // the existing mappings and resolves or creates variables afterwards.
                var scopes = ModelItem.GetAllScopes();
                var definitions = Utils.Execute(api => api.GetDocumentDefinitions(process.ProcessID), settings.ServerUrl, settings.UserName, settings.Password, true);
                if (definitions == null)
                    throw new InvalidOperationException(string.Format(Properties.Resources.ProjectNotContainMetadata, $"{settings.Organization}/{settings.Department}/{settings.Skill}"));

                var mapping = new MappingMetadata(definitions, GetNodes(scopes));
                // Only an accepted dialog changes the Mapping property; any other result leaves
                // the existing mapping untouched.
                if (mapping.ShowDialog().Value)
                {
                    // Keyed by Vantage name, so Dictionary.Add throws if two nodes share a
                    // VantageName. That exception goes to the catch and no mapping is saved.
                    var dictionary = new Dictionary<string, string>();
                    foreach (var node in mapping.Nodes)
                    {
                        // If any scope already has a variable with this name, the name is mapped
                        // as is. Otherwise a variable of the chosen type is created in the last
                        // scope, and the name CreateVariable returns is stored.
                        if (scopes.Any(s => s.IsExist(node.UiPathName)))
                        {
                            dictionary.Add(node.VantageName, node.UiPathName);
                            continue;
                        }
                        dictionary.Add(node.VantageName, scopes.Last().CreateVariable(node.UiPathName, node.UiPathType));
                    }
                    // The whole Mapping value is replaced by an expression built with
                    // ToVisualBasicString, the same text GetNodes parses back with
                    // AddValuesFromString.
                    ModelItem.SetValue("Mapping", new VisualBasicValue<Dictionary<string, string>>(dictionary.ToVisualBasicString()));
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowErrorMessage(ex, ModelItem.GetDisplayName());
            }
        }

        /// <summary>
        /// Получает список узлов привязок
        /// </summary>
        /// <param name="scopes">Области видимости переменных</param>
        private ICollection<Models.VariableNode> GetNodes(IEnumerable<ModelItemCollection> scopes)
        {
            var nodes = new List<Models.VariableNode>();
            var dictionary = new Dictionary<string, string>();
            // Casts Mapping to an InArgument and its Expression to a VisualBasicValue, then parses
            // the expression text into Vantage-name to variable-name pairs. An unset Mapping
            // passes null text to AddValuesFromString.
            dictionary.AddValuesFromString(((VisualBasicValue<Dictionary<string, string>>)((InArgument<Dictionary<string, string>>)ModelItem.GetValue("Mapping"))?.Expression)?.ExpressionText);
            foreach (var item in dictionary)
            {
                // Each pair is matched by name against every variable in every scope. A name
                // declared in two scopes yields two nodes for one Vantage field, and a pair whose
                // variable no longer exists yields none.
                foreach (var scope in scopes)
                    foreach (var variable in scope)
                    {
                        string name = (string)variable.GetValue("Name");
                        // Only the short Type.Name goes into the node, for example String rather
                        // than System.String.
                        Type type = (Type)variable.GetValue("Type");
                        if (name == item.Value)
                            nodes.Add(new Models.VariableNode()
                            {
                                VantageName = item.Key,
                                UiPathName = name,
                                UiPathType = type.Name
                            });
                    }
            }
            return nodes;
        }
    }
}
