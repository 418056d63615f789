/*
 * Wraps a hosted text-editor control in a WPF user control and customises its right-click menus
 * according to the document state. The constructor wires the inner editor's mouse, focus, load and
 * context-menu events, plus two delegates, to handlers in this control. A one-shot layout handler
 * switches the hosting window to software rendering once the control has a size. The context-menu
 * handler works in one of two ways. When the cursor is on an application field, it cancels the
 * editor's menu and fills the shared FieldMenu. Otherwise it edits the editor's own menu, guided
 * by the flags isEditable, isReadOnlyDocOpen, isCanAcceptChange and canEditBookmarks, and by
 * whether the cursor sits in a chapter flagged IsHtChapter.
 */
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPFBase.Word;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    ///     Interaction logic for CusTextControl.xaml
    /// </summary>
    public partial class CusTextControl : System.Windows.Controls.UserControl
    {
        #region Filed
        /// <summary>
        /// Backing field for OpenFileName; it starts null and is returned unchanged.
        /// </summary>
        private string openFileName;

        /// <summary>
        /// Set by CusTextControl_LayoutUpdated the first time the control has a non-zero size; that
        /// handler then unsubscribes itself, so nothing here sets it back.
        /// </summary>
        private bool isControlLoaded;

        private DelayTask LoginUpdateCheckTask = new DelayTask(100);

        private AfterFileOperate afterFileOperate;

        private LocationBookmark locationBookmark;

        /// <summary>
        /// Public delegate field, so any holder of the control can replace or clear it outright;
        /// invoking it while null throws NullReferenceException.
        /// </summary>
        public Action AfterDocumentLoaded;

        /// <summary>
        /// Each entry pairs two TXTextControl.DocumentTarget values; the list is created empty, so
        /// it can be appended to without a null check.
        /// </summary>
        private List<KeyValuePair<TXTextControl.DocumentTarget, TXTextControl.DocumentTarget>> bookmarkModifys
        = new List<KeyValuePair<TXTextControl.DocumentTarget, TXTextControl.DocumentTarget>>();

        private List<KeyValuePair<TXTextControl.DocumentTarget, TXTextControl.DocumentTarget>> bookmarkDeletes
            = new List<KeyValuePair<TXTextControl.DocumentTarget, TXTextControl.DocumentTarget>>();

        /// <summary>
        /// Unlike the two lists above, this dictionary has no initializer and is null until
        /// assigned.
        /// </summary>
        private Dictionary<string, BookmarkRange> suggestRibbonOriginRanges;
        private bool m_bMultiSelectionChanged;

        public static readonly DependencyProperty FileNameProperty;
        public static readonly DependencyProperty WordTemplateInfoProperty;
        public static readonly DependencyProperty ProjectFileProperty;
        public static readonly DependencyProperty CanEditBookmarksProperty;
        public static readonly DependencyProperty ConfigBookmarksProperty;
        public static readonly DependencyProperty ChapterBookmarkListProperty;
        public static readonly DependencyProperty TableBookmarkListProperty;

        private bool isDocumentLoading;
        private UIElement hostElement;
        private bool isDocumentModified;
        private bool isAllowHScroll = true;
        /// <summary>
        /// Together with IsCanDeleleteField, this lets the delete-field entry appear on a
        /// non-attachment application field, unless the cursor is in a chapter flagged IsHtChapter.
        /// </summary>
        private bool canEditBookmarks;
        /// <summary>
        /// Read when the menu opens. True together with isReadOnlyDocOpen false selects the branch
        /// that extends the editor menu; otherwise editing entries are enabled only when this is
        /// true and isReadOnlyDocOpen is true.
        /// </summary>
        private bool isEditable;
        private TXTextControl.DocumentTarget currentBookmark;
        private System.Windows.Forms.ImeMode imeMode;
        /// <summary>
        /// In the non-extending branch, this is the second half of the test that enables editing
        /// entries.
        /// </summary>
        private bool isReadOnlyDocOpen;
        /// <summary>
        /// Gates the accept-all, accept-selection and accept-at-cursor tracked-change entries; when
        /// it is false and no suggestion item was seen, the delete-empty-page entry may be offered
        /// instead.
        /// </summary>
        private bool isCanAcceptChange;
        private DelayTask updateDelayTask = new DelayTask(50);
        private int recordStart;
        private int recordLength;
        private int recordPage;
        private int recordLine;
        private int recordColumn;
        private int recordScroll;

        /// <summary>
        /// Supplies TextControl and FieldMenu, which every handler below reads; it must be non-null
        /// before the constructor subscribes to events.
        /// </summary>
        internal BaseTextControl baseTextControl;
        internal System.Windows.Forms.Integration.WindowsFormsHost editElementHost;
        internal CusEditor dpEditElement;

        #endregion

        #region InitialOperation
        public CusTextControl()
        {
            // InitializeComponent must run first, because baseTextControl is dereferenced on the
            // next lines and subscribing earlier would throw.
            InitializeComponent();

            // These handlers attach to the inner WinForms TextControl, not to this WPF element, so
            // they fire on the hosted editor's own mouse, focus, load and menu events.
            baseTextControl.TextControl.MouseWheel += TextControl_MouseWheel;

            baseTextControl.TextControl.MouseDown += TextControl_MouseDown;

            baseTextControl.TextControl.GotFocus += TextControl_GotFocus;

            baseTextControl.TextControl.DocumentLoaded += TextControl_DocumentLoaded;

            baseTextControl.TextControl.TextContextMenuOpening += TextControl_TextContextMenuOpening;

            // The same 添加附件_Click handler is also what the signature setter item in the context
            // menu is first given, before it is rewired.
            baseTextControl.FileImportEvent = 添加附件_Click;

            // GetPara is passed as a delegate, so baseTextControl calls back into this control
            // whenever it needs the value.
            baseTextControl.GetPara = GetPara;
            // Subscribed last; the handler removes itself once the control has been laid out with
            // a size.
            LayoutUpdated += CusTextControl_LayoutUpdated;
        }

        private void CusTextControl_LayoutUpdated(object sender, EventArgs e)
        {
            // LayoutUpdated fires on every layout pass; this flag and the unsubscribe below make
            // the render-mode switch happen only once.
            if (!IsControlLoaded)
            {
                // The handler waits while the control has no size; either dimension above 0 is
                // enough, so a 0 x 300 layout still proceeds.
                if (this.ActualHeight > 0 || this.ActualWidth > 0)
                {
                    // CompositionTarget is cast with as, so a source that is not window-backed
                    // yields null; the render mode is then left alone, but the control is still
                    // marked loaded.
                    HwndTarget hwndTarget = PresentationSource.FromVisual(this).CompositionTarget as HwndTarget;
                    if (hwndTarget != null)
                    {
                        // RenderMode on an HwndTarget applies to the whole window it renders, not
                        // only to this control.
                        hwndTarget.RenderMode = RenderMode.SoftwareOnly;
                    }
                    IsControlLoaded = true;
                    LayoutUpdated -= CusTextControl_LayoutUpdated;
                }
            }
        }

        /// <summary>
        /// Read-only to callers; returns openFileName, which is null until assigned.
        /// </summary>
        public string OpenFileName
        {
            get { return openFileName; }
        }

        /// <summary>
        /// The public setter lets outside code reset the flag, but once the layout handler has
        /// unsubscribed, resetting it does not re-run that handler.
        /// </summary>
        public bool IsControlLoaded
        {
            get { return this.isControlLoaded; }
            set { isControlLoaded = value; }
        }

        #endregion
        /// <summary>
        /// Builds the menu by two routes. On an application field it sets e.Cancel and fills
        /// baseTextControl.FieldMenu. Otherwise it edits e.TextContextMenu in place: adding items,
        /// inserting them at fixed positions, enabling or disabling them, and rewiring Click
        /// handlers.
        /// </summary>
        private void TextControl_TextContextMenuOpening(object sender, TXTextControl.TextContextMenuEventArgs e)
        {
            // hasSuggestionMenu later suppresses the delete-page item. isHtChapter blocks the
            // delete-field, accept-all and paste-field paths.
            bool hasSuggestionMenu = false;
            bool isHtChapter = false;
            if (ViewModel != null && ViewModel.CurrentProjectInfo != null)
            {
                // The chapter check applies only in construction mode or when the project file's
                // industry equals Constants.CorporatePartner; in every other case isHtChapter
                // stays false.
                if (EnumHelper.ParseEnum<IndustryEdition>(XmlHelper.GetXmlAttributeValue(ViewModel.CurrentProjectInfo.XElementConfig, TextResource.XEIndustryEdition)) == IndustryEdition.ConstructionMode || (ProjectFile != null && ProjectFile.IndustryName == Constants.CorporatePartner))
                {
                    var bookmark = GetBookmarkByPosition(TextControl.Selection.Start);
                    // Matching is by substring: a config whose BookMark text contains the
                    // bookmark's TargetName counts. Testing bookmark for null inside the lambda
                    // makes a missing bookmark yield no match instead of throwing.
                    var bookmarkDefine = ViewModel.CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(p => bookmark != null && p.BookMark != null && p.BookMark.Contains(bookmark.TargetName));
                    if (bookmarkDefine != null && bookmarkDefine.IsHtChapter == true)
                    {
                        isHtChapter = true;
                    }
                }
            }
            // With no argument, GetItem returns the application field at the input position, or
            // null; that result splits the handler into the field branch and the text branch.
            var applicationField = baseTextControl.TextControl.ApplicationFields.GetItem();
            if (applicationField != null)
            {
                // Cancelling suppresses the editor's own text menu, so only FieldMenu items added
                // below can appear; if none are added, no menu is shown.
                e.Cancel = true;
                if (applicationField.Parameters.Length != 0)
                {
                    // FieldMenu is reused across openings, so it is emptied before being rebuilt.
                    baseTextControl.FieldMenu.Items.Clear();
                    // The Length check above keeps this index from throwing on a field with no
                    // parameters.
                    if (applicationField.Parameters[0] == Constants.AttachmentFileType)
                    {
                        ToolStripMenuItem editAttachmentMenu = new ToolStripMenuItem();
                        editAttachmentMenu.Tag = applicationField;
                        editAttachmentMenu.Text = TextResource.TxTextControlMenuEditAttachment;
                        // The "edit attachment" entry replaces the attachment's file.
                        editAttachmentMenu.Click += 替换附件_Click;
                        baseTextControl.FieldMenu.Items.Add(editAttachmentMenu);
                        ToolStripMenuItem openAttachmentMenu = new ToolStripMenuItem();
                        openAttachmentMenu.Tag = applicationField;
                        openAttachmentMenu.Text = TextResource.TxTextControlMenuOpenAttachment;
                        openAttachmentMenu.Click += OpenAttachment;
                        baseTextControl.FieldMenu.Items.Add(openAttachmentMenu);
                        baseTextControl.FieldMenu.Show(e.Location);
                    }
                    else if (canEditBookmarks || IsCanDeleleteField)
                    {
                        // Deletion is withheld inside a chapter flagged IsHtChapter, even when
                        // bookmark editing is allowed.
                        if (!isHtChapter)
                        {
                            ToolStripMenuItem deleteFieldMenu = new ToolStripMenuItem();
                            deleteFieldMenu.Tag = applicationField;
                            deleteFieldMenu.Text = TextResource.TxTextControlDeleteField;
                            deleteFieldMenu.Click += 删除附件元素_Click;
                            baseTextControl.FieldMenu.Items.Add(deleteFieldMenu);
                            baseTextControl.FieldMenu.Show(e.Location);
                        }
                    }
                }
                // Runs for any field, with or without parameters, but only when the document is
                // not editable. Here the field's own Name, not the bookmark at the cursor, is
                // matched by substring against the configs.
                if (!isEditable && ViewModel != null && ViewModel.CurrentProjectInfo != null)
                {
                    var bookmarkDefine = ViewModel.CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(p => applicationField.Name != null && p.BookMark != null && p.BookMark.Contains(applicationField.Name));
                    if (bookmarkDefine != null)
                    {
                        ToolStripMenuItem keepLevelMenu = new ToolStripMenuItem();
                        keepLevelMenu.Tag = bookmarkDefine;
                        keepLevelMenu.Text = TextResource.KeepCurLevel;
                        keepLevelMenu.Click += ResetChapterMenu;
                        baseTextControl.FieldMenu.Items.Add(keepLevelMenu);
                        baseTextControl.FieldMenu.Show(e.Location);
                        return;
                    }
                }
            }
            else
            {
                // When the document is editable and not opened read-only, the editor's menu is
                // extended with signature, parameter, table and paste changes; otherwise items are
                // only enabled or disabled.
                if (isEditable && !isReadOnlyDocOpen)
                {
                    bool hasSignatureMenu = false;

                    // ToArray takes a snapshot, so the loop can insert into
                    // e.TextContextMenu.Items without invalidating the enumeration.
                    foreach (ToolStripItem menuItem in e.TextContextMenu.Items.OfType<ToolStripItem>().ToArray())
                    {
                        if (menuItem.Text == TextResource.TxTextControlInsertField)
                        {
                            menuItem.Enabled = true;
                            ToolStripMenuItem insertFieldMenu = (ToolStripMenuItem)menuItem;
                            ToolStripItem setSignatureMenu = new ToolStripMenuItem(TextResource.SetSignature);
                            Assembly assembly = Assembly.GetExecutingAssembly();
                            // The image resource is the first manifest name containing
                            // TextResource.ImageSignature.
                            Stream imageStream = assembly.GetManifestResourceStream(assembly.GetManifestResourceNames().Where(p => p.Contains(TextResource.ImageSignature)).FirstOrDefault());
                            setSignatureMenu.Image = System.Drawing.Image.FromStream(imageStream);
                            setSignatureMenu.Click += 添加附件_Click;
                            insertFieldMenu.DropDownItems.Add(setSignatureMenu);
                            imageStream.Close();
                            // The lookup returns the first drop-down item with this text, which is
                            // the one just added unless another already existed.
                            // ControlHelper.ClearEvent is then given that item and the Click key
                            // before AddSignature is attached.
                            var signatureItem = insertFieldMenu.DropDownItems.Cast<ToolStripItem>().FirstOrDefault(p => p.Text == TextResource.SetSignature);
                            if (signatureItem != null)
                            {
                                ControlHelper.ClearEvent(signatureItem, TextResource.Click);
                                signatureItem.Click += (s, args) => AddSignature(s, args);
                            }
                        }
                        if (menuItem.Text == TextResource.Suggestion)
                        {
                            // This flag keeps the delete-page item out of any menu that already
                            // carries a suggestion entry.
                            hasSuggestionMenu = true;
                            ToolStripItem currentParameterMenu = new ToolStripMenuItem(TextResource.SetCurrentParameter);
                            Assembly parameterAssembly = Assembly.GetExecutingAssembly();
                            Stream parameterImageStream = parameterAssembly.GetManifestResourceStream(parameterAssembly.GetManifestResourceNames().Where(p => p.Contains(TextResource.ImageCurrentParameter)).FirstOrDefault());
                            currentParameterMenu.Image = System.Drawing.Image.FromStream(parameterImageStream);
                            currentParameterMenu.Click += AddCurrentParat;
                            // Inserting at index 2 of the top-level menu needs at least two items
                            // to be present; with fewer, Insert throws
                            // ArgumentOutOfRangeException.
                            e.TextContextMenu.Items.Insert(2, currentParameterMenu);
                            parameterImageStream.Close();
                        }
                        else if (menuItem.Text == TextResource.TxTextControlSignature)
                        {
                            // Recorded so that the signature entry appended after the loop is not
                            // added twice.
                            hasSignatureMenu = true;
                        }
                        else if (menuItem.Text == TextResource.SetCurrentParameter)
                        {
                            ToolStripMenuItem parameterMenu = (ToolStripMenuItem)menuItem;
                            ToolStripItem[] parameterItems = parameterMenu.DropDownItems.Cast<ToolStripItem>().ToArray();
                            // Entries named Constants.MenuReplaceFixText are stripped only for the
                            // CorporatePartner industry; the Any check skips the removal loop when
                            // there are none.
                            if (parameterItems.Any(p => p.Name == Constants.MenuReplaceFixText)
                                && ProjectFile != null && ProjectFile.IndustryName == Constants.CorporatePartner)
                            {
                                // The loop walks the snapshot array, so removing from
                                // DropDownItems inside it is allowed.
                                foreach (ToolStripItem removeItem in parameterItems.Where(p => p.Name == Constants.MenuReplaceFixText))
                                {
                                    parameterMenu.DropDownItems.Remove(removeItem);
                                }
                            }
                        }
                        else if (menuItem.Text == TextResource.TxTextControlReplaceMenu)
                        {
                            ToolStripItem[] replaceItems = ((ToolStripMenuItem)menuItem).DropDownItems.Cast<ToolStripItem>().ToArray();
                            if (replaceItems.Any(r => r.Text == TextResource.TxTextControlInsertField))
                            {
                                var insertFieldItem = replaceItems.FirstOrDefault(r => r.Text == TextResource.TxTextControlInsertField);
                                if (insertFieldItem != null)
                                {
                                    // The click lambda below captures this variable, and it is
                                    // already false when the lambda is attached, so
                                    // PasteWithoutBookmark receives false.
                                    bool isFieldCanPaste = true;

                                    if (ViewModel != null && ViewModel.CurrentProjectInfo != null)
                                    {
                                        if (EnumHelper.ParseEnum<IndustryEdition>(XmlHelper.GetXmlAttributeValue(ViewModel.CurrentProjectInfo.XElementConfig, TextResource.XEIndustryEdition)) == IndustryEdition.ConstructionMode ||
                                            (ProjectFile != null && ProjectFile.IndustryName == Constants.CorporatePartner))
                                        {
                                            var bookmark = GetBookmarkByPosition(TextControl.Selection.Start);
                                            var bookmarkDefine = ViewModel.CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(p => bookmark != null && p.BookMark != null && p.BookMark.Contains(bookmark.TargetName));
                                            if (bookmarkDefine != null && bookmarkDefine.IsHtChapter == true)
                                            {
                                                isFieldCanPaste = false;
                                                ControlHelper.ClearEvent(insertFieldItem, TextResource.Click);
                                                // Only inside an IsHtChapter chapter is the
                                                // paste-field entry rewired; elsewhere it keeps the
                                                // editor's original handler.
                                                insertFieldItem.Click += (s, args) => baseTextControl.PasteWithoutBookmark(isFieldCanPaste);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // This is the table at the input position, or null; the extra entries require
                    // at least one row.
                    var table = baseTextControl.TextControl.Tables.GetItem();
                    if (table != null && table.Rows.Count > 0)
                    {
                        ToolStripMenuItem tableWidthLockMenu = new ToolStripMenuItem();
                        tableWidthLockMenu.Tag = table;
                        tableWidthLockMenu.Text = TextResource.TxTextControlToolbarAddField;
                        tableWidthLockMenu.Click += 调整表格列宽ToolStripMenuItem_Click;
                        e.TextContextMenu.Items.Add(tableWidthLockMenu);

                        if (table.CanSplitCells && !table.CanMergeCells)//不能合并，但可以拆分，为一个单元格
                        {
                            ToolStripMenuItem tableUnBindMenu = new ToolStripMenuItem();

                            tableUnBindMenu.Text = TextResource.TableUnBind;
                            // The lambda captures table, so a click acts on the table found when
                            // the menu opened, even if the cursor has moved since.
                            tableUnBindMenu.Click += (s, args) => UnBindTable(table);
                            // With more than 9 items the entry goes to index 9; otherwise Add
                            // appends it. For example, 12 items puts it at index 9, and 7 items
                            // puts it at index 7.
                            if (e.TextContextMenu.Items.Count > 9)
                            {
                                e.TextContextMenu.Items.Insert(9, tableUnBindMenu);
                            }
                            else
                            {
                                e.TextContextMenu.Items.Add(tableUnBindMenu);
                            }
                        }

                    }
                    // Appended at the end only when the loop saw no existing item with this text.
                    if (!hasSignatureMenu)
                    {
                        ToolStripItem signatureMenu = new ToolStripMenuItem(TextResource.TxTextControlSignature);
                        signatureMenu.Click += (s, args) => AddSignature(s, args);
                        e.TextContextMenu.Items.Add(signatureMenu);
                    }
                }
                else
                {
                    // This branch covers non-editable documents and documents opened read-only.
                    // Items are enabled only when the document is editable but was opened
                    // read-only.
                    bool isMenuEnabled = isEditable && isReadOnlyDocOpen;
                    foreach (ToolStripItem menuItem in e.TextContextMenu.Items)
                    {
                        // Only the editing-related entries listed here are touched; all others
                        // keep the editor's default state.
                        if (menuItem.Text == TextResource.TxTextControlEditMenu || menuItem.Text == TextResource.SetCurrentParameter ||
                            menuItem.Text == TextResource.TxTextControlReplaceMenu || menuItem.Text == TextResource.TxTextControlInsertField ||
                            menuItem.Text == TextResource.TxTextControlTextBox || menuItem.Text == TextResource.TableUnBind)
                        {
                            if (isMenuEnabled)
                            {
                                if (ProjectFile != null)
                                {
                                    int start = baseTextControl.TextControl.Selection.Start;
                                    // For example, a selection starting at 40 with length 5 gives
                                    // 40..45. A bookmark starting at 45 still disables the item,
                                    // because both bounds use inclusive comparisons.
                                    int end = start + baseTextControl.TextControl.Selection.Length;
                                    if (AllBookmarkList.Any(p => p.Start >= start && p.Start <= end))
                                    {
                                        menuItem.Enabled = false;
                                    }
                                    else
                                    {
                                        var currentTable = baseTextControl.TextControl.Tables.GetItem();
                                        if (currentTable != null && currentTable.Cells.Count > 0)//表格判断存不存在光标后
                                        {
                                            // Cells are indexed from 1, so the range runs from
                                            // Cells[1,1] to the start of the bottom-right cell; a
                                            // 3 x 4 table uses Cells[3,4].
                                            start = currentTable.Cells[1, 1].Start;
                                            end = currentTable.Cells[currentTable.Rows.Count, currentTable.Columns.Count].Start;
                                            if (AllBookmarkList.Any(p => p.Start >= start && p.Start <= end))
                                            {
                                                menuItem.Enabled = false;
                                            }
                                            else if (menuItem.Text == TextResource.SetCurrentParameter)
                                            {
                                                // On this read-only path, fixed-text entries are
                                                // removed for every industry, and the parent item's
                                                // Enabled state is left unchanged.
                                                ToolStripMenuItem parameterMenu = (ToolStripMenuItem)menuItem;
                                                ToolStripItem[] parameterItems = parameterMenu.DropDownItems.Cast<ToolStripItem>().ToArray();
                                                if (parameterItems.Any(p => p.Name == Constants.MenuReplaceFixText))
                                                {
                                                    foreach (ToolStripItem removeItem in parameterItems.Where(p => p.Name == Constants.MenuReplaceFixText))
                                                    {
                                                        parameterMenu.DropDownItems.Remove(removeItem);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                menuItem.Enabled = isMenuEnabled;
                                            }
                                        }
                                        else
                                        {
                                            menuItem.Enabled = isMenuEnabled;
                                        }
                                    }
                                }
                                else
                                {
                                    menuItem.Enabled = isMenuEnabled;
                                }
                            }
                            else
                            {
                                menuItem.Enabled = isMenuEnabled;
                            }
                        }
                        else if (menuItem.Text == TextResource.SetSignature)
                        {
                            // The signature setter entry is always disabled on this path.
                            menuItem.Enabled = false;
                        }
                    }
                }
                // Accept-all needs change acceptance allowed, editing on and the cursor outside an
                // IsHtChapter chapter. It is placed right after the edit item, so nothing is added
                // when that item is absent.
                if (isCanAcceptChange && !isHtChapter && isEditable)
                {
                    //添加全部接受
                    var editMenu = e.TextContextMenu.Items.OfType<ToolStripItem>().FirstOrDefault(p => p.Text == TextResource.TxTextControlEditMenu);
                    if (editMenu != null)
                    {
                        ToolStripMenuItem acceptAllMenu = new ToolStripMenuItem();
                        acceptAllMenu.Text = TextResource.AcceptAllFieldChange;
                        acceptAllMenu.Click += DeleteAllEdittingBookMardMenu_Click;
                        e.TextContextMenu.Items.Insert(e.TextContextMenu.Items.IndexOf(editMenu) + 1, acceptAllMenu);
                    }
                }
                if (baseTextControl.TextControl.Selection.Length >= 1)
                {
                    // Example: a selection at 10 with text "  abc" (length 5) keeps 3 characters
                    // after TrimStart, so start becomes 12 and end 15; only leading whitespace is
                    // skipped.
                    int currentStart = baseTextControl.TextControl.Selection.Start;
                    string selectionText = baseTextControl.TextControl.Selection.Text;
                    //不选中前后空格
                    int start = currentStart + selectionText.Length - selectionText.TrimStart().Length;//左
                    int end = currentStart + baseTextControl.TextControl.Selection.Length;//右
                    //左右不存在任何按钮域
                    if (IsSectionInBookmarkEndWithBegin(start) && IsSectionInBookmarkEndWithBegin(end)
                        && !baseTextControl.TextControl.ApplicationFields.OfType<TXTextControl.ApplicationField>().Any(p => p.Start < end && p.Start + p.Length > start)
                        && AllBookmarkList.Count(p => p.Start >= start && p.Start <= end) <= 1)
                    {
                        ToolStripMenuItem addChapterMenu = new ToolStripMenuItem();
                        addChapterMenu.Text = TextResource.TxTextControlAddField;
                        addChapterMenu.Click += AddChapterRange;
                        e.TextContextMenu.Items.Add(addChapterMenu);
                    }
                }
                // A selection longer than one character gets the accept-selection entry if any
                // tracked change overlaps it. An empty or one-character selection falls to the
                // else branch, which looks only at the change at the input position.
                if (isCanAcceptChange && baseTextControl.TextControl.Selection.Length > 1)//用户删除痕迹
                {
                    int start = baseTextControl.TextControl.Selection.Start;
                    int end = baseTextControl.TextControl.Selection.Start + baseTextControl.TextControl.Selection.Length;
                    // The overlap test is half-open. For example, a change at 20 with length 5
                    // overlaps a selection 24..30 but not 25..30.
                    if (baseTextControl.TextControl.TrackedChanges.Cast<TXTextControl.TrackedChange>().FirstOrDefault(p => p.Start < end && p.Start + p.Length > start) != null)
                    {
                        ToolStripMenuItem acceptSelectedMenu = new ToolStripMenuItem();
                        acceptSelectedMenu.Text = TextResource.SelectChange_TrackedChange;
                        acceptSelectedMenu.Click += 删除此修订ToolStripMenuItem_Click;
                        e.TextContextMenu.Items.Add(acceptSelectedMenu);
                    }
                }
                else if (isCanAcceptChange)
                {
                    var trackedChange = baseTextControl.TextControl.TrackedChanges.GetItem();
                    if (trackedChange != null)
                    {
                        ToolStripMenuItem acceptChangeMenu = new ToolStripMenuItem();
                        // Only this entry carries the change in Tag; the selection entry above
                        // leaves Tag null.
                        acceptChangeMenu.Tag = trackedChange;
                        acceptChangeMenu.Text = TextResource.TxTextControlAcceptBookmark;
                        acceptChangeMenu.Click += 删除此修订ToolStripMenuItem_Click;
                        e.TextContextMenu.Items.Add(acceptChangeMenu);
                    }
                }
                // Delete-page is offered only when tracked changes cannot be accepted and no
                // suggestion item was seen in the loop.
                if (!isCanAcceptChange && !hasSuggestionMenu)
                {
                    // The track-changes state and the page are read now and captured by the click
                    // lambda, so a click uses the values from when the menu opened.
                    bool isTrackChangesEnabled = TextControl.IsTrackChangesEnabled;
                    TXTextControl.PageCollection pages = TextControl.GetPages();
                    TXTextControl.Page currentPage = pages[TextControl.InputPosition.Page];
                    // A page qualifies when WordOperate.IsEmptyPage reports it empty and no
                    // bookmark starts between the page start and start plus length, both ends
                    // inclusive.
                    if (WordOperate.IsEmptyPage(TextControl, TextControl.InputPosition.Page) && !AllBookmarkList.Any(p => p.Start >= currentPage.Start && p.Start <= currentPage.Start + currentPage.Length))
                    {
                        ToolStripItem deletePageMenu = new ToolStripMenuItem(TextResource.DeleteCurrentPage);
                        deletePageMenu.Click += (s, args) => DeleteCurrentPage(currentPage, isTrackChangesEnabled);
                        e.TextContextMenu.Items.Add(deletePageMenu);
                    }
                }
            }
        }

        /// <summary>
        /// Passes straight through to baseTextControl and keeps no copy here, so reads always
        /// reflect the inner control's current value.
        /// </summary>
        public bool IsUpdateBehind
        {
            get
            {
                return baseTextControl.IsUpdateBehind;
            }
            set
            {
                baseTextControl.IsUpdateBehind = value;
            }
        }
    }
}
