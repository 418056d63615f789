/*
 * Lets view code move keyboard focus through a bindable attached bool, IsFocused, which is
 * registered in the static constructor with a change callback. When the value turns true, the
 * callback queues Focus() on the element's dispatcher and at once resets the property to false, so
 * every later set to true counts as a change again. SetFocus instead posts message 7 with zero
 * parameters to a native window handle and returns whether posting succeeded.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace FileVerification.WPFBase.Core
{
    public static class FocusExtension
    {
        public  static readonly DependencyProperty IsFocusedProperty;

        [DllImport("user32", EntryPoint = "PostMessage", SetLastError = true)]
		private static extern bool PostMessage(IntPtr hWnd, uint msg, int wParam, int lParam);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnIsFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Throws InvalidCastException if the property is attached to a DependencyObject that
			// is not a UIElement.
			UIElement uie = (UIElement)d;
			if ((bool)e.NewValue && uie.Dispatcher != null)
			{
				uie.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
				{
					uie.Focus();
				}));
				// Resetting to false re-enters this callback with NewValue false, which does
				// nothing; without it a second true would not be a change and no focus would be
				// requested.
				uie.SetValue(IsFocusedProperty, false);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool SetFocus(IntPtr hWnd)
		{
			uint msg = 7u;
			// PostMessage only queues the message and does not wait for the window to handle it;
			// false means the post failed.
			return PostMessage(hWnd, msg, 0, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static FocusExtension()
		{
			IsFocusedProperty = DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(FocusExtension), new UIPropertyMetadata(false, OnIsFocusedChanged));
		}
	}
}
