// Constants the region grids (Areas/*) read and no part held; written from their callers.
// Where no file fixes a value, the value is the member's own name. The grids' row actions are
// the view-model methods they invoke (AddRow, DeleteRow, AddChildRow, ExcuteHandle).
namespace FileVerification.WPF.Areas
{
    /// <summary>
    /// Every value here equals its member's name unless it is one of the four row actions, so
    /// renaming a member leaves lookups intact but editing a value breaks them.
    /// </summary>
    public static class StaticConstNames
    {
        public const string BuildingCKey = "BuildingCKey";
        public const string CPlanSubjectMc = "CPlanSubjectMc";
        public const string ScopePicture = "ScopePicture";
        /// <summary>
        /// Same value as TechReviewArticlesTab.Check, so either constant matches the same key.
        /// </summary>
        public const string Check = "Check";
        public const string CheckedMark = "CheckedMark";
        public const string Content = "Content";
        /// <summary>
        /// The four EvEtableTr_* values must stay identical to the view-model method names they
        /// invoke. Changing only one of them breaks that action for the grids that read it.
        /// </summary>
        public const string EvEtableTr_AddChildProject_Sl = "AddChildRow";
        public const string EvEtableTr_AddProject_Sl = "AddRow";
        public const string EvEtableTr_DeleteProject_Sl = "DeleteRow";
        /// <summary>
        /// The spelling "ExcuteHandle" has to match the invoked method exactly, so it must not be
        /// corrected here alone.
        /// </summary>
        public const string EvEtableTr_RoutedEvent_Sl = "ExcuteHandle";
        public const string EvaPrimaryFzqyFalg1 = "EvaPrimaryFzqyFalg1";
        public const string EvaPrimaryFzqyFalg2 = "EvaPrimaryFzqyFalg2";
        public const string EvaPrimaryQyzzbsFalg1 = "EvaPrimaryQyzzbsFalg1";
        public const string EvaPrimaryQyzzbsFalg2 = "EvaPrimaryQyzzbsFalg2";
        public const string EvaPrimaryQyzzbsFalg3 = "EvaPrimaryQyzzbsFalg3";
        public const string GkAnqwmRate = "GkAnqwmRate";
        public const string Image = "Image";
        public const string KyAnqwmRate = "KyAnqwmRate";
        public const string LkAnqwmRate = "LkAnqwmRate";
        public const string MulitCombox = "MulitCombox";
        public const string PbbfKy = "PbbfKy";
        public const string PbbfLk = "PbbfLk";
        public const string PrimaryXh = "PrimaryXh";
        public const string QyzzbsWordField = "QyzzbsWordField";
        public const string ServerVersion4189 = "ServerVersion4189";
        public const string SfjsxmfzrtygfWordField = "SfjsxmfzrtygfWordField";
        public const string SubjectMc = "SubjectMc";
        public const string UncheckedMark = "UncheckedMark";
        public const string Version1110 = "Version1110";
        public const string Xh = "Xh";
        public const string adviceRemark = "adviceRemark";
        public const string evaScope = "evaScope";
        public const string evaluationNo = "evaluationNo";
        public const string fcdwzbpgName = "fcdwzbpgName";
        public const string fzqyMc = "fzqyMc";
        public const string secondScope = "secondScope";
        public const string sffz = "sffz";
        public const string studentScope = "studentScope";
    }

    /// <summary>
    /// The first four members repeat the row-action strings in StaticConstNames,
    /// SpecializedProperty, PrjDetailField and ConstData.Table.ValnoVo.table, and all copies must
    /// change together.
    /// </summary>
    public static class GlobalProperty
    {
        public const string ADD_PROJECT_SPECIALIZED_CHILD = "AddChildRow";
        public const string ADD_PROJECT_SPECIALIZED_DETAIL = "AddRow";
        public const string DATAGRID_HAD_ROUTED_EVENT = "ExcuteHandle";
        public const string DELETE_PROJECT_SPECIALIZED_DETAIL = "DeleteRow";
        /// <summary>
        /// Here the key is the member name itself, unlike the row-action values above.
        /// </summary>
        public const string IDX_ATTRIBUTE_NAME = "IDX_ATTRIBUTE_NAME";
        public const string LEFT_TABLE_COMBO_BOX_STYLE = "LEFT_TABLE_COMBO_BOX_STYLE";
    }

