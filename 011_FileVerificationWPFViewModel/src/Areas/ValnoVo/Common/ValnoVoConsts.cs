using System.ComponentModel;

namespace FileVerification.WPF.ViewModel.Areas.ValnoVo
{
    /// <summary>
    /// Attachment subfolders of the ValnoVo project (AttachmentFileUploadViewModel_ValnoVo).
    /// </summary>
    public enum AttachmentDirType
    {
        [Description("标段阶段")]
        SectionStage,
        [Description("资料")]
        Material
    }

    /// <summary>
    /// Files of the ValnoVo tender package (CheckAndVerifyFileBuss_ValnoVo); the description is the name in the package.
    /// </summary>
    public enum FileSource
    {
        [Description("商务文件.xml")]
        file_sw,
        [Description("技术文件.xml")]
        file_j,
        [Description("投标完整性和一致性声明函.pdf")]
        file_t
    }

    /// <summary>
    /// Project files of the ValnoVo tender package: the data configuration (template copy and the copy in use)
    /// and the technical tender file.
    /// </summary>
    public static class EnvFile
    {
        public const string dataConfigFileName = "DataConfig.xml";
        public const string dataConfigFileNameUse = "DataConfigUse.xml";
        public const string tenderFileName_j = "TenderFile_j.xml";
    }

    /// <summary>
    /// Separator of the suffix an inserted attachment adds to a table bookmark (WordEditVmBuss_ValnoVo), as the
    /// other regions cut it.
    /// </summary>
    public static class AppConstants
    {
        public const string TableMarkNameSeparate = "_";
    }

    /// <summary>
    /// Texts, names and versions of MainVmBuss_ValnoVo. Versions, flags and the file filter are the values the
    /// callers compare with or show; field, table and review names hold their own name.
    /// </summary>
    public static class VmBuss_Main_Res
    {
        public const string BussMsgBox_ConfigUpdate_Msg = "模板配置已更新至版本";
        public const string BussMsgBox_ConfigUpdate_Msg2 = "，是否升级当前文件？";
        public const string CompanyInfoXmlTag_UniqueIdentity = "UniqueIdentity";
        public const string ConfigVersion_3_7 = "3.7";
        public const string ConfigVersion_3_78 = "3.78";
        public const string ConfigVersion_3_8 = "3.8";
        public const string ConfigVersion_3_81 = "3.81";
        public const string ConfigVersion_3_82 = "3.82";
        public const string DefValue_ValnoVo3_2_1 = "ValnoVo3_2_1";
        public const string DefValue_ValnoVo3_2_2 = "ValnoVo3_2_2";
        public const string EnvDir = "TemplateConifg/SyncUpdate/FileConfig.xml";
        public const string EnvSpeProjTableDir = "TemplateConifg/SyncUpdate/ProjectTable.xml";
        public const string EnvZbfDir = "TemplateConifg/Zbf/FileConfig.xml";
        public const string File_CompanyInfoXmlFile = "config.xml";
        public const string PrjNumberInit_StandardInfoWdsb = "PrjNumberInit_StandardInfoWdsb";
        public const string PrjNumberInit_StandardInfoWdsb_SubValue = "是";
        public const string ProjectFile_ProjectFileDlgFilter = "项目文件|*.lrpp;*.lrpq;*.zip|所有文件|*.*";
        public const string ProjectFile_ProjectFileIsNull = "文件类型不正确。";
        public const string ProjectInfo_FindByProjectInfoNameTag = "Name";
        public const string ProjectTableTempDir_SyncUpdateDir = "SyncUpdate";
        public const string ProjectTableTempDir_ZbfDir = "Zbf";
        public const string TechEvaExp_3_81 = "TechEvaExp_3_81";
        public const string TechEvaExp_3_81_2 = "TechEvaExp_3_81_2";
        public const string TechEvaExp_3_83 = "TechEvaExp_3_83";
        public const string TechEvaExp_Level1_MaxAndMinScore = "TechEvaExp_Level1_MaxAndMinScore";
        public const string TechEvaExp_Level1_PsysMinScore = "TechEvaExp_Level1_PsysMinScore";
        public const string TechEvaExp_Level2_MaxAndMinScore = "TechEvaExp_Level2_MaxAndMinScore";
        public const string TechEvaExp_Level2_PsysMinScore = "TechEvaExp_Level2_PsysMinScore";
        public const string TechEvaExp_Level3_PSYS1 = "TechEvaExp_Level3_PSYS1";
        public const string TechEvaExp_Level3_PSYS1_New = "TechEvaExp_Level3_PSYS1_New";
        public const string TechEvaExp_Level3_PSYS2 = "TechEvaExp_Level3_PSYS2";
        public const string TechEvaExp_Level3_PSYS2_New = "TechEvaExp_Level3_PSYS2_New";
        public const string TechEvaExp_Title1 = "TechEvaExp_Title1";
        public const string TechEvaExp_Title2 = "TechEvaExp_Title2";
        public const string TechEvaExp_Title2_PfbzName_3_81 = "TechEvaExp_Title2_PfbzName_3_81";
        public const string TechEvaExp_Title2_PfbzName_Append_3_81 = "TechEvaExp_Title2_PfbzName_Append_3_81";
        public const string TechEvaExp_Title2_PfbzName_Append_3_82 = "TechEvaExp_Title2_PfbzName_Append_3_82";
        public const string TechEvaExp_Title3 = "TechEvaExp_Title3";
        public const string ValidateInfo_IsEnabled_Disabled = "false";
        public const string ValidateInfo_IsEnabled_Editing = "true";
        public const string ValidateInfo_TypeCheckBox = "checkbox";
        public const string WordFieldName_ZgrsDxTenderPrice = "WordFieldName_ZgrsDxTenderPrice";
        public const string WordFieldName_ZgrsDxTenderPriceExcTaxExcVat = "WordFieldName_ZgrsDxTenderPriceExcTaxExcVat";
    }
}
