namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.Pelterix
{
    /// <summary>
    /// Headings put in front of the personal qualification text, one per leader role.
    /// </summary>
    public static class SelectTable
    {
        public const string Kcfzr = "勘察负责人：";
        public const string Sjfzr = "设计负责人：";
        public const string Sgfzr = "施工负责人：";
        public const string Xmjl = "项目经理：";
    }
}
