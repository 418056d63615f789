namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Welvovio/DataGenerateService_Welvovio.SaveRewriteSynthDelXmlInfo.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name, except the
    /// template file copied from the template folder (the zbwj.xml the Welvovio check unzips there).
    /// </summary>
    public static class Gv
    {
        /// <summary>
        /// These values are const, so they are compiled into callers. After changing one, rebuild
        /// every assembly that reads it.
        /// </summary>
        public static class CcsbConstAttr
        {
            public static class 专业工程
            {
                /// <summary>
                /// This is the only value that differs from its member name: it is the file name
                /// looked for in the template folder. Renaming that file means changing this value.
                /// </summary>
                public const string EfmesmXml路径 = "zbwj.xml";
                public const string Specialized_EngineeringQualification = "Specialized_EngineeringQualification";
                public const string MoneyFormXml = "MoneyFormXml";
                public const string RecordTag = "RecordTag";
                public const string ListIdAttr = "ListIdAttr";
                public const string ListNoAttr = "ListNoAttr";
                public const string CellTag = "CellTag";
                public const string Name = "Name";
                public static class BillFormProjectInfo
                {
                    /// <summary>
                    /// SpBillFormProjectInfo repeats these three values and adds the matching Key
                    /// names.
                    /// </summary>
                    public const string Identify_DefineCode = "Identify_DefineCode";
                    public const string SumMoney_DefineCode = "SumMoney_DefineCode";
                    public const string DeductionMoney_DefineCode = "DeductionMoney_DefineCode";
                }
                public const string IdentityDefineCodeAttr = "IdentityDefineCodeAttr";
                public const string NullXml = "NullXml";
                public const string FileNodeAttr = "FileNodeAttr";
                public static class FileNodeValue
                {
                    public const string SumMoney = "SumMoney";
                    public const string DeductionMoney = "DeductionMoney";
                    public const string TitleNum = "TitleNum";
                    /// <summary>
                    /// 公路.WinningBidderTable holds the same six strings, so values from either
                    /// class compare equal.
                    /// </summary>
                    public const string Content = "Content";
                    public const string PSYS = "PSYS";
                    public const string PSBZ = "PSBZ";
                    public const string PSFF = "PSFF";
                    public const string FileNode = "FileNode";
                    public const string MinScore = "MinScore";
                    public const string MaxScore = "MaxScore";
                    public const string JobType = "JobType";
                    public const string PersonName = "PersonName";
                }
                public const string PrimaryQualificationCheckJzgfXml = "PrimaryQualificationCheckJzgfXml";
                public static class PrimaryCheckJzgf
                {
                    /// <summary>
                    /// PrimaryCheckPs holds these same six values.
                    /// </summary>
                    public const string TitleNumCode = "TitleNumCode";
                    public const string ContentCode = "ContentCode";
                    public const string PsysCode = "PsysCode";
                    public const string PsbzCode = "PsbzCode";
                    public const string PsffCode = "PsffCode";
                    public const string FileNodeCode = "FileNodeCode";
                }
                public static class PrimaryEvaluateText
                {
                    public const string PsbzJs = "PsbzJs";
                    public const string PsbzJsTopLevel = "PsbzJsTopLevel";
                    public const string BdkJsTopLevel = "BdkJsTopLevel";
                    /// <summary>
                    /// Suffix has the same value here, in PjcsText and in PfbzText.
                    /// </summary>
                    public const string Suffix = "Suffix";
                    public const string BdkJs = "BdkJs";
                    public const string GradeRequirement = "GradeRequirement";
                }
                public const string GradeFactorAssignXml = "GradeFactorAssignXml";
                public static class GradeFactor
                {
                    /// <summary>
                    /// GradeFactor2 and GradeFactor3 repeat these values and add ChapterNum.
                    /// </summary>
                    public const string TitleNumCode = "TitleNumCode";
                    public const string NameCode = "NameCode";
                    public const string PsysCode = "PsysCode";
                    public const string PfbzNameCode = "PfbzNameCode";
                    public const string MinScoreCode = "MinScoreCode";
                    public const string MaxScoreCode = "MaxScoreCode";
                }
                public static class PjcsText
                {
                    public const string Area1 = "Area1";
                    public const string Area1Yes = "Area1Yes";
                    public const string Area1No = "Area1No";
                    public const string Area2 = "Area2";
                    public const string Area2Yes = "Area2Yes";
                    public const string Area2No = "Area2No";
                    public const string Area3 = "Area3";
                    public const string Area3Yes = "Area3Yes";
                    public const string Area3No = "Area3No";
                    public const string Prefix = "Prefix";
                    public const string Suffix = "Suffix";
                }
                public static class PfbzText
                {
                    public const string FieldCode = "FieldCode";
                    public const string FirstValueKey = "FirstValueKey";
                    public const string SecondValueKey = "SecondValueKey";
                    public const string Prefix = "Prefix";
                    public const string Middle = "Middle";
                    public const string Suffix = "Suffix";
                    public const string PrefixOther = "PrefixOther";
                }
                public const string PersonNameAndGreadXml = "PersonNameAndGreadXml";
                public static class PersonInfo
                {
                    /// <summary>
                    /// PersonInfo3 repeats these values and adds TableName.
                    /// </summary>
                    public const string JobNameCode = "JobNameCode";
                    public const string JobNameKey = "JobNameKey";
                    public const string JobTypeCode = "JobTypeCode";
                    public const string JobTypeKey = "JobTypeKey";
                    public const string NameCode = "NameCode";
                    public const string NameKey = "NameKey";
                }
                public const string SpMoneyFormXml = "SpMoneyFormXml";
                public static class SpBillFormProjectInfo
                {
                    public const string Identify_DefineCode = "Identify_DefineCode";
                    public const string SerialNumberKey = "SerialNumberKey";
                    public const string SumMoney_DefineCode = "SumMoney_DefineCode";
                    public const string SumMoneyKey = "SumMoneyKey";
                    public const string DeductionMoney_DefineCode = "DeductionMoney_DefineCode";
                    public const string DeductionMoneyKey = "DeductionMoneyKey";
                }
                public const string PrimaryQualificationCheckPsXml = "PrimaryQualificationCheckPsXml";
                public static class PrimaryCheckPs
                {
                    public const string TitleNumCode = "TitleNumCode";
                    public const string ContentCode = "ContentCode";
                    public const string PsysCode = "PsysCode";
                    public const string PsbzCode = "PsbzCode";
                    public const string PsffCode = "PsffCode";
                    public const string FileNodeCode = "FileNodeCode";
                }
                public const string PreScoreFormXml = "PreScoreFormXml";
                public static class PreScore
                {
                    public const string TitleNumCode = "TitleNumCode";
                    public const string TitleNumKey = "TitleNumKey";
                    public const string ResultCode = "ResultCode";
                    public const string ResultKey = "ResultKey";
                    public const string StandardCode = "StandardCode";
                    public const string StandardKey = "StandardKey";
                }
                public const string GradeFactorAssign2Xml = "GradeFactorAssign2Xml";
                public static class GradeFactor2
                {
                    public const string ChapterNum = "ChapterNum";
                    public const string TitleNumCode = "TitleNumCode";
                    public const string NameCode = "NameCode";
                    public const string PsysCode = "PsysCode";
                    public const string PfbzNameCode = "PfbzNameCode";
                    public const string MinScoreCode = "MinScoreCode";
                    public const string MaxScoreCode = "MaxScoreCode";
                }
                public const string PersonNameAndGread3Xml = "PersonNameAndGread3Xml";
                public static class PersonInfo3
                {
                    public const string TableName = "TableName";
                    public const string JobNameCode = "JobNameCode";
                    public const string JobNameKey = "JobNameKey";
                    public const string JobTypeCode = "JobTypeCode";
                    public const string JobTypeKey = "JobTypeKey";
                    public const string NameCode = "NameCode";
                    public const string NameKey = "NameKey";
                }
                public const string GradeFactorAssign3Xml = "GradeFactorAssign3Xml";
                public static class GradeFactor3
                {
                    public const string ChapterNum = "ChapterNum";
                    public const string TitleNumCode = "TitleNumCode";
                    public const string NameCode = "NameCode";
                    public const string PsysCode = "PsysCode";
                    public const string PfbzNameCode = "PfbzNameCode";
                    public const string MinScoreCode = "MinScoreCode";
                    public const string MaxScoreCode = "MaxScoreCode";
                }
            }
            public static class 公路
            {
                public static class WinningBidderTable
                {
                    public const string TitleNum = "TitleNum";
                    public const string Content = "Content";
                    public const string PSYS = "PSYS";
                    public const string PSBZ = "PSBZ";
                    public const string PSFF = "PSFF";
                    public const string FileNode = "FileNode";
                }
                public const string Project_Grade = "Project_Grade";
                public const string Performance_Grade = "Performance_Grade";
                public const string Veto_Standard = "Veto_Standard";
                public static class PrimaryQualificationCheck_JZGF
                {
                    /// <summary>
                    /// The underscores and digits are part of the value. XML names are
                    /// case-sensitive, so this must match the source exactly.
                    /// </summary>
                    public const string TitleNum_2_4 = "TitleNum_2_4";
                    public const string TitleNum_2_4_5 = "TitleNum_2_4_5";
                }
                public const string Performance_Count = "Performance_Count";
            }
            public static class 公路Env
            {
                public const string Bidder_CompanyProvince = "Bidder_CompanyProvince";
            }
        }
    }
}
