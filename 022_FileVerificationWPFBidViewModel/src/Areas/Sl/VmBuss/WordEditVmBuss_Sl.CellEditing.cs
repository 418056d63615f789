/*
 * Handles clicks on tags in the edited Word document and keeps the project's cell data in step
 * with edits. HandleWordEditTagClick sends a tag, by its name, to a tab or dialog and returns
 * whether it consumed the click. Most cell helpers first find a ValidateInfo by Id in
 * CurrentProjectInfo.ValidateList. They then use its TableName to find the matching cell in
 * CurrentProjectInfo.TableWordInfo, so a cell is reached only when both entries exist.
 * OpenZgysTableEdit shows a table editor as a modal dialog and, once it closes, rebuilds the
 * stored table cells from the edited document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using system = System;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {
        /// <summary>
        /// Tags are tested in order; true tells the caller the click was handled here, false leaves
        /// it to the caller. A JzgyxmxxbTab tag whose Zxjsxshzbtab field is filled is not consumed
        /// by its own branch: it falls through to the Zgys check and returns false unless its name
        /// also contains "Zgys".
        /// </summary>
        public override bool HandleWordEditTagClick(WordEditTag tag)
        {
            string tagName = tag.TagName;
            if (tagName == GenerateWordTagConst.Var)
            {
                // The tag's number and the start position of its bookmark range, stored as a
                // string, are written before the view model is initialised and the tab is shown.
                CurrentProjectInfo.VariableWordFileValue.IntValue = tag.IntValue;
                CurrentProjectInfo.VariableWordFileValue.RangeStart = tag.Bookmark.Range.Start.ToString();
                ((ValidModelBase)CurrentProjectInfo.VariableWordFileValue).IsValueChange = true;
                WordEditVariableViewModel vm = GetVM<WordEditVariableViewModel>(false);
                vm.InitVariableWordFile();
                ShowTab(tag.ContentControlId, null, "WordEditVariableView");
                NotifyOfPropertyChange(() => CurrentProjectInfo.VariableWordFileValue);
                return true;
            }
            if (tagName == GenerateWordTagConst.Qumagl)
            {
                // Same steps as the Var branch, but only the range start is stored, and
                // IsSetRequestToPage is raised on the app state before the tab opens.
                CurrentProjectInfo.ProjectOutLineInfoList.RangeStart = tag.Bookmark.Range.Start.ToString();
                ((ValidModelBase)CurrentProjectInfo.ProjectOutLineInfoList).IsValueChange = true;
                QumaglReConstructViewModel vm = GetVM<QumaglReConstructViewModel>(false);
                vm.InitProjectOutLineInfo();
                CommonLocator.AppState.IsSetRequestToPage = true;
                ShowTab(tag.ContentControlId, null, "QumaglReConstructView");
                NotifyOfPropertyChange(() => CurrentProjectInfo.ProjectOutLineInfoList);
                return true;
            }
            // Both tag names open the same subcontract scope dialog.
            if (tagName == GenerateWordTagConst.WzgyFgScope || tagName == GenerateWordTagConst.BbTabRangeList)
            {
                OpenBbpZchxVariableView();
                return true;
            }
            if (tagName == GenerateWordTagConst.JzgyxmxxbTab)
            {
                ProjectInfoText pt = ProjectEditInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == GenerateWordTagConst.Zxjsxshzbtab);
                // A missing entry and a blank value are treated alike; the warning consumes the
                // click, so nothing opens.
                if (pt == null || string.IsNullOrWhiteSpace(pt.Value))
                {
                    CustomMessageBox.Warning("数据填写错误，请选择“中标价和报价比较”");
                    return true;
                }
            }
            // This is a substring match, so any tag name containing "Zgys" goes to the shared open
            // process.
            if (tagName.Contains("Zgys"))
            {
                WordeEditVmBussBase.BidInterViewFileEditOpenProcess(CurrentProjectInfo, tag);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Marks the cell as holding a terminal value: the ValidateInfo gets the flags and text,
        /// and the table cell gets the same text as its Formula. If the ValidateInfo is missing,
        /// nothing changes; if only the table cell is missing, the ValidateInfo is still updated.
        /// </summary>
        private void SetCellInfoTerminalVal(int id, string terminal)
        {
            ValidateInfo info = CurrentProjectInfo.ValidateList.FirstOrDefault(v => v.Id == id);
            if (info == null)
            {
                return;
            }

            info.IsTerminalValue = true;
            info.TerminalationValue = terminal;
            info.IsChange = true;

            // The ValidateInfo's TableName selects the column list in TableWordInfo, and the cell
            // is matched by the same Id.
            int index = CurrentProjectInfo.TableWordInfo[info.TableName].FindIndex(
                x => x.Id == id);
            if (index < 0)
            {
                return;
            }

            CurrentProjectInfo.TableWordInfo[info.TableName][index].Formula = terminal;
        }

        private void OpenSjyInputView(string controlId)
        {
            WordEditVariableViewModel vm = GetVM<WordEditVariableViewModel>(false);
            vm.InitSJYInputWordFile(isEdit: true);
            ShowTab(controlId, null, "SjyInputView");
        }

        private void OpenWordEditVariableView(string controlId)
        {
            WordEditVariableViewModel vm = GetVM<WordEditVariableViewModel>(false);
            vm.InitVariableWordFile();
            ShowTab(controlId, null, GenerateWordTagConst.Var);
        }

        /// <summary>
        /// Same steps as SetCellInfoTerminalVal: the formula text is stored both as the terminal
        /// value and as the cell's Formula.
        /// </summary>
        private void SetCellInfoFormula(int id, string formula)
        {
            ValidateInfo info = CurrentProjectInfo.ValidateList.FirstOrDefault(v => v.Id == id);
            if (info == null)
            {
                return;
            }

            info.IsTerminalValue = true;
            info.TerminalationValue = formula;
            info.IsChange = true;

            int index = CurrentProjectInfo.TableWordInfo[info.TableName].FindIndex(
                x => x.Id == id);
            if (index < 0)
            {
                return;
            }

            CurrentProjectInfo.TableWordInfo[info.TableName][index].Formula = formula;
        }

        /// <summary>
        /// Stores a typed value: InputValue on the ValidateInfo and AllValue on the table cell,
        /// with both change flags raised. A missing ValidateInfo leaves both untouched.
        /// </summary>
        private void SetCellValue(int id, string value)
        {
            ValidateInfo info = CurrentProjectInfo.ValidateList.FirstOrDefault(v => v.Id == id);
            if (info == null)
            {
                return;
            }

            info.IsValueChange = true;
            info.IsValueValueChanged = true;
            info.InputValue = value;

            int index = CurrentProjectInfo.TableWordInfo[info.TableName].FindIndex(
                x => x.Id == id);
            if (index < 0)
            {
                return;
            }

            CurrentProjectInfo.TableWordInfo[info.TableName][index].AllValue = value;
        }

        /// <summary>
        /// Returns an empty string instead of null when the ValidateInfo or the cell is missing, or
        /// when the cell's AllValue is null.
        /// </summary>
        private string GetCellValue(int id)
        {
            ValidateInfo info = CurrentProjectInfo.ValidateList.FirstOrDefault(v => v.Id == id);
            if (info == null)
            {
                return "";
            }
            string val = CurrentProjectInfo.TableWordInfo[info.TableName].FirstOrDefault(x => x.Id == id)?.AllValue;
            return val ?? "";
        }

        /// <summary>
        /// Null when the Id has no ValidateInfo, or when its table holds no cell with that Id.
        /// </summary>
        private ProjectSpecializedInfo GetCellInfo(int id)
        {
            ValidateInfo info = CurrentProjectInfo.ValidateList.FirstOrDefault(v => v.Id == id);
            if (info == null)
            {
                return null;
            }

            var tabCols = CurrentProjectInfo.TableWordInfo[info.TableName];

            return tabCols.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// 修改报价评审条件页的内容后更新Contral
        /// </summary>
        /// <param name="zbgg"></param>
        /// <param name="bochedi"></param>
        /// <param name="zhengjin"></param>
        public override void UpdateCollection(string zbgg, string bochedi, string zhengjin)
        {
            // Positions are list indexes within each table, not cell Ids. In Zblczlbtab, index 1
            // takes zbgg, 3 takes bochedi and 5 takes zhengjin; in Hpzbgztab the same three values
            // go to indexes 3, 5 and 7. Other tables and indexes are left as they are.
            foreach (var item in CurrentProjectInfo.TableWordInfo)
            {
                for (int j = 0; j < item.Value.Count; j++)
                {
                    ProjectSpecializedInfo info = item.Value[j];
                    if (item.Key == GenerateWordTagConst.Zblczlbtab)
                    {
                        switch (j)
                        {
                            case 1:
                                info.AllValue = zbgg;
                                continue;
                            case 3:
                                info.AllValue = bochedi;
                                continue;
                            case 5:
                                info.AllValue = zhengjin;
                                break;
                        }
                        // Zblczlbtab cells never reach the Hpzbgztab check.
                        continue;
                    }
                    if (item.Key == GenerateWordTagConst.Hpzbgztab)
                    {
                        switch (j)
                        {
                            case 3:
                                info.AllValue = zbgg;
                                continue;
                            case 5:
                                info.AllValue = bochedi;
                                continue;
                            case 7:
                                info.AllValue = zhengjin;
                                break;
                        }
                    }
                }
            }
        }
        private ProjectTable GetProjectTable(ProjectSpecializedInfo cellInfo)
        {
            // Cell tables are keyed by a bookmark built from the cell Id, e.g. Id 12 gives
            // "Ebid_12_0"; the result is null when no table has it.
            var bookMark = "Ebid_" + cellInfo.Id + "_0";
            return CurrentProjectInfo.WordTableList.FirstOrDefault(p => p.Bookmark == bookMark);
        }

        private ProjectTable GetProjectTable(string markName)
        {
            return CurrentProjectInfo.WordTableList.FirstOrDefault(p => p.Bookmark == markName);
        }

        private ValidateInfo GetValidateInfo(int id)
        {
            return CurrentProjectInfo.ValidateList.FirstOrDefault(v => v.Id == id);
        }

        private ValidateInfo GetValidateInfo(ProjectSpecializedInfo cellInfo)
        {
            return CurrentProjectInfo.ValidateList.FirstOrDefault(v => v.Id == cellInfo.Id);
        }

        /// <summary>
        /// Matches the cell's name as shown in the Word table; if names repeat, the first match
        /// wins.
        /// </summary>
        private ValidateInfo GetValidateInfoByName(string name)
        {
            return CurrentProjectInfo.ValidateList.FirstOrDefault(v => v.NameInWordTable == name);
        }

        #region BbpZhcbList

        /// <summary>
        /// 承包/联合体协议
        /// </summary>
        private void OpenBbpZchxView()
        {
            // A new preview view model is created on each call and shown modally.
            PDFPreviewViewModel vm = GetNewVM<PDFPreviewViewModel>();
            vm.SetPdfPath("承包/联合体协议", "BbpZchx", false);
            WindowManager.ShowDialog(vm);
        }

        /// <summary>
        /// 分包工作范围
        /// </summary>
        private void OpenBbpZchxVariableView()
        {
            WordEditVmBuss_Sl wordEdit = this;
            // Cell Id 2 of the wzgyFgScope table is the anchor. The variable tag used is the first
            // Var tag in the table's tag list whose column lies to the right of that cell.
            ProjectSpecializedInfo cellInfo =
                wordEdit.CurrentProjectInfo.TableWordInfo["wzgyFgScope"].FirstOrDefault(c => c.Id == 2);
            // The table is accepted under its bookmark with or without the "_0" suffix.
            ProjectTable projectTable = wordEdit.CurrentProjectInfo.WordTableList.FirstOrDefault(p =>
                p.Bookmark == GenerateWordTagConst.WzgyFgScope ||
                p.Bookmark == GenerateWordTagConst.WzgyFgScope + "_0");
            int id = projectTable.WordTagList.FirstOrDefault(t =>
                t.TagName == GenerateWordTagConst.Var && t.Column > cellInfo.Column).IntValue;
            // Picks the variable file entry whose range [Id, NextInviteId) contains the tag
            // number; e.g. an entry with Id 10 and NextInviteId 20 matches tag 15.
            VariableFileValue variableFileValue = wordEdit.CurrentProjectInfo.VariableWordFileValueList.FirstOrDefault((v => v.Id <= id && id < v.NextInviteId));
            // Two entries go to the dialog: the matched one relabelled with IntValue 2, and a new
            // one with IntValue 3, both tagged with the WzgyFgScope table name.
            VariableFileValue[] variableFileValueArray = new VariableFileValue[2];
            variableFileValue.IntValue = 2;
            variableFileValue.TableName = GenerateWordTagConst.WzgyFgScope;
            variableFileValueArray[0] = variableFileValue;
            variableFileValue = new VariableFileValue();
            variableFileValue.IntValue = 3;
            variableFileValue.TableName = GenerateWordTagConst.WzgyFgScope;
            variableFileValueArray[1] = variableFileValue;
            // The project's current variable value points at the second, new entry, while the
            // encrypted array carries both entries.
            wordEdit.CurrentProjectInfo.VariableWordFileValue = variableFileValue;
            wordEdit.ZcxyVariableContent = EbidEncryptHelper.EncryptToString(variableFileValueArray);
            ProjectVariableViewModel vm = wordEdit.GetNewVM<ProjectVariableViewModel>();
            vm.InitProjectVariableView(QuestionOpenType.ZcxyVariableView, "1", false);
            wordEdit.WindowManager.ShowDialog(vm);
        }

        #endregion

        #region 文件绑定

        /// <summary>
        /// Binds an attachment to a cell in the same way as SetCellInfoTerminalVal, using the
        /// relation's file name as terminal value and Formula. It also keeps the relation model on
        /// the cell in FileRelation.
        /// </summary>
        private void SetJsonFileInfoTerminalationVal(int id, AttachFileJsonRelationModel attachFileJsonRelationModel)
        {
            ValidateInfo info = CurrentProjectInfo.ValidateList.FirstOrDefault(v => v.Id == id);
            if (info == null)
            {
                return;
            }

            info.IsTerminalValue = true;
            info.TerminalationValue = attachFileJsonRelationModel.GetRelationFileName();
            info.IsChange = true;
            int index = CurrentProjectInfo.TableWordInfo[info.TableName].FindIndex(
                x => x.Id == id);
            if (index < 0)
            {
                return;
            }

            CurrentProjectInfo.TableWordInfo[info.TableName][index].Formula =
                attachFileJsonRelationModel.GetRelationFileName();
            CurrentProjectInfo.TableWordInfo[info.TableName][index].FileRelation =
                attachFileJsonRelationModel;
        }

        #endregion

        private void OpenBidInterViewLastPrice(string controlId)
        {
            // The cell is the zgysTab column whose Id equals the one registered under
            // BidInterViewLastPrice in ZgysTableNameInfo.
            ProjectSpecializedInfo column = CurrentProjectInfo.TableWordInfo["zgysTab"].FirstOrDefault(
                c => c.Id == CurrentProjectInfo.ZgysTableNameInfo["BidInterViewLastPrice"].Id);
            WordeEditVmBussBase.OpenAttachWordEdit(CurrentProjectInfo, column);
        }

        private void OpenZgysTableEdit(
            string controlId,
            FileTypeEnum fileType,
            string name = null)
        {
            // The template path is AttachmentDir, then the file type name, then "\1.docx", and it
            // is passed as both paths of the request. A blank name falls back to the file type
            // name.
            string editTemplatePath = string.Format(
                "{0}{1}\\1.docx",
                CurrentProjectInfo.AttachmentDir,
                fileType.ToString());
            if (string.IsNullOrWhiteSpace(name))
            {
                name = fileType.ToString();
            }

            // Two tables are sent to the editor for the same file type: TableType 0 from
            // GetTableList, and TableType 1 from GetTableList with its flag set.
            WordDataTable word1 = new WordDataTable();
            word1.TableUiName = "Table1";
            word1.DocType = fileType.ToString();
            word1.DocTypeName = fileType + "-Table";
            word1.TableType = 0;
            word1.WordTableDataList = BidZgysViewModel.GetTableList(CurrentProjectInfo, fileType);
            WordDataTable word2 = new WordDataTable();
            word2.TableUiName = "Table2";
            word2.DocType = fileType.ToString();
            word2.DocTypeName = fileType + "-Table";
            word2.TableType = 1;
            word2.WordTableDataList = BidZgysViewModel.GetTableList(CurrentProjectInfo, fileType, true);
            List<WordDataTable> modelList = new List<WordDataTable> {word1, word2};
            WordBaseEditViewModel vm = GetNewVM<WordBaseEditViewModel>();
            vm.WordRequestParam = new WordRequestParam(name, editTemplatePath, editTemplatePath, modelList);

            vm.WordRequestParam.QuestionOpenType = EditOpenType.Table;
            // ShowDialog blocks until the editor closes, so the document read below holds the
            // user's edits.
            WindowManager.ShowDialog(vm);

            // Nothing is written back unless the first returned table reports a change.
            var proTable = WordCore.GetWordTable(vm.WordEditView.GetDocument(), EditOpenType.Table, 0);
            if (proTable[0].IsChangeed)
            {
                var zbgysDataTable = CurrentProjectInfo.TableWordInfo["zgysTab"];
                var tbs = proTable[0].WordTableDataList;
                // The first row's count gives the number of columns; each column i is handled in
                // turn and stored 1-based as colIndex.
                var firstRowCount = tbs[0].Count;
                for (var i = 0; i < firstRowCount; i++)
                {
                    var colIndex = i + 1;
                    // The bookmark is the same for every column, because it depends only on the
                    // file type.
                    string bookMark = fileType.GetWordTableBookMark(1);
                    ProjectTable markTable = CurrentProjectInfo.WordTableList.FirstOrDefault(t => t.Bookmark == bookMark);
                    int id = 0;
                    // When no project table has that bookmark, the Id comes from the list
                    // numbering of the first tag found under it in the document, and columns whose
                    // tag name has no table mapping are skipped. On the first column only, cells
                    // already stored with that Id are removed, so the rows added below replace
                    // them instead of adding duplicates.
                    if (markTable == null)
                    {
                        var objTag = WordCore.GetWordTags(vm.WordEditView.GetDocument(), bookMark).FirstOrDefault();
                        if (!WordeEditVmBussBase.TagNameTableNameCreate.ContainsKey(objTag.TagName))
                        {
                            continue;
                        }
                        id = (int) objTag.Tag.Range.ListFormat.ListValue;
                        var tableName = WordeEditVmBussBase.TagNameTableNameCreate[objTag.TagName];
                        if (i == 0 && CurrentProjectInfo.TableWordInfo.ContainsKey(tableName))
                        {
                            CurrentProjectInfo.TableWordInfo[tableName].RemoveAll(x => x.Id == id);
                        }
                    }
                    else if (markTable.WordTagList.Count > 0)
                    {
                        // With a known table, the Id is its first tag's number; if it has no tags,
                        // the Id stays 0.
                        id = markTable.WordTagList[0].IntValue;
                    }
                    // Row 0 is the header, so data rows start at 1. Value comes from the second
                    // returned item, AllValue from the first table's rows, the column name from
                    // the header row and TabName from the row's first cell. For example, row 2
                    // with i = 0 gets Position "Table|1|0|2|1".
                    for (var pidx = 1; pidx < proTable[1].Count; pidx++)
                    {
                        ProjectSpecializedInfo cinfo = new ProjectSpecializedInfo
                        {
                            Value = proTable[1][pidx][i],
                            Position = "Table|1|0|" + pidx + "|" + colIndex,
                            Id = id,
                            Row = pidx,
                            Column = colIndex,
                            AllValue = tbs[pidx][i],
                            NameInWordTable = tbs[0][i],
                            TabName = tbs[pidx][0]
                        };
                        // Keeps the check-button state of an earlier zgysTab cell with the same Id
                        // and row; if several match, the last one wins.
                        for (var ckCnt = 0; ckCnt < zbgysDataTable.Count; ckCnt++)
                        {
                            if (zbgysDataTable[ckCnt].Id == id && zbgysDataTable[ckCnt].Row == pidx)
                            {
                                cinfo.IsCheckButton = zbgysDataTable[ckCnt].IsCheckButton;
                            }
                        }
                        WordeEditVmBussBase.AddTableCols(CurrentProjectInfo, cinfo,
                            WordeEditVmBussBase.TagNameTableNameCreate.Keys.FirstOrDefault(x => x.Contains("Zgys")), 1,
                            proTable[1][0], false);
                        // Copies the cell's full value into the first Value-type ValidateInfo with
                        // the same Id, so a later cell with that Id overwrites an earlier write.
                        ValidateInfo valueInfo =
                            CurrentProjectInfo.ValidateList.Where(v => v.Type == ValidateType.Value).FirstOrDefault(x => x.Id == cinfo.Id);
                        if (valueInfo != null)
                        {
                            valueInfo.InputValue = tbs[pidx][i];
                        }
                    }
                }
            }
        }
    }
}
