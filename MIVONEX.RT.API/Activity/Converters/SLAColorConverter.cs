/*
 * Picks a text brush for a status label: red when the label contains the localized overdue word,
 * orange when it contains the localized warning word, and the system window-text brush otherwise,
 * including for null or non-string values.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using MIVONEX.RT.API.Properties;

namespace MIVONEX.RT.API.Activity.Converters
{
    internal class SLAColorConverter : IValueConverter
    {
        /// <summary>
        /// Both brushes are static and shared by every converter instance and every bound element.
        /// </summary>
        static private Brush warningBrush = new SolidColorBrush(Colors.Orange);
        static private Brush overdueBrush = new SolidColorBrush(Colors.Red);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            String label = value as String;
            if (label == null)
            {
                return SystemColors.WindowTextBrush;
            }
            else
            {
                // Matching is a case-insensitive substring test, and overdue is checked first, so
                // a label containing both words turns red.
                if (   label.ToLowerInvariant().Contains(Resources.SLAStatusConverter_Convert_Overdue.ToLowerInvariant()))
                {
                    return overdueBrush;
                }
                else if (   label.ToLowerInvariant().Contains(Resources.SLAStatusConverter_Convert_Warning.ToLowerInvariant()))
                {
                    return warningBrush;
                }
                else
                {
                    return SystemColors.WindowTextBrush;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
