/*
 * Borderless, transparent window that can be dragged from any point and exposes close, maximize
 * and minimize as routed commands for its template's buttons. The constructor creates each command
 * and binds it to a handler in this window's CommandBindings, so a command only reaches these
 * handlers when routed through this window. The three box flags and the border brush are plain
 * dependency properties that this class stores but never reads.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Point = System.Windows.Point;
using Brush = System.Windows.Media.Brush;

namespace FileVerification.WPFBase.CustomControls
{
	public class DragWindow : Window
	{
		public ICommand CloseWindowCommand { get; protected set; }
		public ICommand MaximizeWindowCommand { get; protected set; }
		public ICommand MinimizeWindowCommand { get; protected set; }

		public DragWindow()
		{
			// WPF rejects AllowsTransparency with any WindowStyle other than None, so the style is
			// set first.
			WindowStyle = WindowStyle.None;
			AllowsTransparency = true;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;

			//最大化时，去掉白边
			MaxHeight = System.Windows.SystemParameters.MaximizedPrimaryScreenHeight;


			// Each command object is created per window instance, so buttons must bind to these
			// properties rather than to a shared static command.
			CloseWindowCommand = new RoutedUICommand();
			MaximizeWindowCommand = new RoutedUICommand();
			MinimizeWindowCommand = new RoutedUICommand();

			CommandBinding bindingClose = new CommandBinding(CloseWindowCommand);
			bindingClose.Executed += OnCommandCloseWindow;
			this.CommandBindings.Add(bindingClose);

			CommandBinding bindingMax = new CommandBinding(MaximizeWindowCommand);
			bindingMax.Executed += OnCommandMaximizeWindow;
			this.CommandBindings.Add(bindingMax);

			CommandBinding bindingMin = new CommandBinding(MinimizeWindowCommand);
			bindingMin.Executed += OnCommandMinimizeWindow;
			this.CommandBindings.Add(bindingMin);
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			try
			{
				// DragMove throws InvalidOperationException unless the left button is still down,
				// e.g. when the press ended before this runs; such exceptions are swallowed here.
				base.OnMouseLeftButtonDown(e);
				this.DragMove();
			}
			catch (Exception) { }
		}

		private void OnCommandMinimizeWindow(object sender, ExecutedRoutedEventArgs e)
		{
			this.WindowState = WindowState.Minimized;
			e.Handled = true;
		}

		private void OnCommandMaximizeWindow(object sender, ExecutedRoutedEventArgs e)
		{
			// A maximized window returns to Normal, and any other state, Minimized included,
			// becomes Maximized.
			WindowState wState = this.WindowState == WindowState.Maximized
				? WindowState.Normal
				: WindowState.Maximized;
			if (wState == WindowState.Maximized)
			{
				ControlWindowSize(this, e);
			}
			this.WindowState = wState;
			e.Handled = true;
		}

		private void OnCommandCloseWindow(object sender, ExecutedRoutedEventArgs e)
		{
			this.Close();
		}


		public void ControlWindowSize(DragWindow win, RoutedEventArgs e)
		{
			Point p = Mouse.GetPosition(e.Source as System.Windows.FrameworkElement);
			(e.Source as FrameworkElement).PointToScreen(p);
		}

		/// <summary>
		/// These three flags default to true and are only stored for bindings; no logic in this
		/// class depends on them.
		/// </summary>
		public static readonly DependencyProperty MinboxEnableProperty =
			DependencyProperty.Register("MinboxEnable", typeof(bool), typeof(DragWindow), new PropertyMetadata(true));

		public bool MinboxEnable
		{
			get { return (bool)GetValue(MinboxEnableProperty); }
			set { SetValue(MinboxEnableProperty, value); }
		}

		public static readonly DependencyProperty MaxboxEnableProperty =
			DependencyProperty.Register("MaxboxEnable", typeof(bool), typeof(DragWindow), new PropertyMetadata(true));

		public bool MaxboxEnable
		{
			get { return (bool)GetValue(MaxboxEnableProperty); }
			set { SetValue(MaxboxEnableProperty, value); }
		}

		public static readonly DependencyProperty CloseboxEnableProperty =
			DependencyProperty.Register("CloseboxEnable", typeof(bool), typeof(DragWindow), new PropertyMetadata(true));

		public bool CloseboxEnable
		{
			get { return (bool)GetValue(CloseboxEnableProperty); }
			set { SetValue(CloseboxEnableProperty, value); }
		}


		/// <summary>
		/// Defaults to null, so no border brush is set unless one is assigned.
		/// </summary>
		public static readonly DependencyProperty WindowBoderColorProperty =
			DependencyProperty.Register("WindowBoderColor", typeof(Brush), typeof(DragWindow), new PropertyMetadata(null));

		public Brush WindowBoderColor
		{
			get { return (Brush)GetValue(WindowBoderColorProperty); }
			set { SetValue(WindowBoderColorProperty, value); }
		}
	}
}
