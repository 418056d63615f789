using Common.Interface;
using RENLAVIK.ModelsDto;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace BidVerificationCore.Base
{
    /// <summary>
    /// 一个投标文件（投标单位）的检查项目：招标、投标文件的数据及其检查容器
    /// </summary>
    public abstract class ProjectBase : IDisposable
    {
        public string ID { get; set; } = string.Empty;

        /// <summary>
        /// 招标类型
        /// </summary>
        public string ProjType { get; set; } = string.Empty;

        public string EvaluationMethod { get; set; } = string.Empty;

        /// <summary>
        /// Paths default to empty rather than null, so IsNullOrEmpty checks and concatenation work
        /// before they are set.
        /// </summary>
        public string RootPath { get; set; } = string.Empty;

        public string BidSavePath { get; set; } = string.Empty;

        /// <summary>
        /// 投标文件（压缩包）路径
        /// </summary>
        public string TenderFilePath { get; set; } = string.Empty;

        /// <summary>
        /// 投标文件解压后保存路径
        /// </summary>
        public string TenderSavePath { get; set; } = string.Empty;

        public string TenderPDFSavePath { get; set; } = string.Empty;

        /// <summary>
        /// XML bodies, check parameters, containers, global items, token, PDF operators and
        /// bookmarks are all kept out of JSON. A serialized project holds only its plain fields.
        /// </summary>
        [JsonIgnore]
        public XElement BidMainBody { get; set; }

        [JsonIgnore]
        public XElement TenderMainBody { get; set; }

        /// <summary>
        /// 检查项参数（TenderParams 中对应招标类型的一项）
        /// </summary>
        [JsonIgnore]
        public XElement CheckParams { get; set; }

        /// <summary>
        /// Starts as an empty instance, never null unless set so.
        /// </summary>
        public ProjectInfoDto ProjectInfo { get; set; } = new ProjectInfoDto();

        public bool IsChecked { get; set; }

        [JsonIgnore]
        public IList<CheckContainer> CheckContainers { get; set; } = new List<CheckContainer>();

        /// <summary>
        /// 同一项目内共用的检查项，按类名
        /// </summary>
        [JsonIgnore]
        public IDictionary<string, CheckItem> GlobalCheckItems { get; set; } = new Dictionary<string, CheckItem>();

        /// <summary>
        /// 投标单位（联合体时多个）
        /// </summary>
        public List<string> TenderCompany { get; set; } = new List<string>();

        public string ProjectLeader { get; set; } = string.Empty;

        public string ProjectLeaderID { get; set; } = string.Empty;

        /// <summary>
        /// 投标工程量清单的投标总价
        /// </summary>
        public decimal? BudgetAmount { get; set; }

        /// <summary>
        /// 投标单位信息（企业信息接口返回的json），为空时由检查项查询
        /// </summary>
        public string CompanyTableInfo { get; set; }

        /// <summary>
        /// Excluded from JSON like the other runtime-only members.
        /// </summary>
        [JsonIgnore]
        public string Token { get; set; } = string.Empty;

        [JsonIgnore]
        public IPDFOperate BidMainTextPdfOperate { get; set; }

        [JsonIgnore]
        public BookmarkInfoDto BidMainTextBookmark { get; set; }

        [JsonIgnore]
        public IPDFOperate TenderMainTextPdfOperate { get; set; }

        [JsonIgnore]
        public BookmarkInfoDto TenderMainTextBookmark { get; set; }

        public abstract TenderCompanyInfoDto CheckTenderFile(List<(string, string, string)> projectLeaders);

        public abstract void SetupCheckContainers(IDictionary<string, List<CheckItem>> notifyCheckItems, CheckContainer parentContainers = null, bool? isInit = null);

        public abstract IEnumerable<XElement> GetTenderDatasByColumn(string columnCode);

        public abstract IEnumerable<XElement> GetTenderDatasByColumnName(string columnName);

        public abstract string GetTenderDataByColumn(string columnCode);

        public abstract string GetTenderDataByColumnName(string columnName);

        public abstract string GetTenderDataByItem(string columnCode);

        public abstract string GetTenderDataByItemName(string columnName);

        public abstract string GetBidDataByItem(string columnCode);

        public abstract string GetBidDataByItemName(string columnName);

        public abstract string GetBidDataByColumn(string columnCode);

        public abstract IList<(string, string, string)> GetBidCertificateLevel(XElement bidMainBody, string projType);

        public abstract IList<(string, string)> GetBidLeaderCertificateLevel(XElement bidMainBody, string projType);

        public abstract IList<(string, string)> GetTenderLeaderCertificateLevel(XElement bidMainBody, string projType);

        public abstract IList<(string, string, string, string)> GetTenderCertificateLevel(XElement tenderMainBody, string projType);

        public abstract IDictionary<(string, string, string), (string, string)> GetCertificateLevel(IList<(string, string)> enterpriseCertificateLevel);

        public abstract string GetLevel(string level);

        public abstract IList<(string TendererName, string CreditCode, string LegalPerson, string LegalPersonIdCard, bool IsLeadingUnit, bool IsSmallEnterprise)> GetTenderInfos(XElement tenderMainBody, string projType);

        /// <summary>
        /// 打开PDF文件的文本操作
        /// </summary>
        protected IPDFOperate GetPdfOperate(string filePath, string saveFilePath = "")
        {
            // Delegates to ProjectManage, so every subclass opens PDFs the same way. An empty
            // saveFilePath is passed on unchanged.
            return ProjectManage.ProjectManage.GetPdfOperate(filePath, saveFilePath);
        }

        /// <summary>
        /// The base releases nothing. Each subclass disposes what it holds.
        /// </summary>
        public abstract void Dispose();
    }
}
