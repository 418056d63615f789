/*
 * Static helpers for a Windows desktop program: P/Invoke declarations for window, keyboard and
 * input-method (IME) calls, plus small environment queries and actions. GetUserFolder,
 * GetCompanyName and IsWin7 read the user's Documents folder, the entry assembly's company
 * attribute and the OS version. IsWin7 caches its answer in a static field after the first read.
 * DoEvents and SetIE act on the running WPF application and on the current user's registry. RunCmd
 * starts a hidden child process and returns either its captured output or its error text, and
 * POINT is the interop layout passed by reference to ClientToScreen.
 */
using System;
using System.IO;
using System.Windows;
using System.Diagnostics;
using Microsoft.Win32;
using System.Linq;
using System.Reflection;
using Application = System.Windows.Application;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace FileVerification.Common
{
    /// <summary>
    /// 环境变量
    /// </summary>
    public class EnvironmentTool
    {
        #region DllImport
        /// <summary>
        /// 转换鼠标坐标
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="lpPoint"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public extern static bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);
        /// <summary>
        /// 调整窗体的
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="nWidth"></param>
        /// <param name="nHeight"></param>
        /// <param name="bRepaint"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        public extern static bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);


        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]

        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        /// <summary>
        /// 模拟击键事件
        /// 如：keybd_event(0x11,0,0,0);按下Ctrl
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);
        /// <summary>
        /// 获取当前输入法状态
        /// </summary>
        /// <param name="hwnd"></param>
        /// <returns></returns>
        [DllImport("imm32.dll")]
        public static extern IntPtr ImmGetContext(IntPtr hwnd);
        /// <summary>
        /// 获取开关状态
        /// </summary>
        /// <param name="himc"></param>
        /// <returns></returns>
        [DllImport("imm32.dll")]
        public static extern bool ImmGetOpenStatus(IntPtr himc);
        /// <summary>
        /// 设置开关状态
        /// </summary>
        /// <param name="himc"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        [DllImport("imm32.dll")]
        public static extern bool ImmSetOpenStatus(IntPtr himc, bool b);
        /// <summary>
        /// 获取转换模式
        /// </summary>
        /// <param name="himc"></param>
        /// <param name="lpdw"></param>
        /// <param name="lpdw2"></param>
        /// <returns></returns>
        [DllImport("imm32.dll")]
        public static extern bool ImmGetConversionStatus(IntPtr himc, ref int lpdw, ref int lpdw2);
        /// <summary>
        /// 设置转换模式
        /// </summary>
        /// <param name="hIMC"></param>
        /// <param name="conversion"></param>
        /// <param name="sentence"></param>
        /// <returns></returns>
        [DllImport("imm32.dll")]
        public static extern bool ImmSetConversionStatus(IntPtr hIMC, int conversion, int sentence);
        /// <summary>
        /// 模拟热键
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="lngHotkey"></param>
        /// <returns></returns>
        [DllImport("imm32.dll")]
        public static extern int ImmSimulateHotKey(IntPtr hwnd, int lngHotkey);
        /// <summary>
        /// Bit in the conversion mode returned through the first ref argument of
        /// ImmGetConversionStatus; it is set while the IME is in full-width mode, so test it with a
        /// bitwise AND.
        /// </summary>
        public const int IME_CMODE_FULLSHAPE = 0x0008;
        /// <summary>
        /// Hotkey identifier passed to ImmSimulateHotKey to toggle between full-width and
        /// half-width input.
        /// </summary>
        public const int IME_CHOTKEY_SHAPE_TOGGLE = 0x11;
        #endregion
        /// <summary>
        /// 获取用户目录
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetUserFolder()
        {
            // SpecialFolder.Personal is the user's Documents folder; the appended backslash lets
            // callers concatenate a file name directly.
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\";
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCompanyName()
        {
            string company = "";
            // GetEntryAssembly can return null, for example when called from unmanaged code, and
            // then the empty default is returned.
            Assembly MyAssembly = Assembly.GetEntryAssembly();//获取程序集信息
            if (MyAssembly != null)
            {
                object[] objs = MyAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);//获取自定义属性 
                // Only the first AssemblyCompanyAttribute is used; with none, the result stays an
                // empty string.
                if (objs.Length != 0)
                {
                    company = ((AssemblyCompanyAttribute)objs[0]).Company;//赋值 
                }
            }
            return company;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Diagnostics.Process GetProcById(int id)
        {
            // Scans every running process instead of calling Process.GetProcessById, so an unknown
            // id yields null rather than an exception.
            System.Diagnostics.Process[] prs = System.Diagnostics.Process.GetProcesses();
            System.Diagnostics.Process pr = prs.FirstOrDefault(p => p.Id == id);
            return pr;
        }


        /// <summary>
        /// DoEvents方法实现
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DoEvents()
        {
            // From the UI thread, Invoke at Background priority waits until the dispatcher reaches
            // the empty delegate, so pending higher-priority work such as input and rendering runs
            // first. Application.Current must be non-null, which holds only inside a WPF
            // application.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
        }

        /// <summary>
        /// 设置Form支持IE内核
        /// </summary>
        /// <param name="ver"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIE(IeVersion ver)
        {
            // The registry value written below is named after this app domain's ApplicationName.
            string appName = AppDomain.CurrentDomain.SetupInformation.ApplicationName;
            object objVal = 8000;
            // Maps each IeVersion member to its emulation DWORD; e.g. 标准ie9 becomes 9000 and 强制ie9
            // becomes 9999, while a value outside the enum falls back to 8000, the same as the
            // initial value.
            switch (ver)
            {
                case IeVersion.标准ie7:
                    objVal = 7000;
                    break;
                case IeVersion.标准ie8:
                    objVal = 8000;
                    break;
                case IeVersion.强制ie8:
                    objVal = 8888;
                    break;
                case IeVersion.标准ie9:
                    objVal = 9000;
                    break;
                case IeVersion.强制ie9:
                    objVal = 9999;
                    break;
                case IeVersion.标准ie10:
                    objVal = 10000;
                    break;
                case IeVersion.强制ie10:
                    objVal = 10001;
                    break;
                default:
                    objVal = 8000;
                    break;
            }

            var currentUser = Registry.CurrentUser;
            // CreateSubKey creates every missing key along the FEATURE_BROWSER_EMULATION path, so
            // the OpenSubKey below finds the parent key; it also leaves an empty subkey named
            // after the application, which is closed at once.
            RegistryKey registryKey = currentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION\" + appName);
            if (registryKey != null)
            {
                registryKey.Close();
                registryKey.Dispose();
            }

            // Registry key names are case-insensitive, so this SOFTWARE path is the same key as
            // the Software path above; it is opened writable, and the value is set only if the
            // open succeeds.
            RegistryKey regKey = currentUser.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION", true);
            if (regKey != null)
                regKey.SetValue(appName, objVal, RegistryValueKind.DWord);
        }
        /// <summary>
        /// Member values are only ordinals; SetIE translates each member into the registry DWORD,
        /// so reordering members does not change what is written.
        /// </summary>
        public enum IeVersion
        {
            强制ie10 = 0,
            标准ie10 = 1,
            强制ie9 = 2,
            标准ie9 = 3,
            强制ie8 = 4,
            标准ie8 = 5,
            标准ie7 = 6,
        }
        /// <summary>
        /// Null until IsWin7 is first read; afterwards it holds the cached result.
        /// </summary>
        private static bool? _isWin7;
        public static bool IsWin7
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_isWin7.HasValue) return _isWin7.Value;
                // Windows 7 reports NT version 6.1; any other major or minor number, or a non-NT
                // platform, gives false.
                _isWin7 = Environment.OSVersion.Platform == PlatformID.Win32NT &&
                    Environment.OSVersion.Version.Major == 6 &&
                    Environment.OSVersion.Version.Minor == 1;
                return _isWin7.Value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RunCmd(string strInput, string fileName = "cmd.exe", string encodingName = "")
        {
            // Without an explicit encoding name, the current UI culture's OEM code page is used,
            // which is the code page console programs such as cmd write by default.
            int codepage = System.Globalization.CultureInfo.CurrentUICulture.TextInfo.OEMCodePage;
            Encoding encoding = string.IsNullOrEmpty(encodingName) ? Encoding.GetEncoding(codepage) : Encoding.GetEncoding(encodingName);
            string output = "";
            try
            {
                using (Process p = new Process())
                {
                    // Only the exact string "cmd.exe" takes the piped-input path; any other value,
                    // including a full path to cmd.exe, runs that program directly with strInput
                    // as its arguments.
                    if (fileName == "cmd.exe")
                    {
                        p.StartInfo.FileName = "cmd.exe";
                        p.StartInfo.CreateNoWindow = true;
                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        p.StartInfo.UseShellExecute = false;
                        p.StartInfo.RedirectStandardOutput = true;
                        p.StartInfo.RedirectStandardInput = true;
                        p.StartInfo.RedirectStandardError = true;
                        p.StartInfo.StandardOutputEncoding = encoding;
                        p.StartInfo.StandardErrorEncoding = encoding;
                        p.Start();
                        // Appending &exit makes cmd quit after the command, so ReadToEnd below
                        // reaches end of stream instead of waiting on an open shell.
                        p.StandardInput.WriteLine(strInput + "&exit");
                        // These four discarded lines are what cmd writes before the command's own
                        // output when its input is piped (its banner and the echoed prompt line),
                        // so they are not returned.
                        p.StandardOutput.ReadLine();
                        p.StandardOutput.ReadLine();
                        p.StandardOutput.ReadLine();
                        p.StandardOutput.ReadLine();
                        p.StandardInput.AutoFlush = true;
                        // Standard error is drained asynchronously while standard output is read
                        // to the end, so a child that fills the error pipe cannot stall both
                        // sides.
                        var errTask = p.StandardError.ReadToEndAsync();
                        string outText = p.StandardOutput.ReadToEnd();
                        string errText = errTask.Result;
                        p.WaitForExit();
                        // A non-zero exit code returns only the error text; otherwise only
                        // standard output is returned, and the other stream is dropped.
                        if (p.ExitCode != 0)
                        {
                            var enc = p.StandardError.CurrentEncoding;
                            output = errText;
                        }
                        else
                        {
                            var enc = p.StandardOutput.CurrentEncoding;
                            output = outText;
                        }
                    }
                    else
                    {
                        StringBuilder outputSb = new StringBuilder();
                        StringBuilder outputErrSb = new StringBuilder();

                        ProcessStartInfo si = new ProcessStartInfo();
                        si.FileName = fileName;
                        si.UseShellExecute = false;
                        si.CreateNoWindow = true;
                        si.RedirectStandardOutput = true;
                        si.RedirectStandardError = true;
                        si.WindowStyle = ProcessWindowStyle.Hidden;
                        si.Arguments = strInput;
                        p.StartInfo = si;
                        // Each received line is appended with a line break; the final null Data
                        // that marks end of stream adds one more empty line.
                        p.OutputDataReceived += (sender, e) => outputSb.AppendLine(e.Data);
                        p.ErrorDataReceived += (sender, e) => outputErrSb.AppendLine(e.Data);
                        p.Start();
                        p.BeginOutputReadLine();
                        p.BeginErrorReadLine();
                        // The parameterless WaitForExit also waits for the asynchronous output and
                        // error handlers to finish, so both builders are complete when read.
                        p.WaitForExit();

                        if (p.ExitCode != 0)
                        {
                            output = outputErrSb.ToString();
                        }
                        else
                        {
                            output = outputSb.ToString();
                        }
                    }
                    p.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the try, such as a program that cannot be started, is
                // returned as the exception text in place of output, so callers receive a string
                // either way.
                output = ex.ToString();
            }
            return output;
        }
        /// <summary>
        /// Two sequential ints, matching the Win32 POINT layout that ClientToScreen fills by
        /// reference.
        /// </summary>
        public struct POINT
        {
            public int X;
            public int Y;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public POINT(int x, int y)
            {
                X = x;
                Y = y;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public POINT(Point pt)
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 becomes
                // 2 and 3.5 becomes 4; a coordinate beyond the int range throws OverflowException.
                X = Convert.ToInt32(pt.X);
                Y = Convert.ToInt32(pt.Y);
            }
        }
    }
}
