/*
 * Shows the quality the bidder declared in the tender XML beside the quality requirement text cut
 * from the tender document PDF. The result always passes, and its detail page points at the
 * quality assurance section.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;
using System;
using System.Collections.Generic;

namespace BidVerificationCore.CheckItems
{
    public class QuailtyCheckItem : CheckItem
    {
        public QuailtyCheckItem()
        {
        }

        public QuailtyCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {

        }

        /// <summary>
        /// 检查
        /// </summary>
        /// <returns></returns>
        public override ResponseInfoDto Check()
        {
            // The detail page below reads index 0 only when its page list is non-empty.
            List<int> pageNumbers = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange, Project.BidMainTextBookmark);

            // This response is never switched to a failure, so the item always passes.
            var result = GetResponseInfo("", "通过");

            string tenderContent = Project.GetTenderDataByItem(Common.Utils.TranslateCode("CT01010040",Project.ProjType));
            string bidContentBegin = "质量要求";
            string bidContentEnd = "1.4.1";
            // The matched text is searched between "质量要求" and "1.4.1" on the category pages only.
            // A missing PDF handler gives an empty string.
            string bidContent = Project.BidMainTextPdfOperate?.GetMatchedText(bidContentBegin,bidContentEnd, pageNumbers)??"";
            // The match contains both markers, so they are cut off only when the text is at least
            // 9 characters long. For example, "质量要求 合格 1.4.1" has 13 characters, and Substring(4,
            // 4) trimmed gives "合格". Shorter text is kept unchanged.
            if (bidContent.Length >= bidContentBegin.Length + bidContentEnd.Length)
                bidContent = bidContent.Substring(bidContentBegin.Length, bidContent.Length - bidContentBegin.Length - bidContentEnd.Length).Trim();

            result.TenderContent = "投标XML自报质量：" + tenderContent;
            result.BidContent = "招标文件质量要求：\r\n" + bidContent.Replace("11", "");


            // A second page lookup is used for the details. The second page is preferred when
            // there are two or more; for example, [12, 13] gives 13. An empty list gives no
            // details.
            pageNumbers = GetPageNumbersForCategory("质量保证体系及措施");
            result.CheckDetails = pageNumbers.Count == 0 ? new List<CheckDetailDto>() : new List<CheckDetailDto>() {
                new CheckDetailDto() {
                    Page = pageNumbers.Count > 1 ? pageNumbers[1] : pageNumbers[0],
                    Text = ""
                }
            };

            SetResponseDetails(result);
            return result ?? new ResponseInfoDto();

        }
    }
}
