/*
 * A date picker that selects whole years. Its calendar popup opens at the decade view, and the
 * first display-mode change after that sets the date to January 1 of the shown year and closes the
 * popup. Text typed into the box is applied when focus leaves it, but only if it is exactly a
 * four-digit year.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Calendar = System.Windows.Controls.Calendar;

namespace FileVerification.WPFBase.CustomControls
{
    public class YearDatePicker : HandyControl.Controls.DatePicker
    {
        #region 构造函数 + YearDatePicker()

        public YearDatePicker()
        {
            // Template parts such as the text box exist only once the template is applied, so the
            // lookup waits for Loaded.
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var textBox = this.Template.FindName("PART_TextBox", this) as DatePickerTextBox;
            if (textBox != null)
            {
                textBox.LostFocus += TextBox_LostFocus;
            }
        }

        #endregion

        #region 重写方法==========

        protected override void OnCalendarOpened(RoutedEventArgs e)
        {
            var popup = this.Template.FindName("PART_Popup", this) as Popup;
            // The handler is attached on every opening, and it is removed again on closing or
            // after a year is picked.
            if (popup != null && popup.Child is Calendar)
            {
                ((Calendar)popup.Child).DisplayMode = CalendarMode.Decade;
                ((Calendar)popup.Child).DisplayModeChanged += Calendar_DisplayModeChanged;
            }
            base.OnCalendarOpened(e);
        }

        protected override void OnCalendarClosed(RoutedEventArgs e)
        {
            var popup = this.Template.FindName("PART_Popup", this) as Popup;
            if (popup != null && popup.Child is Calendar)
            {
                ((Calendar)popup.Child).DisplayModeChanged -= Calendar_DisplayModeChanged;
            }
            base.OnCalendarClosed(e);
        }

        #endregion

        #region 处理事件===

        private void Calendar_DisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            var popup = this.Template.FindName("PART_Popup", this) as Popup;
            if (popup != null && popup.Child is Calendar)
            {
                var calendar = (popup.Child as Calendar);
                // Clicking a year in the decade view leaves the calendar in year mode. For
                // example, clicking 2024 gives a SelectedDate of 2024-01-01.
                calendar.DisplayMode = CalendarMode.Year;
                if (this.IsDropDownOpen)
                {
                    this.SelectedDate = new DateTime(calendar.DisplayDate.Year, 1, 1);
                    this.IsDropDownOpen = false;
                    ((Calendar)popup.Child).DisplayModeChanged -= Calendar_DisplayModeChanged;
                }
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = e.OriginalSource as TextBox;
            if (textBox != null && !string.IsNullOrEmpty(textBox.Text))
            {
                // With the "yyyy" pattern, "2024" parses to 2024-01-01, while "24" or "2024-05"
                // fail and leave SelectedDate unchanged.
                if (DateTime.TryParseExact(textBox.Text, "yyyy", CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out DateTime result))
                {
                    this.SelectedDate = result;
                }
            }
        }

        #endregion
    }
}
