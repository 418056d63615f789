/*
 * Configures the global Serilog logger and writes to it. InitLogger must run first because
 * WriteLog goes through the static Log class. Events go to both a daily rolling file and the
 * console with the same layout.
 */
using System.Diagnostics;
using Serilog;
using Serilog.Events;

namespace Common
{
    public class LogHelper
    {
        public static void InitLogger(string resourceName = "")
        {
            Log.Logger = new LoggerConfiguration()
             .WriteTo.File(
                 path: @"logs/RENLAVIKLog/RENLAVIK-.log",
                 rollingInterval: RollingInterval.Day,
                 fileSizeLimitBytes: 1024 * 1024 * 1024, // 1GB 文件大小限制
                 outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{ThreadName}{ThreadId}][{AppName}][traceId-{LogTraceId}] {Level} {SourceContext:l} - {Message}{NewLine}{Exception}",
                 retainedFileCountLimit: 31)
             .WriteTo.Console(
                 outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{ThreadName}{ThreadId}][{AppName}][traceId-{LogTraceId}] {Level} {SourceContext:l} - {Message}{NewLine}{Exception}"
             )
             .CreateLogger();
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="errMsg"></param> 
        public static void WriteLog(string errMsg)
        {
            Log.Information(errMsg);
            // Information messages also go to System.Diagnostics.Trace; the error overload below
            // writes only to Serilog.
            System.Diagnostics.Trace.WriteLine(errMsg);
        }

        /// <summary>
        /// 写异常日志
        /// </summary>
        /// <param name="errMsg"></param>
        /// <param name="ex"></param>
        public static void WriteLog(string errMsg, Exception ex)
        {
            Log.Error(ex, errMsg);
        }
    }
}
