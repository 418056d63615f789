namespace FileVerification.EnvironmentUtil.BaseEnv.Commons
{
    /// <summary>
    /// Texts, file names and folder names used when the bid file is checked and packed, shared by
    /// all regions (Common) and for the Jalnolix region.
    /// </summary>
    public static class Env
    {
        public static class Common
        {
            /// <summary>
            /// 核对结果：不完整 (the failure text the Jalnolix check service writes)
            /// </summary>
            public const string IsErrorResult = "不完整";
            public const string ProgressFailPrefix = "检查失败：";
            public const string RefreshAnalysisMsg = "请重新解析招标文件后再检查";
            public const string CreateZipHasNoConfigInFile = "投标配置文件已被删除，不能生成投标文件";
            public const string MakeFileFailed = "生成投标文件失败：";
            public const string MakeFileSuccess = "生成投标文件成功";
            public const string CommaMsg = "，";

            /// <summary>
            /// 表8中“其他项目”行的序号，也是项目字段中的取值
            /// </summary>
            public const string OtherProject = "其他项目";

            /// <summary>
            /// 路径分隔符、投标文件目录（接在根目录后）、检查用投标文件副本名（接在项目编号后）
            /// </summary>
            public const string FileBack = @"\";
            public const string BidderDir = @"\BidderFile";
            public const string TempBidderFile = "_Temp.doc";

            /// <summary>
            /// 压缩包扩展名及查找压缩包的模式；报价文件、投标文件附件的扩展名
            /// </summary>
            public const string ZipFile = ".zip";
            public const string ZipSearchPattern = "*.zip";
            public const string ProjectPriceFileExtension = ".xml";
            public const string FileExtension = ".pdf";
        }

        public static class Jalnolix
        {
            /// <summary>
            /// 打包时报价文件、单价分析文件接在项目编号后的名称
            /// </summary>
            public const string ProjectPriceFilePrefix = "_报价";
            public const string UnitPriceAnalysisFile = "_单价分析.xml";

            /// <summary>
            /// 表格编码对应的定位字段
            /// </summary>
            public static string GetLocationFieldCode(string code)
            {
                return FileVerification.EnvironmentUtil.BaseEnv.Areas.Jalnolix.Env_Jalnolix.GetLocationFieldCode(code);
            }
        }
    }
}
