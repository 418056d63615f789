namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Valnovo/DataGenerateService_Valnovo.GenerateProjectNode.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ErrorTables
    {
        public const string 表4_批量价格 = "表4_批量价格";
        public const string 标段名称 = "标段名称";
        public const string 表5_人工花费 = "表5_人工花费";
        public const string 表5_甲供材料 = "表5_甲供材料";
        public const string 表6_工程排水费 = "表6_工程排水费";
        public const string 表6_工程排涝费 = "表6_工程排涝费";
    }
}
