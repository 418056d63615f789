// Stand-in for HandyControl's input controls: plain WPF controls holding their values.
using System;
using System.Windows;
using HandyControl.Data;

namespace HandyControl.Controls
{
    public class TextBox : System.Windows.Controls.TextBox
    {
    }

    public class DatePicker : System.Windows.Controls.DatePicker
    {
        public static readonly DependencyProperty ShowClearButtonProperty = DependencyProperty.Register(
            nameof(ShowClearButton), typeof(bool), typeof(DatePicker), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Holds the value only; no clear button is shown, unlike HandyControl's DatePicker.
        /// </summary>
        public bool ShowClearButton
        {
            get { return (bool)this.GetValue(ShowClearButtonProperty); }
            set { this.SetValue(ShowClearButtonProperty, value); }
        }
    }

    public class DateTimePicker : System.Windows.Controls.Control
    {
        public static readonly DependencyProperty SelectedDateTimeProperty = DependencyProperty.Register(
            nameof(SelectedDateTime), typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedDateTimeChanged));

        public static readonly DependencyProperty DisplayDateTimeProperty = DependencyProperty.Register(
            nameof(DisplayDateTime), typeof(DateTime), typeof(DateTimePicker), new FrameworkPropertyMetadata(DateTime.MinValue));

        public static readonly DependencyProperty DateTimeFormatProperty = DependencyProperty.Register(
            nameof(DateTimeFormat), typeof(string), typeof(DateTimePicker), new FrameworkPropertyMetadata("yyyy-MM-dd HH:mm:ss"));

        /// <summary>
        /// Text is never set from SelectedDateTime or DateTimeFormat here; HandyControl's picker
        /// writes the formatted selected date into it.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(DateTimePicker), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty ShowClearButtonProperty = DependencyProperty.Register(
            nameof(ShowClearButton), typeof(bool), typeof(DateTimePicker), new FrameworkPropertyMetadata(false));

        public static readonly RoutedEvent SelectedDateTimeChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(SelectedDateTimeChanged), RoutingStrategy.Direct, typeof(EventHandler<FunctionEventArgs<DateTime?>>), typeof(DateTimePicker));

        public event EventHandler<FunctionEventArgs<DateTime?>> SelectedDateTimeChanged
        {
            add { this.AddHandler(SelectedDateTimeChangedEvent, value); }
            remove { this.RemoveHandler(SelectedDateTimeChangedEvent, value); }
        }

        public DateTime? SelectedDateTime
        {
            get { return (DateTime?)this.GetValue(SelectedDateTimeProperty); }
            set { this.SetValue(SelectedDateTimeProperty, value); }
        }

        public DateTime DisplayDateTime
        {
            get { return (DateTime)this.GetValue(DisplayDateTimeProperty); }
            set { this.SetValue(DisplayDateTimeProperty, value); }
        }

        public string DateTimeFormat
        {
            get { return (string)this.GetValue(DateTimeFormatProperty); }
            set { this.SetValue(DateTimeFormatProperty, value); }
        }

        public bool ShowClearButton
        {
            get { return (bool)this.GetValue(ShowClearButtonProperty); }
            set { this.SetValue(ShowClearButtonProperty, value); }
        }

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Never called here, since there is no drop-down to open.
        /// </summary>
        protected virtual void OnPickerOpened(RoutedEventArgs e)
        {
        }

        private static void OnSelectedDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (DateTimePicker)d;
            picker.RaiseEvent(new FunctionEventArgs<DateTime?>(SelectedDateTimeChangedEvent, picker) { Info = (DateTime?)e.NewValue });
        }
    }

    public class CalendarWithClock : System.Windows.Controls.Control
    {
        public DateTime DisplayDateTime { get; set; }
    }

    public class Clock : System.Windows.Controls.Control
    {
        public DateTime DisplayTime { get; set; }
    }
}
