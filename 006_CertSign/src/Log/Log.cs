/*
 * Appends timestamped messages to a per-day text file in a Log folder under a root path, which
 * defaults to the application's base directory, creating the folder when it is missing.
 */
using System;
using System.IO;

namespace CertSign.Log
{
    public class Log
    {
        public Log()
        {
            // PathRoot is settable, so it can be changed before WriteLog to write logs elsewhere.
            PathRoot = AppDomain.CurrentDomain.BaseDirectory;
        }
        /// <summary>
        /// 程序启动路径
        /// </summary>
        public string PathRoot { get; set; }
        /// <summary>
        /// 向日志文件中写入日志
        /// </summary>
        public void WriteLog(string message)
        {
            if (!Directory.Exists(PathRoot + "\\Log"))
            {
                Directory.CreateDirectory(PathRoot + "\\Log");
            }
            StreamWriter SW;
            // The file name comes from today's date, so each day gets its own file, and AppendText
            // adds to it rather than overwriting.
            SW = File.AppendText(PathRoot + "\\Log\\" + System.DateTime.Now.ToString("yyyy-MM-dd") + "Log.txt");
            // Each entry is two lines: the time, then the message.
            SW.WriteLine("时间:" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            SW.WriteLine(message);
            SW.Close();
            SW.Dispose();
        }
    }
}
