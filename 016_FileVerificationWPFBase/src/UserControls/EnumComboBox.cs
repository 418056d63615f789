using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// Combo box whose choices come from EnumType: an enum type gives its values' descriptions,
    /// a CheckComboBoxData its items, any other list its entries. SelectedEnumValue holds the
    /// chosen text.
    /// </summary>
    public class EnumComboBox : ComboBox
    {
        public static readonly DependencyProperty EnumTypeProperty =
            DependencyProperty.Register("EnumType", typeof(object), typeof(EnumComboBox), new PropertyMetadata(null, OnEnumTypeChanged));

        public static readonly DependencyProperty SelectedEnumValueProperty =
            DependencyProperty.Register("SelectedEnumValue", typeof(object), typeof(EnumComboBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedEnumValueChanged));

        public object EnumType
        {
            get { return GetValue(EnumTypeProperty); }
            set { SetValue(EnumTypeProperty, value); }
        }

        public object SelectedEnumValue
        {
            get { return GetValue(SelectedEnumValueProperty); }
            set { SetValue(SelectedEnumValueProperty, value); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem != null)
            {
                // The stored value is the item's text, not the item itself. For an enum source
                // this is the description text, not the enum value. Clearing the selection leaves
                // SelectedEnumValue unchanged.
                SelectedEnumValue = SelectedItem.ToString();
            }
        }

        private static void OnEnumTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (EnumComboBox)d;
            if (e.NewValue is Type type && type.IsEnum)
            {
                // Items are description strings, so a SelectedEnumValue must match a description
                // to be selected.
                box.ItemsSource = Enum.GetValues(type).Cast<Enum>().Select(x => x.GetDescription()).ToList();
            }
            else if (e.NewValue is CheckComboBoxData data)
            {
                box.ItemsSource = data.Items;
            }
            else
            {
                // A value that is not a list, including a Type that is not an enum, sets
                // ItemsSource to null and empties the box.
                box.ItemsSource = e.NewValue as IEnumerable;
            }

            // The current value may have been set before the items arrived, so it is matched again
            // against the new items.
            box.SelectValue(box.SelectedEnumValue);
        }

        private static void OnSelectedEnumValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EnumComboBox)d).SelectValue(e.NewValue);
        }

        private void SelectValue(object value)
        {
            var text = value?.ToString();
            // With no items or a null value, the selection is left as it is. Setting
            // SelectedEnumValue to null does not clear the selection.
            if (ItemsSource == null || text == null)
            {
                return;
            }

            // Items are matched by their text. When several items share the same text, the first
            // one wins.
            var item = ItemsSource.Cast<object>().FirstOrDefault(x => x?.ToString() == text);
            // This skips a redundant set, which would raise SelectionChanged and write
            // SelectedEnumValue again.
            if (item != null && !Equals(SelectedItem, item))
            {
                SelectedItem = item;
            }
        }
    }
}
