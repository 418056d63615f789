/*
 * Delegates the visibility decision to the view model: values[0] is the BaseViewModel, and the
 * remaining binding values, in their binding order, become the list passed to IsVisibility.
 */
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace FileVerification.WPFBase.Converter
{
    public class CustVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If values[0] is not a BaseViewModel, this is null and the call below throws.
            var vm = values[0] as BaseViewModel;
            var o = new List<object>();
            // With a single bound value, the loop body never runs and IsVisibility receives an
            // empty list.
            for (int i = 1; i < values.Length; i++)
            {
                o.Add(values[i]);
            }
            return vm.IsVisibility(o);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
