namespace FileVerification.WPF.ViewModel.Areas.KcSj
{
    /// <summary>
    /// Word fields of the KcSj technical review that take the parent item's lowest and highest score
    /// (DetailEvaluateViewModel_KcSj); each holds its own name.
    /// </summary>
    public static class SelectVariable
    {
        public const string Enum_Index_4_4_1_1 = "Enum_Index_4_4_1_1";
        public const string Enum_Index_4_4_1_2 = "Enum_Index_4_4_1_2";
        public const string Enum_Index_4_4_2_1 = "Enum_Index_4_4_2_1";
        public const string Enum_Index_4_4_2_2 = "Enum_Index_4_4_2_2";
    }

    /// <summary>
    /// Messages the KcSj primary review table sends its view; each holds its own name.
    /// </summary>
    public static class ApplicationConfig
    {
        public const string PrimaryEvaluateTableView_KcSjMsg = "PrimaryEvaluateTableView_KcSjMsg";
        public const string SwbPrimaryEvaluateTableView_KcSjMsg = "SwbPrimaryEvaluateTableView_KcSjMsg";
    }
}

namespace Ebid.Common.Entities
{
    /// <summary>
    /// Field and table names of the KcSj evaluation content (WordEditVmBuss_KcSj names them under this
    /// namespace and nothing else holds it); each holds its own name.
    /// </summary>
    public static class ProjectConstants
    {
        public const string ProjectInfoDbfsyOne = "ProjectInfoDbfsyOne";
        public const string ProjectInfoDbfsyTwo = "ProjectInfoDbfsyTwo";
        public const string ProjectInfoDispersionDing = "ProjectInfoDispersionDing";
        public const string RevokeWordBidderAnalysisNumber = "RevokeWordBidderAnalysisNumber";
        public const string RevokeWordZB1 = "RevokeWordZB1";
        public const string RevokeWordZB2 = "RevokeWordZB2";
        public const string RevokeWordZB3 = "RevokeWordZB3";
        public const string RevokeWordZB4 = "RevokeWordZB4";
        public const string RevokeWordZB5 = "RevokeWordZB5";
        public const string RevokeWordZBRadio1 = "RevokeWordZBRadio1";
        public const string RevokeWordZBRadio2 = "RevokeWordZBRadio2";
    }
}
