namespace FileVerification.WPF.Common
{
    /// <summary>
    /// Constants of the tender program's start (AppBootstrapper).
    /// </summary>
    public static class ConstDefine
    {
        /// <summary>The hidden history folder beside the program, created at start.</summary>
        public const string HisToryPath = "HisToryPath";
    }
}
