namespace FileVerification.DataService.Areas.ValnoVo
{
    /// <summary>
    /// Update-version marks that DataGenerateService_Valnovo.GenerateFile.cs compares the project's version
    /// against. No other file names their values, so each holds its own name.
    /// </summary>
    public static class Code
    {
        public static class UpdateVersion
        {
            public const string MiddleUpdateCode = "MiddleUpdateCode";
            public const string MiddleGreaterUpdateCode = "MiddleGreaterUpdateCode";
        }
    }
}
