/*
 * Turns stored business-bid check results into a response for one named check item and the first
 * tender company. Outside the internal interface, it parses the calculator's JSON list from
 * CheckResultInfo.Message. It then picks the entry whose BidName equals the company and whose
 * CheckType is the one paired with the item name. In the internal interface, unless the Tools
 * console setting is true, it reads result rows from SwbDataUtils instead and matches the company
 * by substring. Only a matching entry with a check count above zero changes the response to a
 * failure. SetResponseDetails then adds the configured error text, stamps the item's Guid and
 * caches any Success response.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;
using RENLAVIK.Repository;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static BidVerificationCore.Base.CheckItem;

namespace BidVerificationCore.CheckItems
{
    public class BussinessBidsRecCheckItem : CheckItem
    {
        public BussinessBidsRecCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        { }

        /// <summary>
        /// resp starts as the stored result. When no branch replaces it, for example for another
        /// item name or when no entry matches, that stored result goes back through
        /// SetResponseDetails.
        /// </summary>
        public override ResponseInfoDto Check()
        {
            var resp = this.CheckResultInfo;

            if (!this.InternalIntf)
            {
                // Only a Success result carries the calculator JSON. Any other status leaves resp
                // as it is.
                if (this.CheckResultInfo.Status == CheckStatus.Success)
                {
                    try
                    {
                        // If the JSON parses to null, the list is empty, so no lookup below finds
                        // anything and the stored result stands.
                        List<CheckResultInfoDto> resultItems = JsonConvert.DeserializeObject<List<CheckResultInfoDto>>(this.CheckResultInfo.Message) ?? new List<CheckResultInfoDto>();

                        if (this.CheckItemParamsDto.CheckItemName == "最高投标限价")
                        {
                            // The company must match exactly. A CheckCount above zero marks a
                            // breach, e.g. a CheckCount of 2 gives a failed response that quotes
                            // HighTotal and Total in yuan.
                            var result = resultItems.FirstOrDefault(c => c.BidName == Project.TenderCompany[0] && c.CheckType == 1);

                            if (result != null && result.CheckCount > 0)
                            {
                                var qh = "";
                                resp = GetResponseInfo(qh, $"最高限价{result.CheckHighTotalCheckInfo.HighTotal}元，投标报价{result.CheckHighTotalCheckInfo.Total}元", false);
                            }
                        }
                        else if (this.CheckItemParamsDto.CheckItemName == "暂列金额")
                        {
                            var result = resultItems.FirstOrDefault(c => c.BidName == Project.TenderCompany[0] && c.CheckType == 3);
                            if (result != null && result.CheckCount > 0)
                            {
                                // Unlike the ceiling branch, this sets Success status explicitly
                                // with IsSuccess false, and passes the matched entry serialised as
                                // JSON in the last argument.
                                resp = GetResponseInfo("", result.CheckMemo, false, null, CheckStatus.Success, "", null, JsonConvert.SerializeObject(result));
                            }
                        }
                        else if (this.CheckItemParamsDto.CheckItemName == "材料暂估")
                        {
                            var result = resultItems.FirstOrDefault(c => c.BidName == Project.TenderCompany[0] && c.CheckType == 34);
                            if (result != null && result.CheckCount > 0)
                            {
                                resp = GetResponseInfo("", result.CheckMemo, false, null, CheckStatus.Success, "", null, JsonConvert.SerializeObject(result));
                            }
                        }
                        else if (this.CheckItemParamsDto.CheckItemName == "增值税")
                        {
                            var result = resultItems.FirstOrDefault(c => c.BidName == Project.TenderCompany[0] && c.CheckType == 4);
                            if (result != null && result.CheckCount > 0)
                            {
                                resp = GetResponseInfo("", result.CheckMemo, false, null, CheckStatus.Success, "", null, JsonConvert.SerializeObject(result));
                            }
                        }
                    }
                    catch
                    {
                        // Any exception in parsing or lookup becomes this one generic failure
                        // message. This includes an empty TenderCompany list, where indexing [0]
                        // throws.
                        resp = GetResponseInfo("", "商务标解析失败", false);
                    }
                }
            }
            else
            {
                // InternalIntf is already true here. When the Tools setting is true, nothing in
                // this branch runs and the stored result is returned.
                if (InternalIntf && !ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
                {
                    resp = GetResponseInfo();
                    // Without ceiling-price data the item stays Pending, so SetResponseDetails
                    // neither adds the error text nor caches the response.
                    if (!SwbDataUtils.IsExistZgxj(Project.ProjectInfo.ProjectCode, Project.ProjectInfo.ProjectChildCode, Project.ProjectInfo.BidId))
                    {
                        resp = GetResponseInfo("", "未找到最高限价数据", false, null, CheckStatus.Pending);
                    }
                    else
                    {
                        var tblTemp = SwbDataUtils.GetCheckresult(Project.ProjectInfo.ProjectCode, Project.ProjectInfo.ProjectChildCode, Project.ProjectInfo.BidId);
                        var dataset = tblTemp.AsEnumerable();
                        if (CheckItemParamsDto.CheckItemName == "最高投标限价")
                        {
                            // A row matches when chre_BidName contains the company name, so a
                            // longer name that embeds it also matches. The first such row is used.
                            var dt = dataset.FirstOrDefault(c => ObjectConvert.ToStringEx(c["chre_BidName"]).Contains(Project.TenderCompany[0]) && ObjectConvert.ToInt(c["chre_Type"]) == 1);
                            if (dt != null)
                            {
                                if (ObjectConvert.ToInt(dt["chre_CheckCount"]) > 0)
                                {
                                    // Total and HighTotal are read from the row that GetZgxj
                                    // returns for the row's project ID and the company. If that
                                    // row is null, resp stays the default response.
                                    var gxgsjResutl = SwbDataUtils.GetZgxj(dt["chre_ProjectID"].ToString(), Project.TenderCompany[0]);
                                    if (gxgsjResutl != null)
                                    {
                                        var qk = "";
                                        resp = GetResponseInfo(qk, $"{(Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "")}投标XML文件中合计报价（{gxgsjResutl["Total"].ToString()}）大于招标文件规定的最高投标限价（{gxgsjResutl["HighTotal"].ToString()}）", false);
                                    }
                                }
                            }
                            else
                            {
                                // No matching row means the item is not checked, and it passes.
                                resp = GetResponseInfo("", "不检查商务标符合性", true);
                            }

                            // These summary texts are set whether or not a breach was found. The
                            // bid-side limit is multiplied by 10000 to give yuan, e.g. 350.5
                            // becomes 3505000.
                            string pre = Project.GetTenderDataByItem(Utils.TranslateCode("CT01010038", Project.ProjType));
                            string last = Project.GetTenderDataByItem(Utils.TranslateCode("CT01030041", Project.ProjType));
                            decimal temp = ObjectConvert.ToDecimal(Project.GetBidDataByItem(Utils.TranslateCode("CZ01020052", Project.ProjType))) * 10000;
                            // For batch projects the project code and child code are put in front
                            // of the text, e.g. codes P1 and 02 give the prefix P102.
                            resp.TenderContent = $"{(Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "")}投标xml文件：合计报价{pre}元、合计报价大写{last}";
                            resp.BidContent = $"招标文件最高投标限价{temp}元";
                        }
                        else if (CheckItemParamsDto.CheckItemName == "暂列金额")
                        {
                            var dt = dataset.FirstOrDefault(c => ObjectConvert.ToStringEx(c["chre_BidName"]).Contains(Project.TenderCompany[0]) && ObjectConvert.ToInt(c["chre_Type"]) == 3);
                            if (dt != null)
                            {
                                if (ObjectConvert.ToInt(dt["chre_CheckCount"]) > 0)
                                {
                                    resp = GetResponseInfo("", (Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "") + dt["chre_Memo"].ToString(), false);
                                }
                            }
                            else
                            {
                                resp = GetResponseInfo("", "不检查商务标符合性", true);
                            }
                        }
                        else if (CheckItemParamsDto.CheckItemName == "材料暂估")
                        {
                            var dt = dataset.FirstOrDefault(c => ObjectConvert.ToStringEx(c["chre_BidName"]).Contains(Project.TenderCompany[0]) && ObjectConvert.ToInt(c["chre_Type"]) == 34);
                            if (dt != null)
                            {
                                if (ObjectConvert.ToInt(dt["chre_CheckCount"]) > 0)
                                {
                                    resp = GetResponseInfo("", (Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "") + dt["chre_Memo"].ToString(), false);
                                }
                            }
                            else
                            {
                                resp = GetResponseInfo("", "不检查商务标符合性", true);
                            }
                        }
                        else if (CheckItemParamsDto.CheckItemName == "增值税")
                        {
                            // Unlike the other branches, a missing row here leaves resp as the
                            // default from GetResponseInfo(), not the "not checked" pass message.
                            var dt = dataset.FirstOrDefault(c => ObjectConvert.ToStringEx(c["chre_BidName"]).Contains(Project.TenderCompany[0]) && ObjectConvert.ToInt(c["chre_Type"]) == 4);
                            if (dt != null && ObjectConvert.ToInt(dt["chre_CheckCount"]) > 0)
                            {
                                resp = GetResponseInfo("", (Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "") + dt["chre_Memo"].ToString(), false);
                            }
                        }
                    }
                }
            }
            SetResponseDetails(resp);
            return resp;
        }

        /// <summary>
        /// ErrorText and Accordance are only added to failed responses that are not Pending. For
        /// example, ErrorText "X" and message "Y" give "XY". Any Success status is cached and sets
        /// IsChecked, including failures that carry Success status.
        /// </summary>
        public void SetResponseDetails(ResponseInfoDto resp, string accordance = "")
        {
            if (resp != null)
            {
                if (!resp.IsSuccess && resp.Status != CheckStatus.Pending)
                {
                    if (!string.IsNullOrEmpty(CheckItemParamsDto.ErrorText))
                    {
                        resp.Message = CheckItemParamsDto.ErrorText + resp.Message;
                    }
                    if (!string.IsNullOrEmpty(CheckItemParamsDto.Accordance))
                    {
                        resp.Accordance = CheckItemParamsDto.Accordance + (!string.IsNullOrEmpty(accordance) ? accordance : "");
                    }
                }

                resp.ID = CheckItemParamsDto.Guid;

                if (resp.Status == CheckStatus.Success)
                {
                    this.CheckResultInfo = resp;
                    this.IsChecked = true;
                }
            }
        }
    }
}