    /// <summary>
    /// FileNode also appears in SelectType and TechReviewArticlesTab.FileNodeNew is a separate key,
    /// so matching on one does not match the other.
    /// </summary>
    public static class ColumnCode
    {
        public const string DetailsEvaluationRequirements = "DetailsEvaluationRequirements";
        public const string FileNode = "FileNode";
        public const string FilePage = "FilePage";
        public const string MainReviewFactors = "MainReviewFactors";
        public const string Num = "Num";
        public const string Operation = "Operation";
        public const string PropotionScore = "PropotionScore";
        public const string Score = "Score";
        public const string SubentryScore = "SubentryScore";
        public const string TechnicalReviewCriteria = "TechnicalReviewCriteria";
    }

    public static class Id_SjTable_1_12
    {
        public const string arrivalDate = "arrivalDate";
        public const string employment = "employment";
        public const string fzrgwReason = "fzrgwReason";
        public const string fzrzgQualifi = "fzrzgQualifi";
        public const string major = "major";
        public const string newPartTotal = "newPartTotal";
        public const string pcTotal = "pcTotal";
        public const string professionalQualifica = "professionalQualifica";
        public const string rzmfzrqdwqk = "rzmfzrqdwqk";
        public const string speciality = "speciality";
        public const string technicalTitle = "technicalTitle";
    }

    /// <summary>
    /// Check duplicates StaticConstNames.Check, and MultiComboBox differs in spelling from
    /// StaticConstNames.MulitCombox, so the two keys are not interchangeable.
    /// </summary>
    public static class TechReviewArticlesTab
    {
        public const string Annotation = "Annotation";
        public const string AnnotationPage = "AnnotationPage";
        public const string AttPageNumber = "AttPageNumber";
        public const string Attachment = "Attachment";
        public const string CaoDesignResponses = "CaoDesignResponses";
        public const string Ch = "Ch";
        public const string Check = "Check";
        public const string FileNodeNew = "FileNodeNew";
        public const string FwDesignResponses = "FwDesignResponses";
        public const string MultiComboBox = "MultiComboBox";
        public const string Tag = "Tag";
        public const string TechReviewComment = "TechReviewComment";
        public const string Text = "Text";
        public const string TextBox = "TextBox";
        public const string TextBoxReadOnly = "TextBoxReadOnly";
    }

    /// <summary>
    /// PostResult resolves to "ExcuteHandle", so it triggers the same routed handler as
    /// DATAGRID_HAD_ROUTED_EVENT.
    /// </summary>
    public static class SpecializedProperty
    {
        public const string AddChildProjectSpecialized = "AddChildRow";
        public const string AddProjectSpecialized = "AddRow";
        public const string DeleteProjectSpecialized = "DeleteRow";
        public const string PostResult = "ExcuteHandle";
    }

    public static class PlateType
    {
        public const string Fzbts = "Fzbts";
        public const string Fzbtsygdp = "Fzbtsygdp";
        public const string FzbtsygdpZj = "FzbtsygdpZj";
        public const string Gtfab = "Gtfab";
        public const string Gtfabygeghj = "Gtfabygeghj";
        /// <summary>
        /// Commonn.JpBbjgb1 holds the same string, so both constants match the same plate.
        /// </summary>
        public const string JpBbjgb1 = "JpBbjgb1";
    }

    public static class PrimaryEvaluateType
    {
        public const string Param_KcStllb = "Param_KcStllb";
        public const string Param_KcSyl = "Param_KcSyl";
        public const string Param_KcZbdyyl = "Param_KcZbdyyl";
        public const string Param_KcZbqfzl = "Param_KcZbqfzl";
    }

