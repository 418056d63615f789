/*
 * Supplies the enterprise names to look up and reads back the flagged findings for each.
 * GetParameter returns nothing when the bid item is empty or '/', and otherwise every bidder name
 * tagged TBDW followed by the bid item value tagged with Ext2. PopulateResponseData builds one
 * result per enterprise from the service reply and keeps only those whose IsSuccess ends up false.
 */
using Common;
using RENLAVIK.ModelsDto;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace BidVerificationCore.CheckItems
{
    public class EnterprisesUrlCheckItem : UrlCheckItem
    {
        public EnterprisesUrlCheckItem()
        {

        }
        public EnterprisesUrlCheckItem(CheckItemParamsDto CheckItemParamsDto, BidVerificationCore.Base.ProjectBase project) : base(CheckItemParamsDto, project)
        {

        }

        /// <summary>
        /// Each tuple is (name, type tag, two empty strings, empty performance list); bidders come
        /// from the tender document's 单位名称 column, and when that lookup yields null the list holds
        /// only the appended bid item.
        /// </summary>
        public override List<(string, string, string, string, List<EnterprisePerformance>)> GetParameter(string parameterName)
        {
            var content = Project.GetBidDataByItem(parameterName);
            if (string.IsNullOrEmpty(content) || content == "/")
                return new List<(string, string, string, string, List<EnterprisePerformance>)>();
            var list = Project.GetTenderDatasByColumnName("单位名称")?.Select(c => (c.Value, "TBDW", "", "", new List<EnterprisePerformance>()))?.ToList() ?? new List<(string, string, string, string, List<EnterprisePerformance>)>();
            list.Add((content, CheckItemParamsDto.Ext2, "", "", new List<EnterprisePerformance>()));
            return list;
        }
        public override void PopulateResponseData(string infoField, List<UrlCallBackInfoDto> resultInfos, Dictionary<string, object> dicMsg)
        {
            if (dicMsg.TryGetValue("data", out var data) && data != null && data is List<object> messages)
            {
                foreach (Dictionary<string, object> dic in messages)
                {
                    if (dic.TryGetValue("enterpriseName", out var enterpriseName))
                    {
                        List<UrlCallBackDetailDto> urlCallBackDetailDtos = new List<UrlCallBackDetailDto>();
                        UrlCallBackInfoDto urlCallBackInfoDto = new UrlCallBackInfoDto()
                        {
                            Message = ObjectConvert.ToStringEx(enterpriseName),
                            UrlCallBackDetails = urlCallBackDetailDtos
                        };

                        if (dic.TryGetValue("dataList", out var lData))
                        {
                            if (lData is List<object> ldata)
                            {
                                foreach (Dictionary<string, object> objects in ldata)
                                {
                                    if (objects.TryGetValue("result", out var result))
                                    {
                                        // IsSuccess is ANDed with the negated result, so a single
                                        // true result makes it false for good; entries without a
                                        // result key leave it unchanged. Only true results become
                                        // details, carrying msg.
                                        urlCallBackInfoDto.IsSuccess &= !ObjectConvert.ToBool(result);
                                        if (ObjectConvert.ToBool(result))
                                        {
                                            UrlCallBackDetailDto urlCallBackDetailDto = new UrlCallBackDetailDto();
                                            if (objects.TryGetValue("msg", out var name))
                                            {
                                                urlCallBackDetailDto.Message = ObjectConvert.ToStringEx(name);
                                            }
                                            urlCallBackDetailDtos.Add(urlCallBackDetailDto);
                                        }
                                    }
                                }
                            }
                        }
                        // Enterprises that are still successful after all their entries are not
                        // added to resultInfos.
                        if (!urlCallBackInfoDto.IsSuccess)
                        {
                            resultInfos.Add(urlCallBackInfoDto);
                        }
                    }


                }
            }
        }
    }
}
