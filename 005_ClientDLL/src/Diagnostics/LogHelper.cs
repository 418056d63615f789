/*
 * Holds one static log4net logger, named by string-table entry 6178 in the static constructor. The
 * helpers log errors through it, and ConfigureLogging uses BasicConfigurator to send log4net
 * output to the console.
 */
using System;

namespace Diagnostics
{
    class LogHelper
    {
        public static readonly log4net.ILog Logger;

        static LogHelper()
        {
            Logger = log4net.LogManager.GetLogger(Strings.StringTable.Get(6178));
        }

        public static void ConfigureLogging()
        {
            log4net.Config.BasicConfigurator.Configure();
        }

        public static void LogError(string message)
        {
            Logger.Error(message);
        }

        public static void LogException(string message, Exception exception)
        {
            Logger.Error(message, exception);
        }
    }
}
