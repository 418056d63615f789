/*
 * Xceed time picker that mirrors its DateTime Value as an "HH:mm" string in the bindable
 * TimeValue, in both directions; _isUpdating keeps a Value change caused by TimeValue from writing
 * back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FileVerification.WPFBase.CustomControls
{
	public class CustTimePicker : Xceed.Wpf.Toolkit.TimePicker
	{
		public CustTimePicker()
		{
			this.ShowButtonSpinner = false;
			this.Background = new SolidColorBrush(Colors.White);
			this.ValueChanged += OnValueChanged;
		}

		private void OnValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (!_isUpdating)
			{
				if (this.Value.HasValue)
				{
					TimeValue = this.Value.Value.ToString("HH:mm"); ;
				}
			}
		}

		private static object SyncRoot = new object();

		bool _isUpdating;

		public string TimeValue
		{
			get { return (string)GetValue(TimeValueProperty); }
			set
			{
				SetValue(TimeValueProperty, value);
				lock (SyncRoot)
				{    //锁
					_isUpdating = true;
					DateTime _date;
					// A fixed date is put before the time text so DateTime.TryParse accepts it,
					// e.g. "14:05" yields 14:05 on that day; unparsable text leaves Value as it
					// was.
					if (DateTime.TryParse("2020-2-20 " + value, out _date))
					{
						this.Value = _date;
					}
					_isUpdating = false;
				}
			}
		}
        
		public static readonly DependencyProperty TimeValueProperty =
		DependencyProperty.Register("TimeValue", typeof(string), typeof(CustTimePicker),
			new FrameworkPropertyMetadata(new PropertyChangedCallback(OnTimeValueChanged)));

		private static void OnTimeValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			CustTimePicker picker = (CustTimePicker)d;
			// Bindings set the property without the CLR setter, so this callback repeats the
			// conversion; a null value leaves Value untouched.
			if (e.NewValue != null)
			{
				lock (SyncRoot)
				{    //锁
					picker._isUpdating = true;
					DateTime _date;
					if (DateTime.TryParse("2020-2-20 " + e.NewValue?.ToString(), out _date))
					{
						picker.Value = _date;
					}
					picker._isUpdating = false;
				}
			}
		}
	}
}
