using System;
using System.Runtime.InteropServices;

namespace FileVerification.WPFBase.Core
{
    /// <summary>
    /// Window border handling through the window's native style.
    /// </summary>
    public static class BorderHelper
    {
        private const int GWL_STYLE = -16;
        private const int WS_CAPTION = 0x00C00000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Takes the system caption and border off the window, so only the window's own template
        /// draws its frame.
        /// </summary>
        public static void SetWindowNoBorder(IntPtr handle)
        {
            var style = GetWindowLong(handle, GWL_STYLE);
            SetWindowLong(handle, GWL_STYLE, style & ~WS_CAPTION);
        }
    }
}
