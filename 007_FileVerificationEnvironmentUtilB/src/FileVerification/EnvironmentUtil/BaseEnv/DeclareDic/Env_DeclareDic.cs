namespace FileVerification.EnvironmentUtil.BaseEnv.DeclareDic
{
    /// <summary>
    /// Version numbers of the bid declaration files.
    /// </summary>
    public static class Env_DeclareDic
    {
        /// <summary>
        /// 二次响应的投标文件版本：当前版本不低于它时按二次响应处理
        /// </summary>
        public const string BIDVERSION_sec = "2.0";
    }
}
