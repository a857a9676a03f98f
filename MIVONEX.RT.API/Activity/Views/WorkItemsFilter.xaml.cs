/*
 * Keeps the filter's text boxes to numeric input. Each keystroke or paste handler appends the
 * incoming text to the box's current text and asks IsTextAllowed whether the result still parses
 * as that box's numeric type. Keystrokes that fail are marked handled so they never reach the box,
 * and failing or non-text pastes are cancelled. The handlers are wired from the XAML in pairs, one
 * pair each for short, int, long, double and decimal.
 */
namespace MIVONEX.RT.API.Activity.Views
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for WorkItemsFilter.xaml.
    /// </summary>
    internal partial class WorkItemsFilter : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkItemsFilter"/> class.
        /// </summary>
        public WorkItemsFilter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting Handled swallows the character. For example, with "3276" in the box, typing "8"
        /// gives "32768", which is above Int16's maximum of 32767, so the key is dropped.
        /// </summary>
        private void PreviewTextInputShort(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(sender as TextBox, e.Text, typeof(short));
        }

        /// <summary>
        /// Only string clipboard data is checked, and the whole pasted string is tested at once;
        /// any other data format cancels the paste outright.
        /// </summary>
        private void TextBoxPastingShort(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = (string)e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(sender as TextBox, text, typeof(short)))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Same check as the short handler, but it allows up to Int32's range, so "2147483647"
        /// passes and one more digit fails.
        /// </summary>
        private void PreviewTextInputInteger(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(sender as TextBox, e.Text, typeof(int));
        }

        private void TextBoxPastingInteger(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = (string)e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(sender as TextBox, text, typeof(int)))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        private void PreviewTextInputLong(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(sender as TextBox, e.Text, typeof(long));
        }

        private void TextBoxPastingLong(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = (string)e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(sender as TextBox, text, typeof(long)))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Double input may include the UI culture's decimal and group separators and an exponent,
        /// so "1,234.5e2" passes under an English UI culture.
        /// </summary>
        private void PreviewTextInputDouble(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(sender as TextBox, e.Text, typeof(double));
        }

        private void TextBoxPastingDouble(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = (string)e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(sender as TextBox, text, typeof(double)))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        private void PreviewTextInputDecimal(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(sender as TextBox, e.Text, typeof(decimal));
        }

        private void TextBoxPastingDecimal(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = (string)e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(sender as TextBox, text, typeof(decimal)))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Builds the candidate by appending newText to the box's current text, so the caret
        /// position and any selected text play no part in the result. It returns false for any type
        /// it does not list.
        /// </summary>
        private static bool IsTextAllowed(TextBox sender, string newText, Type type)
        {
            bool isAllowed = false;
            string wholeText = string.Format(CultureInfo.CurrentCulture, "{0}{1}", sender.Text, newText);
            // Integer types use TryParse's default integer style and the current culture, so only
            // digits with optional surrounding whitespace and a leading sign pass. A lone "-"
            // fails, so a minus sign cannot be typed into an empty box.
            if (type == typeof(short))
            {
                short result;
                isAllowed = Int16.TryParse(wholeText, out result);
            }
            else if (type == typeof(int))
            {
                int result;
                isAllowed = Int32.TryParse(wholeText, out result);
            }
            else if (type == typeof(long))
            {
                long result;
                isAllowed = Int64.TryParse(wholeText, out result);
            }
            else if (type == typeof(float))
            {
                float result;
                isAllowed = Single.TryParse(
                    wholeText,
                    NumberStyles.Float | NumberStyles.AllowThousands,
                    Thread.CurrentThread.CurrentUICulture,
                    out result);
            }
            else if (type == typeof(double))
            {
                double result;
                // Floating and decimal types parse with the current UI culture, not the formatting
                // culture used to build wholeText, so their separators follow the UI language.
                isAllowed = Double.TryParse(
                    wholeText,
                    NumberStyles.Float | NumberStyles.AllowThousands,
                    Thread.CurrentThread.CurrentUICulture,
                    out result);
            }
            else if (type == typeof(decimal))
            {
                decimal result;
                isAllowed = Decimal.TryParse(
                    wholeText,
                    NumberStyles.Float | NumberStyles.AllowThousands,
                    Thread.CurrentThread.CurrentUICulture,
                    out result);
            }
            else if (type == typeof(DateTime))
            {
                DateTime result;
                isAllowed = DateTime.TryParse(wholeText, Thread.CurrentThread.CurrentUICulture, DateTimeStyles.None, out result);
            }

            return isAllowed;
        }
    }
}
