namespace FileVerification.WPF.ViewModel.Areas.Pelterix
{
    /// <summary>
    /// Texts, formats and type names of the Pelterix documents under their obfuscated member names (WordEditVmBuss_Pelterix); nothing holds the original texts, so each holds its own name.
    /// </summary>
    public static class XMView
    {
        public const string ZalnoRio00060863cd00408eb759e3a45194930c = "ZalnoRio00060863cd00408eb759e3a45194930c";
        public const string ZalnoRio25aa5e99b1584028af2483388a9d5823 = "ZalnoRio25aa5e99b1584028af2483388a9d5823";
        public const string ZalnoRio26f5c1768d5946e4ba773a6d86c55214 = "ZalnoRio26f5c1768d5946e4ba773a6d86c55214";
        public const string ZalnoRio2e852acdd3324c749e38167095f060b6 = "ZalnoRio2e852acdd3324c749e38167095f060b6";
        public const string ZalnoRio361c0a616ebd4241b1b72986a8cdd6c1 = "ZalnoRio361c0a616ebd4241b1b72986a8cdd6c1";
        public const string ZalnoRio3c47dd2975f34e0c93a24f3d13615ca4 = "ZalnoRio3c47dd2975f34e0c93a24f3d13615ca4";
        public const string ZalnoRio4e0019499c6c4ac08d27d1261a800bbe = "ZalnoRio4e0019499c6c4ac08d27d1261a800bbe";
        public const string ZalnoRio5c618163ebcd4dafb74126b929b999c7 = "ZalnoRio5c618163ebcd4dafb74126b929b999c7";
        public const string ZalnoRio5fbedb26b35c43929aed4d58eda16453 = "ZalnoRio5fbedb26b35c43929aed4d58eda16453";
        public const string ZalnoRio6c489af3295e44f4ab70e5f77f6b1a70 = "ZalnoRio6c489af3295e44f4ab70e5f77f6b1a70";
        public const string ZalnoRio722da45a8a464c4693648a98a4b08fad = "ZalnoRio722da45a8a464c4693648a98a4b08fad";
        public const string ZalnoRio759a899aa02b4a5c8613245719d0de99 = "ZalnoRio759a899aa02b4a5c8613245719d0de99";
        public const string ZalnoRio8153edb46d4949328bbdfb17783eba70 = "ZalnoRio8153edb46d4949328bbdfb17783eba70";
        public const string ZalnoRio864c4cfa3a6a4dd0b473be1fe806a90d = "ZalnoRio864c4cfa3a6a4dd0b473be1fe806a90d";
        public const string ZalnoRio99c34cf1d6914ee384c60f906a4813c4 = "ZalnoRio99c34cf1d6914ee384c60f906a4813c4";
        public const string ZalnoRioa20958a367d34d08890d21dfab49b007 = "ZalnoRioa20958a367d34d08890d21dfab49b007";
        public const string ZalnoRioc61d6dfda9964cf48522634553e93adc = "ZalnoRioc61d6dfda9964cf48522634553e93adc";
        public const string ZalnoRiod994aea8f57f4084bd5f63a63e8d696a = "ZalnoRiod994aea8f57f4084bd5f63a63e8d696a";
        public const string ZalnoRiodab87e8eed1c457f949f963f5f10ea19 = "ZalnoRiodab87e8eed1c457f949f963f5f10ea19";
        public const string ZalnoRiode8fbd5bd8124c73beb2c2f24b3821d1 = "ZalnoRiode8fbd5bd8124c73beb2c2f24b3821d1";
        public const string ZalnoRioe22fa155317e4ac4958c1259aa4ed463 = "ZalnoRioe22fa155317e4ac4958c1259aa4ed463";
        public const string ZalnoRioec0b4cf623ba4acea64fed2f69a4ca10 = "ZalnoRioec0b4cf623ba4acea64fed2f69a4ca10";
        public const string ZalnoRiofb80eb64f37c4e808b972aaf65cadf31 = "ZalnoRiofb80eb64f37c4e808b972aaf65cadf31";
        public const string ZalnoRiofc23ef5fac7b480294cdd0df04afa622 = "ZalnoRiofc23ef5fac7b480294cdd0df04afa622";
        public const string 商务响应其他偏离处默认注释 = "商务响应其他偏离处默认注释";
        public const string 最高投标限价折扣默认值 = "最高投标限价折扣默认值";
        public const string 空值提示结尾 = "空值提示结尾";
    }

    /// <summary>
    /// Expected e-mail setting of the Pelterix response tables (WordEditVmBuss_Pelterix); it holds its own name.
    /// </summary>
    public static class XMNumber
    {
        public const string ZalnoRiojt43875bd9c15a24b6ea73c0a624cd7d2c = "ZalnoRiojt43875bd9c15a24b6ea73c0a624cd7d2c";
    }

    /// <summary>
    /// Table ids of the Pelterix project data (WordEditVmBuss_Pelterix); each holds its own name.
    /// </summary>
    public static class TaskFileName
    {
        public const string 项目基本信息_商务响应 = "项目基本信息_商务响应";
        public const string 项目基本信息_商务响应_不偏离部分 = "项目基本信息_商务响应_不偏离部分";
        public const string 项目基本信息_商务响应_偏离被清标否决的部分 = "项目基本信息_商务响应_偏离被清标否决的部分";
        public const string 项目基本信息_商务响应_偏离部分 = "项目基本信息_商务响应_偏离部分";
        public const string 项目基本信息_商务响应_其他偏离部分 = "项目基本信息_商务响应_其他偏离部分";
        public const string 项目基本信息_商务响应_被否决的不偏离部分 = "项目基本信息_商务响应_被否决的不偏离部分";
        public const string 项目基本信息_商务响应_被否决的偏离部分 = "项目基本信息_商务响应_被否决的偏离部分";
        public const string 项目基本信息_投标书附录_中标人两种时分别结算情况 = "项目基本信息_投标书附录_中标人两种时分别结算情况";
        public static class 项目基本信息_投标书附录
        {
            public const string A_工程名称_项目管理_投标响应1 = "A_工程名称_项目管理_投标响应1";
            public const string A_工程名称_项目管理_投标响应2 = "A_工程名称_项目管理_投标响应2";
        }
    }

