namespace FileVerification.Common
{
    /// <summary>
    /// 固定的表名、类型码与格式串（区域版本按名称引用）
    /// </summary>
    public static class MagicWord
    {
        /// <summary>
        /// 投标人表格名称
        /// </summary>
        public static class Bid
        {
            public const string BidderSentProjectManager = "BidderSentProjectManager";
            public const string BidderProjectManagerModel = "BidderProjectManagerModel";
            public const string BidderTechnicalPrincipal = "BidderTechnicalPrincipal";
            public const string BidderKeyPersonnelList = "BidderKeyPersonnelList";
        }

        /// <summary>
        /// 字段类型码（与小写的 Type 比较）与日期格式
        /// </summary>
        public static class Code
        {
            /// <summary>
            /// Codes are all lower case, so a Type value must be lowered before comparing.
            /// </summary>
            public const string Date = "date";
            public const string DateTime = "datetime";
            public const string YearMonth = "yearmonth";
            /// <summary>
            /// MM is the month and mm is minutes; HH is the 24-hour clock.
            /// </summary>
            public const string DayFormat = "yyyy-MM-dd";
            public const string TimeFormat = "yyyy-MM-dd HH:mm";
            public const string YearMonthFormat = "yyyy-MM";
            /// <summary>
            /// These two values are Chinese texts, unlike the English codes above.
            /// </summary>
            public const string MeiYouWeiZhi = "没有位置";
            public const string FuzeZhuanYe = "负责专业";
        }

        /// <summary>
        /// 申请人表格的列
        /// </summary>
        public static class Shen
        {
            public const string ShenQingrenXiangmu = "申请人项目";
        }
    }

    /// <summary>
    /// 模板类型标识
    /// </summary>
    public static class StringConst
    {
        public const string TEMPLATE_ZB = "TEMPLATE_ZB";
    }
}
