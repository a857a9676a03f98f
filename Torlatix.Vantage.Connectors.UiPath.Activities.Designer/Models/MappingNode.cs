/*
 * Data holder for a named tree node that carries a WPF UserControl and child nodes of the same
 * type.
 */
using System.Collections.Generic;
using System.Windows;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Models
{
    public class MappingNode
    {
        public string Name { get; set; }
        public System.Windows.Controls.UserControl Control { get; set; }
        public IList<MappingNode> Childs{get;set;}
    }
}
