/*
 * Reports whether a bound TabItem is the last tab: it gathers the TabItem descendants of the
 * owning TabControl, or else of the nearest ItemsPresenter, sorts them by the private integer
 * field _tabIndex read through TypeExtension, and compares the final one with the bound item by
 * reference.
 */
using FileVerification.Common;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace FileVerification.WPFBase.Converter
{
    /// <summary>
    /// 取得TabItem是否為最後一個項目
    /// </summary>
    public class IsLastTabItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var _item = value as TabItem;
            var _parent = ControlHelper.GetParent<TabControl>(_item);
            // Both ancestors are looked up first, but the ItemsPresenter is used only when no
            // TabControl with items is found.
            var _parentP = ControlHelper.GetParent<ItemsPresenter>(_item);
            if (_parent != null && _parent.Items.Count > 0)
            {
                // Sorting replaces visual order: tabs whose _tabIndex values are 0, 2 and 1 sort
                // to 0, 1, 2, so the tab holding 2 counts as last.
                var _itemLst = ControlHelper.FindVisualChildren<TabItem>(_parent)
                    .OrderBy(x => TypeExtension.GetFieldIncludePrivate<int>(x, "_tabIndex"))
                    .ToList();
                if (_itemLst != null && _itemLst.Count > 0)
                {
                    return _itemLst[_itemLst.Count - 1] == _item;
                }
            }
            else if (_parentP != null)
            {
                var _itemLst = ControlHelper.FindVisualChildren<TabItem>(_parentP)
                    .OrderBy(x => TypeExtension.GetFieldIncludePrivate<int>(x, "_tabIndex"))
                    .ToList();
                if (_itemLst != null && _itemLst.Count > 0)
                {
                    return _itemLst[_itemLst.Count - 1] == _item;
                }
            }

            // False also covers an empty tab list and the case where neither ancestor is found.
            return false;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
