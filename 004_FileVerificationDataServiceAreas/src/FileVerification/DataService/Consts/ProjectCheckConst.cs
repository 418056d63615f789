namespace FileVerification.DataService
{
    /// <summary>
    /// Check settings read by Valnovo/CheckAndVerifyFileService_Valnovo.cs.
    /// No other file names the table names, so the list holds the member's own name.
    /// </summary>
    public class ProjectCheckConst
    {
        public static ProjectCheckConst Instance { get; } = new ProjectCheckConst();

        /// <summary>
        /// 投标人单位名称所在的表格名称
        /// </summary>
        public string[] CompanyPropertyList { get; } = { "CompanyPropertyList" };
    }

    public static class ExtensionMethodUtil
    {
        /// <summary>
        /// 枚举值的名称
        /// </summary>
        public static string GetEnumName(System.Enum value) => value.ToString();
    }
}
