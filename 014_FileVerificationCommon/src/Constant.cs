namespace FileVerification.Common
{
    /// <summary>
    /// File name, check-result and message texts that the Fjjl region's check service
    /// (004 Fjjl/CheckAndVerifyFileService_Fjjl.cs) reads. UnQualified is the failing result that
    /// CheckAndGenerateUtil.GetErrorData uses by default.
    /// </summary>
    public static class Constant
    {
        /// <summary>招标文件（tenders/项目ID/ 下）</summary>
        public const string BidFileName = "招标文件.xml";
        public const string UnQualified = "不通过";
        public const string NotQualified = "不合格";
        public const string ExportSuccess = "通过";
        public const string TenderOpeningTimeError = "开标时间不能早于公告发布时间";
        public const string TenderOpeningTimeError1 = "招标文件发售时间不能晚于开标时间";
        public const string TenderOpeningTimeError3 = "开标地点有误";
        public const string TenderOpeningTimeError4 = "地点有误";
        /// <summary>项目详细列表表格</summary>
        public const string ProjectDetailListID = "项目详细列表";
        /// <summary>单位名称列</summary>
        public const string CheckDwmc = "单位名称";
        /// <summary>“是否参加”列的参加值</summary>
        public const string FEISHI = "是";
    }
}
