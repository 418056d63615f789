namespace FileVerification.Fenreno
{
    /// <summary>
    /// File extensions and the filter of the new-project dialogs (CreateNewFile, CreateNewFileZb):
    /// the backup project to write, and the data template to start from (plain xml, or an archive
    /// holding 项目信息 and 单位信息).
    /// </summary>
    public static class AppConst
    {
        public const string NewFileExtension = ".szxmlbak";
        public const string NewTemplateExtension = ".xml";
        public const string NewEbtExtension = ".ebt";
        public const string DataTemplateExtension = "数据模板(*.xml;*.ebt)|*.xml;*.ebt";
    }
}
