/*
 * Verifies a bidder's tender security (a bank guarantee) against the tender document. Check first
 * reads whether the tender requires a security, and passes as not applicable if it does not.
 * Unless the console tools setting is on, it loads the guarantee record for the project,
 * sub-project, bid and first tender company. It then builds a guarantee summary and a tender
 * summary and adds one error line for each failed rule. An empty error string at the end means the
 * check passes.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.Repository;
using RENLAVIK.ModelsDto;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BidVerificationCore.CheckItems
{
    public class TenderSecurityCheckItem : CheckItem
    {
        public TenderSecurityCheckItem()
        {

        }

        public TenderSecurityCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }

        public override ResponseInfoDto Check()
        {
            // Any value other than "是" counts as not required, including an empty or missing item.
            // The result then passes with a not-applicable note and no guarantee data.
            if (Project.GetBidDataByItem(Utils.TranslateCode("CZ01020056", this.Project.ProjType)/*是否需要提交投标保证金*/) != "是")
            {
                var responseInfoDto1 = GetResponseInfo("", "通过", true);
                responseInfoDto1.BidContent = "根据招标文件，此条不适用。";
                SetResponseDetails(responseInfoDto1, "");
                return responseInfoDto1;
            }
            string errMsg = string.Empty;
            string TenderContent = string.Empty;
            string BidContent = string.Empty;

            // When this setting converts to true, the whole guarantee lookup is skipped. errMsg
            // stays empty, so the result passes with empty TenderContent and BidContent.
            if (!ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
            {
                // The lookup uses only the first tender company, and only the first returned row
                // is read. TenderCompany must therefore hold at least one entry.
                var dt = SwbDataUtils.GetTenderSecurity(Project.ProjectInfo.ProjectCode, Project.ProjectInfo.ProjectChildCode, Project.ProjectInfo.BidId, Project.TenderCompany[0]).AsEnumerable().FirstOrDefault();
                // No guarantee row is a failure, and the message carries the current query time.
                if (dt == null)
                {
                    var responseInfoDto = GetResponseInfo("", $"投标保函信息缺失(无投标函信息记录，查询时间{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}", false);
                    SetResponseDetails(responseInfoDto, "");
                    return responseInfoDto;
                }

                // The keys here double as field names in the missing-field message and as the
                // lookup keys for the rules below.
                Dictionary<string, string> dictContent = new Dictionary<string, string>();
                dictContent.Add("项目名称", dt["projectname"].ToString() ?? "");
                dictContent.Add("保证金金额", dt["bhamount"].ToString() ?? "");
                dictContent.Add("被保证人", dt["bbzr"].ToString() ?? "");
                dictContent.Add("申请人", dt["sqr"].ToString() ?? "");
                dictContent.Add("保函有效截止期", dt["jztime"].ToString() ?? "");

                // The query time falls back to zdcxtime when searchtime is empty.
                string searchtime = string.IsNullOrEmpty(dt["searchtime"].ToString()) ? dt["zdcxtime"].ToString() : dt["searchtime"].ToString();

                TenderContent = $"投标函信息（投标保函银行核验接口获取时间：{searchtime}）：\r\n　1)项目名称:{dictContent["项目名称"]}\r\n　2)保证金金额:{dictContent["保证金金额"]}元\r\n" +
                                $"　3)被保证人:{dictContent["被保证人"]}\r\n　4)申请人:{dictContent["申请人"]}\r\n　5)保函有效截止期:{dictContent["保函有效截止期"]}\r\n";


                string BidEndTime = Project.GetBidDataByItem(Utils.TranslateCode("CZ01020058", this.Project.ProjType)/*投标有效期*/);
                string ProjectName = Project.GetBidDataByItem(Utils.TranslateCode("CZ01000087", this.Project.ProjType)/*项目名称*/);
                // The tender states the amount in ten-thousand units, so it is scaled to match the
                // guarantee amount. For example, 2 becomes 20000.
                decimal BidAmount = ObjectConvert.ToDecimal(Project.GetBidDataByItem(Utils.TranslateCode("CZ01020057", this.Project.ProjType)/*投标保证金金额（万元）*/)) * 10000;

                BidContent = $"招标文件投标有效期:{BidEndTime}\r\n　招标文件投标保证金金额:{BidAmount}";

                // Every empty guarantee field is listed, joined by "、", in the order it was added.
                var emptyContent = dictContent.Where(c => string.IsNullOrEmpty(c.Value));
                if (emptyContent.Any())
                {
                    errMsg += "投标保函信息缺失(" + string.Join("、", emptyContent.Select(c => c.Key)) + ")\r\n";
                }

                // A guarantee larger than required still passes; only a smaller one fails. For
                // example, a 15000 guarantee against a required 20000 fails.
                if (ObjectConvert.ToDecimal(dictContent["保证金金额"]) < ObjectConvert.ToDecimal(BidAmount))
                {
                    errMsg += $"投标保函信息中保证金金额与招标文件不一致;\r\n";
                }

                // This passes when the applicant contains any tender company name. Both sides are
                // compared after full-width parentheses are converted, so "X（Y）" matches "X(Y)".
                if (!Project.TenderCompany.Any(c => ReplaceSpecialChar(dictContent["申请人"]).Contains(ReplaceSpecialChar(c))))
                {
                    errMsg += $"投标保函信息中申请人为{dictContent["申请人"]}，与投标单位不一致;\r\n";
                }

                if (!Project.TenderCompany.Any(c => ReplaceSpecialChar(dictContent["被保证人"]).Contains(ReplaceSpecialChar(c))))
                {
                    errMsg += $"投标保函信息中被保证人为{dictContent["被保证人"]}，与投标单位不一致;\r\n";
                }

                // Expiry is compared only when it is present and the tender validity parses as a
                // date. If either is missing, this rule is skipped.
                if (!string.IsNullOrEmpty(dictContent["保函有效截止期"].ToStringEx()) && DateTime.TryParse(BidEndTime, out DateTime bidEndDate) && DateTime.Parse(dictContent["保函有效截止期"]) < bidEndDate)
                {
                    errMsg += $"投标保函信息中有效截止期为{dictContent["保函有效截止期"]}，早于招标文件中投标有效截止日期{BidEndTime};\r\n";
                }
            }
            // All failed rules are reported together in one message.
            ResponseInfoDto responseInfoDtoRsult = string.IsNullOrEmpty(errMsg) ? GetResponseInfo("", "通过", true) : GetResponseInfo("", errMsg, false);
            responseInfoDtoRsult.TenderContent = TenderContent;
            responseInfoDtoRsult.BidContent = BidContent;
            SetResponseDetails(responseInfoDtoRsult, "");
            return responseInfoDtoRsult ?? new ResponseInfoDto();
        }

        /// <summary>
        /// Maps full-width parentheses to ASCII so name containment ignores parenthesis width.
        /// </summary>
        private string ReplaceSpecialChar(string input)
        {
            return input.Replace("（", "(").Replace("）", ")");
        }
    }
}
