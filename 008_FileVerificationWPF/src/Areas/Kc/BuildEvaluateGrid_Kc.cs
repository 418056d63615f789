/*
 * Picks which table builder fills a WPF Grid for the Kc area's detailed and first-round evaluation
 * tabs, based on the project's current update version and, for detailed evaluation, the tab id.
 * Each public override computes version flags with FormatHelper.SortIdxCompare, then hands the
 * grid, the XML evaluation element, project info and row data to one inherited Create… method.
 * Only BuildDetailEvaluateGrid stores the view model on the shared ViewModel member.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Common;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace FileVerification.WPF.Areas.Kc
{
    public partial class BuildEvaluateGrid_Kc : BuildEvaluateBuss
    {
        #region 详细评估


        /// <summary>
        /// NoInlining stops the JIT from inlining this method into its callers. An unknown tabId,
        /// including the default empty string, builds nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, String tabId = "")
        {
            // Stores the view model in the inherited ViewModel member before any table is built;
            // the other three methods here leave that member unchanged.
            ViewModel = detailVm;
            // True only when both comparisons return true: current version against VERSION_1_11_4,
            // then VERSION_1_10_0 against the current version, with the arguments in reversed
            // order.
            var versionNv = FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, ZbVersionConst.VERSION_1_11_4, false) && FormatHelper.SortIdxCompare(ZbVersionConst.VERSION_1_10_0, detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, false);
            // A single comparison against VERSION_1_9. It matters only when versionNv is false.
            var version19 = FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, ZbVersionConst.VERSION_1_9, false);
            // The three tab branches pass the same four handler-name strings to every builder;
            // they differ in the builder family and the rows passed.
            if (tabId == "KcnSqxDetailEvaTab")
            {
                // versionNv is checked before version19, so when both flags are true the
                // _NewVersion builder wins.
                if (versionNv)
                {
                    // Passes only the rows whose ArticlePid is "KcnSqx", copied into a new List by
                    // ToList, so the builder never works on the shared thread-safe collection
                    // itself.
                    CreateKcZbSDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(d => d.ArticlePid == "KcnSqx").ToList());
                }
                else if (version19)
                { 
                    CreateKcZbSDetailTable_1_9(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(d => d.ArticlePid == "KcnSqx").ToList());
                } 
                else
                {
                    CreateKcZbSDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(d => d.ArticlePid == "KcnSqx").ToList());
                }
            }
            else if (tabId == "KcMsDetailEvaTab")
            {
                // Same version precedence as the branch above, using the CreateKcZbDetailTable
                // family.
                if (versionNv)
                {
                    // Passes only the rows whose ArticlePid is "KcMs".
                    CreateKcZbDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(d => d.ArticlePid == "KcMs").ToList());
                }
                else if (version19)
                {
                    CreateKcZbDetailTable_1_9(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(d => d.ArticlePid == "KcMs").ToList());
                }
                else
                {
                    CreateKcZbDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(d => d.ArticlePid == "KcMs").ToList());
                }
            }
            else if (tabId == "KcZbSwbTab")
            {
                // Unlike the other two tabs, the Swb builders receive the whole unfiltered
                // collection.
                if (versionNv)
                {
                    CreateKcZbDetailSwbTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
                }
                else if (version19)
                {
                    CreateKcZbDetailSwbTable_1_9(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
                }
                else
                {
                    CreateKcZbDetailSwbTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
                }
            }
        }

        /// <summary>
        /// Makes the same version choice as the KcZbSwbTab branch of BuildDetailEvaluateGrid, but
        /// ignores tabId and does not set ViewModel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BuildDetailEvaluateSwbGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, String tabId = "")
        {
            // Same two-comparison test as in BuildDetailEvaluateGrid; it must match that test to
            // route versions the same way.
            var versionNv = FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, ZbVersionConst.VERSION_1_11_4, false) && FormatHelper.SortIdxCompare(ZbVersionConst.VERSION_1_10_0, detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, false);
            var version19 = FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, ZbVersionConst.VERSION_1_9, false);
            // As above, the _NewVersion builder takes precedence over the 1_9 builder.
            if (versionNv)
            {
                CreateKcZbDetailSwbTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
            }
            else if (version19)
            {
                CreateKcZbDetailSwbTable_1_9(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);

            }
            else
            {
                CreateKcZbDetailSwbTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
            }
        }

        #endregion

        #region 首轮计划评估
        /// <summary>
        /// Uses one comparison against VERSION_1_11_4 and has no 1_9 or 1_10_0 case; tabId is not
        /// read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BuildPrimaryEvaluateGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, String tabId = "")
        {
            // When this comparison returns true the _NewVersion builder runs; any other result
            // falls back to CreateKcZbPrimaryTable.
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, ZbVersionConst.VERSION_1_11_4, false))
            {
                // The three single-character strings are passed to the builder as fixed arguments;
                // both branches use the same values.
                CreateKcZbPrimaryTable_NewVersion(GridTb, primaryEvaElement, prjInfo, "段", "项", "号", detailTable);
            }
            else
            {
                CreateKcZbPrimaryTable(GridTb, primaryEvaElement, prjInfo, "段", "项", "号", detailTable);
            }
                
        }



        /// <summary>
        /// Has the same body as BuildPrimaryEvaluateGrid, so the Swb and non-Swb first-round grids
        /// are built by the same builder for a given version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BuildPrimaryEvaluateSwbGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, String tabId = "")
        {
            // Same single VERSION_1_11_4 comparison as in BuildPrimaryEvaluateGrid.
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, ZbVersionConst.VERSION_1_11_4, false))
            {
                CreateKcZbPrimaryTable_NewVersion(GridTb, primaryEvaElement, prjInfo, "段", "项", "号", detailTable);
            }
            else
            {
                CreateKcZbPrimaryTable(GridTb, primaryEvaElement, prjInfo, "段", "项", "号", detailTable);
            }
                
        }
        #endregion

    }


}
