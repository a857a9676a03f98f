/*
 * Adds an attached command property to ListBoxItem elements that runs the command, with a null
 * parameter, when the item is double-clicked.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace MIVONEX.RT.API.Activity.Helper
{
    #region "MouseDoubleClickBehaviour"

    internal class MouseDoubleClickBehaviour
    {
        internal static readonly DependencyProperty MouseDoubleClickProperty =
            DependencyProperty.RegisterAttached("MouseDoubleClick", typeof(ICommand), typeof(MouseDoubleClickBehaviour), new PropertyMetadata(null, MouseDoubleClickCommandChanged));

        /// <summary>
        /// The handler is removed before it is added, so setting the command several times still
        /// leaves exactly one subscription per item; clearing the property keeps the handler, which
        /// then finds no command and does nothing.
        /// </summary>
        private static void MouseDoubleClickCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ListBoxItem).MouseDoubleClick -= new MouseButtonEventHandler(lv_MouseDoubleClick);
            (d as ListBoxItem).MouseDoubleClick += new MouseButtonEventHandler(lv_MouseDoubleClick);


        }

        /// <summary>
        /// The command is read from the item at click time, so a later change takes effect without
        /// re-subscribing; CanExecute is checked with null first.
        /// </summary>
        static void lv_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ICommand command = GetMouseDoubleClick(sender as ListBoxItem);
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        #region Setter and Getters for the DP

        public static void SetMouseDoubleClick(UIElement element, ICommand value)
        {
            element.SetValue(MouseDoubleClickProperty, value);
        }

        public static ICommand GetMouseDoubleClick(UIElement element)
        {
            return (ICommand)element.GetValue(MouseDoubleClickProperty);
        }
        #endregion
    }
    #endregion
}
