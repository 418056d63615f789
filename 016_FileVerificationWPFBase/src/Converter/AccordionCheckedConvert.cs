/*
 * Value converter whose forward conversion yields false for any input and whose reverse conversion
 * throws, so it only fits one-way bindings.
 */
using System;
using System.Windows.Data;

namespace FileVerification.WPFBase.Converter
{
    public class AccordionCheckedConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The value, parameter and culture are never read, so the result does not depend
                // on the bound data.
                var isexpanded = false;
                return isexpanded;

            }
            catch (Exception)
            {
                return false;
            }
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
