namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix
{
    /// <summary>Word field names and table bookmarks/codes of this region's bid files.</summary>
    public static class FieldName
    {
        // Consortium bid amounts (in words, per person, per share) and the total they are checked against.
        public const string FixedConsortiumBidAmountCn = "FixedConsortiumBidAmountCn";
        public const string FixedConsortiumBidAmountPeople = "FixedConsortiumBidAmountPeople";
        public const string FixedConsortiumBidAmountCpp = "FixedConsortiumBidAmountCpp";
        public const string KPZongJiaZH = "KPZongJiaZH";

        // The consortium member table and the tables whose rows refer to a member.
        public const string TabPelterixZyshegongtbzj = "TabPelterixZyshegongtbzj";
        public const string TabZhName = "TabZhName";
        public const string TabJinlisb = "TabJinlisb";
        public const string TabZhuanyezhijaishibiao = "TabZhuanyezhijaishibiao";
        public const string TabJingzizizhengshu = "TabJingzizizhengshu";
        public const string TabChengnuoshu = "TabChengnuoshu";
    }

    /// <summary>File names and extensions of this region's tender and bid files.</summary>
    public static class FileNameHelper
    {
        public const string BidderConfig = "config.xml";
        public const string BiddingChgExtension = ".eppw";
        public const string TemplateBiddingBzExtension = ".eppbz";
        public const string TemplateBiddingSelfBzExtension = ".ebidbz";
        public const string ZBDataFileNameXml = "ZBData.xml";
        public const string TBXmlFileName = "TB.xml";
        public const string ConfigXmlEn = "config.xml";
        public const string SameWordFieldName = @"Config\SameWordFieldName.xml";
    }

    /// <summary>The bid data file and the attributes of it the signature text names.</summary>
    public static class DbfHelper
    {
        public const string BidDbfName = "Bid.dbf";
        public const string Bidding_BelongTo = "BelongTo";
        public const string Bidding_ProjectFundsInfo = "ProjectFundsInfo";
        public const string Bidding_ProjectName = "ProjectName";
        public const string Bidding_PriceSoftware = "PriceSoftware";
    }

    /// <summary>Element name of a changed parameter in the project XML.</summary>
    public static class XmlKey
    {
        public const string CS = "CS";
    }

    /// <summary>Word fields the bidder and consortium texts are written to.</summary>
    public static class HelperWord
    {
        public const string Bidder = "Bidder";
        public const string XyCode = "XyCode";
        public const string FrdbName = "FrdbName";
        public const string FrdbSfz = "FrdbSfz";
        public const string Fdzs = "Fdzs";
        public const string lht_bgdz = "lhtbgdz";
        public const string qt_rxm = "qtrxm";
        public const string qt_rfrdbName = "qtrfrdbName";
        public const string lht_fdzs = "lhtfdzs";
        public const string lht_cyxx = "lhtcyxx";
        public const string lht_cyjyxx = "lhtcyjyxx";
        public const string lht_cyjyxx2 = "lhtcyjyxx2";
        public const string lht_cymcxx = "lhtcymcxx";
    }

    /// <summary>true as the validation lists and cell values write it (lower case).</summary>
    public static class TrueOrFalse
    {
        public const string True = "true";
    }

    /// <summary>ValidateInfo.TypeInword of a yes/no cell (by name).</summary>
    public enum TypeInWordEnum
    {
        Text,
        CheckBox
    }

    /// <summary>Ids of the validation entries whose cells add to the total price.</summary>
    public static class XmlNodeConst
    {
        public const string ContmplatePriceId = "ContmplatePriceId";
        public const string JzazgPriceId = "JzazgPriceId";
        public const string JswfPriceId = "JswfPriceId";
        public const string ZygczgjPriceId = "ZygczgjPriceId";
    }

    /// <summary>ValidateInfo.Identity of system-set entries.</summary>
    public static class ValidationClassify
    {
        public const string SysSet = "SysSet";
    }

    /// <summary>Alignment names of a table column.</summary>
    public static class WordStyleConst
    {
        public const string AlignLeft = "左对齐";
        public const string AlignCenter = "居中";
        public const string AlignRight = "右对齐";
    }

    /// <summary>Alignment names of a table column in the custom tables.</summary>
    public static class CtrConst
    {
        public const string HALIGN_LEFT = "左对齐";
        public const string HALIGN_CENTER = "居中";
        public const string HALIGN_RIGHT = "右对齐";
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix
{
    /// <summary>The ticked value and the date column type the Pelterix table cells are written with.</summary>
    public static class CommonConst
    {
        public const string Yes = "是";
        public const string DateTime = "DateTime";
    }
}
