/*
 * A row control for one mapping entry that switches between two states: a lone "+" button with no
 * mapping, or a name text box, a type combo box and an "X" button with a mapping. The button
 * handlers swap the grid's children and flip HasMapping, and UIPathVariable reads the current name
 * and selected type back out. The controls are built by virtual create methods called from the
 * constructors, so subclasses such as TableVariableControl can replace them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.UI
{
    public partial class VariableControl : UserControl
    {
        /// <summary>
        /// Each control is created once in the constructor and reused. The handlers only add it to
        /// or remove it from grid, so text typed before a remove is still there after the next "+".
        /// </summary>
        protected ComboBox _cmbBox;
        protected TextBox _txtBox;
        protected Button _btnPlus;
        protected Button _btnRemove;

        /// <summary>
        /// Fallbacks used when no current name or type is given; the create methods read these
        /// fields.
        /// </summary>
        protected string _defaultName;
        protected string _defaultType;

        public VariableControl(string defaultName, string defaultType)
        {
            InitializeComponent();
            this._defaultName = defaultName;
            this._defaultType = defaultType;

            // The defaults must be assigned before these calls because the virtual create methods
            // read them, and subclass overrides run before any derived constructor body.
            createButtons();
            createTextBox();
            createComboBox();

            // Starts unmapped: only the plus button is shown and HasMapping stays false.
            grid.Children.Add(_btnPlus);
        }

        public VariableControl(string defaultName, string defaultType, string currentName, string currentType)
        {
            InitializeComponent();
            this._defaultName = defaultName;
            this._defaultType = defaultType;

            createButtons();
            // A null current name or type falls back to the default inside the create methods;
            // this constructor starts the control in the mapped state.
            createTextBox(currentName);
            createComboBox(currentType);

            grid.Children.Add(_txtBox);
            grid.Children.Add(_cmbBox);
            grid.Children.Add(_btnRemove);
            HasMapping = true;
        }

        /// <summary>
        /// Built fresh on each read. Name and Type come from the controls even when HasMapping is
        /// false, and Type is null when nothing is selected.
        /// </summary>
        internal Models.UiPathVariable UIPathVariable => new Models.UiPathVariable()
        {
            Name = _txtBox?.Text,
            Type = _cmbBox?.SelectedItem?.ToString()
        };

        /// <summary>
        /// Наличие привязки
        /// </summary>
        internal bool HasMapping { get; private set; }

        private void ButtonPlus_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps the three controls from being added to grid twice; they keep
            // their current text and selection.
            grid.Children.Clear();
            grid.Children.Add(_txtBox);
            grid.Children.Add(_cmbBox);
            grid.Children.Add(_btnRemove);
            HasMapping = true;
        }

        private void ButtonRemove_Click(object sender, RoutedEventArgs e)
        {
            grid.Children.Clear();
            grid.Children.Add(_btnPlus);
            HasMapping = false;
        }

        /// <summary>
        /// Both buttons are created up front so the handlers can swap between them. The remove
        /// button sits at left margin 320, just past the combo box at 165 with width 150.
        /// </summary>
        protected virtual void createButtons()
        {
            _btnPlus = new Button()
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(7, 5, 0, 0),
                Width = 21,
                Content = "+",
            };
            _btnPlus.Click += ButtonPlus_Click;

            _btnRemove = new Button()
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(320, 4, 0, 0),
                Width = 21,
                Content = "X",
            };
            _btnRemove.Click += ButtonRemove_Click;
        }

        protected virtual void createTextBox(string text = null)
        {
            _txtBox = new TextBox()
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(7, 5, 0, 0),
                Width = 150,
                Text = text ?? _defaultName
            };
        }

        /// <summary>
        /// Offers nine type short names in Type.Name form, such as Boolean for bool and Int32 for
        /// int, the same form GetNodes stores in UiPathType.
        /// </summary>
        protected virtual void createComboBox(string text = null)
        {
            _cmbBox = new ComboBox()
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(165, 4, 0, 0),
                Width = 150,
                ItemsSource = new string[]
                {
                    typeof(string).Name,
                    typeof(double).Name,
                    typeof(bool).Name,
                    typeof(int).Name,
                    typeof(DateTime).Name,
                    typeof(decimal).Name,
                    typeof(long).Name,
                    typeof(short).Name,
                    typeof(char).Name
                },
                SelectedItem = text ?? _defaultType
            };
        }
    }
}
