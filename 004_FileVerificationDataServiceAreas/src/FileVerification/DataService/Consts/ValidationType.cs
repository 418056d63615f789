namespace FileVerification.DataService
{
    /// <summary>
    /// Check-item type names (ValidateInfo.Type) read by Pelterix/DataGenerateService_Pelterix.cs.
    /// Date variants contain the date type name, which that file tests with Contains.
    /// </summary>
    public static class ValidationType
    {
        public const string TEXT_DATATYPE = "文本";
        public const string TEXT_DATATYPE_LONG = "字符串时间";
        public const string DATETIME_DATATYPE = "日期";
        public const string DATETIME_DATATYPE_LONG = "日期时间";
        public const string IMAGE_TYPE = "图片";
    }
}
