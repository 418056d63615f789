namespace FileVerification.EnvironmentUtil
{
    /// <summary>
    /// Paths of the program's working folders, relative to the program directory.
    /// </summary>
    public static class EnvUtilities
    {
        /// <summary>
        /// 临时文件目录（相对程序目录，以分隔符结尾）
        /// </summary>
        public static string GetTmpPath()
        {
            return @"Temp\";
        }
    }
}
