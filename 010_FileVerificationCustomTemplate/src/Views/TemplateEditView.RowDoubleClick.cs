/*
 * Handles a double-click on a row of the field-and-table grid by inserting content into the text
 * control at the cursor: a non-editable MERGEFIELD for a single template field, or a table for a
 * split field. It then records the inserted name in the template config selected in tvNav. For
 * plain fields, the row's Type, CheckBoxType, IsCheckBox and IsSplitWithNewLine choose a property
 * code ("a", "b" or "c") and may open a dialog whose answer shapes the field's parameters; a
 * cancelled dialog returns before the document is touched. Inserted fields are coloured blue, and
 * code "a" fields are drawn as an unchecked glyph followed by their option text. Table rows
 * instead look up the matching TemplateFileInfo.TableList entry, bookmark it with a
 * DocumentTarget, render it through WordOperate.UpdateTable and map the new table id to that
 * bookmark in tableIdDic.
 */
using FileVerification.CustomTemplate.IView;
using FileVerification.CustomTemplate.ViewModel;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPFBase.UserControls;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.Word;
using TXTextControl.Windows.Forms;
using TXTextControl;
using System.Drawing;
using FileVerification.Common.Entities;
using DevExpress.Xpf.Grid;
using FileVerification.Common;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// TemplateEditView.xaml 的交互逻辑
    /// </summary>
    public partial class TemplateEditView : WindowBase, ITemplateEditView
    {
        /// <summary>
        /// The row is taken from gcFieldAndTable.CurrentItem rather than from the event args, so
        /// the handler acts on whatever row the grid reports as current. Rows whose TemplateType is
        /// neither WordFieldSelect nor WordSplitFieldSelect pass both branches and change nothing.
        /// </summary>
        private void gcFieldAndTable_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            try
            {
                // Set before any document change and cleared in the finally block, so every early
                // return (missing row, cancelled dialog, refused Add) and any exception leaves it
                // false again.
                textControl1.IsUpdateBehind = true;
                // A null CurrentItem, or one that is not a ValidateInfo, ends the handler with
                // nothing inserted.
                var rowInfo = (gcFieldAndTable.CurrentItem as ValidateInfo);
                if (rowInfo == null)
                {
                    return;
                }
                // TemplateType is held as a string, so it is compared with the enum names.
                // WordFieldSelect inserts a merge field; WordSplitFieldSelect, the outer else
                // branch, inserts a table.
                if (rowInfo.TemplateType == TemplateType.WordFieldSelect.ToString() || rowInfo.TemplateType == TemplateType.WordSplitFieldSelect.ToString())
                {
                    if (rowInfo.TemplateType == TemplateType.WordFieldSelect.ToString())
                    {
                        // Checked before any dialog opens, so the user is not asked for options
                        // when the control cannot take another field. The same warning is shown
                        // again if a later Add fails.
                        if (textControl1.TextControl.TextFields.CanAdd == false)
                        {
                            MessageBoxX.Warning(Constants.MSG_TemplateSaveReplace, null);
                            return;
                        }
                        // Supplies WindowManager for the dialogs and TemplateFileInfo.SelectInfos
                        // for the option lookups; it is dereferenced only in the cases that open a
                        // dialog.
                        TemplateEditViewModel vm = this.DataContext as TemplateEditViewModel;
                        // Property code written as the first field parameter: "a" for select and
                        // checkbox rows, which are drawn as the WORD_UNCHECK glyph plus text, "c"
                        // for radio and multiple, and "b" for everything else, which is also the
                        // value kept when no case changes it.
                        string vtoType = "b";
                        // Extra format text that the plain insertion path wraps onto
                        // WordFieldName; it comes from the date dialog or the new-line split
                        // dialog, and when empty the bare WordFieldName is used.
                        string addtionalInformation = string.Empty;
                        // isSelectAll and optionTypeComboxContent are set only from the option
                        // dialog and choose among the three insertion paths below: select-all is
                        // checked first, then a single combo option, otherwise a plain field.
                        bool isSelectAll = false;
                        string optionTypeComboxContent = string.Empty;
                        IList<OptionInfo> optionInfos = new List<OptionInfo>();
                        switch (rowInfo.Type)
                        {
                            // Both date variants ask for a date format. The chosen DateType
                            // becomes addtionalInformation; for example, a DateType D gives
                            // WordFieldName + WORD_BOOKMARK_FORMAT_SPLIT + D +
                            // WORD_BOOKMARK_FORMAT_RIGHTBRACKET as the second parameter.
                            case "date":
                            case "date(en)":
                                vtoType = "b";
                                DateTypeSelectViewModel dateTypeSelectViewModel = ViewModelExtensions.GetVM<DateTypeSelectViewModel>(false);
                                bool? dateTypeSelectResult = vm.WindowManager.ShowDialog(dateTypeSelectViewModel);
                                // Any result other than true, including null when the dialog
                                // closes without a result, aborts before the document is modified.
                                if (dateTypeSelectResult != true)
                                {
                                    return;
                                }
                                addtionalInformation = dateTypeSelectViewModel.DateType;
                                break;
                            // Radio and multiple rows open no dialog and always reach the plain
                            // insertion path with code "c", where they get Calibri like "b"
                            // fields.
                            case "radio":
                            case "multiple":
                                vtoType = "c";
                                break;
                            case "select":
                                vtoType = "a";
                                OptionSelectViewModel optionSelectViewModel = ViewModelExtensions.GetVM<OptionSelectViewModel>(false);
                                // Gets the option list of the first SelectInfo linked to this
                                // field (LinkId is the field's Id, as the field dialog sets it). If
                                // nothing matches, optionInfos becomes null and that null is passed
                                // to Init. The select-all loop below also iterates optionInfos.
                                optionInfos = vm.TemplateFileInfo.SelectInfos.ToList().Where(q => q.LinkId == rowInfo.Id)
                                    .Select(item => item.OptionList)
                                    .FirstOrDefault();
                                optionSelectViewModel.Init(optionInfos);
                                bool? optionSelectResult = vm.WindowManager.ShowDialog(optionSelectViewModel);
                                if (optionSelectResult != true)
                                {
                                    return;
                                }
                                // When both values are set, IsSelectAll wins, given the order of
                                // the checks after the switch.
                                isSelectAll = optionSelectViewModel.IsSelectAll;
                                optionTypeComboxContent = optionSelectViewModel.OptionTypeComboxContent;
                                break;
                            // Rows of any other type are treated as option fields when they carry
                            // a CheckBoxType or have IsCheckBox "1". Both branches repeat the
                            // select-case dialog flow, and CheckBoxType is checked first.
                            default:
                                if (!string.IsNullOrEmpty(rowInfo.CheckBoxType))
                                {
                                    vtoType = "a";
                                    OptionSelectViewModel optionSelectViewModel2 = ViewModelExtensions.GetVM<OptionSelectViewModel>(false);
                                    optionInfos = vm.TemplateFileInfo.SelectInfos.ToList().Where(q => q.LinkId == rowInfo.Id)
                                    .Select(item => item.OptionList)
                                    .FirstOrDefault();
                                    optionSelectViewModel2.Init(optionInfos);
                                    bool? optionSelectResult2 = vm.WindowManager.ShowDialog(optionSelectViewModel2);
                                    if (optionSelectResult2 != true)
                                    {
                                        return;
                                    }
                                    isSelectAll = optionSelectViewModel2.IsSelectAll;
                                    optionTypeComboxContent = optionSelectViewModel2.OptionTypeComboxContent;
                                }
                                else if (rowInfo.IsCheckBox == "1")
                                {
                                    vtoType = "a";
                                    OptionSelectViewModel optionSelectViewModel2 = ViewModelExtensions.GetVM<OptionSelectViewModel>(false);
                                    optionInfos = vm.TemplateFileInfo.SelectInfos.ToList().Where(q => q.LinkId == rowInfo.Id)
                                    .Select(item => item.OptionList)
                                    .FirstOrDefault();
                                    optionSelectViewModel2.Init(optionInfos);
                                    bool? optionSelectResult2 = vm.WindowManager.ShowDialog(optionSelectViewModel2);
                                    if (optionSelectResult2 != true)
                                    {
                                        return;
                                    }
                                    isSelectAll = optionSelectViewModel2.IsSelectAll;
                                    optionTypeComboxContent = optionSelectViewModel2.OptionTypeComboxContent;
                                }
                                else
                                {
                                    // Remaining rows are plain "b" fields. Only those flagged
                                    // IsSplitWithNewLine are asked whether to split on new lines.
                                    vtoType = "b";
                                    if (rowInfo.IsSplitWithNewLine)
                                    {
                                        NewLineSplitViewModel splitDateToNRecordsViewModel = ViewModelExtensions.GetVM<NewLineSplitViewModel>(false);
                                        splitDateToNRecordsViewModel.Init();
                                        bool? splitResult = vm.WindowManager.ShowDialog(splitDateToNRecordsViewModel);
                                        // Confirming the dialog without choosing the split still
                                        // inserts the field, just with no addtionalInformation;
                                        // only cancelling aborts.
                                        if (splitResult == true)
                                        {
                                            if (splitDateToNRecordsViewModel.IsSplitWithNewLine == true)
                                            {
                                                addtionalInformation = Constants.FieldFormatNewLineSplit;
                                            }
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                }
                                break;
                        }
                        // Inserts one field per option, in optionInfos order. For example,
                        // WordFieldName F with option values 1 and 2 yields two fields whose
                        // second parameters are F-1 and F-2.
                        if (isSelectAll)
                        {
                            foreach (var info in optionInfos)
                            {
                                textControl1.TextControl.Focus();
                                // Selection.Start is re-read on each pass, so each field lands
                                // where the previous pass left the cursor, after the option text
                                // it typed.
                                textControl1.TextControl.InputPosition = new InputPosition(textControl1.TextControl.Selection.Start);
                                ApplicationField appendField;
                                // The visible field text is «Name», while the field name and
                                // option value travel in the parameters; Name = rowInfo.Id ties
                                // the field back to its grid row.
                                appendField = new ApplicationField (ApplicationFieldFormat.ASCII,
                                        "MERGEFIELD",
                                        "«" + rowInfo.Name + "»",
                                        new string[] { vtoType,
                                        rowInfo.WordFieldName + "-" + info.Value });
                                // Non-editable, so the user cannot type inside the field; its text
                                // is set through the Selection calls below.
                                appendField.Editable = false;
                                appendField.Name = rowInfo.Id;
                                // To consider the situation of outer scanning file, where two fields occur at the same character position (sharing the same entry) and only the last one is displayed.
                                appendField.DoubledInputPosition = true;

                                // Add returns false when the field cannot be placed. The loop then
                                // stops, and fields added in earlier passes stay in the document.
                                if (!textControl1.TextControl.TextFields.Add(appendField))
                                {
                                    MessageBoxX.Warning(Constants.MSG_TemplateSaveReplace, null);
                                    return;
                                }

                                // TextField.Start is one-based while Select takes a zero-based
                                // index, so Start - 1 selects exactly the field's characters
                                // before they are coloured blue.
                                textControl1.TextControl.Select(appendField.Start - 1, appendField.Length);
                                textControl1.TextControl.Selection.ForeColor = System.Drawing.Color.Blue;
                                // Every select-all field has code "a", because isSelectAll is set
                                // only by the option dialog, and each path that opens it sets
                                // vtoType to "a".
                                if (vtoType == "a")
                                {
                                    // The field's placeholder is replaced by the WORD_UNCHECK
                                    // glyph in Segoe UI Symbol. The cursor then moves near the
                                    // field's end, and the option value is typed there as ordinary
                                    // text.
                                    textControl1.TextControl.Selection.FontName = "Segoe UI Symbol";
                                    textControl1.TextControl.Selection.Text = Constants.WORD_UNCHECK;
                                    textControl1.TextControl.InputPosition = new InputPosition(appendField.Start + appendField.Length - 1);
                                    textControl1.TextControl.Selection.Text = info.Value;
                                    textControl1.TextControl.Selection.ForeColor = System.Drawing.SystemColors.WindowText;
                                }
                                else
                                {
                                    textControl1.TextControl.Selection.FontName = "Calibri";
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(optionTypeComboxContent))
                        {
                            // Single-option path: the combo-box choice is appended to
                            // WordFieldName as the second parameter, for example F and x give F-x,
                            // and one field is inserted the same way as in the select-all loop.
                            textControl1.TextControl.Focus();
                            textControl1.TextControl.InputPosition = new InputPosition(textControl1.TextControl.Selection.Start);

                            ApplicationField appendField;
                            appendField = new ApplicationField (ApplicationFieldFormat.ASCII,
                                    "MERGEFIELD",
                                    "«" + rowInfo.Name + "»",
                                    new string[] { vtoType,
                                    rowInfo.WordFieldName + "-" + optionTypeComboxContent });
                            appendField.Editable = false;
                            appendField.Name = rowInfo.Id;
                            // To consider the situation of outer scanning file, where two fields occur at the same character position (sharing the same entry) and only the last one is displayed.
                            appendField.DoubledInputPosition = true;

                            if (!textControl1.TextControl.TextFields.Add(appendField))
                            {
                                MessageBoxX.Warning(Constants.MSG_TemplateSaveReplace, null);
                                return;
                            }
                            textControl1.TextControl.Select(appendField.Start - 1, appendField.Length);
                            textControl1.TextControl.Selection.ForeColor = System.Drawing.Color.Blue;
                            if (vtoType == "a")
                            {
                                textControl1.TextControl.Selection.FontName = "Segoe UI Symbol";
                                textControl1.TextControl.Selection.Text = Constants.WORD_UNCHECK;
                                // Here the cursor goes to Start + Length - 1, as in the
                                // select-all loop. The colour is also set before the
                                // text rather than after it.
                                textControl1.TextControl.InputPosition = new InputPosition(appendField.Start + appendField.Length - 1);
                                textControl1.TextControl.Selection.ForeColor = System.Drawing.SystemColors.WindowText;
                                textControl1.TextControl.Selection.Text = optionTypeComboxContent;
                            }
                            else
                            {
                                textControl1.TextControl.Selection.FontName = "Calibri";
                            }
                        }
                        else
                        {
                            // Plain path, used when neither select-all nor a combo option was
                            // chosen; this includes every "b" and "c" row.
                            textControl1.TextControl.Focus();
                            textControl1.TextControl.InputPosition = new InputPosition(textControl1.TextControl.Selection.Start);
                            // The second parameter is the bare WordFieldName unless a date format
                            // or the new-line split was chosen. In that case the extra text is
                            // wrapped between WORD_BOOKMARK_FORMAT_SPLIT and
                            // WORD_BOOKMARK_FORMAT_RIGHTBRACKET.
                            List<string> properties = new List<string>() {
                                vtoType,
                                string.IsNullOrEmpty(addtionalInformation)? rowInfo.WordFieldName : rowInfo.WordFieldName+ Constants.WORD_BOOKMARK_FORMAT_SPLIT
                                +addtionalInformation+Constants.WORD_BOOKMARK_FORMAT_RIGHTBRACKET
                            };
                            // DateCn and Table rows get their type appended as a third parameter;
                            // rows of other types keep two parameters.
                            switch (rowInfo.Type)
                            {
                                case WordFieldType.DateCn:
                                    properties.Add(WordFieldType.DateCn);
                                    break;
                                case WordFieldType.Table:
                                    properties.Add(WordFieldType.Table);
                                    break;
                            }

                            ApplicationField appendField;
                            // Only Table rows get DocumentTarget markers around the field; the
                            // ApplicationField itself is built the same way for every type.
                            if (rowInfo.Type == WordFieldType.Table)
                            {
                                // A table field starts on its own line. If the current line holds
                                // non-blank text, a line break is inserted and the input and
                                // paragraph formatting are reset first.
                                var currentLine = textControl1.GetCurrentLine();
                                if (currentLine != null && !string.IsNullOrWhiteSpace(currentLine.Text))
                                {
                                    textControl1.TextControl.Selection.Text = "\r\n";

                                    textControl1.TextControl.InputFormat.TextColor = System.Drawing.SystemColors.WindowText;
                                    textControl1.TextControl.InputFormat.Underline = false;
                                    textControl1.TextControl.Selection.FontSize = 210;
                                    textControl1.TextControl.Selection.Bold = false;
                                    textControl1.TextControl.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left;
                                }

                                // A non-deletable target named WordFieldName +
                                // WORD_BOOKMARK_DocEndDocTarget marks the start of the table
                                // region. The line break after it puts the field on the next line,
                                // and a matching end target follows the field below.
                                DocumentTarget documentTarget = new DocumentTarget(rowInfo.WordFieldName + Constants.WORD_BOOKMARK_DocEndDocTarget);
                                documentTarget.Deleteable = false;
                                textControl1.TextControl.DocumentTargets.Add(documentTarget);
                                textControl1.TextControl.Selection.Text = "\r\n";
                            }
                            appendField = new ApplicationField (ApplicationFieldFormat.ASCII,
                                    "MERGEFIELD",
                                    "«" + rowInfo.Name + "»",
                                    properties.ToArray());
                            appendField.Editable = false;
                            appendField.Name = rowInfo.Id;
                            // To consider the situation of outer scanning file, where two fields occur at the same character position (sharing the same entry) and only the last one is displayed.
                            appendField.DoubledInputPosition = true;

                            if (!textControl1.TextControl.TextFields.Add(appendField))
                            {
                                MessageBoxX.Warning(Constants.MSG_TemplateSaveReplace, null);
                                return;
                            }
                            textControl1.TextControl.Select(appendField.Start - 1, appendField.Length);
                            // Blue marks the inserted field. The input colour is reset to
                            // WindowText further down so that text typed afterwards is not blue.
                            textControl1.TextControl.Selection.ForeColor = System.Drawing.Color.Blue;

                            if (vtoType == "a")
                            {
                                textControl1.TextControl.Selection.FontName = "Segoe UI Symbol";
                                textControl1.TextControl.Selection.Text = Constants.WORD_UNCHECK;
                                textControl1.TextControl.InputPosition = new InputPosition(appendField.Start + appendField.Length);

                            }
                            else
                            {
                                textControl1.TextControl.Selection.FontName = "Calibri";
                            }

                            // Leaves the cursor at Start + Length - 1 of the field, the same
                            // position the option paths use before typing their option text.
                            textControl1.TextControl.InputPosition = new InputPosition(appendField.Start + appendField.Length - 1);
                            textControl1.TextControl.Focus();

                            // Resets the input colour so that text typed after the field is not
                            // blue.
                            textControl1.TextControl.InputFormat.TextColor = System.Drawing.SystemColors.WindowText;

                            // Closes the table region with a line break, a second non-deletable
                            // target named WordFieldName + WORD_BOOKMARK_DocEndDocument, and a new
                            // line, so the field sits between two named targets.
                            if (rowInfo.Type == WordFieldType.Table)
                            {
                                textControl1.TextControl.Selection.Text = "\r\n";
                                DocumentTarget documentTarget = new DocumentTarget(rowInfo.WordFieldName + Constants.WORD_BOOKMARK_DocEndDocument);
                                documentTarget.Deleteable = false;
                                textControl1.TextControl.DocumentTargets.Add(documentTarget);
                                textControl1.TextControl.Selection.Text = Environment.NewLine;
                            }
                        }
                        // When the selected navigation node is a WordTemplateConfigInfo, it keeps
                        // a comma-separated list of used field names. For example, "A,B" plus C
                        // becomes "A,B,C", adding B again leaves it unchanged, and an empty list
                        // becomes "C".
                        WordTemplateConfigInfo wordCustomTemplateConfig = tvNav.SelectedItem as WordTemplateConfigInfo;
                        if (wordCustomTemplateConfig != null)
                        {
                            List<string> finalContainNames = new List<string>();
                            if (!string.IsNullOrEmpty(wordCustomTemplateConfig.ContainwordFieldName))
                            {
                                finalContainNames.AddRange(wordCustomTemplateConfig.ContainwordFieldName.Split(','));
                            }
                            if (!finalContainNames.Contains(rowInfo.WordFieldName))
                            {
                                finalContainNames.Add(rowInfo.WordFieldName);
                            }
                            wordCustomTemplateConfig.ContainwordFieldName = string.Join(",", finalContainNames);
                        }
                    }
                    else
                    {
                        // Table branch for WordSplitFieldSelect rows; unlike the field branch, it
                        // opens no dialogs.
                        textControl1.TextControl.Focus();
                        //新建表格，需要添加一个表格
                        textControl1.TextControl.InputPosition = new InputPosition(textControl1.TextControl.Selection.Start);

                        // Collapsing the selection keeps the line break inserted below from
                        // replacing any text that was selected.
                        textControl1.TextControl.Selection.Length = 0;

                        // Checked before any text is inserted, so a refused table leaves the
                        // document unchanged apart from the collapsed selection and cursor.
                        if (this.textControl1.TextControl.Tables.CanAdd == false)
                        {
                            MessageBoxX.Warning(Constants.MSG_TemplateSaveAppendError, null);
                            return;
                        }

                        var currentLine = textControl1.GetCurrentLine();
                        // Uses IsNullOrEmpty, unlike the field path's IsNullOrWhiteSpace, so a
                        // line holding only spaces also gets a line break before the table.
                        if (currentLine != null && !string.IsNullOrEmpty(currentLine.Text))
                        {
                            textControl1.TextControl.Selection.Text = Environment.NewLine;

                            textControl1.TextControl.InputFormat.TextColor = System.Drawing.SystemColors.WindowText;
                            textControl1.TextControl.InputFormat.Underline = false;
                            textControl1.TextControl.Selection.FontSize = 210;
                            textControl1.TextControl.Selection.Bold = false;
                            textControl1.TextControl.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left;
                        }

                        // Matches a TableList entry whose Name equals WordFieldName ignoring case,
                        // or which has a detail table with that exact Id. The first match wins;
                        // with no match, no target or table is inserted, though any line break
                        // added above remains.
                        var table = TemplateFileInfo.TableList.FirstOrDefault(q => string.Equals(q.Name, rowInfo.WordFieldName, StringComparison.OrdinalIgnoreCase)
                        || q.DetailTable.Any(t => t.Id == rowInfo.WordFieldName));
                        if (table != null)
                        {
                            // The stored Bookmark, or the Name when Bookmark is empty, is passed
                            // to GetExistsTableBookmarkName. The result is written back to the
                            // table, so the DocumentTarget and the tableIdDic entry below use the
                            // same name.
                            string bookmark = GetExistsTableBookmarkName(string.IsNullOrEmpty(table.Bookmark) ? table.Name : table.Bookmark);
                            table.Bookmark = bookmark;

                            DocumentTarget target = new DocumentTarget(table.Bookmark);
                            textControl1.TextControl.DocumentTargets.Add(target);

                            // GetTableData builds a WordDataTable from the TableList entry, which
                            // WordOperate.UpdateTable then writes into the control.
                            var wordTableInfo = GetTableData(table);
                            WordOperate.UpdateTable(this.textControl1.TextControl, new List<WordDataTable>() { wordTableInfo });
                        }

                        // Same comma-list update as in the field branch, except that the row's
                        // Code is recorded instead of WordFieldName.
                        var wordCustomTemplateConfig = tvNav.SelectedItem as WordTemplateConfigInfo;

                        if (wordCustomTemplateConfig != null)
                        {
                            List<string> finalContainNames = new List<string>();
                            if (!string.IsNullOrEmpty(wordCustomTemplateConfig.ContainwordFieldName))
                            {
                                finalContainNames.AddRange(wordCustomTemplateConfig.ContainwordFieldName.Split(','));
                            }
                            if (!finalContainNames.Contains(rowInfo.Code))
                            {
                                finalContainNames.Add(rowInfo.Code);
                            }
                            wordCustomTemplateConfig.ContainwordFieldName = string.Join(",", finalContainNames);
                        }

                        // GetNextTableId is read after UpdateTable, and one less than its result
                        // is taken as the id of the table just written.
                        int tableId = WordOperate.GetNextTableId(this.textControl1.TextControl) - 1;

                        // Only the first bookmark recorded for an id is kept; a later table with
                        // the same id does not replace it, and a row with no matching table
                        // records nothing.
                        if (table != null && !tableIdDic.ContainsKey(tableId))
                        {
                            tableIdDic.Add(tableId, table.Bookmark);
                        }
                    }
                }
            }
            finally
            {
                textControl1.IsUpdateBehind = false;
            }
        }
    }
}
