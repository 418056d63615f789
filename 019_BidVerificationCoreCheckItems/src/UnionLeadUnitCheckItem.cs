/*
 * Checks that the consortium's leading unit name appears in the main tender PDF. A tender that is
 * not a consortium passes at once. Otherwise Check takes the first tender info marked as leading
 * and searches its name with exact matching on the category pages. It also writes the unit's name
 * and credit code into TenderContent.
 */
using System.Collections.Generic;
using Common;
using RENLAVIK.ModelsDto;
using Newtonsoft.Json.Linq;
using static System.Net.WebRequestMethods;
using System.Xml.Linq;
using System.Linq;
using BidVerificationCore.Base;

namespace BidVerificationCore.CheckItems
{
    /// <summary>
    /// 检查联合体的牵头单位.
    /// </summary>
    public class UnionLeadUnitCheckItem : UnionTenderCheckItem
    {
        public UnionLeadUnitCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }
        public override ResponseInfoDto? Check()
        {
            if (Project!.GetTenderDataByItemName("是否联合体") != "是")
            {
                var defaultResult = GetResponseInfo(CheckItemParamsDto!.CheckItemName, "通过", true);
                SetResponseDetails(defaultResult, "", true);
                return defaultResult;
            }

            var scope = GetPageNumbersForCategory(CheckItemParamsDto!.CategoryRange);
            // FirstOrDefault yields null when no tender info has IsLeadingUnit set to true.
            var validResult = Project.GetTenderInfos(Project.TenderMainBody, Project.ProjType).Where(c => c.IsLeadingUnit == true).FirstOrDefault();
            var result = Project.TenderMainTextPdfOperate?.ContainTextHighlight(CheckItemParamsDto.Pattern, new List<string> { validResult.TendererName}, MatchMode.ExactMatch, scope);
            if (result == null)
            {
                return new ResponseInfoDto();
            }
            // The ternaries leave the name and credit code blank when no leading unit was found.
            result.TenderContent = $"牵头投标单位:{(validResult != default ? validResult.TendererName : "")}（统一社会信用代码：{(validResult != default ? validResult.CreditCode : "")}）\r\n";
            SetResponseDetails(result, result!.Message, false);
            return result ?? new ResponseInfoDto();
        }

        /// <summary>
        /// Hides the inherited lookup. It pairs each item of the requested column with the "是否牵头单位"
        /// item at the same position, and returns the one paired with the first "是". It returns
        /// null when the body is missing, the two counts differ or no item is flagged.
        /// </summary>
        public new IEnumerable<XElement>? GetTenderDatasByColumn(string columnCode)
        {
            if (Project!.TenderMainBody == null)
            {
                return null;
            }
            var columns = Project!.TenderMainBody?.Descendants("数据列子目").Where(c => c.Attribute("数据列代码")?.Value == columnCode);
            var leadingColumns = Project!.TenderMainBody?.Descendants("数据列子目").Where(c => c.Attribute("数据列名称")?.Value == "是否牵头单位");
            // Pairing by position needs both sequences to be the same length; any mismatch gives
            // null.
            if (columns?.Count() == leadingColumns?.Count())
            {
                var flag = leadingColumns?.FirstOrDefault(c => c.Value == "是");
                if (flag != null)
                {
                    // For flags "否","是","否", the index is 1, so the second item of the requested
                    // column is returned.
                    var index = leadingColumns?.ToList().IndexOf(flag);
                    if (index != null && index > -1)
                    {
                        var column = columns?.ElementAt((int)index);
                        if (column != null)
                        {
                            return new List<XElement> { column! };
                        }
                    }
                }
            }
            return null;
        }


    }
}
