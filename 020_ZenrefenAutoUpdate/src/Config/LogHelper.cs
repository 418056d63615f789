using System;

namespace Zenrefen.AutoUpdate.Config
{
    /// <summary>
    /// Static entry point over Log.Instance. The instance is captured once, when LogHelper is first
    /// initialized.
    /// </summary>
    public class LogHelper
    {
        static Log log = Log.Instance;
        /// <summary>
        /// 写入错误日志
        /// </summary>
        /// <param name="errMsg"></param>
        public static void WriteLog(string errMsg)
        {
            log.WriteLog(errMsg);
        }

        /// <summary>
        /// 写入错误日志
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="ex"></param>
        public static void WriteLog(string errMsg, Exception ex)
        {
            log.WriteLog(errMsg, ex);
        }
    }
}
