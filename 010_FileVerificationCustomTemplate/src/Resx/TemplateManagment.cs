// String resources of the template list, written from their callers (TemplateListViewModel): file
// suffixes and bill_config.xml names as TemplateManager (024) uses them, button types, messages.
namespace FileVerification.CustomTemplate.Resx
{
    public static class TemplateManagment
    {
        /// <summary>
        /// The same file is named by the bill filter strings below, so a change of suffix must
        /// change those filters too.
        /// </summary>
        public const string ZipFileLegacy = ".bill";
        public const string WordFileLegacy = ".docx";
        /// <summary>
        /// The leading backslash means it is appended straight onto a template folder path that has
        /// no trailing separator.
        /// </summary>
        public const string TemplateInfoXml = @"\bill_config.xml";
        public const string TemplateName = "Name";
        public const string TemplateShowName = "ShowName";
        public const string TenderWay = "TenderWay";
        public const string ProjectType = "ProjectType";
        public const string Version = "Version";
        public const string Remark = "Remark";
        /// <summary>
        /// The XPath matches a Chapter element at any depth.
        /// </summary>
        public const string HasChapterXPath = "//Chapter";
        /// <summary>
        /// These repeat TenderWay and ProjectType, so a type name and its element name stay the
        /// same string.
        /// </summary>
        public const string TenderWayType = "TenderWay";
        public const string TenderTypeType = "ProjectType";
        /// <summary>
        /// The filter uses the file-dialog form "description|pattern".
        /// </summary>
        public const string NewTemTypeFilter = "模板文件(*.bill)|*.bill";
        public const string NewTemTypeFilterValue = "模板文件(*.bill)|*.bill";
        public const string Top = "Top";
        public const string Bottom = "Bottom";
        public const string ToTemplateView = "ToTemplateView";
        public const string ConfirmDeleteTemplateInfo = "确定删除该模板吗?";
        public const string ImportSuccess = "导入成功";
        public const string ExportSuccess = "导出成功";
        public const string PleaseSelect = "请选择模板";
    }
}
