/*
 * Formats date-like values as yyyy-MM-dd HH:mm:ss text and parses text back into a DateTime, with
 * null standing for empty or unparsable input on the way back.
 */
using System;
using System.Windows.Data;

namespace FileVerification.WPFBase.Converter
{
    /// <summary>
    /// 日期轉換器(Time)
    /// </summary>
    public class DateTimeConverter : IValueConverter
    {
        /// <summary>
        /// 轉換輸出
        /// </summary>
        /// <param name="value">輸入值</param>
        /// <param name="targetType">目標形態</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">文化特性</param>
        /// <returns>輸出</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and empty strings become null, so nothing is displayed; whitespace-only strings
            // fall through, fail to parse and are returned unchanged.
            if (value == null || (value is string && string.IsNullOrEmpty((string)value)))
            {
                return null;
            }
            if (value != null && DateTime.TryParse(value.ToString(), out DateTime result))
            {
                // HH is the 24-hour clock, so a time of 15:30 stays 15:30:00 and does not become
                // 03:30.
                return result.ToString("yyyy-MM-dd HH:mm:ss");
            }
            return value;
        }
        /// <summary>
        /// 轉換回來
        /// </summary>
        /// <param name="value">輸入值</param>
        /// <param name="targetType">目標形態</param>
        /// <param name="parameter">參數</param>
        /// <param name="culture">文化特性</param>
        /// <returns>輸出</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Parsing uses the current thread culture and not the culture argument; text that does
            // not parse, including empty text, becomes null.
            if (value != null && DateTime.TryParse(value.ToString(), out DateTime result))
                return result;
            else
                return null;
        }
    }
}
