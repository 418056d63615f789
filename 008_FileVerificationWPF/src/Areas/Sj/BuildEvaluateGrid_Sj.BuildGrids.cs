/*
 * Picks which routine fills a WPF Grid for the Sj area, based on the project's current update
 * version and, for the detail grid, on the tab being shown. The detail method stores the view
 * model and works out two version flags. For each tab it then filters the detail rows by sheet
 * index and hands them, with the XML element and project info, to one of three builders. The two
 * primary methods make one version test and choose between two builders, passing the whole row
 * collection unfiltered.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.WPF.ViewModel;
using FileVerification.Model;
using System.Windows.Controls;
using System.Windows;

namespace FileVerification.WPF.Areas.Sj
{
    public partial class BuildEvaluateGrid_Sj : BuildEvaluateBuss
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BuildDetailEvaluateSwbGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
            // This is set before the tab switch, so it is stored even when tabId matches no case
            // and nothing is built.
            ViewModel = detailVm;
            // True only when both comparisons hold. The current version is compared with
            // NewStand_Version and then, with the arguments reversed, with NewStand_Version_1_1,
            // so it is tested against two bounds.
            bool isNewVersion = FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, SjConst.NewStand_Version)
                && FormatHelper.SortIdxCompare(SjConst.NewStand_Version_1_1, detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion);
            // This flag is read only after isNewVersion is false. When both flags are true, the
            // NewVersion builder wins and the 1_12 builder is skipped.
            bool isNewVersion2 = FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, SjConst.NewStand_Version_1_12);
            // Within each tab all three branches pass the same row actions (the view model's
            // AddRow, DeleteRow, AddChildRow, ExcuteHandle) and differ only in the builder called.
            switch (tabId)
            {
                // Tab ids map to sheet indices 1, 2 and 3. An empty or unknown tabId, including
                // the default, matches no case, so this method builds nothing.
                case DetailConst.SjzbTabId:
                    if (isNewVersion)
                    {
                        // ToList takes the rows whose SheetIndex is "1" at this moment. If none
                        // match, the builder still gets an empty list. The last argument names the
                        // record kind, which is Zbly for this tab.
                        CreateSjZbSDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SheetIndex == "1").ToList(), TechReviewRecord.Zbly);
                        return;
                    }
                    else if (isNewVersion2)
                    {
                        CreateSjZbSDetailTable_1_12(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SheetIndex == "1").ToList(), TechReviewRecord.Zbly);
                        return;
                    }
                    else
                    {
                        // On this tab and on SjzbTabId2, the older builder gets null instead of a
                        // record name.
                        CreateSjZbSDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SheetIndex == "1").ToList(), null);
                        return;
                    }
                case "SjzbTabId2":
                    if (isNewVersion)
                    {
                        CreateSjZbSDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SheetIndex == "2").ToList(), TechReviewRecord.Zbys);
                        return;
                    }
                    else if (isNewVersion2)
                    {
                        CreateSjZbSDetailTable_1_12(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SheetIndex == "2").ToList(), TechReviewRecord.Zbys);
                        return;
                    }
                    else
                    {
                        CreateSjZbSDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SheetIndex == "2").ToList(), null);
                        return;
                    }
                case "SjzbTabId3":
                    if (isNewVersion)
                    {
                        CreateSjZbSDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SheetIndex == "3").ToList(), "Zbqt");
                        return;
                    }
                    else if (isNewVersion2)
                    {
                        CreateSjZbSDetailTable_1_12(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SheetIndex == "3").ToList(), "Zbqt");
                        return;
                    }
                    else
                    {
                        // Unlike the first two tabs, this tab passes the literal "Zbqt" to every
                        // builder, the older one included.
                        CreateSjZbSDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(x => x.SheetIndex == "3").ToList(), "Zbqt");
                        return;
                    }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BuildPrimaryEvaluateGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            // This is a single comparison with no NewStand_Version_1_1 or 1_12 check, so any
            // version that passes it uses the NewVersion builder. tabId is ignored here.
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, SjConst.NewStand_Version))
            {
                // No AddChildRow action is passed to the primary builders.
                CreateSjZbPrimaryTable_NewVersion(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
                return;
            }
            CreateSjZbPrimaryTable(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BuildPrimaryEvaluateSwbGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            // This uses the same version test and builders as BuildPrimaryEvaluateGrid. Unlike the
            // detail method, neither primary method sets ViewModel.
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, SjConst.NewStand_Version))
            {
                CreateSjZbPrimaryTable_NewVersion(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
                return;
            }
            CreateSjZbPrimaryTable(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable);
        }
    }
}
