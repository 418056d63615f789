/*
 * Marks the technical solution item as waiting for the evaluators' confirmation when the
 * evaluation method contains "经评审的合理低价法". Otherwise it passes as not applicable. In both cases the
 * detail page is the first page of the configured category range.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BidVerificationCore.CheckItems
{
    public class TechSolutionCheckItem : CheckItem
    {
        public TechSolutionCheckItem()
        {
        }

        public TechSolutionCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }

        public override ResponseInfoDto Check()
        {
            List<int> pageNumbers = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);
            var result = GetResponseInfo("", "通过");
            // This is a substring test, so any method name that contains this text counts.
            if (Project.EvaluationMethod.Contains("经评审的合理低价法")) {
                result = GetResponseInfo("", "待评委确认", true,null,Common.CheckStatus.WaitConfirm);
            }
            else
            {
                result.BidContent = "根据招标文件，此条不适用。";
            }

            // The first page found for the category range becomes the only detail entry.
            result.CheckDetails = new List<CheckDetailDto>()
            {
                new CheckDetailDto()
                {
                    Page = pageNumbers[0],
                    Text = ""
                }
            };
            SetResponseDetails(result);
            return result ?? new ResponseInfoDto();

        }
    }
}
