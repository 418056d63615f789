/*
 * Hosts a TX Text Control editor for template documents and adds template rules on top of it. It
 * loads a file named by the FileName dependency property, saves it back, and tracks whether the
 * content changed. On every caret move, TextControl_InputPositionChanged pushes the caret out of
 * the small gaps around paired table bookmarks, blocks editing inside application fields, and
 * switches the ribbon's formatting groups on or off; the key handlers then suppress input while
 * _canAppedEdit is false. The context-menu handler adds field, table-bookmark and attachment
 * entries. The attachment handlers copy a chosen file into a GUID-named folder beside the open
 * document, mark it with a read-only field and a bookmark, and report the change through
 * AfterAddFileEvent. The caret, key and table handlers are attached only inside LoadFile, so they
 * do nothing until a file has been loaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPFBase;
using FileVerification.WPFBase.UserControls;
using FileVerification.WPFBase.Word;
using TXTextControl;
using DataFormats = System.Windows.DataFormats;
using DragEventArgs = System.Windows.DragEventArgs;
using Keys = System.Windows.Forms.Keys;
using MessageBox = System.Windows.MessageBox;
using Point = System.Drawing.Point;
using TextControl = TXTextControl.TextControl;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// TemplateTextControl.xaml 的交互逻辑
    /// </summary>
    public partial class TemplateTextControl
    {
        #region Private Fields

        // 文件地址
        private string _OpenFileName;

        // 内容是否改变
        private bool _IsContentChanged;

        // 当前可以编辑的光标范围
        private bool _canAppedEdit = true;

        private bool _findTablerow;

        /// <summary>
        /// Set by the caret handler whenever the last caret change left a non-empty selection; the
        /// context menu then inserts the 删除文本内容 entry right after 剪切.
        /// </summary>
        private bool _findTableCell;

        private bool _selectionCanEdit;

        /// <summary>
        /// IME mode the editor had before the caret entered an application field, so it can be put
        /// back when the caret leaves; the only assignment skips ImeMode.Disable.
        /// </summary>
        private ImeMode ImeModebeforeChange;

        #endregion




        #region Public Fields

        // Control是否加载完了
        private bool _IsLoaded;

        /// <summary>
        /// Invoked at the end of LoadFile, after the editor handlers are reattached and formatting
        /// is re-enabled.
        /// </summary>
        public Action AfterLoadDocument { get; set; }
        /// <summary>
        /// Receives Add, Delete or Change, with the GUID bookmark name and file name, each time an
        /// attachment file is inserted, removed or replaced.
        /// </summary>
        public AfterFileOperate AfterAddFileEvent { get; set; }
        /// <summary>
        /// Receives the second parameter of a deleted field that has more than one parameter; for
        /// attachment fields that parameter is the GUID of the file folder.
        /// </summary>
        public AfterDeleteField AfterDeleteFieldEvent { get; set; }
        /// <summary>
        /// Called by the caret handler with the bookmark that starts at or before the caret, but
        /// only when its name differs from the last one reported.
        /// </summary>
        public LocationBookmark LocationBookmark { get; set; }
        /// <summary>
        /// Raised by the 插入自定义样式 context entry; the control itself inserts nothing for it.
        /// </summary>
        public Action AddNewFieldInfoEvent { get; set; }

        /// <summary>
        /// Set by the FileName property callback and by LoadFile; SaveFile writes back to it, and
        /// the attachment handlers build their GUID folders in its directory.
        /// </summary>
        public string OpenFileName
        {
            get { return _OpenFileName; }
        }

        /// <summary>
        /// Set to true by the Changed handler and by the field, bookmark and attachment operations;
        /// cleared by LoadFile and SaveFile.
        /// </summary>
        public bool IsContentChanged
        {
            get { return _IsContentChanged; }
            set { _IsContentChanged = value; }
        }

        /// <summary>
        /// Becomes true on the first layout pass in which the control has a nonzero size. Until
        /// then, a FileName change defers loading to the Loaded event.
        /// </summary>
        public bool IsControlLoaded
        {
            get { return _IsLoaded; }
            set { _IsLoaded = value; }
        }

        #endregion

        #region Const Fields

        // 设定Dependency属性

        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.Register(nameof(FileName), typeof(string), typeof(TemplateTextControl),
                         new FrameworkPropertyMetadata(OnFileNameChanged));

        /// <summary>
        /// Registered with a null default and no change callback, so setting it has no effect
        /// inside this control.
        /// </summary>
        public static readonly DependencyProperty WordTemplateInfoProperty =
            DependencyProperty.Register("WordTemplateInfo", typeof(WordTemplateConfigInfo), typeof(TemplateTextControl),
                new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty CanEditBookmarksProperty =
              DependencyProperty.Register(nameof(CanEditBookmarksProperty), typeof(List<string>), typeof(TemplateTextControl),
                  new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ConfigBookmarksProperty =
            DependencyProperty.Register(nameof(ConfigBookmarksProperty), typeof(List<string>), typeof(TemplateTextControl),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Backing store read and written by the TableBookmarkList wrapper below; it has a null
        /// default and no change callback.
        /// </summary>
        public static readonly DependencyProperty TableBookmarkListProperty =
                DependencyProperty.Register(nameof(TableBookmarkListProperty), typeof(List<string>), typeof(TemplateTextControl),
                new FrameworkPropertyMetadata(null));

        #endregion

        #region Methods

        /// <summary>
        /// Only the document-loaded, context-menu, file-import and Changed handlers are attached
        /// here. The caret, key and table handlers are added by LoadFile, which also removes
        /// Changed before re-adding it, so Changed stays subscribed only once.
        /// </summary>
        public TemplateTextControl()
        {
            InitializeComponent();
            jhTextControl.TextControl.DocumentLoaded += TextControl_DocumentLoaded;
            jhTextControl.TextControl.TextContextMenuOpening += TextControl_TextContextMenuOpening;
            jhTextControl.FileImportEvent = OnFileInsertClick;
            jhTextControl.TextControl.Changed += TextControl_Changed;
            LayoutUpdated += TemplateTextControl_LayoutUpdated;
        }

        /// <summary>
        /// Runs on every layout pass until the control has a nonzero width or height. It then marks
        /// the control as loaded and unsubscribes itself, so later layout passes skip this check.
        /// </summary>
        private void TemplateTextControl_LayoutUpdated(object sender, EventArgs e)
        {
            if (!IsControlLoaded)
            {
                if (ActualHeight > 0 || ActualWidth > 0)
                {
                    IsControlLoaded = true;
                    LayoutUpdated -= TemplateTextControl_LayoutUpdated;
                }
            }
        }



        /// <summary>
        /// Any document change marks the content dirty and calls SetFontSizeCmoboxValue on the host
        /// control.
        /// </summary>
        private void TextControl_Changed(object sender, EventArgs e)
        {
            IsContentChanged = true;
            jhTextControl.SetFontSizeCmoboxValue();

        }

        /// <summary>
        /// Builds the right-click menu. When the caret is on an application field, the built-in
        /// menu is cancelled and FieldMenu is shown instead. Fields with more than one parameter
        /// get a delete entry, plus a modify-file entry when the first parameter is the attachment
        /// type. Single-parameter fields get a modify entry and a delete entry. Fields with zero
        /// parameters get no menu at all. Away from a field, an editable position gets table and
        /// insert entries, and a blocked position has insert, cut and split entries disabled.
        /// </summary>
        private void TextControl_TextContextMenuOpening(object sender, TextContextMenuEventArgs e)
        {
            var selectField = jhTextControl.TextControl.ApplicationFields.GetItem();
            if (selectField != null)
            {
                // Cancelling before the parameter checks means that even a field with no
                // parameters suppresses the built-in text menu.
                e.Cancel = true;
                if (selectField.Parameters.Length > 1)
                {
                    // FieldMenu is cleared before it is filled, so items from an earlier opening
                    // do not pile up.
                    jhTextControl.FieldMenu.Items.Clear();
                    if (selectField.Parameters[0] == Constants.AttachmentFileType)
                    {
                        {
                            var item = new ToolStripMenuItem();
                            item.Tag = selectField;
                            item.Text = "修改段落样式";
                            item.Click += OnModifyFileClick;
                            jhTextControl.FieldMenu.Items.Add(item);
                        }

                        {
                            var item = new ToolStripMenuItem();
                            item.Tag = selectField;
                            item.Text = "删除光标下段落样式";
                            item.Click += OnDeleteFieldAndFileClick;
                            jhTextControl.FieldMenu.Items.Add(item);
                        }

                    }
                    else
                    {
                        var item = new ToolStripMenuItem();
                        item.Tag = selectField;
                        item.Text = "删除光标下的段落样式";
                        item.Click += OnDeleteFieldAndFileClick;
                        jhTextControl.FieldMenu.Items.Add(item);
                    }
                    // Each item's Tag carries the field under the caret, and the click handlers
                    // read the field back from it.
                    jhTextControl.FieldMenu.Show(e.Location);
                }
                else if (selectField.Parameters.Length == 1)
                {
                    jhTextControl.FieldMenu.Items.Clear();
                    {
                        var item = new ToolStripMenuItem();
                        item.Tag = selectField;
                        item.Text = "修改段落";
                        item.Click += OnModifyFieldClick;
                        jhTextControl.FieldMenu.Items.Add(item);
                    }

                    {
                        var item = new ToolStripMenuItem();
                        item.Tag = selectField;
                        item.Text = "删除光标下的段落样式";
                        item.Click += OnDeleteFieldAndFileClick;
                        jhTextControl.FieldMenu.Items.Add(item);
                    }
                    jhTextControl.FieldMenu.Show(e.Location);
                }
            }
            else if (_canAppedEdit) // 可插入字段
            {
                // GetItem returns the table at the caret, or null when the caret is outside any
                // table.
                var table = jhTextControl.TextControl.Tables.GetItem();
                var IsSelectTableFirstRow = false;
                if (table != null && table.Rows.Count > 0)
                {
                    // GetTableBookmark receives the table and row index 1. If the bookmark found
                    // there ends with either table suffix, the table is already tagged, so the
                    // only entry offered is one that deletes that bookmark.
                    var docTarget = WordOperate.GetTableBookmark(jhTextControl.TextControl, table, 1);
                    if (docTarget != null)
                    {
                        if (docTarget.TargetName.EndsWith("表格标书签局部") || docTarget.TargetName.EndsWith("表格标书签整页"))
                        {
                            IsSelectTableFirstRow = true;
                        }
                    }

                    if (IsSelectTableFirstRow) // 选中lk那一行
                    {
                        var cellmenu = new ToolStripMenuItem();
                        cellmenu.Tag = docTarget;
                        cellmenu.Text = "删除表格标书签";
                        cellmenu.Click += OnTableFirstCellDelete;
                        e.TextContextMenu.Items.Add(cellmenu);
                    }
                    else  // 插入标书签带局部 
                    {

                        // For an untagged table, the 局部 variant is always offered. The 整页 variant
                        // is offered only when the table has at least two rows.
                        var cellmenu = new ToolStripMenuItem();
                        cellmenu.Tag = table;
                        cellmenu.Text = "插入表格标书签(包含局部)";
                        cellmenu.Click += OnTableTagDLClickInSelectFirstRow;
                        e.TextContextMenu.Items.Add(cellmenu);
                        if (table.Rows.Count > 1)
                        {
                            var _cellmenu = new ToolStripMenuItem();
                            _cellmenu.Tag = table;
                            _cellmenu.Text = "插入表格标书签(包含整页)";
                            _cellmenu.Click += OnTableTagClickInSelectFirstRow;
                            e.TextContextMenu.Items.Add(_cellmenu);
                        }
                    }

                    // The split entry is added only when the table reports that it can split cells
                    // but cannot merge them.
                    if (table.CanSplitCells && !table.CanMergeCells) // 这里说明可以拆分单元格
                    {
                        var cellmenu = new ToolStripMenuItem();

                        cellmenu.Text = "拆分单元格";
                        cellmenu.Click += delegate (object o, EventArgs ee)
                        {
                            table.SplitCells();
                        };

                        // When the menu already has ten or more items, the entry goes in at index
                        // 9 as the tenth item; a shorter menu gets it at the end. For example,
                        // with 12 items it becomes item 10 and the old tenth item moves to
                        // eleventh place.
                        if (e.TextContextMenu.Items.Count > 9)
                        {
                            e.TextContextMenu.Items.Insert(9, cellmenu);
                        }
                        else
                        {
                            e.TextContextMenu.Items.Add(cellmenu);
                        }
                    }

                    // Offered for every table the caret is in; the table goes through the Tag to
                    // HandleAutoFitTable.
                    var autoFitTable = new ToolStripMenuItem();
                    autoFitTable.Tag = table;
                    autoFitTable.Text = "将表格宽度调整至纸张宽度";
                    autoFitTable.Click += HandleAutoFitTable;
                    e.TextContextMenu.Items.Add(autoFitTable);

                }

                // The flags keep the two custom entries from being added a second time when the
                // menu already contains them.
                var hasInsertSelfDefinedPatternField = false;
                var hasInsertSectionPagenation = false;
                foreach (ToolStripItem item in e.TextContextMenu.Items)
                {
                    // The image entry is enabled, and a 新增文件 sub-item that runs OnFileInsertClick
                    // is added to its drop-down.
                    if (item.Text == "插入图像") // 插入文件
                    {
                        item.Enabled = true;
                        var menu = (ToolStripMenuItem)item;
                        ToolStripItem attachItem = new ToolStripMenuItem("新增文件");

                        // The icon is read from the first manifest resource whose name ends with
                        // FileFieldInsert.PNG.
                        var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                        var imageStream = assembly.GetManifestResourceStream(
                            assembly.GetManifestResourceNames().Where(x => x.EndsWith("FileFieldInsert.PNG")).FirstOrDefault());

                        attachItem.Image = System.Drawing.Image.FromStream(imageStream);
                        attachItem.Click += OnFileInsertClick;
                        menu.DropDownItems.Add(attachItem);
                        imageStream.Close();

                        // The image manager sub-item is matched by either of its two captions. Its
                        // Click handlers are removed through ClearEvent and replaced by
                        // CusImageManager_Click.
                        var imagehaha = menu.DropDownItems.Cast<ToolStripItem>().FirstOrDefault(x => x.Text == "图片管理器..." || x.Text == "图像管理器...");
                        if (imagehaha != null)
                        {
                            imagehaha.ClearEvent("Click");
                            imagehaha.Click += CusImageManager_Click;
                        }
                    }
                    else if (item.Text == "插入自定义样式")
                    {
                        hasInsertSelfDefinedPatternField = true;
                    }
                    else if (item.Text == "插入样式分页")
                    {
                        hasInsertSectionPagenation = true;
                    }
                }

                if (!hasInsertSelfDefinedPatternField)
                {
                    ToolStripItem cusFieldItem = new ToolStripMenuItem("插入自定义样式");
                    cusFieldItem.Click += HandleAddNewFeldEvent;
                    e.TextContextMenu.Items.Add(cusFieldItem);
                }

                if (!hasInsertSectionPagenation)
                {
                    ToolStripItem pageItem = new ToolStripMenuItem("插入样式分页");
                    pageItem.Click += HandleInsertPageField;
                    e.TextContextMenu.Items.Add(pageItem);
                }
            }
            else
            {
                // At a blocked position, the insert, cut, split, new-file and custom-field entries
                // are disabled by caption, and all other entries stay as they are.
                foreach (ToolStripItem item in e.TextContextMenu.Items)
                {
                    if (item.Text == "插入区域" || item.Text == "插入域" || item.Text == "剪切" || item.Text == "插入图像" || item.Text == "插入文本框"
                        || item.Text == "拆分单元格"
                        || item.Text == "新增文件"
                        || item.Text == "插入自定义样式")
                    {
                        item.Enabled = false;
                    }
                }
            }

            // This step runs whether or not editing is blocked, and only when a 剪切 entry exists to
            // anchor the new entry.
            if (_findTableCell)
            {
                var findItem = e.TextContextMenu.Items.OfType<ToolStripItem>().FirstOrDefault(x => x.Text == "剪切");
                if (findItem != null)
                {
                    var cellmenu = new ToolStripMenuItem();
                    cellmenu.Text = "删除文本内容";
                    cellmenu.Click += HandleDeleteTextEvent;
                    e.TextContextMenu.Items.Insert(e.TextContextMenu.Items.IndexOf(findItem) + 1, cellmenu);
                }
            }

        }




        #region 事件处理方法区域


        /// <summary>
        /// Deletes the selected text only after two guards and a confirmation. The guards are: no
        /// single-parameter field may start inside the selection, and no attachment field may start
        /// inside it. Example: start 100 and length 20 give end 120; a field starting at 120 blocks
        /// the delete, while one starting at 121 does not.
        /// </summary>
        private void HandleDeleteTextEvent(object sender, EventArgs e)
        {
            var start = jhTextControl.TextControl.Selection.Start;
            var end = start + jhTextControl.TextControl.Selection.Length;
            // This check scans every application field, including empty ones. The attachment check
            // below uses AllFieldList, which skips zero-length fields and fields with null
            // parameters.
            if (jhTextControl.TextControl.ApplicationFields.Cast<ApplicationField>().Any(x => x.Parameters != null && x.Parameters.Length == 1 && x.Start >= start && !(x.Start > end)))
            {
                MessageBoxX.Warning("不可删除文本中有可编辑项");
                return;
            }
            if (AllFieldList.Any(x => x.Start >= start && x.Start <= end && x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[0] == Constants.AttachmentFileType))
            {
                MessageBoxX.Warning("不可删除文本中不可编辑域");
                return;
            }
            if (MessageBoxX.YesCancel("删除文本会引起样式及格式的丢失！是否确认进行删除操作?\r\n建议：可以在内容没有重要意义出现在内容中时使用此功能。") == MsgBoxResult.Yes)
            {
                // Special objects in the selection are removed first. The text is then cleared and
                // the caret is put back at the old selection start.
                WordOperate.RemoveSpecialObjectInSelection(jhTextControl.TextControl, false);
                jhTextControl.TextControl.Selection.Text = "";
                jhTextControl.TextControl.InputPosition = new InputPosition(start);
            }
        }

        private void HandleAddNewFeldEvent(object sender, EventArgs e)
        {
            // Only forwards the request; nothing happens when no subscriber is set.
            if (AddNewFieldInfoEvent != null) AddNewFieldInfoEvent();
        }

        /// <summary>
        /// Opens the editor's section format dialog, with 0 passed as its argument.
        /// </summary>
        private void HandleInsertPageField(object sender, EventArgs e)
        {
            jhTextControl.TextControl.SectionFormatDialog(0);
        }
        #endregion


        #region Non Public Method

        /// <summary>
        /// Marks the document as loaded and refreshes the editor through ReLoadElement.
        /// </summary>
        private void TextControl_DocumentLoaded(object sender, EventArgs e)
        {
            IsDocumentLoaded = true;
            ReLoadElement();
        }


        /// <summary>
        /// 重新加载所有元素
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "<暂挂>")]
        public void ReLoadElement()
        {
            // Reloading here consists only of repainting the editor.
            jhTextControl.TextControl.Refresh();
        }

        /// <summary>
        /// 加载文件
        /// </summary>
        public void LoadFile(string fileName)
        {
            // The handlers are detached while the file loads, so the load itself does not mark the
            // new document dirty or run the caret, key and table logic. They are reattached
            // afterwards. Removing each handler before adding it also means that repeated loads
            // never subscribe a handler twice.
            jhTextControl.TextControl.Changed -= TextControl_Changed;
            jhTextControl.TextControl.InputPositionChanged -= TextControl_InputPositionChanged;
            jhTextControl.TextControl.KeyDown -= control_KeyDown;
            jhTextControl.TextControl.KeyPress -= control_KeyPress;
            jhTextControl.TextControl.TableCreated -= TextControl_TableCreated;
            _OpenFileName = fileName;
            IsContentChanged = false;
            // Clearing the last reported bookmark makes the next caret move report its bookmark
            // through LocationBookmark, as long as a bookmark starts at or before the caret.
            _lastLocay = null;
            jhTextControl.LoadFile(fileName);
            jhTextControl.TextControl.InputPositionChanged += TextControl_InputPositionChanged;
            jhTextControl.TextControl.KeyDown += control_KeyDown;
            jhTextControl.TextControl.KeyPress += control_KeyPress;
            jhTextControl.TextControl.TableCreated += TextControl_TableCreated;
            jhTextControl.TextControl.Changed += TextControl_Changed;
            // Ribbon formatting is switched back on for the new document, whatever the previous
            // caret state was.
            SetFormattingEnabled(true);
            if (AfterLoadDocument != null) AfterLoadDocument();
        }

        /// <summary>
        /// 新建表格时设置默认行格式
        /// </summary>
        private void TextControl_TableCreated(object sender, TableEventArgs e)
        {
            // Tables created while IsUpdateBehind is true keep their own formatting; every other
            // new table with cells gets these row defaults.
            if (IsUpdateBehind) return;
            if (e.Table.Cells.Count > 0)
            {
                foreach (TableRow row in e.Table.Rows)
                {
                    // Minimum row height 500, top text distance 85, no bottom distance, 50 on the
                    // left and right, border width 2 on all sides, and vertical centring, applied
                    // row by row.
                    row.MinimumHeight = 500;
                    row.CellFormat.TopTextDistance = 85;
                    row.CellFormat.BottomTextDistance = 0;
                    row.CellFormat.LeftTextDistance = 50;
                    row.CellFormat.RightTextDistance = 50;
                    row.CellFormat.TopBorderWidth = 2;
                    row.CellFormat.RightBorderWidth = 2;
                    row.CellFormat.BottomBorderWidth = 2;
                    row.CellFormat.LeftBorderWidth = 2;
                    row.CellFormat.VerticalAlignment = TXTextControl.VerticalAlignment.Center;
                }
            }
        }




        /// <summary>
        /// 保存窗体
        /// </summary>
        public void SaveFile()
        {
            // Saves to the path of the last loaded file and clears the dirty flag.
            jhTextControl.SaveFile(_OpenFileName);
            IsContentChanged = false;
        }

        #endregion

        #region Non Public Property

        /// <summary>
        /// Base names that DisabledEditRange pairs with the 局部 and 整页 suffixes to build its ranges.
        /// </summary>
        public List<string> DisabledBookmarks = new List<string>();

        public TextControl TextControl
        {
            get
            {
                return jhTextControl.TextControl;
            }
        }

        /// <summary>
        /// Delegates to the host control. While it is true, the caret and table-created handlers
        /// return at once; Ctrl+A sets it around SelectAll.
        /// </summary>
        public bool IsUpdateBehind
        {
            get { return jhTextControl.IsUpdateBehind; }
            set { jhTextControl.IsUpdateBehind = value; }
        }

        /// <summary>
        /// Returns an empty list once the editor is disposed. Otherwise it returns a lazy query
        /// over fields with nonzero length and non-null parameters, re-evaluated each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<ApplicationField> AllFieldList
        {
            get
            {
                if (jhTextControl.TextControl.IsDisposed)
                {
                    return new List<ApplicationField>();
                }
                else
                {
                    return jhTextControl.TextControl.ApplicationFields.OfType<ApplicationField>()
                     .Where(x => x.Length > 0 && x.Parameters != null);
                }
            }
        }

        /// <summary>
        /// Returns an empty list after disposal; otherwise a lazy view of every document target,
        /// re-read each time it is enumerated.
        /// </summary>
        public IEnumerable<DocumentTarget> AllBookmarkList
        {
            get
            {
                if (jhTextControl.TextControl.IsDisposed)
                {
                    return new List<DocumentTarget>();
                }
                else
                {
                    return jhTextControl.TextControl.DocumentTargets.OfType<DocumentTarget>();
                }
            }
        }

        /// <summary>
        /// Setting this runs OnFileNameChanged, which loads the file now or after the control has
        /// loaded.
        /// </summary>
        public string FileName
        {
            get { return GetValue(FileNameProperty)?.ToString(); }
            set { SetValue(FileNameProperty, value); }
        }

        public List<string> TableBookmarkList
        {
            get { return GetValue(TableBookmarkListProperty) as List<string>; }
            set { SetValue(TableBookmarkListProperty, value); }
        }

        /// <summary>
        /// Set to true by the DocumentLoaded handler.
        /// </summary>
        public bool IsDocumentLoaded { get; set; }

        #endregion

        #region 事件处理方法区域


        /// <summary>
        /// 当文件名Property改变时加载文件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnFileNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null or empty name is ignored. The file loads at once when the control has already
            // been laid out; otherwise loading waits for Loaded. Removing the handler before
            // adding it keeps a single subscription if FileName changes several times first, and
            // because the handler reads _OpenFileName when it fires, only the latest name is
            // loaded.
            var control = d as TemplateTextControl;
            if (e.NewValue != null && !string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                control._OpenFileName = e.NewValue.ToString();
                if (control.IsControlLoaded)
                    control.LoadFile(control._OpenFileName);
                else
                {
                    control.Loaded -= Control_Loaded;
                    control.Loaded += Control_Loaded;
                }
            }
        }

        /// <summary>
        /// Loads whatever _OpenFileName holds at the moment Loaded fires.
        /// </summary>
        private static void Control_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as TemplateTextControl).LoadFile((sender as TemplateTextControl)._OpenFileName);
        }
        #endregion

        /// <summary>
        /// 是否可以删除域
        /// </summary>
        public bool IsCanDeleleteField { get; set; }


        /// <summary>
        /// Moves the caret to the start of the first bookmark with the given name, then scrolls so
        /// the view's top is 600 units above the caret's Y position. _lastLocay is set before the
        /// caret moves, so the caret handler sees the same bookmark and does not report it back
        /// through LocationBookmark.
        /// </summary>
        public void NavigateToBookmark(string bookmarkNmae)
        {
            var target = AllBookmarkList.FirstOrDefault(b => b.TargetName == bookmarkNmae);
            if (target != null)
            {

                _lastLocay = target;
                jhTextControl.TextControl.InputPosition = new InputPosition(target.Start);
                jhTextControl.TextControl.ScrollLocation = new Point(0, jhTextControl.TextControl.InputPosition.Location.Y - 600);
            }
        }


        #endregion

        #region WinForm控件事件方法

        /// <summary>
        /// These shortcuts respond only to Ctrl without Alt or Shift. With either of those
        /// modifiers added, the letter keys leave the switch without any check. Ctrl+A selects
        /// everything with IsUpdateBehind set, so the caret handler returns early for that change.
        /// Ctrl+S is swallowed, Ctrl+F opens find, and Ctrl+C copies.
        /// </summary>
        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            jhTextControl.SetFontSizeCmoboxValue();
            switch (e.KeyCode)
            {
                case Keys.A:
                    if (e.Control && !e.Alt && !e.Shift)
                    {
                        IsUpdateBehind = true;
                        this.TextControl.SelectAll();
                        IsUpdateBehind = false;
                        e.Handled = true;
                        return;
                    }
                    break;
                case Keys.S:
                    if (e.Control && !e.Alt && !e.Shift)
                    {
                        e.Handled = true;
                        return;
                    }
                    break;
                case Keys.F:
                    if (e.Control && !e.Alt && !e.Shift)
                    {
                        this.TextControl.Find();
                        e.Handled = true;
                        return;
                    }
                    break;
                case Keys.C:
                    if (e.Control && !e.Alt && !e.Shift)
                    {
                        this.TextControl.Copy();
                        e.Handled = true;
                        return;
                    }
                    break;
                // Ctrl+V pastes through PasteWithoutBookmark only when editing is allowed and the
                // editor has focus; in every case the key is marked handled so the built-in paste
                // does not run.
                case Keys.V:
                    if (e.Control && !e.Alt && !e.Shift)
                    {
                        if (_canAppedEdit && this.TextControl.Focused)
                        {
                            jhTextControl.PasteWithoutBookmark(true);
                            e.Handled = true;
                            return;
                        }
                        e.Handled = true;
                        return;
                    }
                    break;
                case Keys.Delete:
                    // Delete is suppressed when editing is blocked or the editor lacks focus.
                    e.Handled = !_canAppedEdit || !this.TextControl.Focused;
                    break;
                case Keys.Prior:
                // Paging and arrow keys always pass through, so the caret can still leave a
                // blocked area.
                case Keys.Next:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    break;
                default:
                    // Every other key is suppressed under the same conditions as Delete.
                    if (!_canAppedEdit || !this.TextControl.Focused)
                    {
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Character input is dropped whenever editing is blocked; focus is not checked here.
        /// </summary>
        private void control_KeyPress(object sender, KeyPressEventArgs e)
        {
            jhTextControl.SetFontSizeCmoboxValue();
            if (!_canAppedEdit)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 获取不可编辑的范围
        /// </summary>
        protected List<BookmarkRange> DisabledEditRange
        {
            get
            {
                // For each name in DisabledBookmarks, pairs the bookmark named name plus the 局部
                // suffix with the one named name plus the 整页 suffix. The range runs from the first
                // one's start to the second one's start, and names that lack either bookmark are
                // skipped. Example: name x with bookmarks at 120 and 340 gives Start 120 and End
                // 340.
                var ranges = new List<BookmarkRange>();
                if (DisabledBookmarks.Count > 0)
                {
                    foreach (var disabledBookmark in DisabledBookmarks)
                    {
                        var startBookmark = AllBookmarkList.FirstOrDefault(x => x.TargetName == disabledBookmark + "表格标书签局部");
                        var endBookmark = AllBookmarkList.FirstOrDefault(x => x.TargetName == disabledBookmark + "表格标书签整页");
                        if (startBookmark !=null && endBookmark !=null )
                        {
                            ranges.Add(new BookmarkRange { Start = startBookmark.Start, End = endBookmark.Start});
                        }
                    }
                }

                return ranges;
            }
        }

        /// <summary>
        /// Last bookmark reported through LocationBookmark. It is compared by name, so the callback
        /// fires only when the caret moves under a different bookmark.
        /// </summary>
        private DocumentTarget _lastLocay;

        /// <summary>
        /// Runs on every caret move unless IsUpdateBehind is set. With no selection, it repeatedly
        /// moves the caret out of the gaps around table bookmarks until no rule applies, then
        /// decides editability from the field under the caret. With a selection, editing is blocked
        /// when a bookmark starts inside the selection. Finally, the ribbon is switched when
        /// editability changes, and the bookmark at the caret is reported.
        /// </summary>
        private void TextControl_InputPositionChanged(object sender, EventArgs e)
        {
            if (IsUpdateBehind) return;
            jhTextControl.SetFontSizeCmoboxValue();

            _findTablerow = false;
            _findTableCell = false;
            var canEdit = true;
            // pos follows every forced move, so the bookmark reported at the end matches where the
            // caret was finally placed.
            var pos = jhTextControl.TextControl.InputPosition.TextPosition;

            var selectLenth = jhTextControl.TextControl.Selection.Length;
            if (selectLenth == 0)
            {
                int CrossRowStart = 0;
                var needbreakLoop = true;

                // The table bookmarks are captured once, before any caret moves, and are used to
                // look up the partner of the bookmark at the caret.
                var allStartBookmarks = AllBookmarkList
                        .Where(x => x.TargetName.EndsWith("表格标书签整页") || x.TargetName.EndsWith("表格标书签局部")).ToList();
                // Each pass tries the begin, end and end-with-begin checks in that order. A check
                // that moves the caret restarts the pass from the first check.
                while (needbreakLoop)
                {
                    //表格下跨下一行的初始位置
                    needbreakLoop = IsSectionInBookmarkBegin(out CrossRowStart);
                    if (needbreakLoop)
                    {
                        jhTextControl.TextControl.InputPosition =
                            new InputPosition(CrossRowStart);
                        pos = CrossRowStart;
                        continue;
                    }
                    else if (CrossRowStart != 0)
                    {
                        jhTextControl.TextControl.InputPosition =
                         new InputPosition(CrossRowStart);
                        pos = CrossRowStart;
                        continue;
                    }

                    needbreakLoop = IsSectionInBookmarkEnd(out CrossRowStart);
                    if (needbreakLoop)
                    {
                        jhTextControl.TextControl.InputPosition =
                       new InputPosition(CrossRowStart);
                        pos = CrossRowStart;
                        continue;
                    }
                    else if (CrossRowStart != 0)
                    {
                        jhTextControl.TextControl.InputPosition =
                      new InputPosition(CrossRowStart);
                        pos = CrossRowStart;
                        continue;
                    }

                    needbreakLoop = IsSectionInBookmarkEndWithBegin(out CrossRowStart);
                    if (needbreakLoop)
                    {
                        jhTextControl.TextControl.InputPosition =
                        new InputPosition(CrossRowStart);
                        pos = CrossRowStart;
                        continue;
                    }
                    else if (CrossRowStart != 0)
                    {
                        jhTextControl.TextControl.InputPosition =
                      new InputPosition(CrossRowStart);
                        pos = CrossRowStart;
                        continue;
                    }

                    // When no gap check applies, the bookmark at the caret decides the next step,
                    // on pages that WordOperate does not report as empty. On a 局部 bookmark whose
                    // 整页 partner (same name with the suffix swapped) starts more than one position
                    // later, the caret steps one to the right. On a 整页 bookmark whose 局部 partner
                    // starts more than one position earlier, it steps one to the left. Otherwise
                    // the loop ends. Example: 局部 at 200 and 整页 at 350 with the caret at 200 moves
                    // the caret to 201.
                    var activeBookmark = jhTextControl.TextControl.DocumentTargets.GetItem();


                    if (activeBookmark != null && !WordOperate.IsEmptyPage(jhTextControl.TextControl, WordOperate.GetPageIndex(jhTextControl.TextControl, activeBookmark.Start)))
                    {
                        needbreakLoop = activeBookmark.TargetName.EndsWith("表格标书签局部");
                        if (needbreakLoop && allStartBookmarks.Any(x => x.TargetName == activeBookmark.TargetName.Replace("表格标书签局部", "表格标书签整页") && x.Start > activeBookmark.Start + 1))
                        {
                            jhTextControl.TextControl.InputPosition = new InputPosition(pos + 1);
                            pos++;
                        }
                        else
                        {
                            needbreakLoop = activeBookmark.TargetName.EndsWith("表格标书签整页");
                            if (needbreakLoop && allStartBookmarks.Any(x => x.TargetName == activeBookmark.TargetName.Replace("表格标书签整页", "表格标书签局部") && x.Start < activeBookmark.Start - 1))
                            {
                                jhTextControl.TextControl.InputPosition = new InputPosition(pos - 1);
                                pos--;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                    else if (!needbreakLoop)
                    {
                        break;
                    }
                }

                // Editing is blocked while the caret is before the field's last character.
                // Example: a field starting at 50 with length 10 gives 59, so positions up to 58
                // are blocked and 59 is allowed.
                var selectedField = jhTextControl.TextControl.ApplicationFields.GetItem();
                //判断是否在开始结束位置之间， 如果在段落结尾 则使用arial 当在域的后面 编辑后文档乱掉 原因跟另外一个writecontrol输入域相同
                if (selectedField != null && selectedField.Start + selectedField.Length - 1 > pos)
                {
                    // The current IME mode is saved before it is disabled, but only when it is not
                    // already Disable, so a later restore never brings back Disable.
                    if (ImeModebeforeChange != jhTextControl.TextControl.ImeMode &&
                         jhTextControl.TextControl.ImeMode != ImeMode.Disable)
                    {
                        ImeModebeforeChange = jhTextControl.TextControl.ImeMode;
                    }

                    jhTextControl.TextControl.ImeMode = ImeMode.Disable;
                    canEdit = false;
                }
                else
                {
                    canEdit = true;

                    // Outside a field, the editor is forced back into Edit mode. The saved IME
                    // mode is restored when it differs from the current one; if the saved mode
                    // cannot be used and the editor is still disabled, the mode becomes NoControl.
                    jhTextControl.TextControl.EditMode = EditMode.Edit;
                    if (ImeModebeforeChange != jhTextControl.TextControl.ImeMode &&
                        ImeModebeforeChange != ImeMode.Disable)
                    {
                        jhTextControl.TextControl.ImeMode = ImeModebeforeChange;
                    }
                    else if (jhTextControl.TextControl.ImeMode == ImeMode.Disable)
                    {
                        jhTextControl.TextControl.ImeMode = ImeMode.NoControl;
                    }
                }
            }
            else
            {
                // Any selection marks the context menu for the delete-text entry. Editing is
                // blocked when a bookmark starts after the selection start and no later than one
                // position past its end. Example: start 100 and length 10 cover bookmark starts
                // 101 through 111; a bookmark exactly at 100 does not count.
                _findTableCell = true;
                var selectionLength = jhTextControl.TextControl.Selection.Length;
                var selectionStart = jhTextControl.TextControl.Selection.Start;
                var canEditBookmarList =
                    AllBookmarkList
                    .Where(x => x.Start > selectionStart
                    && x.Start <= selectionStart + selectionLength + 1)
                    .Select(x => x.TargetName).Count();

                if (canEditBookmarList > 0)
                {
                    jhTextControl.TextControl.ImeMode = ImeMode.Disable;
                    _selectionCanEdit = false;
                    canEdit = false;
                }

            }


            // The ribbon is touched only when editability changes, not on every caret move.
            if (canEdit != _canAppedEdit)
            {
                SetFormattingEnabled(canEdit);
            }
            _canAppedEdit = canEdit;

            if (LocationBookmark != null)
            {
                // Looks up the nearest bookmark at or before the final caret position.
                var currentBok = GetBookmarkAtPosition(pos);
                if (_lastLocay?.TargetName != currentBok?.TargetName)
                {
                    LocationBookmark(currentBok);
                    _lastLocay = currentBok;
                }
            }
        }




        /// <summary>
        /// 判断是否是表格内跨行 的 纯 标签段落
        /// </summary>
        /// <param name="inputPos">起始位置</param>
        /// <returns>是否需要强制定位位置</returns>
        public bool IsSectionInBookmarkEnd(out int inputPos)
        {
            // Considers only bookmarks whose names start with 页面标书签 or end with either table
            // suffix. It takes the last such bookmark at or before the caret and a different one
            // that starts exactly one position after the caret. When that next bookmark is a 整页
            // bookmark starting more than one position past the earlier one, the caret should move
            // to two positions before it. Example: earlier bookmark at 100, caret at 150 and 整页 at
            // 151 give inputPos 149.
            inputPos = 0;
            var currentStart = jhTextControl.TextControl.InputPosition.TextPosition;
            var page = jhTextControl.TextControl.InputPosition.Page;

            var AllnewBookmarList = AllBookmarkList
                .Where(x => x.TargetName.StartsWith("页面标书签") || x.TargetName.EndsWith("表格标书签整页") || x.TargetName.EndsWith("表格标书签局部")
                );

            var beforeBookmark = AllnewBookmarList.Where(x => x.Start <= currentStart)
                .OrderByDescending(x => x.Start).FirstOrDefault();
            if (beforeBookmark == null)
            {
                return false;
            }

            var toRightBookmark =
                AllnewBookmarList.Where(x => x.Start == currentStart + 1 && x.TargetName != beforeBookmark.TargetName)
                    .OrderBy(x => x.Start).FirstOrDefault();
            if (toRightBookmark == null)
            {
                return false;
            }

            var _a = toRightBookmark.Start > beforeBookmark.Start + 1 &&
                     toRightBookmark.TargetName.EndsWith("表格标书签整页");

            if (_a)
            {
                inputPos = toRightBookmark.Start - 2;
            }

            return _a;
        }


        public bool IsSectionInBookmarkBegin(out int inputPos)
        {

            // Uses the same bookmark filter and nearest-before lookup as IsSectionInBookmarkEnd,
            // but looks for a different bookmark exactly one position left of the caret. When its
            // condition holds, the target is two positions after the start of the 局部 bookmark.
            inputPos = 0;
            var currentStart = jhTextControl.TextControl.InputPosition.TextPosition;
            var page = jhTextControl.TextControl.InputPosition.Page;
            var AllnewBookmarList = AllBookmarkList
                .Where(x => x.TargetName.StartsWith("页面标书签") || x.TargetName.EndsWith("表格标书签整页") || x.TargetName.EndsWith("表格标书签局部")
               );

            var beforeBookmark = AllnewBookmarList.Where(x => x.Start <= currentStart)
                .OrderByDescending(x => x.Start).FirstOrDefault();
            if (beforeBookmark == null)
            {
                return false;
            }

            var toLeftBookmark =
                AllnewBookmarList.Where(x => x.Start == currentStart - 1 && x.TargetName != beforeBookmark.TargetName)
                    .OrderBy(x => x.Start).FirstOrDefault();
            if (toLeftBookmark == null)
            {
                return false;
            }


            var _a = toLeftBookmark.Start > beforeBookmark.Start + 1 && beforeBookmark.TargetName.EndsWith("表格标书签局部");

            if (_a)
            {
                inputPos = beforeBookmark.Start + 2;
            }

            return _a;
        }


        /// <summary>
        /// 判断是否是表格内跨行 的 纯 标签段落
        /// </summary>
        /// <param name="inputPos">起始位置</param>
        /// <returns>是否需要强制定位位置</returns>
        public bool IsSectionInBookmarkEndWithBegin(out int inputPos)
        {
            // Looks for a 整页 bookmark at or before the caret, followed by the nearest different
            // bookmark that starts past the caret and is a 局部 bookmark. The text between them is
            // selected temporarily to test whether it is only whitespace. If it is, and
            // WordOperate does not report the caret's page as empty, the target is two positions
            // before the 整页 bookmark.
            inputPos = 0;
            var currentStart = jhTextControl.TextControl.InputPosition.TextPosition;
            var page = jhTextControl.TextControl.InputPosition.Page;
            var AllnewBookmarList = AllBookmarkList
                .Where(x => x.TargetName.StartsWith("页面标书签") || x.TargetName.EndsWith("表格标书签整页") || x.TargetName.EndsWith("表格标书签局部"));

            var beforeBookmark = AllnewBookmarList.Where(x => x.Start <= currentStart)
                .OrderByDescending(x => x.Start).FirstOrDefault();
            if (beforeBookmark == null) return false;

            var toRightBookmark =
                AllnewBookmarList.Where(x => x.Start >= currentStart + 1 && x.TargetName != beforeBookmark.TargetName)
                    .OrderBy(x => x.Start).FirstOrDefault();
            if (toRightBookmark == null) return false;

            var _a = toRightBookmark.Start > beforeBookmark.Start + 1 &&
                     toRightBookmark.TargetName.EndsWith("表格标书签局部") && beforeBookmark.TargetName.EndsWith("表格标书签整页");


            if (_a)
            {
                // The temporary selection is framed by LogCurrentPosition(true) and
                // RestorePosition, so the user's caret, selection and scroll position come back
                // afterwards. It is also wrapped in BeginUndoAction and EndUndoAction.
                LogCurrentPosition(true);
                jhTextControl.TextControl.BeginUndoAction("");

                // Gap length between the two bookmarks: 整页 at 200 and 局部 at 205 give 205 - 1 - 200
                // - 1 = 3. The earlier check guarantees the result is at least 0, and a 0 becomes
                // 1 so that Select always covers one character.
                var selLen = toRightBookmark.Start - 1 - beforeBookmark.Start - 1;
                if (selLen == 0)
                {
                    selLen = 1;
                }

                jhTextControl.TextControl.Select(beforeBookmark.Start, selLen);
                _a = string.IsNullOrWhiteSpace(jhTextControl.TextControl.Selection.Text);

                jhTextControl.TextControl.Selection.Length = 0;
                jhTextControl.TextControl.EndUndoAction();
                RestorePosition();

                if (_a)
                {
                    // page was read when the method started, before the temporary selection moved
                    // anything.
                    _a = !WordOperate.IsEmptyPage(jhTextControl.TextControl, page);
                    if (_a)
                    {
                        inputPos = beforeBookmark.Start - 2;
                    }
                }

            }

            return _a;
        }

        /// <summary>
        /// Enables or disables the font name, font size and bold ribbon items, skipping any item
        /// that is not found. It does the same for the ribbon groups named grpFormatting,
        /// grpParagraph, grpFieldOperation and grpObjectOperation, and leaves all other groups
        /// alone.
        /// </summary>
        private void SetFormattingEnabled(bool a)
        {
            var tabpages = jhTextControl.ToolTab;
            var wordFontEnabledItem = tabpages.FindItem(TXTextControl.Windows.Forms.Ribbon.RibbonFormattingTab.RibbonItem.FontName);
            if (wordFontEnabledItem != null) wordFontEnabledItem.Enabled = a;
            var worFontSizeEnabledItem = tabpages.FindItem(TXTextControl.Windows.Forms.Ribbon.RibbonFormattingTab.RibbonItem.FontSize);
            if (worFontSizeEnabledItem != null) worFontSizeEnabledItem.Enabled = a;
            var boldEnablItem = tabpages.FindItem(TXTextControl.Windows.Forms.Ribbon.RibbonFormattingTab.RibbonItem.Bold);
            if (boldEnablItem != null) boldEnablItem.Enabled = a;
            foreach (TXTextControl.Windows.Forms.Ribbon.RibbonGroup item in tabpages.RibbonGroups)
            {
                if (item.Name == "grpFormatting" || item.Name == "grpParagraph" || item.Name == "grpFieldOperation" || item.Name == "grpObjectOperation")
                {
                    item.Enabled = a;
                }
            }

        }



        /// <summary>
        /// Converts pixel coordinates to twips and adds the current scroll offset. The factor 1440
        /// divided by the DPI is truncated to an int before it is multiplied. Example: at 96 DPI
        /// the factor is 15, so x = 10 with a horizontal scroll of 2000 gives 10 × 15 + 2000 =
        /// 2150.
        /// </summary>
        public Point GetLocation(int x, int y)
        {
            var g = jhTextControl.TextControl.CreateGraphics();

            var currentScrolly = jhTextControl.TextControl.ScrollLocation.Y; // 滚动条位置
            var currentScrollx = jhTextControl.TextControl.ScrollLocation.X; // 滚动条位置
            return new Point { X = x * (int)(1440 / g.DpiX) + currentScrollx, Y = y * (int)(1440 / g.DpiY) + currentScrolly };
        }

        public Point MousePosition { get => jhTextControl.GetMousePosition(); }

        /// <summary>
        /// 控件插入文件触发的插入文件，
        /// 根据插入的文件属性插入
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "<暂挂>")]
        private void OnFileInsertClick(object sender, EventArgs e)
        {
            // After a confirmation and a file pick, it does the following. The file is copied into
            // a new folder, named by a fresh GUID, beside the open document. A new page section is
            // started, and a read-only application field is inserted whose parameters are the
            // attachment type, the GUID and the file name. A bookmark named by the GUID is added,
            // and the field is styled. A further section break follows when the next line is still
            // on the field's page.
            if (MessageBoxX.YesCancel("确认进行文件插入操作吗？") == MsgBoxResult.Yes)
            {
                var selectfileDialog = new OpenFileDialog();
                selectfileDialog.Title = "新增文件";
                selectfileDialog.Filter = @"Word文件(*.doc; *.docx; *.dot; *.dotx)|*.doc; *.docx; *.dot; *.dotx|全部(*.*)|*.*";
                // FilterIndex is 1-based, so 2 opens the dialog on the all-files entry;
                // FileHelper.CheckExtension then checks the chosen name against the same filter
                // string.
                selectfileDialog.FilterIndex = 2;
                selectfileDialog.RestoreDirectory = true;

                if (selectfileDialog.ShowDialog() == DialogResult.OK)
                {
                    if (!FileHelper.CheckExtension(selectfileDialog.FileName, selectfileDialog.Filter))
                    {
                        MessageBoxX.Warning("格式不符合要求，请重新选择文件");
                        return;
                    }
                    var guid = Guid.NewGuid().ToString();
                    var fileName = System.IO.Path.GetFileName(selectfileDialog.FileName);
                    // The GUID folder is created new for each insert, so the copy below lands in
                    // an empty folder.
                    var copyPath = System.IO.Path.GetDirectoryName(_OpenFileName) + @"\" + guid;
                    System.IO.Directory.CreateDirectory(copyPath);
                    System.IO.File.Copy(selectfileDialog.FileName, copyPath + @"\" + fileName);
                    TextControl.Sections.Add(SectionBreakKind.BeginAtNewPage);
                    // The parameter order, attachment type then GUID then file name, is what the
                    // delete and modify handlers read back as indices 0, 1 and 2.
                    var field = new ApplicationField(ApplicationFieldFormat.FIELD_FORMAT_TEXTBLOCKS, "文件字段", fileName, new[] { Constants.AttachmentFileType, guid, fileName });
                    field.Editable = false;
                    field.DoubledInputPosition = true;
                    // Selecting one character and clearing it removes the character right after
                    // the caret before the field goes in.
                    TextControl.Selection.Length = 1;
                    TextControl.Selection.Text = "";
                    TextControl.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Right;
                    TextControl.ApplicationFields.Add(field);
                    // Two spaces are typed just before the field, and then the GUID bookmark is
                    // added at the caret.
                    TextControl.Select(field.Start - 1, 0);
                    TextControl.Selection.Text = "  ";

                    AddBookmark(guid);
                    // The formatting covers the range from one position before the field through
                    // the field's length.
                    TextControl.Select(field.Start - 1, field.Length);
                    var page = TextControl.InputPosition.Page;
                    TextControl.Selection.FontSize = 210;//21号
                    TextControl.Selection.TextBackColor = System.Drawing.Color.Red;
                    TextControl.Select(field.Start + field.Length - 1, 0);
                    // The line two positions past the field's end is checked. If it is still on
                    // the page the field is on, another section break that begins at a new page is
                    // added.
                    var lastpara = TextControl.Lines.GetItem(field.Start + field.Length + 1);
                    if (lastpara != null && lastpara.Page == page)
                    {
                        TextControl.Sections.Add(SectionBreakKind.BeginAtNewPage);
                    }
                    TextControl.InputPosition = new InputPosition(field.Start + field.Length - 1);
                    // Listeners get the GUID as the bookmark name, so they can match the folder
                    // created above.
                    if (AfterAddFileEvent != null) AfterAddFileEvent(new WordFilePara() { Operate = WordFileOperate.Add, BookmarkName = guid, FileName = fileName });
                    IsContentChanged = true;
                }
            }
        }

        /// <summary>
        /// For an attachment field (more than one parameter, with the attachment type first), the
        /// whole GUID folder is deleted when the file exists, the GUID bookmark is removed, and
        /// Delete is reported. Any exception shows an error and returns before the field is
        /// touched. After that, the field is removed and the caret is placed one position before
        /// its old start.
        /// </summary>
        private void OnDeleteFieldAndFileClick(object sender, EventArgs e)
        {
            var selectField = (sender as ToolStripMenuItem).Tag as ApplicationField;
            if (selectField != null)
            {
                var isAttachmentField = selectField.Parameters.Length > 1 && selectField.Parameters[0] == Constants.AttachmentFileType;
                if (MessageBoxX.YesCancel(isAttachmentField ? "确认删除光标下的文件字段及对应的文件?" : "确认删除光标下的文件字段?") == MsgBoxResult.Yes)
                {
                    if (isAttachmentField)
                    {
                        try
                        {
                            var currentGuidName = selectField.Parameters[1];
                            var currentFileName = selectField.Parameters[2];
                            var path = System.IO.Path.GetDirectoryName(_OpenFileName) + @"\" + currentGuidName + @"\" + currentFileName;
                            if (System.IO.File.Exists(path))
                            {
                                // Deleting the parent directory recursively removes the entire
                                // GUID folder, not just the file.
                                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(path), true);

                            }

                            // 删除书签
                            RemoveBookmark(currentGuidName);

                            if (AfterAddFileEvent != null) AfterAddFileEvent(new WordFilePara() { Operate = WordFileOperate.Delete, BookmarkName = currentGuidName, OldBookmarkName = currentGuidName, FileName = currentFileName });
                        }
                        catch (Exception ex)
                        {
                            FileVerification.WPFBase.UserControls.MessageBoxX.Error("删除文件出错" + ex.Message);
                            return;
                        }

                    }
                    IsContentChanged = true;
                    // The position is taken before the field is removed from the document.
                    var pos = selectField.Start - 1;
                    TextControl.InputPosition = new InputPosition(selectField.Start);
                    TextControl.ApplicationFields.Remove(selectField);

                    TextControl.InputPosition = new InputPosition(pos);
                    // Fires for any field with more than one parameter, not only attachment
                    // fields.
                    if (selectField.Parameters.Length > 1 && AfterDeleteFieldEvent != null) AfterDeleteFieldEvent(selectField.Parameters[1]);

                }
            }
        }


        /// <summary>
        /// Asks TitleModifyView for new text. On OK, the field is replaced by a new read-only field
        /// with the same parameters and the new text, placed one position before the old start. If
        /// no bookmark named by the first parameter exists yet, two spaces are typed and a
        /// non-deletable bookmark with that name is added.
        /// </summary>
        private void OnModifyFieldClick(object sender, EventArgs e)
        {
            var selectField = (sender as ToolStripMenuItem).Tag as ApplicationField;
            if (selectField != null)
            {
                var titleString = new TitleModifyView(selectField.Text);
                if (titleString.ShowDialog() == true)
                {

                    var para = selectField.Parameters;
                    TextControl.Focus();
                    TextControl.InputPosition = new InputPosition(selectField.Start - 1);
                    // The field is marked as deletable before it is removed from TextFields.
                    selectField.Deleteable = true;
                    TextControl.TextFields.Remove(selectField);
                    var oldsss = new ApplicationField(ApplicationFieldFormat.FIELD_FORMAT_TEXTBLOCKS, "文件字段",
                         titleString.TitleString, para);
                    oldsss.Editable = false;
                    oldsss.DoubledInputPosition = true;
                    TextControl.TextFields.Add(oldsss);
                    //如果没有标书签 添加标书签
                    if (!TextControl.DocumentTargets.Cast<DocumentTarget>().Any(x => x.TargetName == para[0]))
                    {
                        TextControl.Selection.Text = "  ";
                        var docTarget = new DocumentTarget(para[0]);
                        TextControl.DocumentTargets.Add(docTarget);
                        docTarget.Deleteable = false;
                    }

                    IsContentChanged = true;
                }
            }
        }

        /// <summary>
        /// Used in place of the built-in image manager; the editor's image collection is passed to
        /// the CustomDialog extension.
        /// </summary>
        private void CusImageManager_Click(object sender, EventArgs e)
        {
            FileVerification.WPFBase.Core.TextControlExtensions.CustomDialog(jhTextControl.TextControl.Images);
        }


        /// <summary>
        /// Replaces the file behind an attachment field. The old GUID folder is deleted if its file
        /// exists. The new file is copied into a fresh GUID folder, and the field's name, text and
        /// parameters are rewritten. The old GUID bookmark is renamed to the new GUID, and Change
        /// is reported with both GUIDs. A failure while deleting stops the method before anything
        /// is copied.
        /// </summary>
        private void OnModifyFileClick(object sender, EventArgs e)
        {
            if (MessageBoxX.YesCancel("确认更换光标下的文件吗？") == MsgBoxResult.Yes)
            {
                var selectField = (sender as ToolStripMenuItem).Tag as ApplicationField;
                if (selectField != null && selectField.Parameters.Length > 1 && selectField.Parameters[0] == Constants.AttachmentFileType)
                {
                    var openFileDialog = new OpenFileDialog();
                    openFileDialog.Title = "新增文件";
                    openFileDialog.Filter = @"Word文件(*.doc; *.docx; *.dot; *.dotx)|*.doc; *.docx; *.dot; *.dotx|全部(*.*)|*.*";
                    openFileDialog.FilterIndex = 2;
                    openFileDialog.RestoreDirectory = true;
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        if (!FileHelper.CheckExtension(openFileDialog.FileName, openFileDialog.Filter))
                        {
                            MessageBoxX.Warning("格式不符合要求，请重新选择文件");
                            return;
                        }
                        var oldGuid = selectField.Parameters[1];
                        try
                        {
                            var currentFileName = selectField.Parameters[2];
                            var path = System.IO.Path.GetDirectoryName(_OpenFileName) + @"\" + oldGuid + @"\" + currentFileName;
                            if (System.IO.File.Exists(path))
                            {
                                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(path), true);

                            }
                        }
                        catch (Exception ex)
                        {
                            FileVerification.WPFBase.UserControls.MessageBoxX.Error("删除文件出错" + ex.Message);
                            return;
                        }

                        var guid = Guid.NewGuid().ToString();
                        var fileName = System.IO.Path.GetFileName(openFileDialog.FileName);
                        var copyPath = System.IO.Path.GetDirectoryName(_OpenFileName) + @"\" + guid;
                        System.IO.Directory.CreateDirectory(copyPath);
                        System.IO.File.Copy(openFileDialog.FileName, copyPath + @"\" + fileName);
                        // Name, text and all three parameters are updated together, so later
                        // delete and modify actions find the new folder.
                        selectField.Name = guid;
                        selectField.Text = fileName;
                        selectField.Parameters = new[] { Constants.AttachmentFileType, guid, fileName };
                        // Renaming the existing bookmark keeps its position in the document;
                        // nothing is renamed when no bookmark has the old GUID.
                        var bookmark = AllBookmarkList.FirstOrDefault(x => x.TargetName == oldGuid);
                        if (bookmark != null)
                        {
                            bookmark.TargetName = guid;
                        }
                        IsContentChanged = true;
                        if (AfterAddFileEvent != null) AfterAddFileEvent(new WordFilePara() { Operate = WordFileOperate.Change, BookmarkName = guid, OldBookmarkName = oldGuid, FileName = fileName });

                    }
                }
            }
        }


        /// <summary>
        /// 删除书签并保留内容
        /// </summary>
        private void OnTableFirstCellDelete(object sender, EventArgs e)
        {
            // The DocumentTarget comes from the menu item's Tag, set by the context-menu handler
            // after it found the tagged first row.
            var docTarget = (sender as ToolStripMenuItem).Tag as DocumentTarget;
            if (docTarget != null)
            {
                jhTextControl.TextControl.DocumentTargets.Remove(docTarget);
            }
        }

        /// <summary>
        /// 放入表格标书签 包含局部
        /// </summary>
        private void OnTableTagDLClickInSelectFirstRow(object sender, EventArgs e)
        {
            // Places the caret one position before the first cell (row 1, column 1) and adds a
            // non-deletable bookmark. Its name is a 32-digit GUID without hyphens plus the 局部
            // suffix, which is how the caret handler and DisabledEditRange find it.
            var table = (sender as ToolStripMenuItem).Tag as Table;
            if (table != null)
            {
                var start = table.Cells.GetItem(1, 1).Start;
                jhTextControl.TextControl.InputPosition = new InputPosition(start - 1);
                var docTarget = new DocumentTarget(Guid.NewGuid().ToString("N") + "表格标书签局部");
                docTarget.Deleteable = false;
                jhTextControl.TextControl.DocumentTargets.Add(docTarget);
            }
        }

        /// <summary>
        /// 放入表格标书签 包含整页
        /// </summary>
        private void OnTableTagClickInSelectFirstRow(object sender, EventArgs e)
        {
            // Same as the 局部 variant, but the name carries the 整页 suffix; the context menu offers
            // it only for tables with at least two rows.
            var table = (sender as ToolStripMenuItem).Tag as Table;
            if (table != null)
            {
                var start = table.Cells.GetItem(1, 1).Start;
                jhTextControl.TextControl.InputPosition = new InputPosition(start - 1);

                var docTarget = new DocumentTarget(Guid.NewGuid().ToString("N") + "表格标书签整页");
                docTarget.Deleteable = false;
                jhTextControl.TextControl.DocumentTargets.Add(docTarget);
            }
        }



        #endregion

        #region Methods


        /// <summary>
        /// 获取光标下的 pageLabelinfo
        /// </summary>
        private DocumentTarget GetBookmarkAtPosition(int a)
        {
            // Returns the nearest bookmark starting at or before the position, or null when every
            // bookmark starts after it. Example: bookmarks at 10 and 40 with position 39 give the
            // one at 10.
            var currentStart = a;
            return AllBookmarkList.Where(x => x.Start <= currentStart).OrderByDescending(x => x.Start).FirstOrDefault();
        }

        public void AddBookmark(string bookmarkName)
        {
            // The callers here place the caret before adding, so the bookmark is created at that
            // caret position.
            TextControl.DocumentTargets.Add(new DocumentTarget(bookmarkName));
            IsContentChanged = true;
        }
        public void RemoveBookmark(string bookmarkName)
        {
            // Only the first bookmark with a matching name is removed. The content is marked dirty
            // even when no bookmark matched.
            var currentDoc = TextControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == bookmarkName);
            if (currentDoc != null)
            {
                TextControl.DocumentTargets.Remove(currentDoc);
            }
            IsContentChanged = true;
        }
        #endregion



        /// <summary>
        /// Snapshot of scroll offsets, caret and selection, taken by LogCurrentPosition and put
        /// back by RestorePosition.
        /// </summary>
        private int _beforehorizontal;
        private int _beforevertical;
        private int _currentPos;
        private int _beforeSelStart;
        private int _beforeSelLength;
        /// <summary>
        /// Nesting depth of LogCurrentPosition calls that have not yet been matched by
        /// RestorePosition.
        /// </summary>
        private int _logCount = 0;

        /// <summary>
        /// 记录当前位置
        /// </summary>
        public void LogCurrentPosition(bool isResetCount = false)
        {

            // With isResetCount set, any outer nesting is discarded and a fresh snapshot is always
            // taken.
            if (isResetCount)
            {
                _logCount = 0;
            }

            // Only the outermost call takes a snapshot, so the restored state is the one from
            // before the first call. Example: Log, Log, Restore, Restore moves the count 1, 2, 1,
            // then restores and resets it to 0.
            if (_logCount == 0)
            {
                _beforehorizontal = TextControl.ScrollLocation.X;
                _beforevertical = TextControl.ScrollLocation.Y;
                _currentPos = TextControl.InputPosition.TextPosition;
                _beforeSelStart = TextControl.Selection.Start;
                _beforeSelLength = TextControl.Selection.Length;
            }
            _logCount++;
        }

        /// <summary>
        /// 恢复编辑其各种状态
        /// </summary>
        public void RestorePosition()
        {
            // 0 是初始情况， 1是被操作嵌套过操作过程中产生操作导致状态改变,需要还原
            if (_logCount <= 1)
            {
                // Caret and selection are set before the scroll position, so the saved scroll
                // offset is applied last, whatever scrolling the caret move may cause. A call with
                // the count already at 0 restores the last snapshot again.
                TextControl.InputPosition = new InputPosition(_currentPos);
                TextControl.Selection = new TXTextControl.Selection(_beforeSelStart, _beforeSelLength);
                TextControl.ScrollLocation = new Point(_beforehorizontal, _beforevertical);
                _logCount = 0;
            }
            else
            {
                _logCount--;
            }
        }



        /// <summary>
        /// 得到当前鼠标所在行
        /// </summary>
        public Line GetCurrentLine()
        {
            TextControl.GetPages();
            int pageIdx = TextControl.InputPosition.Page;
            var currentLine = TextControl.InputPosition.Line;
            var linelist = TextControl.Lines.Cast<Line>().Where(x => x.Page == pageIdx).ToList();
            if (linelist.Count >= currentLine)
            {
                return linelist[currentLine - 1];
            }
            return null;
        }


        /// <summary>
        /// 根据可使用文本区域自适应宽度
        /// </summary>
        private void HandleAutoFitTable(object sender, EventArgs e)
        {
            // Scales every column proportionally so the widths add up to the usable text width of
            // the page at the caret's page index. The first column's position is set to 0 first.
            // The old total is summed before any width changes, so each column is scaled against
            // the original sum. Example: columns of 2000 and 3000 with a usable width of 9000
            // become 3600 and 5400.
            var table = (sender as ToolStripMenuItem).Tag as Table;
            if (table != null)
            {
                var allPage = jhTextControl.TextControl.GetPages();
                var currentPage = jhTextControl.TextControl.InputPosition.Page;
                var textUsableWidth = allPage[currentPage].TextBounds.Width;
                var columns = table.Columns.Cast<TableColumn>();
                columns.First().Position = 0;
                var oldWidth = columns.Sum(x => x.Width);
                foreach (var tableColumn in columns)
                {
                    tableColumn.Width = tableColumn.Width * textUsableWidth / oldWidth;
                }
            }
        }
    }
}
