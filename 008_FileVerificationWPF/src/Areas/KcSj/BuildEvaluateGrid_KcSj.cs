/*
 * Builds the WPF grids of a review sheet by choosing, in each of four overridden entry points,
 * between two families of table builders inherited from BuildEvaluateBuss. Each method first
 * passes the project's current update version and the label "2020年集团解释" to
 * FormatHelper.SortIdxCompare. A true result selects the _NewVersion or _PSFF builder, and a false
 * one selects the older builder. The two detail methods then use tabId to pick a template id and a
 * subset of rows filtered by SortCode, while the two primary methods ignore tabId. Every builder
 * draws into the supplied Grid GridTb.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas.KcSj
{
    public partial class BuildEvaluateGrid_KcSj : BuildEvaluateBuss
    {  
        /// <summary>
        /// 生成勘测技术审查单细表
        /// </summary>
        public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, 
            ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb,string tabId="")
        {
            // All four methods use this same test, with false as the third argument. A true result
            // takes the newer-builder branch.
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "2020年集团解释", false)) ////生成26版
            {
                // ViewModel is set before any builder runs, so the inherited builder can reach the
                // detail view model. It is assigned even when tabId matches no branch.
                ViewModel = detailVm;
                // Tabs C1 to C4 all pass "C1" as the template id and differ only in the SortCode
                // filter, the label and the last flag. A tabId outside C1–C4 and B5, including the
                // default empty string, builds nothing.
                if (tabId == "C1")
                {
                    // Rows with SortCode "*" are kept on every C tab. C1 also keeps D1, F1, G1 and
                    // H1, so a row coded D2, for example, is left out.
                    CreateKcSjKcjsTable_NewVersion(GridTb, "C1", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "*" ||
                                                                         x.SortCode == "D1" || x.SortCode == "F1" || x.SortCode == "G1" || x.SortCode == "H1").ToList(), false, "桩基地", false);
                }
                else if (tabId == "C2")
                {
                    // C2 keeps "*", F2 and G2 rows. Apart from the filter, only the label string
                    // differs from the C1 call.
                    CreateKcSjKcjsTable_NewVersion(GridTb, "C1", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "*" ||
                                                                           x.SortCode == "F2" || x.SortCode == "G2").ToList(), false, "桩基坝", false);
                }
                else if (tabId == "C3")
                {
                    // C3 and C4 pass true as the last argument, while C1 and C2 pass false.
                    CreateKcSjKcjsTable_NewVersion(GridTb, "C1", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "*" ||
                                                                           x.SortCode == "F3" || x.SortCode == "G3").ToList(), false, "桩基墩", true);
                }
                else if(tabId == "C4")
                {
                    CreateKcSjKcjsTable_NewVersion(GridTb, "C1", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "*" ||
                                                                        x.SortCode == "F4" || x.SortCode == "G4").ToList(), false, "涵洞", true);
                }
                else if (tabId == "B5")
                {
                    // B5 uses its own template id and takes no "*" rows. It is the only tab that
                    // passes true as the flag right after the row list.
                    CreateKcSjKcjsTable_NewVersion(GridTb, "B5", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "D7" ||
                                                                         x.SortCode == "F7" || x.SortCode == "H7").ToList(), true, "隧道", false);
                }
            }
            else
            {
                ViewModel = detailVm;
                if (tabId == "C1")
                {
                    // The older builder takes no label argument. Here C1 keeps D1, F1 and G1 but
                    // not H1, unlike the newer branch.
                    CreateKcSjKcjsTable(GridTb, "C1", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "*" ||
                                                                        x.SortCode == "D1" || x.SortCode == "F1" || x.SortCode == "G1").ToList(), false, false);
                }
                else if (tabId == "C2")
                {
                    CreateKcSjKcjsTable(GridTb, "C1", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "*" ||
                                                                    x.SortCode == "F2" || x.SortCode == "G2").ToList(), false, false);
                }
                else if (tabId == "C3")
                {
                    // As in the newer branch, C3 and C4 set the last flag to true.
                    CreateKcSjKcjsTable(GridTb, "C1", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "*" ||
                                                                     x.SortCode == "F3" || x.SortCode == "G3").ToList(), false, true);
                }
                else if (tabId == "C4")
                {
                    CreateKcSjKcjsTable(GridTb, "C1", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "*" ||
                                                                x.SortCode == "F4" || x.SortCode == "G4").ToList(), false, true);
                }
                else if(tabId == "B5")
                {
                    // B5 keeps only D7, F7 and H7 rows and sets the flag after the list to true,
                    // as in the newer branch.
                    CreateKcSjKcjsTable(GridTb, "B5", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "D7" || x.SortCode == "F7" || x.SortCode == "H7").ToList(), true, false);
                }
            }
        }
        /// <summary>
        /// 生成勘测技术审查单-施工标
        /// </summary>
        public override void BuildDetailEvaluateSwbGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId="")
        {
            // This is the same version test as in the detail grid. When it holds, tabId is not
            // consulted at all.
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "2020年集团解释", false)) ////生成26版
            {
                // The newer construction-bid builder receives the whole detailTable unfiltered,
                // always with template id "E1" and both flags false.
                CreateSjZbSDetailTable_NewVersion(GridTb, "E1", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable, false, false);
            }
            else
            {
                ViewModel = detailVm;
                // E1, E2 and E3 share template "E1" and the same filter on "*", DT, FT and HT. The
                // only difference among them is that E3 sets the last flag to true.
                if (tabId == "E1")
                {
                    CreateSjZbSDetailTable(GridTb, "E1", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "*" ||
                                                           x.SortCode == "DT" || x.SortCode == "FT" || x.SortCode == "HT").ToList(), false, false);
                }
                else if (tabId == "E2")
                {
                    CreateSjZbSDetailTable(GridTb, "E1", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "*" ||
                                                        x.SortCode == "DT" || x.SortCode == "FT" || x.SortCode == "HT").ToList(), false, false);
                }
                else if (tabId == "E3")
                {                    
                    CreateSjZbSDetailTable(GridTb, "E1", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "*" ||
                                    x.SortCode == "DT" || x.SortCode == "FT" || x.SortCode == "HT").ToList(), false, true);
                }
                else if (tabId == "E4")
                {
                    // E4 keeps the same rows but uses template "E4", and it sets the first flag to
                    // true instead of the last.
                    CreateSjZbSDetailTable(GridTb, "E4", prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SortCode == "*" ||
                                                              x.SortCode == "DT" || x.SortCode == "FT" || x.SortCode == "HT").ToList(), true, false);
                }
            }
        }
  
        /// <summary>
        /// 生成勘测技术审查单总表
        /// </summary>
        public override void BuildPrimaryEvaluateGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            // The primary sheet ignores tabId. Both branches hand primaryEvaElement to the builder
            // along with the full, unfiltered detailTable.
            if(FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "2020年集团解释", false)) ////生成26版
            {
                // The final false is the only argument that differs from the matching call in
                // BuildPrimaryEvaluateSwbGrid, which passes true.
                CreateKcZbPrimaryTable_PSFF(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable, false);
            }
            else
            {
                // The older builder takes no flag, so on versions failing the test this call
                // receives exactly the same arguments as the one in BuildPrimaryEvaluateSwbGrid.
                CreateKcZbPrimaryTable(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
            }
        }

        /// <summary>
        /// 生成勘测技术审查单总表-施工造标
        /// </summary>
        public override void BuildPrimaryEvaluateSwbGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "2020年集团解释", false)) ////生成26版
            {
                // This call is identical to the one in BuildPrimaryEvaluateGrid except that the
                // last argument is true.
                CreateKcZbPrimaryTable_PSFF(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable, true);
            }
            else
            {
                CreateKcZbPrimaryTable(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
            }

        }
    }
}
