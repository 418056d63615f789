using Common;
using System.Collections.Generic;
using System.Linq;

namespace RENLAVIK.ModelsDto
{
    /// <summary>
    /// 项目（标段）信息及各投标单位的检查结果
    /// </summary>
    public class ProjectInfoDto
    {
        public string GId { get; set; } = string.Empty;

        public string ProjectName { get; set; } = string.Empty;

        /// <summary>
        /// 报建编号
        /// </summary>
        public string ProjectCode { get; set; } = string.Empty;

        /// <summary>
        /// 标段号
        /// </summary>
        public string ProjectChildCode { get; set; } = string.Empty;

        /// <summary>
        /// 招标工程ID
        /// </summary>
        public string BidId { get; set; } = string.Empty;

        public string Bidder { get; set; } = string.Empty;

        public string ProxyBidder { get; set; } = string.Empty;

        public string EvaluationMethod { get; set; } = string.Empty;

        public int ProjectsCount { get; set; }

        /// <summary>
        /// 是否批量招标项目
        /// </summary>
        public bool IsBatchProject { get; set; }

        /// <summary>
        /// 是否批量招标中的主项目
        /// </summary>
        public bool IsMainProject { get; set; } = true;

        public List<TenderCompanyInfoDto> TenderCompanyInfos { get; set; } = new List<TenderCompanyInfoDto>();
    }

    /// <summary>
    /// 投标单位及其检查结果
    /// </summary>
    public class TenderCompanyInfoDto
    {
        public string GId { get; set; } = string.Empty;

        public string TenderCompany { get; set; } = string.Empty;

        public string TenderCompanys { get; set; } = string.Empty;

        /// <summary>
        /// 单位代码
        /// </summary>
        public string Dwdm { get; set; } = string.Empty;

        public string LocalPDFPath { get; set; } = string.Empty;

        public List<VerificationItemDto> VerificationItems { get; set; } = new List<VerificationItemDto>();
    }

    /// <summary>
    /// 检查容器（一项评审内容）的结果，属性由 CheckContainer 节点的同名属性填入
    /// </summary>
    public class VerificationItemDto
    {
        public string Number { get; set; } = string.Empty;

        public string Title { get; set; } = string.Empty;

        public string Method { get; set; } = string.Empty;

        public string Factor { get; set; } = string.Empty;

        public string Feature { get; set; } = string.Empty;

        /// <summary>
        /// This is stored on its own. Status is computed from ResponseInfoChilds alone and never
        /// reads it.
        /// </summary>
        public bool IsWaitingReview { get; set; }

        public string TenderContent { get; set; } = string.Empty;

        /// <summary>
        /// Status reads this list on every get; the result is never cached.
        /// </summary>
        public List<ResponseInfoDto> ResponseInfoChilds { get; set; } = new List<ResponseInfoDto>();

        /// <summary>
        /// 是：所有检查项都已得出结果（不再是检查中/待定）
        /// </summary>
        public CheckStatus Status
        {
            get
            {
                // Status is Checking while any child is Checking, Pending, Progress or Uncheck.
                // Otherwise it is 是, including for an empty list and for children in Error or
                // Exception. The alias checking equals Checking, so it is caught too. A null child
                // throws.
                return ResponseInfoChilds.Any(c => c.Status == CheckStatus.Checking || c.Status == CheckStatus.Pending || c.Status == CheckStatus.Progress || c.Status == CheckStatus.Uncheck)
                    ? CheckStatus.Checking : CheckStatus.是;
            }
        }
    }

    /// <summary>
    /// 检查项参数，属性由 CheckItem 节点的同名属性填入
    /// </summary>
    public class CheckItemParamsDto
    {
        /// <summary>
        /// 检查项类全名
        /// </summary>
        public string ClassName { get; set; } = string.Empty;

        public string Guid { get; set; } = string.Empty;

        public string CheckItemName { get; set; } = string.Empty;

        /// <summary>
        /// 检查的章节（书签标题）
        /// </summary>
        public string CategoryRange { get; set; } = string.Empty;

        public string CheckContent { get; set; } = string.Empty;

        public string Pattern { get; set; } = string.Empty;

        public string Ext1 { get; set; } = string.Empty;

        public string Ext2 { get; set; } = string.Empty;

        public string ErrorText { get; set; } = string.Empty;

        public string Accordance { get; set; } = string.Empty;
    }
}
