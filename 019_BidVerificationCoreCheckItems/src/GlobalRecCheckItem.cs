/*
 * Narrows a stored global web lookup result to the current project's tender companies. When the
 * stored result is Success and some callback's Message equals a company name, the stored message
 * is rebuilt from those callbacks' detail messages joined by CRLF. When no callback matches, a new
 * response from GetResponseInfo("") is returned instead. A result that is not Success is returned
 * unchanged.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;
using System.Linq;

namespace BidVerificationCore.CheckItems
{
    /// <summary>
    /// 全局查重
    /// </summary>
    public class GlobalRecCheckItem : CheckItem
    {
        public GlobalRecCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        { }

        public override ResponseInfoDto Check()
        {
            if (this.CheckResultInfo.Status == CheckStatus.Success)
            {
                if (!Project.TenderCompany.Any(c => this.CheckResultInfo.UrlCallBackInfos.Any(o => o.Message == c)))
                {
                    return GetResponseInfo("");
                }
                else if (this.CheckResultInfo.Status == CheckStatus.Success)
                {
                    // The stored result itself is changed, so the rebuilt message stays in
                    // CheckResultInfo for later calls.
                    this.CheckResultInfo.Message = string.Join("\r\n", this.CheckResultInfo.UrlCallBackInfos.Where(c =>
                    Project.TenderCompany.Contains(c.Message)).SelectMany(c => c.UrlCallBackDetails.Select(o => o.Message)));
                }
            }

            return this.CheckResultInfo;
        }
    }
}
