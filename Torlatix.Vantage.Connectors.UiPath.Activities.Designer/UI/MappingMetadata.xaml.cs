/*
 * Dialog that maps each index field and table of the given document definitions to a UiPath
 * variable. The constructor builds a two-level MappingNode tree and binds it as DataContext: one
 * node per document type, with one child per field and per table. Each child's control is
 * prefilled from an existing VariableNode whose VantageName matches. On OK, each child that has a
 * mapping becomes a new VariableNode in Nodes, and the caller reads Nodes after the dialog closes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model;
using Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Extensions;
using Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Models;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.UI
{
    public partial class MappingMetadata : Window
    {
        /// <summary>
        /// Starts empty and receives only the mappings collected in BtnOk_Click. The nodes passed
        /// to the constructor serve only as templates and are not copied into it.
        /// </summary>
        internal ICollection<VariableNode> Nodes { get; private set; } = new List<VariableNode>();

        public MappingMetadata(ICollection<DocumentDefinition> metadata, ICollection<VariableNode> nodes)
        {
            InitializeComponent();

            DataContext = new MappingNode { Childs = new List<MappingNode>()};

            foreach (var documentDefinition in metadata)
            {
                var children = new List<MappingNode>();
                foreach (var field in documentDefinition.IndexFields)
                {
                    // The key is the document type and the raw field name joined by an underscore.
                    // For example, type "Invoice" and field "Total Amount" give "Invoice_Total
                    // Amount", the same form BtnOk_Click writes. If several templates match, the
                    // first one wins.
                    var vantageName = $"{documentDefinition.DocumentType}_{field.Name}";
                    var template = nodes.FirstOrDefault(n => n.VantageName == vantageName);

                    // The control's variable name drops spaces, so "Total Amount" becomes
                    // "TotalAmount". The node Name keeps the raw field name, because that name is
                    // used for the key.
                    children.Add(new MappingNode
                    {
                        Name = field.Name,
                        Control = template == null
                            ? new VariableControl(field.Name?.Replace(" ", string.Empty), field.Type.ToUiPathType())
                            : new VariableControl(field.Name?.Replace(" ", string.Empty), field.Type.ToUiPathType(), template.UiPathName, template.UiPathType)
                    });
                }

                foreach (var table in documentDefinition.Tables)
                {
                    var vantageName = $"{documentDefinition.DocumentType}_{table.Name}";
                    var template = nodes.FirstOrDefault(n => n.VantageName == vantageName);

                    children.Add(new MappingNode
                    {
                        Name = table.Name,
                        Control = template == null
                            ? new TableVariableControl(table.Name?.Replace(" ", string.Empty))
                            : new TableVariableControl(table.Name?.Replace(" ", string.Empty), template.UiPathName, template.UiPathType)
                    });
                }

                ((MappingNode)DataContext).Childs.Add(new MappingNode
                {
                    Name = documentDefinition.DocumentType,
                    Childs = children
                });
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var mappingNodes = ((MappingNode)DataContext).Childs;
            foreach (var n in mappingNodes)
            {
                foreach (var c in n.Childs)
                {
                    var control = c.Control as VariableControl;
                    if (control.HasMapping)
                    {
                        var v = control.UIPathVariable;
                        // Only children whose control reports a mapping are added; unmapped fields
                        // produce no node.
                        Nodes.Add(new VariableNode { VantageName = $"{n.Name}_{c.Name}", UiPathName = v.Name, UiPathType = v.Type });
                    }
                }
            }
            
            DialogResult = true;
        }
    }
}
