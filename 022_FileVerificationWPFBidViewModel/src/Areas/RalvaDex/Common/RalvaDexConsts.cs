namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex
{
    /// <summary>Element names of the bill data file that the bill check reads (each holds its own name).</summary>
    public static class KeyHelper
    {
        public const string ShhyjOwxdGenBkeihi_BobuniKeihijo_cost = "ShhyjOwxdGenBkeihi_BobuniKeihijo_cost";
        public const string ShhyjOwxdGenbakeihi_BobuniKeihijo_cost = "ShhyjOwxdGenbakeihi_BobuniKeihijo_cost";
        public const string ShhyjOwxdHonkojiKakakuZouzeiOkane = "ShhyjOwxdHonkojiKakakuZouzeiOkane";
        public const string ShhyjOwxdHonngoujyallKakakuSyouzei = "ShhyjOwxdHonngoujyallKakakuSyouzei";
        public const string ShhyjOwxdJigyoushaFutan = "ShhyjOwxdJigyoushaFutan";
        public const string ShhyjOwxdKennsetsujinKumitateSyoukei = "ShhyjOwxdKennsetsujinKumitateSyoukei";
        public const string ShhyjOwxdKijohoho = "ShhyjOwxdKijohoho";
        public const string ShhyjOwxdKingaKingK = "ShhyjOwxdKingaKingK";
        public const string ShhyjOwxdKingaku = "ShhyjOwxdKingaku";
        public const string ShhyjOwxdKojikoyohenoShiryo = "ShhyjOwxdKojikoyohenoShiryo";
        public const string ShhyjOwxdKubun = "ShhyjOwxdKubun";
        public const string ShhyjOwxdProjectIchiran = "ShhyjOwxdProjectIchiran";
        public const string ShhyjOwxdSetsumeiCuosiheiTotal = "ShhyjOwxdSetsumeiCuosiheiTotal";
        public const string ShhyjOwxdSetsumeiFenbuFenshoTotal = "ShhyjOwxdSetsumeiFenbuFenshoTotal";
        public const string ShhyjOwxdSetsumeiKeihiTotal = "ShhyjOwxdSetsumeiKeihiTotal";
        public const string ShhyjOwxdSetsumeiTashoTotal = "ShhyjOwxdSetsumeiTashoTotal";
        public const string ShhyjOwxdShatoitakuKeihi = "ShhyjOwxdShatoitakuKeihi";
        public const string ShhyjOwxdTenkenshoNaiyakushobunRow = "ShhyjOwxdTenkenshoNaiyakushobunRow";
    }

    /// <summary>Catalog, table and column keys of the tender project tables the import reads (each holds its own name).</summary>
    public static class ProjectTableObjects
    {
        public const string KeyName = "KeyName";
        public const string KeyNumber = "KeyNumber";
        public const string KeyProjectType = "KeyProjectType";
        public const string KeySectionNumber = "KeySectionNumber";
        public const string NumberCatalogProjectName = "NumberCatalogProjectName";
        public const string NumberCatalogProjectNumber = "NumberCatalogProjectNumber";
        public const string NumberCatalogProjectType = "NumberCatalogProjectType";
        public const string NumberCatalogSectionNumber = "NumberCatalogSectionNumber";
        /// <summary>The project information catalog (its Id is the tables' CatalogId).</summary>
        public static readonly Catalog ProjectCatalog = new Catalog("ProjectCatalog");

        /// <summary>A catalog of project tables.</summary>
        public class Catalog
        {
            public Catalog(string id)
            {
                Id = id;
            }

            public string Id { get; }
        }
        public const string TableZbsZbyqs = "TableZbsZbyqs";
        public const string TableZbsZbyqsProjectName = "TableZbsZbyqsProjectName";
        public const string TableZbsZbyqsProjectNumber = "TableZbsZbyqsProjectNumber";
        public const string TableZbsZbyqsRowProject = "TableZbsZbyqsRowProject";
        public const string TableZbsZbyqswtb = "TableZbsZbyqswtb";
        public const string TableZbsZbyqswtbProjectName = "TableZbsZbyqswtbProjectName";
        public const string TableZbsZbyqswtbProjectNumber = "TableZbsZbyqswtbProjectNumber";
        public const string TableZbsZbyqswtbRowProject = "TableZbsZbyqswtbRowProject";
    }

    /// <summary>WordMark and BookMark values that sort the bid tables into their groups (each holds its own name).</summary>
    public static class BidWordMarkType
    {
        public const string WordMark_JJZB_XYQK = "WordMark_JJZB_XYQK";
        public const string WordMark_JJZB_ZTZZ = "WordMark_JJZB_ZTZZ";
        public const string WordMark_JJZB_ZysmxxbWord = "WordMark_JJZB_ZysmxxbWord";
        public const string WordMark_JJZB_ZyxxbgWord = "WordMark_JJZB_ZyxxbgWord";
        public const string WordMark_SQR_CSFZZK = "WordMark_SQR_CSFZZK";
        public const string WordMark_SQR_FZTX = "WordMark_SQR_FZTX";
        public const string WordMark_SQR_JJZYY = "WordMark_SQR_JJZYY";
        public const string WordMark_SQR_SQRZSB = "WordMark_SQR_SQRZSB";
        public const string WordMark_SQR_ZYGSGF = "WordMark_SQR_ZYGSGF";
        public const string ZCLJL_DLJH_TABLE = "ZCLJL_DLJH_TABLE";
    }

    /// <summary>Bookmarks of the attachment tables of the project and of the bidder.</summary>
    public static class MarkNameConstants
    {
        public const string ProjectBelongAttachmentTable = "ProjectBelongAttachmentTable";
        public const string ProjectBidderAttachmentTable = "ProjectBidderAttachmentTable";
    }

    /// <summary>Validate names of the project parameters the main screen reads.</summary>
    public static class ProjectInfoConst
    {
        public const string ValiName_IsAcceptConsortium = "是否接受联合体";
        public const string ValiName_Winner = "中标人";
        public const string ValiName_IsNeedTbbh = "是否需要投标函";
    }

    /// <summary>XPath of the edit mode node in the tender document.</summary>
    public static class LefttreeFunctionName
    {
        public const string Other_EchmCode = "//Other/EchmCode";
    }

    /// <summary>Parent id of the child table validations.</summary>
    public static class ValidateConst
    {
        public const string ChildTable_Id = "ChildTable";
    }

    /// <summary>Check marks of the Word check-box fields (the shared ones).</summary>
    public static class BuildInfo
    {
        public static string WORD_CHECK => FileVerification.Common.Entities.Constants.WORD_CHECK;
        public static string WORD_UNCHECK => FileVerification.Common.Entities.Constants.WORD_UNCHECK;
    }

    /// <summary>Match marks of the bill comparison list.</summary>
    public static class SpecialChar
    {
        public const string SpecialCharCheck = "一致";
        public const string SpecialCharX = "不一致";
    }

    /// <summary>Fore colours of the bill comparison list.</summary>
    public static class GlobalVar
    {
        public const string Color_Black = "Black";
        public const string Color_Red = "Red";
    }

    /// <summary>Folders and files (under the program folder) the import uses.</summary>
    public static class FileDir
    {
        /// <summary>A path under the program folder.</summary>
        public class PathEntry
        {
            public PathEntry(string path)
            {
                Path = path;
            }

            public string Path { get; }

            public string FullName => Path;
        }

        public static readonly PathEntry UploadTempDir = new PathEntry(@"Temp\Upload\");
        public static readonly PathEntry ReuseWordFieldMaps = new PathEntry(@"Config\ReuseWordFieldMaps.xml");
    }

    /// <summary>Column data types, compared by name with ValidateInfo.Type.</summary>
    public static class Area2To1
    {
        public enum DataType
        {
            Text,
            Date,
            ChineseDate,
            ShortChineseDate
        }
    }

    /// <summary>
    /// Hidden-string stand-in: the obfuscator's string table that MainVmBuss_RalvaDex calls as
    /// EncodedStrings.Get(n). The strings are not decoded: every call returns null, so the matches that
    /// need them find nothing.
    /// </summary>
    public static class EncodedStrings
    {
        /// <summary>Returns null: the hidden string is not decoded.</summary>
        public static string Get(int index)
        {
            return null;
        }
    }
}
