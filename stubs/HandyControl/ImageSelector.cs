// Stand-in for HandyControl's ImageSelector: a plain control holding the chosen image's Uri, preview
// brush and file-dialog settings; the parts' subclass does the choosing.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace HandyControl.Controls
{
    /// <summary>
    /// Clicking does nothing here; HandyControl's ImageSelector opens a file dialog itself and sets
    /// Uri, PreviewBrush and HasValue from the chosen file.
    /// </summary>
    public class ImageSelector : Control
    {
        public static readonly RoutedEvent ImageSelectedEvent = EventManager.RegisterRoutedEvent(
            "ImageSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageSelector));

        public static readonly DependencyProperty StretchProperty = DependencyProperty.Register(
            nameof(Stretch), typeof(Stretch), typeof(ImageSelector), new FrameworkPropertyMetadata(Stretch.None));

        public static readonly DependencyPropertyKey UriPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(Uri), typeof(Uri), typeof(ImageSelector), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty UriProperty = UriPropertyKey.DependencyProperty;

        public static readonly DependencyPropertyKey PreviewBrushPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(PreviewBrush), typeof(Brush), typeof(ImageSelector), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty PreviewBrushProperty = PreviewBrushPropertyKey.DependencyProperty;

        public static readonly DependencyPropertyKey HasValuePropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(HasValue), typeof(bool), typeof(ImageSelector), new FrameworkPropertyMetadata(ValueBoxes.FalseBox));

        public static readonly DependencyProperty HasValueProperty = HasValuePropertyKey.DependencyProperty;

        public static readonly DependencyProperty FilterProperty = DependencyProperty.Register(
            nameof(Filter), typeof(string), typeof(ImageSelector), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty DefaultExtProperty = DependencyProperty.Register(
            nameof(DefaultExt), typeof(string), typeof(ImageSelector), new FrameworkPropertyMetadata(string.Empty));

        public event RoutedEventHandler ImageSelected
        {
            add { this.AddHandler(ImageSelectedEvent, value); }
            remove { this.RemoveHandler(ImageSelectedEvent, value); }
        }

        public Stretch Stretch
        {
            get { return (Stretch)this.GetValue(StretchProperty); }
            set { this.SetValue(StretchProperty, value); }
        }

        public Uri Uri => (Uri)this.GetValue(UriProperty);

        public Brush PreviewBrush => (Brush)this.GetValue(PreviewBrushProperty);

        public bool HasValue => (bool)this.GetValue(HasValueProperty);

        public string Filter
        {
            get { return (string)this.GetValue(FilterProperty); }
            set { this.SetValue(FilterProperty, value); }
        }

        public string DefaultExt
        {
            get { return (string)this.GetValue(DefaultExtProperty); }
            set { this.SetValue(DefaultExtProperty, value); }
        }
    }

    /// <summary>Boxed values shared by the controls.</summary>
    public static class ValueBoxes
    {
        public static readonly object TrueBox = true;

        public static readonly object FalseBox = false;
    }

    /// <summary>Stand-in message box: shows the plain WPF message box.</summary>
    public static class MessageBox
    {
        /// <summary>
        /// Shows the plain WPF box with the same arguments; HandyControl's MessageBox uses its own
        /// styled window.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption = null, MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            return System.Windows.MessageBox.Show(messageBoxText, caption ?? string.Empty, button, icon, defaultResult);
        }
    }
}
