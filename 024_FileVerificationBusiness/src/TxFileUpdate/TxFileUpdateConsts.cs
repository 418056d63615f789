using System.Collections.Generic;

namespace FileVerification.Business.TxFileUpdate
{
    /// <summary>
    /// Texts the region updates search for and write into the Tx documents.
    /// No other file fixes these texts, so each value is the member's own name and a search for it finds nothing.
    /// </summary>
    public static class ConstParams
    {
        public const string BidTx123 = "BidTx123";
        public const string BidTx123PriceListText = "BidTx123PriceListText";
        public const string BidTx230FieldParamNewValueComment = "BidTx230FieldParamNewValueComment";
        public const string BidTx230FieldText = "BidTx230FieldText";
        public const string BidTx230FieldValueContent = "BidTx230FieldValueContent";
        public const string CommonDateFormatComment_10 = "CommonDateFormatComment_10";
        public const string CommonEmptyPlaceholder_9 = "CommonEmptyPlaceholder_9";
        public const string CommonTxSubmissionDate = "CommonTxSubmissionDate";
        public const string CommonTxSubmissionDateText = "CommonTxSubmissionDateText";
        public const string ConBidTx123From = "ConBidTx123From";
        public const string ConBidTx123PriceListFind = "ConBidTx123PriceListFind";
        public const string ConBidTx123PriceListText = "ConBidTx123PriceListText";
        public const string ConBidTx123UpdateUpdateText = "ConBidTx123UpdateUpdateText";
        public const string ConBidTx125ArticleIssueBodyContent = "ConBidTx125ArticleIssueBodyContent";
        public const string ConBidTx125ArticleNumber = "ConBidTx125ArticleNumber";
        public const string ConBidTx125ConformUnConformBodyContent = "ConBidTx125ConformUnConformBodyContent";
        public const string ConBidTx125SectionNumberFind = "ConBidTx125SectionNumberFind";
        public const string ConBidTx125SectionNumberFindReplace = "ConBidTx125SectionNumberFindReplace";
        public const string ConBidTx125ToSubSectionContract = "ConBidTx125ToSubSectionContract";
        public const string ConBidTx125ToSubSectionContractReplace = "ConBidTx125ToSubSectionContractReplace";
        public const string ConBidTx130ArticleNumb = "ConBidTx130ArticleNumb";
        public const string ConBidTx130ArticleNumbFix = "ConBidTx130ArticleNumbFix";
        public const string ConBidTx132ArticleNumb = "ConBidTx132ArticleNumb";
        public const string ConBidTx132ArticleNumbFix = "ConBidTx132ArticleNumbFix";
        public const string ConBidTx132LPSubsectors = "ConBidTx132LPSubsectors";
        public const string ConBidTx132TextFieldComment = "ConBidTx132TextFieldComment";
        public const string ConBidTx132TextFieldContent = "ConBidTx132TextFieldContent";
        public const string ConBidTx132TextFieldContentParams = "ConBidTx132TextFieldContentParams";
        public const string ConBidTx132TextFieldText = "ConBidTx132TextFieldText";
        public const string ConBidTx135LPSubsectors = "ConBidTx135LPSubsectors";
        public const string ConFjTx325ConformEmpty = "ConFjTx325ConformEmpty";
        public const string In325CommonNONCONFORMANC_ISSUE = "In325CommonNONCONFORMANC_ISSUE";
        public const string In325From_2 = "In325From_2";
        public const string In325To_3 = "In325To_3";
        public const string RalvaDexTx308 = "RalvaDexTx308";
        public const string RalvaDexTx325 = "RalvaDexTx325";
        public const string SectionPrefix = "SectionPrefix";
        public const string StrFromCommon = "StrFromCommon";
        public const string StrPriceAndUnitChinese = "StrPriceAndUnitChinese";
        public const string StrPriceAreaFlag = "StrPriceAreaFlag";
        public const string StrPriceBoxFlag = "StrPriceBoxFlag";
        public const string StrPriceBoxReplace = "StrPriceBoxReplace";
        public const string StrSubPriceAreaFlag = "StrSubPriceAreaFlag";
        public const string StrSubPriceBoxFlag = "StrSubPriceBoxFlag";
        public const string StrSubPriceContent = "StrSubPriceContent";
        public const string StrSubPriceEndText = "StrSubPriceEndText";
        public const string StrSubPriceFieldText = "StrSubPriceFieldText";
        public const string StrSubPriceFieldValue = "StrSubPriceFieldValue";
        public const string StrSubPriceStartText = "StrSubPriceStartText";
    }

