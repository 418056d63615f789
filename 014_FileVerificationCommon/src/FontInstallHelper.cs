/*
 * Copies a font file into the Windows Fonts folder and registers it, answering with a bool. The
 * target is %windir%\Fonts plus the source file name. If a file with that name is already there,
 * nothing is copied or registered and the call returns true.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.Remoting.Messaging;
using System.Security.Policy;
using ClientDLL;

namespace FileVerification.Common
{
    /// <summary>
    /// FontInstallHelper 的摘要说明
    /// </summary>
    public class FontInstallHelper
    {
        #region API函数定义
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern int WriteProfileString(string lpszSection, string lpszKeyName, string lpszString);
        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, uint Msg, int wParam, int lParam); [DllImport("gdi32")]
        public static extern int AddFontResource(string lpFileName);
        #endregion

        #region 字体安装方法
        /// <summary>
        /// 安装字体方法
        /// </summary>
        /// <param name="sFontFileName">字体文件绝对路径</param>
        /// <param name="fontName">字体名称</param>
        public static bool InstallFont(string sFontFileName, string fontName) //string sFontFileName 字体文件的路径名 
        {
            string sFontPath = string.Format("{0}\\Fonts\\{1}", Environment.GetEnvironmentVariable("windir"), Path.GetFileName(sFontFileName));
            try
            {
                // The check is by file name only, so a different font file with the same name
                // already in Fonts counts as installed.
                if (!File.Exists(sFontPath))
                {
                    if (File.Exists(sFontFileName))
                    {
                        File.Copy(sFontFileName, sFontPath, true);
                        // AddFontResource makes the copied file available in the current session.
                        // Its return value does not affect the result: once the copy succeeds, the
                        // method returns true.
                        int i = AddFontResource(sFontPath);
                        // Records the font under the "fonts" profile section, with fontName as the
                        // key and the copied path as the value.
                        int j = WriteProfileString("fonts", fontName, sFontPath);
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                // Any exception, such as a failed copy into the system folder, is swallowed and
                // reported as false.
                return false;
            }
        }
        #endregion
    }
} 
