namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Infrastructure
{
    /// <summary>
    /// An item of a combo box: shows its text, the combo box's SelectedValuePath "Value" gives its value.
    /// </summary>
    /// <typeparam name="TText">the type of the shown text</typeparam>
    /// <typeparam name="TValue">the type of the value</typeparam>
    public class ComboBoxItem<TText, TValue>
    {
        public ComboBoxItem(TText text, TValue value)
        {
            Text = text;
            Value = value;
        }

        public TText Text { get; }

        public TValue Value { get; }

        /// <summary>
        /// Shown when the combo box has no template for the item. A null Text gives null.
        /// </summary>
        public override string ToString()
        {
            return Text?.ToString();
        }
    }
}
