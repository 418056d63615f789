// Stand-in for HandyControl's StepBar: an items control holding its step index only.
using System.Windows;
using System.Windows.Controls;

namespace HandyControl.Controls
{
    /// <summary>
    /// Only holds StepIndex; its items get no done or under-way status, unlike HandyControl's
    /// StepBar.
    /// </summary>
    public class StepBar : ItemsControl
    {
        public static readonly DependencyProperty StepIndexProperty = DependencyProperty.Register(
            nameof(StepIndex), typeof(int), typeof(StepBar), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public int StepIndex
        {
            get { return (int)this.GetValue(StepIndexProperty); }
            set { this.SetValue(StepIndexProperty, value); }
        }

        protected override bool IsItemItsOwnContainerOverride(object item) => item is StepBarItem;

        protected override DependencyObject GetContainerForItemOverride() => new StepBarItem();
    }

    public class StepBarItem : ContentControl
    {
    }
}
