/*
 * Maps only a boxed true to Visibility.Visible, and false, null or any non-bool value to
 * Collapsed, which removes the element from layout instead of just hiding it; ConvertBack yields
 * null for every value.
 */
using System;
using System.Windows.Data;

namespace FileVerification.WPFBase.Converter
{
    /// <summary>
    /// Bool轉成Visibility(Collapsed)
    /// </summary>
    public class BoolToVisibilityCollapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool && (bool)value)
                return System.Windows.Visibility.Visible;
            else
                return System.Windows.Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
