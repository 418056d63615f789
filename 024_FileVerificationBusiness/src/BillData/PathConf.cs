using System;

namespace FileVerification.Business.BillData
{
    /// <summary>
    /// 交单拓展路径
    /// </summary>
    public static class PathConf
    {
        /// <summary>
        /// 交单拓展根路径
        /// </summary>
        public static string RootPath;
        /// <summary>
        /// 启动拓展路径
        /// </summary>
        public static string LaunPath;
        /// <summary>
        /// 启动拓展Html路径
        /// </summary>
        public static string LaunHtmlPath;
        /// <summary>
        /// Bill (electronic tender file) preview page, appended to LaunPath by the preview view model.
        /// </summary>
        public static string DZBWJPATH = @"\Html\dzbwj.html";

        /// <summary>
        /// The static constructor runs before first use of any field, so all three paths are ready.
        /// LaunPath must be built before LaunHtmlPath, which nests inside it.
        /// </summary>
        static PathConf()
        {
            RootPath = AppDomain.CurrentDomain.BaseDirectory;
            // Joined with a backslash, for example BaseDirectory + "\Launch", then + "\Html".
            LaunPath = string.Format(@"{0}\Launch", RootPath);
            LaunHtmlPath = string.Format(@"{0}\Html", LaunPath);
        }
    }
}
