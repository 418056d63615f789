// Stand-in for HandyControl's image controls: plain WPF controls holding their image source.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace HandyControl.Controls
{
    public class ImageBlock : Control
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
            nameof(Source), typeof(ImageSource), typeof(ImageBlock), new FrameworkPropertyMetadata(null));

        public ImageSource Source
        {
            get { return (ImageSource)this.GetValue(SourceProperty); }
            set { this.SetValue(SourceProperty, value); }
        }
    }

    /// <summary>
    /// Only holds the source; HandyControl's ImageViewer adds zoom and rotation.
    /// </summary>
    public class ImageViewer : Control
    {
        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(
            nameof(ImageSource), typeof(ImageSource), typeof(ImageViewer), new FrameworkPropertyMetadata(null));

        public ImageSource ImageSource
        {
            get { return (ImageSource)this.GetValue(ImageSourceProperty); }
            set { this.SetValue(ImageSourceProperty, value); }
        }
    }
}
