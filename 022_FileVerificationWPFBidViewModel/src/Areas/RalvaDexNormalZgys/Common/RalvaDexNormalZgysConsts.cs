namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys
{
    /// <summary>
    /// Column headers, validation values and formats the prequalification tables of this region compare with.
    /// True/False/TrueChinese and the yes/no selection type are the values the validation lists carry;
    /// the headers are the names of the bidder-list and project-list columns.
    /// </summary>
    public static class StrConsts
    {
        public const string True = "true";
        public const string False = "false";
        public const string TrueChinese = "是";
        public const string TypeInword_Sel = "是/否";
        public const string Type_Date = "date";
        public const string Type_DateTime = "datetime";
        public const string Type_Time = "time";
        public const string Format_Date = "yyyy-MM-dd";
        public const string Format_DateTime = "yyyy-MM-dd HH:mm:ss";
        public const string Format_Time = "HH:mm:ss";
        public const string TABLE_4_LISTNAME_TS = "投标设备一览表";
        public const string TABLE_4_LISTNAME_PRJ = "项目一览表";
        public const string TSBD_FieldName_ZHMC = "名称";
        public const string TSBD_FieldName_SL = "数量";
        public const string TSBD_FieldName_DW = "单位";
        public const string TSBD_FieldName_brand = "品牌";
        public const string TSBD_FieldName_Yetje = "金额";
        public const string TSBD_FieldName_JHFS = "交货方式";
        public const string TSBD_FieldName_SFKG = "是否库存";
        public const string TSBD_FieldName_SFZD = "是否自带";
        public const string TSBD_FieldName_SM = "说明";
        public const string TSBD_FieldName_BZ = "备注";
        public const string TSBD_FieldName_WCSJ = "完成时间";
    }

    /// <summary>Values of TableValidate.IsUpdateTableTitle.</summary>
    public static class ConstTrueOrFalse
    {
        public const string True = "true";
    }

    /// <summary>Names of the project parameters the consortium table drives.</summary>
    public static class PrjInfoTotal
    {
        public const string IsConsortiumBid = "是否联合体投标";
        public const string IsConsortium = "是否联合体";
        public const string NeedConsortiumProxy = "是否需要联合体授权委托书";
    }

    /// <summary>Name and code of the consortium table.</summary>
    public static class PrjTableTotal
    {
        public const string Consortium = "联合体信息";
        public const string TableCode_Consortium = "联合体项目";
    }

    /// <summary>Column names of the consortium table.</summary>
    public static class HebingpiCol
    {
        public const string IsLeader = "是否牵头人";
        public const string IsNeedFillMember = "是否需要填写成员信息";
        public const string IsNeedFillMemberPowerAttorney = "是否需要填写成员授权委托书";
    }

    /// <summary>The configuration file kept in the bidder file's base folder.</summary>
    public static class FileVerificationConfigInfo
    {
        public const string FileName = "FileVerificationConfig.xml";
    }

    /// <summary>Bookmark of the signature tables (the same bookmark the other regions' specialized views test).</summary>
    public static class BookMark
    {
        public const string ConstSignature = "3808";
    }

    /// <summary>Field types of ValidateInfo.Type that FieldClick opens an editor for.</summary>
    public static class CustomFieldType
    {
        public const string SINGLE_TEXTBOX = "SINGLE_TEXTBOX";
        public const string LINK_SELECT_COMBOBOX = "LINK_SELECT_COMBOBOX";
        public const string SELECT_COMBOBOX = "SELECT_COMBOBOX";
        public const string TEXTBOX_WITH_PRICEBOOK_REFERENCE = "TEXTBOX_WITH_PRICEBOOK_REFERENCE";
        public const string TEXTBOX_WITH_ATTACHMENT = "TEXTBOX_WITH_ATTACHMENT";
        public const string ATTACHMENT = "ATTACHMENT";
        public const string TEXTBOX_WITH_UNIT = "TEXTBOX_WITH_UNIT";
    }
}
