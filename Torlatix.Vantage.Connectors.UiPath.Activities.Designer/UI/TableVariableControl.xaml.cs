/*
 * A VariableControl variant that limits the type choice to DataTable. Both constructors pass the
 * DataTable type name to the base as the default type, and the overridden combo box offers only
 * that one entry.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.UI
{
    public class TableVariableControl : VariableControl
    {
        public TableVariableControl(string defaultName) : base(defaultName, typeof(DataTable).Name)
        {
        }

        public TableVariableControl(string defaultName, string currentName, string currentType) :base(defaultName, typeof(DataTable).Name, currentName, currentType)
        {
        }

        /// <summary>
        /// Runs from the base constructor, before the derived constructor bodies. The text argument
        /// is not used, so the selection is always _defaultType, which both constructors set to the
        /// DataTable name.
        /// </summary>
        protected override void createComboBox(string text = null)
        {
            _cmbBox = new ComboBox()
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(165, 4, 0, 0),
                Width = 150,
                ItemsSource = new string[]
                {
                    typeof(DataTable).Name
                },
                SelectedItem = _defaultType
            };
        }
    }
}
