namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by QuavoVel/DataGenerateService_QuavoVel.GenerateFile.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ValidateMarkConst
    {
        /// <summary>
        /// These values are const, so callers in other assemblies keep the old text until they are
        /// rebuilt.
        /// </summary>
        public const string EnroleClerk = "EnroleClerk";
        public const string DqEntryVersion = "DqEntryVersion";
        public const string CbjjDrawType = "CbjjDrawType";
        public const string CbjjNotMemphasisContact = "CbjjNotMemphasisContact";
        public const string CbjjNotMemphasis = "CbjjNotMemphasis";
        public const string Cbjjprojmanager = "Cbjjprojmanager";
        public const string CbjjprojmanagerContact = "CbjjprojmanagerContact";
        public const string Cbjjprojmember = "Cbjjprojmember";
        public const string CbjjprojmemberContact = "CbjjprojmemberContact";
        public const string RowNumber = "RowNumber";
        public const string RowPosCode = "RowPosCode";
        /// <summary>
        /// These are strings, not bools. They match the text of bool.ToString(), so a
        /// case-sensitive compare with "true" fails.
        /// </summary>
        public const string True = "True";
        public const string False = "False";
        public const string DateMinuteContact = "DateMinuteContact";
        public const string DateFullContact = "DateFullContact";
        public const string Number = "Number";
        public const string PosCode = "PosCode";
        public const string SerialNumber = "SerialNumber";
        public const string AttN = "AttN";
        /// <summary>
        /// The value keeps its lower-case first letter. XML names are case-sensitive, so it must
        /// match the source letter for letter.
        /// </summary>
        public const string xmlItem = "xmlItem";
        public const string BY = "BY";
        public const string Pos = "Pos";
        public const string ItemV = "ItemV";
        public const string AttInXml = "AttInXml";
        public const string XmlSxName = "XmlSxName";
        public const string ItemName = "ItemName";
        public const string ItemValue = "ItemValue";
        public const string LyNode = "LyNode";
        public const string ProMSign = "ProMSign";
        public const string ProMSignNew = "ProMSignNew";
        public const string ProMSignOld = "ProMSignOld";
        public const string GenHideHH = "GenHideHH";
        public const string GenWriteYes = "GenWriteYes";
        public const string GenSignYes = "GenSignYes";
        public const string GenOrSymbol = "GenOrSymbol";
        public const string GenYesSymbol2 = "GenYesSymbol2";
        public const string GenSymbol = "GenSymbol";
        public const string GenSignNo = "GenSignNo";
        public const string GenNoSymbol = "GenNoSymbol";
        public const string GenSignerStart = "GenSignerStart";
        public const string GenSignerEnd = "GenSignerEnd";
        public const string GenSignerNone = "GenSignerNone";
        public const string GenPageStart = "GenPageStart";
        public const string GenPageEnd = "GenPageEnd";
        public const string GenAll = "GenAll";
        public const string XmlProjCode = "XmlProjCode";
        public const string JudgeFilterExpert = "JudgeFilterExpert";
        public const string WCFG_RJ = "WCFG_RJ";
        public const string WCOld_RJ = "WCOld_RJ";
        public const string WC_RJ = "WC_RJ";
        public const string JudgeExpertPairNode = "JudgeExpertPairNode";
        public const string JudgeExpertTypeNode = "JudgeExpertTypeNode";
        public const string JudgeExpertA = "JudgeExpertA";
        public const string JudgeExpertNode = "JudgeExpertNode";
        public const string JudgeExpertTextA = "JudgeExpertTextA";
        public const string SignatureZbPage = "SignatureZbPage";
        public const string JudgeExpertB = "JudgeExpertB";
        public const string JudgeExpertTextB = "JudgeExpertTextB";
        public const string JudgeExpertC = "JudgeExpertC";
        public const string JudgeExpertTextC = "JudgeExpertTextC";
        public const string JudgeExpertD = "JudgeExpertD";
        public const string JudgeExpertTextD = "JudgeExpertTextD";
        public const string JudgeExpertE = "JudgeExpertE";
        public const string JudgeExpertTextE = "JudgeExpertTextE";
        public const string JudgeExpertPairE = "JudgeExpertPairE";
        public const string JudgeExpertF = "JudgeExpertF";
        public const string JudgeExpertTextF = "JudgeExpertTextF";
        public const string JudgeExpertG = "JudgeExpertG";
        public const string JudgeExpertH = "JudgeExpertH";
        public const string JudgeExpertTextG = "JudgeExpertTextG";
        public const string AgreeNode = "AgreeNode";
        public const string AgreeYes = "AgreeYes";
        public const string AgreeNo = "AgreeNo";
        public const string GenerateTbs = "GenerateTbs";
        public const string GenerateTb = "GenerateTb";
        public const string BaseSn = "BaseSn";
        public const string BaseSnCode = "BaseSnCode";
        public const string BaseFnc = "BaseFnc";
        public const string BaseNm = "BaseNm";
        public const string BaseNmCode = "BaseNmCode";
        public const string BaseSame = "BaseSame";
        public const string BaseAttach = "BaseAttach";
        public const string BaseAttachCode = "BaseAttachCode";
        public const string BaseMain = "BaseMain";
        public const string BaseAdd = "BaseAdd";
        /// <summary>
        /// Keep this value exactly as spelled. XML names are case-sensitive and must match the
        /// source XML letter for letter.
        /// </summary>
        public const string ComQualificationnReviewResult = "ComQualificationnReviewResult";
        public const string ResultContentA = "ResultContentA";
        public const string QualificationReviewNode = "QualificationReviewNode";
        public const string ConformityReviewResults = "ConformityReviewResults";
        /// <summary>
        /// The casing of this value is part of the lookup key, so match it exactly.
        /// </summary>
        public const string COnformityReviewA = "COnformityReviewA";
        public const string ConformityReviewConformity = "ConformityReviewConformity";
        public const string ConformityReviewConformityA = "ConformityReviewConformityA";
        public const string ReviewRemark = "ReviewRemark";
    }
}
