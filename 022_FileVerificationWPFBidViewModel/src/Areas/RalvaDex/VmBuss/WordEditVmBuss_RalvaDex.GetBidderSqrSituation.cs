/*
 * Builds a WordDataTable from a list of project tables, picking five source tables by fixed Id.
 * Each row of the main source table becomes one top-level block. Rows of the four related tables
 * are grouped under that block when they share the block's key value. When the main table has no
 * rows, a single empty block is built instead. Each table with an empty Pid is rendered as a small
 * form of label/value cell pairs laid out by a fixed row map, preceded by a caption row when there
 * is more than one such table. Row numbers run on across all blocks in one counter, while column
 * positions restart at 1 for each row.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss {
    /// <summary>
    /// 附件转版业务
    /// </summary>
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase {
        /// <summary>
        /// 获取投标人承诺书
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName) {
            // The mark name serves as the table's MarkName, its TableName, each top-level block's
            // Bookmark and the prefix of each caption row.
            var modelName = markName;
            var table = new WordDataTable();
            // The width is fixed at 24 cells, however many label/value pairs the rows hold.
            table.CellCount = 24;
            table.MarkName = modelName;
            table.TableName = modelName;
            var rowTmp = new Row();
            var cellTmp = new Cell();
            // startIndex is the next free column in the row being built and is reset to 1 for each
            // new row. rowIndex numbers rows across the whole table, starts at 1 and only ever
            // goes up by one per added row.
            int startIndex = 1;
            int rowIndex = 1;
            // All five source tables are found by fixed Id, and FirstOrDefault leaves a variable
            // null when that Id is absent from inputTableList.
            var receiveInfo = inputTableList.FirstOrDefault(c => c.Id == "eb061eb1-4054-4351-0d36-00f090b9fcea");

            // Collects the generated tables in groups of five: one top-level table followed by
            // four child tables whose Pid is receiveInfo.Id.
            var list = new List<ProjectTable>();
            var planBodyInfo = inputTableList.FirstOrDefault(c => c.Id == "50f8419c-a4ad-4515-78cb-3994bf30f388");
            var planCatalogSituationInfo = inputTableList.FirstOrDefault(c => c.Id == "a976924b-f241-4bf5-b5d5-cf487bc084f8");
            var sign = inputTableList.FirstOrDefault(c => c.Id == "e45f9502-17b3-4b80-a773-37c09e01975d");
            var previewCert = inputTableList.FirstOrDefault(c => c.Id == "af680f69-8c18-4f71-ee10-131c68c65e4d");

            // Without the main table nothing else is built, and the caller gets a table that
            // carries only its width and names.
            if (receiveInfo == null) {
                return table;
            }
            // With no rows in the main table, one placeholder group is built. Its top-level table
            // has an empty row collection, and each child gets an empty row collection only when
            // its source table was found; otherwise TabRows is not assigned here.
            if (receiveInfo.TabRows == null || receiveInfo.TabRows.Count == 0) {
                // Pid is not set here, while every child sets Pid to receiveInfo.Id. That Id is a
                // non-empty value, since the table was matched on it, so the empty-Pid filter
                // further down always passes over the children.
                var newPlanBodyInfo = new ProjectTable();
                newPlanBodyInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                newPlanBodyInfo.Id = receiveInfo.Id;
                newPlanBodyInfo.Bookmark = modelName;
                newPlanBodyInfo.Name = modelName;
                newPlanBodyInfo.TabColumns = receiveInfo.TabColumns;

                // Each child copies columns and name from the lookup tested in its guard. This one
                // copies planBodyInfo; after it, newSign pairs with planCatalogSituationInfo,
                // newpreviewCert with sign, and newpreviewCert2 with previewCert.
                var newPlanCatalogSituationInfo = new ProjectTable();
                newPlanCatalogSituationInfo.Pid = receiveInfo.Id;
                if (planBodyInfo != null) {

                    newPlanCatalogSituationInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newPlanCatalogSituationInfo.TabColumns = planBodyInfo.TabColumns;
                    newPlanCatalogSituationInfo.Name = planBodyInfo.Name;
                }

                var newSign = new ProjectTable();
                newSign.Pid = receiveInfo.Id;
                if (planCatalogSituationInfo != null) {
                    newSign.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newSign.TabColumns = planCatalogSituationInfo.TabColumns;
                    newSign.Name = planCatalogSituationInfo.Name;
                }
                var newpreviewCert = new ProjectTable();
                newpreviewCert.Pid = receiveInfo.Id;
                if (sign != null) {
                    newpreviewCert.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newpreviewCert.TabColumns = sign.TabColumns;
                    newpreviewCert.Name = sign.Name;
                }

                var newpreviewCert2 = new ProjectTable();
                newpreviewCert2.Pid = receiveInfo.Id;
                if (previewCert != null) {
                    newpreviewCert2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newpreviewCert2.TabColumns = previewCert.TabColumns;
                    newpreviewCert2.Name = previewCert.Name;
                }
                // The group is appended in the same order as in the filled branch, so both
                // branches yield five tables per group.
                list.Add(newPlanBodyInfo);
                list.Add(newPlanCatalogSituationInfo);
                list.Add(newSign);
                list.Add(newpreviewCert);
                list.Add(newpreviewCert2);
            } else {
                // One group is built per main-table row. For example, three rows in receiveInfo
                // leave list with fifteen tables, three of them top-level.
                foreach (var info in receiveInfo.TabRows) {
                    var planBodyTmpList = new ProjectTable();
                    planBodyTmpList.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    planBodyTmpList.Id = receiveInfo.Id;
                    planBodyTmpList.Bookmark = modelName;
                    // The block name is the value of the row's cell under the fixed key that the
                    // matching loops below also use as the join value.
                    planBodyTmpList.Name = info.TabRows.FirstOrDefault(w => w.Key == "649d6729-daad-4c53-6936-59fc0dfabe6a").Value.Value;
                    planBodyTmpList.TabColumns = receiveInfo.TabColumns;

                    // The top-level table holds exactly this one row, which the label/value layout
                    // later reads as TabRows[0].
                    planBodyTmpList.TabRows.Add(info);
                    // The children are built as in the empty branch, with the same source pairing,
                    // and are then filled by the matching loops below.
                    var planCatalogSituationTmpList = new ProjectTable();
                    planCatalogSituationTmpList.Pid = receiveInfo.Id;
                    if (planBodyInfo != null) {

                        planCatalogSituationTmpList.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        planCatalogSituationTmpList.TabColumns = planBodyInfo.TabColumns;
                        planCatalogSituationTmpList.Name = planBodyInfo.Name;
                    }

                    var signTmpList = new ProjectTable();
                    signTmpList.Pid = receiveInfo.Id;
                    if (planCatalogSituationInfo != null) {
                        signTmpList.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        signTmpList.TabColumns = planCatalogSituationInfo.TabColumns;
                        signTmpList.Name = planCatalogSituationInfo.Name;
                    }
                    var previewCertTmpList = new ProjectTable();
                    previewCertTmpList.Pid = receiveInfo.Id;
                    if (sign != null) {
                        previewCertTmpList.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        previewCertTmpList.TabColumns = sign.TabColumns;
                        previewCertTmpList.Name = sign.Name;
                    }
                    var previewCert2TmpList = new ProjectTable();
                    previewCert2TmpList.Pid = receiveInfo.Id;
                    if (previewCert != null) {
                        previewCert2TmpList.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        previewCert2TmpList.TabColumns = previewCert.TabColumns;
                        previewCert2TmpList.Name = previewCert.Name;
                    }
                    // A planBodyInfo row joins this group when its cell under its own fixed link
                    // key equals this main row's join cell, compared as an ordinal string. For
                    // example, a main row whose join cell is "A" collects every planBodyInfo row
                    // whose link cell is "A". If two main rows share a value, the same source row
                    // is added to both groups. This guard tests the same lookup as the one that
                    // created planCatalogSituationTmpList.TabRows.
                    if (planBodyInfo != null && planBodyInfo.TabRows != null && planBodyInfo.TabRows.Count > 0) {
                        foreach (var add in planBodyInfo.TabRows) {
                            var padId = add.TabRows.FirstOrDefault(w => w.Key == "1d77a8a4-6a72-4cf4-aba9-2c9c3fb4c218").Value.Value;
                            var bpId = info.TabRows.FirstOrDefault(w => w.Key == "649d6729-daad-4c53-6936-59fc0dfabe6a").Value.Value;
                            if (padId == bpId) {
                                planCatalogSituationTmpList.TabRows.Add(add);
                            }
                        }
                    }
                    // Rows of planCatalogSituationInfo are read under a different link key and
                    // collected into signTmpList by the same rule.
                    if (planCatalogSituationInfo != null && planCatalogSituationInfo.TabRows != null && planCatalogSituationInfo.TabRows.Count > 0) {
                        foreach (var p in planCatalogSituationInfo.TabRows) {
                            var padId = p.TabRows.FirstOrDefault(w => w.Key == "17315f65-1698-4f90-b317-1dfdd6a67f2a").Value.Value;
                            var bpId = info.TabRows.FirstOrDefault(w => w.Key == "649d6729-daad-4c53-6936-59fc0dfabe6a").Value.Value;
                            if (padId == bpId) {
                                signTmpList.TabRows.Add(p);
                            }
                        }
                    }
                    // Rows of sign are collected into previewCertTmpList by the same join rule,
                    // using their own link key.
                    if (sign != null && sign.TabRows != null && sign.TabRows.Count > 0) {
                        foreach (var cert in sign.TabRows) {
                            var padId = cert.TabRows.FirstOrDefault(w => w.Key == "5129faf1-55c2-457d-944f-c3cf719dcb3a").Value.Value;
                            var bpId = info.TabRows.FirstOrDefault(w => w.Key == "649d6729-daad-4c53-6936-59fc0dfabe6a").Value.Value;
                            if (padId == bpId) {
                                previewCertTmpList.TabRows.Add(cert);
                            }
                        }
                    }
                    // Rows of previewCert are collected into previewCert2TmpList by the same join
                    // rule, using their own link key.
                    if (previewCert != null && previewCert.TabRows != null && previewCert.TabRows.Count > 0) {
                        foreach (var row in previewCert.TabRows) {
                            var padId = row.TabRows.FirstOrDefault(w => w.Key == "4c19fe2a-7fbd-4f8d-87ba-464e1c410b92").Value.Value;
                            var bpId = info.TabRows.FirstOrDefault(w => w.Key == "649d6729-daad-4c53-6936-59fc0dfabe6a").Value.Value;
                            if (padId == bpId) {
                                previewCert2TmpList.TabRows.Add(row);
                            }
                        }
                    }


                    // The group for this main row is appended: the top-level table first, then its
                    // four children.
                    list.Add(planBodyTmpList);
                    list.Add(planCatalogSituationTmpList);
                    list.Add(signTmpList);
                    list.Add(previewCertTmpList);
                    list.Add(previewCert2TmpList);
                }
            }

            // dir maps a form row number to the item names shown on that row, in display order:
            // two items on row 1, two on row 2 and three on row 3.
            var dir = new Dictionary<int, List<string>>();
            var tmpList = new List<string>() { Constants.IMPT_ITEM_WEG_BASE_INFO, Constants.IMPT_ITEM_WDCX };
            dir.Add(1, tmpList);
            tmpList = new List<string>() { Constants.IMPT_ITEM_BIDDER_COMMITMENT_AGREEMENT, Constants.IMPT_ITEM_OTHER_ARTICLES };
            dir.Add(2, tmpList);
            tmpList = new List<string>() { Constants.IMPT_ITEM_PLAN_DIRECTORY_SITUATION, Constants.IMPT_ITEM_PLAN_BODY_INFO, Constants.IMPT_ITEM_PREVIEW_CERT };
            dir.Add(3, tmpList);
            // A fourth row holding only the sign item is added when the app value read from the
            // bidder file's XML config passes the SortIdxCompare test against Version_1.
            if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(bidderFile.XElementConfig, Constants.configApp), Constants.Version_1, true)) {
                tmpList = new List<string>() { Constants.IMPT_ITEM_SIGN };
                dir.Add(4, tmpList);
            }

            // isOne becomes true only when receiveInfo has two or more rows, because each such row
            // adds one table with an empty Pid. It switches on the caption rows.
            bool isOne = list.Count(c => string.IsNullOrEmpty(c.Pid)) > 1;

            // Only tables with an empty Pid are rendered here. Each one yields an optional caption
            // row plus one row per dir entry.
            foreach (var tableInfo in list.Where(c => string.IsNullOrEmpty(c.Pid))) {
                startIndex = 1;
                rowTmp = new Row();
                cellTmp = new Cell();
                if (string.IsNullOrEmpty(tableInfo.Pid)) {
                    // Caption example: markName "M" and block name "N" give the text "M·N-", shown
                    // bold at size 12, without border and centred across 23 columns from column 1.
                    if (isOne) {
                        cellTmp.RowIndex = rowIndex;
                        cellTmp.ColIndex = startIndex;
                        cellTmp.ColSpan = 23;
                        cellTmp.OriginalValue = $"{modelName}·{tableInfo.Name}-";
                        cellTmp.Style.IsBlod = true;
                        cellTmp.Style.FontSize = 12;
                        cellTmp.Style.HasBorder = false;
                        cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        rowTmp.Cells.Add(cellTmp);
                        table.Rows.Add(rowTmp);
                        rowIndex++;
                    }
                    // Only validation entries whose IsLockInTableMain is "是" can appear as items.
                    // An item name with no such entry is skipped, and a dir row whose names all
                    // miss is still added, empty, and still takes a row number.
                    var columns = bidderFile.ValidateList.Where(m => m.IsLockInTableMain == "是");
                    foreach (var item in dir) {
                        rowTmp = new Row();
                        startIndex = 1;
                        // Each found item adds a label cell and then a value cell, and startIndex
                        // moves by each cell's ColSpan plus one. Example: a label at column 1 with
                        // span 3 moves startIndex to 5; a value whose entry ColSpan is "8" then
                        // sits at column 5 and leaves startIndex at 14.
                        foreach (var name in item.Value) {
                            var cols = columns.FirstOrDefault(w => w.Name == name);

                            if (cols != null) {
                                for (int index = 0; index <= 1; index++) {
                                    cellTmp = new Cell();
                                    cellTmp.RowIndex = rowIndex;
                                    cellTmp.ColIndex = startIndex;
                                    cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    if (index == 0) {
                                        // The sign label spans 11 columns and every other label
                                        // spans 3.
                                        if (name == Constants.IMPT_ITEM_SIGN) {
                                            cellTmp.ColSpan = 11;
                                        } else {
                                            cellTmp.ColSpan = 3;
                                        }

                                        startIndex += cellTmp.ColSpan;

                                        // When the current update version passes the
                                        // SortIdxCompare test against Version_2020_4, the sign
                                        // label gets a second line listing accepted file formats.
                                        // Otherwise the item name itself is the label.
                                        if (name == Constants.IMPT_ITEM_SIGN && FormatHelper.SortIdxCompare(bidderFile.UpdateVersionInfo.CurrentUpdateVersion, Constants.Version_2020_4, false)) {
                                            cellTmp.OriginalValue = Constants.IMPT_ITEM_SIGN + Environment.NewLine + "提供的不限于以下格式 .tip1000、.tip1001、.tip1002、.tip1003";
                                        } else {
                                            cellTmp.OriginalValue = name;
                                        }
                                    } else {
                                        // The value cell's width is the validation entry's ColSpan
                                        // converted with ToInt.
                                        cellTmp.ColSpan = cols.ColSpan.ToInt();
                                        startIndex += cellTmp.ColSpan;
                                        // Values come from the block's first row only, taken from
                                        // the cell whose Key equals the validation entry's Id. The
                                        // first match wins, and with no match the cell keeps no
                                        // text.
                                        if (tableInfo != null && tableInfo.TabRows != null && tableInfo.TabRows.Count > 0 && tableInfo.TabRows[0].TabRows != null) {
                                            foreach (var childCols in tableInfo.TabRows[0].TabRows) {
                                                if (childCols.Key == cols.Id) {
                                                    // The sign answer is rendered as a pair of red
                                                    // marks: "是" checks the first, "否" checks the
                                                    // second, and any other value leaves both unchecked.
                                                    if (name == Constants.IMPT_ITEM_SIGN) {
                                                        cellTmp.OriginalValue = string.Format("应<span style=\"color:red;\">{0}</span>、不<span style=\"color:red;\">{1}</span>在此提供投标人的数字证书；",
                                                  childCols.Value.Value == "是" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                                  childCols.Value.Value == "否" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                                    } else {
                                                        cellTmp.OriginalValue = childCols.Value.Value;
                                                    }
                                                    break;
                                                }
                                            }
                                        } else {
                                            // A block without rows, such as the placeholder group,
                                            // still shows the sign pair with both marks unchecked,
                                            // while its other value cells stay empty.
                                            if (name == Constants.IMPT_ITEM_SIGN) {
                                                cellTmp.OriginalValue = string.Format("应<span style=\"color:red;\">{0}</span>、不<span style=\"color:red;\">{1}</span>在此提供投标人的数字证书；", Constants.WORD_UNCHECK, Constants.WORD_UNCHECK);
                                            }
                                        }
                                    }

                                    rowTmp.Cells.Add(cellTmp);
                                    startIndex++;
                                }
                            }
                        }
                        // The row is added and numbered even when none of its item names matched.
                        table.Rows.Add(rowTmp);
                        rowIndex++;
                    }
                    continue;
                }

                #region 原有的需要循环的业务

                // This layout is a title row with the table name, left-aligned and bold across 23
                // columns, followed by a header row and then the data rows.
                cellTmp.ColIndex = startIndex;
                cellTmp.ColSpan = 23;
                cellTmp.RowIndex = rowIndex;
                cellTmp.OriginalValue = tableInfo.Name;
                cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cellTmp.Style.IsBlod = true;
                rowTmp.Cells.Add(cellTmp);
                table.Rows.Add(rowTmp);
                rowIndex++;

                rowTmp = new Row();
                var head = new List<Cell>();
                // Header cells follow TabColumns sorted by ColumnOrderIndex. A column appears only
                // when its Value is the Id of a validation entry, and entries with
                // IsShowInWordTable "否" are left out.
                var tabCols = tableInfo.TabColumns.OrderBy(c => c.ColumnOrderIndex).ToList();
                foreach (var column in tabCols) {
                    var cols = bidderFile.ValidateList.FirstOrDefault(m => m.Id == column.Value);
                    if (cols != null) {
                        if (cols.IsShowInWordTable == "否") {
                            continue;
                        }
                        cellTmp = new Cell();
                        cellTmp.RowIndex = rowIndex;
                        cellTmp.ColIndex = startIndex;
                        cellTmp.OriginalValue = column.Name;
                        cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        //包含合并信息的重新计算
                        if (!string.IsNullOrEmpty(cols.ColSpan)) {
                            cellTmp.ColSpan = cols.ColSpan.ToInt();
                            startIndex += cellTmp.ColSpan;
                        }
                        rowTmp.Cells.Add(cellTmp);
                        startIndex++;
                        // head keeps the emitted header cells so that the placeholder rows can
                        // copy their columns and spans.
                        head.Add(cellTmp);
                    }
                }

                table.Rows.Add(rowTmp);
                rowIndex++;

                if (tableInfo.TabRows != null && tableInfo.TabRows.Count > 0) {
                    foreach (var row in tableInfo.TabRows) {
                        startIndex = 1;
                        rowTmp = new Row();

                        // Data cells are sorted by their own ColumnOrderIndex and kept only when
                        // their Key equals the Value of some header column. The validation entry
                        // is then looked up by the cell's Value.Value, and hidden entries are
                        // skipped.
                        var rows = row.TabRows.OrderBy(c => c.Value.ColumnOrderIndex);
                        foreach (var column in rows) {
                            if (tabCols.Any(w => w.Value == column.Key)) {
                                var item = column.Value;
                                var cols = bidderFile.ValidateList.FirstOrDefault(m => m.Id == column.Value.Value);
                                if (cols != null) {
                                    if (cols.IsShowInWordTable == "否") {
                                        continue;
                                    }
                                    cellTmp = new Cell();
                                    cellTmp.RowIndex = rowIndex;
                                    cellTmp.ColIndex = startIndex;
                                    cellTmp.OriginalValue = item.Value;
                                    //1.格式化日期2020-01-01，修改
                                    DateTime result;
                                    // The entry's Type picks the date layout for text that
                                    // DateTime.TryParse accepts under the current culture. For
                                    // example, "2020-01-05" becomes "2020/1/5" for varchar,
                                    // "2020年1月5日" for nvarchar and "20200105000000" for datetime;
                                    // text that does not parse is kept as-is.
                                    if (cols.Type.ToLower() == "varchar" && !string.IsNullOrEmpty(item.Value) && DateTime.TryParse(item.Value, out result)) {
                                        cellTmp.OriginalValue = result.ToString("yyyy/M/d");
                                    } else if (cols.Type.ToLower() == "nvarchar" && !string.IsNullOrEmpty(item.Value) && DateTime.TryParse(item.Value, out result)) {
                                        cellTmp.OriginalValue = result.ToString("yyyy年M月d日");
                                    } else if (cols.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(item.Value) && DateTime.TryParse(item.Value, out result)) {
                                        cellTmp.OriginalValue = result.ToString("yyyyMMddHHmmss");
                                    }

                                    if (!string.IsNullOrEmpty(cols.ColSpan)) {
                                        cellTmp.ColSpan = cols.ColSpan.ToInt();
                                        startIndex += cellTmp.ColSpan;
                                    }

                                    // Entries whose Identity is "HZ" are centred, and all others
                                    // are left-aligned.
                                    if (cols.Identity == "HZ") {
                                        cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    } else {
                                        cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    }
                                    cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    rowTmp.Cells.Add(cellTmp);
                                    startIndex++;
                                }
                            }
                        }
                        table.Rows.Add(rowTmp);
                        rowIndex++;
                    }
                } else {
                    // A table without rows gets three blank rows whose cells copy each header
                    // cell's column and span, so the grid keeps the header's shape.
                    for (int i = 0; i < 3; i++) {
                        rowTmp = new Row();
                        foreach (var column in head) {
                            cellTmp = new Cell();
                            cellTmp.RowIndex = rowIndex;
                            cellTmp.ColIndex = column.ColIndex;
                            cellTmp.ColSpan = column.ColSpan;
                            cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            rowTmp.Cells.Add(cellTmp);
                        }
                        table.Rows.Add(rowTmp);
                        rowIndex++;
                    }
                }

                #endregion
            }
            // Returns the table with every row appended in the same order as its rowIndex.
            return table;
        }
    }
}
