/*
 * Wraps the WPF System.Windows.MessageBox so designer code shows OK-only dialogs with a fixed
 * icon: Asterisk for information and Error for failures. Errors can come from a plain string or
 * from an exception's GetFullMessage text.
 */
using System;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Exceptions;
using System.Windows;

namespace Torlatix.Vantage.Connectors.UiPath.Activities.Designer.Infrastructure
{
    class MessageBox
    {
        public static void ShowInfoMessage(string message, string caption)
        {
            System.Windows.MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        public static void ShowErrorMessage(string message, string caption)
        {
            System.Windows.MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowErrorMessage(Exception ex, string caption)
        {
            System.Windows.MessageBox.Show(ex.GetFullMessage(), caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
