namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by FileVerification/DataService/TemplateService.cs, TalnoVia/CheckAndVerifyFileService_TalnoVia.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name, except the
    /// template list file, whose name and first body TemplateService needs to load it.
    /// </summary>
    public static class ConstHelper
    {
        public const string pdfWordFolder = "pdfWordFolder";
        public const string resultPDF = "resultPDF";
        public const string attachmentFileName = "attachmentFileName";
        public const string notEmpty = "notEmpty";
        /// <summary>Failure text of the TalnoVia check: the one its Buss (011 and 022) stop on.</summary>
        public const string checkNotPass = "不通过";
        public const string attachmentFileNameMaxLength = "attachmentFileNameMaxLength";
        public const string attachmentName = "attachmentName";
        public const string checkPass = "checkPass";
        public const string 供应商报价对象名称 = "供应商报价对象名称";
        public const string 供应商报价对象名称B = "供应商报价对象名称B";
        public const string checkDwmcId = "checkDwmcId";
        public const string selected = "selected";
        public const string 标段 = "标段";
        public const string 一标段 = "一标段";
        public const string 一包 = "一包";
        public const string 联系人及电话 = "联系人及电话";
        public const string 投标项目编号_Id = "投标项目编号_Id";
        public const string 投标项目名称_Id = "投标项目名称_Id";
        public const string 制作单位 = "制作单位";
        public const string 制作标书时间_Id = "制作标书时间_Id";
        public const string 需与分册文件中信息保持一致 = "需与分册文件中信息保持一致";
        public const string 线上信息 = "线上信息";
        public const string 机构名称 = "机构名称";
        /// <summary>
        /// 模板列表文件名, 接在程序目录之后, 故以分隔符开头
        /// </summary>
        public const string TemplateXmlFileName = "/TemplateInfo.xml";
        /// <summary>
        /// 首次运行时写入的空模板列表, 带模板基本信息与模板设置所读的招标方式(TenderWay)、项目类型(ProjectType)选项
        /// </summary>
        public const string TemplateInfoXmlBody = "<?xml version=\"1.0\" encoding=\"utf-8\"?><TemplateInfos><Templates /><Selects>"
            + "<select Id=\"1\" LinkId=\"\" name=\"招标方式\" Type=\"TenderWay\"><Option Value=\"公开招标\" Idx=\"1\" /><Option Value=\"邀请招标\" Idx=\"2\" /></select>"
            + "<select Id=\"2\" LinkId=\"\" name=\"项目类型\" Type=\"ProjectType\"><Option Value=\"施工\" Idx=\"1\" /><Option Value=\"监理\" Idx=\"2\" /></select>"
            + "</Selects></TemplateInfos>";
    }
}
