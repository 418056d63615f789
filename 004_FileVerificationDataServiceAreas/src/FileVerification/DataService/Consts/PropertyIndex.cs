namespace FileVerification.DataService
{
    /// <summary>
    /// Sheet and field keys that Valnovo/CheckAndVerifyFileService_Valnovo.cs reads by field name.
    /// No other file names their texts, so each field name is the key's own name.
    /// </summary>
    public enum PropertyIndex
    {
        BIFangWu,
        JiaGeSheet,
        YiGeSheet,
        BingGeSheet,
        DingGeSheet,
        WuGeSheet
    }

    public static class PropertyIndexExtensions
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        public static string GetFieldName(this PropertyIndex index) => index.ToString();
    }
}
