/*
 * Compares the construction period in the tender with the planned period in the bid data. The bid
 * value is looked up by the translated CheckContent code. The tender value comes from the 工期 row
 * of the tender-letter appendix table in the tender XML. The PDF operator then compares the
 * pattern matches on the category pages numerically with the bid value and highlights them. The
 * texts for both sides are written onto that response before SetResponseDetails.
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
    public class DurationCheckItem : CheckItem
    {
        public DurationCheckItem() 
        {
        }

        public DurationCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        { }

        public override ResponseInfoDto Check()
        {
            var pages = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange, null);
            var BidContent = Project.GetBidDataByItem(Utils.TranslateCode(CheckItemParamsDto.CheckContent, Project.ProjType));
            // If no 工期 row exists, FirstOrDefault gives a default tuple whose Item2 is null, and
            // the text below then shows an empty value.
            string TenderContent = GetTbhfl(Project.TenderMainBody, Project.ProjType).Where(c => c.Item1 == "工期").FirstOrDefault().Item2;
            var resp = Project.TenderMainTextPdfOperate?.NumberCompareHighlightText(CheckItemParamsDto.Pattern, BidContent, pages, true);
            // Without a PDF operator there is nothing to compare, so an empty response is returned
            // and SetResponseDetails is skipped.
            if (resp == null) return new ResponseInfoDto();
            resp.TenderContent = "投标文件中工期：" + TenderContent + "。\r\n";
            resp.BidContent = "招标文件计划工期要求：" + BidContent + "天";
            SetResponseDetails(resp, BidContent, false);
            return resp??new ResponseInfoDto();
        }

        /// <summary>
        /// Returns one (clause, agreed content) pair for each 数据行子目 row. A missing table gives an
        /// empty list, and a missing column gives an empty string. The first column is read from
        /// direct children only, the second from any descendant.
        /// </summary>
        protected IList<(string, string)> GetTbhfl(XElement tenderMainBody, string projType)
        {
            var rows = tenderMainBody.Descendants("数据表子目").FirstOrDefault(c => c.Attribute("数据表名称")?.Value == Utils.TranslateCode("投标函附录", projType))?.Descendants("数据行子目")
       .Select(c =>
       (
           c.Elements("数据列子目").FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("条款内容", projType))?.Value ?? string.Empty,
           c.Descendants("数据列子目").FirstOrDefault(o => o.Attribute("数据列名称")?.Value == Utils.TranslateCode("约定内容", projType))?.Value ?? string.Empty
       )).ToList();

            return rows ?? new List<(string, string)>();
        }
    }
}
