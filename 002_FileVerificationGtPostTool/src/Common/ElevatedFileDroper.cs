using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Interop;

namespace FileVerification.GtPostTool.Common
{
    /// <summary>
    /// Takes files dropped from Explorer onto a window of this (elevated) process: Windows blocks
    /// the OLE drop into an elevated window, so the window accepts WM_DROPFILES instead and lets
    /// that message through the message filter.
    /// </summary>
    public class ElevatedFileDroper
    {
        private const int WM_DROPFILES = 0x0233;
        private const int WM_COPYDATA = 0x004A;
        private const int WM_COPYGLOBALDATA = 0x0049;
        private const uint MSGFLT_ALLOW = 1;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool ChangeWindowMessageFilterEx(IntPtr hwnd, int message, uint action, IntPtr changeInfo);

        [DllImport("shell32.dll")]
        private static extern void DragAcceptFiles(IntPtr hwnd, bool accept);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern uint DragQueryFile(IntPtr hDrop, uint iFile, StringBuilder lpszFile, uint cch);

        [DllImport("shell32.dll")]
        private static extern void DragFinish(IntPtr hDrop);

        public HwndSource HwndSource { get; set; }

        public string[] DropFilePaths { get; private set; } = new string[0];

        public event EventHandler DragDrop;

        public void AddHook()
        {
            // HwndSource must be set and its window created first. Unlike RemoveHook, this method
            // has no null check.
            var hwnd = HwndSource.Handle;
            // The filter applies per window. A drop from a lower-integrity Explorer needs all
            // three messages allowed.
            ChangeWindowMessageFilterEx(hwnd, WM_DROPFILES, MSGFLT_ALLOW, IntPtr.Zero);
            ChangeWindowMessageFilterEx(hwnd, WM_COPYDATA, MSGFLT_ALLOW, IntPtr.Zero);
            ChangeWindowMessageFilterEx(hwnd, WM_COPYGLOBALDATA, MSGFLT_ALLOW, IntPtr.Zero);
            // This registers the window for WM_DROPFILES; without it, no drop message arrives.
            DragAcceptFiles(hwnd, true);
            HwndSource.AddHook(WndProc);
        }

        public void RemoveHook()
        {
            if (HwndSource == null) return;
            HwndSource.RemoveHook(WndProc);
            DragAcceptFiles(HwndSource.Handle, false);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DROPFILES)
            {
                var paths = new List<string>();
                // Passing index 0xFFFFFFFF asks for the number of files instead of a name.
                uint count = DragQueryFile(wParam, 0xFFFFFFFF, null, 0);
                for (uint i = 0; i < count; i++)
                {
                    // With a null buffer the call returns the length without the terminating null,
                    // hence the + 1.
                    var sb = new StringBuilder((int)DragQueryFile(wParam, i, null, 0) + 1);
                    DragQueryFile(wParam, i, sb, (uint)sb.Capacity);
                    paths.Add(sb.ToString());
                }
                // This frees the drop handle, so wParam must not be queried after this point.
                DragFinish(wParam);
                // The paths are set before the event so handlers read this drop's paths.
                DropFilePaths = paths.ToArray();
                DragDrop?.Invoke(this, EventArgs.Empty);
                handled = true;
            }
            // Zero is returned for every message. Other messages pass on because handled stays
            // false.
            return IntPtr.Zero;
        }
    }
}