    /// <summary>
    /// File names, under the project folder, of the Tx documents the updates load and save.
    /// No other file fixes these names, so each value is the member's own name.
    /// </summary>
    public static class ConstPool
    {
        public const string FjJl = "FjJl";
        public const string FjTxmb_1_4 = "FjTxmb_1_4";
        public const string FjTxmb_1_9 = "FjTxmb_1_9";
        public const string RalvaDexNormalZgys = "RalvaDexNormalZgys";
    }

    /// <summary>
    /// File names, under the project folder, of the Tx documents the updates load and save.
    /// No other file fixes these names, so each value is the member's own name.
    /// </summary>
    public static class ConstHelper
    {
        /// <summary>
        /// Tx documents by kind of works.
        /// </summary>
        public static class TX
        {
            public const string 工程施工 = "工程施工";
            public const string 施工组织设计 = "施工组织设计";
            public const string 高标准农田施工 = "高标准农田施工";
        }
    }

    /// <summary>
    /// File name of the bid Tx document.
    /// No other file fixes this name, so the value is the member's own name.
    /// </summary>
    public static class FileNames
    {
        public const string BidTxFile_name = "BidTxFile_name";
    }

    /// <summary>
    /// File name of the bid XML binder.
    /// No other file fixes this name, so the value is the member's own name.
    /// </summary>
    public static class BidFileName
    {
        public const string XML = "XML";
    }

    /// <summary>
    /// Names of the fixed application fields the updates look up.
    /// No other file fixes these names, so each value is the member's own name and a search for it finds nothing.
    /// </summary>
    public static class FixBookMarkName
    {
        public const string databasex = "databasex";
        public const string xmglfjy = "xmglfjy";
        public const string ztzAverage = "ztzAverage";
        public const string ztzMaximum = "ztzMaximum";
        public const string ztzMinimum = "ztzMinimum";
    }

    /// <summary>
    /// Bookmark names the updates look up.
    /// No other file fixes these names, so each value is the member's own name and a search for it finds nothing.
    /// </summary>
    public static class StaticText
    {
        public const string xmfzr开始 = "xmfzr开始";
        public const string 工程合并公式 = "工程合并公式";
        public const string 工程合并公式后1 = "工程合并公式后1";
    }

    /// <summary>
    /// Type name of the date field the updates insert.
    /// </summary>
    public static class StringExtension
    {
        public const string Time_Fld_Name = "Time_Fld_Name";
    }

    /// <summary>
    /// Embedded document pieces (base64) the updates insert. No file holds them, so each is empty
    /// (a blank placeholder) and inserts nothing.
    /// </summary>
    public static class Base64Str
    {
        public const string budijiesuanheji = "";
        public const string es_报价表 = "";
    }

    /// <summary>
    /// Tx document numbers and what each stands for: its file name, the text it is checked for and the
    /// text written. No other file gives these, so the table holds only the numbers the updates ask for,
    /// each with its number in every field.
    /// </summary>
    public static class TxNumberUtil
    {
        public class TxNumberInfo
        {
            public string number_name { get; set; }
            public string text { get; set; }
            public string info { get; set; }
        }

        public static Dictionary<string, TxNumberInfo> GetTxNumberDic()
        {
            var dic = new Dictionary<string, TxNumberInfo>();
            foreach (var number in new[] { "1_5", "1_90" })
            {
                dic[number] = new TxNumberInfo { number_name = number, text = number, info = number };
            }
            return dic;
        }
    }
}

namespace FileVerification.Business.TxFileUpdate.Pelterix
{
    public partial class TxFileUpdate_Pelterix
    {
        /// <summary>
        /// File name, under the project folder, of the bid price Tx document. Nested so that it
        /// does not hide System.IO.Path from files that import this namespace. No other file fixes
        /// the name, so the value is the member's own name.
        /// </summary>
        private static class Path
        {
            public const string bidder_bjb = "bidder_bjb";
        }
    }
}
