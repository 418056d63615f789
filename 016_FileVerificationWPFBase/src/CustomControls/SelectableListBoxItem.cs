/*
 * Declares a ListBoxItem subtype with two brush dependency properties, one for hover and one for
 * selection. These only store values for the control's template or style to bind to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FileVerification.WPFBase.CustomControls
{
    /// <summary>
    /// 可选择的ListBox项
    /// </summary>
    public class SelectableListBoxItem : ListBoxItem
    {
        /// <summary>
        /// 浏览时的背景色
        /// </summary>
        public static readonly DependencyProperty MoverBrushProperty = DependencyProperty.Register(
            "MoverBrush", typeof(Brush), typeof(SelectableListBoxItem), new PropertyMetadata(null));
        /// <summary>
        /// 选中时的背景色
        /// </summary>
        public static readonly DependencyProperty SelectedBrushProperty = DependencyProperty.Register(
            "SelectedBrush", typeof(Brush), typeof(SelectableListBoxItem), new PropertyMetadata(null));

        /// <summary>
        /// Points the default style key at this type, so the look comes from a theme style keyed to
        /// SelectableListBoxItem rather than from the ListBoxItem style.
        /// </summary>
        static SelectableListBoxItem()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectableListBoxItem), new FrameworkPropertyMetadata(typeof(SelectableListBoxItem)));
        }
        public Brush MoverBrush
        {
            get => GetValue(MoverBrushProperty) as Brush;
            set => SetValue(MoverBrushProperty, value);
        }

        public Brush SelectedBrush
        {
            get => GetValue(SelectedBrushProperty) as Brush;
            set => SetValue(SelectedBrushProperty, value);
        }
    }
}
