/*
 * Menu item carrying an extra bindable DisabledIcon image source, unset by default; the class
 * itself never shows or swaps it.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace FileVerification.WPFBase.CustomControls
{
	public class FMenuItem : MenuItem
	{
		public static readonly DependencyProperty DisabledIconProperty = DependencyProperty.Register("DisabledIcon", typeof(ImageSource), typeof(FMenuItem));
		public ImageSource DisabledIcon
		{
			get { return (ImageSource)GetValue(DisabledIconProperty); }
			set { SetValue(DisabledIconProperty, value); }
		}
	}
}
