// Stand-in for HandyControl panels: plain WPF panels.
using System.Windows;
using System.Windows.Controls;

namespace HandyControl.Controls
{
    public class SimplePanel : Grid
    {
    }

    /// <summary>A StackPanel whose Spacing is held only.</summary>
    public class UniformSpacingPanel : StackPanel
    {
        public static readonly DependencyProperty SpacingProperty = DependencyProperty.Register(
            nameof(Spacing), typeof(double), typeof(UniformSpacingPanel), new FrameworkPropertyMetadata(0.0));

        public double Spacing
        {
            get { return (double)this.GetValue(SpacingProperty); }
            set { this.SetValue(SpacingProperty, value); }
        }
    }
}
