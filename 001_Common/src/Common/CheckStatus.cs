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
        Pending,
        Progress,
        Uncheck,
        WaitConfirm,
        ManualCheck,
        InfoGetFailed,
        Error,
        Exception,
        是,
        /// <summary>
        /// These aliases share values with Checking and Success, so ToString may print either name.
        /// </summary>
        checking = Checking,
        passed = Success,
    }
}
