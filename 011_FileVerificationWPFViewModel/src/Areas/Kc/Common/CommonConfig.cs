namespace FileVerification.WPF.ViewModel.Areas.Kc
{
    /// <summary>
    /// Folders, file names and messages of the Kc region's tender package build (CheckAndVerifyFileBuss_Kc):
    /// template and user-data folders under the program folder, the full template package kept per project,
    /// the three package folders and the build record lines.
    /// </summary>
    public static class CommonConfig
    {
        public const string TemplatePath = "Template\\";
        public const string UserDataPath = "UserData\\";
        public const string UserDataPathPathSplit = "\\";
        public const string GenFileTemplateEbid = "GenFileTemplate.ebid";
        public const string RelativePathGenEbid = "GenEbid";
        public static readonly string[] TenderFailList = { "\\项目管理机构", "\\申请文件", "\\其他文件" };
        public const string CommonAnd = ",";
        public const string GenerateMsgOne = "签章文件MD5:{0};签章提供者:{1};签章版本:{2};签章时间:{3};文档名称:{4};";
        public const string GenerateMsgTwo = "文件SHA1:{0};MAC:{1};硬盘:{2};";
        public const string GeneratePromptMsg = "投标文件生成成功！";
    }
}

namespace FileVerification.WPF.ViewModel.Areas.Kc
{
    /// <summary>
    /// Template versions between which the Kc detailed-review table keeps one row per group and name
    /// (DetailEvaluateViewModel_Kc); the field layout changes at 4.2 as in WordEditVmBuss_Kc.
    /// </summary>
    public static class AwardConstSetting
    {
        public const string Const_2015_UpdateVersion = "2.015";
        public const string Const_2105UpdateVersion = "2.105";
        public const string Const_WordField_Version = "4.2";
    }

    /// <summary>
    /// Messages the Kc review tables publish to their views to rebuild the grid; each holds its own name.
    /// </summary>
    public static class EventTopic
    {
        public const string SwbTableChange = "SwbTableChange";
        public const string DataGrid_LoadingRow = "DataGrid_LoadingRow";
    }
}
