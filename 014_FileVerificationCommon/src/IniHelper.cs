/*
 * Reads and writes key/value pairs in Windows INI files through the kernel32 profile-string API.
 * Both helpers take the file path first, whereas the native functions take it last.
 */
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FileVerification.Common
{
    public class IniHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("kernel32")]                         //返回0表示失败，非0为成功
        private static extern long WritePrivateProfileString(string section, string key,
            string val, string filePath);
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("kernel32")]                         //返回取得字符串缓冲区的长度
        private static extern int GetPrivateProfileString(string section, string key,
            string def, StringBuilder retVal, int size, string filePath);

        #region ini读写方法

        /// <summary>
        /// 写INI文件
        /// </summary>
        /// <param name="Section">节点名称如[printer]</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        /// <param name="iniFilePath">带文件名的路径</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IniWriteValue(string iniFilePath, string Section, string Key, string Value)
        {
            // The native return value is dropped, so a failed write goes unreported.
            WritePrivateProfileString(Section, Key, Value, iniFilePath);
        }
        /// <summary>
        /// 读INI文件
        /// </summary>
        /// <param name="Section">节点名称</param>
        /// <param name="Key">键</param>
        /// <param name="iniFilePath">带文件名的路径</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string IniReadValue(string iniFilePath, string Section, string Key)
        {
            // Values are read into a 500-character buffer, so longer values come back truncated. A
            // missing section, key or file yields an empty string because the default passed is
            // empty.
            StringBuilder temp = new StringBuilder(500);
            int i = GetPrivateProfileString(Section, Key, "", temp, 500, iniFilePath);
            return temp.ToString();
        }
        #endregion
    }
}
