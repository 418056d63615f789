/*
 * Base consortium check, inherited by the division and lead-unit checks. A tender that is not a
 * consortium passes with an explanatory note. Otherwise Check searches the CheckContent column
 * values in the main tender PDF with exact matching on the category pages. It then lists every
 * member unit with its credit code in TenderContent.
 */
using System.Collections.Generic;
using System.Linq;
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;
using Newtonsoft.Json.Linq;

namespace BidVerificationCore.CheckItems
{
    public class UnionTenderCheckItem : CheckItem
    {
        public UnionTenderCheckItem()
        {
        }

        public UnionTenderCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }
        public override ResponseInfoDto? Check()
        {
            if (Project!.GetTenderDataByItemName(Utils.TranslateCode("是否联合体", Project.ProjType)) != "是")
            {
                // The item name is left empty here, while the subclasses pass CheckItemName.
                var tip = GetResponseInfo("", "通过", true);
                tip.TenderContent="该单位非联合体，默认通过。";
                SetResponseDetails(tip, "", true);
                return tip;
            }
            List<int>? scope = GetPageNumbersForCategory(CheckItemParamsDto!.CategoryRange);
            var result = Project.GetTenderDatasByColumn(Utils.TranslateCode(CheckItemParamsDto.CheckContent, Project.ProjType))?.Select(c => c.Value).ToList() ?? new List<string>();
            // A missing PDF operator gives an empty response, so TenderContent can still be set on
            // it.
            var functionResult = Project.TenderMainTextPdfOperate?.ContainTextHighlight(CheckItemParamsDto.Pattern, result, MatchMode.ExactMatch, scope) ?? new ResponseInfoDto();

            var validResult = Project.GetTenderInfos(Project.TenderMainBody, Project.ProjType);
            // For units A with code 1 and B with code 2, this gives "成员单位:
            // \r\nA（统一社会信用代码：1）,B（统一社会信用代码：2）\r\n".
            functionResult.TenderContent= $"成员单位: \r\n{string.Join<string>(",", validResult.Select(c => $"{c.TendererName}（统一社会信用代码：{c.CreditCode}）"))}\r\n";
            SetResponseDetails(functionResult!, functionResult!.Message, true);
            return functionResult ?? new ResponseInfoDto();
        }
    }
}
