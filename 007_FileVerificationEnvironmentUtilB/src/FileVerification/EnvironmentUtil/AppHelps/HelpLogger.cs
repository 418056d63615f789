namespace FileVerification.EnvironmentUtil.AppHelps
{
    /// <summary>
    /// Messages the view models show to the user, grouped as the callers name them
    /// (HelpLogger.Logger.Message.X).
    /// </summary>
    public static class HelpLogger
    {
        public static class Logger
        {
            public static class Message
            {
                /// <summary>Shown when a consortium agreement that another table refers to is to be deleted.</summary>
                public const string RemoveJointProtocolFail = "该联合体协议已被其他表格引用，不能删除！";
            }
        }
    }
}
