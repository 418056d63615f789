namespace FileVerification.WPF.ViewModel.Areas.JaltaLin
{
    /// <summary>
    /// Row commands of the JaltaLin review tables; the name is the text the row shows.
    /// </summary>
    public enum GStringMsgTip
    {
        编辑
    }

    /// <summary>
    /// Message the JaltaLin detailed review table publishes to its view after a change.
    /// </summary>
    public static class GStringPiontMsgTip
    {
        public const string 更新明细评审内容 = "更新明细评审内容";
    }

    /// <summary>
    /// Names of the technical review items the JaltaLin table adds or removes (DetailEvaluateViewModel_JaltaLin).
    /// </summary>
    public static class GStringTech
    {
        public const string 定计量要求 = "定计量要求";
        public const string 计量项未满足基本要求 = "计量项未满足基本要求";
    }

    /// <summary>
    /// Row command text and the measuring-requirement field with its two values (DetailEvaluateViewModel_JaltaLin).
    /// </summary>
    public static class GCommon
    {
        public const string GetJsnlWordFieldCode = "GetJsnlWordFieldCode";
        public const string GetJxd = "是";
        public const string GetNoJxd = "否";

        public static string GetCommand(int command)
        {
            return ((GStringMsgTip)command).ToString();
        }
    }

    /// <summary>
    /// File names, field type and field names of the JaltaLin project (MainVmBuss_JaltaLin). The two
    /// template configurations are the FileConfig.xml that ConfigInfoManager.PrepareFileTemplateFile
    /// unpacks under TemplateConifg/&lt;type&gt;; the others hold their own name.
    /// </summary>
    public static class ConstHelper
    {
        public const string GsxzjType = "GsxzjType";
        public const string HgYjCgs_ProjectInfoFileName = "config.xml";
        public const string ResourcesFileDgZbTemplateConfigFile = "TemplateConifg/DgZbFileTemplate/FileConfig.xml";
        public const string ResourcesFileDgZbDbFileTemplateConfigFile = "TemplateConifg/ExportAlreadyBoxes/FileConfig.xml";
        public const string SqwtsCode = "SqwtsCode";
        public const string WyxsCode = "WyxsCode";
    }

    /// <summary>
    /// Codes of the two JaltaLin tables whose content is summed into a field (MainVmBuss_JaltaLin).
    /// </summary>
    public static class Operators_JaltaLin
    {
        public const string SQWTS_0013 = "SQWTS_0013";
        public const string WYXS_0001 = "WYXS_0001";
    }
}
