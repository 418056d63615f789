using FileVerification.Common;
using Kyozy.MiniblinkNet;
using System;
using System.Windows;
using System.Windows.Forms;
using WinForms = System.Windows.Forms;
using WpfControls = System.Windows.Controls;

namespace FileVerification.WPFBase.Core
{
    /// <summary>
    /// Keeps a borderless WinForms form hosting a WebView laid over a WPF element, matching its
    /// screen position, size, visibility and opacity.
    /// </summary>
    public class WebViewOverlay
    {
        private Window _mainWindow;
        private FrameworkElement _placementTarget;
        private System.Windows.Forms.Form _form;
        private WebView _webBrowser;
        private bool _isInitialized;
        private System.Windows.Threading.DispatcherOperation _updateOperation;

        public WebView WebBrowser
        {
            get { return _webBrowser; }
        }

        public WebViewOverlay(FrameworkElement placementTarget)
        {
            _placementTarget = placementTarget;
            _mainWindow = Window.GetWindow(placementTarget);

            // The form is owned by the WPF window so it stays above it and minimizes with it.
            _form = new WinForms.Form();

            _form.Opacity = _mainWindow.Opacity;
            _form.Visible = false;
            _form.ShowInTaskbar = false;
            _form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            // The WebView is created on the form before the form is ever shown.
            _webBrowser = new WebView(_form, true);

            // Update the position of the webbrowser overlapping the normal WPF window when the WPF window moves or resizes
            _mainWindow.LocationChanged += (sender, args) => OnPlacementTargetMovingOrSizeChanged();
            // Moves and resizes are coalesced through EnqueueUpdate rather than updating right
            // away.
            _placementTarget.SizeChanged += (sender, args) => OnPlacementTargetMovingOrSizeChanged();

            // Show the webbrowser overlapping the normal WPF window when the WPF window is shown
            if (_mainWindow.IsVisible)
            {
                // A visible window already has an HWND, so the form can be shown over it now.
                InitializeWebView();
            }
            else
            {
                // Otherwise the form is shown once the window's HWND exists, since
                // InitializeWebView needs that handle.
                _mainWindow.SourceInitialized += (sender, e) => InitializeWebView();
            }

            // Make the webbrowser semi-transparent in the same way as the WPF window when the WPF window is displayed in semitransparency
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(UIElement.OpacityProperty, typeof(Window))
                .AddValueChanged(_mainWindow, (sender, e) => { _form.Opacity = _mainWindow.Opacity; });

            _form.FormClosing += (sender, e) =>
            {
                // Closing the overlay form closes the whole WPF window with it.
                _mainWindow.Close();
            };

            // Show/Hide the webbrowser overlapping the normal WPF window when the IsVisible property of the placement target is switched between true and false
            placementTarget.IsVisibleChanged += (sender, e) =>
            {
                // Visibility changes are ignored until the form has been shown over the window.
                if (_form.IsHandleCreated && _isInitialized)
                {
                    _form.Visible = (bool)e.NewValue;

                    if (_form.Visible && _mainWindow != null)
                    {
                        UpdateWebViewState();
                    }
                }
            };
            if (_mainWindow != null)
            {
                _mainWindow.StateChanged += OnWindowStateChanged;
                // Owner windows are watched too, so restoring an owner also repositions the
                // overlay.
                SetupWindowEvent(_mainWindow);
            }
        }

        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            var win = sender as Window;
            if (win != null)
            {
                if (win.WindowState == WindowState.Maximized || win.WindowState == WindowState.Normal)
                {
                    UpdateWebViewState();
                    return;
                }
            }
        }
        /// <summary>
        /// Walks up the Owner chain and hooks every owner's StateChanged to the same handler.
        /// </summary>
        private void SetupWindowEvent(Window window)
        {
            if (window is null)
                return;

            if (window.Owner is null)
                return;

            window.Owner.StateChanged += OnWindowStateChanged;
            SetupWindowEvent(window.Owner);
        }

        /// <summary>
        /// 取消最大化的時候，it does not notify the parent form.
        /// </summary>
        /// <param name="window"></param>
        private void CanecelMaximized(Window window)
        {
            if (window is null)
                return;

            if (window.Owner is null)
                return;

            // Reverses SetupWindowEvent by unhooking the handler from every owner up the chain.
            window.Owner.StateChanged -= OnWindowStateChanged;
            CanecelMaximized(window.Owner);
        }

        private void InitializeWebView()
        {
            var wrapper = new System.Windows.Forms.NativeWindow();
            // The WPF HWND is wrapped in a NativeWindow so it can be passed to Form.Show as the
            // IWin32Window owner.
            wrapper.AssignHandle(((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(_mainWindow)).Handle);

            _form.Show(wrapper);
            _isInitialized = true;
            // Only the wrapper lets go of the handle here; the WPF window still owns it.
            wrapper.ReleaseHandle();

        }

        private void EnqueueUpdate()
        {
            // At most one update is queued at a time; a burst of move or size events leads to one
            // update.
            if (_updateOperation == null)
            {
                _updateOperation = _mainWindow.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(UpdateWebViewState));
            }
        }

        private void UpdateWebViewState()
        {
            // Cleared first so the next event can queue a new update.
            _updateOperation = null;

            // Obtain global coordinates(devices-independent pixel) of the WPF element overlapping in the webbrowser
            Point point = _placementTarget.TranslatePoint(new Point(), _mainWindow);
            Point size = new Point(_placementTarget.ActualWidth, _placementTarget.ActualHeight);

            var source = (System.Windows.Interop.HwndSource)PresentationSource.FromVisual(_mainWindow);
            var compositionTarget = source.CompositionTarget;
            // DIPs become device pixels here; at 150% scaling a 200x100 element becomes 300x150.
            point = compositionTarget.TransformToDevice.Transform(point);
            size = compositionTarget.TransformToDevice.Transform(size);

            // Convert global coordinates to global coordinates in the device.
            // At the point of this calculation, display scaling, high DPI, etc. have been taken into account.
            Common.EnvironmentTool.POINT pointOfDevice = new Common.EnvironmentTool.POINT(point);
            Common.EnvironmentTool.ClientToScreen(source.Handle, ref pointOfDevice);

            Common.EnvironmentTool.POINT sizeOfDevice = new Common.EnvironmentTool.POINT(size);
            // MoveWindow takes whole pixels in screen coordinates, which is why the point and size
            // are converted to POINT first.
            Common.EnvironmentTool.MoveWindow(_form.Handle, pointOfDevice.X, pointOfDevice.Y, sizeOfDevice.X, sizeOfDevice.Y, true);
            // Show/Hide the webbrowser overlapping the normal WPF window when the WindowState property of the WPF window is switched between Normal and Minimized
            if (_mainWindow.WindowState == WindowState.Minimized)
            {
                _form.Visible = false;
            }
            else if (!_form.Visible)
            {
                // A restored window brings the form back only if the target is Visible; Hidden or
                // Collapsed keep it hidden.
                _form.Visible = (_placementTarget.Visibility == Visibility.Visible);
            }
        }


        private void OnPlacementTargetMovingOrSizeChanged()
        {
            EnqueueUpdate();
        }
    }
}
