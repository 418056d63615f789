/*
 * Compares the number of rows in the subcontract plan table of the tender XML with the allowed
 * maximum read from bid data. When there are more rows than allowed, each row beyond the limit is
 * highlighted in the tender PDF and the item gets an over-limit message. When Ext1 is set and its
 * bid item is not "是", the check passes as not applicable. GetTenderSubContractCount supplies the
 * rows, and both counts appear in the response text.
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
    public class SubContractQuantityCheckItem : CheckItem
    {
        public SubContractQuantityCheckItem()
        {
        }

        public SubContractQuantityCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }

        public override ResponseInfoDto Check()
        {
            if (!string.IsNullOrEmpty(CheckItemParamsDto.Ext1) && Project.GetBidDataByItem(Common.Utils.TranslateCode(CheckItemParamsDto.Ext1,Project.ProjType)) != "是")
            {
                var requlst = GetResponseInfo(sResMsg: "通过");
                requlst.BidContent = "根据招标文件，此条不适用。";
                SetResponseDetails(requlst);
                return requlst;
            }
            var returnItem = GetResponseInfo(sResMsg: "通过");
            // The bid data value is converted to an int and used as the upper limit.
            var subContractCountTender = ObjectConvert.ToInt(Project.GetBidDataByItem(Common.Utils.TranslateCode(CheckItemParamsDto.CheckContent,Project.ProjType)));

            var subContractCountProject = GetTenderSubContractCount(Project.TenderMainBody);

            #region 是否超额
            // For example, a limit of 2 with 4 rows highlights the rows at indexes 2 and 3.
            if (subContractCountTender < subContractCountProject.Count())
            {
                var pageNumbers = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);

                #region 数量超额
                for (int i = subContractCountTender; i < subContractCountProject.Count(); i++)
                {
                    var descants = subContractCountProject.ElementAt(i).Descendants();
                    // Every character of each descendant's value is joined with "\s*", so line
                    // breaks or spaces between characters in the PDF text still match. Backslashes
                    // are doubled first.
                    string fuzyText = string.Join("\\s*", descants.SelectMany(c => c.Value).Select(c => c.ToString().Replace("\\", "\\\\")));

                    // returnItem is replaced on each pass, so the response from the last
                    // highlighted row is the one kept.
                    returnItem = Project.TenderMainTextPdfOperate?.HighlightText(fuzyText, i.ToString(), pageNumbers) ?? returnItem;
                }
                // The message is set after the loop, so it replaces any message that came from a
                // highlight.
                returnItem.Message = $"{(Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "")}投标XML文件中拟分包单位数量超出招标文件规定上限;\r\n";
                #endregion
            }
            returnItem.TenderContent = $"{(Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "")}投标正文PDF：“拟分包计划表”数量为{subContractCountProject.Count()}。";
            returnItem.BidContent = $"招标文件分包单位数量上限：{subContractCountTender}";
            #endregion

            SetResponseDetails(returnItem);
            return returnItem ?? new ResponseInfoDto();
        }

        /// <summary>
        /// Returns the row elements of the subcontract plan table, or an empty list when the table
        /// is absent.
        /// </summary>
        protected IEnumerable<XElement> GetTenderSubContractCount(XElement tenderMainBody)
        {
            var subContract = tenderMainBody.Descendants("数据表子目").FirstOrDefault(c => c.Attribute("数据表名称")?.Value == Utils.TranslateCode("拟分包计划表", Project.ProjType));
            return subContract?.Descendants("数据行子目") ?? new List<XElement>();
        }
    }
}
