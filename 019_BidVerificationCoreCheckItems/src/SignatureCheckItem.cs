/*
 * Checks the electronic signatures in the tender main text PDF for the party named by
 * CheckItemName. Expected values come from the tender column chosen by the translated CheckContent
 * code. The signing date comes from bid data and is cut at 'T'. CheckSignature builds the
 * response, and its TenderContent is then prefixed with the expected names for that party.
 */
using System;
using System.Linq;
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;

namespace BidVerificationCore.CheckItems
{
    /// <summary>
    /// 签章验证
    /// </summary>
    public class SignatureCheckItem : CheckItem
    {
        public SignatureCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }

        /// <summary>
        /// 检查
        /// </summary>
        /// <returns></returns>
        public override ResponseInfoDto Check()
        {
            var comapnies = Project.GetTenderDatasByColumn(Utils.TranslateCode(CheckItemParamsDto.CheckContent, Project.ProjType))?.Select(c => c.Value);
            string signTime = Project.GetBidDataByItem(Common.Utils.TranslateCode("CZ01020058",Project.ProjType));
            // Only the text before the first 'T' is kept. IndexOf must be above zero, so a value
            // with no 'T', or one that starts with 'T', stays unchanged.
            if (signTime.IndexOf('T') > 0)
                signTime = signTime.Substring(0, signTime.IndexOf('T'));
            var comapnyNames = Project.GetTenderInfos(Project.TenderMainBody,Project.ProjType);
            var returnItem = Project.TenderMainTextPdfOperate?.CheckSignature(comapnies.ToList(), signTime, CheckItemParamsDto.CheckItemName);
            // Without a PDF handler, an empty response is returned and no details are set.
            if (returnItem == null)
                return new ResponseInfoDto();
            // "投标单位" lists Item1 of each tender info and "法定代表人" lists Item3, with null items
            // shown as empty. Any other name shows only the first value from the tender column.
            if (CheckItemParamsDto.CheckItemName == "投标单位")
            {
                returnItem.TenderContent = $"{CheckItemParamsDto.CheckItemName}: \r\n{string.Join(",", comapnyNames.Select(c => c.Item1 ?? ""))}\r\n{CheckItemParamsDto.CheckItemName}电子签章信息:\r\n{returnItem.TenderContent}";

            }
            else if (CheckItemParamsDto.CheckItemName == "法定代表人")
            {
                returnItem.TenderContent = $"{CheckItemParamsDto.CheckItemName}:  \r\n{string.Join(",", comapnyNames.Select(c => c.Item3 ?? ""))}\r\n{CheckItemParamsDto.CheckItemName}电子签章信息:\r\n{returnItem.TenderContent}";
            }
            else
            {
                var bidName = Project.GetTenderDataByColumn(Utils.TranslateCode("CT0102002414",Project.ProjType));
                returnItem.TenderContent = $"{CheckItemParamsDto.CheckItemName}:  \r\n{comapnies.First()}\r\n{CheckItemParamsDto.CheckItemName}电子签章信息:\r\n{returnItem.TenderContent}";
            }

            // The signature check's own message is also used as the detail text.
            SetResponseDetails(returnItem, returnItem.Message);
            return returnItem ?? new ResponseInfoDto();
        }


    }
}
