namespace FileVerification.Common
{
    /// <summary>The file beside a bid project that holds the project's remote (platform) data; it holds its own name.</summary>
    public static class Const
    {
        public const string EXTRA_FILE_NAME = "EXTRA_FILE_NAME";
    }
}
