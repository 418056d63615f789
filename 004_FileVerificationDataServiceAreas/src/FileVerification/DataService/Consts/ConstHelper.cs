namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by FileVerification/DataService/TemplateService.cs, TalnoVia/CheckAndVerifyFileService_TalnoVia.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ConstHelper
    {
        public const string pdfWordFolder = "pdfWordFolder";
        public const string resultPDF = "resultPDF";
        public const string attachmentFileName = "attachmentFileName";
        public const string notEmpty = "notEmpty";
        public const string checkNotPass = "checkNotPass";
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
        public const string TemplateXmlFileName = "TemplateXmlFileName";
        public const string TemplateInfoXmlBody = "TemplateInfoXmlBody";
    }
}
