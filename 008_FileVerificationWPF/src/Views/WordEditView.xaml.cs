/*
 * Hosts the TX Text Control editor for one bid document and implements IWordEditViewModelService,
 * so WordEditViewModel can push field values, tables, reloads and comparisons back into the open
 * document. Clicks in the editor go the other way: a field click opens an inline editor through
 * the view model, and a click in a contents table jumps to a bookmark. Each programmatic write
 * follows one bracket: set isUpdateBookmark and IsUpdateBehind, log track-changes state, open an
 * undo group, write, then end the group, clear undo and reset both flags. The lower frame fmEdit
 * shows either the quick-edit panel or the check panel. ExportWord rebuilds the document in a
 * separate ServerTextControl, strips editing marks and saves it as PDF or Word.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.CustomTemplate.ViewModel;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.Common;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.WPFBase.Word;
using FileVerification.WPFBase.UserControls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using TXTextControl;
using FileVerification.WPF.ViewModelBase;
using Aspose.Words;
using FileVerification.WPFBase.Core;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using Action = System.Action;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// 标书编辑界面
    /// </summary>
    public partial class WordEditView : System.Windows.Controls.UserControl, IWordEditViewModelService
    {
        public IEventAggregator Aggregator;
        /// <summary>
        /// Static, so it is shared by every WordEditView instance: UpdateAllWord holds it for its
        /// whole run, and two bulk updates from any instances or threads never interleave.
        /// </summary>
        static object lockObject = new object();
        /// <summary>
        /// Set whenever an application field is clicked. txControl_MouseUp ignores a left-button
        /// release within 1000 ms of it, so the release that ends a field click is not also taken
        /// as a contents-table click. Example: field clicked, button released 300 ms later, elapsed
        /// 300 &lt; 1000, so MouseUp returns at once.
        /// </summary>
        private DateTime doubleClickTime = DateTime.Now;
        /// <summary>
        /// 快速编辑界面
        /// </summary>
        private ProjectInfoView projectFixedView;
        /// <summary>
        /// 快速编辑界面数据
        /// </summary>
        private ProjectInfoViewModel projectFixedViewModel;
        /// <summary>
        /// 标书检查界面
        /// </summary>
        private CheckAndVerifyFileViewModel checkAndVerifyFileViewModel;
        /// <summary>
        /// Created once in LoadFormContentAsync and kept; ShowCheckInfo moves its Content into
        /// fmEdit each time the check panel is shown, rather than building a new view.
        /// </summary>
        private CheckAndVerifyFileView checkAndVerifyFileView;
        /// <summary>
        /// Screen position of the inline editor. ShowWordTextEdit stores it from the clicked
        /// field's bounds before it asks the view model to edit the field, and ShowEditElement
        /// reads it when the view model calls back, so that call must come after a field click.
        /// </summary>
        private double doubleWordFieldX;
        private double doubleWordFieldY;
        /// <summary>
        /// Top of the text control divided by SystemHelper.ScaleRate, truncated to int;
        /// ShowWordTextEdit adds it to the editor's Y so the editor lines up with the field inside
        /// this view.
        /// </summary>
        private int offsetTop;
        /// <summary>
        /// 是否正在更新文档内容（更新期间不响应书签定位）
        /// </summary>
        private bool isUpdateBookmark;
        /// <summary>
        /// Given 50 at creation; gridContent_SizeChanged hands its resize work to it instead of
        /// resizing textControl1 directly on each SizeChanged event.
        /// </summary>
        private DelayTask delayTask = new DelayTask(50);
        /// <summary>
        /// ExportWord treats a field with no project entry whose text starts with
        /// Constants.WORD_EDIT_DT_TIP_REPLACE and ends with this mark as placeholder text, and
        /// blanks it.
        /// </summary>
        private const string DtTipEndMark = "<tip-end>";

        /// <summary>
        /// 创建对象时异步加载数据，防止快速编辑窗体打开前页面卡顿
        /// </summary>
        public WordEditView()
        {
            InitializeComponent();
            // Field clicks open the inline field editor; mouse releases drive contents-table
            // navigation.
            textControl1.TextControl.TextFieldClicked += TextControl_TextFieldClicked;
            textControl1.TextControl.MouseUp += txControl_MouseUp;
            // The DataContext must already be a WordEditViewModel when a file is added; with any
            // other DataContext the as-cast yields null and the call throws
            // NullReferenceException.
            textControl1.AfterAddFileEvent = (a) => { (DataContext as WordEditViewModel).SetWordFileTemplateNode(a); };
            // A Frame passes no DataContext on to its content: the panel shown in fmEdit takes the
            // view model set on fmEdit.
            fmEdit.Navigated += (a, b) => { if (fmEdit.Content is FrameworkElement panel) { panel.DataContext = fmEdit.DataContext; } };
            // Runs when the editor reports that the caret reached a bookmark, and selects the
            // matching node in the view model.
            textControl1.LocationBookmark = (a) =>
            {
                // While isUpdateBookmark is true the document is being rewritten in code and the
                // caret moves through many bookmarks, so those moves must not change the selected
                // node.
                if (a == null || this.isUpdateBookmark)
                {
                    return;
                }
                (DataContext as WordEditViewModel).SetSelectBookmark(a.TargetName);
            };

            // The task only calls Dispatcher.Invoke, so LoadFormContentAsync still runs on the UI
            // thread, but after the constructor has returned; the view can be shown first. Until
            // it runs, projectFixedView, projectFixedViewModel and the check view model are null.
            Task.Factory.StartNew(() => { this.Dispatcher.Invoke(new Action(() => { LoadFormContentAsync(); })); });
        }

        /// <summary>
        /// 加载快速编辑界面和标书检查界面
        /// </summary>
        private void LoadFormContentAsync()
        {
            // Taken once here; later layout changes do not update offsetTop.
            offsetTop = (int)(textControl1.TextControl.Top / SystemHelper.ScaleRate);
            projectFixedView = new ProjectInfoView();
            projectFixedView.WordEditView = this;
            projectFixedView.TabInfoEdit.TabStripPlacement = Dock.Top;
            // The first argument to Init is true for the panel docked under the document and false
            // for the popup window; ShowEditInfoUnderFixed and EditViewMax pass the same values
            // for the same layouts.
            projectFixedViewModel = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false);
            if (FileVerification.EnvironmentUtil.BaseEnv.BaseEnv.IsQuickEditFormPopup)
            {
                projectFixedViewModel.Init(false, false);
            }
            else
            {
                projectFixedViewModel.Init(true, false);
            }

            projectFixedView.WordEditView = this;
            projectFixedView.DataContext = projectFixedViewModel;
            // Caliburn.Micro binds the view model to the view by naming convention, so named
            // controls in ProjectInfoView get their bindings and actions here.
            ViewModelBinder.Bind(projectFixedViewModel, projectFixedView, null);
            fmEdit.DataContext = projectFixedViewModel;
            // ProjectInfoView is a window (it has Owner, ShowDialog and DialogResult); for the
            // docked layout only its Content is placed in fmEdit, and the window object is kept so
            // its controls such as lblFocus stay reachable.
            fmEdit.Content = projectFixedView.Content;

            // Built and bound here but not shown; ShowCheckInfo swaps its Content into fmEdit when
            // a check is run.
            checkAndVerifyFileView = new CheckAndVerifyFileView();
            checkAndVerifyFileViewModel = ViewModelExtensions.GetVM<CheckAndVerifyFileViewModel>(false);
            checkAndVerifyFileViewModel.Init();
            checkAndVerifyFileView.DataContext = checkAndVerifyFileViewModel;
            ViewModelBinder.Bind(checkAndVerifyFileViewModel, checkAndVerifyFileView, null);
        }

        /// <summary>
        /// Used by the tree's context menu to ask the view model to add an attachment file for a
        /// node.
        /// </summary>
        private void SetWordFileTemplateNode(WordFilePara para)
        {
            (DataContext as WordEditViewModel).SetWordFileTemplateNode(para);
        }

        /// <summary>
        /// Contents-table navigation: a left click inside the table holding the caret jumps to the
        /// bookmark found in that table's first cell. Ctrl+click and releases just after a field
        /// click are ignored.
        /// </summary>
        void txControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if ((System.DateTime.Now - doubleClickTime).TotalMilliseconds < 1000)
                {
                    return;
                }
                // Tables.GetItem() with no argument returns the table at the current input
                // position, which the click has already moved; null means the click was not in a
                // table.
                var table = textControl1.TextControl.Tables.GetItem();
                if (table != null && table.Cells.Count > 0)
                {
                    #region 目次页书签定位
                    // Cells are addressed from (1,1). The span from the first cell's start to the
                    // end of the bottom-right cell covers the whole table; the first cell's own
                    // span is where the bookmark is looked for.
                    int firstCellStart = table.Cells.GetItem(1, 1).Start;
                    int firstCellEnd = firstCellStart + table.Cells.GetItem(1, 1).Length;
                    int lastCellEnd = table.Cells.GetItem(table.Rows.Count, table.Columns.Count).Start + table.Cells.GetItem(table.Rows.Count, table.Columns.Count).Length;

                    // The character under the mouse point. A click that lands outside the table
                    // span returns, for example when the caret sits in a table but the pointer was
                    // released beside it. A null character does not stop the jump.
                    var textChar = textControl1.TextControl.TextChars.GetItem(new System.Drawing.Point(e.X, e.Y), true);
                    if (textChar != null && !(firstCellStart <= textChar.Number && lastCellEnd >= textChar.Number))
                    {
                        return;
                    }

                    // Whichever cell was clicked, the target is the first bookmark starting inside
                    // the first cell. Example: first cell spans 120 to 135 and a bookmark starts
                    // at 122, so a click in any cell of that table goes to that bookmark.
                    var bookmark = textControl1.AllBookmarkList.FirstOrDefault(x => x.Start >= firstCellStart && x.Start <= firstCellEnd);
                    if (bookmark != null)
                    {
                        // With Ctrl held the click is left to the editor and no jump is made.
                        if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) == Keys.Control)
                        {
                            return;
                        }

                        //定位：表格书签打开表格编辑，其余书签定位到章节
                        try
                        {
                            var vm = this.DataContext as WordEditViewModel;
                            // TableClick returns true when the bookmark belongs to a table and it
                            // has opened the table editor; otherwise the bookmark is handled as a
                            // section and selected in the view model.
                            if (!vm.TableClick(bookmark.TargetName))
                            {
                                vm.SetSelectBookmark(bookmark.TargetName);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteLog("表格书签定位失败：" + ex.StackTrace);
                        }
                    }
                    #endregion 目次页书签定位

                    // Any click inside a table ends here, with or without a bookmark in its first
                    // cell.
                    return;
                }
            }
        }

        /// <summary>
        /// 折叠、展开标书区域导航
        /// </summary>
        private void gsSplitterr_OnSplit(object sender, RoutedEventArgs e)
        {
            // Toggles the navigation column between hidden (width 0) and 190 pixels; Button_Click
            // applies the same toggle from a button.
            if (cd.Width.Value > 0)
            {
                cd.Width = new GridLength(0);
            }
            else
            {
                cd.Width = new GridLength(190);
            }
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (cd.Width.Value > 0)
            {
                cd.Width = new GridLength(0);
            }
            else
            {
                cd.Width = new GridLength(190);
            }
        }

        /// <summary>
        /// A node the user picks becomes the selected template and opens its document; a selection
        /// the view model made itself (TemplateSelectedItem already that node) only highlights it.
        /// </summary>
        private void tvNav_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var vm = this.DataContext as WordEditViewModel;
            if (vm != null && e.NewValue is WordTemplateConfigInfo item && vm.TemplateSelectedItem != item)
            {
                vm.TemplateSelectedItem = item;
                vm.WordTemplateSelectedItemChanged(item.Idx);
            }
        }

        /// <summary>
        /// Marking the request handled stops WPF from scrolling the container to bring the element
        /// into view, for example when a tree item gets focus.
        /// </summary>
        private void Style_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Works as a toggle: a click while the inline editor is open closes it, and the next click
        /// on a field opens the editor for that field.
        /// </summary>
        private void TextControl_TextFieldClicked(object sender, TextFieldEventArgs e)
        {
            if (textControl1.IsWordEditShow())
            {
                textControl1.HideWordEdit();
            }
            else
            {
                ShowWordTextEdit(e.TextField as ApplicationField);
            }

            // Stamped on every field click, whether it opened or closed the editor, so
            // txControl_MouseUp skips the release of the same click.
            doubleClickTime = System.DateTime.Now;
        }


        /// <summary>
        /// Field parameters are read by position: [0] is the field kind, [1] the bookmark or field
        /// code, [2] a file name for attachments or a subtype. Attachments are opened in an
        /// external viewer; every other field starts the inline editor through the view model.
        /// </summary>
        private void ShowWordTextEdit(TXTextControl.ApplicationField field)
        {
            //预留按钮
            if (field == null || field.Parameters.Length < 2 ||
                (field.Parameters.Length > 2 && (field.Parameters[2] == Constants.TipType || field.Parameters[2] == Constants.SpecCharType)))
            {
                return;
            }

            // Fields with fewer than two parameters, and fields whose third parameter is the tip
            // or special-character type, return above and get no editor.
            var fileType = field.Parameters[0];
            var bookMark = field.Parameters[1];
            if (fileType == Constants.AttachmentFileType)//附件
            {
                var vm = this.DataContext as WordEditViewModel;
                // The path is the project BaseDir, then the bookmark as a folder name, then the
                // file name; BaseDir must end with a separator for the pieces to join into a valid
                // path.
                var filePath = vm.CurrentProjectInfo.BaseDir + bookMark + @"\" + field.Parameters[2];
                // Word files open in the installed Office application and PDFs in a modal preview
                // titled with the field text without extension; other file types do nothing.
                if (FileHelper.IsWordFile(filePath))
                {
                    WordOperate.OpenWordWithOffice(filePath);
                }
                else if (FileHelper.IsPdfFile(filePath))
                {
                    var pdfPreviewViewModel = vm.GetVM<PDFPreviewViewModel>();
                    pdfPreviewViewModel.SetPdfPath(Path.GetFileNameWithoutExtension(field.Text), filePath);
                    vm.WindowManager.ShowDialog(pdfPreviewViewModel);
                }
            }
            else
            {
                // The field's horizontal centre and top edge, shifted by the scroll position and
                // scaled by the zoom percentage, then divided by 15 as the existing note marks.
                // Example: Left 3000, Width 600, scroll X 1000, zoom 100 gives (3000 + 300 - 1000)
                // * 100 / 100 / 15 = 153.3.
                int realFontsize = 15;//15为转换标记
                System.Windows.Point point = new System.Windows.Point((field.Bounds.Left + field.Bounds.Width / 2 - textControl1.TextControl.ScrollLocation.X) * textControl1.TextControl.ZoomFactor / 100 / realFontsize,
                    (field.Bounds.Location.Y - textControl1.TextControl.ScrollLocation.Y) * textControl1.TextControl.ZoomFactor / 100 / realFontsize);
                doubleWordFieldX = point.X;
                doubleWordFieldY = point.Y + offsetTop;
                // The trimmed second parameter of every named field with at least two parameters;
                // passed to the view model with the bookmark so the editor can see which field
                // codes exist in the document.
                var allfieldCodes = textControl1.AllFieldList.Where(x => (!string.IsNullOrEmpty(x.Name)) && x.Parameters.Length > 1).Select(x => x.Parameters[1].Trim()).ToList();
                try
                {
                    // IsUpdateBehind stays set while the view model action runs, and the caret
                    // position is logged before it; the finally block restores both even when the
                    // action throws.
                    this.textControl1.IsUpdateBehind = true;
                    textControl1.LogCurrentPosition(false);
                    // Caliburn.Micro calls the view model method named by
                    // Constants.WORD_EDIT_FIELD on the DataContext with the bookmark passed twice
                    // plus the code list; that method is what calls ShowEditElement back.
                    Caliburn.Micro.Action.Invoke(this.DataContext, Constants.WORD_EDIT_FIELD, null, null, null, new object[] { bookMark, bookMark, allfieldCodes });
                }
                catch (Exception ex)
                {
                    // The inner exception's message is shown when there is one, otherwise the
                    // exception's own message.
                    StaticService.MessageBoxService.Error(ex.InnerException != null ? ex.InnerException.Message : ex.Message);
                }
                finally
                {
                    textControl1.RestorePosition();
                    this.textControl1.IsUpdateBehind = false;
                }
            }
        }

        /// <summary>
        /// 显示字段编辑控件
        /// </summary>
        /// <param name="elementType">1文本框，2时间，3日期，4下拉列表，5多选下拉列表</param>
        /// <param name="dataContext"></param>
        public void ShowEditElement(FieldEditElementType elementType, object dataContext)
        {
            // The regions' other names for the same five editors lead to the same editor.
            switch (elementType)
            {
                // Each case group maps one editor to several names; an element type in none of the
                // groups shows no editor. Every editor is placed at doubleWordFieldX/Y from the
                // last field click.
                case FieldEditElementType.TextBox:
                case FieldEditElementType.Text1:
                case FieldEditElementType.Text2:
                case FieldEditElementType.Text3:
                case FieldEditElementType.TextArea:
                case FieldEditElementType.Number:
                case FieldEditElementType.PrjNumberTextBox:
                    textControl1.ShowWordTextBox(dataContext, doubleWordFieldX, doubleWordFieldY);
                    break;
                case FieldEditElementType.TimeEditor:
                    textControl1.ShowWordTimeEditor(dataContext, doubleWordFieldX, doubleWordFieldY);
                    break;
                case FieldEditElementType.DateEditor:
                case FieldEditElementType.DateTime:
                case FieldEditElementType.DateTimePicker:
                case FieldEditElementType.YearMonthPicker:
                    textControl1.ShowWordDateEditor(dataContext, doubleWordFieldX, doubleWordFieldY);
                    break;
                case FieldEditElementType.ComboxEditor:
                case FieldEditElementType.ListBox:
                case FieldEditElementType.ChoiceCol:
                case FieldEditElementType.FieldListBox:
                case FieldEditElementType.FieldComboBox:
                case FieldEditElementType.SelectBox:
                case FieldEditElementType.SelectBoxSingle:
                case FieldEditElementType.SelectList:
                case FieldEditElementType.YesOrNoSelect:
                case FieldEditElementType.CallSingleSelect:
                case FieldEditElementType.Radio:
                case FieldEditElementType.RadioGroup:
                    textControl1.ShowWordComboxEditor(dataContext, doubleWordFieldX, doubleWordFieldY);
                    break;
                case FieldEditElementType.CheckComboxEditor:
                case FieldEditElementType.CheckBox:
                case FieldEditElementType.Checkbox:
                case FieldEditElementType.CheckBoxList:
                case FieldEditElementType.CheckBoxGroup:
                case FieldEditElementType.CheckBoxField:
                case FieldEditElementType.复选框:
                case FieldEditElementType.SelectGroupBox:
                case FieldEditElementType.PrjNumberCheckBox:
                    textControl1.ShowWordCheckComboxEditor(dataContext, doubleWordFieldX, doubleWordFieldY);
                    break;
            }
        }


        /// <summary>
        /// 根据标书、字段代码更新字段内容
        /// </summary>
        /// <param name="prjFile">标书</param>
        /// <param name="fieldAllText">字段代码</param>
        /// <param name="fieldContent">字段内容</param>
        public void UpdateWordFieldText(BidderFileInfo prjFile, string fieldAllText, string fieldContent)
        {
            // Writes one value into every document field that matches the given code, colours the
            // fields by the project entry's sync and default state, then restores the caret and
            // resets the quick-edit panel's generate state.
            bool isFinish = false;
            // Blocks LocationBookmark while fields are rewritten; it is reset at the end of the
            // method, so the method must not leave early between here and there.
            this.isUpdateBookmark = true;

            textControl1.LogCurrentPosition(false);
            this.textControl1.IsUpdateBehind = true;
            textControl1.LogTrackChangesEnabled();

            // All writes go into one undo group, which is ended and then cleared below, so the
            // user cannot undo these programmatic changes.
            this.textControl1.TextControl.BeginUndoAction("set_content");
            // Only named fields with at least two parameters are candidates, so Parameters[1] can
            // be read in every filter below.
            var fields = textControl1.AllFieldList.Where(x => (!string.IsNullOrEmpty(x.Name)) && x.Parameters.Length > 1).ToList();
            // The source field code of the given text; check-item fields carry extended codes that
            // reduce to this same source code.
            var wordFieldCode = FormatHelper.GetSourceFieldCode(fieldAllText);
            List<ApplicationField> tfields;
            // A check-item code first matches fields whose code is exactly the same text; only
            // when none match does it take every check-item field sharing the same source code.
            if (fieldAllText.Contains(Constants.WORD_CHECK_SEPARATOR))
            {
                tfields = fields.Where(x => x.Parameters[1].Trim() == fieldAllText.Trim()).ToList();
                if (tfields.Count == 0)
                {
                    tfields = fields.Where(x => x.Parameters[1].Trim() == fieldAllText.Trim() || (x.Parameters[1].Contains(Constants.WORD_CHECK_SEPARATOR) && FormatHelper.GetSourceFieldCode(x.Parameters[1]) == wordFieldCode)).ToList();
                }
            }
            else
            {
                // && binds tighter than ||, so this keeps an exact match, or a field with the same
                // source code that either has no check separator or is marked with
                // Constants.WORD_CHECK_INVALID. Same-code check-item fields without that mark are
                // not written with a plain value.
                tfields = fields.Where(x => x.Parameters[1].Trim() == fieldAllText.Trim() || (!x.Parameters[1].Contains(Constants.WORD_CHECK_SEPARATOR) || x.Parameters[1].Contains(Constants.WORD_CHECK_INVALID))
                && FormatHelper.GetSourceFieldCode(x.Parameters[1]) == wordFieldCode).ToList();
            }
            if (tfields.Count > 0)
            {
                // Project data is found by source code, not by the full field text, so every check
                // item of one field shares one entry.
                ProjectNumberInfo prjInfo = prjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == wordFieldCode);
                WordFieldBgColorType wordFieldBgColor = WordFieldBgColorType.None;
                if (prjInfo != null)
                {
                    var validateInfo = prjFile.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                    //将标题字段认为是超链接字段
                    bool isHyperLink = validateInfo != null && (validateInfo.IsHtField || prjFile.ValidateList.Any(y => y.WordFieldName == validateInfo.WordFieldName && y.IsHtField && y.Id != validateInfo.Id));
                    //是否可编辑，存在值或同步时不可编辑
                    if (prjInfo.IsSync || isHyperLink || !string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && validateInfo != null
                        && validateInfo.IsCheckBox != Constants.YESORNO_YES
                        && validateInfo.Type != Constants.MUTIIMAGEUPLOAD
                        && validateInfo.Type != Constants.TipType
                        && validateInfo.Type != Constants.SpecCharType
                        )
                    {
                        // With a default, an editable sync or a hyperlink, the field gets
                        // SyncWithEdit unless the project value is set and the content equals the
                        // default, which gives None. Example: Value "5", DefaultValue "5", content
                        // "5" yields None; content "6" yields SyncWithEdit.
                        if ((!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) || (prjInfo.IsSync && prjInfo.IsCanEditAfterSync)) || isHyperLink)
                        {
                            wordFieldBgColor
                            = !string.IsNullOrEmpty(prjInfo.Value) && fieldContent == prjInfo.DefaultValue ? WordFieldBgColorType.None : WordFieldBgColorType.SyncWithEdit;
                        }
                        else
                        {
                            // Reached only for a synced field that cannot be edited after sync,
                            // with no default and no hyperlink: the field is shown disabled.
                            wordFieldBgColor = WordFieldBgColorType.Disabled;
                        }
                    }
                }
                foreach (var item in tfields)
                {
                    // Every matched field gets the same text; the flag passed tells SetFieldText
                    // whether a background colour applies (anything but None).
                    WordOperate.SetFieldText(this.textControl1.TextControl, item, fieldContent, wordFieldBgColor != WordFieldBgColorType.None, wordFieldBgColor);
                }

                isFinish = true;
            }

            // The caret is put back only when at least one field was written; with no match the
            // logged position is left unused.
            if (isFinish)
            {
                textControl1.RestorePosition();
            }

            textControl1.RestoreTrackChangesEnabled();
            this.textControl1.TextControl.EndUndoAction();
            this.textControl1.TextControl.ClearUndo();
            this.textControl1.IsUpdateBehind = false;
            this.isUpdateBookmark = false;

            // Writing a field may change whether a file can be generated, so the quick-edit
            // panel's state is reset after each update.
            this.projectFixedViewModel.ResetIsCanGenrateFile();
        }

        /// <summary>
        /// 根据标书、字段代码更新字段内容
        /// </summary>
        /// <param name="prjFile">标书</param>
        /// <param name="fieldContents">字段代码与字段内容</param>
        public void UpdateWordFieldText(BidderFileInfo prjFile, IDictionary<string, string> fieldContents)
        {
            // An empty map returns before any flag, undo group or position is touched.
            if (fieldContents.Count == 0)
            {
                return;
            }

            bool isFinish = false;
            this.isUpdateBookmark = true;

            textControl1.LogCurrentPosition(false);
            // Same bracket as the single-value overload, applied once around all entries of the
            // map rather than per entry.
            textControl1.LogTrackChangesEnabled();
            this.textControl1.IsUpdateBehind = true;

            this.textControl1.TextControl.BeginUndoAction("set_content");
            var fields = textControl1.AllFieldList.Where(x => (!string.IsNullOrEmpty(x.Name)) && x.Parameters.Length > 1).ToList();
            foreach (var fieldContent in fieldContents)
            {
                var wordFieldCode = FormatHelper.GetSourceFieldCode(fieldContent.Key);
                List<ApplicationField> tfields;
                // For a check-item key: exact code first, then every check-item field with the
                // same source code if nothing matched exactly.
                if (fieldContent.Key.Contains(Constants.WORD_CHECK_SEPARATOR))
                {
                    tfields = fields.Where(x => x.Parameters[1].Trim() == fieldContent.Key.Trim()).ToList();
                    if (tfields.Count == 0)
                    {
                        tfields = fields.Where(x => x.Parameters[1].Trim() == fieldContent.Key.Trim() || (x.Parameters[1].Contains(Constants.WORD_CHECK_SEPARATOR) && FormatHelper.GetSourceFieldCode(x.Parameters[1]) == wordFieldCode)).ToList();
                    }
                }
                else
                {
                    // With && binding tighter, the last two terms together accept every field
                    // whose source code equals the key's, with or without a separator, so a plain
                    // key reaches all of that field's check items too.
                    tfields = fields.Where(x => x.Parameters[1].Trim() == fieldContent.Key.Trim()
                    || (x.Parameters[1].Contains(Constants.WORD_CHECK_SEPARATOR) && FormatHelper.GetSourceFieldCode(x.Parameters[1]) == wordFieldCode)
                    || (!x.Parameters[1].Contains(Constants.WORD_CHECK_SEPARATOR) || x.Parameters[1].Contains(Constants.WORD_CHECK_INVALID))
                    && FormatHelper.GetSourceFieldCode(x.Parameters[1]) == wordFieldCode).ToList();
                }
                if (tfields.Count > 0)
                {
                    // Looked up once per key; the colour worked out below is shared by all fields
                    // matched for that key.
                    ProjectNumberInfo prjInfo = prjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == wordFieldCode);
                    var fieldContentValue = fieldContent.Value;
                    WordFieldBgColorType wordFieldBgColor = WordFieldBgColorType.None;
                    if (prjInfo != null)
                    {
                        var validateInfo = prjFile.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                        //将标题字段认为是超链接字段
                        bool isHyperLink = validateInfo != null && (validateInfo.IsHtField || prjFile.ValidateList.Any(y => y.WordFieldName == validateInfo.WordFieldName && y.IsHtField && y.Id != validateInfo.Id));
                        //是否可编辑，存在值或同步时不可编辑
                        if (prjInfo.IsSync || isHyperLink || !string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && validateInfo != null
                            && validateInfo.IsCheckBox != Constants.YESORNO_YES
                            && validateInfo.Type != Constants.MUTIIMAGEUPLOAD
                            && validateInfo.Type != Constants.TipType
                            && validateInfo.Type != Constants.SpecCharType
                            )
                        {
                            if ((!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) || (prjInfo.IsSync && prjInfo.IsCanEditAfterSync)) || isHyperLink)
                            {
                                // Same colour rule as the single-value overload: None only when a
                                // project value exists and the incoming text equals the default,
                                // otherwise SyncWithEdit.
                                wordFieldBgColor
                                = !string.IsNullOrEmpty(prjInfo.Value) && fieldContentValue == prjInfo.DefaultValue ? WordFieldBgColorType.None : WordFieldBgColorType.SyncWithEdit;
                            }
                            else
                            {
                                wordFieldBgColor = WordFieldBgColorType.Disabled;
                            }
                        }
                    }

                    foreach (var item in tfields)
                    {
                        // Reset from the map for each field, because a check item before it may
                        // have replaced the value with a check or uncheck mark.
                        fieldContentValue = fieldContent.Value;
                        var currentWordFieldName = item.Parameters[1];
                        // A check-item field with a project entry is ticked when the part after
                        // the first '-' in its code equals the project value or appears in its
                        // comma list. Example: field "Pay-B", Value "A,B" splits to {A, B}, "B" is
                        // found, so the field gets WORD_CHECK; with an empty Value it gets
                        // WORD_UNCHECK.
                        if (prjInfo != null && currentWordFieldName.Contains(Constants.WORD_CHECK_SEPARATOR))
                        {
                            if (!string.IsNullOrEmpty(prjInfo.Value))
                            {
                                if (currentWordFieldName.Split('-')[1] == prjInfo.Value || prjInfo.Value.Split(',').Contains(currentWordFieldName.Split('-')[1]))
                                {
                                    fieldContentValue = Constants.WORD_CHECK;
                                }
                                else
                                {
                                    fieldContentValue = Constants.WORD_UNCHECK;
                                }
                            }
                            else
                            {
                                fieldContentValue = Constants.WORD_UNCHECK;
                            }
                        }
                        else if (prjInfo == null && fieldContent.Key.Contains(Constants.WORD_CHECK_SEPARATOR))
                        {
                            if (fieldContent.Key.Contains(Constants.WORD_CHECK_SEPARATOR) && StaticObj.WordTextFieldValueCache.ContainsKey(wordFieldCode))
                            {
                                if (!string.IsNullOrEmpty(StaticObj.WordTextFieldValueCache[wordFieldCode]))
                                {
                                    if (currentWordFieldName.Split('-')[1] == StaticObj.WordTextFieldValueCache[wordFieldCode] || StaticObj.WordTextFieldValueCache[wordFieldCode].Split(',').Contains(currentWordFieldName.Split('-')[1]))
                                    {
                                        fieldContentValue = Constants.WORD_CHECK;
                                    }
                                    else
                                    {
                                        fieldContentValue = Constants.WORD_UNCHECK;
                                    }
                                }
                                else
                                {
                                    fieldContentValue = Constants.WORD_UNCHECK;
                                }
                            }
                        }
                        else if (currentWordFieldName.Contains(Constants.WORD_CHECK_SEPARATOR)
                            && fieldContent.Value != Constants.WORD_CHECK && fieldContent.Value != Constants.WORD_UNCHECK)
                        {
                            if (!string.IsNullOrEmpty(fieldContent.Value) && currentWordFieldName.Split('-')[1] == fieldContent.Value || fieldContent.Value.Split(',').Contains(currentWordFieldName.Split('-')[1]))
                            {
                                fieldContentValue = Constants.WORD_CHECK;
                            }
                            else
                            {
                                fieldContentValue = Constants.WORD_UNCHECK;
                            }
                        }

                        // The colour flag comes from the key's project entry and is the same for
                        // every field of that key.
                        WordOperate.SetFieldText(this.textControl1.TextControl, item, fieldContentValue, wordFieldBgColor != WordFieldBgColorType.None, wordFieldBgColor);
                    }

                    isFinish = true;
                }
            }

            if (isFinish)
            {
                textControl1.RestorePosition();
            }

            textControl1.RestoreTrackChangesEnabled();
            this.textControl1.TextControl.EndUndoAction();
            this.textControl1.TextControl.ClearUndo();
            this.textControl1.IsUpdateBehind = false;
            this.isUpdateBookmark = false;

            this.projectFixedViewModel.ResetIsCanGenrateFile();
        }

        /// <summary>
        /// 保存文档
        /// </summary>
        public void SaveCurrentWord()
        {
            // When the file is held open by another process the save is skipped with no message,
            // and IsContentChanged stays true. Dispatcher.Invoke lets background callers use this
            // method.
            if (!FileHelper.IsOccupied(textControl1.OpenFileName))
            {
                this.Dispatcher.Invoke(new Action(DoSaveCurrentWord));
            }
        }

        /// <summary>
        /// 整理修订后将文档写回文件
        /// </summary>
        private void DoSaveCurrentWord()
        {
            // Nothing is written unless a document is loaded and has a file name, since the save
            // reopens that file by name.
            if (textControl1.IsDocumentLoaded && !string.IsNullOrEmpty(textControl1.OpenFileName))
            {
                int changeCount = textControl1.TextControl.TrackedChanges.Count;
                // Looks at tracked changes in pairs: a deletion immediately followed by an
                // insertion at the same start, where the deleted text begins with the inserted
                // text. Such an inserted text is removed and typed again in place before saving.
                for (int index = 1; index < changeCount; index++)
                {
                    var change = textControl1.TextControl.TrackedChanges[index];
                    if (change.ChangeKind == ChangeKind.DeletedText && index + 1 <= changeCount)
                    {
                        var nextChange = textControl1.TextControl.TrackedChanges[index + 1];
                        if (nextChange.ChangeKind == ChangeKind.InsertedText && nextChange.Start == change.Start && change.Text.StartsWith(nextChange.Text))
                        {
                            string text = nextChange.Text;
                            // Field, change and bookmark Start values are counted from 1 while
                            // Select and Selection positions start at 0, which is why one is
                            // subtracted from Start before selecting here and throughout this
                            // class.
                            textControl1.TextControl.Select(nextChange.Start - 1, nextChange.Length);
                            textControl1.TextControl.Selection.Text = "";
                            textControl1.TextControl.Selection.Text = text;
                        }
                    }
                }

                // The caret is logged before special styling is removed and restored after
                // writing, so the user's position survives the save.
                textControl1.LogCurrentPosition(false);
                WordOperate.DoRemoveSpecialStype(textControl1.TextControl);
                // FileMode.Truncate needs the file to exist already and empties it before writing.
                // SaveCurrentWord has already checked that it is not held by another process.
                using (FileStream fs = new FileStream(textControl1.OpenFileName, FileMode.Truncate, FileAccess.ReadWrite))
                {
                    textControl1.TextControl.Save(fs, StreamType.WordprocessingML);
                    // Cleared only after Save returned, so a save that throws leaves the document
                    // still marked as changed.
                    textControl1.IsContentChanged = false;
                    fs.Close();
                }
                textControl1.RestorePosition();
            }
        }

        public void NavigateToBookmark(string bookmarkNmae)
        {
            textControl1.NavigateToBookmark(bookmarkNmae);
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public void ShowWordSearch()
        {
            textControl1.TextControl.Find();
        }

        /// <summary>
        /// 重新加载文档
        /// </summary>
        /// <param name="docPath">文档路径，与当前文档相同时保持滚动位置</param>
        public void ReLoadDocument(string docPath)
        {
            this.Dispatcher.Invoke(() =>
            {
                // Reloading the document now open keeps its scroll position; loading a different
                // path starts at the control's default position.
                bool isSelectedCurrent = textControl1.OpenFileName == docPath;
                var currentScrollLocation = new System.Drawing.Point();
                if (isSelectedCurrent)
                {
                    currentScrollLocation = textControl1.TextControl.ScrollLocation;
                }
                textControl1.LoadFile(docPath);
                if (isSelectedCurrent)
                {
                    textControl1.TextControl.ScrollLocation = currentScrollLocation;
                }
            }

            );
        }

        public void LocateTextField(string wordFieldName, string[] prjTableBookNames)
        {
            // Queued with BeginInvoke, so the caret moves after this method returns.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var inputPosition = textControl1.TextControl.InputPosition.TextPosition;
                // Fields sorted by distance from the caret, so when several fields share a code
                // the one nearest the caret wins.
                ApplicationField[] applicationFields = textControl1.AllFieldList.OrderBy(x => Math.Abs(x.Start - inputPosition)).ToArray();
                //确定定位单元格是否定位成功
                bool isLocateSuccess = false;
                foreach (var item in applicationFields)
                {
                    var code = FormatHelper.GetSourceFieldCode(item.Parameters.Length > 1 ? item.Parameters[1].ToString() : "");
                    // Matches when the requested name contains the field's source code as a
                    // substring. Example: name "PrjName_A" matches a field with code "PrjName";
                    // fields with no second parameter give an empty code and are skipped.
                    if (!string.IsNullOrEmpty(code) && wordFieldName.Contains(code))
                    {
                        FocusExtension.SetFocus(this.textControl1.TextControl.Handle);

                        this.textControl1.TextControl.InputPosition = new InputPosition(item.Start);
                        // Scrolls to 600 units above the field's line before ScrollTo, so the
                        // field ends up below the top edge rather than on it.
                        this.textControl1.TextControl.ScrollLocation = new System.Drawing.Point(0, this.textControl1.TextControl.InputPosition.Location.Y - 600);
                        item.ScrollTo();
                        this.textControl1.TextControl.Selection.Length = 0;
                        // Selects exactly the field's text: the selection starts one before the
                        // 1-based field Start and spans its length.
                        this.textControl1.TextControl.Selection.Start = item.Start - 1;
                        this.textControl1.TextControl.Selection.Length = item.Length;
                        this.textControl1.TextControl.Refresh();
                        isLocateSuccess = true;
                        break;
                    }
                }

                DocumentTarget tableBookMark;
                // First fallback when no field matched: the first document bookmark whose name is
                // in prjTableBookNames, which the caller gives as table bookmarks.
                if (!isLocateSuccess && prjTableBookNames != null && prjTableBookNames.Length > 0)
                {
                    tableBookMark = textControl1.AllBookmarkList.FirstOrDefault(b => prjTableBookNames.Contains(b.TargetName));
                    if (tableBookMark != null)
                    {
                        if (tableBookMark != null)
                        {
                            this.textControl1.TextControl.InputPosition = new InputPosition(tableBookMark.Start);
                            this.textControl1.TextControl.ScrollLocation = new System.Drawing.Point(0, this.textControl1.TextControl.InputPosition.Location.Y - 600);
                            tableBookMark.ScrollTo();
                            isLocateSuccess = true;
                        }
                    }
                }

                // Last fallback: a bookmark named after the field with
                // Constants.DICT_TABLE_BOOKMARK_SUFFIX appended. If this also fails the caret
                // stays where it was, with no message.
                if (!isLocateSuccess)
                {
                    tableBookMark = textControl1.AllBookmarkList.FirstOrDefault(b => b.TargetName == wordFieldName + Constants.DICT_TABLE_BOOKMARK_SUFFIX);
                    if (tableBookMark != null)
                    {
                        if (tableBookMark != null)
                        {
                            this.textControl1.TextControl.InputPosition = new InputPosition(tableBookMark.Start);
                            this.textControl1.TextControl.ScrollLocation = new System.Drawing.Point(0, this.textControl1.TextControl.InputPosition.Location.Y - 600);
                            tableBookMark.ScrollTo();
                            isLocateSuccess = true;
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// 窗体获得焦点
        /// </summary>
        /// <param name="control"></param>
        private void FocusToControl(System.Windows.Forms.Control control)
        {
            // Focus is queued on the control's own thread with BeginInvoke, and skipped when focus
            // is already inside the control.
            if (control.CanFocus && !control.ContainsFocus)
            {
                control.BeginInvoke(new Action(() => { control.Focus(); }));
            }
        }

        /// <summary>
        /// 找到最后显示的最后子窗体，获得焦点（主要用在TX对象的子窗体是投标人其他TX对象时，没有获得焦点的问题）
        /// </summary>
        /// <param name="control"></param>
        private void FocusLastContainerControl(System.Windows.Forms.Control control)
        {
            // Walks down the ActiveControl chain of nested container controls to the innermost
            // active control and focuses it. If a container has no active control the walk ends
            // with c null and nothing is focused.
            System.Windows.Forms.Control c = control;
            while (c != null)
            {
                var containerControl = c as ContainerControl;
                if (containerControl != null)
                {
                    c = containerControl.ActiveControl;
                }
                else
                {
                    if (c.CanFocus && !c.ContainsFocus)
                    {
                        FocusToControl(c);
                        return;
                    }
                    // A control that cannot take focus or already contains it ends the walk; it
                    // then gets a direct Focus call below.
                    break;
                }
            }
            if (c != null)
            {
                c.Focus();
            }
        }

        #region 动态切换默认值

        /// <summary>
        /// Replaces table content in the document and then rebuilds the quick-edit panel. On
        /// failure it closes the bracket and throws, and the panel is not rebuilt.
        /// </summary>
        public void UpdateTable(List<WordDataTable> tables)
        {
            this.isUpdateBookmark = true;
            textControl1.LogTrackChangesEnabled();
            this.textControl1.IsUpdateBehind = true;

            this.textControl1.TextControl.BeginUndoAction("set_content");
            if (!WordOperate.UpdateTable(this.textControl1.TextControl, tables))
            {
                // Before this throw the undo group is closed and the update flags are reset.
                this.textControl1.TextControl.EndUndoAction();
                this.textControl1.TextControl.ClearUndo();
                this.textControl1.IsUpdateBehind = false;
                this.isUpdateBookmark = false;
                textControl1.RestoreTrackChangesEnabled();
                throw new Exception("更新表格失败，请检查表格数据");
            }

            // Same closing steps as the failure branch; ReloadEditInfo runs after them so the
            // panel is rebuilt from the updated document.
            this.textControl1.TextControl.EndUndoAction();
            this.textControl1.TextControl.ClearUndo();
            this.textControl1.IsUpdateBehind = false;
            this.isUpdateBookmark = false;
            textControl1.RestoreTrackChangesEnabled();

            this.ReloadEditInfo();
        }

        /// <summary>
        /// 动态切换时，根据默认值切换标书格式，内容描述等设置
        /// </summary>
        public void DynamicSwitchWord(IList<ValidateInfo> validateInfos, IDictionary<string, string> switchBookmarks,
        ConcurrentDictionary<string, string> wordTextFieldValues, ConcurrentDictionary<string, string> wordCheckBoxValues,
        ConcurrentDictionary<string, string> wordTextFieldEmptyValues,
        List<WordDataTable> wordDataTables, List<string> diabledWordFields, Dictionary<string, string> syncCanEditWordFieldDict,
        bool isNewPage = false, bool isBookmarBeginWithoutStart = false, WordTemplateConfigInfo titleConfig = null, bool isSameBookmarkWithTarget = false, bool loadFromWebServer = false, bool isEstable = false)
        {
            // Runs synchronously on the text control's dispatcher, so callers on other threads
            // wait until the switch and the save are finished.
            this.textControl1.Dispatcher.Invoke(new Action(() =>
           {
               this.isUpdateBookmark = true;
               this.textControl1.IsUpdateBehind = true;
               textControl1.LogTrackChangesEnabled();
               this.textControl1.TextControl.BeginUndoAction("set_content");
               // Applies format, content and table switches based on the chosen defaults;
               // isSameBookmarkWithTarget, loadFromWebServer and isEstable are not among the
               // arguments given here.
               WordOperate.DynamicSwitchWord(this.textControl1.TextControl, validateInfos, switchBookmarks,
                   wordTextFieldValues, wordCheckBoxValues, wordTextFieldEmptyValues, wordDataTables, diabledWordFields,
               syncCanEditWordFieldDict, isNewPage, isBookmarBeginWithoutStart, titleConfig);
               // Reloads the editor's element lists after the switch rewrote the document, before
               // the undo group closes.
               textControl1.ReLoadElement();
               this.textControl1.TextControl.EndUndoAction();
               this.textControl1.TextControl.ClearUndo();
               this.textControl1.RestoreTrackChangesEnabled();
               // Saves to disk while IsUpdateBehind and isUpdateBookmark are still set; the save
               // itself is skipped when the file is held elsewhere.
               this.SaveCurrentWord();
               this.textControl1.IsUpdateBehind = false;
               this.isUpdateBookmark = false;
           }));
        }

        /// <summary>
        /// 变更默认值更新文档内容
        /// </summary>
        /// <param name="validateInfos"></param>
        /// <param name="wordTextFieldValues"></param>
        /// <param name="wordCheckBoxValues"></param>
        /// <param name="wordTextFieldEmptyValues"></param>
        /// <param name="wordDataTables"></param>
        public void UpdateAllWord(IList<ValidateInfo> validateInfos,
        ConcurrentDictionary<string, string> wordTextFieldValues, ConcurrentDictionary<string, string> wordCheckBoxValues,
        ConcurrentDictionary<string, string> wordTextFieldEmptyValues,
        List<WordDataTable> wordDataTables, List<string> diabledWordFields, Dictionary<string, string> syncCanEditWordFieldDict)
        {
            // The whole update, including the failure path and its throw, runs under the shared
            // static lock.
            lock (lockObject)
            {
                // An update counts as work only with at least one field value or one table; with
                // neither, no bracket is opened and only the quick-edit reset below runs.
                bool isHaveWordFields = wordTextFieldValues != null && wordTextFieldValues.Count > 0,
                      isHaveWordTables = wordDataTables != null && wordDataTables.Count > 0;

                // Logged in every case; RestorePosition runs only in the two branches below that
                // follow an update.
                textControl1.LogCurrentPosition(false);
                textControl1.LogTrackChangesEnabled();
                if (isHaveWordFields || isHaveWordTables)
                {
                    this.isUpdateBookmark = true;
                    this.textControl1.IsUpdateBehind = true;
                    this.textControl1.TextControl.BeginUndoAction("update_all");
                }

                // Field values are written before tables; if the table update then fails, the
                // written fields stay in the document and the undo history is cleared before the
                // exception.
                if (isHaveWordFields)
                {
                    WordOperate.UpdateField(this.textControl1.TextControl, validateInfos, wordTextFieldValues, wordCheckBoxValues,
                    wordTextFieldEmptyValues, diabledWordFields, syncCanEditWordFieldDict);
                }

                if (isHaveWordTables && !WordOperate.UpdateTable(this.textControl1.TextControl, wordDataTables))
                {
                    textControl1.RestorePosition();
                    textControl1.RestoreTrackChangesEnabled();
                    this.textControl1.TextControl.EndUndoAction();
                    this.textControl1.TextControl.ClearUndo();
                    this.textControl1.IsUpdateBehind = false;
                    this.isUpdateBookmark = false;
                    throw new Exception("更新表格失败，请检查表格数据");
                }

                if (isHaveWordFields || isHaveWordTables)
                {
                    textControl1.RestorePosition();
                    textControl1.RestoreTrackChangesEnabled();
                    this.textControl1.TextControl.EndUndoAction();
                    this.textControl1.TextControl.ClearUndo();
                    this.textControl1.IsUpdateBehind = false;
                    this.isUpdateBookmark = false;
                }

                // Runs on every call, also when there was nothing to update.
                this.projectFixedViewModel.ResetIsCanGenrateFile();
            }
        }
        #endregion 动态切换默认值

        #region 导出文档

        /// <summary>
        /// 将修订模式的文档转为最终状态保存(只有doc和docx格式可以导出去掉修订痕迹)
        /// </summary>
        /// <param name="isKeepStyle">是否保留导出文档的格式（去掉标书编辑新增的内容样式）</param>
        public void ExportWord(BidderFileInfo prjFile, bool isKeepStyle, string targetPath, bool isShowMsg = true)
        {
            // Builds a fresh document from the project's template files, strips the editing marks
            // and saves it to targetPath, as PDF when the extension is .pdf and as Word otherwise.
            // Errors are reported only by message box; with isShowMsg false a failed export
            // returns without any sign.
            try
            {
                var baseDir = prjFile.BaseDir;
                // A GUID-named folder under TempFiles in the application directory, so concurrent
                // exports never share a folder; it is deleted after a successful save.
                var tempFolder = AppDomain.CurrentDomain.BaseDirectory + "TempFiles\\" + Guid.NewGuid().ToString();
                if (!Directory.Exists(tempFolder))
                {
                    Directory.CreateDirectory(tempFolder);
                }

                #region 提取文件

                // GetExportDocument fills this map from the top-level, non-hidden templates; each
                // key is a file name looked up in BaseDir. Only .doc and .docx names that exist
                // there are appended, each starting a new section, in the map's order.
                Dictionary<string, List<decimal>> exportPages = new Dictionary<string, List<decimal>>();
                var templateFileList = prjFile.WordTemplateConfigList.Where(t => t.ParentIdx == 0 && !t.IsHide).ToList();
                PdfOperate.GetExportDocument(templateFileList, exportPages);
                DirectoryInfo definedFileDirectory = new DirectoryInfo(baseDir);
                FileInfo[] files = definedFileDirectory.GetFiles();
                int fileIndex = 0;

                List<DocumentTarget> exportDocumentTargets = new List<DocumentTarget>();
                // The ServerTextControl is a separate, windowless document, so none of the export
                // edits reach the document open in the editor.
                using (ServerTextControl wordDocument = new ServerTextControl())
                {
                    wordDocument.Create();
                    foreach (var item in exportPages)
                    {
                        FileInfo file = files.FirstOrDefault(x => x.Name == item.Key);
                        if (file != null && FileHelper.CheckExtensionIsDocOrDocx(item.Key))
                        {
                            wordDocument.Append(file.FullName, StreamType.WordprocessingML, AppendSettings.StartWithNewSection);
                        }
                        fileIndex++;
                    }

                    #endregion 提取文件

                    #region 提取内容

                    // With isKeepStyle false, every field is cleaned of editing marks and colours;
                    // with true, only attachments and deleted or upload fields are handled.
                    if (!isKeepStyle)
                    {
                        exportDocumentTargets.AddRange(wordDocument.DocumentTargets.OfType<DocumentTarget>().ToList());
                        Dictionary<int, int> repeatPageIndex = new Dictionary<int, int>();
                        // ToList takes a snapshot first, because fields are removed and added
                        // while the loop runs.
                        foreach (var field in wordDocument.ApplicationFields.OfType<ApplicationField>().
                            Where(x => x.Length > 0 && x.Parameters != null && x.Parameters.Length > 1).ToList())
                        {
                            // An attachment field that points to a Word file gets the whole page
                            // holding it cleared and replaced by the attachment's content. Aspose
                            // converts the file to .doc bytes, which are loaded at the cleared
                            // selection. Attachments of other types are left as they are.
                            if (field.Parameters[0] == Constants.AttachmentFileType)
                            {
                                var filePath = prjFile.BaseDir + field.Parameters[1] + @"\" + field.Parameters[2];
                                if (FileHelper.IsWordFile(filePath))
                                {
                                    wordDocument.InputPosition = new InputPosition(field.Start);
                                    var items = wordDocument.GetPages();
                                    var pageNumber = wordDocument.InputPosition.Page;
                                    var pItem = items[pageNumber];

                                    // Selects the page from one before its start for one character
                                    // less than its length, so the page's last character is kept.
                                    WordOperate.SetSelection(wordDocument, pItem.Start - 1, pItem.Length - 1);
                                    WordOperate.RemoveSpecialObjectInSelection(wordDocument);
                                    wordDocument.Selection.Text = "";
                                    wordDocument.Selection.Length = 0;

                                    using (var ms = new MemoryStream())
                                    {
                                        new Aspose.Words.Document(filePath).Save(ms, Aspose.Words.SaveFormat.Doc);
                                        byte[] bs = ms.ToArray();
                                        wordDocument.Selection.Load(bs, BinaryStreamType.MSWord, WordOperate.LoadSetting);
                                    }
                                }
                                continue;
                            }

                            var fieldCode = FormatHelper.GetSourceFieldCode(field.Parameters[1]);
                            if (string.IsNullOrEmpty(fieldCode))
                            {
                                continue;
                            }

                            // Fields whose source code still contains the check separator are
                            // removed from the field collection and skipped.
                            if (fieldCode.Contains(Constants.WORD_CHECK_SEPARATOR))
                            {
                                wordDocument.ApplicationFields.Remove(field);
                                continue;
                            }

                            ProjectNumberInfo projectNumberInfo = prjFile.ProjectInfoList.Where(t => t.WordFieldName == fieldCode).FirstOrDefault();
                            // Fields with no project entry: tip placeholders become a non-breaking
                            // space, single check marks get the Wingdings 2 font, text mixing
                            // marks is rebuilt below, and any other text is just set to black on
                            // transparent.
                            if (projectNumberInfo == null)
                            {
                                //未配置的字段：去掉提示内容，复选框不使用字段
                                if (!string.IsNullOrEmpty(field.Text) && field.Text.StartsWith(Constants.WORD_EDIT_DT_TIP_REPLACE) && field.Text.EndsWith(DtTipEndMark))
                                {
                                    field.Text = Aspose.Words.ControlChar.NonBreakingSpace;
                                    wordDocument.Selection = new Selection(field.Start - 1, field.Length);
                                    wordDocument.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                    wordDocument.Selection.ForeColor = System.Drawing.Color.Black;
                                    continue;
                                }

                                if (!string.IsNullOrEmpty(field.Text) && (field.Text == Constants.WORD_UNCHECK || field.Text == Constants.WORD_CHECK))
                                {
                                    wordDocument.Selection = new Selection(field.Start - 1, field.Length);
                                    wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                    wordDocument.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                    wordDocument.Selection.ForeColor = System.Drawing.Color.Black;
                                    wordDocument.Selection.FontName = "Wingdings 2";
                                    continue;
                                }

                                // Mixed text is split first at each check mark and every piece
                                // again at each uncheck mark. The plain pieces are typed in 黑体,
                                // underlined, and each mark between pieces goes back as a new
                                // non-editable field in Wingdings 2. Example: "p U q C r" (U
                                // uncheck, C check) splits to ["pUq", "r"]; the output is p, U
                                // field, q, C field, r.
                                if (!string.IsNullOrEmpty(field.Text) && (field.Text.Contains(Constants.WORD_UNCHECK) || field.Text.Contains(Constants.WORD_CHECK)))
                                {
                                    var fieldtext = field.Text;
                                    wordDocument.Selection = new Selection(field.Start - 1, field.Length);
                                    wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                    wordDocument.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                    wordDocument.Selection.ForeColor = System.Drawing.Color.Black;
                                    // The original field is removed first and the caret is set
                                    // just before where its text began, so the rebuilt pieces are
                                    // typed in its place.
                                    wordDocument.ApplicationFields.Remove(field);
                                    WordOperate.SetInputPosition(wordDocument, field.Start - 1);
                                    var checklist = fieldtext.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None);
                                    int i1 = 1;
                                    foreach (var check in checklist)
                                    {
                                        var unchecklist = check.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                        int i = 1;
                                        foreach (var item in unchecklist)
                                        {
                                            wordDocument.Selection.Text = item;
                                            // After typing, the selection is moved back over the
                                            // piece just typed so its font and underline can be
                                            // set, then the caret goes to its end for the next
                                            // piece.
                                            wordDocument.Selection.Start = wordDocument.Selection.Start - item.Length;
                                            wordDocument.Selection.Length = item.Length;
                                            wordDocument.Selection.FontName = "黑体";
                                            wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                            WordOperate.SetInputPosition(wordDocument, wordDocument.Selection.Start + wordDocument.Selection.Length);
                                            // A mark field is added only between pieces: a list of
                                            // n pieces gets n-1 marks, so no mark is added after
                                            // the last piece.
                                            if (i++ < unchecklist.Length)
                                            {
                                                var afield1 = new ApplicationField(ApplicationFieldFormat.HighEdit, "WORDVIEW", Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "特殊字符" });
                                                afield1.Editable = false;
                                                afield1.DoubledInputPosition = true;
                                                wordDocument.ApplicationFields.Add(afield1);
                                                WordOperate.SetSelection(wordDocument, afield1.Start - 1, afield1.Length);
                                                wordDocument.Selection.FontName = "Wingdings 2";
                                                WordOperate.SetInputPosition(wordDocument, wordDocument.Selection.Start + wordDocument.Selection.Length);
                                                wordDocument.Selection.FontName = "黑体";
                                                wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                            }
                                        }

                                        if (i1++ < checklist.Length)
                                        {
                                            var afield = new ApplicationField(ApplicationFieldFormat.HighEdit, "WORDVIEW", Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "特殊字符" });
                                            afield.Editable = false;
                                            afield.DoubledInputPosition = true;
                                            wordDocument.ApplicationFields.Add(afield);
                                            WordOperate.SetSelection(wordDocument, afield.Start - 1, afield.Length);
                                            wordDocument.Selection.FontName = "Wingdings 2";
                                            WordOperate.SetInputPosition(wordDocument, wordDocument.Selection.Start + wordDocument.Selection.Length);
                                            wordDocument.Selection.FontName = "黑体";
                                            wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                        }
                                    }
                                    continue;
                                }

                                if (!string.IsNullOrEmpty(field.Text))
                                {
                                    wordDocument.Selection = new Selection(field.Start - 1, field.Length);
                                    wordDocument.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                    wordDocument.Selection.ForeColor = System.Drawing.Color.Black;
                                }
                                continue;
                            }

                            // Deleted fields and upload fields lose their field. Their page is
                            // cleared only when the document has more than one page and the page
                            // holds only whitespace; otherwise the page text stays.
                            if (projectNumberInfo.IsDeletedField || projectNumberInfo.Type == Constants.UPLOAD)
                            {
                                var start = field.Start;
                                wordDocument.InputPosition = new InputPosition(field.Start);
                                var items = wordDocument.GetPages();
                                var pageNumber = wordDocument.InputPosition.Page;
                                var pItem = items[pageNumber];
                                wordDocument.ApplicationFields.Remove(field);
                                wordDocument.Select(pItem.Start - 1, pItem.Length);

                                if (items.Count > 1 && string.IsNullOrWhiteSpace(wordDocument.Selection.Text))//最后一篇复合文档不处理（当作内容页附件对待）
                                {
                                    WordOperate.RemoveSpecialObjectInSelection(wordDocument);
                                    wordDocument.Selection.Text = "";
                                }

                                continue;
                            }

                            // A field whose project value is empty: it is removed when
                            // IsDeletedWithEmpty is set; otherwise text with check marks is
                            // rebuilt, and anything else is shown as a blank.
                            if (string.IsNullOrEmpty(projectNumberInfo.Value))
                            {
                                if (projectNumberInfo.IsDeletedWithEmpty)
                                {
                                    wordDocument.ApplicationFields.Remove(field);
                                    continue;
                                }

                                if (!string.IsNullOrEmpty(field.Text))
                                {
                                    //要兼容之前的情况
                                    if (field.Text.Contains(Constants.WORD_UNCHECK) || field.Text.Contains(Constants.WORD_CHECK))
                                    {
                                        var fieldtext = field.Text;
                                        wordDocument.Selection = new Selection(field.Start - 1, field.Length);
                                        wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                        wordDocument.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                        wordDocument.Selection.ForeColor = System.Drawing.Color.Black;
                                        wordDocument.ApplicationFields.Remove(field);
                                        WordOperate.SetInputPosition(wordDocument, field.Start - 1);
                                        var checklist = fieldtext.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None);
                                        int i1 = 1;
                                        foreach (var check in checklist)
                                        {
                                            var unchecklist = check.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                            int i = 1;
                                            foreach (var item in unchecklist)
                                            {
                                                wordDocument.Selection.Text = item;
                                                wordDocument.Selection.Start = wordDocument.Selection.Start - item.Length;
                                                wordDocument.Selection.Length = item.Length;
                                                wordDocument.Selection.FontName = "黑体";
                                                wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                WordOperate.SetInputPosition(wordDocument, wordDocument.Selection.Start + wordDocument.Selection.Length);
                                                if (i++ < unchecklist.Length)
                                                {
                                                    var afield1 = new ApplicationField(ApplicationFieldFormat.HighEdit, "WORDVIEW", Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "特殊字符" });
                                                    afield1.Editable = false;
                                                    afield1.DoubledInputPosition = true;
                                                    wordDocument.ApplicationFields.Add(afield1);
                                                    WordOperate.SetSelection(wordDocument, afield1.Start - 1, afield1.Length);
                                                    wordDocument.Selection.FontName = "Wingdings 2";
                                                    WordOperate.SetInputPosition(wordDocument, wordDocument.Selection.Start + wordDocument.Selection.Length);
                                                    wordDocument.Selection.FontName = "黑体";
                                                    wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                                }
                                            }

                                            if (i1++ < checklist.Length)
                                            {
                                                var afield = new ApplicationField(ApplicationFieldFormat.HighEdit, "WORDVIEW", Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "特殊字符" });
                                                afield.Editable = false;
                                                afield.DoubledInputPosition = true;
                                                wordDocument.ApplicationFields.Add(afield);
                                                WordOperate.SetSelection(wordDocument, afield.Start - 1, afield.Length);
                                                wordDocument.Selection.FontName = "Wingdings 2";
                                                WordOperate.SetInputPosition(wordDocument, wordDocument.Selection.Start + wordDocument.Selection.Length);
                                                wordDocument.Selection.FontName = "黑体";
                                                wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                            }
                                        }
                                        continue;
                                    }
                                }

                                //处理为空值情况
                                field.Text = field.Text.StartsWith(Constants.WORD_EDIT_DT_TIP_REPLACE) || string.IsNullOrEmpty(field.Text) ? Aspose.Words.ControlChar.NonBreakingSpace : field.Text;
                                wordDocument.Selection = new Selection(field.Start - 1, field.Length);

                                //判断保留时去掉下划线
                                if (FileVerification.EnvironmentUtil.BaseEnv.BaseEnv.NoShowInPDFWithEmptyValueFields.Contains(fieldCode) || wordDocument.Lines.GetItem(field.Start).Text.Trim() == field.Text.Trim())
                                {
                                    wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                }
                                wordDocument.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                wordDocument.Selection.ForeColor = System.Drawing.Color.Black;
                                continue;
                            }

                            // A field whose text is exactly one check mark only gets the Wingdings
                            // 2 font, with no rebuilding.
                            if (field.Text == Constants.WORD_UNCHECK || field.Text == Constants.WORD_CHECK)
                            {
                                wordDocument.Selection = new Selection(field.Start - 1, field.Length);
                                wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                wordDocument.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                wordDocument.Selection.ForeColor = System.Drawing.Color.Black;
                                wordDocument.Selection.FontName = "Wingdings 2";
                                continue;
                            }

                            // Date fields are written with the stored project value when it
                            // differs from the text shown in the document.
                            if (projectNumberInfo.Type == Constants.DATE && projectNumberInfo.Value != field.Text)
                            {
                                field.Text = projectNumberInfo.Value;
                            }
                            wordDocument.Selection = new Selection(field.Start - 1, field.Length);
                            wordDocument.Selection.TextBackColor = System.Drawing.Color.Transparent;
                            wordDocument.Selection.ForeColor = System.Drawing.Color.Black;

                            #region 复选框不使用字段
                            // A configured field whose text still holds marks is rebuilt piece by
                            // piece, in the same way as the unconfigured case above.
                            if (!string.IsNullOrEmpty(field.Text) && (field.Text.Contains(Constants.WORD_CHECK) || field.Text.Contains(Constants.WORD_UNCHECK)))
                            {
                                var fieldtext = field.Text;
                                wordDocument.ApplicationFields.Remove(field);
                                WordOperate.SetInputPosition(wordDocument, field.Start - 1);
                                var checklist = fieldtext.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None);
                                int i1 = 1;
                                foreach (var check in checklist)
                                {
                                    var unchecklist = check.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                    int i = 1;
                                    foreach (var item in unchecklist)
                                    {
                                        wordDocument.Selection.Text = item;
                                        wordDocument.Selection.Start = wordDocument.Selection.Start - item.Length;
                                        wordDocument.Selection.Length = item.Length;
                                        wordDocument.Selection.FontName = "黑体";
                                        wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                        WordOperate.SetInputPosition(wordDocument, wordDocument.Selection.Start + wordDocument.Selection.Length);
                                        if (i++ < unchecklist.Length)
                                        {
                                            var afield1 = new ApplicationField(ApplicationFieldFormat.HighEdit, "WORDVIEW", Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "特殊字符" });
                                            afield1.Editable = false;
                                            afield1.DoubledInputPosition = true;
                                            wordDocument.ApplicationFields.Add(afield1);
                                            WordOperate.SetSelection(wordDocument, afield1.Start - 1, afield1.Length);
                                            wordDocument.Selection.FontName = "Wingdings 2";
                                            WordOperate.SetInputPosition(wordDocument, wordDocument.Selection.Start + wordDocument.Selection.Length);
                                            wordDocument.Selection.FontName = "黑体";
                                            wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                        }
                                    }

                                    if (i1++ < checklist.Length)
                                    {
                                        var afield = new ApplicationField(ApplicationFieldFormat.HighEdit, "WORDVIEW", Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "特殊字符" });
                                        afield.Editable = false;
                                        afield.DoubledInputPosition = true;
                                        wordDocument.ApplicationFields.Add(afield);
                                        WordOperate.SetSelection(wordDocument, afield.Start - 1, afield.Length);
                                        wordDocument.Selection.FontName = "Wingdings 2";
                                        WordOperate.SetInputPosition(wordDocument, wordDocument.Selection.Start + wordDocument.Selection.Length);
                                        wordDocument.Selection.FontName = "黑体";
                                        wordDocument.Selection.Underline = TXTextControl.FontUnderlineStyle.Single;
                                    }
                                }
                            }
                            #endregion
                        }

                        // A final pass sets the background of all text to transparent after all
                        // field edits.
                        wordDocument.SelectAll();
                        //只支持两位的透明度
                        wordDocument.Selection.TextBackColor = System.Drawing.Color.Transparent;
                    }
                    else
                    {
                        // Style-keeping branch: an attachment field that is not a Word file is
                        // skipped; a Word attachment replaces its page and then goes on to the
                        // field-code checks below.
                        foreach (var field in wordDocument.ApplicationFields.OfType<ApplicationField>().
                            Where(x => x.Length > 0 && x.Parameters != null && x.Parameters.Length > 1).ToList())
                        {
                            if (field.Parameters[0] == Constants.AttachmentFileType)
                            {
                                var filePath = prjFile.BaseDir + field.Parameters[1] + @"\" + field.Parameters[2];
                                if (!FileHelper.IsWordFile(filePath))
                                {
                                    continue;
                                }

                                wordDocument.InputPosition = new InputPosition(field.Start);
                                var items = wordDocument.GetPages();
                                var pageNumber = wordDocument.InputPosition.Page;
                                var pItem = items[pageNumber];

                                WordOperate.SetSelection(wordDocument, pItem.Start - 1, pItem.Length - 1);
                                WordOperate.RemoveSpecialObjectInSelection(wordDocument);
                                wordDocument.Selection.Text = "";
                                wordDocument.Selection.Length = 0;

                                using (var ms = new MemoryStream())
                                {
                                    new Aspose.Words.Document(filePath).Save(ms, Aspose.Words.SaveFormat.Doc);
                                    byte[] bs = ms.ToArray();
                                    wordDocument.Selection.Load(bs, BinaryStreamType.MSWord, WordOperate.LoadSetting);
                                }
                            }

                            var fieldCode = FormatHelper.GetSourceFieldCode(field.Parameters[1]);
                            if (string.IsNullOrEmpty(fieldCode))
                            {
                                continue;
                            }

                            ProjectNumberInfo projectNumberInfo = prjFile.ProjectInfoList.Where(t => t.WordFieldName == fieldCode).FirstOrDefault();
                            if (projectNumberInfo == null)
                            {
                                continue;
                            }

                            if (projectNumberInfo.IsDeletedField || projectNumberInfo.Type == Constants.UPLOAD)
                            {
                                var start = field.Start;
                                wordDocument.InputPosition = new InputPosition(field.Start);
                                var items = wordDocument.GetPages();
                                var pageNumber = wordDocument.InputPosition.Page;
                                var pItem = items[pageNumber];
                                wordDocument.ApplicationFields.Remove(field);
                                wordDocument.Select(pItem.Start - 1, pItem.Length);

                                if (items.Count > 1 && string.IsNullOrWhiteSpace(wordDocument.Selection.Text))//最后一篇复合文档不处理（当作内容页附件对待）
                                {
                                    WordOperate.RemoveSpecialObjectInSelection(wordDocument);
                                    wordDocument.Selection.Text = "";
                                }

                                continue;
                            }
                        }
                    }

                    SaveSettings saveSettings = new SaveSettings();
                    saveSettings.ImageExportFilterIndex = 4;
                    saveSettings.ImageMaxResolution = 300;
                    saveSettings.ImageCompressionQuality = 60;

                    //把主表里边的文档链接批量转为普通字符串
                    foreach (DocumentLink ss in wordDocument.DocumentLinks.Cast<DocumentLink>().ToArray())
                    {
                        int start = ss.Start;
                        string text = ss.Text;

                        // store the font states
                        wordDocument.Select(ss.Start, 1);
                        string fontname = wordDocument.Selection.FontName;
                        int fontsize = wordDocument.Selection.FontSize;
                        bool bold = wordDocument.Selection.Bold;

                        wordDocument.DocumentLinks.Remove(ss);
                        wordDocument.InputPosition = new InputPosition(start - 1);
                        wordDocument.Selection.Text = text;

                        // assign the font states
                        wordDocument.Selection.FontName = fontname;
                        wordDocument.Selection.FontSize = fontsize;
                        wordDocument.Selection.Bold = bold;
                        wordDocument.Selection.Length = 0;
                    }

                    //把主表里边的超链接内容批量转为普通字符串
                    foreach (HypertextLink ss in wordDocument.HypertextLinks.Cast<HypertextLink>().ToArray())
                    {
                        // Each hypertext link is removed with true passed, which keeps its visible
                        // text in the document.
                        wordDocument.HypertextLinks.Remove(ss, true);
                    }

                    // Every image is set to flow as a character in the text line before saving.
                    foreach (TXTextControl.Image img in wordDocument.Images.Cast<TXTextControl.Image>().ToArray())
                    {
                        img.InsertionMode = ImageInsertionMode.AsCharacter;
                    }

                    // Runs from the last tracked change down to the first, so removing a change
                    // never shifts the index of a change not yet visited.
                    for (var index = wordDocument.TrackedChanges.Count; index >= 1; index--)
                    {
                        var change = wordDocument.TrackedChanges[index];
                        var text = change.Text;
                        var start = change.Start;
                        if (change.ChangeKind == ChangeKind.DeletedText && !string.IsNullOrEmpty(text))
                        {
                            // Each tracked deletion with text is accepted, which removes its text.
                            // A deletion made only of line breaks and whitespace is typed back at
                            // its old place, so those breaks stay in the exported layout.
                            wordDocument.TrackedChanges.Remove(change, true);

                            if (text.Contains(System.Environment.NewLine) && string.IsNullOrEmpty(Helper.TrimAll(text.Replace(System.Environment.NewLine, ""))))
                            {
                                wordDocument.InputPosition = new InputPosition(start - 1);
                                wordDocument.Selection.Length = 0;
                                wordDocument.Selection.Text = text;
                            }
                        }
                    }

                    var extension = Path.GetExtension(targetPath).ToLower();
                    wordDocument.Save(targetPath, extension == ".pdf" ? StreamType.AdobePDF : StreamType.MSWord);
                    // The saved file is processed once more by WordHelper to drop any tracked
                    // changes still left in it.
                    WordHelper.RemoveTrackedChanges(targetPath, true);
                    FileHelper.DeleteFileByDirectory(new DirectoryInfo(tempFolder));

                    #endregion 提取内容

                    if (isShowMsg)
                    {
                        // Asks whether to open the folder; Yes starts Explorer on the target's
                        // directory.
                        if (StaticService.MessageBoxService.YesNo("文档已导出，是否打开文件位置"))
                        {
                            System.Diagnostics.Process.Start(Path.GetDirectoryName(targetPath));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (isShowMsg)
                {
                    StaticService.MessageBoxService.Error("导出失败：" + ex.Message);
                }
            }
        }
        #endregion 导出文档


        /// <summary>
        /// 文档是否已修改
        /// </summary>
        /// <returns></returns>
        public bool IsContentChanged()
        {
            // Reports the editor's changed flag; DoSaveCurrentWord clears it after a successful
            // save.
            return textControl1.IsContentChanged;
        }

        /// <summary>
        /// 文档是否已加载
        /// </summary>
        /// <returns></returns>
        public bool IsDocumentLoaded()
        {
            return textControl1.IsDocumentLoaded;
        }

        /// <summary>
        /// 更新编辑窗口
        /// </summary>
        /// <param name="isResetSelectedIdx">是否重置选中页签</param>
        public void ReloadEditInfo(bool isResetSelectedIdx = false)
        {
            // Acts only when the quick-edit panel is docked in the page; in popup mode nothing is
            // rebuilt.
            if (projectFixedViewModel != null && projectFixedViewModel.IsInWordPage)
            {
                // The selected tab's index is taken before Init rebuilds the tabs, then reapplied
                // by index if the new list is long enough. Example: tab 3 selected, the new list
                // has 5 tabs, so tab 3 is selected again; with only 2 tabs the selection is left
                // to Init.
                int selectedIndex = projectFixedViewModel.TabItems.IndexOf(projectFixedViewModel.SelectedTab as ITabItem);
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (FileVerification.EnvironmentUtil.BaseEnv.BaseEnv.IsQuickEditFormPopup)
                    {
                        // The second argument is the opposite of isResetSelectedIdx, so a reset
                        // request makes Init start without the previous selection.
                        projectFixedViewModel.Init(false, !isResetSelectedIdx);
                    }
                    else
                    {
                        projectFixedViewModel.Init(true, !isResetSelectedIdx);
                    }
                }));

                if (selectedIndex > -1 && projectFixedViewModel.TabItems.Count > selectedIndex)
                {
                    projectFixedViewModel.SelectedTab = (IScreen)projectFixedViewModel.TabItems[selectedIndex];
                }
            }
        }

        /// <summary>
        /// 显示快速编辑区域
        /// </summary>
        public void ShowEditInfo()
        {
            // Chooses the popup window or the docked panel from the same setting used when the
            // view loaded.
            if (FileVerification.EnvironmentUtil.BaseEnv.BaseEnv.IsQuickEditFormPopup)
            {
                EditViewMax();
            }
            else
            {
                ShowEditInfoUnderFixed();
            }
        }

        /// <summary>
        /// 以弹出窗口显示快速编辑界面
        /// </summary>
        public void EditViewMax(bool isInit = true)
        {
            // With isInit false the current tabs are kept and only the in-page flag is cleared
            // before the tabs are created for the window.
            if (isInit)
            {
                projectFixedViewModel.Init(false, false);
            }
            else
            {
                projectFixedViewModel.IsInWordPage = false;
            }

            // A docked quick-edit panel is collapsed first, so the same view model is not shown
            // both docked and in the window.
            if (gsSplitterr2.IsExpanded && fmEdit.DataContext is ProjectInfoViewModel)
            {
                gsSplitterr2.RaiseSplit();
            }

            projectFixedViewModel.CreateTabItem(true);
            // A new window is built each time, with tabs on the left, owned by the main window,
            // and shown modally, so this call returns only when the window closes.
            projectFixedView = new ProjectInfoView();
            projectFixedView.TabInfoEdit.TabStripPlacement = Dock.Left;
            projectFixedView.WordEditView = this;
            projectFixedView.DataContext = projectFixedViewModel;
            ViewModelBinder.Bind(projectFixedViewModel, projectFixedView, null);
            projectFixedView.Owner = System.Windows.Application.Current.MainWindow;
            projectFixedView.ShowDialog();
        }

        /// <summary>
        /// 在文档下方停驻显示快速编辑界面
        /// </summary>
        public void ShowEditInfoUnderFixed(bool isInit = true)
        {
            // A quick-edit window still open is closed by setting its DialogResult before the
            // panel is docked again.
            if (!projectFixedViewModel.IsInWordPage && projectFixedView != null && projectFixedView.IsVisible)
            {
                projectFixedView.DialogResult = false;
            }

            if (isInit)
            {
                projectFixedViewModel.Init(true, false);
            }
            else
            {
                projectFixedViewModel.IsInWordPage = true;
                projectFixedViewModel.CreateTabItem(true);
            }

            // A new view is built each time and only its Content goes into fmEdit, as in
            // LoadFormContentAsync.
            projectFixedView = new ProjectInfoView();
            projectFixedView.TabInfoEdit.TabStripPlacement = Dock.Top;
            projectFixedView.WordEditView = this;
            projectFixedView.DataContext = projectFixedViewModel;
            ViewModelBinder.Bind(projectFixedViewModel, projectFixedView, null);
            fmEdit.DataContext = projectFixedViewModel;
            fmEdit.Content = projectFixedView.Content;

            // A collapsed lower panel is opened through the splitter; an open one is resized to a
            // 5:4 split. Example: ActualHeight 910 gives gridContent (910 - 10) * 5 / 9 = 500.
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
        }

        /// <summary>
        /// 显示标书检查区域
        /// </summary>
        public void ShowCheckInfo()
        {
            // Runs under the loading form: pending quick edits are saved and a full check is run;
            // only the panel swap and layout changes are queued back to the UI thread.
            StaticService.MessageBoxService.ShowLoadingForm(() =>
            {
                SaveEditInfo();
                checkAndVerifyFileViewModel.Init();
                checkAndVerifyFileViewModel.CheckAndVerifyFileData(true);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The check view's content is swapped in only when the frame does not already
                    // show it, so repeat checks reuse the panel as it is.
                    if (!(fmEdit.DataContext is CheckAndVerifyFileViewModel))
                    {
                        fmEdit.DataContext = checkAndVerifyFileViewModel;
                        fmEdit.Content = checkAndVerifyFileView.Content;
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

                    // Each check shows its result list from the top.
                    checkAndVerifyFileView.ScrollToTop();
                }));
            });
        }

        /// <summary>
        /// 隐藏快速编辑区域或标书检查区域
        /// </summary>
        public void HideEditOrCheckInfo(bool isResetSelectedIdx = false)
        {
            // Queued on the UI thread: the quick-edit panel is rebuilt first, optionally set back
            // to its first tab, and then the lower panel is collapsed if it is open.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ReloadEditInfo(isResetSelectedIdx);

                if (isResetSelectedIdx && projectFixedViewModel.TabItems.Count > 0)
                {
                    projectFixedViewModel.SelectedTab = (IScreen)projectFixedViewModel.TabItems[0];
                }

                if (gsSplitterr2.IsExpanded)
                {
                    gsSplitterr2.RaiseSplit();
                }
            }));
        }
        #region 隐藏比较界面
        /// <summary>
        /// 隐藏比较界面
        /// </summary>
        /// <summary>Redraws the document now shown, so its drop-down content controls show their new values.</summary>
        public void RefreshCurrentFileComboxContentControl()
        {
            textControl1.TextControl.Refresh();
        }

        public void HideComparePanel()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only acts while the main column has width; it then gives the whole width back to
                // the main document and sets the compare column to 0 pixels.
                if (colMainDoc.ActualWidth > 0)
                {
                    colMainDoc.Width = new GridLength(1, GridUnitType.Star);
                    colCompare.Width = new GridLength(0, GridUnitType.Pixel);
                }
            }));
        }

        #endregion 隐藏比较界面

        #region 导航节点菜单

        /// <summary>
        /// 文档节点右键菜单
        /// </summary>
        private void tvNav_PreviewMouseRightButtonDown(object a, System.Windows.Input.MouseButtonEventArgs b)
        {
            // Walks up the visual tree from the clicked element to the nearest TreeViewItem.
            DependencyObject s = b.OriginalSource as DependencyObject;
            while (s != null && !(s.GetType() == typeof(TreeViewItem)))
            {
                s = VisualTreeHelper.GetParent(s);
            }

            if (s != null)
            {
                var config = (s as TreeViewItem).DataContext as WordTemplateConfigInfo;
                // The replace menu is offered only for attachment nodes the user added, and only
                // while the tree has more than one top-level item; for every other node the menu
                // is cleared, so no menu opens.
                if (config != null && config.IsCusAddFile == true && config.IsAttachment == true && tvNav.Items.Count > 1)
                {
                    ShowNodeDeleteButton(config);
                    return;
                }
                tvNav.ContextMenu = null;
            }
        }

        private void ShowNodeDeleteButton(WordTemplateConfigInfo nodeInfo)
        {
            // A new one-item menu is built on each right-click; the node travels in the item's Tag
            // to the click handler.
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();
            System.Windows.Controls.MenuItem m1 = new System.Windows.Controls.MenuItem();
            m1.Header = "执行文件替换";
            m1.Tag = nodeInfo;
            m1.Click += M1_Click;
            cm.Items.Add(m1);
            tvNav.ContextMenu = cm;
        }

        private void M1_Click(object sender, RoutedEventArgs e)
        {
            var mi = sender as System.Windows.Controls.MenuItem;
            var config = mi.Tag as WordTemplateConfigInfo;
            if (config == null)
            {
                return;
            }
            // Looks for an attachment field whose bookmark is the node's bookmark. With none, the
            // view model is asked to add the file for that bookmark; with one, the field is
            // deleted from the document.
            var textField = textControl1.AllFieldList.FirstOrDefault(x => x.Length > 0 && x.Parameters.Length > 2 && x.Parameters[0] == Constants.AttachmentFileType
             && x.Parameters[1] == config.BookMark);
            if (textField == null)
            {
                SetWordFileTemplateNode(new WordFilePara() { Operate = WordFileOperate.Add, BookmarkName = config.BookMark, OldBookmarkName = config.BookMark, FileName = config.Name });
            }
            else
            {
                this.textControl1.DeleteField(textField);
            }
        }

        #endregion 导航节点菜单

        private void GsSplitterr2_OnSplit(object sender, RoutedEventArgs e)
        {
            // IsExpanded true means the lower panel is being collapsed. For a docked quick-edit
            // panel with unsaved changes the user is asked first: Cancel stops the collapse, Yes
            // collapses and then saves, and No collapses without saving.
            if (gsSplitterr2.IsExpanded)
            {
                if (this.projectFixedViewModel.IsInWordPage && fmEdit.DataContext is ProjectInfoViewModel && this.IsEditInfoNeedSave())
                {
                    var result = StaticService.MessageBoxService.YesNoCancel("是否保存页面修改");
                    if (result == MsgBoxResult.Cancel)
                    {
                        return;
                    }
                    else if (MsgBoxResult.Yes == result)
                    {
                        rdQuickEdit.Height = new GridLength(0);
                        rdWord.Height = new GridLength(this.ActualHeight, GridUnitType.Pixel);
                        gridContent.Height = this.ActualHeight;

                        this.projectFixedViewModel.SaveProjectInfo(true);
                        return;
                    }
                }

                rdQuickEdit.Height = new GridLength(0);
                rdWord.Height = new GridLength(this.ActualHeight, GridUnitType.Pixel);
                gridContent.Height = this.ActualHeight;
            }
            else
            {
                // Opening gives the document and the lower panel a 5:4 star split; gridContent
                // gets five ninths of the height left after 10 is taken off.
                rdWord.Height = new GridLength(5, GridUnitType.Star);
                gridContent.Height = (this.ActualHeight - 10) * 5 / 9;
                rdQuickEdit.Height = new GridLength(4, GridUnitType.Star);
            }
        }

        private void gridContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resize events are passed through delayTask, and the text control's height is set to
            // gridContent's size on the UI thread.
            delayTask.RunDelay(() => { this.Dispatcher.Invoke(new Action(() => { this.textControl1.Height = this.gridContent.ActualHeight; })); });
        }

        private void GsSplitterr2_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // After a splitter drag the document area is sized to the word row's new height.
            gridContent.Height = rdWord.ActualHeight;
        }

        /// <summary>
        /// 判断快速编辑区域是否有需要保存的数据
        /// </summary>
        /// <returns></returns>
        public bool IsEditInfoNeedSave()
        {
            // Returns false until the quick-edit view exists, so a call during startup does not
            // touch a panel that was never built.
            if (projectFixedView != null)//防止界面启动时加载快速编辑窗口异常
            {
                // Moves keyboard focus away from the quick-edit controls at Send priority and
                // waits for it, so controls whose bindings update on lost focus write their values
                // before the save flags are read.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (fmEdit.DataContext is ProjectInfoViewModel && gsSplitterr2.IsExpanded)
                    {
                        FocusManager.SetFocusedElement(FocusManager.GetFocusScope(projectFixedView.lblFocus), this);
                    }
                }), System.Windows.Threading.DispatcherPriority.Send).Wait();
                // Changes count as unsaved when either the project edit data or the evaluation
                // data asks to be saved.
                return projectFixedViewModel != null && (projectFixedViewModel.ProjectEditInfo.IsNeedSave || projectFixedViewModel.IsEvaluateNeedSave);
            }
            return false;
        }

        public void SaveEditInfo()
        {
            if (IsEditInfoNeedSave())
            {
                if (projectFixedViewModel.IsInWordPage)
                {
                    projectFixedViewModel.SaveProjectInfo(false);
                }
                else
                {
                    projectFixedViewModel.SaveProjectInfo(false);
                }
            }
        }

        #region 比较文档
        /// <summary>
        /// 文档比较
        /// </summary>
        /// <param name="fileName">比较文档</param>
        /// <param name="bookmark">定位书签</param>
        public void ShowWordCompare(string fileName, string bookmark, bool isCompareNewDoc, bool isStartWithNextPage = false)
        {
            // Loads the file into the compare control; its callback gets a start offset, a scroll
            // offset and a text, and moves the main document to the matching place.
            this.txCompare.LoadFile(fileName, isCompareNewDoc, (beginStart, scrollY, text) =>
            {
                if (!string.IsNullOrEmpty(bookmark))
                {
                    // The bookmark is tried as given, then with the table-bookmark suffix.
                    var documentTarget = textControl1.AllBookmarkList.FirstOrDefault(x => x.TargetName == bookmark) ?? textControl1.AllBookmarkList.FirstOrDefault(x => x.TargetName == bookmark + Constants.DICT_TABLE_BOOKMARK_SUFFIX);

                    if (documentTarget != null)
                    {
                        textControl1.LogCurrentPosition(false);
                        this.textControl1.TextControl.InputPosition = new InputPosition(documentTarget.Start);
                        // The compare offset is counted from the start of the bookmark's page, or
                        // of the next page when isStartWithNextPage is set. Example: bookmark on
                        // page 4, next-page flag set, beginStart 30, so the caret goes to page 5's
                        // start plus 30.
                        int page = isStartWithNextPage ? this.textControl1.TextControl.InputPosition.Page + 1 : this.textControl1.TextControl.InputPosition.Page;
                        int line = this.textControl1.TextControl.InputPosition.Location.Y;
                        var pages = this.textControl1.TextControl.GetPages();
                        var currentPage = pages[page];
                        int currentLineEndPosition = currentPage.Start;

                        this.textControl1.TextControl.InputPosition = new InputPosition(currentLineEndPosition + beginStart);
                        int newLine = this.textControl1.TextControl.InputPosition.Location.Y;
                        // Scrolls to the new caret line plus the compare side's scroll offset plus
                        // 600.
                        this.textControl1.TextControl.ScrollLocation = new System.Drawing.Point(0, newLine + scrollY + 600);
                        this.textControl1.TextControl.InputPosition.ScrollTo();
                    }
                }
                else
                {
                    // Without a bookmark the start offset is used as an absolute document
                    // position.
                    this.textControl1.TextControl.InputPosition = new InputPosition(beginStart);
                    int newY = this.textControl1.TextControl.InputPosition.Location.Y;
                    this.textControl1.TextControl.ScrollLocation = new System.Drawing.Point(0, newY + scrollY + 600);
                    this.textControl1.TextControl.InputPosition.ScrollTo();
                }
            }, () =>
            {
                this.HideComparePanel();
            });

            // Both columns get equal star width, so the compare panel takes half of the view.
            colMainDoc.Width = new GridLength(1, GridUnitType.Star);
            colCompare.Width = new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// 查看历史记录
        /// </summary>
        /// <param name="isFirstInit">是否首次打开</param>
        public void ShowWordFinal(bool isFirstInit = true)
        {
            try
            {
                // Saves the open document first, so the copy made below includes the latest edits.
                this.SaveCurrentWord();
                var vm = this.DataContext as WordEditViewModel;

                // Uses the first template entry whose DocumentUrl ends with
                // Constants.DocumentExtension02; the copy without tracked changes goes to a
                // GUID-named file in the system temp folder.
                var docNode = vm.CurrentProjectInfo.WordTemplateConfigList.Where(x => x.DocumentUrl.EndsWith(Constants.DocumentExtension02)).Select(x => x.DocumentUrl).FirstOrDefault();
                var tempFormalFile = System.IO.Path.GetTempPath() + Guid.NewGuid().ToString() + Constants.DocumentExtension02;

                WordOperate.SaveCurrentDocWithoutTrackChange(vm.CurrentProjectInfo.BaseDir + docNode, tempFormalFile);//解决对比文档会自动编号问题

                // The compare view opens at the main editor's vertical scroll, moved by -770 when
                // the toolbar is expanded and by 400 otherwise. Its refresh callback calls this
                // method again with isFirstInit false.
                this.txCompare.LoadFile(tempFormalFile, this.textControl1.TextControl.ScrollLocation.Y + (this.textControl1.IsToolExpand ? -770 : 400), () =>
                {
                    this.HideComparePanel();
                }, () => { this.ShowWordFinal(false); });

                // Columns are split only on the first opening; a refresh keeps whatever widths the
                // user has.
                if (isFirstInit)
                {
                    colMainDoc.Width = new GridLength(1, GridUnitType.Star);
                    colCompare.Width = new GridLength(1, GridUnitType.Star);
                }
            }
            catch (Exception ex)
            {
                StaticService.MessageBoxService.Error("显示修订环境异常，请联系管理员 " + ex.Message);
            }
        }

        /// <summary>
        /// 获取文档中存在的字段代码（含表格书签）
        /// </summary>
        public List<string> GetExistFieldCodes()
        {
            // Distinct source codes of all fields with at least two parameters, then the name of
            // every bookmark that marks a table. Bookmark names are added without a second
            // duplicate check.
            var tmpFieldCodes = textControl1.AllFieldList.Where(x => x.Parameters.Length > 1).Select(x => FormatHelper.GetSourceFieldCode(x.Parameters[1])).Distinct().ToList();
            var bookmarks = textControl1.AllBookmarkList.ToList();
            foreach (var item in bookmarks)
            {
                if (WordOperate.GetTableByBookmark(textControl1.TextControl, item) != null)
                {
                    tmpFieldCodes.Add(item.TargetName);
                }
            }
            return tmpFieldCodes;
        }

        /// <summary>
        /// 文档中文字体检查
        /// </summary>
        public bool CheckChinessGarbled(out string errorMsg)
        {
            // Returns false with one "page, line" entry per paragraph whose leading text is
            // Chinese but set in a font outside WordOperate.ChinessFonts; entries are joined with
            // "&&".
            errorMsg = "";
            List<string> errorMsgs = new List<string>();
            this.textControl1.LogCurrentPosition(false);
            this.textControl1.IsUpdateBehind = true;

            // Tracked changes are read once before scanning, so the selections made below do not
            // alter the list being checked.
            var changes = this.textControl1.TextControl.TrackedChanges.Cast<TrackedChange>().ToList();

            List<string> chineseStrs = new List<string>();
            // Sections start at 1, and the loop runs up to Count, so every section is checked.
            for (int sectionIndex = 1; sectionIndex <= this.textControl1.TextControl.Sections.Count; sectionIndex++)
            {
                var section = this.textControl1.TextControl.Sections[sectionIndex];
                int sectionStart = section.Start;
                int sectionEnd = sectionStart + section.Length;
                #region 无中文字体检查
                // A section whose whole selection reports a Chinese font is skipped. An empty font
                // name, which a selection can report when fonts are mixed, sends the section on to
                // the paragraph scan.
                section.Select();
                var selectionFont = this.textControl1.TextControl.Selection.FontName;
                if (string.IsNullOrEmpty(selectionFont) || !WordOperate.ChinessFonts.Contains(selectionFont))
                {
                    var paragraph = this.textControl1.TextControl.Paragraphs.GetItem(section.Start);
                    // Walks paragraphs by number while each lies wholly inside the section; the
                    // paragraph that reaches the section end is not checked.
                    while (paragraph.Start >= sectionStart && paragraph.Start + paragraph.Length < sectionEnd)
                    {
                        if (!string.IsNullOrWhiteSpace(paragraph.Text))
                        {
                            // Deleted tracked changes that cover the paragraph's start; a
                            // paragraph beginning inside deleted text is not reported.
                            var changesInParagraph = changes.Where(x => x.Start <= paragraph.Start && x.Start + x.Length >= paragraph.Start && x.Length >= 1 && x.ChangeKind == ChangeKind.DeletedText);
                            int paragraphStart = paragraph.Start, paragraphLength = paragraph.Length;
                            paragraph.Select();
                            var paragraphTextControl = this.textControl1.TextControl;
                            paragraphTextControl.Selection.Start = paragraphStart;
                            // Only the first half of the paragraph's first line is tested.
                            // Example: a first line of 40 characters selects 20 characters from
                            // the paragraph start, and that text's font decides the result.
                            paragraphTextControl.Selection.Length = paragraphTextControl.Lines[paragraph.StartLine].Length / 2;

                            selectionFont = paragraphTextControl.Selection.FontName;
                            var selectionText = paragraphTextControl.Selection.Text;
                            if (!string.IsNullOrEmpty(selectionFont) && WordOperate.IsChinessText(selectionText) && !WordOperate.ChinessFonts.Contains(selectionFont)
                                && !changesInParagraph.Any(x => x.Start <= paragraphStart && x.Length >= 1 && x.ChangeKind == ChangeKind.DeletedText))
                            {
                                errorMsgs.Add($"第{this.textControl1.TextControl.InputPosition.Page}页，{this.textControl1.TextControl.InputPosition.Line}行");
                            }
                        }

                        // Stops at the document's last paragraph, since there is no next paragraph
                        // to move to.
                        if (paragraph.Number == this.textControl1.TextControl.Paragraphs.Count)
                        {
                            break;
                        }
                        else
                        {
                            paragraph = this.textControl1.TextControl.Paragraphs[paragraph.Number + 1];
                        }
                    }
                }
                #endregion 无中文字体检查
            }
            // The caret logged before scanning is restored, since every check moved the selection.
            this.textControl1.RestorePosition();
            this.textControl1.IsUpdateBehind = false;
            this.isUpdateBookmark = false;

            if (errorMsgs.Count > 0)
            {
                errorMsg = string.Join("&&", errorMsgs.ToArray()) + "的文本字段字体格式异常！<br/>";
                return false;
            }
            return true;
        }

        #endregion 文档比较
    }
}
