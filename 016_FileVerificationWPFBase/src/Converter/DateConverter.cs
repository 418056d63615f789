/*
 * Shows a date-like value as yyyy-MM-dd text, parsing its string form with the current thread
 * culture; null or unparsable values pass through unchanged, and converting back is unsupported.
 */
using System;
using System.Windows.Data;

namespace FileVerification.WPFBase.Converter
{
    public class DateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && DateTime.TryParse(value.ToString(), out DateTime result))
            {
                return result.ToString("yyyy-MM-dd");
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
