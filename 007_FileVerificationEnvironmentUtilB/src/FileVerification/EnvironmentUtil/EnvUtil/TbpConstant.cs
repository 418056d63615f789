namespace FileVerification.EnvironmentUtil.EnvUtil
{
    /// <summary>
    /// Table codes of the bidder qualification templates.
    /// </summary>
    public static class TbpConstant
    {
        public static class BiaoGeCode
        {
            /// <summary>
            /// 可编辑的业务表格
            /// </summary>
            public const string QY01010022 = "QY01010022";
        }
    }
}
