/*
 * Hosts a rich-text editor (textControl1) inside a WPF view and links it to a WordEditViewModel
 * held in DataContext. Clicks on fields and tables in the document become bookmark selection,
 * attachment opening or quick-edit calls on the view model. The view model calls back through
 * UpdateWordFieldText, UpdateAllWord, UpdateTable and DynamicSwitchWord to write values into the
 * document. Those write methods share one pattern: save the caret position, set IsUpdateBehind and
 * isEventHandle so the control's bookmark callback is muted, group the edits in an undo action,
 * then end and clear undo and restore the position. A lower panel (fmEdit) shows either the
 * project information editor or the check results, and ExportWord builds a separate server-side
 * document from the project's files and saves it as PDF. The constructor defers panel setup to the
 * dispatcher, so _prjInfoVM and _chkVM stay null until that queued work has run.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.Bid.Common;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.UserControls;
using FileVerification.WPFBase.Word;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Button = System.Windows.Controls.Button;
using Point = System.Windows.Point;
using StaticObj = FileVerification.WPF.ViewModelBase.Common.StaticObj;
using TabItem = System.Windows.Controls.TabItem;
using TreeView = System.Windows.Controls.TreeView;
using TreeViewItem = System.Windows.Controls.TreeViewItem;
using UserControl = System.Windows.Controls.UserControl;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    ///TXTextControl编辑器
    /// </summary>
    public partial class WordEditView : UserControl, IWordEditViewModelService
    {
        public IEventAggregator Aggregator;
        /// <summary>
        /// Time of the last field click, set in TextControl_TextFieldClicked. TextControl_MouseUp
        /// ignores left-button releases that come within 1000 ms of it.
        /// </summary>
        private DateTime _mouseLeftClickTime = DateTime.Now;
        /// <summary>
        /// Static, so the lock in UpdateAllWord is shared by every instance of this view, not only
        /// this one.
        /// </summary>
        private static object _lockObj = new object();

        /// <summary>
        /// The ProjectInfoView last created. In docked mode only its Content is moved into fmEdit;
        /// in popup mode (EditViewMax) the window itself is shown as a modal dialog. EditViewMax
        /// and ShowEditInfoUnderFixed each replace it with a new instance.
        /// </summary>
        private ProjectInfoView _projectEditWindow;
        /// <summary>
        /// Project information view model shared by the constructor, ReloadEditInfo, the Show/Hide
        /// methods, the splitter button and the update methods, which call its
        /// ResetIsCanGenrateFile.
        /// </summary>
        private ProjectInfoViewModel _prjInfoVM;
        /// <summary>
        /// Check view model and view are created once in the constructor; ShowCheckInfo
        /// re-initialises the view model and moves the view's Content into fmEdit.
        /// </summary>
        private CheckAndVerifyFileViewModel _chkVM;
        private CheckAndVerifyFileView _chkView;
        //粘贴之前时的x坐标
        private double mouseX;
        //粘贴之前时的y坐标
        private double mouseY;
        //标题栏高度
        int resizeIconLength = 0;
        //当前word编辑器加载文件是否需要不触发联动事件
        private bool isEventHandle = false;
        /// <summary>
        /// 延时定时器
        /// </summary>
        private DelayTask delay = new DelayTask(50);

        /// <summary>
        /// Wires the editor's events and callbacks at once, then queues the panel setup.
        /// Task.Factory.StartNew only hops to a pool thread that calls Dispatcher.Invoke, so the
        /// setup runs on the UI thread once it is free, which is after the constructor has
        /// returned.
        /// </summary>
        public WordEditView()
        {
            InitializeComponent();

            // A field click goes to TextControl_TextFieldClicked, which either closes an open
            // quick editor or opens, selects or quick-edits the field.
            textControl1.TextControl.TextFieldClicked += TextControl_TextFieldClicked;
            // Mouse release over a table is handled in TextControl_MouseUp, which selects the
            // table's bookmark in the view model.
            textControl1.TextControl.MouseUp += TextControl_MouseUp;
            // When the control reports an added file, the argument is forwarded to the view
            // model's SetWordFileTemplateNode. This expects DataContext to be a WordEditViewModel
            // when the callback fires.
            textControl1.AfterAddFileEvent = (a) =>
            {
                (this.DataContext as WordEditViewModel).SetWordFileTemplateNode(a);
            };
            // Callback that selects a bookmark in the view model when the control locates one.
            textControl1.LocationBookmark = (a) =>
            {
                // isEventHandle is true while this class writes into the document, so programmatic
                // edits that move past bookmarks do not feed a selection back into the view model.
                // A null bookmark is also ignored.
                if (a == null || isEventHandle) { return; }
                (this.DataContext as WordEditViewModel).SetSelectBookmark(a.TargetName);
            };
            // Deferring this block lets the editor finish layout first, so
            // textControl1.TextControl.Top has its real value when read below.
            Task.Factory.StartNew(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    // Editor top offset divided by SystemHelper.ScaleRate and truncated to int.
                    // OpenFillFieldFile adds it to the Y position at which quick editors are
                    // shown.
                    resizeIconLength = (int)(textControl1.TextControl.Top / SystemHelper.ScaleRate);

                    // Docked layout puts the tab strip on top. EditViewMax uses Dock.Left for its
                    // popup window.
                    _projectEditWindow = new ProjectInfoView();
                    _projectEditWindow.WordEditView = this;
                    _projectEditWindow.TabInfoEdit.TabStripPlacement = Dock.Top;

                    _prjInfoVM = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false);
                    // Init's first argument is false in popup mode and true in docked mode, the
                    // same values EditViewMax and ShowEditInfoUnderFixed pass.
                    if (BaseEnv.IsQuickEditFormPopup)
                    {
                        _prjInfoVM.Init(false, false);
                    }
                    else
                    {
                        _prjInfoVM.Init(true, false);
                    }
                    _projectEditWindow.WordEditView = this;
                    _projectEditWindow.DataContext = _prjInfoVM;
                    // After binding, the view's Content is moved into fmEdit, so the editor
                    // appears in the lower panel while the ProjectInfoView window is never shown
                    // here.
                    ViewModelBinder.Bind(_prjInfoVM, _projectEditWindow, null);
                    fmEdit.DataContext = _prjInfoVM;
                    fmEdit.Content = _projectEditWindow.Content;

                    // The check view is prepared now but stays hidden until ShowCheckInfo puts its
                    // Content into fmEdit.
                    _chkView = new CheckAndVerifyFileView();
                    _chkVM = ViewModelExtensions.GetVM<CheckAndVerifyFileViewModel>(false);
                    _chkVM.Init();
                    _chkView.DataContext = _chkVM;
                    ViewModelBinder.Bind(_chkVM, _chkView, null);
                });
            });
        }

        /// <summary>
        /// Turns a left-button release inside a table into a bookmark selection. It takes the table
        /// returned by Tables.GetItem(), finds the first bookmark that starts in the table's first
        /// cell, and passes its name to the view model's SetSelectBookmark.
        /// </summary>
        private void TextControl_MouseUp(object arg1, System.Windows.Forms.MouseEventArgs arg2)
        {
            // Only the left button counts; right and middle releases are ignored.
            if (arg2.Button != System.Windows.Forms.MouseButtons.Left) { return; }
            // Guards against a field click also being handled as a table click. If a field was
            // clicked at t and the button is released at t + 300 ms, the method returns here. At t
            // + 1200 ms it would continue.
            if ((DateTime.Now - _mouseLeftClickTime).TotalMilliseconds < 1000) { return; }
            //表格
            var table = textControl1.TextControl.Tables.GetItem();
            // Nothing happens when no table is returned or the table has no cells, because the
            // first and last cells are read next.
            if (table != null && table.Cells.Count > 0)
            {
                // Cells are addressed by 1-based (row, column), so (1, 1) is the first cell and
                // (Rows.Count, Columns.Count) the last. Example: first cell Start 100, Length 12
                // gives firstCellEnd 112.
                var firstCell = table.Cells.GetItem(1, 1);
                int firstCellStart = firstCell.Start;
                int firstCellEnd = firstCellStart + firstCell.Length;

                // The end of the last cell marks the end of the table's text range used in the hit
                // test below.
                var lastCell = table.Cells.GetItem(table.Rows.Count, table.Columns.Count);
                int lastCellEnd = lastCell.Start + lastCell.Length;
                //点击的地方不再表格里
                var point = new System.Drawing.Point(arg2.X, arg2.Y);
                // Character under the mouse point, converted from the WinForms event coordinates.
                // If none is found, pointCharStart stays 0 and the range test is skipped.
                TXTextControl.TextChar textChar = textControl1.TextControl.TextChars.GetItem(point, true);
                int pointCharStart = 0;
                if (textChar != null)
                {
                    pointCharStart = textChar.Number;
                    // A click outside the table's range is ignored. Example: a table spanning
                    // 100..250 and a click on character 300 returns here.
                    if (firstCellStart > pointCharStart || lastCellEnd < pointCharStart) { return; }
                }
                //书签中包含点击坐标
                var bookmark = textControl1.AllBookmarkList.FirstOrDefault(x => x.Start >= firstCellStart && x.Start <= firstCellEnd);
                // The table's bookmark is taken as the first one whose start falls inside the
                // first cell. A table with no such bookmark does nothing.
                if (bookmark != null)
                {
                    //按住ctrl多选 则不触发选择
                    if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
                    {
                        // Holding Ctrl (read from WinForms ModifierKeys, since the editor is a
                        // WinForms control) means multi-select, so no bookmark is selected.
                        return;
                    }
                    // A name containing SPLIT_TABLE_NAME_FLAG carries the project table name
                    // before the flag.
                    if (bookmark.TargetName != null && bookmark.TargetName.Contains(Constants.SPLIT_TABLE_NAME_FLAG))
                    {
                        // Split with StringSplitOptions.None always yields at least one element,
                        // so [0] is the text before the first flag, or the whole name.
                        var tableBookMark = bookmark.TargetName.Split(new string[]
                        {
                            Constants.SPLIT_TABLE_NAME_FLAG
                        }, StringSplitOptions.None)[0];
                        // Only tables with at least three rows are checked, because cell (3, 1) is
                        // read next.
                        if (table.Rows.Count >= 3)
                        {
                            var tableCell = table.Cells.GetItem(3, 1);
                            // A click at or after the start of row 3, column 1, which is the data
                            // area past the first two rows, may be an edit click rather than a
                            // selection.
                            if (tableCell != null && tableCell.Start <= pointCharStart)
                            {
                                // For project tables marked IsWordNeedEdit, such clicks are left
                                // to the editor. Clicks in the first two rows still select the
                                // table.
                                if (((WordEditViewModel)this.DataContext).CurrentProjectInfo.ProjectTableList.Any(x => x.IsWordNeedEdit && x.Name == tableBookMark))
                                {
                                    //双击了需要编辑的表格的字段 直接不触发选择
                                    return;
                                }
                            }
                        }
                    }
                    try
                    {
                        // Calls SetSelectBookmark on the DataContext by name through
                        // Caliburn.Micro. Unlike the LocationBookmark callback, this path does not
                        // check isEventHandle. Any exception is only logged with its stack trace.
                        Caliburn.Micro.Action.Invoke(this.DataContext, "SetSelectBookmark", null, null, null, new object[] { bookmark.TargetName });
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("联动之间编辑出错:" + ex.StackTrace);
                    }
                }
            }
        }

        private void btnResizeEdit_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the navigation column cd. Any positive width collapses it to 0; a zero width
            // opens it to 190.
            if (cd.Width.Value > 0)
            {
                cd.Width = new GridLength(0);
            }
            else
            {
                cd.Width = new GridLength(190);
            }
        }

        private void tvNav_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops the navigation tree from scrolling to bring a
            // newly focused or selected item into view.
            e.Handled = true;
        }

        //打开选中字段附件
        private void OpenFillFieldFile(TXTextControl.ApplicationField field)
        {
            // Fields need a type in Parameters[0] and a name in Parameters[1]; null fields and
            // shorter parameter lists are ignored.
            if (field == null || field.Parameters.Length < 2) { return; }
            // Fields whose third parameter is TipType or SpecCharType are ignored. The
            // special-char branch below tests Parameters[0] instead.
            if (field.Parameters.Length > 2 && (field.Parameters[2] == Constants.TipType ||
                field.Parameters[2] == Constants.SpecCharType))
            {
                return;
            }
            var type = field.Parameters[0];
            var bookmarkName = field.Parameters[1];
            // Attachment fields open the attached file. It is built from BaseDir, the bookmark
            // name and Parameters[2].
            if (type == Constants.AttachmentFileType)
            {
                var viewModel = this.DataContext as WordEditViewModel;
                // The path is plain concatenation, so BaseDir must end with a separator. Example:
                // BaseDir X\, bookmark att1 and file a.pdf give X\att1\a.pdf.
                string path = viewModel.CurrentProjectInfo.BaseDir + bookmarkName + "\\" + field.Parameters[2];
                // Word files are opened through WordOperate.OpenWordWithOffice. PDFs open in a
                // modal preview titled with the field text minus its extension. Other file types
                // do nothing.
                if (FileHelper.IsWordFile(path))
                {
                    WordOperate.OpenWordWithOffice(path);
                }
                else if (FileHelper.IsPdfFile(path))
                {
                    var pdfPreviewVM = viewModel.GetVM<PDFPreviewViewModel>(false);
                    pdfPreviewVM.SetPdfPath(Path.GetFileNameWithoutExtension(field.Text), path, true, false);
                    viewModel.WindowManager.ShowDialog(pdfPreviewVM);
                }
            }
            else if(type== Constants.SpecCharType && bookmarkName == Constants.SpecCharAttachmentOpenType)
            {
                // Special-char fields of the attachment-open kind carry a bookmark name in
                // Parameters[2], which is selected in the view model. An empty name does nothing.
                if (!string.IsNullOrEmpty(field.Parameters[2]))
                {
                    try
                    {
                        Caliburn.Micro.Action.Invoke(this.DataContext, "SetSelectBookmark", null, null, null, new object[] { field.Parameters[2] });
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("联动之间编辑出错:" + ex.StackTrace);
                    }
                }
            }
            else
            {

                //快速编辑的缩放比例
                int quickMenuZoom = 15;
                // Anchor for the quick editor: the field's horizontal centre and top edge, minus
                // the scroll offset, scaled by ZoomFactor / 100 and divided by quickMenuZoom (15).
                // Example: Left 3000, Width 600, scroll X 0, zoom 100 gives (3000 + 300) * 100 /
                // 100 / 15 = 220; top 1500 with scroll Y 300 gives 1200 / 15 = 80.
                var point = new Point(
                    (field.Bounds.Left + (field.Bounds.Width / 2) - textControl1.TextControl.ScrollLocation.X) * textControl1.TextControl.ZoomFactor / 100 / quickMenuZoom,
                    (field.Bounds.Location.Y - textControl1.TextControl.ScrollLocation.Y) * textControl1.TextControl.ZoomFactor / 100 / quickMenuZoom);
                mouseX = point.X;
                // The stored position is read later by ShowEditElement when the view model asks
                // for an editor. resizeIconLength shifts it down by the editor's top offset, so
                // the example Y 80 with an offset of 30 becomes 110.
                mouseY = 0 + point.Y + resizeIconLength;
                //获取所有字段
                var allFields = textControl1.AllFieldList.Where(x => !string.IsNullOrEmpty(x.Name) && x.Parameters.Length > 1).
                    Select(a => a.Parameters[1].Trim()).ToList();

                // The trimmed names of all named fields with at least two parameters are passed to
                // FieldClick together with the clicked name, given twice.
                try
                {
                    // The caret position is saved and IsUpdateBehind raised for the duration of
                    // the view model call.
                    textControl1.IsUpdateBehind = true;
                    textControl1.LogCurrentPosition();
                    Caliburn.Micro.Action.Invoke(this.DataContext, "FieldClick", null, null, null, new object[] { bookmarkName, bookmarkName, allFields });
                }
                catch (Exception ex)
                {
                    // A failure in FieldClick is only written to the console.
                    Console.WriteLine(ex.StackTrace);
                }
                finally
                {
                    // Runs whether or not FieldClick threw, so the caret is always restored and
                    // IsUpdateBehind always cleared.
                    textControl1.RestorePosition();
                    textControl1.IsUpdateBehind = false;
                }
            }
        }

        //选择字段
        private void TextControl_TextFieldClicked(object sender, TXTextControl.TextFieldEventArgs e)
        {
            // While a quick editor is open, a click on any field only closes it; the clicked field
            // is not handled until the next click.
            if (textControl1.IsWordEditShow())
            {
                textControl1.HideWordEdit();
            }
            else
            {
                OpenFillFieldFile(e.TextField as TXTextControl.ApplicationField);
            }
            // Stamped on both paths, so the MouseUp that follows this click is ignored by
            // TextControl_MouseUp.
            _mouseLeftClickTime = DateTime.Now;
        }

        //显示快速编辑文本框
        public void ShowEditElement(FieldEditElementType elementType, object dataContext)
        {
            // Shows the quick editor matching elementType at mouseX/mouseY, the position saved by
            // the last OpenFillFieldFile call. Enum values not listed here show nothing.
            switch (elementType)
            {
                case FieldEditElementType.TextBox:
                    textControl1.ShowWordTextBox(dataContext, mouseX, mouseY);
                    break;
                case FieldEditElementType.TimeEditor:
                    textControl1.ShowWordTimeEditor(dataContext, mouseX, mouseY);
                    break;
                case FieldEditElementType.DateEditor:
                    textControl1.ShowWordDateEditor(dataContext, mouseX, mouseY);
                    break;
                case FieldEditElementType.ComboxEditor:
                    textControl1.ShowWordComboxEditor(dataContext, mouseX, mouseY);
                    break;
                case FieldEditElementType.CheckComboxEditor:
                    textControl1.ShowWordCheckComboxEditor(dataContext, mouseX, mouseY);
                    break;
            }
        }

        //更新字段内容
        public void UpdateWordFieldText(BidderFileInfo prjFile, string fieldAllText, string fieldContent)
        {
            // Writes fieldContent into every document field that matches fieldAllText. It colours
            // each field according to the project info and validation settings found in prjFile.
            bool isUpdateVM = false;
            // Mutes the LocationBookmark callback while fields are rewritten.
            isEventHandle = true;

            // LogCurrentPosition always runs, but RestorePosition below only runs when at least
            // one field was written.
            textControl1.LogCurrentPosition();
            textControl1.IsUpdateBehind = true;
            // All field writes form one undo group. The finally block ends the group and then
            // clears the undo history, so after this call none of the edits can be undone.
            textControl1.TextControl.BeginUndoAction("更新字段值");
            try
            {
                // Candidate fields are those with a name and at least two parameters;
                // Parameters[1] holds the field's full text.
                var textfields = textControl1.AllFieldList.Where(x => !string.IsNullOrEmpty(x.Name) && x.Parameters.Length > 1).ToList();
                // The field code is the part of the full text that GetSourceFieldCode extracts. It
                // is used to find related fields and the matching project info.
                var wordFieldCode = FormatHelper.GetSourceFieldCode(fieldAllText);
                List<TXTextControl.ApplicationField> items;
                // A checkbox-option key (one containing WORD_CHECK_SYMBOL) matches only fields
                // whose trimmed name equals it exactly, so each option is updated on its own.
                if (fieldAllText.Contains(Constants.WORD_CHECK_SYMBOL))
                {
                    items = textfields.Where(x => x.Parameters[1].Trim() == fieldAllText.Trim()).ToList();
                }
                else
                {
                    // Other keys match the exact name, or any field with the same code whose name
                    // either lacks WORD_CHECK_SYMBOL or contains WORD_CHECK_SYMBOL_B. The && binds
                    // tighter than the outer ||.
                    items = textfields.Where(x => (x.Parameters[1].Trim() == fieldAllText.Trim()
                    || (!x.Parameters[1].Contains(Constants.WORD_CHECK_SYMBOL) || x.Parameters[1].Contains(Constants.WORD_CHECK_SYMBOL_B)) && FormatHelper.GetSourceFieldCode(x.Parameters[1]) == wordFieldCode)).ToList();
                }
                // If nothing matched, the document is left unchanged and the position is not
                // restored.
                if (items.Count > 0)
                {
                    // Project info is matched by WordFieldName equal to the field code. Without a
                    // match the colour stays OTHER.
                    var prjInfo = prjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == wordFieldCode);
                    WordFieldBgColorType bgColorType = WordFieldBgColorType.OTHER;
                    if (prjInfo != null)
                    {
                        var validate = prjFile.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                        // Colouring applies to synced fields. It also applies to fields that have
                        // a default value and a validation entry that is not a checkbox and whose
                        // type is not TEXT, TipType or SpecCharType. Everything else keeps OTHER.
                        if (prjInfo.IsSync || (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && validate != null && validate.IsCheckBox != Constants.WORD_CHECK_SYSMBOL && validate.Type != Constants.TEXT && validate.Type != Constants.TipType && validate.Type != Constants.SpecCharType))
                        {
                            // With a default value, or a synced field that may still be edited,
                            // the colour depends on whether the content equals the default.
                            // Example: default "A" with content "A" gives SyncWithEdit; content
                            // "B" gives SyncWithDiff.
                            if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) || (prjInfo.IsSync && prjInfo.IsCanEditAfterSync))
                            {
                                bgColorType = fieldContent == prjInfo.DefaultValue ? WordFieldBgColorType.SyncWithEdit : WordFieldBgColorType.SyncWithDiff;
                            }
                            else
                            {
                                // A synced field with no default that may not be edited after sync
                                // is shown as Disabled.
                                bgColorType = WordFieldBgColorType.Disabled;
                            }
                        }
                    }

                    foreach (var field in items)
                    {
                        // The fourth argument is true for every colour except OTHER.
                        WordOperate.SetFieldText(textControl1.TextControl, field, fieldContent, bgColorType != WordFieldBgColorType.OTHER, bgColorType);
                    }
                    isUpdateVM = true;
                }
                if (isUpdateVM)
                {
                    textControl1.RestorePosition();
                }
            }
            finally
            {
                // Runs even when matching or writing throws: the undo group is closed and cleared,
                // both flags are reset, and the project view model re-evaluates whether a file can
                // be generated.
                textControl1.TextControl.EndUndoAction();
                textControl1.TextControl.ClearUndo();

                textControl1.IsUpdateBehind = false;
                isEventHandle = false;
                //修改word编辑内容后 重新判断所有编辑是否修改后导出
                _prjInfoVM.ResetIsCanGenrateFile();
            }
        }

        //更新多个字段
        public void UpdateWordFieldText(BidderFileInfo prjFile, IDictionary<string, string> fieldContents)
        {
            // An empty dictionary returns before any flag or position is touched.
            if (fieldContents.Count == 0) { return; }
            bool isUpdateVM = false;
            // Multi-field form of UpdateWordFieldText. Each key is matched and coloured as in the
            // single-field version, and checkbox options get a checked or unchecked glyph derived
            // from the stored value.
            isEventHandle = true;

            textControl1.LogCurrentPosition();
            textControl1.IsUpdateBehind = true;
            // Unlike the single-field version, the undo group starts inside the try.
            // ResetIsCanGenrateFile runs only after a normal exit.
            try
            {
                textControl1.TextControl.BeginUndoAction("更新字段值");

                // The candidate list is built once and reused for every key.
                var textfields = textControl1.AllFieldList.Where(x => !string.IsNullOrEmpty(x.Name) && x.Parameters.Length > 1).ToList();
                foreach (var fieldContent in fieldContents)
                {
                    var wordFieldCode = FormatHelper.GetSourceFieldCode(fieldContent.Key);
                    List<TXTextControl.ApplicationField> items;
                    // Matching per key follows the same rules as the single-field method.
                    if (fieldContent.Key.Contains(Constants.WORD_CHECK_SYMBOL))
                    {
                        items = textfields.Where(x => x.Parameters[1].Trim() == fieldContent.Key.Trim()).ToList();
                    }
                    else
                    {
                        items = textfields.Where(x => (x.Parameters[1].Trim() == fieldContent.Key.Trim()
                         || (!x.Parameters[1].Contains(Constants.WORD_CHECK_SYMBOL) || x.Parameters[1].Contains(Constants.WORD_CHECK_SYMBOL_B)) && FormatHelper.GetSourceFieldCode(x.Parameters[1]) == wordFieldCode)).ToList();
                    }
                    if (items.Count > 0)
                    {

                        // value starts as the dictionary value and may be replaced by WORD_CHECK
                        // or WORD_UNCHECK inside the loop below. The colour is decided from the
                        // original value before that.
                        string value = fieldContent.Value;
                        var prjInfo = prjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == wordFieldCode);
                        WordFieldBgColorType bgColorType = WordFieldBgColorType.OTHER;
                        if (prjInfo != null)
                        {
                            var validate = prjFile.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                            if (prjInfo.IsSync || (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && validate != null && validate.IsCheckBox != Constants.WORD_CHECK_SYSMBOL && validate.Type != Constants.TEXT && validate.Type != Constants.TipType && validate.Type != Constants.SpecCharType))
                            {
                                if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) || (prjInfo.IsSync && prjInfo.IsCanEditAfterSync))
                                {
                                    bgColorType = value == prjInfo.DefaultValue ? WordFieldBgColorType.SyncWithEdit : WordFieldBgColorType.SyncWithDiff;
                                }
                                else
                                {
                                    bgColorType = WordFieldBgColorType.Disabled;
                                }
                            }
                        }
                        foreach (var field in items)
                        {
                            var boxSelectText = field.Parameters[1];
                            // The option part of a checkbox field name is the text after the first
                            // '-' (Split('-')[1]), so such names must contain a '-'. Replacement
                            // only happens while value is neither WORD_CHECK nor WORD_UNCHECK.
                            if (prjInfo != null && fieldContent.Key.Contains(Constants.WORD_CHECK_SYMBOL) && value != Constants.WORD_CHECK && value != Constants.WORD_UNCHECK)
                            {
                                // An option is checked when it equals prjInfo.Value or is one of
                                // its comma-separated parts. Example: option "B" with Value "A,B"
                                // gives WORD_CHECK; option "C" gives WORD_UNCHECK; an empty Value
                                // unchecks every option.
                                if (!string.IsNullOrEmpty(prjInfo.Value) && (boxSelectText.Split('-')[1] == prjInfo.Value || prjInfo.Value.Split(',').Contains(boxSelectText.Split('-')[1])))
                                {
                                    value = Constants.WORD_CHECK;
                                }
                                else
                                {
                                    value = Constants.WORD_UNCHECK;
                                }
                            }
                            else if (prjInfo == null && fieldContent.Key.Contains(Constants.WORD_CHECK_SYMBOL) && fieldContent.Key.Contains(Constants.WORD_CHECK_SYMBOL) && StaticObj.WordTextFieldValueCache.ContainsKey(wordFieldCode))
                            {
                                // Without project info, the same rule uses the value cached for
                                // this field code in StaticObj.WordTextFieldValueCache. Codes
                                // missing from the cache keep value unchanged.
                                if (!string.IsNullOrEmpty(StaticObj.WordTextFieldValueCache[wordFieldCode]) && (boxSelectText.Split('-')[1] == StaticObj.WordTextFieldValueCache[wordFieldCode] || StaticObj.WordTextFieldValueCache[wordFieldCode].Split(',').Contains(boxSelectText.Split('-')[1])))
                                {
                                    value = Constants.WORD_CHECK;
                                }
                                else
                                {
                                    value = Constants.WORD_UNCHECK;
                                }
                            }
                            // The field is written with the possibly replaced value, using the
                            // colour chosen for the whole key.
                            WordOperate.SetFieldText(textControl1.TextControl, field, value, bgColorType != WordFieldBgColorType.OTHER, bgColorType);
                        }
                        isUpdateVM = true;
                    }
                }

                // The caret is restored only if some key matched at least one field.
                if (isUpdateVM)
                {
                    textControl1.RestorePosition();
                }
            }
            finally
            {
                // Closing and clearing undo and resetting the flags happen on every exit,
                // including exceptions.
                textControl1.TextControl.EndUndoAction();
                textControl1.TextControl.ClearUndo();

                textControl1.IsUpdateBehind = false;
                isEventHandle = false;
            }
            // Outside the finally, so it is skipped when an exception leaves the method.
            _prjInfoVM.ResetIsCanGenrateFile();
        }

        /// <summary>
        /// 手动保存当前打开的word编辑文件
        /// </summary>
        public void SaveCurrentWord()
        {
            // Writes the open document back to its own path as WordprocessingML. It is skipped
            // entirely when FileHelper.IsOccupied reports the file as occupied. A backup copy is
            // made first and restored if the save fails.
            if (!FileHelper.IsOccupied(textControl1.OpenFileName))
            {
                // The save runs through Dispatcher.Invoke, which blocks the caller until it
                // finishes. When already on the UI thread, it runs at once.
                this.Dispatcher.Invoke(() =>
                {
                    // Nothing is saved without a loaded document and a file name.
                    if (textControl1.IsDocumentLoaded && !string.IsNullOrEmpty(textControl1.OpenFileName))
                    {
                        textControl1.LogCurrentPosition();
                        // Special styles are removed from the live document before saving. The
                        // caret is still restored afterwards.
                        WordOperate.DoRemoveSpecialStype(textControl1.TextControl);

                        // The backup path is derived by FileHelper.ChangeFileName from the open
                        // file, with "_backup" added to the name without its extension. The file
                        // is copied there before being overwritten.
                        string backFileName = FileHelper.ChangeFileName(textControl1.OpenFileName, Path.GetFileNameWithoutExtension(textControl1.OpenFileName) + "_backup", false);
                        FileHelper.FileCopy(textControl1.OpenFileName, backFileName);
                        try
                        {
                            // FileMode.Create truncates the existing file. IsContentChanged is
                            // cleared only after Save returns without error.
                            using (System.IO.FileStream sw = new System.IO.FileStream(textControl1.OpenFileName, FileMode.Create, FileAccess.ReadWrite))
                            {
                                textControl1.TextControl.Save(sw, TXTextControl.StreamType.WordprocessingML);
                                textControl1.IsContentChanged = false;
                                sw.Close();
                            }
                        }
                        catch (Exception ex)
                        {
                            //临时保存
                            textControl1.TextControl.Save(FileHelper.ChangeFileName(textControl1.OpenFileName, "~_temp", true), TXTextControl.StreamType.InternalFormat);
                            // On failure the current content is first saved in internal format to
                            // a "~_temp" name, then the backup is copied back over the original.
                            // The exception is rethrown, so RestorePosition below does not run.
                            FileHelper.FileCopy(backFileName, textControl1.OpenFileName);
                            throw ex;
                        }

                        textControl1.RestorePosition();
                    }
                });
            }
        }

        /// <summary>
        /// 进入word编辑器 导航至标签
        /// </summary>
        /// <param name="bookmarkNmae">标签名</param>
        public void NavigateToBookmark(string bookmarkNmae)
        {
            // Delegates to the control, which finds the bookmark by name and moves there.
            textControl1.NavigateToBookmark(bookmarkNmae);
        }

        public void ShowWordSearch()
        {
            // Opens the editor's built-in find dialog.
            textControl1.TextControl.Find();
        }

        public void LocateTextField(string wordFieldName, string[] prjTableBookNames)
        {
            // The work is queued with BeginInvoke, so the method returns before any search runs
            // and the caller learns nothing of the result. isLocateSuccess is only read inside the
            // queued action.
            bool isLocateSuccess = false;
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // Fields are searched nearest to the current caret first. Example: with the caret
                // at 500, matching fields at 480 and 900 lead to the one at 480.
                var inputPosition = textControl1.TextControl.InputPosition.TextPosition;
                //获取所有word编辑申明字段
                var textfields = textControl1.AllFieldList.OrderBy(x => Math.Abs(x.Start - inputPosition));
                // The first field, in that order, whose code is contained in wordFieldName wins.
                // Fields with fewer than two parameters give an empty code and are skipped.
                foreach (var field in textfields)
                {
                    //获取字段全名
                    var fieldAllText = FormatHelper.GetSourceFieldCode(field.Parameters.Length > 1 ? field.Parameters[1].ToString() : "");
                    if (!string.IsNullOrEmpty(fieldAllText) && wordFieldName.Contains(fieldAllText))
                    {
                        // Focus moves to the editor's window handle before the caret and selection
                        // are set.
                        FocusExtension.SetFocus(textControl1.TextControl.Handle);
                        textControl1.TextControl.InputPosition = new TXTextControl.InputPosition(field.Start);
                        // The scroll location is set to the caret's Y minus 600, so the field sits
                        // below the top edge of the view. ScrollTo then brings it into view.
                        textControl1.TextControl.ScrollLocation = new System.Drawing.Point(0, textControl1.TextControl.InputPosition.Location.Y - 600);
                        field.ScrollTo();
                        // Length is zeroed before Start moves so the old length is not carried
                        // over. Throughout this class, a field's Start minus 1 is used as the
                        // selection start that covers the field.
                        textControl1.TextControl.Selection.Length = 0;
                        textControl1.TextControl.Selection.Start = field.Start - 1;
                        textControl1.TextControl.Selection.Length = field.Length;
                        textControl1.TextControl.Refresh();
                        isLocateSuccess = true;
                        break;
                    }
                }
                // First fallback: the first bookmark whose name is one of prjTableBookNames. A
                // null or empty array skips it.
                if (!isLocateSuccess)
                {
                    if (prjTableBookNames != null && prjTableBookNames.Length > 0)
                    {
                        var bookmark = textControl1.AllBookmarkList.FirstOrDefault(x => prjTableBookNames.Contains(x.TargetName));
                        if (bookmark != null && bookmark != null)
                        {
                            textControl1.TextControl.InputPosition = new TXTextControl.InputPosition(bookmark.Start);
                            textControl1.TextControl.ScrollLocation = new System.Drawing.Point(0, textControl1.TextControl.InputPosition.Location.Y - 600);
                            bookmark.ScrollTo();
                            isLocateSuccess = true;
                        }
                    }
                    if (!isLocateSuccess)
                    {
                        //当前编辑信息所在的章节
                        var itme = textControl1.AllBookmarkList.FirstOrDefault(x => x.TargetName == wordFieldName + "_bookmark");
                        // Last fallback: a chapter bookmark named wordFieldName + "_bookmark",
                        // e.g. "F1" looks for "F1_bookmark". If none exists, nothing moves.
                        if (itme != null && itme != null)
                        {
                            textControl1.TextControl.InputPosition = new TXTextControl.InputPosition(itme.Start);
                            textControl1.TextControl.ScrollLocation = new System.Drawing.Point(0, textControl1.TextControl.InputPosition.Location.Y - 600);
                            itme.ScrollTo();
                            isLocateSuccess = true;
                        }
                    }
                }

            }));
        }

        /// <summary>
        /// 更新文档中的表格
        /// </summary>
        /// <param name="tables"></param>
        public void UpdateTable(List<WordDataTable> tables)
        {
            // Rewrites tables through WordOperate.UpdateTable with events muted, then refreshes
            // the project editing panel through ReloadEditInfo.
            isEventHandle = true;
            textControl1.IsUpdateBehind = true;
            try
            {
                textControl1.TextControl.BeginUndoAction("更新表格");
                // When WordOperate.UpdateTable reports false, Undo is called inside the open group
                // and an error message is shown.
                if (!WordOperate.UpdateTable(textControl1.TextControl, tables))
                {
                    textControl1.TextControl.Undo();
                    StaticService.MessageBoxService.Error("更新表格出错");
                }
            }
            finally
            {
                textControl1.TextControl.EndUndoAction();
                textControl1.TextControl.ClearUndo();
            }
            // The flags are reset after the finally, not inside it, so an exception from the
            // update leaves them set.
            textControl1.IsUpdateBehind = false;
            isEventHandle = false;
            // Reloads the project editing tabs so they reflect the new table contents.
            ReloadEditInfo();
        }

        /// <summary>
        /// 动态切换word中选择的内容
        /// </summary>
        /// <param name="isNewPage">是否添加新页</param>
        /// <param name="isBookmarBeginWithoutStart">书签是否无开始</param>
        /// <param name="titleConfig">标题配置</param>
        /// <param name="switchBookmarks">开启标签</param>
        /// <param name="wordTextFieldValues">文本域值</param>
        /// <param name="wordCheckBoxValues">复选框值</param>
        /// <param name="isSameBookmarkWithTarget">开启标签是否包含在域中</param>
        public void DynamicSwitchWord(IList<ValidateInfo> validateInfos,
            IDictionary<string, string> switchBookmarks,
            ConcurrentDictionary<string, string> wordTextFieldValues,
          ConcurrentDictionary<string, string> wordCheckBoxValues,
          ConcurrentDictionary<string, string> wordTextFieldEmptyValues,
          List<WordDataTable> wordDataTables,
          List<string> diabledWordFields,
          Dictionary<string, string> syncCanEditWordFieldDict,
            bool isNewPage = false,
            bool isBookmarBeginWithoutStart = false,
            WordTemplateConfigInfo titleConfig = null,
            bool isSameBookmarkWithTarget = false, bool loadFromWebServer = false, bool isEstable = false)
        {
            // Runs synchronously on the editor's dispatcher. It applies
            // WordOperate.DynamicSwitchWord, reloads the control's elements, closes and clears
            // undo, and then saves the file to disk. loadFromWebServer and isEstable are accepted
            // but not passed on.
            this.textControl1.Dispatcher.Invoke((() =>
            {
                isEventHandle = true;

                textControl1.IsUpdateBehind = true;
                try
                {
                    // The switch and reload form one undo group, which is cleared in the finally,
                    // so they cannot be undone afterwards.
                    textControl1.TextControl.BeginUndoAction("更新选捡");
                    WordOperate.DynamicSwitchWord(textControl1.TextControl, validateInfos, switchBookmarks, wordTextFieldValues, wordCheckBoxValues, wordTextFieldEmptyValues, wordDataTables, diabledWordFields, syncCanEditWordFieldDict, isNewPage, isBookmarBeginWithoutStart, titleConfig, isSameBookmarkWithTarget);
                    // ReLoadElement runs after the switch so the control's element lists match the
                    // changed document.
                    textControl1.ReLoadElement();
                }
                finally
                {
                    textControl1.TextControl.EndUndoAction();
                    textControl1.TextControl.ClearUndo();

                }
                // Every switch is written to disk through SaveCurrentWord, including its backup
                // and rollback handling. The save happens after undo is cleared and before the
                // flags are reset.
                this.SaveCurrentWord();

                textControl1.IsUpdateBehind = false;
                isEventHandle = false;
            }));
        }

        /// <summary>
        /// 更新所有的word模板
        /// </summary>
        /// <param name="validateInfos">所有配置字段节点</param>
        /// <param name="wordTextFieldValues">文本域值</param>
        /// <param name="wordCheckBoxValues">复选框值</param>
        /// <param name="wordTextFieldEmptyValues">文本域值未转换数据前的值</param>
        /// <param name="wordDataTables">所有表格</param>
        /// <param name="diabledWordFields">所有禁用的字段名</param>
        /// <param name="syncCanEditWordFieldDict">所有同步后可编辑的字段名</param>
        public void UpdateAllWord(IList<ValidateInfo> validateInfos,
            ConcurrentDictionary<string, string> wordTextFieldValues,
          ConcurrentDictionary<string, string> wordCheckBoxValues,
          ConcurrentDictionary<string, string> wordTextFieldEmptyValues,
          List<WordDataTable> wordDataTables,
          List<string> diabledWordFields,
          Dictionary<string, string> syncCanEditWordFieldDict)
        {
            // Serialised by the static lock, so concurrent calls from any thread or view instance
            // apply one at a time.
            lock (_lockObj)
            {
                // Field updates are driven only by wordTextFieldValues. Checkbox values alone,
                // with an empty text-value map, do not trigger UpdateField.
                bool isUpdateField = wordTextFieldValues != null && wordTextFieldValues.Count > 0;
                // Example: no text values and two tables run only the table update. Both empty
                // means no flags, no undo group and no restore, only ResetIsCanGenrateFile.
                bool isUpdateTable = wordDataTables != null && wordDataTables.Count > 0;
                try
                {
                    // The caret is always saved, but it is restored only when something was
                    // updated.
                    textControl1.LogCurrentPosition();

                    // The flags and the undo group are set only when there is work, and the
                    // finally block undoes them under the same condition.
                    if (isUpdateField || isUpdateTable)
                    {
                        isEventHandle = true;
                        textControl1.IsUpdateBehind = true;
                        textControl1.TextControl.BeginUndoAction("更新同步字段或表格");
                    }
                    if (isUpdateField)
                    {
                        WordOperate.UpdateField(textControl1.TextControl, validateInfos, wordTextFieldValues, wordCheckBoxValues, wordTextFieldEmptyValues, diabledWordFields, syncCanEditWordFieldDict);
                    }
                    if (isUpdateTable)
                    {
                        // A failed table update calls Undo inside the shared group and shows an
                        // error, after any field updates have been applied.
                        if (!WordOperate.UpdateTable(textControl1.TextControl, wordDataTables))
                        {
                            textControl1.TextControl.Undo();
                            StaticService.MessageBoxService.Error("更新表格出错");
                        }
                    }
                }
                finally
                {
                    if (isUpdateField || isUpdateTable)
                    {

                        // The caret is restored before the undo group is closed and cleared.
                        textControl1.RestorePosition();
                        textControl1.TextControl.EndUndoAction();
                        textControl1.TextControl.ClearUndo();

                        textControl1.IsUpdateBehind = false;
                        // The project view model then re-evaluates, inside the lock, whether a
                        // file can be generated. This is skipped if an exception leaves the
                        // method.
                        isEventHandle = false;
                    }
                }
                //修改word编辑内容实时判断是否可以导出pdf
                _prjInfoVM.ResetIsCanGenrateFile();
            }
        }

        /// <summary>
        ///  导出文档
        /// </summary>
        /// <param name="prjFile">当前配置文件</param>
        /// <param name="isKeepStyle">是否保留格式</param>
        public void ExportWord(BidderFileInfo prjFile, bool isKeepStyle, string targetPath, bool isShowMsg = true)
        {
            // Builds a fresh document from the project files, strips or normalises fields and
            // links, and saves it as PDF to targetPath. Every exception is caught: it is shown
            // only when isShowMsg is true and otherwise swallowed, and the caller gets no result
            // either way.
            try
            {
                //添加附件文件信息
                string dir = prjFile.BaseDir;

                //合成后的word临时保存路径
                string tempSavePath = AppDomain.CurrentDomain.BaseDirectory + "temp\\" //保存文件到输出目录下面,以免删除原文件,造成.pdf文件打开不成功
                     + System.Guid.NewGuid().ToString();
                // A unique folder named by a new GUID is created under the application's temp
                // folder. It is deleted after the PDF has been saved.
                if (!Directory.Exists(tempSavePath))
                {
                    Directory.CreateDirectory(tempSavePath);
                }
                //word临时生成路径
                Dictionary<string, List<decimal>> convertPages = new Dictionary<string, List<decimal>>();

                //每个页面都生成独立的word后导出文档(解决word老是Loading问题)
                PdfOperate.GetExportDocument(prjFile.WordTemplateConfigList.Where(t => t.ParentIdx == 0 && !t.IsHide).ToList(), convertPages);

                // convertPages is filled by PdfOperate.GetExportDocument from the top-level
                // (ParentIdx 0), non-hidden template entries. Its keys are file names that are
                // looked up in BaseDir.
                DirectoryInfo directory = new DirectoryInfo(dir);
                FileInfo[] fileInfos = directory.GetFiles();

                // A non-visual ServerTextControl holds the export document. Create must be called
                // before use, and the using block disposes it.
                using (TXTextControl.ServerTextControl tx = new TXTextControl.ServerTextControl())
                {
                    tx.Create();
                    // Each key with a file of exactly that name in BaseDir and a doc or docx
                    // extension is appended as a new section, in dictionary order. Keys without a
                    // matching file are skipped.
                    foreach (var item in convertPages)
                    {
                        var sameFile = fileInfos.FirstOrDefault(x => x.Name == item.Key);
                        if (sameFile != null)
                        {
                            if (FileHelper.CheckExtensionIsDocOrDocx(item.Key))
                            {
                                tx.Append(sameFile.FullName, TXTextControl.StreamType.WordprocessingML, TXTextControl.AppendSettings.StartWithNewSection);
                            }
                        }
                    }

                    // Without isKeepStyle, fields are flattened for the PDF: highlighting is
                    // removed, attachments are expanded, deleted fields are removed and checkbox
                    // glyphs are rebuilt.
                    if (!isKeepStyle)
                    {
                        // The fields are snapshotted with ToList because the loop removes and adds
                        // fields. Only fields with text and at least two parameters are processed.
                        foreach (TXTextControl.ApplicationField item in tx.ApplicationFields.OfType<TXTextControl.ApplicationField>().Where(c => c.Length > 0 && c.Parameters != null && c.Parameters.Length > 1).ToList())
                        {
                            //处理插入附件的换页和删除换页,因为只有段落的删除换页才会标识PageBreak.IgnoreSetting
                            if (item.Parameters[0] == Constants.AttachmentFileType)
                            {
                                // Attachment path is BaseDir + bookmark name + "\" + file name,
                                // the same rule as OpenFillFieldFile.
                                string path = prjFile.BaseDir + item.Parameters[1] + "\\" + item.Parameters[2];
                                if (FileHelper.IsWordFile(path))
                                {
                                    // The page holding the attachment field is located from the
                                    // caret's page number and cleared, except its last character,
                                    // before the attachment is inserted.
                                    tx.InputPosition = new TXTextControl.InputPosition(item.Start);
                                    var pages = tx.GetPages();
                                    int pageIdx = tx.InputPosition.Page;
                                    var page = pages[pageIdx];

                                    WordOperate.SetSelection(tx, page.Start - 1, page.Length - 1, false);
                                    // Special objects in the selection are removed before its text
                                    // is cleared, then the selection collapses to an insertion
                                    // point.
                                    WordOperate.RemoveSpecialObjectInSelection(tx, false);
                                    tx.Selection.Text = "";
                                    tx.Selection.Length = 0;
                                    using (MemoryStream stream = new MemoryStream())
                                    {
                                        // Aspose.Words converts the attachment to binary Doc
                                        // format in memory. The bytes are loaded into the
                                        // selection as MSWord with WordOperate.LoadSetting.
                                        new Aspose.Words.Document(path).Save(stream, Aspose.Words.SaveFormat.Doc);
                                        byte[] bytes = stream.ToArray();
                                        tx.Selection.Load(bytes, TXTextControl.BinaryStreamType.MSWord, WordOperate.LoadSetting);
                                    }
                                }
                            }
                            else
                            {
                                // Non-attachment fields are handled by their code. An empty code
                                // leaves the field untouched.
                                var fieldAllText = FormatHelper.GetSourceFieldCode(item.Parameters[1]);
                                if (!string.IsNullOrEmpty(fieldAllText))
                                {
                                    // Split-table helper fields are removed and nothing else is
                                    // done for them.
                                    if (fieldAllText.Contains(Constants.SPLIT_TABLE_NAME_FLAG))
                                    {
                                        tx.ApplicationFields.Remove(item);
                                        continue;
                                    }
                                    // The first project info whose WordFieldName equals the code
                                    // decides how the field is rendered.
                                    var prjInfo = prjFile.ProjectInfoList.Where(t => t.WordFieldName == fieldAllText).FirstOrDefault();
                                    if (prjInfo != null)
                                    {
                                        // Deleted fields and JSHOW fields are removed. If the
                                        // document has more than one page and the page that held
                                        // the field is left with only whitespace, the page content
                                        // is removed too. Example: a field alone on page 3 of 5
                                        // leaves page 3 emptied.
                                        if (prjInfo.IsDeletedField || prjInfo.Type == Constants.JSHOW)
                                        {
                                            // The page is looked up before the field is removed,
                                            // using the caret placed at the field.
                                            tx.InputPosition = new TXTextControl.InputPosition(item.Start);
                                            var pages = tx.GetPages();
                                            int pageIdx = tx.InputPosition.Page;
                                            var page = pages[pageIdx];

                                            tx.ApplicationFields.Remove(item);
                                            tx.Select(page.Start - 1, page.Length);

                                            if (pages.Count > 1 && string.IsNullOrWhiteSpace(tx.Selection.Text))
                                            {
                                                WordOperate.RemoveSpecialObjectInSelection(tx, false);
                                                tx.Selection.Text = "";
                                            }

                                        }
                                        else if (string.IsNullOrEmpty(prjInfo.Value))
                                        {
                                            // An empty value with IsDeletedWithEmpty removes the
                                            // field; otherwise the field's current text is kept
                                            // and restyled.
                                            if (prjInfo.IsDeletedWithEmpty)
                                            {
                                                tx.ApplicationFields.Remove(item);
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(item.Text))
                                                {
                                                    // Text that contains checkbox glyphs is rebuilt as
                                                    // plain underlined text. Each glyph becomes its own
                                                    // non-editable special-char field, and the original
                                                    // field is removed.
                                                    if (item.Text.Contains(Constants.WORD_UNCHECK) || item.Text.Contains(Constants.WORD_CHECK))
                                                    {
                                                        string initValue = item.Text;

                                                        // The whole field is underlined and set to black on
                                                        // transparent before it is removed, so the rebuilt
                                                        // pieces inherit that styling.
                                                        tx.Selection = new TXTextControl.Selection(item.Start - 1, item.Length);
                                                        tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                        tx.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                        tx.Selection.ForeColor = System.Drawing.Color.Black;
                                                        tx.ApplicationFields.Remove(item);

                                                        // The caret goes to where the field began, and the
                                                        // pieces are inserted from there in order.
                                                        WordOperate.SetInputPosition(tx, item.Start - 1);

                                                        // Splits on WORD_CHECK, then each piece on
                                                        // WORD_UNCHECK. Example: text a, CHECK, b, UNCHECK,
                                                        // c gives pieces [a] and [b, c], which are written
                                                        // as a, a CHECK field, b, an UNCHECK field, c. This
                                                        // reproduces the original order.
                                                        var spliteds = initValue.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None);
                                                        int spCount = 1;
                                                        foreach (var sp in spliteds)
                                                        {
                                                            var subSpliteds = sp.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                                            int subCount = 1;
                                                            foreach (var subSp in subSpliteds)
                                                            {

                                                                // Each piece is typed at the caret. The selection is
                                                                // then moved back over it to set Calibri and
                                                                // underline, and the caret moves to its end.
                                                                tx.Selection.Text = subSp;
                                                                tx.Selection.Start = tx.Selection.Start - subSp.Length;
                                                                tx.Selection.Length = subSp.Length;
                                                                tx.Selection.FontName = "Calibri";
                                                                tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                                WordOperate.SetInputPosition(tx, tx.Selection.Start + tx.Selection.Length);
                                                                // The post-increment compare inserts a marker
                                                                // between pieces only, never after the last one.
                                                                if (subCount++ < subSpliteds.Length)
                                                                {


                                                                    // The marker field is named SPECIAL_CHAR_FIELD_NAME
                                                                    // and shows the glyph. Its parameters are
                                                                    // SpecCharType, a new GUID and
                                                                    // SPECIAL_CHAR_FIELD_NAME_INNERONLY. It is made
                                                                    // non-editable and added at the caret.
                                                                    TXTextControl.ApplicationField newItem = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Unicode, Constants.SPECIAL_CHAR_FIELD_NAME, Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), Constants.SPECIAL_CHAR_FIELD_NAME_INNERONLY });
                                                                    newItem.Editable = false;
                                                                    newItem.DoubledInputPosition = true;
                                                                    tx.ApplicationFields.Add(newItem);
                                                                    // The glyph itself is set in WORD_CHECK_FONTNAME.
                                                                    // The caret then moves past it, and font and
                                                                    // underline are reset for the text that follows.
                                                                    WordOperate.SetSelection(tx, newItem.Start - 1, newItem.Length, false);
                                                                    tx.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                                    WordOperate.SetInputPosition(tx, tx.Selection.Start + tx.Selection.Length);
                                                                    tx.Selection.FontName = "Calibri";
                                                                    tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                                }
                                                            }
                                                            // A CHECK marker is placed between the outer pieces,
                                                            // in the same way as the inner UNCHECK markers.
                                                            if (spCount++ < spliteds.Length)
                                                            {
                                                                TXTextControl.ApplicationField newItem = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Unicode, Constants.SPECIAL_CHAR_FIELD_NAME, Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), Constants.SPECIAL_CHAR_FIELD_NAME_INNERONLY });
                                                                newItem.Editable = false;
                                                                newItem.DoubledInputPosition = true;
                                                                tx.ApplicationFields.Add(newItem);
                                                                WordOperate.SetSelection(tx, newItem.Start - 1, newItem.Length, false);
                                                                tx.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                                WordOperate.SetInputPosition(tx, tx.Selection.Start + tx.Selection.Length);
                                                                tx.Selection.FontName = "Calibri";
                                                                tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                            }
                                                        }
                                                        // Rebuilt fields skip the generic empty-value
                                                        // styling below.
                                                        continue;
                                                    }
                                                }
                                                // Empty text, or text starting with ◇, is replaced
                                                // by a non-breaking space so the field keeps some
                                                // width in the PDF.
                                                item.Text = item.Text.StartsWith("◇") || string.IsNullOrEmpty(item.Text) ? Aspose.Words.ControlChar.NonBreakingSpace : item.Text;
                                                tx.Selection = new TXTextControl.Selection(item.Start - 1, item.Length);
                                                // isEmptyText is true when the field's text,
                                                // trimmed, equals the whole line at its start, i.e.
                                                // the field stands alone on its line.
                                                bool isEmptyText = tx.Lines.GetItem(item.Start).Text.Trim() == item.Text.Trim();
                                                // Such lone fields, and codes listed in
                                                // BaseEnv.NoShowInPDFWithEmptyValueFields, are
                                                // underlined. All of these fields get black text on
                                                // a transparent background.
                                                if (BaseEnv.NoShowInPDFWithEmptyValueFields.Contains(fieldAllText) || isEmptyText)
                                                {
                                                    tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                }
                                                tx.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                tx.Selection.ForeColor = System.Drawing.Color.Black;
                                            }

                                        }
                                        else //字段有值时
                                        {
                                            if (!string.IsNullOrEmpty(prjInfo.Value))
                                            {
                                                // A field whose value is set and whose text is
                                                // exactly one glyph is only restyled in the glyph
                                                // font, then skipped.
                                                if (item.Text == Constants.WORD_UNCHECK || item.Text == Constants.WORD_CHECK)
                                                {
                                                    tx.Selection = new TXTextControl.Selection(item.Start - 1, item.Length);
                                                    tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                    tx.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                    tx.Selection.ForeColor = System.Drawing.Color.Black;
                                                    tx.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                    continue;
                                                }
                                            }

                                            // For SEL fields, the displayed text is replaced by
                                            // the stored value when the two differ.
                                            if (prjInfo.Type == Constants.SEL && prjInfo.Value != item.Text)
                                            {
                                                item.Text = prjInfo.Value;
                                            }
                                            tx.Selection = new TXTextControl.Selection(item.Start - 1, item.Length);
                                            tx.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                            tx.Selection.ForeColor = System.Drawing.Color.Black;

                                            // Texts with glyphs are rebuilt with the same split as
                                            // above. Here the whole field is not underlined first;
                                            // only the inserted pieces are.
                                            if (!string.IsNullOrEmpty(item.Text) && (item.Text.Contains(Constants.WORD_CHECK) || item.Text.Contains(Constants.WORD_UNCHECK)))
                                            {
                                                string initValue = item.Text;
                                                tx.ApplicationFields.Remove(item);

                                                WordOperate.SetInputPosition(tx, item.Start - 1);

                                                var spliteds = initValue.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None);
                                                int spCount = 1;
                                                foreach (var sp in spliteds)
                                                {
                                                    var subSpliteds = sp.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                                    int subCount = 1;
                                                    foreach (var subSp in subSpliteds)
                                                    {

                                                        tx.Selection.Text = subSp;
                                                        tx.Selection.Start = tx.Selection.Start - subSp.Length;
                                                        tx.Selection.Length = subSp.Length;
                                                        tx.Selection.FontName = "Calibri";
                                                        tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                        WordOperate.SetInputPosition(tx, tx.Selection.Start + tx.Selection.Length);
                                                        if (subCount++ < subSpliteds.Length)
                                                        {


                                                            TXTextControl.ApplicationField newItem = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Unicode, Constants.SPECIAL_CHAR_FIELD_NAME, Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), Constants.SPECIAL_CHAR_FIELD_NAME_INNERONLY });
                                                            newItem.Editable = false;
                                                            newItem.DoubledInputPosition = true;
                                                            tx.ApplicationFields.Add(newItem);
                                                            WordOperate.SetSelection(tx, newItem.Start - 1, newItem.Length, false);
                                                            tx.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                            WordOperate.SetInputPosition(tx, tx.Selection.Start + tx.Selection.Length);
                                                            tx.Selection.FontName = "Calibri";
                                                            tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                        }
                                                    }
                                                    if (spCount++ < spliteds.Length)
                                                    {
                                                        TXTextControl.ApplicationField newItem = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Unicode, Constants.SPECIAL_CHAR_FIELD_NAME, Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), Constants.SPECIAL_CHAR_FIELD_NAME_INNERONLY });
                                                        newItem.Editable = false;
                                                        newItem.DoubledInputPosition = true;
                                                        tx.ApplicationFields.Add(newItem);
                                                        WordOperate.SetSelection(tx, newItem.Start - 1, newItem.Length, false);
                                                        tx.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                        WordOperate.SetInputPosition(tx, tx.Selection.Start + tx.Selection.Length);
                                                        tx.Selection.FontName = "Calibri";
                                                        tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // Fields without project info: text that starts with ◇ and
                                        // ends with ◆ becomes a non-breaking space with black text
                                        // on a transparent background.
                                        if (!string.IsNullOrEmpty(item.Text) && item.Text.StartsWith("◇") && item.Text.EndsWith("◆"))
                                        {
                                            item.Text = Aspose.Words.ControlChar.NonBreakingSpace;
                                            tx.Selection = new TXTextControl.Selection(item.Start - 1, item.Length);
                                            tx.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                            tx.Selection.ForeColor = System.Drawing.Color.Black;
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(item.Text))
                                            {
                                                // A single glyph is restyled in the glyph font and
                                                // kept as a field.
                                                if (item.Text == Constants.WORD_UNCHECK || item.Text == Constants.WORD_CHECK)
                                                {
                                                    tx.Selection = new TXTextControl.Selection(item.Start - 1, item.Length);
                                                    tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                    tx.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                    tx.Selection.ForeColor = System.Drawing.Color.Black;
                                                    tx.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                    continue;
                                                }
                                            }
                                            if (!string.IsNullOrEmpty(item.Text))
                                            {
                                                // Multi-glyph text is rebuilt the same way as in the
                                                // empty-value branch.
                                                if (item.Text.Contains(Constants.WORD_UNCHECK) || item.Text.Contains(Constants.WORD_CHECK))
                                                {
                                                    string initValue = item.Text;

                                                    tx.Selection = new TXTextControl.Selection(item.Start - 1, item.Length);
                                                    tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                    tx.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                    tx.Selection.ForeColor = System.Drawing.Color.Black;
                                                    tx.ApplicationFields.Remove(item);

                                                    WordOperate.SetInputPosition(tx, item.Start - 1);

                                                    var spliteds = initValue.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None);
                                                    int spCount = 1;
                                                    foreach (var sp in spliteds)
                                                    {
                                                        var subSpliteds = sp.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                                        int subCount = 1;
                                                        foreach (var subSp in subSpliteds)
                                                        {

                                                            tx.Selection.Text = subSp;
                                                            tx.Selection.Start = tx.Selection.Start - subSp.Length;
                                                            tx.Selection.Length = subSp.Length;
                                                            tx.Selection.FontName = "Calibri";
                                                            tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                            WordOperate.SetInputPosition(tx, tx.Selection.Start + tx.Selection.Length);
                                                            if (subCount++ < subSpliteds.Length)
                                                            {


                                                                TXTextControl.ApplicationField newItem = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Unicode, Constants.SPECIAL_CHAR_FIELD_NAME, Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), Constants.SPECIAL_CHAR_FIELD_NAME_INNERONLY });
                                                                newItem.Editable = false;
                                                                newItem.DoubledInputPosition = true;
                                                                tx.ApplicationFields.Add(newItem);
                                                                WordOperate.SetSelection(tx, newItem.Start - 1, newItem.Length, false);
                                                                tx.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                                WordOperate.SetInputPosition(tx, tx.Selection.Start + tx.Selection.Length);
                                                                tx.Selection.FontName = "Calibri";
                                                                tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                            }
                                                        }
                                                        if (spCount++ < spliteds.Length)
                                                        {

                                                            TXTextControl.ApplicationField newItem = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Unicode, Constants.SPECIAL_CHAR_FIELD_NAME, Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), Constants.SPECIAL_CHAR_FIELD_NAME_INNERONLY });
                                                            newItem.Editable = false;
                                                            newItem.DoubledInputPosition = true;
                                                            tx.ApplicationFields.Add(newItem);
                                                            WordOperate.SetSelection(tx, newItem.Start - 1, newItem.Length, false);
                                                            tx.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                            WordOperate.SetInputPosition(tx, tx.Selection.Start + tx.Selection.Length);
                                                            tx.Selection.FontName = "Calibri";
                                                            tx.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                        }
                                                    }
                                                    continue;
                                                }
                                            }
                                            // Any other non-empty text keeps its content and only
                                            // loses its highlighting.
                                            if (!string.IsNullOrEmpty(item.Text))
                                            {
                                                tx.Selection = new TXTextControl.Selection(item.Start - 1, item.Length);
                                                tx.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                tx.Selection.ForeColor = System.Drawing.Color.Black;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Finally the background of the whole document is cleared.
                        tx.SelectAll();
                        tx.Selection.TextBackColor = System.Drawing.Color.Transparent;
                    }
                    else
                    {
                        // With isKeepStyle only attachments are expanded, using the same steps as
                        // above; all other fields stay as they are.
                        foreach (TXTextControl.ApplicationField item in tx.ApplicationFields.OfType<TXTextControl.ApplicationField>().Where(c => c.Length > 0 && c.Parameters != null && c.Parameters.Length > 1).ToList())
                        {
                            //处理插入附件的换页和删除换页,因为只有段落的删除换页才会标识PageBreak.IgnoreSetting
                            if (item.Parameters[0] == Constants.AttachmentFileType)
                            {
                                string path = prjFile.BaseDir + item.Parameters[1] + "\\" + item.Parameters[2];
                                if (FileHelper.IsWordFile(path))
                                {
                                    tx.InputPosition = new TXTextControl.InputPosition(item.Start);
                                    var pages = tx.GetPages();
                                    int pageIdx = tx.InputPosition.Page;
                                    var page = pages[pageIdx];

                                    WordOperate.SetSelection(tx, page.Start - 1, page.Length - 1, false);
                                    WordOperate.RemoveSpecialObjectInSelection(tx, false);
                                    tx.Selection.Text = "";
                                    tx.Selection.Length = 0;
                                    using (MemoryStream stream = new MemoryStream())
                                    {
                                        new Aspose.Words.Document(path).Save(stream, Aspose.Words.SaveFormat.Doc);
                                        byte[] bytes = stream.ToArray();
                                        tx.Selection.Load(bytes, TXTextControl.BinaryStreamType.MSWord, WordOperate.LoadSetting);
                                    }
                                }
                            }
                        }
                    }

                    // Document links are replaced by plain text that keeps the font name, size and
                    // bold of their first character. ToArray snapshots the links because the loop
                    // removes them.
                    foreach (TXTextControl.DocumentLink doc in tx.DocumentLinks.Cast<TXTextControl.DocumentLink>().ToArray())
                    {
                        var pos = doc.Start;
                        var str = doc.Text;

                        // The formatting is read before the link is removed, since removal may
                        // change what sits at that position.
                        tx.Select(doc.Start, 1);
                        var fonts = tx.Selection.FontName;
                        var size = tx.Selection.FontSize;
                        var isBold = tx.Selection.Bold;

                        tx.DocumentLinks.Remove(doc);

                        // The text is reinserted at the link's start minus 1 as the input
                        // position, then styled with the saved formatting.
                        tx.InputPosition = new TXTextControl.InputPosition(pos - 1);
                        tx.Selection.Text = str;
                        tx.Selection.FontName = fonts;
                        tx.Selection.FontSize = size;
                        tx.Selection.Bold = isBold;
                        tx.Selection.Length = 0;
                    }

                    foreach (var doc in tx.HypertextLinks.Cast<TXTextControl.HypertextLink>().ToArray())
                    {
                        // Every hypertext link is removed, passing true as the second argument.
                        tx.HypertextLinks.Remove(doc, true);
                    }

                    // The PDF is written to targetPath. Only after that is the temporary folder
                    // deleted and the prompt shown.
                    tx.Save(targetPath, TXTextControl.StreamType.AdobePDF);

                    FileHelper.DeleteFileByDirectory(new DirectoryInfo(tempSavePath));

                    if (isShowMsg && StaticService.MessageBoxService.YesNo("导出文件完成，是否打开文件所在目录？"))
                    {
                        // Opens the PDF's folder through the shell when the user answers Yes.
                        System.Diagnostics.Process.Start(Path.GetDirectoryName(targetPath));
                    }
                }
            }
            catch (Exception e)
            {
                // With isShowMsg false, errors are silent.
                if (isShowMsg)
                {
                    StaticService.MessageBoxService.Error("导出文件错误" + e.Message);
                }
            }

        }

        public bool IsContentChanged()
        {
            // Reflects the control's own flag. SaveCurrentWord clears it after a successful save.
            return textControl1.IsContentChanged;
        }

        public bool IsDocumentLoaded()
        {
            return textControl1.IsDocumentLoaded;
        }

        public void ReLoadDocument(string docPath)
        {
            // Runs synchronously on the UI thread. When docPath is the file already open, the
            // scroll position is kept across the reload; another file opens at the control's
            // default position.
            this.Dispatcher.Invoke(() =>
            {
                var isSameDoc = textControl1.OpenFileName == docPath;
                System.Drawing.Point scrillPoint = new System.Drawing.Point();
                if (isSameDoc)
                {
                    scrillPoint = textControl1.TextControl.ScrollLocation;
                }
                textControl1.LoadFile(docPath);
                if (isSameDoc)
                {
                    textControl1.TextControl.ScrollLocation = scrillPoint;
                }
            });
        }

        public void ReloadEditInfo(bool isResetSelectedIdx = false)
        {
            // Only acts in docked mode (IsInWordPage) once _prjInfoVM exists. The selected tab
            // index is captured before Init rebuilds the tabs.
            if (_prjInfoVM != null && _prjInfoVM.IsInWordPage)
            {
                //保存选中页面
                int idx = _prjInfoVM.TabItems.IndexOf(_prjInfoVM.SelectedTab as ITabItem);
                //刷新编辑信息
                this.Dispatcher.Invoke(() =>
                {
                    if (BaseEnv.IsQuickEditFormPopup)
                    {
                        // Init's second argument is the inverse of isResetSelectedIdx; its meaning
                        // lies in ProjectInfoViewModel.Init.
                        _prjInfoVM.Init(false, !isResetSelectedIdx);
                    }
                    else
                    {
                        _prjInfoVM.Init(true, !isResetSelectedIdx);
                    }
                });
                //恢复选中的页面
                if (idx > -1 && _prjInfoVM.TabItems.Count > idx)
                {
                    // The old tab is reselected only if its index still exists. Example: index 3
                    // with only 2 tabs after the rebuild leaves the selection as Init set it.
                    _prjInfoVM.SelectedTab = _prjInfoVM.TabItems[idx] as ITabItem;
                }
            }
        }

        //查看标书信息
        public void ShowEditInfo()
        {
            // Popup mode shows the editor as a modal window; docked mode shows it in the lower
            // panel.
            if (BaseEnv.IsQuickEditFormPopup)
            {
                this.EditViewMax(true);
            }
            else
            {
                this.ShowEditInfoUnderFixed(true);
            }
        }

        /// <summary>
        /// 页面展开 显示 编辑标书信息
        /// </summary>
        /// <param name="isInit">是否需要初始化页签</param>
        public void EditViewMax(bool isInit = true)
        {
            // With isInit false, only IsInWordPage is cleared; the tabs are created freshly below
            // either way.
            if (isInit)
            {
                _prjInfoVM.Init(false, false);
            }
            else
            {
                _prjInfoVM.IsInWordPage = false;
            }
            // If the docked project panel is open, the splitter is collapsed before the popup is
            // shown.
            if (gsSplitterr2.IsExpanded && fmEdit.DataContext is ProjectInfoViewModel)
            {
                gsSplitterr2.RaiseSplit();
            }
            _prjInfoVM.CreateTabItem(true);

            // A new window is created on every call, with tabs on the left. It is owned by the
            // main window, and ShowDialog blocks until it closes.
            _projectEditWindow = new ProjectInfoView();
            _projectEditWindow.TabInfoEdit.TabStripPlacement = Dock.Left;
            _projectEditWindow.WordEditView = this;
            _projectEditWindow.DataContext = _prjInfoVM;
            gsSplitterr2.IsEnabled = _prjInfoVM.IsInWordPage;
            ViewModelBinder.Bind(_prjInfoVM, _projectEditWindow, null);
            _projectEditWindow.Owner = Application.Current.MainWindow;
            _projectEditWindow.ShowDialog();
        }

        /// <summary>
        /// 底部展开 显示 编辑标书信息
        /// </summary>
        /// <param name="isInit">是否需要初始化页签</param>
        public void ShowEditInfoUnderFixed(bool isInit = true)
        {
            // A popup editor that is still open is closed by setting its DialogResult before the
            // docked panel is built.
            if (!_prjInfoVM.IsInWordPage && _projectEditWindow != null && _projectEditWindow.IsVisible)
            {
                _projectEditWindow.DialogResult = false;
            }
            if (isInit)
            {
                _prjInfoVM.Init(true, false);
            }
            else
            {
                // Without isInit, docked mode is switched on and the tabs are recreated without a
                // full Init.
                _prjInfoVM.IsInWordPage = true;
                _prjInfoVM.CreateTabItem(true);
            }
            // A new view is built and bound, and its Content is moved into fmEdit; the view window
            // is not shown.
            _projectEditWindow = new ProjectInfoView();
            _projectEditWindow.TabInfoEdit.TabStripPlacement = Dock.Top;
            _projectEditWindow.WordEditView = this;
            _projectEditWindow.DataContext = _prjInfoVM;
            ViewModelBinder.Bind(_prjInfoVM, _projectEditWindow, null);

            fmEdit.DataContext = _prjInfoVM;
            fmEdit.Content = _projectEditWindow.Content;

            // A collapsed splitter is expanded. An expanded one gets the 5:4 split between editor
            // and panel.
            if (!gsSplitterr2.IsExpanded)
            {
                gsSplitterr2.RaiseSplit();
            }
            else if (gsSplitterr2.IsExpanded)
            {
                rdWord.Height = new GridLength(5, GridUnitType.Star);
                // The editor grid takes 5/9 of the height after 10 units are taken off. Example:
                // ActualHeight 910 gives (910 - 10) * 5 / 9 = 500.
                gridContent.Height = (this.ActualHeight - 10) * 5 / 9;
                rdQuickEdit.Height = new GridLength(4, GridUnitType.Star);
            }
            // The splitter can only be dragged while in docked mode.
            gsSplitterr2.IsEnabled = _prjInfoVM.IsInWordPage;
        }

        public void ShowCheckInfo()
        {
            // The work runs inside MessageBoxService.ShowLoadingForm. Unsaved project edits are
            // saved first, then the check view model is re-initialised and the check is run.
            StaticService.MessageBoxService.ShowLoadingForm(new CustomDelegate.DelegateNonParmAndNonReturn(() =>
            {
                SaveEditInfo();
                _chkVM.Init();
                _chkVM.CheckAndVerifyFileData(true);
                // The panel changes are queued on the view's dispatcher, so they apply after the
                // check has completed.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    // fmEdit switches to the check view only if it is not already showing it.
                    if (!(fmEdit.DataContext is CheckAndVerifyFileViewModel))
                    {
                        fmEdit.DataContext = _chkVM;
                        fmEdit.Content = _chkView.Content;
                    }

                    if (!gsSplitterr2.IsExpanded)
                    {
                        gsSplitterr2.RaiseSplit();
                    }
                    else if (gsSplitterr2.IsExpanded)
                    {
                        rdWord.Height = new GridLength(5, GridUnitType.Star);
                        gridContent.Height = (this.ActualHeight - 10) * 5 / 9;
                        rdQuickEdit.Height = new GridLength(4, GridUnitType.Star);
                    }
                    // In check mode the splitter is always draggable, unlike in the project
                    // editor, where it follows IsInWordPage.
                    gsSplitterr2.IsEnabled = true;
                    _chkView.ScrollToTop();
                }));
            }));
        }


        /// <summary>
        /// 隐藏 工程信息编辑/文件核验信息
        /// </summary>
        /// <param name="isResetSelectedIdx">是否需要重置页签选中项为第一个</param>
        public void HideEditOrCheckInfo(bool isResetSelectedIdx = false)
        {
            // Queued on the dispatcher. It reloads the project tabs, optionally selects the first
            // tab, collapses the panel and locks the splitter.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                ReloadEditInfo(isResetSelectedIdx);
                // The first tab is forced only when a reset was asked for and tabs exist.
                if (isResetSelectedIdx && _prjInfoVM.TabItems.Count > 0)
                {
                    _prjInfoVM.SelectedTab = _prjInfoVM.TabItems[0];
                }
                if (gsSplitterr2.IsExpanded)
                {
                    gsSplitterr2.RaiseSplit();
                }
                gsSplitterr2.IsEnabled = false;
            }));
        }
        /// <summary>Redraws the document now shown, so its drop-down content controls show their new values.</summary>
        public void RefreshCurrentFileComboxContentControl()
        {
            textControl1.TextControl.Refresh();
        }

        public void HideComparePanel()
        {
        }

        private void tvNav_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Walks up the visual tree from the clicked element to the nearest element whose type
            // is exactly TreeViewItem; subclasses are not matched.
            var container = e.OriginalSource as DependencyObject;
            while (container != null && container.GetType() != typeof(TreeViewItem))
            {
                container = VisualTreeHelper.GetParent(container);
            }
            if (container != null)
            {
                // The node's configuration comes from the item's DataContext; a right-click
                // outside any item builds no menu.
                var item = (container as TreeViewItem).DataContext as WordTemplateConfigInfo;
                WordEditViewModel vm = this.DataContext as WordEditViewModel;
                ShowNavigatorContextMenu(vm, item);
            }
        }

        private void ShowNavigatorContextMenu(WordEditViewModel vm, WordTemplateConfigInfo item)
        {
            // A new menu is built on every right-click and assigned to the whole navigation tree.
            ContextMenu m_Menu = new ContextMenu();
            // In MultiMerge projects a "取消拆分" entry appears when the top-level node "报价清单拆分" is
            // split; it calls BidderContentSplit(true).
            if (vm.CurrentProjectInfo.TemplateFileType == TemplateFileType.MultiMerge)
            {
                if (vm.WordTemplateTree.Any(x => x.ParentIdx == 0 && x.Name == "报价清单拆分" && x.IsSplitBuild))
                {
                    MenuItem mnu_Merge = new MenuItem();
                    mnu_Merge.Header = "取消拆分";
                    mnu_Merge.Click += (o, e) =>
                    {
                        vm.BidderContentSplit(true);
                    };
                    m_Menu.Items.Add(mnu_Merge);
                }
                else if (vm.WordTemplateTree.Any(x => x.ParentIdx == 0 && x.Name == "工程量清单拆分" && x.IsSplitBuild))
                {
                    // Otherwise the same entry calls BidderContentSplit(false), but only when both
                    // "工程量清单拆分" and "暂估价拆分" are split.
                    if (vm.WordTemplateTree.Any(x => x.ParentIdx == 0 && x.Name == "暂估价拆分" && x.IsSplitBuild))
                    {
                        MenuItem mnu_UnMerge = new MenuItem();
                        mnu_UnMerge.Header = "取消拆分";
                        mnu_UnMerge.Click += (o, e) =>
                        {
                            vm.BidderContentSplit(false);
                        };
                        m_Menu.Items.Add(mnu_UnMerge);
                    }
                }
            }
            if (item.IsCusAddFile == true && item.IsAttachment == true)
            {
                //附件文件（增加删除菜单）
                MenuItem mnu_Add = new MenuItem();
                // User-added attachment nodes get a delete entry. The node travels in the menu
                // item's Tag and is read back in the handler.
                mnu_Add.Header = "删除附件";
                mnu_Add.Tag = item;
                mnu_Add.Click += (ee, rrr) =>
                {
                    var self = ee as MenuItem;
                    var config = self.Tag as WordTemplateConfigInfo;
                    if (config != null)
                    {
                        // The attachment field is found by type AttachmentFileType and a bookmark
                        // name equal to the node's BookMark.
                        var field = textControl1.AllFieldList.FirstOrDefault(x => x.Length > 0 && x.Parameters.Length > 2 &&
                            x.Parameters[0] == Constants.AttachmentFileType && x.Parameters[1] == config.BookMark);
                        {
                            if (field != null)
                            {
                                // When the field is in the open document, it is deleted through
                                // the control.
                                textControl1.DeleteField(field);
                            }
                            else
                            {
                                // Otherwise the view model is asked to delete the file node
                                // directly.
                                OnWordFileOperate(new WordFilePara()
                                {
                                    Operate = WordFileOperate.Delete,
                                    BookmarkName = config.BookMark,
                                    OldBookmarkName = config.BookMark,
                                    FileName = config.Name,
                                });
                            }
                        }
                    }
                };
                m_Menu.Items.Add(mnu_Add);
            }

            // An empty menu is not attached, so no empty menu shows.
            if (m_Menu.Items.Count > 0)
            {
                tvNav.ContextMenu = m_Menu;
            }
            else
            {
                tvNav.ContextMenu = null;
            }
        }

        private void OnWordFileOperate(WordFilePara wordFilePara)
        {
            //处理附件
            var vm = this.DataContext as WordEditViewModel;
            // Forwards the file operation to the view model, which updates the template node tree.
            vm.SetWordFileTemplateNode(wordFilePara);
        }

        private void btnResizeSpliter_Click(object sender, RoutedEventArgs e)
        {
            // Collapses the panel when it is expanded and opens it to 5:4 otherwise. Unsaved
            // project edits trigger a prompt first.
            if (gsSplitterr2.IsExpanded)
            {
                if (_prjInfoVM.IsInWordPage && fmEdit.DataContext is ProjectInfoViewModel)
                {
                    if (IsEditInfoNeedSave())
                    {
                        // Cancel keeps the panel open. Yes collapses it and then saves with
                        // SaveProjectInfo(true). No collapses it without saving.
                        var result = StaticService.MessageBoxService.YesNoCancel("是否保存工程信息？");
                        if (result == MsgBoxResult.Cancel)
                        {
                            return;
                        }
                        else if (result == MsgBoxResult.Yes)
                        {
                            // Collapsing gives the editor row the full height in pixels and
                            // removes the panel row.
                            rdQuickEdit.Height = new GridLength(0);
                            rdWord.Height = new GridLength(this.ActualHeight, GridUnitType.Pixel);
                            gridContent.Height = this.ActualHeight;
                            _prjInfoVM.SaveProjectInfo(true);
                            return;
                        }
                    }
                    rdQuickEdit.Height = new GridLength(0);
                    rdWord.Height = new GridLength(this.ActualHeight, GridUnitType.Pixel);
                    gridContent.Height = this.ActualHeight;
                }
                else
                {
                    rdQuickEdit.Height = new GridLength(0);
                    rdWord.Height = new GridLength(this.ActualHeight, GridUnitType.Pixel);
                    gridContent.Height = this.ActualHeight;
                }
            }
            else
            {
                // Expanding restores the 5:4 star split, using the same 5/9 height rule as
                // ShowEditInfoUnderFixed.
                rdWord.Height = new GridLength(5, GridUnitType.Star);
                gridContent.Height = (this.ActualHeight - 10) * 5 / 9;
                rdQuickEdit.Height = new GridLength(4, GridUnitType.Star);
            }
        }

        private void btnResizeSplit_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // After a drag, the editor grid is resized to the editor row's new actual height.
            gridContent.Height = rdWord.ActualHeight;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The resize goes through delay, a DelayTask constructed with 50, and then runs on the
            // UI thread via Dispatcher.Invoke.
            delay.RunDelay(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    // The editor height is the smaller of the view's height and the editor grid's
                    // height. Example: a view of 800 with a grid of 500 gives 500.
                    textControl1.Height = (this.ActualHeight) > gridContent.ActualHeight ? gridContent.ActualHeight : this.ActualHeight;
                });
            });
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the editor grid in step with its row whenever the grid's size changes.
            gridContent.Height = rdWord.ActualHeight;
        }

        private void FocusCurrentUserControl()
        {
            // Acts only when the docked project panel is open. It moves logical focus in
            // lblFocus's focus scope to this view, away from the editing controls.
            if (fmEdit.DataContext is ProjectInfoViewModel)
            {
                if (gsSplitterr2.IsExpanded)
                {
                    //快捷编辑放到下面并激活了才可以聚焦
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(_projectEditWindow.lblFocus), this);
                }
            }
        }

        /// <summary>
        /// 工程信息是否编辑未保存
        /// </summary>
        /// <returns></returns>
        public bool IsEditInfoNeedSave()
        {
            if (_projectEditWindow != null)
            {
                // The focus change is queued at Send priority, and reading Result waits for it to
                // complete. The focus has therefore moved before IsNeedSave is read.
                var r1 = this.Dispatcher.BeginInvoke(new System.Action(() => { FocusCurrentUserControl(); }), DispatcherPriority.Send);
                var r = r1.Result;
                return _prjInfoVM != null && _prjInfoVM.ProjectEditInfo.IsNeedSave;
            }
            // Returns false until a project view has been created.
            return false;
        }

        public void SaveEditInfo()
        {
            if (IsEditInfoNeedSave())
            {
                // Saves with false as the argument, unlike the splitter prompt, which passes true.
                _prjInfoVM.SaveProjectInfo(false);
            }
        }

        public void ShowWordCompare(string filePath, string bookmark, bool isCompareNewDoc, bool isStartWithNextPage = false)
        {
        }

        public void ShowWordFinal(bool isFirstInit = true)
        {
        }

        /// <summary>
        /// 获取当前word编辑文档所有书签 和 至残编辑器可编辑域
        /// </summary>
        /// <returns>字段编码及表格书签</returns>
        public List<string> GetExistFieldCodes()
        {
            // Distinct codes of all fields with at least two parameters, plus the name of each
            // bookmark that WordOperate.GetTableByBookmark resolves to a table. The bookmark names
            // are not deduplicated against the codes.
            List<string> validate = textControl1.AllFieldList.Where(x => x.Parameters.Length > 1).Select(a => FormatHelper.GetSourceFieldCode(a.Parameters[1])).Distinct().ToList();
            var bookmarks = textControl1.AllBookmarkList.ToList();
            foreach (var bookmark in bookmarks)
            {
                var table = WordOperate.GetTableByBookmark(textControl1.TextControl, bookmark);
                if (table != null)
                {
                    validate.Add(bookmark.TargetName);
                }
            }
            return validate;
        }

        /// <summary>
        /// word是否用了麒麟字体
        /// </summary>
        /// <returns>是否用了麒麟字体</returns>
        public bool CheckChinessGarbled(out string errorMsg)
        {
            // Returns true when no Chinese text is found in a font outside
            // WordOperate.ChinessFonts. Otherwise it returns false and lists the locations in
            // errorMsg.
            errorMsg = "";
            List<string> matchPages = new List<string>();
            // The caret is saved and IsUpdateBehind raised, because the scan moves the selection
            // through the whole document.
            textControl1.LogCurrentPosition();
            textControl1.IsUpdateBehind = true;
            // Tracked changes are snapshotted once and used to exclude paragraphs that sit after a
            // format change.
            var docChanges = textControl1.TextControl.TrackedChanges.Cast<TXTextControl.TrackedChange>().ToList();
            // The loop starts at index 1 and stops at Sections.Count.
            for (int sectionIdx = 1; sectionIdx <= textControl1.TextControl.Sections.Count; sectionIdx++)
            {
                // If the font reported for a whole section is a non-empty name found in
                // ChinessFonts, that section is skipped without a paragraph scan.
                var item = textControl1.TextControl.Sections[sectionIdx];
                var sectionStart = item.Start;
                var sectionEnd = sectionStart + item.Length;
                item.Select();
                var fontName = textControl1.TextControl.Selection.FontName;
                if (!string.IsNullOrEmpty(fontName) && WordOperate.ChinessFonts.Contains(fontName))
                {
                    continue;
                }
                // Paragraphs are walked from the one at the section start for as long as each lies
                // fully inside the section.
                var para = textControl1.TextControl.Paragraphs.GetItem(item.Start);
                while (para.Start >= sectionStart && para.Start + para.Length < sectionEnd)
                {
                    //判断是否有旧式字体
                    if (!string.IsNullOrWhiteSpace(para.Text))
                    {
                        int pStart = para.Start;

                        // Selecting the paragraph moves the input position there, which the
                        // reported page and line are later read from.
                        para.Select();
                        //以标题一半的长度来选,防止文本框模式的日期编辑器或复选框等影响判断
                        textControl1.TextControl.Selection.Start = pStart;
                        // Only the first half of the paragraph's first line is tested. Example: a
                        // first line of 40 characters tests 20 from the paragraph start.
                        textControl1.TextControl.Selection.Length = textControl1.TextControl.Lines[para.StartLine].Length / 2;
                        fontName = textControl1.TextControl.Selection.FontName;
                        var chinessText = textControl1.TextControl.Selection.Text;
                        // A paragraph is flagged when its sampled text is Chinese, the font is
                        // named and not listed, and no tracked format change starts at or before
                        // it.
                        if (!string.IsNullOrEmpty(fontName)
                            && WordOperate.IsChinessText(chinessText)
                          && !WordOperate.ChinessFonts.Contains(fontName) && !docChanges.Any(x => x.Start <= pStart && x.Length >= 1 && x.ChangeKind == TXTextControl.TrackedChangeKinds.FormatChange))
                        {
                            // The location is written as P, page, Line, line, e.g. "P3Line12",
                            // taken from the input position.
                            matchPages.Add(string.Format("P{0}Line{1}", textControl1.TextControl.InputPosition.Page, textControl1.TextControl.InputPosition.Line));
                        }
                    }

                    // The last paragraph ends the walk; otherwise the next paragraph is taken by
                    // number.
                    if (para.Number == textControl1.TextControl.Paragraphs.Count)
                    {
                        break;
                    }
                    para = textControl1.TextControl.Paragraphs[para.Number + 1];
                }
            }
            //恢复光标位置
            textControl1.RestorePosition();
            // Both flags are cleared here, although this method never sets isEventHandle to true.
            textControl1.IsUpdateBehind = false;
            isEventHandle = false;
            if (matchPages.Count > 0)
            {
                // Locations are joined with ";" before the message. Example: two hits give
                // "P3Line12;P5Line2" followed by the warning text.
                errorMsg = string.Join(";", matchPages) + ".附件文件存在gb字体,请修改后再操作";
                return false;
            }
            return true;
        }
    }
}
