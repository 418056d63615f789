using System;

namespace RENLAVIK.Models
{
    /// <summary>
    /// 系统日志表：记录接口调用的参数与返回结果
    /// </summary>
    public class TabZbbKpbqbSystemLog
    {
        public string StackTrace { get; set; } = string.Empty;

        public string PostUrl { get; set; } = string.Empty;

        /// <summary>
        /// This has no initializer, so Timeflag stays DateTime.MinValue unless it is set.
        /// </summary>
        public DateTime Timeflag { get; set; }

        public string Logtype { get; set; } = string.Empty;

        public string Bz { get; set; } = string.Empty;
    }
}
