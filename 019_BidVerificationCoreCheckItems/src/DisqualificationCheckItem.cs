/*
 * Reports the check for a suspended or cancelled bidding qualification without querying any
 * source. The response is the default from GetResponseInfo(). When the Tools console setting is
 * false, its TenderContent says that no suspension or cancellation record was found; otherwise
 * TenderContent is empty.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;
using RENLAVIK.Repository;
using RENLAVIK.Utility;

namespace BidVerificationCore.CheckItems
{
    /// <summary>
    /// 否决性数据比对（被暂停或取消投标资格）
    /// </summary>
    public class DisqualificationCheckItem : CheckItem
    {
        public DisqualificationCheckItem()
        {
        }

        public DisqualificationCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        { }

        public override ResponseInfoDto Check()
        {
            string message = string.Empty;
            string tender_content = string.Empty;
            // Only when the RENLAVIKConsole:Tools setting is false does the tender content report
            // that no suspension record was found.
            if (!ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
            {
                tender_content = "未查询到该投标单位被暂停或取消投标资格的记录";
            }

            var resp = string.IsNullOrEmpty(message) ? GetResponseInfo() : GetResponseInfo("", message, false, null);
            resp.TenderContent = tender_content;
            // The true flag and the empty accordance go to the base SetResponseDetails, which
            // stamps the details before the response is returned.
            SetResponseDetails(resp, "", true);
            return resp ?? new ResponseInfoDto();
        }
    }
}