    /// <summary>
    /// Word field names of the Pelterix business-response notes; each holds its own name.
    /// </summary>
    public static class ZzlRtNames
    {
        public const string 投标文件_商务响应_商务响应_偏离处注释标准内容_textfield = "投标文件_商务响应_商务响应_偏离处注释标准内容_textfield";
        public const string 投标文件_商务响应_商务响应_偏离被清标否决的注释标准内容_textfield = "投标文件_商务响应_商务响应_偏离被清标否决的注释标准内容_textfield";
        public const string 投标文件_商务响应_商务响应_其他偏离处注释标准内容_textfield = "投标文件_商务响应_商务响应_其他偏离处注释标准内容_textfield";
        public const string 投标文件_商务响应_商务响应_商务响应注释标准内容_textfield = "投标文件_商务响应_商务响应_商务响应注释标准内容_textfield";
        public const string 投标文件_商务响应_商务响应_未偏离处注释标准内容_textfield = "投标文件_商务响应_商务响应_未偏离处注释标准内容_textfield";
        public const string 投标文件_商务响应_商务响应_被否决的偏离处注释标准内容_textfield = "投标文件_商务响应_商务响应_被否决的偏离处注释标准内容_textfield";
        public const string 投标文件_商务响应_商务响应_被否决的未偏离处注释标准内容_textfield = "投标文件_商务响应_商务响应_被否决的未偏离处注释标准内容_textfield";
        public const string 标段是否使用最高投标限价折扣_textfield = "标段是否使用最高投标限价折扣_textfield";
    }

    /// <summary>
    /// Project data ids of the Pelterix fields (WordEditVmBuss_Pelterix); each holds its own name.
    /// </summary>
    public static class Projectdata
    {
        public const string 中标人 = "中标人";
        public const string 中标价 = "中标价";
        public const string 合同价格_投标函承诺 = "合同价格_投标函承诺";
        public const string 投标下浮百分比 = "投标下浮百分比";
        public const string 投标邮箱2 = "投标邮箱2";
        public const string 投标邮箱8 = "投标邮箱8";
        public const string 最高投标限价 = "最高投标限价";
        public const string 标段 = "标段";
        public const string 标段名称_项目管理 = "标段名称_项目管理";
    }

    /// <summary>
    /// Column titles of the Pelterix award-notice table (WordEditVmBuss_Pelterix); each holds its own name.
    /// </summary>
    public static class TitleInfo
    {
        public const string AA_标段 = "AA_标段";
        public const string AB_标段名称 = "AB_标段名称";
        public const string AE_中标人 = "AE_中标人";
        public const string AF_中标金额 = "AF_中标金额";
        public const string AG_合同价格_投标函承诺 = "AG_合同价格_投标函承诺";
    }

    /// <summary>
    /// Word field names of the Pelterix evaluation-table boxes; each holds its own name.
    /// </summary>
    public static class jpmapNames
    {
        public const string 清标响应内容测评表测评有区别用表_textfield = "清标响应内容测评表测评有区别用表_textfield";
        public const string 项目管理投标响应内容测评表_textfield = "项目管理投标响应内容测评表_textfield";
    }

    /// <summary>
    /// Template versions the Pelterix upgrades compare with (MainVmBuss_Pelterix).
    /// </summary>
    public static class VersionText
    {
        public const string Version10 = "1.0";
        public const string Version105 = "1.05";
        public const string Version106 = "1.06";
        public const string Version107 = "1.07";
        public const string Version12 = "1.2";
    }

    /// <summary>
    /// Folders under the program folder (template configurations, check and package output) and the messages the Pelterix review tables send their views.
    /// </summary>
    public static class GlobalConstant
    {
        public const string CheckAndVerifyPath = "CheckAndVerify\\";
        public const string EVALUATE_TYPESWB_CHANGE = "EVALUATE_TYPESWB_CHANGE";
        public const string EVALUATE_TYPE_CHANGE = "EVALUATE_TYPE_CHANGE";
        public const string TempConfigFilePath = "Temp\\";
    }

    /// <summary>
    /// Value of the project-area field that marks the YX projects (QualificationsEngineersViewModel_Pelterix); it holds its own name.
    /// </summary>
    public static class LocalConst
    {
        public const string YX_KEY = "YX_KEY";
    }

    /// <summary>
    /// Word field holding the project area (QualificationsEngineersViewModel_Pelterix); it holds its own name.
    /// </summary>
    public static class WordReplaceFieldNames
    {
        public const string ProjectWordArea = "ProjectWordArea";
    }

    /// <summary>
    /// Messages that refresh the Pelterix word buttons; each holds its own name.
    /// </summary>
    public static class CommonEvent
    {
        public const string SHOW_SWB_WORD_BTN_UPDATE = "SHOW_SWB_WORD_BTN_UPDATE";
        public const string SHOW_WORD_BTN_UPDATE = "SHOW_WORD_BTN_UPDATE";
    }

    /// <summary>
    /// Time stamp used as a file name for imported attachments (AttachmentFileUploadViewModel_Pelterix).
    /// </summary>
    public static class StaticData
    {
        public static string DateTimeStamp(int addSeconds)
        {
            return System.DateTime.Now.AddSeconds(addSeconds).ToString("yyyyMMddHHmmssfff");
        }
    }
}
