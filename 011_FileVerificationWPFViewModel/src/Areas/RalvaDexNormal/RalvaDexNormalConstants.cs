namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal
{
    /// <summary>
    /// Check results of CheckAndVerifyFileBuss_RalvaDexNormal. The rule list it tests for failures comes
    /// from the region's check service (004 CheckAndVerifyFileService_RalvaDexNormal), which marks a
    /// failed entry "不合格", so CheckResult_No is that word.
    /// </summary>
    public static class Const
    {
        public const string CheckResult_No = "不合格";
        public const string CheckResult_Yes = "合格";
    }

    /// <summary>
    /// Field ids, table names and bookmarks the region's word editing reads. _未设置_ is the value an
    /// unset choice holds (TableClick compares it with the same literal); the others hold their own name.
    /// </summary>
    public static class FieldCodes
    {
        public const string _未设置_ = "_未设置_";
        public const string 分析评审_6056 = "分析评审_6056";
        public const string 分析评审_6072 = "分析评审_6072";
        public const string 分析评审_6076 = "分析评审_6076";
        public const string 分析评审_9001 = "分析评审_9001";
        public const string 分析评审_9100 = "分析评审_9100";
        public const string 分析评审_TABLE_7090 = "分析评审_TABLE_7090";
        public const string 分析评审_TABLE_7100 = "分析评审_TABLE_7100";
        public const string 分析评审_TABLE_9001 = "分析评审_TABLE_9001";
        public const string 分析评审_分析评审 = "分析评审_分析评审";
        public const string 分析评审_评标委员会成员签字表 = "分析评审_评标委员会成员签字表";
        public const string 常见投标无效情形_3001 = "常见投标无效情形_3001";
        public const string 开标一览表_开标一览表 = "开标一览表_开标一览表";
        public const string 开标一览表_父表 = "开标一览表_父表";
        public const string 开标一览表_表名 = "开标一览表_表名";
        public const string 投标报价 = "投标报价";
        public const string 投标报价_设置 = "投标报价_设置";
        public const string 投标无效情形_SHOW_3001 = "投标无效情形_SHOW_3001";
        public const string 投标有效期 = "投标有效期";
        public const string 投标有效期_设置 = "投标有效期_设置";
        public const string 检查比较大写金额 = "检查比较大写金额";
        public const string 检查比较大写金额_设置 = "检查比较大写金额_设置";
        public const string 评标委员会成员意见表 = "评标委员会成员意见表";
    }

    /// <summary>
    /// Warnings shown when a bookmark's governing choice is unset or its amount is empty.
    /// </summary>
    public static class TipMessages
    {
        public const string 检查比较大写金额_未设置 = "检查比较大写金额未设置";
        public const string 检查比较大写金额_未填写 = "检查比较大写金额未填写";
        public const string 投标报价_未设置 = "投标报价未设置";
        public const string 投标有效期_未设置 = "投标有效期未设置";
    }

    /// <summary>
    /// Column keys of the price-scoring subtotal table; each holds its own name.
    /// </summary>
    public static class ProductField
    {
        public const string sortIndex = "sortIndex";
        public const string content = "content";
        public const string price = "price";
        public const string deviationValue = "deviationValue";
        public const string score = "score";
        public const string weight = "weight";
    }

    /// <summary>
    /// Validate type of a plain text key, left out when defaults are registered for sync.
    /// </summary>
    public static class KeyConfig
    {
        public const string TextKey = "TextKey";
    }

    /// <summary>
    /// Suffix of the word field that holds an item's rate as a number, and the messages the primary
    /// evaluation table publishes when its rows change; each holds its own name.
    /// </summary>
    public static class AppConst
    {
        public const string LiveNumberKey = "LiveNumberKey";

        public static class AppEventKeys
        {
            public const string ViewIsDirtyChange = "ViewIsDirtyChange";
            public const string SwbViewIsDirtyChange = "SwbViewIsDirtyChange";
        }
    }
}
