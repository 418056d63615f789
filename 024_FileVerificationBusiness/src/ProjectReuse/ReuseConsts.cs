namespace FileVerification.Business.ProjectReuse
{
    /// <summary>
    /// File type, root attribute names and generating-tool name of a reuse file (bid side, 022).
    /// Nothing in the suite fixes the values, so each holds its own name.
    /// </summary>
    public static class ProjectReuseConst
    {
        public const string REUSE_FILE_TYPE = "REUSE_FILE_TYPE";
        public const string REUSE_FILE_TYPE_KEY = "REUSE_FILE_TYPE_KEY";
        public const string REUSE_FILE_NM_KEY = "REUSE_FILE_NM_KEY";
        public const string BID_REUSE_FILE_GENERATE_TOOL_NM = "BID_REUSE_FILE_GENERATE_TOOL_NM";
    }

    /// <summary>
    /// Names of the project fields whose values are carried over when a project is reused (bid side,
    /// 022). Nothing in the suite fixes the values, so each holds its own name.
    /// </summary>
    public static class ProjectValuesReuse
    {
        public const string SignProjectNumberTotal = "SignProjectNumberTotal";
        public const string SignProjectNumberDay = "SignProjectNumberDay";
    }
}
