namespace FileVerification.WPF.Bid.ViewModel.Common
{
    /// <summary>
    /// Texts the technical-bid chapter editor (JsbContentEditOldViewModel) reads by its full name
    /// (Common.StaticClass): the chapter-title prefix of each table.
    /// </summary>
    public static class StaticClass
    {
        /// <summary>Chapter-title prefix of each technical-bid table (keyed by table name).</summary>
        public static class Word
        {
            /// <summary>
            /// Member names are the table names, and each value is that table's title prefix.
            /// Changing a value changes only the chapter title. Renaming a member breaks every
            /// caller that refers to it by name.
            /// </summary>
            public const string sl_n_pinggujilu = "首页评估记录";
            public const string sl_n_bishen = "设计报审情况";
            public const string sl_n_jiaojichengnuo = "项目投标注册证书使用情况";
            public const string sl_n_baozhengjinjunafun = "保证金缴纳情况";
            public const string sl_n_qiyeshangwuzixin = "企业商务资信";
            public const string sl_n_yejilan = "企业近三年业绩情况";
            public const string sl_n_guanlichaxun = "业绩融合上传及查询记录";
            public const string sl_n_rengyjilan = "人员业绩融合上传及查询记录";
            public const string sl_n_jijiazilan = "计价情况";
            public const string sl_n_kanchajilu = "现场勘查记录";
            public const string sl_n_neirongzicha = "投标文件内容自查表";
            public const string sl_n_zhidao = "政府指导价、政府定价的建设项目评估";
            public const string sl_n_zujidijialanfa = "最低投标价自查情况";
            public const string sl_n_jijiazicha = "计价自查情况";
            public const string sl_n_biaozhun = "相关证书标准验证结果";
            public const string sl_n_renyuanzicha = "人员自查";
            public const string sl_n_toubaobiao = "投标报价";
            public const string sl_n_jianli = "人员简历";
            public const string sl_n_yeji = "工程项目业绩";
            public const string sl_n_qitayeji = "其他业绩";
            public const string sl_n_zizhizilan = "资质情况";
            public const string sl_n_shenbaozigezhizilan = "项目经理自查";
            public const string sl_n_jiancesheibei = "拟投入的主要施工、检测设备情况";
        }
    }
}
