/*
 * Declares string constants whose values equal their own names, so code can compare keys through
 * these instead of literals; CreateDetailTable holds the same value as MessengerCode's constant,
 * so either one matches the other.
 */
namespace FileVerification.Common.Messenger
{
    public class MessengerString
    {
        /// <summary>
        /// 登记一个详细评审表表格对象缓存在父窗口中
        /// </summary>
        public const string CreateDetailTable = "CreateDetailTable";
        /// <summary>
        /// 登记一个商务标详细评审表表格对象缓存在父窗口中
        /// </summary>
        public const string CreateSwbDetailTable = "CreateSwbDetailTable";

        /// <summary>
        /// Same value-equals-name pattern as the detail-table keys.
        /// </summary>
        public const string CreatePrimaryTable = "CreatePrimaryTable";
        public const string CreateSwbPrimaryTable = "CreateSwbPrimaryTable";

        /// <summary>
        /// 加载商务标、履约评分
        /// </summary>
        public const string LoadSwbScore = "LoadSwbScore";
        public const string LoadLyScore = "LoadLyScore";
    }
}
