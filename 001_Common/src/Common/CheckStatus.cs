namespace Common
{
    /// <summary>
    /// 检查状态
    /// </summary>
    public enum CheckStatus
    {
        Success,
        AllPass,
        PartialPass,
        Qualified,
        Normal,
        Checking,
        checking = Checking,
        Pending,
        Progress,
        Uncheck,
        WaitConfirm,
        ManualCheck,
        InfoGetFailed,
        Error,
        Exception,
        passed,
        是,
    }
}
