/*
 * Reports whether a bound ComboBoxItem is the only item: this is true when its ComboBox holds
 * exactly one item and that item is this container, or else when the nearest ItemsPresenter holds
 * exactly one ComboBoxItem and it is this one.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace FileVerification.WPFBase.Converter
{
    /// <summary>
    /// 取得ComboBoxItem是否為唯一個項目
    /// </summary>
    public class IsSingleItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var _item = value as ComboBoxItem;
            var _parent = ControlHelper.GetParent<ComboBox>(_item);
            // A ComboBox with two or more items skips this branch and is checked again through the
            // ItemsPresenter, so it does not return false right away.
            if (_parent != null && _parent.Items.Count == 1)
            {
                return _parent.Items[0] == _item;
            }
            var _parentP = ControlHelper.GetParent<ItemsPresenter>(_item);
            if (_parentP != null)
            {
                var _itemLst = ControlHelper.FindVisualChildren<ComboBoxItem>(_parentP);
                if (_itemLst != null && _itemLst.Count == 1)
                {
                    return _itemLst[0] == _item;
                }
            }

            // False covers a missing ancestor and any count other than exactly one.
            return false;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
