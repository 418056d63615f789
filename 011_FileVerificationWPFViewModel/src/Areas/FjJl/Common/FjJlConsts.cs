namespace FileVerification.WPF.ViewModel.Areas.FjJl
{
    /// <summary>
    /// Word field names of the FjJl documents (WordEditVmBuss_FjJl); each holds its own name.
    /// </summary>
    public static class WordFieldName
    {
        public const string BMLNameText = "BMLNameText";
        public const string CBJGCXS = "CBJGCXS";
        public const string CBSKHZFS = "CBSKHZFS";
        public const string CJR = "CJR";
        public const string DANWEUMGGHFZRTYPE = "DANWEUMGGHFZRTYPE";
        public const string DWBGBMLName = "DWBGBMLName";
        public const string JGJSRDFGCSJFZR = "JGJSRDFGCSJFZR";
        public const string JGJSRDZJL = "JGJSRDZJL";
        public const string NDYJQD = "NDYJQD";
        public const string PJBHG = "PJBHG";
        public const string SFCB = "SFCB";
        public const string TBQY = "TBQY";
        public const string TBWJLX1 = "TBWJLX1";
        public const string TTTCxs = "TTTCxs";
        public const string TTTzrXm = "TTTzrXm";
        public const string XSLJZ = "XSLJZ";
    }

    /// <summary>
    /// Field types of the FjJl source fields; the editor a click opens is chosen by the name.
    /// </summary>
    public enum SourceFieldValidateType
    {
        单文本编辑框,
        职务多类多项,
        职称多类多项,
        企业资质证书,
        建设工程施工合同投标阶段,
        企业全部员工数,
        企业管理人员数,
        资格证书数,
        业务资质1,
        经营范围,
        定额,
    }

    /// <summary>
    /// Yes/no as the FjJl field definitions write it (IsEnabled, IsCheckBox, IsRequired hold the name).
    /// </summary>
    public enum Whether
    {
        是,
        否
    }

    /// <summary>
    /// Values of the DANWEUMGGHFZRTYPE field; DWSF ticks the unit's own boxes.
    /// </summary>
    public enum DANWEUMGGHFZRTYPE
    {
        DWSF
    }

    /// <summary>
    /// Check result of a failed FjJl check row: the 不通过 the check services write (Constant.UnQualified).
    /// </summary>
    public static class ActionConst
    {
        public const string Error = FileVerification.Common.Constant.UnQualified;
    }

    /// <summary>
    /// Codes of the two FjJl tables whose content is summed into a field (MainVmBuss_FjJl).
    /// </summary>
    public static class ZbdlEditInfo
    {
        public const string TableCode1 = "TableCode1";
        public const string TableCode2 = "TableCode2";
    }
}
