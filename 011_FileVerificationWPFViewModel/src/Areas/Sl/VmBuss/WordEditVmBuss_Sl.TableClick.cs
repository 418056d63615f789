/*
 * Handles table-related actions for the Sl area's Word editing view model. TableClick resolves a
 * clicked bookmark against the file's table validation list and picks a dialog by bookmark name.
 * When that dialog returns true, it asks the editor to reload its edit info. HgfzInit derives two
 * count fields from one project info value, and IsTableHide empties two tables unless a particular
 * evaluation method is chosen. GetJsbDetailEvaluateTable_SlZb builds the p0e0200 technical
 * evaluation table as a WordDataTable. IsTableHide and the table builder both read the same
 * "工程建设项目评标办法" project info entry, so the method chosen there decides both whether p0e0200 is
 * emptied and which layout it gets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.WPF.ViewModelBase.Common;
using System.Runtime.CompilerServices;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    public partial class WordEditVmBuss_Sl : FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase
    {
        /// <summary>
        /// Returns true after calling ReloadEditInfo when the opened dialog reports true. Returns
        /// false for unknown or disabled bookmarks and when the dialog is cancelled. The three
        /// blocked cases in the default branch show a warning and return true without opening a
        /// dialog or reloading.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {//表格点击动作方法

            // Nullable because dialog results are bool?; only an explicit true counts as saved at
            // the end.
            bool? ifSave = false;
            // This bookmark is handled before the validation lookup, so it opens the upload dialog
            // even without a matching TableValidateList entry.
            if (bookMarkName == "gzyjsFile")
            {//工作经验上传
                var vm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                ifSave = WindowManager.ShowDialog(vm);
            }
            else
            {
                // Anything from the first '#' onward is dropped, so "pddNum_bolt#2" is looked up
                // and switched on as "pddNum_bolt".
                if (bookMarkName.Contains("#"))
                {
                    bookMarkName = bookMarkName.Split(new string[] { "#" }, StringSplitOptions.None)[0];
                }
                // Lookup falls back in order: BookMarkName, then BookMarkNameBolt, then
                // CompatibleId; the first match found wins.
                var validateInfo = prjFileInfo.TableValidateList.FirstOrDefault(p => p.BookMarkName == bookMarkName);
                if (validateInfo == null)
                {
                    validateInfo = prjFileInfo.TableValidateList.FirstOrDefault(p => p.BookMarkNameBolt == bookMarkName);
                }
                if (validateInfo == null)
                {
                    validateInfo = prjFileInfo.TableValidateList.FirstOrDefault(p => p.CompatibleId == bookMarkName);//兼容格式
                }

                // A missing entry or an IsEnabled of "0" ends the click with no dialog and no
                // reload.
                if (validateInfo == null || validateInfo.IsEnabled == "0")
                {
                    return false;
                }
                var tableView = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                ProjectEditInfo info = prjFileInfo.GetEditInfo();
                // The switch uses the trimmed name, so suffixed bookmarks reach the same case as
                // their base name.
                switch (bookMarkName)
                {
                    case "bzrjlFile":
                        // Here the dialog is bound to a fixed table key instead of the validation
                        // entry's PId and Id.
                        tableView.Init(info, "上传附件", "gglbFile", "");
                        ifSave = WindowManager.ShowDialog(tableView);
                        break;
                    case "bzrjlFile_free":
                        tableView.Init(info, "上传免费附件", "gglbFile_free", "");
                        ifSave = WindowManager.ShowDialog(tableView);
                        break;
                    case "sbjsczh_bolt":
                    case "pddNum_bolt":
                    case "PddFileNum5_8":
                    case "PddFileNum5_8_bolt":
                    case "pddNum_8_bolt":
                        // None of these case labels contain '-', so the split passes the whole
                        // bookmark name; the entry's PId and Id identify the table.
                        var hvm = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>();
                        hvm.Init(bookMarkName.Split('-')[0], validateInfo.PId, validateInfo.Id);
                        ifSave = WindowManager.ShowDialog(hvm);
                        break;
                    case "p091500_special":
                        var cvm = VmBussFactory.CreateCustTableViewModel(prjFileInfo.TemplateFileType);
                        cvm.Init(info, new ProjectInfoTabParam() { TabId = "p091500", TabName = "p091500_special" });
                        // Shown in a fixed 900 by 556 window rather than through WindowManager.
                        ifSave = EmptyWindowViewModel.ShowDialog(cvm, 900, 556);
                        break;
                    default:
                        // The checks below match by substring; "bdPcStageFile" is not caught by
                        // this first one because Contains is case-sensitive.
                        if (bookMarkName.Contains("pcStageFile"))
                        {//保证金
                            var pcFile = prjFileInfo.ProjectInfoList.Any(p => p.InfoKey == "精密仪器保证金");
                            if (pcFile)
                            {
                                MessageBoxService.Warning("该项目类型不允许上传自己编制的投标保证金格式");
                                return true;
                            }
                        }
                        if (bookMarkName.Contains("bdPcStageFile"))
                        {
                            var pcFile = prjFileInfo.ProjectInfoList.Any(p => p.InfoKey == "政府采购方式");
                            if (pcFile)
                            {
                                MessageBoxService.Warning("政府采购方式的流程不允许自行编制投标保证金");
                                return true;
                            }
                        }
                        // This bookmark is checked twice, first against the project info list and
                        // then against the cached Word text field values; either match blocks the
                        // upload.
                        if (bookMarkName.Contains("selfWriteJsbFile"))
                        {
                            var pcFile = prjFileInfo.ProjectInfoList.Any(p => p.InfoKey == "采购方式");
                            if (pcFile)
                            {
                                MessageBoxService.Warning("该项目类型不允许上传自己编制的技术标格式!");
                                return true;
                            }
                        }
                        if (bookMarkName.Contains("selfWriteJsbFile"))
                        {
                            var cacheFile = StaticObj.WordTextFieldValueCache.Any(p => p.Key == "采购方式");
                            if (cacheFile)
                            {
                                MessageBoxService.Warning("该项目的文档内容不允许上传自己编制的技术标格式!");
                                return true;
                            }
                        }

                        // Generic path: the dialog is titled with the validation entry's Name and
                        // bound to its PId and Id.
                        tableView.Init(info, validateInfo.Name, validateInfo.PId, validateInfo.Id);
                        ifSave = WindowManager.ShowDialog(tableView);
                        break;
                }
            }
            // Reload only after a confirmed save so the editor reflects the changed table data.
            if (ifSave == true)
            {
                wordEditView.ReloadEditInfo();
            }
            return ifSave == true;
        }
        /// <summary>
        /// Writes deviationNum_8 and bzrctNum2017 into fieldContents, adding or overwriting each
        /// key. Both are derived from one count: rowCount 7 gives "5" and "2", rowCount 4 gives "2"
        /// and "无", and rowCount 2 or less gives "无" for both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HgfzInit(IDictionary<string, string> fieldContents, BidderFileInfo prjFileInfo)
        {
            // Takes the first value for this table and key from the project info list and converts
            // it with ToInt.
            int rowCount = prjFileInfo.ProjectInfoList.Where(p => p.TableId == "tab6.1" && p.Key == "3.4.1#3.4.3综合评分中投标人的商务得分部分，带星的商务评分项 如果#").Select(p => p.Value).FirstOrDefault().ToInt();//查出总数
            if (rowCount > 2)
            {
                if (fieldContents.ContainsKey("deviationNum_8"))
                {
                    fieldContents["deviationNum_8"] = (rowCount - 2).ToString();
                }
                else
                {
                    fieldContents.Add("deviationNum_8", (rowCount - 2).ToString());
                }

            }
            else if (fieldContents.ContainsKey("deviationNum_8"))
            {
                fieldContents["deviationNum_8"] = "无";
            }
            else
            {
                fieldContents.Add("deviationNum_8", "无");
            }
            // The early returns below just end the method once bzrctNum2017 is written.
            if (rowCount > 5)
            {
                if (fieldContents.ContainsKey("bzrctNum2017"))
                {
                    fieldContents["bzrctNum2017"] = (rowCount - 5).ToString();
                    return;
                }
                fieldContents.Add("bzrctNum2017", (rowCount - 5).ToString());
                return;
            }
            if (fieldContents.ContainsKey("bzrctNum2017"))
            {
                fieldContents["bzrctNum2017"] = "无";
                return;
            }
            fieldContents.Add("bzrctNum2017", "无");
        }
        /// <summary>
        /// Empties tables p0e0200 and p050100 unless the evaluation method entry equals
        /// "6.1.3通用评估法". A missing entry also empties them, because view?.Value is then null.
        /// Returns true when a table was emptied, and the clearing changes tb itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            bool ret = false;
            if (tb.Id == "p0e0200")
            {
                var view = projectInfoList.FirstOrDefault(p => p.InfoKey == "工程建设项目评标办法");
                if (view?.Value != "6.1.3通用评估法")
                {
                    tb.TabRows.Clear(); ret = true;
                }
            }
            if (tb.Id == "p050100")
            {
                var view = projectInfoList.FirstOrDefault(p => p.InfoKey == "工程建设项目评标办法");
                if (view?.Value != "6.1.3通用评估法")
                {
                    tb.TabRows.Clear(); ret = true;
                }
            }
            return ret;
        }
        /// <summary>
        /// Builds table p0e0200 from TechArticlesList, with a header row followed by one row per
        /// article, grouped by Title. When the version check passes, the work is handed to
        /// GetJsbDetailEvaluateTable_Over4_19 instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetJsbDetailEvaluateTable_SlZb(BidderFileInfo prjInfo)
        {/*水利标描述*/
            // SortIdxCompare decides between the two builders from the config update version and
            // the constant "4.23".
            if (FormatHelper.SortIdxCompare(prjInfo.UpdateVersionInfo.ConfigUpdateVersion, "4.23", true))
            {
                return GetJsbDetailEvaluateTable_Over4_19(prjInfo);
            }
            #region 无需修改的处理
            var list = prjInfo.TechArticlesList;
            var tableName = "p0e0200";
            var retTable = new WordDataTable();
            retTable.TableName = tableName;
            var tableType = prjInfo.ProjectInfoList.Where(p => p.InfoKey == "工程建设项目评标办法")
                .Select(p => p.Value).FirstOrDefault();
            bool isIn = false;
            // isIn needs both the 6.1.3 method and the presence of the unified-formula entry. Only
            // whether that key exists matters; its value is not read.
            if (tableType == "6.1.3通用评估法")
            {
                isIn = prjInfo.ProjectInfoList.Any(p => p.InfoKey == "采用技术部分2-10评分项评分公式是否统一");
            }
            else
            {
                isIn = false;
            }
            // MarkName ends in "_special" for the six-column layout and "_table" for the
            // seven-column one.
            retTable.MarkName = isIn ? tableName + "_special" : tableName + "_table";
            int[] zeroTableCellWidth;
            // Widths are indexed by column position, so their count must match the headers added
            // below. That gives 4 common columns, 1 layout column and the final column, 6 in all,
            // when isIn is true, and 4, 2 and the final column, 7 in all, otherwise.
            if (isIn)
            {
                zeroTableCellWidth = new int[] { 50, 110, 100, 200, 100, 150 };//评分公式不同且系数
            }
            else
            {
                zeroTableCellWidth = new int[] { 50, 110, 100, 200, 100, 100, 150 };//默认
            }

            // Keys are the column titles. Values stay empty except 专业类型名称, which is overwritten
            // per group. Column order follows the enumeration of the keys as added.
            IDictionary<string, string> headerr = new Dictionary<string, string>();
            headerr.Add("序号", "");
            headerr.Add("专业类型名称", "");
            headerr.Add("评审办法类别", "");
            headerr.Add("评审项目", "");

            if (isIn)
            {
                headerr.Add("评分公式系数统一的分项", "");
            }
            else
            {
                headerr.Add("评分公式统一的分项", "");
                headerr.Add("技术汇总表的评分公式", "");
            }

            headerr.Add("美亚建议的评分公式", "");
            // CellCount agrees with the width array and the header count for each layout.
            retTable.CellCount = isIn ? 6 : 7;
            var rowList = new Row();
            Cell cell = new Cell();
            int cIndex = 1;
            int rIndex = 1;
            foreach (var item in headerr)
            {
                cell = new Cell();
                cell.RowIndex = rIndex;
                cell.ColIndex = cIndex;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = zeroTableCellWidth[cIndex - 1];

                rowList.Cells.Add(cell);
                cIndex++;
            }
            rowList.IsHeader = true;
            rIndex++;
            retTable.Rows.Add(rowList);
            #endregion
            // A null list returns the header-only table.
            if (list != null)
            {
                // Each Title group gets one sequence number and one merged name cell.
                var grouplist = list.GroupBy(p => new { p.Title }).ToList();
                var num = 1;
                foreach (var item in grouplist)
                {
                    headerr["专业类型名称"] = item.Key.Title;
                    Row rowInfo = null;
                    int rowCount = 0;
                    foreach (var info in item.ToList())
                    {
                        // One Row per article is appended up front. rowInfo keeps the group's
                        // first row, and rowList ends up as the group's last row.
                        rowList = new Row();
                        if (rowCount++ == 0)
                        {
                            rowInfo = rowList;
                        }
                        retTable.Rows.Add(rowList);
                    }
                    cIndex = 1;
                    foreach (var citem in headerr)
                    {
                        if (citem.Key == "序号")
                        {
                            cell = new Cell();
                            cell.RowIndex = rIndex;
                            cell.ColIndex = cIndex;
                            cell.Style.Width = zeroTableCellWidth[0];
                            cIndex++;
                            // RowSpan is the group size minus one, for example 2 for a group of
                            // three articles; the cell sits in the group's first row.
                            cell.RowSpan = item.Count() - 1;
                            cell.OriginalValue = (num++).ToString();
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            rowInfo.Cells.Add(cell);
                            continue;
                        }
                        if (citem.Key == "专业类型名称")
                        {
                            cell = new Cell();
                            cell.RowIndex = rIndex;
                            cell.ColIndex = cIndex;
                            cell.Style.Width = zeroTableCellWidth[cIndex - 1];
                            cIndex++;
                            cell.RowSpan = item.Count() - 1;
                            cell.OriginalValue = citem.Value;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            rowInfo.Cells.Add(cell);

                            continue;
                        }
                        // Each remaining column restarts at the group's first row index and gives
                        // one cell per article. The cells are added to rowList, and their
                        // placement is carried by RowIndex and ColIndex.
                        int tempIndex = rIndex;
                        foreach (var info in item.ToList())
                        {
                            cell = new Cell();
                            switch (citem.Key)
                            {
                                case "评审项目":
                                    cell.OriginalValue = info.Name;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    break;
                                case "评审办法类别":
                                    cell.OriginalValue = info.TitleNum;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                                case "评分公式系数统一的分项":
                                    // This column is left blank in the six-column layout.
                                    cell.OriginalValue = "";
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                                case "评分公式统一的分项":
                                    cell.OriginalValue = info.ScoreLow;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                                case "技术汇总表的评分公式":
                                    cell.OriginalValue = info.ScoreHeight;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                                case "美亚建议的评分公式":
                                    cell.OriginalValue = info.FileNodeNew;
                                    // rIndex advances only here, once per article in the last
                                    // column. After a group of three starting at row 2, it is 5,
                                    // which is the next group's first row.
                                    rIndex++;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    break;
                                default:
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                            }
                            cell.RowIndex = tempIndex++;
                            cell.ColIndex = cIndex;
                            cell.Style.Width = zeroTableCellWidth[cIndex - 1];
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            rowList.Cells.Add(cell);
                        }

                        cIndex++;
                    }
                }
            }
            return retTable;
        }

    }
}
