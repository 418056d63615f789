/*
 * Checks a consortium tender by looking for configured column values in the main tender PDF. A
 * tender that is not a consortium passes at once. Otherwise Check reads the values of the
 * CheckContent column and searches them with MatchMode.Common, only on the pages of the configured
 * category range. Unlike the base check, it uses looser matching and does not list member units.
 */
using System.Collections.Generic;
using Common;
using Newtonsoft.Json.Linq;
using System.Linq;
using BidVerificationCore.Base;
using RENLAVIK.ModelsDto;

namespace BidVerificationCore.CheckItems
{
    public class UnionDivisonCheckItem : UnionTenderCheckItem
    {
        public UnionDivisonCheckItem()
        {
        }

        public UnionDivisonCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }
        public override ResponseInfoDto? Check()
        {
            // Any flag value other than "是", including null, takes the default pass path.
            if (Project!.GetTenderDataByItemName(Utils.TranslateCode("是否联合体", Project.ProjType)) != "是")
            {
                ResponseInfoDto defaultResult = GetResponseInfo(CheckItemParamsDto!.CheckItemName, "通过", true);
                SetResponseDetails(defaultResult, "", true);
                return defaultResult;
            }
            List<int>? scope = GetPageNumbersForCategory(CheckItemParamsDto!.CategoryRange);
            // A missing column gives an empty list rather than null, so the search still runs.
            var result = Project.GetTenderDatasByColumn(Utils.TranslateCode(CheckItemParamsDto.CheckContent, Project.ProjType))?.Select(c => c.Value).ToList() ?? new List<string>();
            var functionResult = Project.TenderMainTextPdfOperate?.ContainTextHighlight(CheckItemParamsDto.Pattern, result, MatchMode.Common, scope);

            if (functionResult != null)
                SetResponseDetails(functionResult, functionResult.Message, true);
            // With no PDF operator, an empty response is returned and no details are set.
            return functionResult ?? new ResponseInfoDto();
        }
    }
}
