namespace FileVerification.Common
{
    /// <summary>
    /// File name, check-result and message texts that the Fjjl region's check service
    /// (004 Fjjl/CheckAndVerifyFileService_Fjjl.cs) reads. UnQualified is the failing result that
    /// CheckAndGenerateUtil.GetErrorData uses by default.
    /// </summary>
    public static class Constant
    {
        /// <summary>招标文件（tenders/项目ID/ 下）</summary>
        public const string BidFileName = "招标文件.xml";
        public const string UnQualified = "不通过";
        public const string NotQualified = "不合格";
        public const string ExportSuccess = "通过";
        public const string TenderOpeningTimeError = "开标时间不能早于公告发布时间";
        public const string TenderOpeningTimeError1 = "招标文件发售时间不能晚于开标时间";
        public const string TenderOpeningTimeError3 = "开标地点有误";
        public const string TenderOpeningTimeError4 = "地点有误";
        /// <summary>项目详细列表表格</summary>
        public const string ProjectDetailListID = "项目详细列表";
        /// <summary>单位名称列</summary>
        public const string CheckDwmc = "单位名称";
        /// <summary>“是否参加”列的参加值</summary>
        public const string FEISHI = "是";
    

        // Names the RalvaDexNormal check and the FjJl/Welvovio bid views read. Where a caller
        // shows the value (date format, empty-file warning, the "否" mark) it is that value;
        // otherwise the name is its own value.
        public const string ApplyAppName = "ApplyAppName";
        public const string BiddingAgreement = "BiddingAgreement";
        public const string BidResponseEndTime = "BidResponseEndTime";
        public const string ChargeCaLegalId = "ChargeCaLegalId";
        public const string ChargeCaName = "ChargeCaName";
        public const string ChargeOfficeCaOrganCode = "ChargeOfficeCaOrganCode";
        public const string CheckTableId = "CheckTableId";
        public const string DigitalBidingDocuments = "DigitalBidingDocuments";
        public const string ExamplePurchaseNumber = "ExamplePurchaseNumber";
        public const string ExpertEndTime = "ExpertEndTime";
        public const string IsNo = "否";
        public const string OpeningTenderEndTime = "OpeningTenderEndTime";
        public const string PackageName = "PackageName";
        public const string PdfEdition = "PdfEdition";
        public const string PricedBillOfQuantities = "PricedBillOfQuantities";
        public const string PurchaseCheckNumber = "PurchaseCheckNumber";
        public const string PurchaseEndTime = "PurchaseEndTime";
        public const string PurchaseNumber = "PurchaseNumber";
        public const string RightPurchaseNumber = "RightPurchaseNumber";
        public const string Spec_是否进入附件5原材料 = "Spec_是否进入附件5原材料";
        public const string TenderFileReceivingEnd = "TenderFileReceivingEnd";
        public const string Word_fIELD_nAME_cONTRACT_lHTCYJYXX_2 = "Word_fIELD_nAME_cONTRACT_lHTCYJYXX_2";
        public const string Word_Field_Name_Contract_履行地址1 = "Word_Field_Name_Contract_履行地址1";
        public const string Word_Field_Name_Contract_签投人1 = "Word_Field_Name_Contract_签投人1";
        public const string Word_Field_Name_Contract_签投法人1 = "Word_Field_Name_Contract_签投法人1";
        public const string Word_Field_Name_Contract_联合体成员_1 = "Word_Field_Name_Contract_联合体成员_1";
        public const string Word_Field_Name_Contract_联合体成员名称_ = "Word_Field_Name_Contract_联合体成员名称_";
        public const string Word_Field_Name_Contract_联合体成员简要_1 = "Word_Field_Name_Contract_联合体成员简要_1";
        public const string Word_Field_Name_Spec_单价 = "Word_Field_Name_Spec_单价";
        public const string Word_Field_Name_Spec_型号 = "Word_Field_Name_Spec_型号";
        public const string Word_Field_Name_Spec_数量 = "Word_Field_Name_Spec_数量";
        public const string Word_Field_Name_Spec_生产厂家 = "Word_Field_Name_Spec_生产厂家";
        public const string Word_Field_Name_Spec_船厂 = "Word_Field_Name_Spec_船厂";
        public const string 文件为空提示语 = "文件为空，请重新选择";
        public const string 日期format = "yyyy-MM-dd";

        // Quotation-mode field of the RalvaDexNormal tender and the two modes its quotation tabs
        // switch to (CustTableViewModel_RalvaDexNormal); each holds its own name.
        public const string ProjectNumber_RalvaDexNormal_BJFS = "ProjectNumber_RalvaDexNormal_BJFS";
        public const string ProjectNumber_RalvaDexNormal_BJFS_Value_PJZ = "ProjectNumber_RalvaDexNormal_BJFS_Value_PJZ";
        public const string ProjectNumber_RalvaDexNormal_BJFS_Value_DFZ = "ProjectNumber_RalvaDexNormal_BJFS_Value_DFZ";
    }
}
