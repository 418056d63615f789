namespace FileVerification.Model
{
    /// <summary>
    /// Attribute names of a field (ProjectInfo) element in the template configuration. They are the
    /// names ValidateInfo reads from the same element: the property name with a lower-case first
    /// letter, GroupName as it is, and the template value under defaultValue.
    /// </summary>
    public static class OpXmlFieldConts
    {
        /// <summary>
        /// These are XML attribute names, which are case-sensitive, so only the exact strings here
        /// are read. Most begin in lower case.
        /// </summary>
        public const string CheckBillRelationName = "checkBillRelationName";
        public const string ComboxLinkValue = "comboxLinkValue";
        /// <summary>
        /// GroupName keeps its capital G, unlike the other attributes.
        /// </summary>
        public const string GroupName = "GroupName";
        public const string Id = "id";
        public const string Idx = "idx";
        public const string IsCaiLiaoZanGuJiaTotal = "isCaiLiaoZanGuJiaTotal";
        public const string IsCanEditAfterSync = "isCanEditAfterSync";
        public const string IsCheckBillOfBeforeImporting = "isCheckBillOfBeforeImporting";
        public const string IsCuoShiTotal = "isCuoShiTotal";
        public const string IsCurrentTime = "isCurrentTime";
        public const string IsDeletedField = "isDeletedField";
        public const string IsDeletedWithEmpty = "isDeletedWithEmpty";
        /// <summary>
        /// The attribute read is "isEnabled"; the constant's name differs from its value.
        /// </summary>
        public const string IsEnbale = "isEnabled";
        public const string IsFangHuWenMingCuoShiFei = "isFangHuWenMingCuoShiFei";
        public const string IsFenBuFenXiangTotal = "isFenBuFenXiangTotal";
        public const string IsGongChengSbTotal = "isGongChengSbTotal";
        public const string IsGuiFeiTotal = "isGuiFeiTotal";
        public const string IsHide = "isHide";
        public const string IsHtField = "isHtField";
        public const string IsJianAnFei = "isJianAnFei";
        public const string IsProjectName = "isProjectName";
        public const string IsQiTaTotal = "isQiTaTotal";
        public const string IsSheHuiBaoXianFei = "isSheHuiBaoXianFei";
        public const string IsTouBiaoZongBaoJia = "isTouBiaoZongBaoJia";
        public const string IsTouBiaoZongBaoJiaDaXie = "isTouBiaoZongBaoJiaDaXie";
        public const string IsZanGuJiaAndZanLieJinTotal = "isZanGuJiaAndZanLieJinTotal";
        public const string IsZanGuJinE = "isZanGuJinE";
        public const string IsZanLieJinE = "isZanLieJinE";
        public const string IsZengZhiShuiTotal = "isZengZhiShuiTotal";
        public const string IsZhanBiJianAnFei = "isZhanBiJianAnFei";
        public const string IsZhuangYeGongChengZanGuJiaTotal = "isZhuangYeGongChengZanGuJiaTotal";
        public const string IsZhuangYeGongChengZanGuJiaTotalWanYuan = "isZhuangYeGongChengZanGuJiaTotalWanYuan";
        public const string LinkID = "linkID";
        public const string Name = "name";
        public const string Remark = "remark";
        public const string RichTextFieldLinkValue = "richTextFieldLinkValue";
        public const string SelectDocumentUrl = "selectDocumentUrl";
        public const string SyncFieldName = "syncFieldName";
        public const string TemplateTableId = "templateTableId";
        public const string ToolTip = "toolTip";
        public const string Type = "type";
        /// <summary>
        /// The template value lives under "defaultValue", not "value", and ValidateInfo reads the
        /// same attribute.
        /// </summary>
        public const string Value = "defaultValue";
        public const string ValueLinkId = "valueLinkId";
        public const string WordFieldName = "wordFieldName";
        /// <summary>
        /// The values are spelled "Attribute", which is not how the constant names are spelled.
        /// Only the values are matched against the XML.
        /// </summary>
        public const string ZbdlAttriubleType = "zbdlAttributeType";
        public const string ZbrAttriubleType = "zbrAttributeType";
    }
}
