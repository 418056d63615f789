/*
 * Reports whether a bound ComboBoxItem is the first item: it compares the item with item 0 of the
 * owning ComboBox, or, failing that, with the first ComboBoxItem found under the nearest
 * ItemsPresenter; every other case gives false.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace FileVerification.WPFBase.Converter
{
    /// <summary>
    /// 取得ComboBoxItem是否為第一個項目
    /// </summary>
    public class IsFirstItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var _item = value as ComboBoxItem;
            var _parent = ControlHelper.GetParent<ComboBox>(_item);
            if (_parent != null && _parent.Items.Count > 0)
            {
                // The == compares references, so this is true only when the ComboBox's items are
                // the ComboBoxItem objects themselves.
                return _parent.Items[0] == _item;
            }
            // This point is reached when no ComboBox ancestor with at least one item is found.
            var _parentP = ControlHelper.GetParent<ItemsPresenter>(_item);
            if (_parentP != null)
            {
                var _itemLst = ControlHelper.FindVisualChildren<ComboBoxItem>(_parentP);
                if (_itemLst != null && _itemLst.Count > 0)
                {
                    // Here, the order in which the visual children are found stands for the item
                    // order.
                    return _itemLst[0] == _item;
                }
            }

            return false;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
