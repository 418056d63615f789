namespace FileVerification.GtPostTool.Common
{
    /// <summary>
    /// Process-wide session values. They are null until assigned.
    /// </summary>
    public class Env
    {
        /// <summary>
        /// 当前用户ID
        /// </summary>
        public static string UserId { get; set; }

        /// <summary>
        /// 当前打开的文件包ID
        /// </summary>
        public static string CurrentPackageId { get;set; }
    }
}
