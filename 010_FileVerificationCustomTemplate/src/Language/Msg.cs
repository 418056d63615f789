// String resources of the field list and the shared close prompt, written from their callers
// (FieldListViewModel).
namespace FileVerification.CustomTemplateLanguage.Templates
{
    public static class Msg
    {
        public const string FiledEmpty = "字段";
        public const string ImportProjectError = "导入项目失败";
        public const string ImportProjectWideFilter = "项目文件(*.zip)|*.zip";
        public const string EmptyFieldName = @"\config.xml";
        public const string CheckSelectField = "//Select";
        public const string DeleteFieldConfirm = "确定删除该字段吗?";
    }
}

namespace FileVerification.CommonLanguage.Templates
{
    public static class Msg
    {
        public const string CloseConfrimMsg = "内容已修改,是否保存?";
    }
}

namespace FileVerification.Properties
{
    public static class Resources
    {
        public const string ReaDeleteRecordConfirm = "确定删除该记录吗?";
    }
}
