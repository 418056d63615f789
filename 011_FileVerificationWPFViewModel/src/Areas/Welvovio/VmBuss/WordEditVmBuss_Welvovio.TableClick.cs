/*
 * Supplies the Welvovio overrides of the Word-edit business logic. It decides whether a field is
 * editable from linked validation values, and routes a click on a table bookmark to the matching
 * edit dialog. It also empties template review tables whose conditions are unmet and builds the
 * scoring-detail WordDataTable. TableClick finds a table-validation entry by bookmark name, then
 * by name, then by id. It reloads the edit view only when the dialog returns true. IsTableHide and
 * GetWelvovioDetailTable read project-info entries by field id, so their results depend on those
 * entries when they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.Common;
using Newtonsoft.Json;
using FileVerification.WPF.ViewModelBase.Buss;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace FileVerification.WPF.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio : ViewModelBase.Buss.WordeEditVmBussBase
    {
        /// <summary>
        /// 指定字段是否可以编辑
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="fieldCode"></param>
        /// <param name="validate"></param>
        /// <returns></returns>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            // A field with no LinkID is always editable. With a LinkID, it is editable only if a
            // linked validation's field has a non-empty project value that LinkValue contains.
            if (validate.LinkID.IsNotEmpty())
            {
                // Several validations may share the linked Id, and a match on any one of them is
                // enough.
                var validateInfoLinkList = prjFileInfo.ValidateList.Where(row => row.Id == validate.LinkID).ToList();
                foreach (var validateInfoLink in validateInfoLinkList)
                {
                    // Only the first project entry for each field code is compared.
                    var itemPrj = prjFileInfo.ProjectInfoList.FirstOrDefault(row => row.FieldId == validateInfoLink.FieldCode);
                    if ((itemPrj != null) && (itemPrj.Value.IsNotEmpty()) && (validate.LinkValue.Contains(itemPrj.Value)))
                    {
                        return true;
                    }

                }
                // A LinkID that matches no validation, or no qualifying value, makes the field
                // read-only.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when a dialog was confirmed or a warning was shown. The edit view is
        /// reloaded only in the first case.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // Stays null unless a dialog is shown. Null or false leads to a false return with no
            // reload.
            bool? result = null;

            if (bookMarkName == "附件")
            {
                // The attachment bookmark skips the table-validation lookup, and its dialog is
                // chosen by the template file type.
                var vm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                result = WindowManager.ShowDialog(vm);


            }
            else
            {
                // A suffix after "@@" is dropped, so "X@@2" becomes "X". The stripped name is also
                // what the switch and the substring checks below see.
                bookMarkName = bookMarkName.Contains("@@") ? bookMarkName.Split(new string[] { "@@" }, StringSplitOptions.None)[0] : bookMarkName;
                // Lookup order is bookmark name, then Name, then Id. The first hit at the earliest
                // stage wins.
                var tbValidateInfo = prjFileInfo.TableValidateList.FirstOrDefault(row => (row.BookmarkName == bookMarkName));
                if (tbValidateInfo == null)
                {
                    tbValidateInfo = prjFileInfo.TableValidateList.FirstOrDefault(row => row.Name == bookMarkName);
                }
                if (tbValidateInfo == null)
                {
                    tbValidateInfo = prjFileInfo.TableValidateList.FirstOrDefault(row => row.Id == bookMarkName);
                }
                // An unknown table, or one whose IsEnabled is the string "false", returns false
                // with no dialog. Any other IsEnabled value counts as enabled.
                if (tbValidateInfo == null || tbValidateInfo.IsEnabled == "false") return false;


                // Created before the switch but used only by the default branch.
                var vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var editInfo = prjFileInfo.GetEditInfo();
                switch (bookMarkName)
                {
                    // Only these exact names open the evaluation-table dialog, initialised with
                    // the name, the parent id and the entry id.
                    case "投标人资信业绩一般评分表":
                    case "投标人资信情况业绩补充评分表":
                    case "投标人人员情况一般评分表":
                    case "投标人人员情况补充评分表":
                    case "投标人技术水平业绩一般评分表":
                    case "投标人技术水平补充评分表":
                    case "技术、商务、资信评分明细表（票数法即合理因素得分规则）":
                    case "评分表名称占位一":
                    case "评分表名称占位二":
                        var vmTable = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                        vmTable.Init(bookMarkName, tbValidateInfo.PId, tbValidateInfo.Id);
                        result = WindowManager.ShowDialog(vmTable);
                        break;
                    default:
                        // Checks only that the jgmws_4_1_i2_5 entry exists, not its value. A name
                        // that contains these substrings but is not an exact case above gets a
                        // warning and true, with no dialog and no reload.
                        if (prjFileInfo.ProjectInfoList.Any(row => row.FieldId == "jgmws_4_1_i2_5"))
                        {
                            if (bookMarkName.Contains("资信业绩一般评分表"))
                            {
                                MessageBoxService.Warning("请在项目选定后再填写资信业绩一般评分表");
                                return true;
                            }
                            if (bookMarkName.Contains("人员情况一般评分表"))
                            {
                                MessageBoxService.Warning("请在项目选定后再填写人员情况一般评分表");
                                return true;
                            }
                        }
                        // Same early exit for the technical-level table, gated on whether a
                        // jgmws_4_1_i2_4 entry exists.
                        if (bookMarkName.Contains("技术水平业绩一般评分表"))
                        {
                            if (prjFileInfo.ProjectInfoList.Any(row => row.FieldId == "jgmws_4_1_i2_4"))
                            {
                                MessageBoxService.Warning("请在项目选定后再填写技术水平业绩一般评分表");
                                return true;
                            }
                        }
                        // The generic table dialog gets the current edit info plus the entry's
                        // Name, PId and Id.
                        vm.Init(editInfo, tbValidateInfo.Name, tbValidateInfo.PId, tbValidateInfo.Id);
                        result = WindowManager.ShowDialog(vm);
                        break;
                }

            }
            // Only a confirmed dialog refreshes the edit info, so a cancelled edit leaves the view
            // untouched.
            if (result == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            // A null result (no dialog shown) becomes false.
            return result.GetValueOrDefault();
        }

        /// <summary>
        /// 是否还原（模板）评审表格
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="projectInfoList"></param>
        /// <returns></returns>
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            // True means the table's rows were cleared. A table can match at most one of the two
            // ids below.
            bool ret = false;
            if (tb.Id == "jgmws_4_1_i1_3_6_3")
            {
                var checkedRign = projectInfoList.FirstOrDefault(row => row.FieldId == "jgmws_4_1_i1_5");
                // A missing jgmws_4_1_i1_5 entry also clears the table, because the
                // null-conditional yields null, which is not "1".
                if (checkedRign?.Value != "1")
                {
                    // Clears the passed table in place, so the caller's instance loses its
                    // template rows.
                    tb.TabRows.Clear();
                    ret = true;
                }

            }

            if (tb.Id == "jgmws_4_1_i1_3_6_4")
            {
                // Cleared when any jgmws_4_1_i1_3 entry has the value "35".
                if (projectInfoList.Any(row => row.FieldId == "jgmws_4_1_i1_3" && row.Value == "35"))
                {
                    tb.TabRows.Clear();
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// 获取常见表格数据
        /// </summary>
        /// <param name="prjInfo"></param>
        /// <param name="markName"></param>
        /// <returns></returns>
        public static WordDataTable GetWelvovioDetailTable(BidderFileInfo prjInfo, string markName)
        {
            // Builds one header row, then one row per selected article, across six columns.
            string quanzhong = "";
            List<TechReviewArticles> lstData;
            // These defaults are overwritten in both branches. Absent fields leave null, because
            // FirstOrDefault returns null when nothing matches.
            string name = "评标办法编号";
            string quanMin = "保留小数位数（最低得分选择最小得分值）";
            string quanMax = "保留小数位数（最高得分选择最大得分值）";
            // Compares the config update version with a fixed version string. The result switches
            // both the branch choice below and how the scoring standard is formatted.
            bool multipack = FormatHelper.SortIdxCompare(prjInfo.UpdateVersionInfo.ConfigUpdateVersion, "v2.20220526.2", true);
            var ggtype = prjInfo.ProjectInfoList.Where(row => row.FieldId == "jgmws_4_1_i1_3").Select(row => row.Value).FirstOrDefault();

            // When multipack is true, the branch depends on ggtype being "1"; otherwise it depends
            // on an exact mark name. The first branch reads the j2_2 articles and the 6_4 fields,
            // the second the j2_1 articles and the 6_3 fields.
            if (multipack ? ggtype == "1" : markName == "技术、商务、资信评分明细表（票数法即合理因素得分规则）")
            {
                lstData = (prjInfo.TechArticlesList.Where(row => row.FieldCode == "jgmws_4_1_j2_2")).ToList();
                quanzhong = prjInfo.ProjectInfoList.Where(row => row.FieldId == "jgmws_4_1_i1_3_6_4_i3").Select(row => row.Value).FirstOrDefault();
                name = "评分因素";
                quanMin = prjInfo.ProjectInfoList.Where(row => row.FieldId == "jgmws_4_1_i1_3_6_4_i1").Select(row => row.Value).FirstOrDefault();
                quanMax = prjInfo.ProjectInfoList.Where(row => row.FieldId == "jgmws_4_1_i1_3_6_4_i2").Select(row => row.Value).FirstOrDefault();
            }
            else
            {
                lstData = (prjInfo.TechArticlesList.Where(row => row.FieldCode == "jgmws_4_1_j2_1")).ToList();
                quanzhong = prjInfo.ProjectInfoList.Where(row => row.FieldId == "jgmws_4_1_i1_3_6_3_i9").Select(row => row.Value).FirstOrDefault();
                name = "评标办法编号";
                quanMin = prjInfo.ProjectInfoList.Where(row => row.FieldId == "jgmws_4_1_i1_3_6_3_i1").Select(row => row.Value).FirstOrDefault();
                quanMax = prjInfo.ProjectInfoList.Where(row => row.FieldId == "jgmws_4_1_i1_3_6_3_i2").Select(row => row.Value).FirstOrDefault();
            }
            var markNameTmp = markName;

            WordDataTable data = new WordDataTable();
            data.MarkName = markNameTmp;

            int rowIndex = 1;

            data.TableName = markNameTmp;
            // Column widths are indexed by colIndex - 1, so neither row dictionary may have more
            // than six entries.
            float[] myWith = new float[] { 100, 100, 300, 120, 120, 120 };
            // Header cells take only the keys, in insertion order, as their text.
            var dic = new Dictionary<string, string>();
            dic.Add("名称", "示例1(100%得分)");
            dic.Add("评标办法编号", "jgmws_4_1_j2_1");
            dic.Add("权重", "100");
            dic.Add("评分标准", "原价：XX，绿色：XX，章节：第X章，页码X，清单条目编码：XX");
            dic.Add("保留小数位数（最低得分选择最小得分值）", quanMin);
            dic.Add("保留小数位数（最高得分选择最大得分值）", quanMax);
            data.CellCount = 6;
            var rows = new Row();
            var cells = new Cell();
            int colIndex = 1;
            foreach (var item in dic)
            {
                cells = new Cell();
                cells.RowIndex = rowIndex;
                cells.ColIndex = colIndex;
                cells.OriginalValue = item.Key;
                cells.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cells.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cells.Style.Width = myWith[colIndex - 1];
                rows.Cells.Add(cells);
                colIndex++;
            }
            rows.IsHeader = true;
            // Replaces the earlier value 6 with the header count, which is also 6.
            data.CellCount = dic.Count;
            rowIndex++;
            data.Rows.Add(rows);
            if (lstData != null)
            {
                int rowsIndex = 1;
                foreach (var item in lstData)
                {
                    colIndex = 1;
                    rows = new Row();
                    var rowIndexs = rowIndex;
                    int mergeCount = 1;
                    if (rowsIndex <= lstData.Count())
                    {
                        // One "-1" minimum score among the articles gives -1. Otherwise the result
                        // is the article count plus one; with three articles it is 4.
                        if (lstData.Any(row => row.PsysMinScore == "-1"))
                        {
                            mergeCount = -1;
                        }
                        else
                        {
                            mergeCount = lstData.Count(row => row.PsysMinScore != "-1") + 1;
                        }

                        var hasC = lstData.Any(row => row.FieldCode == "jgmws_4_1_j2_2_c");
                        if (!hasC)
                        {
                            var val = lstData.Count(row => row.FieldCode != "jgmws_4_1_j2_2_c");
                        }

                    }

                    var dicItem = new Dictionary<string, string>();

                    // Explicit casts throw InvalidCastException if an article is not a
                    // ReviewArticles.
                    dicItem.Add("名称", ((ReviewArticles)item).Name);
                    dicItem.Add("评标办法编号", ((ReviewArticles)item).TitleNum);
                    dicItem.Add("权重", item.PSYS);
                    dicItem.Add("评分标准", item.PfbzName);
                    dicItem.Add("保留小数位数（最低得分选择最小得分值）", item.PsysMinScore);
                    dicItem.Add("保留小数位数（最高得分选择最大得分值）", item.PsysMaxScore);
                    foreach (var item2 in dicItem)
                    {
                        cells = new Cell();
                        cells.RowIndex = rowIndexs;
                        cells.ColIndex = colIndex;
                        // For the jgmws_4_1_j2_2_b article, the weight cell gets fixed requirement
                        // text. The labels depend on quanzhong: containing "43" gives the design
                        // and composite-score wording, "25" gives the attribute wording, and
                        // neither gives "技术因素".
                        if (item2.Key == "权重" && item.FieldCode == "jgmws_4_1_j2_2_b")
                        {
                            string jsLabel = quanzhong.IsNotEmpty() && quanzhong.Contains("43") ? "设计" : "技术";
                            string zdfLabel = quanzhong.IsNotEmpty() && quanzhong.Contains("43") ? "或综合评估法得分" : "";
                            string sxLabel = quanzhong.IsNotEmpty() && quanzhong.Contains("25") ? "属性" : "因素";
                            cells.OriginalValue = "技术部分合理因素" + jsLabel + zdfLabel + sxLabel + @"应满足以下要求：
① “合理因素”占部分评审分值的 20%。
② “合理因素”表“评分因素”不能为企业对应级差。
③ “合理因素”表“评分因素”不能为业绩指标（如：形象进度、投诉率、安全事故等）。
④ “合理因素”表和一般评分表中其他评审因素应为客观性指标。
⑤ “合理因素”表中出现的各指标应用相应的系数（或计算公式）量化。";
                        }
                        else if (item2.Key == "评分标准" && item.FieldCode == "jgmws_4_1_q2_i2")
                        {
                            if (multipack)
                            {
                                // PfbzName is used as a format string, with {0} filled by quanMax
                                // and {1} by quanMin.
                                cells.OriginalValue = string.Format(item.PfbzName, quanMax, quanMin);
                            }
                            else
                            {
                                // Without multipack, the text is built from name (the method
                                // number or scoring factor label) followed by quanMin, then
                                // quanMax.
                                cells.OriginalValue = name + quanMin + ";绿色施工:" + quanMax + ";商务业绩:见招标文件";
                            }
                        }
                        else
                        {
                            cells.OriginalValue = item2.Value;
                        }


                        // Width is set before the skip below, but a skipped cell is never added.
                        cells.Style.Width = myWith[colIndex - 1];
                        if (item2.Key == "名称")
                        {
                            // RowSpan is mergeCount - 1, so three articles give a span of 3. When
                            // mergeCount is -1, the name cell is left out and colIndex still
                            // advances, so the remaining cells keep columns 2 to 6.
                            cells.RowSpan = mergeCount - 1;
                            if (mergeCount == -1)
                            {
                                colIndex++;
                                continue;
                            }
                        }
                        colIndex++;

                        // Only the scoring-standard column is left-aligned, which suits its long
                        // text.
                        cells.Style.HorizontalAlignment = item2.Key == "评分标准" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cells.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        rows.Cells.Add(cells);
                    }
                    // Row numbers continue from the header, which is row 1, so the first article
                    // is row 2.
                    rowIndex++;
                    rowsIndex++;
                    data.Rows.Add(rows);
                }

            }
            return data;
        }
    }
}
