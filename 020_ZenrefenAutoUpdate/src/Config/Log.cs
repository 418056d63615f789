/*
 * Appends timestamped messages to one file per day in a Log folder under the application base
 * directory, through a single lazily created instance. Each WriteLog call creates the folder if
 * needed and opens the day's file, creating it or appending to it. It then writes the message plus
 * a blank line and closes the streams in finally. Both overloads use the same writer and
 * fileStream fields, so these hold only the streams of the most recent call.
 */
using System;
using System.Linq;
using System.IO;

namespace Zenrefen.AutoUpdate.Config
{
    public class Log : ILog
    {
        static string LOG_FILE_PATH = AppDomain.CurrentDomain.BaseDirectory + "\\Log";
        StreamWriter writer;
        FileStream fileStream;
        /// <summary>
        /// 实例化类
        /// </summary>
        private static readonly Lazy<Log> _instance = new Lazy<Log>(() => new Log());

        /// <summary>
        /// 构造函数
        /// </summary>
        private Log()
        {
        }
        /// <summary>
        /// 单例实例
        /// </summary>
        public static Log Instance
        {
            get
            {
                // Lazy<T> in its default mode builds the Log once, on first access, and returns
                // that same object on every later access.
                return _instance.Value; ;
            }
        }

        /// <summary>
        /// 写错误日志
        /// </summary>
        /// <param name="errMsg"></param>
        public void WriteLog(string errMsg)
        {
            try
            {
                if (!Directory.Exists(LOG_FILE_PATH))
                {
                    DirectoryInfo dir = Directory.CreateDirectory(LOG_FILE_PATH);
                    dir.Attributes = FileAttributes.Normal;
                }

                // The name is the current date in yyyy-MM-dd form, so messages written on
                // different days go to different files.
                FileInfo fileInfo = new FileInfo(string.Format(@"{0}\{1}.Log", LOG_FILE_PATH, DateTime.Now.ToString("yyyy-MM-dd")));

                // Create makes a new empty file. Open with FileMode.Append starts writing at the
                // end, so earlier entries are kept.
                if (!fileInfo.Exists)
                {
                    fileStream = fileInfo.Create();
                    writer = new StreamWriter(fileStream);
                }
                else
                {
                    fileStream = fileInfo.Open(FileMode.Append, FileAccess.Write);
                    writer = new StreamWriter(fileStream);
                }

                // Each entry begins with a line break and the HH:mm:ss time. The following
                // WriteLine of Environment.NewLine leaves a blank gap before the next entry.
                string strErrMsg = string.Format("\r\n{0}:{1}", DateTime.Now.ToString("HH:mm:ss"), errMsg);
                writer.WriteLine(strErrMsg);
                writer.WriteLine(Environment.NewLine);

            }
            finally
            {
                // Closing the writer flushes buffered text into the file before the underlying
                // stream is closed.
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
        }

        /// <summary>
        /// 写入错误日志
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="ex"></param>
        public void WriteLog(string errMsg, Exception ex)
        {
            try
            {
                if (!Directory.Exists(LOG_FILE_PATH))
                {
                    DirectoryInfo dir = Directory.CreateDirectory(LOG_FILE_PATH);
                    dir.Attributes = FileAttributes.Normal;
                }

                FileInfo fileInfo = new FileInfo(string.Format(@"{0}\{1}.Log", LOG_FILE_PATH, DateTime.Now.ToString("yyyy-MM-dd")));

                if (!fileInfo.Exists)
                {
                    fileStream = fileInfo.Create();
                    writer = new StreamWriter(fileStream);
                }
                else
                {
                    fileStream = fileInfo.Open(FileMode.Append, FileAccess.Write);
                    writer = new StreamWriter(fileStream);
                }

                // The same as the one-argument overload, except that the exception's ToString
                // output (type, message and stack trace) follows on a line starting with "err:".
                string strErrMsg = string.Format("\r\n{0}:{1} \r\nerr:{2}", DateTime.Now.ToString("HH:mm:ss"), errMsg, ex);
                writer.WriteLine(strErrMsg);
                writer.WriteLine(Environment.NewLine);

            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
        }
    }
}
