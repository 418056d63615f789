/*
 * Verifies that every bidder flagged as a small or medium enterprise appears in the tender XML's
 * SME information table, and highlights the SME declaration letter in the PDF. When Ext1 is set,
 * the check applies only if the Ext1 bid item reads "是" and the reserve item reads "项目整体/标段预留";
 * otherwise it passes as not applicable. No flagged company gives a failure. Flagged companies
 * missing from the table give a failure with a highlight. Otherwise the declaration letter is
 * highlighted, and the SME table rows from GetSmallEps are appended to the tender content in every
 * case.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BidVerificationCore.CheckItems
{
    public class SmallEpTextMatchCheckItem : CheckItem
    {
        public SmallEpTextMatchCheckItem()
        {
        }

        public SmallEpTextMatchCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }

        public override ResponseInfoDto Check()
        {
            // With an empty Ext1 the gate is skipped and the check always runs.
            if (!string.IsNullOrEmpty(CheckItemParamsDto.Ext1))
            {
                var isSmallEp = Project.GetBidDataByItem(Common.Utils.TranslateCode(CheckItemParamsDto.Ext1,Project.ProjType));
                var isLeave = Project.GetBidDataByItem(Common.Utils.TranslateCode("CZ01010175",Project.ProjType));
                // Failing either condition returns a default pass before any PDF work is done.
                if (isSmallEp != "是" || isLeave != "项目整体/标段预留")
                {
                    var requlst = GetResponseInfo("", "通过", true);
                    requlst.TenderContent = "本项目招标文件不采用整体/标段预留，此条默认通过。";
                    requlst.BidContent = "根据招标文件，此条不适用。";
                    SetResponseDetails(requlst, "");
                    return requlst;
                }
            }
            List<int> pageNumbers = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);
            // Only tender info entries whose Item6 is true count, and their Item1 name is used.
            var companyNames = Project.GetTenderInfos(Project.TenderMainBody, Project.ProjType).Where(c => c.Item6).Select(c => c.Item1);

            ResponseInfoDto returnItem = GetResponseInfo(sResMsg: "通过");
            var smallEps = GetSmallEps(Project.TenderMainBody,Project.ProjType);
            // Except is a set difference on exact strings and also drops duplicate names. For
            // example, flagged {A, B} against table {A} gives {B}.
            var notIn = companyNames.Except(smallEps.Select(c => c.Item1));
            if (!companyNames.Any())
            {
                returnItem = GetResponseInfo("", "该投标单位中不含中小企业，不通过。", false);
            }
            else if (notIn.Any())
            {
                // Only the first missing name is passed to the highlight together with the
                // configured Pattern. Without a PDF handler, a failure response with empty text is
                // used.
                returnItem = Project.TenderMainTextPdfOperate?.HighlightText(CheckItemParamsDto.Pattern, notIn.First(), pageNumbers) ?? GetResponseInfo("", "", false);
                // This overwrites any message set by the highlight call and names every missing
                // company.
                returnItem.Message= string.Join(",",notIn) + "为中小企业，在投标正文中未找到中小企业声明函。";
            }
            else
            {
                // If there is no PDF handler, the earlier pass response is kept.
                returnItem = Project.TenderMainTextPdfOperate?.HighlightText("中小企业声明函","中小企业声明函", pageNumbers) ?? returnItem;
            }
            var bidContent = Project.GetBidDataByItem(Common.Utils.TranslateCode("CZ01020029", Project.ProjType));
            returnItem.BidContent = $"招标文件投标人须知的其他要求:{bidContent}";
            // The table text is appended with +=, so it follows any TenderContent already set by
            // the highlight call.
            returnItem.TenderContent += "中小企业：\r\n" + string.Join("\r\n", smallEps.Select(c => $"{c.Item1}(营业收入：{c.Item2}万元，资产总额：{c.Item3}万元，中小企业类型：{c.Item4})"));

            SetResponseDetails(returnItem, returnItem.Message);
            return returnItem ?? new ResponseInfoDto();

        }

        /// <summary>
        /// Returns one tuple per table row: name, revenue, total assets, SME type and industry. A
        /// missing column gives an empty string, and a missing table gives an empty list. The name
        /// is read only from direct child columns, while the other fields search all descendants.
        /// </summary>
        protected IList<(string, string, string, string, string)> GetSmallEps(XElement tenderMainBody, string projType)
        {
            var datasInfo = tenderMainBody.Descendants("数据表子目").FirstOrDefault(c => c.Attribute("数据表名称")?.Value == Common.Utils.TranslateCode("中小企业信息表", projType));
            return datasInfo?.Descendants("数据行子目").Select(c => (c.Elements("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("投标人企业名称", projType))?.Value ?? string.Empty,
                                                c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("营业收入（万元）", projType))?.Value ?? string.Empty,
                                                c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("资产总额（万元）", projType))?.Value ?? string.Empty,
                                                c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("中小企业类型", projType))?.Value ?? string.Empty,
                                                c.Descendants("数据列子目")?.FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("行业", projType))?.Value ?? string.Empty
                                                )).ToList() ?? new List<(string, string, string, string, string)>();
        }
    }
}
