// Stand-in for the Xceed toolkit's date/time pickers: plain controls holding their value and format.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public enum TimeFormat
    {
        LongTime,
        ShortTime,
    }

    public enum DateTimeFormat
    {
        Custom,
    }

    /// <summary>Holds a DateTime? value and raises ValueChanged when it changes.</summary>
    public class DateTimeUpDown : Control
    {
        /// <summary>
        /// Without a template this control draws nothing, unlike the toolkit's, which shows an
        /// editable text with spinner buttons.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(DateTime?), typeof(DateTimeUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register(
            nameof(FormatString), typeof(string), typeof(DateTimeUpDown), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register(
            nameof(Format), typeof(DateTimeFormat), typeof(DateTimeUpDown), new FrameworkPropertyMetadata(DateTimeFormat.Custom));

        public static readonly DependencyProperty ShowButtonSpinnerProperty = DependencyProperty.Register(
            nameof(ShowButtonSpinner), typeof(bool), typeof(DateTimeUpDown), new FrameworkPropertyMetadata(true));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DateTimeUpDown));

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { this.AddHandler(ValueChangedEvent, value); }
            remove { this.RemoveHandler(ValueChangedEvent, value); }
        }

        public DateTime? Value
        {
            get { return (DateTime?)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        public string FormatString
        {
            get { return (string)this.GetValue(FormatStringProperty); }
            set { this.SetValue(FormatStringProperty, value); }
        }

        public DateTimeFormat Format
        {
            get { return (DateTimeFormat)this.GetValue(FormatProperty); }
            set { this.SetValue(FormatProperty, value); }
        }

        public bool ShowButtonSpinner
        {
            get { return (bool)this.GetValue(ShowButtonSpinnerProperty); }
            set { this.SetValue(ShowButtonSpinnerProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DateTimeUpDown)d;
            control.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
    }

    /// <summary>
    /// Holds the calendar and time settings only; no drop-down calendar or time picker is ever
    /// shown, unlike the toolkit's picker.
    /// </summary>
    public class DateTimePicker : DateTimeUpDown
    {
        public static readonly DependencyProperty TimeFormatProperty = DependencyProperty.Register(
            nameof(TimeFormat), typeof(TimeFormat), typeof(DateTimePicker), new FrameworkPropertyMetadata(TimeFormat.ShortTime));

        public static readonly DependencyProperty AutoCloseCalendarProperty = DependencyProperty.Register(
            nameof(AutoCloseCalendar), typeof(bool), typeof(DateTimePicker), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty TimePickerVisibilityProperty = DependencyProperty.Register(
            nameof(TimePickerVisibility), typeof(Visibility), typeof(DateTimePicker), new FrameworkPropertyMetadata(Visibility.Visible));

        public TimeFormat TimeFormat
        {
            get { return (TimeFormat)this.GetValue(TimeFormatProperty); }
            set { this.SetValue(TimeFormatProperty, value); }
        }

        public bool AutoCloseCalendar
        {
            get { return (bool)this.GetValue(AutoCloseCalendarProperty); }
            set { this.SetValue(AutoCloseCalendarProperty, value); }
        }

        public Visibility TimePickerVisibility
        {
            get { return (Visibility)this.GetValue(TimePickerVisibilityProperty); }
            set { this.SetValue(TimePickerVisibilityProperty, value); }
        }
    }

    public class TimePicker : DateTimeUpDown
    {
    }
}
