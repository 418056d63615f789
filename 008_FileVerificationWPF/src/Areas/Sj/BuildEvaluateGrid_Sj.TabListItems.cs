/*
 * Chooses which bed-table columns to fill from an attribute of primaryEvaElement, then builds one
 * cell per chosen column for each row in rowGen and passes that row's cells and validation entries
 * to TabListItems. The other two overrides return the base-class results unchanged. Any attribute
 * value without a case of its own gets the same column set as "尺寸偏差".
 */
using FileVerification.Model;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas.Sj
{
    /// <summary>
    /// 构建审核表详情
    /// </summary>
    public partial class BuildEvaluateGrid_Sj : BuildEvaluateBuss
    {
        public override List<ProjectTable> GetRowTabEvaluteItems(int typeCount, XElement xElement, out bool DXBool)
        {
            List<ProjectTable> reviewLists = base.GetRowTabEvaluteItems(typeCount, xElement, out DXBool);

            return reviewLists;
        }

        public override TechReviewArticles GetReviewArticlesById(IList<TechReviewArticles> reviewArticles, XElement xElement)
        {
            TechReviewArticles reviewArticle = base.GetReviewArticlesById(reviewArticles, xElement);
            return reviewArticle;
        }

        public override void BuildTabListItems(List<ProjectTable> rowGen, XElement primaryEvaElement, XElement detailEvaElement)
        {
            // The attribute value picks the switch branch below, so it decides which columns each
            // generated row will contain.
            var DBMC = XmlHelper.GetXmlAttributeValue(primaryEvaElement, 2002);
            ProjectEditInfo ProjectEditInfo = PrimaryEvaluateInfo.ProjectEditInfo;
            ProjectTableInfo BedTabInfo = ProjectEditInfo.BedTabInfo;
            // The list is always replaced by one of the switch branches. Only columns whose Name
            // matches a listed name are kept, and they stay in BedTabColumns order.
            List<ProjectSpecializedInfo> bedColumns = new List<ProjectSpecializedInfo>();
            switch (DBMC)
            {
                case "尺寸偏差":
                    bedColumns = BedTabInfo.BedTabColumns.Where(a => a.Name == "编号" || a.Name == "构件区域" || a.Name == "标高" || a.Name == "构件编号" || a.Name == "X轴偏差" || a.Name == "Z轴偏差" || a.Name == "判断结果").ToList();
                    break;
                case "椭圆度异常":
                    bedColumns = BedTabInfo.BedTabColumns.Where(a => a.Name == "编号" || a.Name == "构件区域" || a.Name == "构件编号" || a.Name == "椭圆度" || a.Name == "判断结果").ToList();
                    break;
                case "连接构件偏差":
                    bedColumns = BedTabInfo.BedTabColumns.Where(a => a.Name == "编号" || a.Name == "构件区域" || a.Name == "标高" || a.Name == "构件编号" || a.Name == "编号" || a.Name == "标高" || a.Name == "安装偏心" || a.Name == "判断结果").ToList();
                    break;
                default:
                    bedColumns = BedTabInfo.BedTabColumns.Where(a => a.Name == "编号" || a.Name == "构件区域" || a.Name == "标高" || a.Name == "构件编号" || a.Name == "X轴偏差" || a.Name == "Z轴偏差" || a.Name == "判断结果").ToList();
                    break;
            }
            

            foreach (var itemRow in rowGen)
            {
                // A fresh dictionary and list are made for each row, so each TabListItems call
                // sees only the cells built for that row.
                var rows = new Dictionary<string, ProjectSpecializedInfo>();
                var valids = new List<ValidateInfo>();
                foreach (var itemColumn in bedColumns)
                {
                    // Each cell starts with an empty value and is tied to the column Id and the
                    // row's Name. The matching ValidateInfo comes back through the out parameter.
                    ProjectSpecializedInfo row = CreateBedTabRows(itemColumn.Id, itemRow.Name, string.Empty, out ValidateInfo validate);
                    // Cells are keyed by column Id, so a repeated Id overwrites the earlier cell,
                    // while valids still gets one entry per column.
                    rows[itemColumn.Id] = row;
                    valids.Add(validate);
                }
                TabListItems(primaryEvaElement, detailEvaElement, bedColumns, valids, rows);
            }
        }
    }
}