    public static class ZbVersionConst
    {
        public const string VERSION_1_10_0 = "VERSION_1_10_0";
        public const string VERSION_1_11_4 = "VERSION_1_11_4";
        public const string VERSION_1_9 = "VERSION_1_9";
    }

    public static class StaticUIValue
    {
        public const string SzZbHs = "SzZbHs";
        public const string SzZbQhYb = "SzZbQhYb";
        public const string SzZbQx = "SzZbQx";
        public const string SzZbSc = "SzZbSc";
        public const string SzZbTbYb = "SzZbTbYb";
        public const string SzZbXz = "SzZbXz";
    }

    /// <summary>
    /// Suffixes A, B and C map to AddRow, DeleteRow and AddChildRow, which is not the order used in
    /// the other row-action classes.
    /// </summary>
    public static class PrjDetailField
    {
        public const string PrjDetailField_A = "AddRow";
        public const string PrjDetailField_B = "DeleteRow";
        public const string PrjDetailField_C = "AddChildRow";
    }

    public static class SjConst
    {
        public const string NewStand_Version = "NewStand_Version";
        public const string NewStand_Version_1_1 = "NewStand_Version_1_1";
        public const string NewStand_Version_1_12 = "NewStand_Version_1_12";
    }

    public static class TechReviewRecord
    {
        public const string Zbly = "Zbly";
        public const string Zbys = "Zbys";
    }

    public static class ValidateType
    {
        public const string StringType = "StringType";
    }

    public static class SelectionStatus
    {
        public const string TEXT = "TEXT";
    }

    public static class SelectType
    {
        public const string FileNode = "FileNode";
        public const string YesOrNo = "YesOrNo";
    }

    public static class ProportionSystems
    {
        public const string KaiFanBi = "KaiFanBi";
    }

    public static class Button_SiderModel
    {
        public const string AddRadio = "AddRadio";
        /// <summary>
        /// ButtonBind.Delete holds the same string, so a handler keyed on "Delete" answers to both.
        /// </summary>
        public const string Delete = "Delete";
    }

    public static class ButtonBind
    {
        public const string Add = "Add";
        public const string Delete = "Delete";
    }

    public static class SortConstant
    {
        public const string Constructed = "Constructed";
    }

    public static class SelectTypeEnum
    {
        public const string Apportion = "Apportion";
    }

    public static class EvaluateConfigName
    {
        public const string Identity = "Identity";
    }

    public static class DetailConst
    {
        public const string SjzbTabId = "SjzbTabId";
    }

    public static class Commonn
    {
        public const string JpBbjgb1 = "JpBbjgb1";
    }

    /// <summary>
    /// The nesting only groups names. The four values are the same method names as above and must
    /// stay identical to them.
    /// </summary>
    public static class ConstData
    {
        public static class Table
        {
            public static class ValnoVo
            {
                public static class table
                {
                    public const string AddChildProject = "AddChildRow";
                    public const string AddProject = "AddRow";
                    public const string DeleteProject = "DeleteRow";
                    public const string ReviewGridRouteEvent = "ExcuteHandle";
                }
            }
        }
    }

    public static class TableName
    {
        public const string Pelterix_Table_cgyj = "Pelterix_Table_cgyj";
    }

    public static class Consts
    {
        public const string Select_Title = "Select_Title";
    }

    public static class UpdateVersion
    {
        public const string Version_2_4_0 = "Version_2_4_0";
    }

    public static class Resource
    {
        public const string Combox = "Combox";
        public const string LevelName = "LevelName";
    }

    public static class PropName
    {
        public const string BaseProject = "BaseProject";
        public const string Bz = "Bz";
        public const string Detail = "Detail";
        public const string Name = "Name";
        public const string Number = "Number";
        public const string Tsry = "Tsry";
    }
}
