/*
 * Turns a Boolean into a WPF Visibility for bindings, with the string parameter "1" inverting the
 * mapping; ConvertBack maps a Visibility back to true only for Visible.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace MIVONEX.RT.API.Activity.Converters
{
    internal class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // empty value - return nothing
            if (value == null)
                return null;

            // not a boolean - return null
            if (!(value is Boolean))
                return null;

            #pragma warning disable 183 // Disable warning, because type is already tested
            Boolean incoming = (Boolean)value;
            #pragma warning restore 183

            // Only the exact string "1" inverts, so true gives Collapsed and false gives Visible;
            // any other parameter, including null or the number 1, uses the normal mapping.
            if (parameter is String && (String)parameter == "1")
            {
                if (incoming == true)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
            else
            {
                if (incoming == true)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Hidden and Collapsed both come back as false, and the parameter is not consulted on
            // the way back; the unboxing cast needs value to be a Visibility.
            if ((Visibility)value == Visibility.Visible)
                return true;
            else
                return false;
        }
    }
}
