// Stand-in for the Xceed toolkit's multi-select base and CheckComboBox: items controls holding their
// text, delimiter and selected-items list.
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Primitives
{
    public class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemsOverrideProperty = DependencyProperty.Register(
            nameof(SelectedItemsOverride), typeof(IList), typeof(Selector), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty DelimiterProperty = DependencyProperty.Register(
            nameof(Delimiter), typeof(string), typeof(Selector), new FrameworkPropertyMetadata(","));

        public IList SelectedItemsOverride
        {
            get { return (IList)this.GetValue(SelectedItemsOverrideProperty); }
            set { this.SetValue(SelectedItemsOverrideProperty, value); }
        }

        public string Delimiter
        {
            get { return (string)this.GetValue(DelimiterProperty); }
            set { this.SetValue(DelimiterProperty, value); }
        }
    }
}

namespace Xceed.Wpf.Toolkit
{
    public class CheckComboBox : Primitives.Selector
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(CheckComboBox), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Nothing here fills Text from the selected items, which the toolkit joins with Delimiter.
        /// </summary>
        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }
    }
}
