using System;
using System.Windows.Data;

namespace FileVerification.WPFBase.Converter
{
    /// <summary>
    /// A string value ("True"/"False", or "1") to a checked state and back ("True"/"False").
    /// </summary>
    public class StrToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var text = value?.ToString();
            return text == "1" || (bool.TryParse(text, out var result) && result);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (value is bool && (bool)value).ToString();
        }
    }
}
