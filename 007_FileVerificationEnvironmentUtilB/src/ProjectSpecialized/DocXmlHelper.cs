namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.TalnoVia
{
    /// <summary>
    /// Pieces used when building Word XML content.
    /// </summary>
    public static class DocXmlHelper
    {
        /// <summary>
        /// 段落之间的换行
        /// </summary>
        public const string Enter = "\r\n";
    }
}
