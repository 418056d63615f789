// String resources of the template editor, written from their callers (TemplateBaseInfoViewModel):
// file names inside a template folder and messages.
namespace FileVerification.CustomTemplate.Common
{
    public static class WordCommon
    {
        /// <summary>
        /// This file name has no leading separator and is meant for joining to a directory that
        /// ends in one. CustomTemplateInfo.ConfigFileName is the form for paths without a trailing
        /// separator.
        /// </summary>
        public const string CustomTemplateConfigName = "bill_config.xml";
        public const string DocumentProtectConfig = "DocumentProtect.xml";
        /// <summary>
        /// The trailing backslash lets a file name be appended directly.
        /// </summary>
        public const string ConfigFileDir = @"Append\";
        public const string AttachementFileConfig = "CustomTemplate.doc.xml";
        public const string AttachementFileConfig2 = "AttachmentFile.xml";
        public const string BlankDoc = "Blank.docx";
        public const string CreateTemp = "新建模板";
        public const string ModifyTemp = "修改模板";
        public const string TempEdit = "模板编辑";
        public const string EnterTempName = "请输入模板名称";
        public const string OnlyEnterChineseAndCharAndNumber = "模板名称只能输入中文、字母和数字";
        public const string TempNameCannotBeginWithNumber = "模板名称不能以数字开头";
        public const string TempNameExist = "模板名称已存在";
        public const string TenderWay = "招标方式";
        public const string ProjectType = "项目类型";
        public const string ProgressSelect = "请选择";
        public const string Select = "选择";
        public const string WaterMarkPic = "水印图片";
    }
}

namespace FileVerification.CustomTemplate
{
    /// <summary>File names of a template folder (FieldListViewModel).</summary>
    public static class CustomTemplateInfo
    {
        /// <summary>
        /// The leading backslash is needed because BaseDir is concatenated with this value with
        /// nothing in between.
        /// </summary>
        public const string ConfigFileName = @"\bill_config.xml";
    }
}
