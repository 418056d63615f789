/*
 * Gives the application one shared log4net logger and routes every WriteLog call to it at Error
 * level. SetConfig applies log4net's basic configuration, which sends output to the console.
 */
using log4net;
using log4net.Config;
using System;
using System.Runtime.CompilerServices;

namespace FileVerification.Common
{
    public class LogHelper
    {
        public readonly static ILog logger = LogManager.GetLogger("Log4NetLogger");  //获取日志实例

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetConfig()
        {
            // Without this or another log4net configuration, messages sent to logger reach no
            // appender.
            BasicConfigurator.Configure();          //Log4Net 使用基本配置
        }

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="errMsg">错误信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteLog(string errMsg)
        {
            logger.Error(errMsg);

        }
        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="errMsg">错误信息</param>
        /// <param name="ex">捕获的异常信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteLog(string errMsg, Exception ex)
        {
            logger.Error(errMsg, ex);
        }

    }
}
