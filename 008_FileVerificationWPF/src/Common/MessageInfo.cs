namespace FileVerification.WPF.Common
{
    /// <summary>
    /// Texts of the login window (LoginView).
    /// </summary>
    public static class MessageInfo
    {
        /// <summary>Shown when the user name or the password is empty.</summary>
        public const string User_EnterUser = "请输入账号或者密码！";

        /// <summary>The authority codes sent with the login, joined from the three codes it is formatted with.</summary>
        public const string User_LimitError = "{0},{1},{2}";
    }
}
