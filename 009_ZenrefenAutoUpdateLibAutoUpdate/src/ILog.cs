using System;

namespace Zenrefen.AutoUpdateLib.AutoUpdate
{
    /// <summary>
    /// Two overloads let callers log a message alone or with an exception.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// 记录日志
        /// </summary>
        void WriteLog(string errMsg);

        /// <summary>
        /// 记录日志
        /// </summary>
        void WriteLog(string errMsg,Exception ex);
    }
  
}
