namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.Sl
{
    /// <summary>
    /// Template versions and attachment kinds the Sl check of the bid file compares against.
    /// </summary>
    public static class Env
    {
        /// <summary>
        /// 基础新模板版本：不低于它的模板需要 .NET Framework 4.6.2
        /// </summary>
        public const string BASE_NEW_TEMPLAE_VERSOIN = "2.0";

        /// <summary>
        /// 模板 db 版本高于它时核对业绩勾选
        /// </summary>
        public const string NEW_WZSF_VERSION = "3.0";

        /// <summary>
        /// 附件类型：公安证明扫描件、营业执照扫描件、建字营业执照
        /// </summary>
        public const string saomiaogongan = "扫描件（公安证明）";
        public const string saomiaoyingye = "扫描件（营业执照）";
        public const string jianziyingye = "建字营业执照";
    }
}
