/*
 * Gives every row of the work item list a double-click command once the ListView loads. It does
 * this by deriving a new item container style from whichever style is in effect and adding a
 * setter for the MouseDoubleClickBehaviour attached property.
 */
namespace MIVONEX.RT.API.Activity.Views
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using MIVONEX.RT.API.Activity.Helper;

    /// <summary>
    /// Interaction logic for WorkItemsGrid.xaml.
    /// </summary>
    internal partial class WorkItemsGrid : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkItemsGrid"/> class.
        /// </summary>
        public WorkItemsGrid()
        {
            InitializeComponent();
        }

        private void lvWItems_Loaded(object sender, RoutedEventArgs e)
        {
            ListView listView = sender as ListView;
            // An explicitly set container style wins; otherwise the implicit style keyed by the
            // ListViewItem type is looked up.
            Style itemStyle = listView.ItemContainerStyle ?? TryFindResource(typeof(ListViewItem)) as Style;

            if (itemStyle == null)
            {
                itemStyle = TryFindResource("listViewDefault") as Style;
            }

            // If no base style is found, the rows keep their default look and get no double-click
            // command.
            if (itemStyle != null)
            {
                // Basing the new style on the found one keeps its setters and triggers, because an
                // assigned ItemContainerStyle replaces the implicit style.
                Style newItemStyle = new Style(typeof(ListViewItem), itemStyle);
                // The binding walks up to the nearest ListView and reads its DataContext's
                // Owner.OpenWorkItemCommand, since each row's own DataContext is its data item.
                Binding dynamicResourceBinding = new Binding("DataContext.Owner.OpenWorkItemCommand")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(ListView), 1)
                };

                Setter mouseDoubleClickBehaviour = new Setter(MouseDoubleClickBehaviour.MouseDoubleClickProperty, dynamicResourceBinding);
                newItemStyle.Setters.Add(mouseDoubleClickBehaviour);
                listView.ItemContainerStyle = newItemStyle;
            }
        }
    }
}
