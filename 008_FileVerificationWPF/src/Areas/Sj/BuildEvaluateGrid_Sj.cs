/*
 * Builds the detail evaluation grid for one tab of the construction technical management forms by
 * choosing a table builder from the tab id and the project's current update version. The override
 * stores the view model and works out two version flags once. For the matched tab it filters the
 * shared detail rows down to one SortNbr and passes them, with the target Grid, the evaluation XML
 * element and the project info, to a single builder. Tabs come in pairs: ids ending in "_s" go to
 * the CreateSjZbS builders, and the others go to the CreateSjZb builders.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Business;
using System.Runtime.CompilerServices;


namespace FileVerification.WPF.Areas.Sj
{
    /// <summary>
    /// 建设工程施工技术管理资料用表
    /// </summary>
    public partial class BuildEvaluateGrid_Sj : BuildEvaluateBuss
    {
        /// <summary>
        /// NoInlining keeps this override as its own frame at run time, so the JIT never folds it
        /// into a caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, System.Windows.Controls.Grid GridTb, string tabId = "")
        {
            // Stored before the switch, so it is set even when tabId matches no case, as with the
            // default empty string.
            this.ViewModel = detailVm;
            // True only when both SortIdxCompare calls return true: the current update version
            // against "2019", and SortConstant.Constructed against the current update version.
            // Every versioned case tests it before isNotConError, so when both flags are true the
            // NewVersion builder wins.
            var isNewVersionEualte = detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion.SortIdxCompare("2019", false) && SortConstant.Constructed.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, false);
            // Selects the _1_12 builders only when isNewVersionEualte is false; when both flags
            // are false the plain builder runs.
            var isNotConError = detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion.SortIdxCompare("2011", false);
            // An unmatched tabId calls no builder, so GridTb is left untouched by this method.
            switch (tabId)
            {
                #region 建设工程施工技术管理资料用表
              
                // tab7, tab10 and tab11 and their "_s" forms share the same three-way choice, and
                // only the SortNbr filter and the last key string differ. For example, a project
                // where only the "2011" comparison holds gets CreateSjZbDetailTable_1_12 with the
                // rows whose SortNbr is exactly "TAB7_1_2" and the key "TAB7_1a".
                case "tab7":
                    if (isNewVersionEualte)
                    {
                        // Where with ToList builds a new list holding only exact SortNbr matches,
                        // so when nothing matches the builder gets an empty list, not null. Every
                        // call in this method passes the same four strings after prjInfo.
                        CreateSjZbDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB7_1_1").ToList(), "TAB7_1a");
                    }
                    else if (isNotConError)
                    {
                        CreateSjZbDetailTable_1_12(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB7_1_2").ToList(), "TAB7_1a");
                    }
                    else
                    {
                        // The plain builder receives null as its last argument, while both
                        // versioned builders get a key such as "TAB7_1a".
                        CreateSjZbDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB7_1").ToList(), null);
                    }
                    break;
                // The "_s" tabs use the CreateSjZbS builders, and their version keys also end in
                // "_s".
                case "tab7_s":
                    if (isNewVersionEualte)
                    {
                        CreateSjZbSDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB7_1_1_1").ToList(), "TAB7_1a_s");
                    }
                    else if (isNotConError)
                    {
                        CreateSjZbSDetailTable_1_12(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB7_1_2_1").ToList(), "TAB7_1a_s");
                    }
                    else
                    {
                        CreateSjZbSDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB7_1_1").ToList(), null);
                    }
                    break;
                case "tab10":
                    if (isNewVersionEualte)
                    {
                        CreateSjZbDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB10_1").ToList(), "TAB10_1a");
                    }
                    else if (isNotConError)
                    {
                        CreateSjZbDetailTable_1_12(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB10_1_1").ToList(), "TAB10_1a");
                    }
                    else
                    {
                        CreateSjZbDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB10_1_1").ToList(), null);
                    }
                    break;
                case "tab10_s":
                    if (isNewVersionEualte)
                    {
                        CreateSjZbSDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB10_1_2_1").ToList(), "TAB10_1a_s");
                    }
                    else if (isNotConError)
                    {
                        CreateSjZbSDetailTable_1_12(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB10_1_1_1").ToList(), "TAB10_1a_s");
                    }
                    else
                    {
                        CreateSjZbSDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB10_1_1_1").ToList(), null);
                    }
                    break;
                case "tab11":
                    if (isNewVersionEualte)
                    {
                        CreateSjZbDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB11_1").ToList(), "TAB11_1a");
                    }
                    else if (isNotConError)
                    {
                        CreateSjZbDetailTable_1_12(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB11_1_1").ToList(), "TAB11_1a");
                    }
                    else
                    {
                        CreateSjZbDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB11_1_1").ToList(), null);
                    }
                    break;
                case "tab11_s":
                    if (isNewVersionEualte)
                    {
                        CreateSjZbSDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB11_1_1_1").ToList(), "TAB11_1a_s");
                    }
                    else if (isNotConError)
                    {
                        CreateSjZbSDetailTable_1_12(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB11_1_2_1").ToList(), "TAB11_1a_s");
                    }
                    else
                    {
                        CreateSjZbSDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB11_1_1_1").ToList(), null);
                    }
                    break;
                // tab12 ignores both version flags and always uses the NewVersion builder.
                case "tab12":
                    CreateSjZbDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB12_1").ToList(), "TAB12_1a");
                    break;
                case "tab12_s":
                    // Mirrors tab12 with the S builder, rows whose SortNbr is "TAB12_1_2_1" and
                    // the key "TAB12_1a_s".
                    CreateSjZbSDetailTable_NewVersion(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable.Where(e => e.SortNbr == "TAB12_1_2_1").ToList(), "TAB12_1a_s");
                    break;
                    #endregion
            }
        }
    }
}
