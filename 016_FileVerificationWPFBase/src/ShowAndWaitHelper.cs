/*
 * Shows a window modelessly but blocks the caller until it closes, imitating a modal dialog.
 * ShowLoading sets the owner, disables the owner's native window, then calls Show, which pushes a
 * nested dispatcher frame so input and rendering keep working while the call does not return.
 * Closing re-enables the owner if there is one, and Closed ends the frame, letting ShowLoading
 * continue and reactivate the owner.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Runtime.InteropServices;

namespace FileVerification.WPFBase
{
    public sealed class ShowAndWaitHelper
    {
        // 当窗口打开前打开模态并且当窗口关闭后关闭，否则模态不会被关闭。
        [DllImport("User32.dll")]
        static extern bool EnableWindow(IntPtr handle, bool isEnable);

        readonly Window window;
        DispatcherFrame frame;

        public static void ShowLoading(Window window, Window owner)
        {
            window.Owner = owner;

            //当窗口打开前打开模态并且当窗口关闭后关闭，否则模态不会被关闭。，解决了没有模态的问题
             
            EnableWindow(new WindowInteropHelper(window.Owner).Handle, false);
            new ShowAndWaitHelper(window).Show();
            // Runs only after the window has closed, returning focus to the re-enabled owner.
            window.Owner.Activate();
        }

        void window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Window window = (Window)sender;
            // The handler detaches itself so it runs once per helper.
            window.Closing -= window_Closing;

            EnableWindow(new WindowInteropHelper(window).Handle, false);
            if (window.Owner != null)
            {
                EnableWindow(new WindowInteropHelper(window.Owner).Handle, true);

            }
        }

        internal ShowAndWaitHelper(Window window)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }

            this.window = window;

            window.Closing += window_Closing;
        }
        internal void Show()
        {
            if (frame != null)
            {
                throw new InvalidOperationException("The Show method can only be called once.");
            }

            window.Closed += window_Closed;
            window.Show();

            frame = new DispatcherFrame();
            // PushFrame returns only when window_Closed sets Continue to false.
            Dispatcher.PushFrame(frame);
        }

        void window_Closed(object sender, EventArgs e)
        {
            if (frame == null)
            {
                return;
            }

            window.Closed -= window_Closed;

            frame.Continue = false;
            frame = null;
        }
    }
}
