/*
 * Delegates brush choice to the view model: values[0] is the BaseViewModel, and the remaining
 * binding values, in order, become the list passed to CustBrush.
 */
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace FileVerification.WPFBase.Converter
{
    public class CustColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If values[0] is not a BaseViewModel, this is null and the call below throws.
            var vm = values[0] as BaseViewModel;
            var o = new List<object>();
            // Starting at index 1 leaves the view model out; if only one value is bound, the list
            // is empty.
            for (int i = 1; i < values.Length; i++)
            {
                o.Add(values[i]);
            }
            return vm.CustBrush(o);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
