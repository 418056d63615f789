/*
 * A WPF converter that resolves display text from a property name passed as the converter
 * parameter. The single-value Convert uses reflection to find that public instance property on the
 * bound object and returns the ColumnName from its ColumnMappingAttribute. The multi-value Convert
 * reads the first bound value as a string dictionary and returns the entry stored under that name.
 * The single-value path returns exception text on bad input, while the multi-value path returns an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using FileVerification.Common;

namespace FileVerification.WPFBase.Converter
{
    /// <summary>
    /// 对实体属性的检测，提取出要展示的字段
    /// </summary>
    public class PropertyValidConverter : IMultiValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // Binding.DoNothing leaves the target's current value unchanged instead of
                // blanking it.
                return Binding.DoNothing;
            }
            string propName;
            if (!(parameter is string) || string.IsNullOrEmpty(propName = parameter as string))
            {
                // Errors are returned as exception text for display rather than thrown, so the
                // binding still produces a string.
                return new ArgumentNullException("parameter").ToString();
            }
            Type type = value.GetType();
            PropertyInfo property = type.GetProperty(propName, BindingFlags.Instance | BindingFlags.Public);
            if (property == null)
            {
                return new ArgumentOutOfRangeException("parameter", parameter, "实体属性映射转换器无法访问您指定的属性“" + propName + "”。" + type.Name + " 类中不存在该属性。").ToString();
            }
            if (!property.IsDefined(typeof(ColumnMappingAttribute), inherit: true))
            {
                return new ArgumentOutOfRangeException("parameter", parameter, "实体属性映射转换器无法访问您指定的属性“" + propName + "”。" + type.Name + " 类中不存在该属性。没有指定该属性的列映射。").ToString();
            }
            // Indexing [0] relies on IsDefined having confirmed at least one attribute; if several
            // exist, the first one returned is used.
            return (property.GetCustomAttributes(typeof(ColumnMappingAttribute), inherit: true)[0] as ColumnMappingAttribute).ColumnName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] == null)
            {
                return "";
            }
            string propName;
            if (string.IsNullOrEmpty(propName = parameter as string))
            {
                return "";
            }
            // Any other type, including dictionaries with non-string values, yields "".
            Dictionary<string, string> dictionary = values[0] as Dictionary<string, string>;
            if (dictionary == null)
            {
                return "";
            }
            // For example, parameter "Name" with {"Name": "a.txt"} returns "a.txt"; a missing key
            // returns "".
            if (dictionary.ContainsKey(propName))
            {
                return dictionary[propName];
            }
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The multi-value binding is one-way, unlike the public ConvertBack, which returns
            // null.
            throw new NotSupportedException();
        }
    }
}
