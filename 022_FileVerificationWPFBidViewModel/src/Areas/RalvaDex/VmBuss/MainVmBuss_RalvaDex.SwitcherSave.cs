/*
 * Keeps project names, codes and coefficients consistent between the editable tables and the
 * project number list when a bid file is saved, with the branch chosen by exact match on markId.
 * An unmatched markId leaves everything unchanged. The first branch copies the project name and
 * code from the number list into cells of the tables SZ_A, SZ_B and QZ2. The second branch reads
 * cells of SZ_A and writes them into number-list entries and into cells of KGSB and KGSHGS. The
 * third branch copies a table's name and code columns into number entries, then writes a prefixed
 * name into a sub-table cell. Every write is skipped when the target already holds the same value.
 */
namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    using FileVerification.Common;
    using Model;
    using System.Linq;
    using ViewModelBase.Buss;

    /// <summary>
    /// 分建专业主界面业务实现类
    /// </summary>
    public partial class MainVmBuss_RalvaDex : MainVmBussBase
    {
        /// <summary>
        /// Switches the save.
        /// </summary>
        /// <param name="prjFileInfo">The FILEINFO.</param>
        /// <param name="projectEditInfo">The project edit information.</param>
        /// <param name="markId">The mark identifier.</param>
        public override void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markId)
        {
            // 包含项目编号和项目名称
            if (markId == "JZ_XMGM_211f9617-944e-4fe8-b4c7-510ce5fe18a5") //建筑
            {
                #region 建筑
                // In this branch data flows from the number list into table cells, while
                // prjFileInfo supplies only the previously saved name and code used for in-place
                // text replacement.
                ThreadSafeObservableCollection<ProjectTable> projTableInfos = projectEditInfo.AllProjectTableList;

                ThreadSafeObservableCollection<ProjectNumberInfo> projNums = projectEditInfo.AllProjectNumberList;

                // Both start empty so that the later string.IsNullOrEmpty checks skip the
                // sub-item, SZ_B and QZ2 updates when the number list has no such entry or holds
                // an empty value.
                string projName = "";
                string projCode = "";

                // FirstOrDefault takes the first entry with this EleId, so any duplicate entries
                // are ignored.
                var numName = projNums.FirstOrDefault(x => x.EleId == "F12_XMMC");
                if (numName != null)
                {
                    projName = numName.Value;
                }

                var numCode = projNums.FirstOrDefault(x => x.EleId == "F12_XMBH");
                if (numCode != null)
                {
                    projCode = numCode.Value;
                }

                // With a null table list nothing is written, even though projName and projCode
                // were already read.
                if (projTableInfos != null)
                {
                    // The Any check guards the First call below, and only the first table with ID
                    // SZ_A is processed.
                    if (projTableInfos.Any(a => a.ID == "SZ_A"))
                    {
                        // Each row holds a TabRows collection whose Values are cells identified by
                        // ColumnNum, and every row of SZ_A is visited.
                        foreach (var item in projTableInfos.First(a => a.ID == "SZ_A").TabRows)
                        {
                            // Column 2 holds the project name.
                            if (item.TabRows.Values.Any(a => a.ColumnNum == 2)) // 项目名称
                            {
                                var proj = item.TabRows.Values.FirstOrDefault(a => a.ColumnNum == 2);
                                if (proj != null)
                                {
                                    var projNum = projNums.FirstOrDefault(a => a.EleId == "F12_XMMC");
                                    // The old name comes from the saved file info rather than the
                                    // edited number list, so it still holds the value from before
                                    // this edit.
                                    var oldProjName = prjFileInfo.ProjectInfoList.Where(x => x.EleId == "F12_XMMC").Select(x => x.Value).FirstOrDefault(); ;
                                    // The write is skipped when the cell already equals the new
                                    // name plus the fixed suffix.
                                    if (projNum != null && proj.Value != projNum.Value + "（建筑专业）")
                                    {

                                        // Example: with old name "A", new name "B" and cell
                                        // "A-north", the cell becomes "B-north", so surrounding
                                        // text is kept. A cell that is empty, or that lacks the
                                        // old name, is reset to the new name plus the fixed
                                        // suffix.
                                        if (!string.IsNullOrEmpty(oldProjName) && !string.IsNullOrEmpty(proj.Value) && proj.Value.Contains(oldProjName))
                                        {
                                            proj.Value = proj.Value.Replace(oldProjName, projNum.Value);
                                        }
                                        else
                                        {
                                            proj.Value = projNum.Value + "（建筑专业）";
                                        }
                                    }
                                }
                            }

                            // Column 3 holds the project code.
                            if (item.TabRows.Values.Any(a => a.ColumnNum == 3)) // 项目编号
                            {
                                var proj = item.TabRows.Values.FirstOrDefault(a => a.ColumnNum == 3);
                                if (proj != null)
                                {
                                    var projNum = projNums.FirstOrDefault(a => a.EleId == "F12_XMBH");
                                    var oldProjCode = prjFileInfo.ProjectInfoList.Where(x => x.EleId == "F12_XMBH").Select(x => x.Value).FirstOrDefault();
                                    // Example: with old code "P1", new code "P2" and cell
                                    // "P1-10-J01", the cell becomes "P2-10-J01". An empty cell, or
                                    // one without "P1", becomes "P2-10-J01" through the else
                                    // branch.
                                    if (projNum != null && proj.Value != projNum.Value)
                                    {
                                        if (!string.IsNullOrEmpty(oldProjCode) && !string.IsNullOrEmpty(proj.Value) && proj.Value.Contains(oldProjCode))
                                        {
                                            proj.Value = proj.Value.Replace(oldProjCode, projNum.Value);
                                        }
                                        else
                                        {
                                            proj.Value = projNum.Value + "-10-J01";
                                        }
                                    }
                                }
                            }

                            // This uses the projName captured earlier, so column 1 is only touched
                            // when the number list has a non-empty name.
                            if (!string.IsNullOrEmpty(projName))
                            {
                                if (item.TabRows.Values.Any(a => a.ColumnNum == 1)) // 子项名称
                                {
                                    var sub = item.TabRows.Values.FirstOrDefault(a => a.ColumnNum == 1);
                                    // Example: projName "X" makes the column 1 cell "《X".
                                    if (sub != null && sub.Value != "《" + projName)
                                    {
                                        sub.Value = "《" + projName;
                                    }
                                }
                            }

                            // Column 8 gets the plain name, with no suffix or replacement. Unlike
                            // column 1 there is no emptiness check, so an empty name entry is
                            // copied into the cell as is.
                            if (item.TabRows.Values.Any(a => a.ColumnNum == 8)) // 工程名称
                            {
                                var proj = item.TabRows.Values.FirstOrDefault(a => a.ColumnNum == 8);
                                if (proj != null)
                                {
                                    var projNum = projNums.FirstOrDefault(a => a.EleId == "F12_XMMC");
                                    if (projNum != null && proj.Value != projNum.Value)
                                    {
                                        proj.Value = projNum.Value;
                                    }
                                }
                            }
                        }
                    }

                    // In SZ_B only the first row that has a column 2 cell is updated, and other
                    // rows stay unchanged.
                    var firstOrDefault =
                        projTableInfos.FirstOrDefault(x => x.ID == "SZ_B");
                    if (firstOrDefault != null)
                    {
                        var item = firstOrDefault.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(a => a.ColumnNum == 2));
                        if (item != null)
                        {
                            if (!string.IsNullOrEmpty(projName))  // 项目名称
                            {
                                if (item.TabRows.Values.Any(a => a.ColumnNum == 2))
                                {
                                    var proj = item.TabRows.Values.FirstOrDefault(a => a.ColumnNum == 2);
                                    if (proj != null && proj.Value != projName)
                                    {
                                        proj.Value = projName;
                                    }
                                }
                            }

                            // Column 11 of that same row receives the project code.
                            if (!string.IsNullOrEmpty(projCode)) // 工程编号
                            {
                                if (item.TabRows.Values.Any(a => a.ColumnNum == 11))
                                {
                                    var proj = item.TabRows.Values.FirstOrDefault(a => a.ColumnNum == 11);
                                    if (proj != null && proj.Value != projCode)
                                    {
                                        proj.Value = projCode;
                                    }
                                }
                            }
                        }
                    }

                    // QZ2 follows the same pattern as SZ_B, using column 3 for the name and column
                    // 7 for the code on its first row that has a column 3 cell.
                    var projht2 =
                        projTableInfos.FirstOrDefault(x => x.ID == "QZ2");
                    if (projht2 != null)
                    {
                        var projhtRow = projht2.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(a => a.ColumnNum == 3));
                        if (projhtRow != null)
                        {
                            if (!string.IsNullOrEmpty(projName))  // 项目名称
                            {
                                if (projhtRow.TabRows.Values.Any(a => a.ColumnNum == 3))
                                {
                                    var proj = projhtRow.TabRows.Values.FirstOrDefault(a => a.ColumnNum == 3);
                                    if (proj != null && proj.Value != projName)
                                    {
                                        proj.Value = projName;
                                    }
                                }
                            }

                            if (!string.IsNullOrEmpty(projCode)) // 工程编号
                            {
                                if (projhtRow.TabRows.Values.Any(a => a.ColumnNum == 7))
                                {
                                    var proj = projhtRow.TabRows.Values.FirstOrDefault(a => a.ColumnNum == 7);
                                    if (proj != null && proj.Value != projCode)
                                    {
                                        proj.Value = projCode;
                                       // The return leaves the method, and since this is the last
                                       // step of the branch no other update is bypassed.
                                       return;
                                    }
                                }
                            }
                        }
                    }


                }

                #endregion
            }
            else if (markId == "NND_ZYLB_256beb13-4d98-41aa-ae62-39f16b6b8159") //暖通
            {
                #region 暖通
                // In this branch data flows the other way: cells of SZ_A are read and written into
                // number-list entries and into cells of other tables.
                ThreadSafeObservableCollection<ProjectTable> projTableInfos = projectEditInfo.AllProjectTableList;

                ThreadSafeObservableCollection<ProjectNumberInfo> projNums = projectEditInfo.AllProjectNumberList;

                if (projTableInfos != null)
                {
                    if (projTableInfos.Any(a => a.ID == "SZ_A"))
                    {
                        // Every row is visited and the writes overwrite one another, so when
                        // several rows qualify the last one's values remain.
                        foreach (var item in projTableInfos.First(a => a.ID == "SZ_A").TabRows)
                        {
                            // 子项名称为系数的时候，数值更新为系数对应的值
                            if (item.TabRows.Values.Any(a => a.ColumnNum == 1))
                            {
                                // Column 5 only acts as a gate: it must exist, but only column 1
                                // is read.
                                if (item.TabRows.Values.Any(a => a.ColumnNum == 5))
                                {
                                    // The column 1 text passes through
                                    // Helper.ReplaceChinesesWithSpace and is trimmed before
                                    // parsing.
                                    string columnName = Helper.ReplaceChinesesWithSpace(item.TabRows.Values.Where(x => x.ColumnNum == 1).Select(x => x.Value).FirstOrDefault()).Trim();
                                    int indNumberProjectNum;
                                    // 尝试解析这个字符串。如果成功，数字将存储在number中。
                                    // 否则，number将为0。
                                    bool isParseQzxsSuccess = int.TryParse(columnName, out indNumberProjectNum);
                                    // The parsed integer is unused, and the trimmed text itself is
                                    // stored. Example: "007" parses, so the entry becomes "007"
                                    // rather than "7", while "1.5" fails to parse and leaves the
                                    // entry unchanged.
                                    if (isParseQzxsSuccess)
                                    {
                                        var CoefficientInf = projNums.FirstOrDefault(x => x.EleId == "F21_SJJSFW_QZXS");
                                        if (CoefficientInf != null && CoefficientInf.Value != columnName)
                                        {
                                            CoefficientInf.Value = columnName;
                                        }
                                    }
                                }
                            }

                            if (item.TabRows.Values.Any(a => a.ColumnNum == 8))
                            {
                                // Same pattern as above, with column 10 as the gate, column 8 as
                                // the source and K90_SJJSFW_QZXS as the target.
                                if (item.TabRows.Values.Any(a => a.ColumnNum == 10))
                                {
                                    string columnName = Helper.ReplaceChinesesWithSpace(item.TabRows.Values.Where(x => x.ColumnNum == 8).Select(x => x.Value).FirstOrDefault()).Trim();
                                    int indNumberNoProjectNum;
                                    // 尝试解析这个字符串。如果成功，数字将存储在number中。
                                    // 否则，number将为0。
                                    bool isParseNoProjectNum = int.TryParse(columnName, out indNumberNoProjectNum);
                                    if (isParseNoProjectNum)
                                    {
                                        var indNumberCoefficientInf = projNums.FirstOrDefault(x => x.EleId == "K90_SJJSFW_QZXS");
                                        // columnName is already trimmed, so the extra Trim calls
                                        // give the same text.
                                        if (indNumberCoefficientInf != null && indNumberCoefficientInf.Value != columnName.Trim())
                                        {
                                            indNumberCoefficientInf.Value = columnName.Trim();
                                        }
                                    }

                                }
                            }

                            if (item.TabRows.Values.Any(a => a.ColumnNum == 18))
                            {
                                // Column 18 and column 21 must both exist, and only column 21 is
                                // read.
                                if (item.TabRows.Values.Any(a => a.ColumnNum == 21))
                                {
                                    // The column 21 text is copied without conversion into one
                                    // number entry and into column 12 of matching rows in KGSB and
                                    // KGSHGS.
                                    string columnNameTStr = item.TabRows.Values.Where(x => x.ColumnNum == 21).Select(x => x.Value).FirstOrDefault();
                                    var columnValue = projNums.FirstOrDefault(x => x.EleId == "SJJSFW_BZZLYJ");
                                    if (columnValue != null && columnValue.Value != columnNameTStr)
                                    {
                                        columnValue.Value = columnNameTStr;
                                    }

                                    // This lookup runs inside the row loop, so it repeats for
                                    // every qualifying SZ_A row.
                                    ProjectTable tabKGSB =
                                       projTableInfos.FirstOrDefault(
                                           a => a.ID == "KGSB");
                                    if (tabKGSB != null)
                                    {
                                        // Only the first row that has a cell exactly equal to the
                                        // fixed title text is chosen, and any difference in
                                        // spacing or punctuation means no row matches.
                                        var listKGSb =
                                        tabKGSB.TabRows.FirstOrDefault(
                                            a =>
                                                a.TabRows.Values.Any(
                                                    b =>
                                                        !string.IsNullOrEmpty(b.Value) && b.Value == "《供热工程设计文件编制深度的规定》（DBJ01-35-2004）"));
                                        if (listKGSb != null)
                                        {
                                            // Column 12 of the matched row is overwritten when it
                                            // differs, and nothing happens if that row has no
                                            // column 12 cell.
                                            var subItem = listKGSb.TabRows.Values.FirstOrDefault(x => x.ColumnNum == 12);
                                            if (subItem != null && subItem.Value != columnNameTStr)
                                            {
                                                subItem.Value = columnNameTStr;
                                            }
                                        }
                                    }
                                    // KGSHGS is handled exactly like KGSB, using the same title
                                    // match and the same column 12.
                                    ProjectTable tabKGSHGS =
                                   projTableInfos.FirstOrDefault(
                                       a => a.ID == "KGSHGS");
                                    if (tabKGSHGS != null)
                                    {
                                        var listKGSHGS =
                                        tabKGSHGS.TabRows.FirstOrDefault(
                                            a =>
                                                a.TabRows.Values.Any(
                                                    b =>
                                                        !string.IsNullOrEmpty(b.Value) && b.Value == "《供热工程设计文件编制深度的规定》（DBJ01-35-2004）"));
                                        if (listKGSHGS != null)
                                        {
                                            var subItem = listKGSHGS.TabRows.Values.FirstOrDefault(x => x.ColumnNum == 12);
                                            if (subItem != null && subItem.Value != columnNameTStr)
                                            {
                                                subItem.Value = columnNameTStr;
                                            }
                                        }
                                    }
                                }
                            }

                            // Column 23 gates the copy, and the column 22 text is copied unchanged
                            // into the number entry.
                            if (item.TabRows.Values.Any(a => a.ColumnNum == 22))
                            {
                                if (item.TabRows.Values.Any(a => a.ColumnNum == 23))
                                {
                                    string columnText = item.TabRows.Values.Where(x => x.ColumnNum == 22).Select(x => x.Value).FirstOrDefault();
                                    var textInfo = projNums.FirstOrDefault(x => x.EleId == "ELE_ID_PLACEHOLDER");
                                    if (textInfo != null && textInfo.Value != columnText)
                                    {
                                        textInfo.Value = columnText;
                                    }
                                }
                            }
                        }
                    }
                }


                #endregion
            }
            else if (markId == "MARK_ID_PLACEHOLDER")
            {
                #region 项目名称与编号
                // This branch reads a table's name and code columns into number entries, then
                // derives a sub-table cell from the stored name.
                ThreadSafeObservableCollection<ProjectTable> projTableInfos = projectEditInfo.AllProjectTableList;

                ThreadSafeObservableCollection<ProjectNumberInfo> projNums = projectEditInfo.AllProjectNumberList;

                if (projTableInfos != null)
                {
                    if (projTableInfos.Any(a => a.ID == "TABLE_ID_PLACEHOLDER"))
                    {
                        // Every row is visited, so the last row with both column 2 and column 3
                        // cells decides the final name and code.
                        foreach (var item in projTableInfos.First(a => a.ID == "TABLE_ID_PLACEHOLDER").TabRows)
                        {
                            if (item.TabRows.Values.Any(a => a.ColumnNum == 2))
                            {
                                if (item.TabRows.Values.Any(a => a.ColumnNum == 3))
                                {
                                    // columnValue is read once for the name and then reused for
                                    // the code.
                                    string columnValue = item.TabRows.Values.Where(x => x.ColumnNum == 2).Select(x => x.Value).FirstOrDefault();
                                    var nameInfo = projNums.FirstOrDefault(x => x.EleId == "NAME_ELE_ID_PLACEHOLDER");
                                    if (nameInfo != null && nameInfo.Value != columnValue)
                                    {
                                        nameInfo.Value = columnValue;
                                    }

                                    columnValue = item.TabRows.Values.Where(x => x.ColumnNum == 3).Select(x => x.Value).FirstOrDefault();
                                    var codeInfo = projNums.FirstOrDefault(x => x.EleId == "CODE_ELE_ID_PLACEHOLDER");
                                    if (codeInfo != null && codeInfo.Value != columnValue)
                                    {
                                        codeInfo.Value = columnValue;
                                    }

                                    // The sub-table update runs after the name is written, so it
                                    // uses the value just stored.
                                    ProjectTable subTable =
                                        projTableInfos.FirstOrDefault(a => a.ID == "SUB_TABLE_ID_PLACEHOLDER");
                                    if (subTable != null)
                                    {
                                        // Only the first sub-table row that has a column 1 cell is
                                        // updated.
                                        var subRow = subTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(a => a.ColumnNum == 1));
                                        if (subRow != null)
                                        {
                                            var sub = subRow.TabRows.Values.FirstOrDefault(x => x.ColumnNum == 1);
                                            // Example: a column 2 value "Y" is stored in nameInfo,
                                            // and the sub-table cell becomes "《Y". If no name
                                            // entry exists, the cell is left as it is.
                                            if (sub != null && nameInfo != null && sub.Value != "《" + nameInfo.Value)
                                            {
                                                sub.Value = "《" + nameInfo.Value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion
            }
        }
    }
}
