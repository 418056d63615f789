/*
 * Reports whether a bound ComboBoxItem is the last item: it compares the item with the final entry
 * of the owning ComboBox, or, failing that, with the last ComboBoxItem found under the nearest
 * ItemsPresenter; every other case gives false.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace FileVerification.WPFBase.Converter
{
    /// <summary>
    /// 取得ComboBoxItem是否為最後一個項目
    /// </summary>
    public class IsLastItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var _item = value as ComboBoxItem;
            var _parent = ControlHelper.GetParent<ComboBox>(_item);
            if (_parent != null && _parent.Items.Count > 0)
            {
                // Count - 1 is the last index, so with 3 items the bound container is compared by
                // reference with Items[2].
                return _parent.Items[_parent.Items.Count - 1] == _item;
            }
            // This fallback runs when no ComboBox ancestor with at least one item is found.
            var _parentP = ControlHelper.GetParent<ItemsPresenter>(_item);
            if (_parentP != null)
            {
                var _itemLst = ControlHelper.FindVisualChildren<ComboBoxItem>(_parentP);
                if (_itemLst != null && _itemLst.Count > 0)
                {
                    // Here, the last ComboBoxItem in the order the visual search returns is taken
                    // as the last item.
                    return _itemLst[_itemLst.Count - 1] == _item;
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
