/*
 * Wraps the HandyControl date-time picker so its popup follows the selected value, or today when
 * nothing is selected, both at load and on each opening.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FileVerification.Common;

namespace FileVerification.WPFBase.CustomControls
{
	public class CustDateTimePicker : global::HandyControl.Controls.DateTimePicker
	{
		public CustDateTimePicker()
		{
			base.DateTimeFormat = "yyyy-MM-dd HH:mm";
			this.Loaded += OnLoaded;
		}

		protected override void OnPickerOpened(RoutedEventArgs e)
		{
			// Without a selection, the popup opens on today at midnight.
			if (SelectedDateTime == null)
			{
				DisplayDateTime = DateTime.Now.Date;
			}
			// The inner calendar, date panel and clock are fetched by field name, and each may be
			// null; InitCalendarState runs only after all three get the new display value.
			global::HandyControl.Controls.CalendarWithClock calendar =
				this.GetFieldIncludePrivate<global::HandyControl.Controls.CalendarWithClock>("_calendar");
			if (calendar != null)
			{
				calendar.DisplayDateTime = DisplayDateTime;
				System.Windows.Controls.Calendar panel = calendar.GetFieldIncludePrivate<System.Windows.Controls.Calendar>("_datePanel");
				if (panel != null)
				{
					panel.DisplayDate = DisplayDateTime;
				}
				global::HandyControl.Controls.Clock timePanel = calendar.GetFieldIncludePrivate<global::HandyControl.Controls.Clock>("_timePanel");
				if (timePanel != null)
				{
					timePanel.DisplayTime = DisplayDateTime;
				}
				calendar.CallMethod("InitCalendarState");
			}
			base.OnPickerOpened(e);
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// A preset selection moves the display to it; otherwise the selection is cleared and
			// the text box ends up empty.
			DateTime? date = SelectedDateTime;
			if (date != null)
			{
				date = SelectedDateTime;
				DisplayDateTime = (DateTime)date; // 改变时间控件显示的时间
				return;
			}
			date = null;
			SelectedDateTime = date; // 清空显示的时间
			DateTime thisTime = DateTime.Now;
			thisTime = thisTime.Date;
			Text = thisTime.ToString("yyyy年MM月dd日 08:00"); // 改变输入框里显示的时间
			Text = "";                                        // 清空输入框里显示的时间
		}
	}
}
