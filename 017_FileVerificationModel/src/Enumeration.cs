namespace FileVerification.Model.Enumeration
{
    /// <summary>
    /// 导出数据中的日期格式
    /// </summary>
    public static class ExportDataFormat
    {
        /// <summary>
        /// Upper-case MM is the month; lower-case mm would give minutes.
        /// </summary>
        public const string LongDateWithDash = "yyyy-MM-dd";
        public const string LongDateWithoutDash = "yyyyMMdd";
    }

    /// <summary>
    /// 数据校验用到的节点名
    /// </summary>
    public static class DataValidateResourceKey
    {
        /// <summary>
        /// 项目名称（xmmc）
        /// </summary>
        public const string NodeNameOfXmmc = "项目名称";
        /// <summary>
        /// Yes/no flags in the export data are written and compared as these exact strings.
        /// </summary>
        public const string ExportDataCheckYesValue = "是";
        public const string ExportDataCheckNoValue = "否";
    }
}

namespace FileVerification.Model
{
    /// <summary>
    /// 项目文件信息中用到的常量
    /// </summary>
    public static class PrjFileInfoConst
    {
        /// <summary>
        /// 联合体成员名称之间的分隔符
        /// </summary>
        public const string CaLen = "、";

        /// <summary>
        /// 投标人主体名称、联合体成员、联合体牵头人的字段名
        /// </summary>
        public const string Prj_Bidder_Ztmc = "Prj_Bidder_Ztmc";
        public const string Prj_Bidder_ConsortiumList = "Prj_Bidder_ConsortiumList";
        public const string Prj_Bidder_Confder = "Prj_Bidder_Confder";
    }
}
