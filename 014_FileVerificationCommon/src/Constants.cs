namespace FileVerification.Common
{
    /// <summary>
    /// Message and format texts that ZipHelper uses (the archive tool's errors and file sizes).
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// {0} is filled with the directory, program path or error text.
        /// </summary>
        internal const string DirectoryDoesNotExist = "目录不存在：{0}";
        internal const string z7ZPathDoesNotExist = "压缩程序不存在：{0}";
        internal const string LongPathLimit = "路径长度超过255个字符，无法压缩";
        internal const string ZipFileIsEmptyOrDoesNotExist = "压缩文件为空或不存在";
        internal const string FailedToZipFile = "压缩失败：{0}";
        internal const string CommandLineLengthIsTooLong = "待压缩的文件路径总长度超出命令行限制";
        internal const string EmptyOneSpace = " ";
        /// <summary>
        /// Shows at most two decimals and no trailing zeros. For example, 1.5 and "MB" give
        /// "1.5MB", and 2.0 and "KB" give "2KB".
        /// </summary>
        internal const string FileSize = "{0:0.##}{1}";
        internal const string FileSize_B = "B";
        internal const string FileSize_KB = "KB";
        internal const string FileSize_MB = "MB";
        internal const string FileSize_GB = "GB";
    }
}
