namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by IxreRa/DataGenerateService_IxreRa.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ProjectVariableDef
    {
        public const string 投标文件发布日期标签 = "投标文件发布日期标签";
        public const string XG_技术标最终提交版本标签 = "XG_技术标最终提交版本标签";
        public const string XG_商务标最终提交版本标签 = "XG_商务标最终提交版本标签";
        public const string 厂家保函天数标签 = "厂家保函天数标签";
        public const string 技术标最终图样提交版本标签 = "技术标最终图样提交版本标签";
        public const string 投标内容标签 = "投标内容标签";
        public const string TB_IT标书名称标签 = "TB_IT标书名称标签";
        public const string 招标方标签 = "招标方标签";
        public const string EPC总承包方标签 = "EPC总承包方标签";
        public const string 电厂地址标签 = "电厂地址标签";
    }
}
