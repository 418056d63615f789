using FileVerification.DataService;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormalZgys
{
    /// <summary>
    /// Word fields, bookmarks, tables and ids the region's word editing reads. The qualification text
    /// is one job under two names: WordEditVmBuss fills PrjInfoFieldZzContent from TableField_Zzneirongbc
    /// (and the multi-package pair likewise) where MainVmBuss fills ProjectInfoWordName.资格条件 from
    /// ProjectTableCode.资质审查表, so those pairs share their value. The others hold their own name.
    /// </summary>
    public static class EbidConstants
    {
        public const string PrjInfoFieldZzContent = ProjectInfoWordName.资格条件;
        public const string PrjInfoFieldZzContentMultiPackage = ProjectInfoWordName.联合体项目名称;
        public const string TableField_Zzneirongbc = ProjectTableCode.资质审查表;
        public const string TableField_ZzneirongbcMultiPackage = ProjectTableCode.联合体项目;
        public const string TableName_Zzneirong = "TableName_Zzneirong";
        public const string TableName_PerTabbpfxlb = "TableName_PerTabbpfxlb";
        public const string TableField_BidderTeachPfbz_PingShenYinSu = "TableField_BidderTeachPfbz_PingShenYinSu";
        public const string PrjInfo_TTbglfbsxhyxb = "PrjInfo_TTbglfbsxhyxb";
        public const string InfoId_SHFXXDJDMS_JingYingben_WTWHphcxKj = "InfoId_SHFXXDJDMS_JingYingben_WTWHphcxKj";
        public const string TabID_TwulrqdJing = "TabID_TwulrqdJing";
        public const string RalvaDexAttach = "RalvaDexAttach";
        public const string WordBookMark_File_format_03 = "WordBookMark_File_format_03";
        public const string WordBookMark_zhengzhipiaoqian_format_ggeng = "WordBookMark_zhengzhipiaoqian_format_ggeng";
        public const string WordBookMark_Qiche = "WordBookMark_Qiche";
        public const string WordBookMark_Bidder_ValnoVoDetailPanfenType = "WordBookMark_Bidder_ValnoVoDetailPanfenType";
        public const string WordBookMark_PerPackage_gongchengCount = "WordBookMark_PerPackage_gongchengCount";
        public const string WordBookMark_Tbglfbsxhyxb = "WordBookMark_Tbglfbsxhyxb";
    }

    /// <summary>
    /// Word field names of project items that MainVmBuss_RalvaDexNormalZgys refills from tables.
    /// </summary>
    public static class ProjectInfoWordName
    {
        public const string 资格条件 = "资格条件";
        public const string 联合体项目名称 = "联合体项目名称";
    }

    /// <summary>
    /// TabName values of the 接口配置/ExecutionInfo entries MainVmBuss_RalvaDexNormalZgys loads the
    /// evaluation lists from; each holds its own name.
    /// </summary>
    public static class ProjectTableTabName
    {
        public const string Xmpslb = "Xmpslb";
        public const string HasReportTechnical = "HasReportTechnical";
    }

    /// <summary>
    /// Validate type of a tip field, skipped when defaults are registered for sync.
    /// </summary>
    public static class StrType
    {
        public const string TipType = "TipType";
    }

    /// <summary>
    /// Folders an uploaded award notice or bid guarantee is saved under; each holds its own name.
    /// </summary>
    public static class FileSaveFoldName
    {
        public const string 中标通知书 = "中标通知书";
        public const string 投标担保书 = "投标担保书";
    }
}
