/*
 * Hosts a TX Text Control editor together with its ribbon, status bar and a collapsible toolbar
 * panel, and rebuilds the ribbon once the control's Load event fires. Files are loaded and saved
 * by extension. RTF loads wait until the editor is visible, and track changes is paused during
 * them through a nesting counter. A format brush copies paragraph, list and character formatting
 * from the selection into _formatBrushInfo when its button is clicked, and writes that formatting
 * back on the next mouse-up, either once or repeatedly. Pasting goes through PasteWithoutBookmark,
 * which can convert clipboard RTF with Aspose.Words and then repairs fonts, document targets,
 * neighbouring table borders and application fields inside the pasted range.
 */
using Aspose.Words;
using Aspose.Words.Loading;
using Aspose.Words.Tables;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.Word;
using HandyControl.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using TXTextControl;
using TXTextControl.Windows.Forms.Ribbon;

namespace FileVerification.WPFBase.UserControls
{

    /// <summary>
    /// 文本编辑器控件。
    /// 提供工具栏的展开与折叠、文件的加载与保存、撤销和重做、格式刷以及粘贴处理等功能。
    /// </summary>
    public class BaseTextControl : System.Windows.Forms.UserControl
    {
        #region Fields
        /// <summary>
        /// Load settings shared by the .doc and .docx branches of LoadFile. MERGEFIELD and TOC
        /// fields are imported as application fields in the MSWord form-field format. The .rtf
        /// loads do not pass these settings.
        /// </summary>
        private readonly LoadSettings _loadSettings = new LoadSettings
        {
            ApplicationFieldFormat = ApplicationFieldFormat.MSWordTXFormFields,
            ApplicationFieldTypeNames = new[] { "MERGEFIELD", "TOC" }
        };

        /// <summary>
        /// 文件导入事件
        /// </summary>
        public EventHandler FileImportEvent { get; set; }

        /// <summary>
        /// 粘贴处理中
        /// </summary>
        public bool IsUpdateBehind;

        /// <summary>
        /// Matches a phrase inside brackets, where each bracket may be half-width or full-width.
        /// The phrase may start with one optional character from a two-character set and may have
        /// spaces between its remaining characters. CharFormatChanged and PasteWithoutBookmark use
        /// it to switch text whose font is outside commonFontNames back to 仿宋.
        /// </summary>
        private const string FONTNAME_PATTERN = "[(\uff08][案候]?[ ]*件[ ]*事[ ]*实[ ]*治[ ]*理[)\uff09]";
        /// <summary>
        /// The undo and redo buttons are placed in the editing group by FileVerification_Load.
        /// TextControl_PropertyChanged refreshes their Enabled state from CanUndo and CanRedo.
        /// </summary>
        private RibbonButton _Run_Undo = new RibbonButton();

        private RibbonButton _Run_Redo = new RibbonButton();

        /// <summary>
        /// The format brush button. Its back color shows the brushing state: light blue while
        /// brushing, transparent otherwise.
        /// </summary>
        private RibbonButton _Run_FormattingCoding = new RibbonButton();

        /// <summary>
        /// 字体下拉选项绑定集合
        /// </summary>
        private List<KeyValueItem> fontSizeList = new List<KeyValueItem>()
        {
            new KeyValueItem(){Key="初号",Value="42"},
            new KeyValueItem(){Key="小初",Value="36"},
            new KeyValueItem(){Key="一号",Value="26" },
            new KeyValueItem(){Key="小一",Value="24" },
            new KeyValueItem(){Key="二号",Value="22" },
            new KeyValueItem(){Key="小二",Value="18" },
            new KeyValueItem(){Key="三号",Value="16" },
            new KeyValueItem(){Key="小三",Value="15" },
            new KeyValueItem(){Key="四号",Value="14" },
            new KeyValueItem(){Key="小四",Value="12" },
            new KeyValueItem(){Key="五号",Value="10.5" },
            new KeyValueItem(){Key="小五",Value="9" },
            new KeyValueItem(){Key="六号",Value="7.5" },
            new KeyValueItem(){Key="小六",Value="6.5" },
            new KeyValueItem(){Key="七号",Value="5.5" },
            new KeyValueItem(){Key="8号",Value="5" },
            { new KeyValueItem(){Key="5",Value="5"} },
            { new KeyValueItem(){Key="5.5",Value="5.5"} },
            { new KeyValueItem(){Key="6.5",Value="6.5"} },
            { new KeyValueItem(){Key="7.5",Value="7.5"} },
            { new KeyValueItem(){Key="9",Value="9"} },
            { new KeyValueItem(){Key="10.5",Value="10.5"} },
            { new KeyValueItem(){Key="12",Value="12"} },
            { new KeyValueItem(){Key="14",Value="14"} },
            { new KeyValueItem(){Key="16",Value="16"} },
            { new KeyValueItem(){Key="18",Value="18"} },
            { new KeyValueItem(){Key="",Value=""} },
            { new KeyValueItem(){Key="22",Value="22"} },
            { new KeyValueItem(){Key="26",Value="26"} },
            { new KeyValueItem(){Key="",Value=""} },
            { new KeyValueItem(){Key="36",Value="36"} },
            { new KeyValueItem(){Key="",Value=""} },
            { new KeyValueItem(){Key="",Value=""} },
            { new KeyValueItem(){Key="",Value=""} }
        };

        /// <summary>
        /// 字号下拉框
        /// </summary>
        private ComBoxControl cmb_input_size = new ComBoxControl();

        /// <summary>
        /// 字体下拉框
        /// </summary>
        private RibbonComboBox cmb_size;

        /// <summary>
        /// Re-entrancy guard. SetFontSizeCmoboxValue sets it while it writes the combo box text,
        /// and SetInputFontCmboxValue does not change the selection's font size while it is true.
        /// </summary>
        private bool isChangeFontSizeManual = false;

        /// <summary>
        /// Nesting depth of LogTrackChangesEnabled calls that RestoreTrackChangesEnabled has not
        /// yet matched. Only the call that raises it from 0 saves the current setting and switches
        /// tracking off.
        /// </summary>
        private int logTrackChangesEnabledTimes = 0;

        /// <summary>
        /// Track-changes state saved by the outermost LogTrackChangesEnabled call. It is written
        /// back when the depth returns to zero.
        /// </summary>
        private bool beforeTrackChangesEnabled;

        /// <summary>
        /// Fonts exempt from the bracket-pattern check. Text in any other font that matches
        /// FONTNAME_PATTERN is switched to 仿宋.
        /// </summary>
        private string[] commonFontNames = new string[]
        {
            "仿宋", "仿宋_GB2312", "新宋体", "楷体", "黑体", "Times New Roman", "Arial", "等线", "微软雅黑", "幼圆", "方正姚体", "隶书", "方正小标宋简体", "创艺简仿宋", "书体坊米芾体"
        };

        /// <summary>
        /// Panel height with the ribbon shown. ShowExpand_Click captures it on its first call and
        /// reuses it every time the ribbon is expanded again; zero means it has not been captured
        /// yet.
        /// </summary>
        private int imageCountAfterFirst;

        /// <summary>
        /// 隐藏/显示Ribbon
        /// </summary>
        public bool IsToolExpand
        {
            // Reflects only the toggle in ShowExpand_Click. HideTool hides the panel without
            // changing this value.
            get { return isRibbonVisible; }
        }

        private bool isRibbonVisible = true;

        /// <summary>
        /// Reset to 0 on every click of the brush button. SetOnBrushing cancels an active brush
        /// only while this is 0, and when it is 1 it clears the brushing flag instead of setting
        /// it.
        /// </summary>
        private int imageCountAfterFirstFinal = 0;

        /// <summary>
        /// 刷上一段落格式
        /// </summary>
        private bool isOnFormattingBrush = false;

        /// <summary>
        /// Cursor built from the brush icon in FileVerification_Load. It stays null before that,
        /// and while it is null MouseMove leaves the I-beam in place.
        /// </summary>
        private Cursor brushingCursor = null;

        /// <summary>
        /// Holds SetOnBrushing's argument cast to the enum. Any value other than Always ends
        /// brushing after one mouse-up.
        /// </summary>
        private FormatBrushingUseTimes brushingUseTimes;

        /// <summary>
        /// Holds the formats captured by brithNewFormattic, which the set_* methods read. Any of
        /// its three parts can be null, and a null part is skipped when formats are applied.
        /// </summary>
        public FormatBrushInfo _formatBrushInfo = new FormatBrushInfo();

        /// <summary>
        /// Time of the last brush-button click. The next click is compared against it to detect a
        /// double click within 200 ms.
        /// </summary>
        private DateTime mouseUpTime = DateTime.Now;

        /// <summary>
        /// Owns the context menu and tooltip; Dispose disposes it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.Panel panel1;
        private TXTextControl.StatusBar statusBar1;
        private TXTextControl.Windows.Forms.Ribbon.Ribbon ribbon;
        private TXTextControl.Windows.Forms.Ribbon.RibbonFormattingTab ribbonTabFormatting;
        private TXTextControl.Windows.Forms.Ribbon.RibbonInsertTab ribbonInsertTab;
        private TXTextControl.Windows.Forms.Ribbon.RibbonProofingTab ribbonProofingTab;
        private CustTxTextControl txTextControl1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolTip toolTip;
        #endregion

        /// <summary>
        /// Lookup supplied by the host. PasteButton_Click asks it for a setting, and only when it
        /// returns true is the value converted with Helper.ToBool to decide whether pasted fields
        /// stay fields.
        /// </summary>
        public GetParaHandler GetPara
        {
            get; set;
        }

        /// <summary>
        /// Returns whether the key was found and outputs its value. A false return leaves the
        /// caller's default in force.
        /// </summary>
        public delegate bool GetParaHandler(string key, out object value);

        /// <summary>
        /// 导出前先隐藏工具栏
        /// </summary>
        public void HideTool()
        {
            // Hides the whole panel, toggle button included, without changing isRibbonVisible, so
            // the expand and collapse state is preserved.
            this.panel1.Visible = false;
        }

        /// <summary>
        /// InitializeComponent must run first, because every later line uses the controls it
        /// creates. The font, margins and DocumentTargetMarkers set here override the values the
        /// designer code assigns.
        /// </summary>
        public BaseTextControl()
        {
            InitializeComponent();
            this.TextControl.Font = new System.Drawing.Font("仿宋", 10.5f);
            // Replaces the designer's 79.03 on every side with 78.74 left and right and 65 top and
            // bottom.
            var marginTXT = new PageMargins(78.74, 65, 78.74, 65);//左、上、右、下
            this.TextControl.PageMargins = marginTXT;

            this.TextControl.ParagraphFormat.LineSpacing = 150;
            this.TextControl.StatusBar = this.statusBar1;
            this.TextControl.ShowMiniToolbar = MiniToolbarButton.EditScaling;
            this.TextControl.DocumentTargetMarkers = false;
            // Turns on double-buffered user painting for this container; UpdateStyles applies the
            // new styles at once.
            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.DoubleBuffer |
                     ControlStyles.OptimizedDoubleBuffer,
                      true);
            UpdateStyles();

            this.ribbon.HasApplicationMenu = false;

            // Connecting the ribbon lets its built-in tabs act on this editor.
            // FileVerification_Load later reorganizes those tabs.
            this.TextControl.Ribbon = this.ribbon;

            //控件加载完成
            Load += FileVerification_Load;

            //展开、折叠按钮提示
            toolTip.SetToolTip(button1, "收起程序");
            //刷格式情况下，鼠标抬起时应用记录的格式
            this.TextControl.MouseUp += On_TextControl_MouseUp;
            //刷格式情况下，处理鼠标样式
            this.TextControl.MouseMove += TextControl_customTxTextControl1_MouseMove;
            //文字格式改变事件
            this.TextControl.CharFormatChanged += TextControl_customTxTextControl1_CharFormatChanged;
            //控件显示、隐藏
            this.TextControl.VisibleChanged += TextControl_VisibleChanged;
        }

        /// <summary>
        /// 设置修订追踪
        /// </summary>
        /// <param name="isEnabled"></param>
        public void SetTrackedChangeEnabled(bool isEnabled)
        {
            // Writes the setting directly and bypasses the save-and-restore counter used by
            // LogTrackChangesEnabled.
            TextControl.IsTrackChangesEnabled = isEnabled;
        }

        /// <summary>
        /// Calls nest. Only the outermost call saves the current setting and switches tracking off,
        /// so an inner pause never records the already-disabled state. Each call must be paired
        /// with RestoreTrackChangesEnabled.
        /// </summary>
        public void LogTrackChangesEnabled()
        {
            if (this.logTrackChangesEnabledTimes == 0)
            {
                this.beforeTrackChangesEnabled = this.TextControl.IsTrackChangesEnabled;
                this.TextControl.IsTrackChangesEnabled = false;
            }
            this.logTrackChangesEnabledTimes++;
        }

        public void RestoreTrackChangesEnabled()
        {
            // Example: two Log calls leave the depth at 2. The first Restore only lowers it to 1,
            // and the second writes back the saved state and resets the depth to 0. A Restore at
            // depth 0 or 1 takes the else branch and writes back whatever was saved last.
            if (this.logTrackChangesEnabledTimes > 1)
            {
                this.logTrackChangesEnabledTimes--;
            }
            else
            {
                this.TextControl.IsTrackChangesEnabled = this.beforeTrackChangesEnabled;
                this.logTrackChangesEnabledTimes = 0;
            }
        }

        /// <summary>
        /// 设置光标处字体大小下拉框value
        /// </summary>
        private void SetInputFontCmboxValue()
        {
            // The combo text is first looked up as a key in fontSizeList; if no key matches, the
            // text itself is parsed as a number. Example: picking 小四 finds the value 12 and sets
            // 12 * 20 = 240. Typing 11 matches no key and gives 220. A result that is not above
            // zero is ignored.
            if (!isChangeFontSizeManual)
            {
                var selectValue = cmb_input_size.SelectedItem == null ? cmb_input_size.Text : cmb_input_size.SelectedItem.ToString();
                var find = fontSizeList.FirstOrDefault(x => x.Key == selectValue);
                decimal font = default(decimal);
                if (find != null)
                {
                    font = Helper.ToDecimal(find.Value);
                }
                else
                {
                    font = Helper.ToDecimal(selectValue);
                }
                if (font > 0)
                {
                    // The cast truncates. 10.5 gives exactly 210, while a typed 10.53 gives 210.6,
                    // which becomes 210.
                    this.TextControl.Selection.FontSize = (int)(font * 20);
                }
            }
            // Focus goes back to the editor's window handle in every case, including when the
            // guard is set, so typing continues in the document.
            FocusExtension.SetFocus(this.TextControl.Handle);
        }

        /// <summary>
        /// 设置光标选中文字字体大小下拉框value
        /// </summary>
        public void SetFontSizeCmoboxValue()
        {
            // The reverse of SetInputFontCmboxValue. The selection's size is divided by 20, and
            // the first list entry with that value supplies the name shown. Example: 210 gives
            // "10.5", whose first match is 五号, so that name is shown. 220 gives "11", which has no
            // entry, so "11" itself is shown.
            if (!isChangeFontSizeManual)
            {
                isChangeFontSizeManual = true;
                float currentInputFontSize = this.TextControl.Selection.FontSize;
                // A reported size of zero leaves the box empty.
                if (currentInputFontSize != 0)
                {
                    var normalSize = (currentInputFontSize / 20f).ToString();
                    cmb_input_size.Text = fontSizeList.Where(x => x.Value == normalSize).Select(x => x.Key).FirstOrDefault() ?? normalSize;
                }
                else
                {
                    cmb_input_size.Text = "";
                }
                //防止控件加载时自动选择控件中的文字,防止录入修改后删除选中的内容
                cmb_input_size.SelectionLength = 0;
                isChangeFontSizeManual = false;
            }
        }

        /// <summary>
        /// 设置光标处选中文字格式修改时的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextControl_customTxTextControl1_CharFormatChanged(object sender, EventArgs e)
        {
            // Runs on every character format change. Text that is already in one of
            // commonFontNames is never touched.
            if (!commonFontNames.Contains(this.TextControl.Selection.FontName))
            {
                // When the selection reports text but a length of zero, the whole paragraph at the
                // start position is selected, so the pattern test below sees that full paragraph.
                // That selection stays in place afterwards.
                if (this.TextControl.Selection.Text.Length > 0 && this.TextControl.Selection.Length == 0)
                {
                    this.TextControl.Paragraphs.GetItem(this.TextControl.Selection.Start).Select();
                }
                if (Regex.Match(this.TextControl.Selection.Text, FONTNAME_PATTERN).Success)
                {
                    this.TextControl.Selection.FontName = "仿宋";
                }
            }
        }

        /// <summary>
        /// 鼠标移动处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextControl_customTxTextControl1_MouseMove(object sender, MouseEventArgs e)
        {
            //鼠标在控件上并且正在刷格式中.
            if (isOnFormattingBrush && brushingCursor != null && this.TextControl.Cursor == Cursors.IBeam)
            {
                // Only the I-beam is replaced. Any other cursor the control sets is left as it is.
                this.TextControl.Cursor = brushingCursor;
            }
        }

        /// <summary>
        /// 鼠标抬起时应用格式刷
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void On_TextControl_MouseUp(object sender, MouseEventArgs e)
        {
            // The recorded format is applied to whatever the mouse-up left selected or holding the
            // caret. The BeginUndoAction/EndUndoAction pair inside try/finally makes all the
            // writes one undo step, and the step is closed even if applying throws.
            if (isOnFormattingBrush && _formatBrushInfo.BrushingType == 0)
            {
                try
                {
                    this.TextControl.BeginUndoAction("");
                    NoryTextControlData();
                }
                finally
                {
                    this.TextControl.EndUndoAction();
                }
                // After one application, single-use brushing is cancelled, which resets the button
                // color and the cursor. The Always mode keeps brushing for later mouse-ups.
                if (brushingUseTimes != FormatBrushingUseTimes.Always)
                {
                    CancelFormattingCode();
                }
            }
        }

        /// <summary>
        /// 撤销、恢复按钮状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Hooked at the end of FileVerification_Load, so the undo and redo buttons stay
            // disabled until then. Each branch copies CanUndo or CanRedo for the property name it
            // matches.
            string propertyName = e.PropertyName;
            if (propertyName == "")
            {
                _Run_Undo.Enabled = this.txTextControl1.CanUndo;
            }
            else if (propertyName == "")
            {
                _Run_Redo.Enabled = this.txTextControl1.CanRedo;
            }
        }

        /// <summary>
        /// 当前鼠标位置
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Point GetMousePosition()
        {
            // Returns screen coordinates, not coordinates relative to this control.
            return new System.Drawing.Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y);
        }

        #region Properties
        /// <summary>
        /// 编辑控件实例
        /// </summary>
        public TXTextControl.TextControl TextControl
        {
            // Exposes txTextControl1 as the base TextControl type. The constructor and most
            // methods reach the editor through this property.
            get
            {
                return this.txTextControl1;
            }
        }

        /// <summary>
        /// 域右键菜单
        /// </summary>
        public ContextMenuStrip FieldMenu
        {
            get
            {
                // contextMenuStrip1 is created empty in InitializeComponent, and nothing in this
                // class adds items to it.
                return this.contextMenuStrip1;
            }
        }

        /// <summary>
        /// The formatting tab follows whether the text at the caret may be edited.
        /// </summary>
        public void RaiseCanEditTemplateChange(bool isEnabled)
        {
            ToolTab.Enabled = isEnabled;
        }

        /// <summary>
        /// 工具栏
        /// </summary>
        public RibbonFormattingTab ToolTab
        {
            get
            {
                return this.ribbonTabFormatting;
            }
        }

        /// <summary>
        /// 加载文件
        /// </summary>
        /// <param name="fileName"></param>
        public void LoadFile(string fileName)
        {
            // The extension is lower-cased, so .DOCX and .docx load alike. An unknown or missing
            // extension falls through the switch and loads nothing. FileShare.ReadWrite |
            // FileShare.Delete lets the file be read while another handle has it open for writing
            // or deletion.
            string extensionName = Path.GetExtension(fileName).ToLower();
            switch (extensionName)
            {
                case ".doc":
                    using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    {
                        // Passing _loadSettings turns merge and TOC fields into application
                        // fields. The using block disposes the stream even though Close is also
                        // called.
                        TextControl.Load(stream, StreamType.MSWord, _loadSettings);
                        stream.Close();
                    }
                    break;
                case ".docx":
                    //正文使用特殊模式
                    using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    {
                        TextControl.Load(stream, StreamType.WordprocessingML, _loadSettings);
                        stream.Close();
                    }
                    break;
                case ".rtf":
                    // An .rtf file is loaded at once only while the editor is visible and not
                    // being disposed. Otherwise the path is kept in Tag and loaded later by
                    // TextControl_VisibleChanged1. Track changes is switched off around the load
                    // and restored afterwards, so the loaded content is not tracked as a change.
                    if (this.TextControl.Visible && !this.TextControl.Disposing)
                    {
                        //关闭追踪
                        LogTrackChangesEnabled();
                        using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                        {
                            TextControl.Load(stream, StreamType.RichTextFormat);
                            stream.Close();
                        }
                        RestoreTrackChangesEnabled();
                    }
                    else
                    {
                        this.TextControl.Tag = fileName;
                        // The handler removes itself when it runs, so the deferred load happens on
                        // one visibility change per subscription. Tag holds only the most recently
                        // stored path.
                        TextControl.VisibleChanged += TextControl_VisibleChanged1;
                    }
                    break;
            }
        }

        private void TextControl_VisibleChanged1(object sender, EventArgs e)
        {
            // Unsubscribing first limits the handler to a single visibility change, in whichever
            // direction. The file's existence is checked again because it may have disappeared
            // since LoadFile stored the path.
            TextControl.VisibleChanged -= TextControl_VisibleChanged1;
            // 取出存储的文件路径
            var filePath = TextControl.Tag?.ToString();
            if (!string.IsNullOrEmpty(filePath) && System.IO.File.Exists(filePath))
            {
                //关闭追踪
                LogTrackChangesEnabled();
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    TextControl.Load(stream, StreamType.RichTextFormat);
                    stream.Close();
                }
                RestoreTrackChangesEnabled();
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="fileName"></param>
        public void SaveFile(string fileName)
        {
            // A null or empty name saves nothing, and so does any extension other than .doc,
            // .docx, .rtf or .txc.
            if (!string.IsNullOrEmpty(fileName))
            {
                string extensionName = Path.GetExtension(fileName).ToLower();
                switch (extensionName)
                {
                    case ".doc":
                    case ".docx":
                        // FileMode.Open requires the file to exist already; the stream is cleared
                        // before writing. .doc is written as binary MSWord and .docx as
                        // WordprocessingML.
                        using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
                        {
                            stream.SetLength(0);
                            TextControl.Save(stream, extensionName == ".docx" ? StreamType.WordprocessingML : StreamType.MSWord);
                            stream.Close();
                        }
                        break;
                    case ".rtf":
                        // .rtf uses FileMode.Create, which creates the file or truncates an
                        // existing one. The other branches need the file to exist already.
                        using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                        {
                            TextControl.Save(stream, StreamType.RichTextFormat);
                            stream.Close();
                        }
                        break;
                    case ".txc":
                        // .txc is saved in the control's internal Unicode format into an existing
                        // file. SetLength(0) truncates the file first, so no leftover bytes remain
                        // from a longer earlier version.
                        using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
                        {
                            stream.SetLength(0);
                            TextControl.Save(stream, StreamType.InternalUnicodeFormat);
                            stream.Close();
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// 展开、折叠工具栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowExpand_Click(object sender, EventArgs e)
        {
            // The first toggle caches the expanded height set in FileVerification_Load
            // (pagesGroup.Bottom + 3). Collapsing leaves a 15-pixel strip that still shows the
            // 10-pixel-high toggle button. Expanding restores the cached height.
            if (imageCountAfterFirst == 0)
            {
                imageCountAfterFirst = this.panel1.Height;
            }

            isRibbonVisible = !isRibbonVisible;
            this.ribbon.Visible = isRibbonVisible;
            this.panel1.Height = isRibbonVisible ? imageCountAfterFirst : 15;
            //折叠、展开时按钮样式
            this.button1.BackgroundImage = isRibbonVisible ? Properties.Resources.AdvanceAreaActiveShrink : Properties.Resources.Adorner;
            //折叠、展开时提示
            if (isRibbonVisible)
            {
                this.toolTip.SetToolTip(this.button1, "收起程序");
            }
            else
            {
                this.toolTip.SetToolTip(this.button1, "展开程序");
            }
        }

        /// <summary>
        /// 恢复编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Run_Redo_Click(object sender, EventArgs e)
        {
            TextControl.Redo();
        }

        /// <summary>
        /// 撤销编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Run_Undo_Click(object sender, EventArgs e)
        {
            TextControl.Undo();
        }

        /// <summary>
        /// 跳转到下一页续编
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Run_FormattingSection_Click(object sender, EventArgs e)
        {
            // Starts a new-page section at the caret, then a new-line section one character later,
            // and turns the page after the caret's page to landscape. The caret position is read
            // before the breaks are inserted, so nStart + 1 addresses the position just after the
            // first break.
            int nStart = this.TextControl.Selection.Start;
            int pageIndex = this.TextControl.InputPosition.Page;

            this.TextControl.Sections.Add(SectionBreakKind.BeginAtNewPage, nStart);
            PageCollection pages = this.TextControl.GetPages();

            // pages is read after the first break. The Section number of pages[pageIndex + 1]
            // decides which section becomes landscape.
            Page secondPage = pages[pageIndex + 1];
            this.TextControl.Sections.Add(SectionBreakKind.BeginAtNewLine, nStart + 1);

            this.TextControl.Sections[secondPage.Section].Format.Landscape = true;
            this.TextControl.InputPosition = new InputPosition((nStart + 1));

            // Looks at the next page after that one. If its text is blank and shorter than 4
            // characters, any document targets starting on it are recreated near the caret before
            // the page's content is cleared.
            if (pages.Count >= pageIndex + 2)
            {
                var thirdPage = pages[pageIndex + 2];
                this.TextControl.Selection = new Selection(thirdPage.Start, thirdPage.Length);
                if (string.IsNullOrWhiteSpace(this.TextControl.Selection.Text) && (thirdPage.Length < 4))
                {
                    //如果空白且长度小于4,判断是否存在必填域=>处理成必填域不能删除的状态
                    this.TextControl.InputPosition = new InputPosition(nStart + 1);
                    List<DocumentTarget> targets = new List<DocumentTarget>();
                    foreach (DocumentTarget target in this.TextControl.DocumentTargets)
                    {
                        // Collects the targets whose start lies in [page start, page start +
                        // length) and marks them deletable first, so the later Remove and the
                        // clearing of the page are not held back by them.
                        if (target.Start >= thirdPage.Start && target.Start < (thirdPage.Start + thirdPage.Length))
                        {
                            target.Deleteable = true;
                            targets.Add(target);
                        }
                    }
                    if (targets.Count > 0)
                    {
                        this.TextControl.InputPosition = new InputPosition(nStart + 1);
                        foreach (var target in targets)
                        {
                            // For each collected target, a fixed text is inserted at the caret and
                            // a new, non-deletable target with the same name is added there. The
                            // caret then moves past it so the next target follows.
                            this.TextControl.Selection.Text = "下一页续备份";
                            DocumentTarget documentTarget = new DocumentTarget(target.TargetName);
                            documentTarget.Deleteable = false;
                            this.TextControl.DocumentTargets.Add(documentTarget);
                            this.TextControl.InputPosition = new InputPosition(documentTarget.Start + 1);
                        }

                        // The originals are removed only after every replacement exists, so each
                        // name stays present throughout. The removed names are then logged.
                        foreach (var target in targets)
                        {
                            this.TextControl.DocumentTargets.Remove(target);
                        }

                        if (targets.Count > 0)
                        {
                            LogHelper.WriteLog("文本控件报错," + string.Join(",", targets.Select(x => x.TargetName)));
                        }
                        // The page is taken again from the pages list captured earlier, selected
                        // and emptied. The caret then goes back to just after the first section
                        // break.
                        thirdPage = pages[pageIndex + 2];
                        this.TextControl.Selection = new Selection(thirdPage.Start, thirdPage.Length);
                        this.TextControl.Selection.Text = "";
                        this.TextControl.InputPosition = new InputPosition(nStart + 1);
                    }
                }
            }
        }

        /// <summary>
        /// 格式刷按钮，通过两次点击的间隔区分单击和双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Run_FormattingDouble_Click(object sender, EventArgs e)
        {
            // Trace: a first click while idle calls SetOnBrushing(1) and starts single-use
            // brushing. A second click within 200 ms clears the flag and calls SetOnBrushing(2),
            // which restarts brushing in mode 2. A second click after more than 200 ms reaches
            // SetOnBrushing(1) with the flag still set, so brushing is cancelled.
            imageCountAfterFirstFinal = 0;
            var now = DateTime.Now;
            if (isOnFormattingBrush)
            {
                if ((now - mouseUpTime).TotalMilliseconds < 200)
                {
                    mouseUpTime = now;
                    isOnFormattingBrush = false;
                    SetOnBrushing(2);
                    return;
                }
            }
            mouseUpTime = now;
            SetOnBrushing(1);
        }

        /// <summary>
        /// 刷新上一段落格式按钮状态
        /// </summary>
        /// <param name="isSelect"></param>
        private void SetFormattingButtonColor(bool isSelect)
        {
            if (isSelect)
            {
                this._Run_FormattingCoding.BackColor = Color.LightBlue;
            }
            else
            {
                this._Run_FormattingCoding.BackColor = Color.Transparent;
            }
        }

        /// <summary>
        /// 设置按钮状态
        /// </summary>
        /// <param name="times"></param>
        public void SetOnBrushing(int times)
        {
            // A value of 0 only restores the I-beam, and only when brushing is off. A non-zero
            // value either cancels an active brush or starts brushing and records the current
            // format through brithNewFormattic. The value is cast straight to
            // FormatBrushingUseTimes, and Run_FormattingDouble_Click passes 1 or 2.
            if (times == 0)
            {
                if (!isOnFormattingBrush && this.TextControl.Cursor != Cursors.IBeam)
                {
                    this.TextControl.Cursor = Cursors.IBeam;
                }
            }
            else
            {
                // An active brush is cancelled while imageCountAfterFirstFinal is 0, and no new
                // format is recorded. This is how a slow second click turns brushing off.
                if (isOnFormattingBrush && imageCountAfterFirstFinal == 0)
                {
                    CancelFormattingCode();
                    return;
                }
                if (imageCountAfterFirstFinal == 1)
                {
                    isOnFormattingBrush = false;
                }
                else
                {
                    isOnFormattingBrush = true;
                    //刷新状态
                    SetFormattingButtonColor(isOnFormattingBrush);
                }
                // The format is captured at click time from the current selection. The source text
                // must therefore be selected, or hold the caret, before the brush button is
                // pressed.
                brushingUseTimes = (FormatBrushingUseTimes)times;
                brithNewFormattic();
            }
        }

        /// <summary>
        /// 复制上一段落格式
        /// </summary>
        private void brithNewFormattic()
        {
            // All three recorded parts are cleared first, so a partial capture is never mixed with
            // an earlier one.
            try
            {
                //记录上一段落格式
                _formatBrushInfo.BulletsFormat = null;
                _formatBrushInfo.ParaFormat = null;
                _formatBrushInfo.TextFormat = null;

                Selection selection = this.TextControl.Selection;
                var txt = selection.Text;
                // A paragraph capture happens when the caret is collapsed, the selection contains
                // a line break, or the selection is at least as long as the paragraph at its
                // start. Example: selecting all 20 characters of a 20-character paragraph records
                // paragraph, list and text formats. Selecting 5 of them records the text format
                // only, so ParaFormat and BulletsFormat stay null and applying changes characters
                // only.
                TXTextControl.Paragraph p = this.TextControl.Paragraphs.GetItem(selection.Start);
                //此条件处理段落时
                if (selection.Length == 0 || txt.Contains(Environment.NewLine) || this.TextControl.Paragraphs.GetItem(selection.Start).Length <= txt.Length)
                {
                    //修改段落格式
                    if (null != p)
                    {
                        //记录当前段落格式
                        mark_parage(p);
                        mark_bullet_info(p);
                    }

                    //修改文本段格式
                    mark_textcharacterformat(selection);
                }
                else if (selection.Length > 0)
                {
                    //若不是段落,直接记录文本段格式
                    mark_textcharacterformat(selection);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed. Any parts captured before the failure stay
                // set and will still be applied.
                LogHelper.WriteLog("刷格式刷录入格式出现异常:" + ex);
            }
        }

        /// <summary>
        /// 记录段落格式
        /// </summary>
        /// <param name="paragraph"></param>
        private void mark_parage(TXTextControl.Paragraph paragraph)
        {
            //记录当前段落格式
            var paraFormat = new ParaFormat();
            // Enum values such as Alignment and FrameStyle are stored as int and cast back in
            // set_paragraphstats, so both sides must use the same enum types. FormattingStyle is
            // copied too and is applied before the other values.
            paraFormat.AbsoluteLineSpacing = paragraph.Format.AbsoluteLineSpacing;
            paraFormat.Alignment = (int)paragraph.Format.Alignment;
            paraFormat.BottomDistance = paragraph.Format.BottomDistance;
            paraFormat.KeepLinesTogether = paragraph.Format.KeepLinesTogether;
            paraFormat.KeepWithNext = paragraph.Format.KeepWithNext;
            paraFormat.LeftIndent = paragraph.Format.LeftIndent;
            paraFormat.LineSpacing = paragraph.Format.LineSpacing;
            paraFormat.PageBreakBefore = paragraph.Format.PageBreakBefore;
            paraFormat.RightIndent = paragraph.Format.RightIndent;
            paraFormat.FrameDistance = paragraph.Format.FrameDistance;
            paraFormat.HangingIndent = paragraph.Format.HangingIndent;
            paraFormat.Justification = paragraph.Format.Justification;
            paraFormat.TabPositions = paragraph.Format.TabPositions;
            paraFormat.TabTypes = paragraph.Format.TabTypes;
            paraFormat.TopDistance = paragraph.Format.TopDistance;
            paraFormat.FrameLineWidth = paragraph.Format.FrameLineWidth;
            paraFormat.FrameLineColor = paragraph.Format.FrameLineColor;
            paraFormat.Frame = paragraph.Format.Frame;
            paraFormat.WidowOrphanLines = paragraph.Format.WidowOrphanLines;
            paraFormat.Direction = paragraph.Format.Direction;
            paraFormat.BackColor = paragraph.Format.BackColor;
            paraFormat.FrameStyle = (int)paragraph.Format.FrameStyle;
            paraFormat.FormattingStyle = paragraph.FormattingStyle;
            _formatBrushInfo.ParaFormat = paraFormat;
        }

        /// <summary>
        /// 记录符号列格式
        /// </summary>
        /// <param name="paragraph"></param>
        private void mark_bullet_info(TXTextControl.Paragraph paragraph)
        {
            // List formatting is captured on every paragraph capture, whatever the list type.
            // set_bulletstats decides how much of it is applied.
            var bulletsFormat = new BulletsFormat();
            bulletsFormat.TextBeforeNumber = paragraph.ListFormat.TextBeforeNumber;
            bulletsFormat.TextAfterNumber = paragraph.ListFormat.TextAfterNumber;
            bulletsFormat.BulletCharacter = paragraph.ListFormat.BulletCharacter;
            bulletsFormat.BulletSize = paragraph.ListFormat.BulletSize;
            bulletsFormat.CharAfterNumber = paragraph.ListFormat.CharAfterNumber;
            bulletsFormat.CharBeforeNumber = paragraph.ListFormat.CharBeforeNumber;
            bulletsFormat.FirstNumber = paragraph.ListFormat.FirstNumber;
            bulletsFormat.FontName = paragraph.ListFormat.FontName;
            bulletsFormat.HangingIndent = paragraph.ListFormat.HangingIndent;
            bulletsFormat.LeftIndent = paragraph.ListFormat.LeftIndent;
            bulletsFormat.Level = paragraph.ListFormat.Level;
            bulletsFormat.NumberFormat = (int)paragraph.ListFormat.NumberFormat;
            bulletsFormat.RestartNumbering = paragraph.ListFormat.RestartNumbering;
            bulletsFormat.ListType = (int)paragraph.ListFormat.Type;
            bulletsFormat.FormatCharacter = (int)paragraph.ListFormat.FormatCharacter;
            _formatBrushInfo.BulletsFormat = bulletsFormat;
        }

        /// <summary>
        /// 记录文本格式
        /// </summary>
        /// <param name="selection"></param>
        private void mark_textcharacterformat(Selection selection)
        {
            // Superscript and Subscript are read from the control's InputFormat rather than from
            // the selection, and set_textcharacterformatstats writes them back to InputFormat.
            var textFormat = new TextFormat();
            textFormat.Baseline = selection.Baseline;
            textFormat.Bold = selection.Bold;
            textFormat.FontName = selection.FontName;
            textFormat.FontSize = selection.FontSize;
            textFormat.ForeColor = selection.ForeColor;
            textFormat.Italic = selection.Italic;
            textFormat.TextBackColor = selection.TextBackColor;
            textFormat.Underline = (int)selection.Underline;
            textFormat.Strikeout = selection.Strikeout;
            textFormat.Superscript = this.TextControl.InputFormat.Superscript;
            textFormat.Subscript = this.TextControl.InputFormat.Subscript;
            _formatBrushInfo.TextFormat = textFormat;
        }

        /// <summary>
        /// 将记录的格式应用到当前选中内容
        /// </summary>
        private void NoryTextControlData()
        {
            // Uses the same three cases as brithNewFormattic, applied to the target. A collapsed
            // caret gets paragraph and list format on its own paragraph only, with no character
            // format. A selection that contains a line break or covers its first paragraph gets
            // character format plus paragraph and list format on every paragraph it touches. A
            // shorter selection gets character format only.
            try
            {
                Selection selection = this.TextControl.Selection;
                var txt = selection.Text;
                if (selection.Length == 0)
                {
                    TXTextControl.Paragraph p = this.TextControl.Paragraphs.GetItem(selection.Start);
                    if (null != p)
                    {
                        set_paragraphstats(p);
                        set_bulletstats(p);
                    }
                }
                else if (txt.Contains(Environment.NewLine) || this.TextControl.Paragraphs.GetItem(selection.Start).Length <= txt.Length)
                {
                    //获取光标开始指向的段落
                    TXTextControl.Paragraph p = this.TextControl.Paragraphs.GetItem(selection.Start);
                    set_textcharacterformatstats();
                    //段落格式
                    while (p != null && p.Start <= (selection.Start + selection.Length))
                    {
                        // Paragraphs are walked from the one at the selection start for as long as
                        // their start is not past the selection end. Example: a selection from 10
                        // to 45 over paragraphs starting at 0, 30 and 46 formats the first two.
                        set_paragraphstats(p);
                        set_bulletstats(p);
                        p = this.TextControl.Paragraphs[p.Number + 1];
                    }
                }
                else if (selection.Length > 0)
                {
                    set_textcharacterformatstats();
                }
                // Writes start and length back from the selection object obtained at the top, so
                // the selection ends where it began.
                this.TextControl.Selection.Start = selection.Start;
                this.TextControl.Selection.Length = selection.Length;
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a partly applied format can remain. The
                // undo step opened by the caller still closes.
                LogHelper.WriteLog("保存时刷新格式时出错:" + ex);
            }
        }

        /// <summary>
        /// 设置段落格式
        /// </summary>
        /// <param name="paragraph"></param>
        private void set_paragraphstats(TXTextControl.Paragraph paragraph)
        {
            // Does nothing when no paragraph format was recorded. Each property is written only
            // when it differs. The style is written first, so the individual values below are
            // written after it.
            if (_formatBrushInfo.ParaFormat != null)
            {
                //段落格式改变通知
                if (!string.IsNullOrEmpty(_formatBrushInfo.ParaFormat.FormattingStyle) && paragraph.FormattingStyle != _formatBrushInfo.ParaFormat.FormattingStyle)
                {
                    paragraph.FormattingStyle = _formatBrushInfo.ParaFormat.FormattingStyle;
                }
                try
                {
                    // A recorded AbsoluteLineSpacing of 0 is not applied, and a setter that throws
                    // is skipped so the remaining properties are still written. LeftIndent and
                    // LineSpacing follow the same zero rule; RightIndent follows only the
                    // exception rule.
                    if (_formatBrushInfo.ParaFormat.AbsoluteLineSpacing != 0 && paragraph.Format.AbsoluteLineSpacing != _formatBrushInfo.ParaFormat.AbsoluteLineSpacing)
                    {
                        paragraph.Format.AbsoluteLineSpacing = _formatBrushInfo.ParaFormat.AbsoluteLineSpacing;
                    }
                }
                catch (Exception) { }

                if (paragraph.Format.Alignment != (TXTextControl.HorizontalAlignment)_formatBrushInfo.ParaFormat.Alignment)
                    paragraph.Format.Alignment = (TXTextControl.HorizontalAlignment)_formatBrushInfo.ParaFormat.Alignment;
                if (paragraph.Format.BottomDistance != _formatBrushInfo.ParaFormat.BottomDistance)
                    paragraph.Format.BottomDistance = _formatBrushInfo.ParaFormat.BottomDistance;
                if (paragraph.Format.KeepLinesTogether != _formatBrushInfo.ParaFormat.KeepLinesTogether)
                    paragraph.Format.KeepLinesTogether = _formatBrushInfo.ParaFormat.KeepLinesTogether;
                if (paragraph.Format.KeepWithNext != _formatBrushInfo.ParaFormat.KeepWithNext)
                    paragraph.Format.KeepWithNext = _formatBrushInfo.ParaFormat.KeepWithNext;
                try
                {
                    if (paragraph.Format.LeftIndent != _formatBrushInfo.ParaFormat.LeftIndent && _formatBrushInfo.ParaFormat.LeftIndent != 0)
                        paragraph.Format.LeftIndent = _formatBrushInfo.ParaFormat.LeftIndent;
                }
                catch (Exception) { }

                try
                {
                    if (paragraph.Format.LineSpacing != _formatBrushInfo.ParaFormat.LineSpacing && _formatBrushInfo.ParaFormat.LineSpacing != 0)
                        paragraph.Format.LineSpacing = _formatBrushInfo.ParaFormat.LineSpacing;
                }
                catch (Exception) { }

                if (paragraph.Format.PageBreakBefore != _formatBrushInfo.ParaFormat.PageBreakBefore)
                    paragraph.Format.PageBreakBefore = _formatBrushInfo.ParaFormat.PageBreakBefore;

                try
                {
                    if (paragraph.Format.RightIndent != _formatBrushInfo.ParaFormat.RightIndent)
                        paragraph.Format.RightIndent = _formatBrushInfo.ParaFormat.RightIndent;
                }
                catch (Exception) { }

                if (paragraph.Format.FrameDistance != _formatBrushInfo.ParaFormat.FrameDistance)
                    paragraph.Format.FrameDistance = _formatBrushInfo.ParaFormat.FrameDistance;
                if (paragraph.Format.HangingIndent != _formatBrushInfo.ParaFormat.HangingIndent)
                    paragraph.Format.HangingIndent = _formatBrushInfo.ParaFormat.HangingIndent;
                if (paragraph.Format.Justification != _formatBrushInfo.ParaFormat.Justification)
                    paragraph.Format.Justification = _formatBrushInfo.ParaFormat.Justification;
                if (paragraph.Format.TabPositions != _formatBrushInfo.ParaFormat.TabPositions)
                    paragraph.Format.TabPositions = _formatBrushInfo.ParaFormat.TabPositions;
                if (paragraph.Format.TabTypes != _formatBrushInfo.ParaFormat.TabTypes)
                    paragraph.Format.TabTypes = _formatBrushInfo.ParaFormat.TabTypes;
                if (paragraph.Format.TopDistance != _formatBrushInfo.ParaFormat.TopDistance)
                    paragraph.Format.TopDistance = _formatBrushInfo.ParaFormat.TopDistance;
                if (paragraph.Format.FrameLineWidth != _formatBrushInfo.ParaFormat.FrameLineWidth)
                    paragraph.Format.FrameLineWidth = _formatBrushInfo.ParaFormat.FrameLineWidth;
                if (paragraph.Format.FrameLineColor != _formatBrushInfo.ParaFormat.FrameLineColor)
                    paragraph.Format.FrameLineColor = _formatBrushInfo.ParaFormat.FrameLineColor;
                if (paragraph.Format.Frame != _formatBrushInfo.ParaFormat.Frame)
                    paragraph.Format.Frame = _formatBrushInfo.ParaFormat.Frame;
                if (paragraph.Format.WidowOrphanLines != _formatBrushInfo.ParaFormat.WidowOrphanLines)
                    paragraph.Format.WidowOrphanLines = _formatBrushInfo.ParaFormat.WidowOrphanLines;
                if (paragraph.Format.Direction != _formatBrushInfo.ParaFormat.Direction)
                    paragraph.Format.Direction = _formatBrushInfo.ParaFormat.Direction;
                if (paragraph.Format.BackColor != _formatBrushInfo.ParaFormat.BackColor)
                    paragraph.Format.BackColor = _formatBrushInfo.ParaFormat.BackColor;
                if (paragraph.Format.FrameStyle != (TXTextControl.FrameStyle)_formatBrushInfo.ParaFormat.FrameStyle)
                    paragraph.Format.FrameStyle = (TXTextControl.FrameStyle)_formatBrushInfo.ParaFormat.FrameStyle;
            }
        }

        /// <summary>
        /// 设置符号列格式
        /// </summary>
        /// <param name="paragraph"></param>
        private void set_bulletstats(TXTextControl.Paragraph paragraph)
        {
            // Does nothing when no list format was recorded. The list type is always brought in
            // line with the recorded one.
            if (_formatBrushInfo.BulletsFormat == null)
                return;

            if (paragraph.ListFormat.Type != (TXTextControl.ListType)_formatBrushInfo.BulletsFormat.ListType)
                paragraph.ListFormat.Type = (TXTextControl.ListType)_formatBrushInfo.BulletsFormat.ListType;

            // The remaining list properties are copied only when the recorded type is not
            // Bulleted; for a Bulleted source only the type changes. HangingIndent and LeftIndent
            // share one try block, so if the first throws, the second is skipped.
            if (_formatBrushInfo.BulletsFormat.ListType != (int)TXTextControl.ListType.Bulleted)
            {
                if (paragraph.ListFormat.BulletCharacter != _formatBrushInfo.BulletsFormat.BulletCharacter)
                    paragraph.ListFormat.BulletCharacter = _formatBrushInfo.BulletsFormat.BulletCharacter;
                if (paragraph.ListFormat.BulletSize != _formatBrushInfo.BulletsFormat.BulletSize)
                    paragraph.ListFormat.BulletSize = _formatBrushInfo.BulletsFormat.BulletSize;
                if (paragraph.ListFormat.CharAfterNumber != _formatBrushInfo.BulletsFormat.CharAfterNumber)
                    paragraph.ListFormat.CharAfterNumber = _formatBrushInfo.BulletsFormat.CharAfterNumber;
                if (paragraph.ListFormat.CharBeforeNumber != _formatBrushInfo.BulletsFormat.CharBeforeNumber)
                    paragraph.ListFormat.CharBeforeNumber = _formatBrushInfo.BulletsFormat.CharBeforeNumber;
                if (paragraph.ListFormat.FirstNumber != _formatBrushInfo.BulletsFormat.FirstNumber)
                    paragraph.ListFormat.FirstNumber = _formatBrushInfo.BulletsFormat.FirstNumber;
                if (paragraph.ListFormat.FontName != _formatBrushInfo.BulletsFormat.FontName)
                    paragraph.ListFormat.FontName = _formatBrushInfo.BulletsFormat.FontName;

                try
                {
                    if (paragraph.ListFormat.HangingIndent != _formatBrushInfo.BulletsFormat.HangingIndent)
                        paragraph.ListFormat.HangingIndent = _formatBrushInfo.BulletsFormat.HangingIndent;
                    if (paragraph.ListFormat.LeftIndent != _formatBrushInfo.BulletsFormat.LeftIndent)
                        paragraph.ListFormat.LeftIndent = _formatBrushInfo.BulletsFormat.LeftIndent;
                }
                catch (Exception) { }

                if (paragraph.ListFormat.Level != _formatBrushInfo.BulletsFormat.Level)
                    paragraph.ListFormat.Level = _formatBrushInfo.BulletsFormat.Level;
                if (paragraph.ListFormat.NumberFormat != (TXTextControl.NumberFormat)_formatBrushInfo.BulletsFormat.NumberFormat)
                    paragraph.ListFormat.NumberFormat = (TXTextControl.NumberFormat)_formatBrushInfo.BulletsFormat.NumberFormat;
                if (paragraph.ListFormat.RestartNumbering != _formatBrushInfo.BulletsFormat.RestartNumbering)
                    paragraph.ListFormat.RestartNumbering = _formatBrushInfo.BulletsFormat.RestartNumbering;
                if (paragraph.ListFormat.FormatCharacter != (TXTextControl.ListFormatCharacter)_formatBrushInfo.BulletsFormat.FormatCharacter)
                    paragraph.ListFormat.FormatCharacter = (TXTextControl.ListFormatCharacter)_formatBrushInfo.BulletsFormat.FormatCharacter;
                if (paragraph.ListFormat.TextAfterNumber != _formatBrushInfo.BulletsFormat.TextAfterNumber)
                    paragraph.ListFormat.TextAfterNumber = _formatBrushInfo.BulletsFormat.TextAfterNumber;
                if (paragraph.ListFormat.TextBeforeNumber != _formatBrushInfo.BulletsFormat.TextBeforeNumber)
                    paragraph.ListFormat.TextBeforeNumber = _formatBrushInfo.BulletsFormat.TextBeforeNumber;
            }
        }

        /// <summary>
        /// 设置文本格式
        /// </summary>
        private void set_textcharacterformatstats()
        {
            // Works on the live selection. When a paragraph format was also recorded, its style is
            // applied first, and the character values below are written after it.
            if (_formatBrushInfo.TextFormat != null)
            {
                //段落格式改变通知
                if (_formatBrushInfo.ParaFormat != null && !string.IsNullOrEmpty(_formatBrushInfo.ParaFormat.FormattingStyle) && this.TextControl.Selection.FormattingStyle != _formatBrushInfo.ParaFormat.FormattingStyle)
                {
                    this.TextControl.Selection.FormattingStyle = _formatBrushInfo.ParaFormat.FormattingStyle;
                }
                this.TextControl.Selection.Baseline = _formatBrushInfo.TextFormat.Baseline;
                this.TextControl.Selection.Bold = _formatBrushInfo.TextFormat.Bold;
                this.TextControl.Selection.FontName = _formatBrushInfo.TextFormat.FontName;
                this.TextControl.Selection.FontSize = _formatBrushInfo.TextFormat.FontSize;
                this.TextControl.Selection.ForeColor = _formatBrushInfo.TextFormat.ForeColor;
                this.TextControl.Selection.Italic = _formatBrushInfo.TextFormat.Italic;
                this.TextControl.Selection.TextBackColor = _formatBrushInfo.TextFormat.TextBackColor;
                this.TextControl.Selection.Underline = (FontUnderlineStyle)_formatBrushInfo.TextFormat.Underline;
                this.TextControl.Selection.Strikeout = _formatBrushInfo.TextFormat.Strikeout;
                // Superscript takes precedence: when it was recorded as true, subscript is not
                // touched. Only when neither was true are both switched off. Both go to
                // InputFormat, where they were read from.
                if (_formatBrushInfo.TextFormat.Superscript.HasValue && _formatBrushInfo.TextFormat.Superscript.Value)
                {
                    this.TextControl.InputFormat.Superscript = _formatBrushInfo.TextFormat.Superscript;
                }
                else
                if (_formatBrushInfo.TextFormat.Subscript.HasValue && _formatBrushInfo.TextFormat.Subscript.Value)
                {
                    this.TextControl.InputFormat.Subscript = _formatBrushInfo.TextFormat.Subscript;
                }
                else
                {
                    this.TextControl.InputFormat.Subscript = false;
                    this.TextControl.InputFormat.Superscript = false;
                }
            }
        }

        /// <summary>
        /// 关闭对上一文本段格式的刷新
        /// </summary>
        private void CancelFormattingCode()
        {
            // The single exit from brushing. It clears the flag and the use mode, resets the
            // button color and restores the I-beam. On_TextControl_MouseUp calls it after single
            // use, and SetOnBrushing calls it on a slow second click.
            isOnFormattingBrush = false;
            brushingUseTimes = 0;

            SetFormattingButtonColor(false);
            this.TextControl.Cursor = Cursors.IBeam;
        }

        /// <summary>
        /// 粘贴功能
        /// </summary>
        /// <param name="isCanPastField">false:粘贴的域转为普通文本</param>
        public void PasteWithoutBookmark(bool isCanPastField = true)
        {
            // The table at the caret is read before anything changes and is used later to find
            // neighbouring tables. Clipboard RTF is used only when plain text is offered as well;
            // otherwise the control's own Paste runs.
            var currentTable = this.TextControl.Tables.GetItem();
            IDataObject iData = Clipboard.GetDataObject();

            bool isIncludeEmbeddedOjb = false;
            string docContent = "";

            if (iData != null && iData.GetDataPresent(System.Windows.Forms.DataFormats.Text))
            {
                string[] formats = iData.GetFormats();
                isIncludeEmbeddedOjb = formats.Any(x => string.Equals(x, System.Windows.Forms.DataFormats.Rtf, StringComparison.OrdinalIgnoreCase));
                if (isIncludeEmbeddedOjb)
                {
                    docContent = iData.GetData(System.Windows.Forms.DataFormats.Rtf).ToString();
                }
            }
            //记录文本开始位置
            IsUpdateBehind = true;
            // IsUpdateBehind stays true for the whole paste and is cleared in finally, even on an
            // early return. start and the first document target after it (targetF) are taken
            // before pasting and bound the range treated as pasted.
            var start = this.TextControl.Selection.Start;
            var targetF = this.TextControl.DocumentTargets.OfType<DocumentTarget>().Where(x => x.Start > start).OrderBy(x => x.Start).FirstOrDefault();
            try
            {
                var _currentTable = this.TextControl.Tables.GetItem();
                // Everything from here on, including the repairs below, is one undo step.
                // EndUndoAction in finally closes it on every exit path.
                this.TextControl.BeginUndoAction("粘贴内容");
                if (isIncludeEmbeddedOjb)
                {
                    using (MemoryStream txStream = new MemoryStream(new ASCIIEncoding().GetBytes(docContent)))
                    {
                        var lodeOption = new LoadOptions();
                        lodeOption.LoadFormat = LoadFormat.Rtf;
                        // The RTF is parsed with Aspose.Words so the content can be checked before
                        // anything is inserted.
                        var doc = new Aspose.Words.Document(txStream, lodeOption);
                        //判断粘贴内容是否匹配表格格式
                        if (_currentTable != null)
                        {
                            // When the caret is in a table, only the first table of the pasted
                            // content is checked. The cell count of its first row must equal the
                            // target table's column count, and no cell may be merged. Example:
                            // pasting a 3-column table into a 4-column one shows a warning and
                            // returns without inserting anything.
                            var table = doc.GetChildNodes(NodeType.Table, true).FirstOrDefault() as Aspose.Words.Tables.Table;
                            if (table != null && table.FirstRow != null)
                            {
                                //检查首行的列数是否一致，不一致粘贴不了
                                if (table.FirstRow.Cells.Count != _currentTable.Columns.Count)
                                {
                                    MessageBoxX.Warning("粘贴表格格式与目标表格行列数不符!");
                                    return;
                                }
                                //单元格不能出现合并
                                foreach (Aspose.Words.Tables.Row row in table.Rows)
                                {
                                    foreach (Aspose.Words.Tables.Cell cell in row.Cells)
                                    {
                                        if (cell.CellFormat.HorizontalMerge != CellMerge.None || cell.CellFormat.VerticalMerge != CellMerge.None)
                                        {
                                            MessageBoxX.Warning("非粘贴的表格格式无法匹配到目标表格!");
                                            return;
                                        }
                                    }
                                }
                            }
                        }

                        using (MemoryStream outs = new MemoryStream())
                        {
                            // The checked document is written as binary Word and loaded at the
                            // current selection.
                            doc.Save(outs, Aspose.Words.SaveFormat.Doc);
                            this.TextControl.Selection.Load(outs.ToArray(), BinaryStreamType.MSWord);
                        }
                    }
                }
                else
                {
                    this.TextControl.Paste();
                }

                // realEnd is the caret position after pasting, clamped to one before the start of
                // targetF. Example: with start 100, targetF at 150 and the caret at 180 after
                // pasting, realEnd becomes 149, and no later repair goes past it.
                var realEnd = this.TextControl.Selection.Start;
                if (targetF != null)
                {
                    if (realEnd > targetF.Start)
                    {
                        realEnd = targetF.Start - 1;
                    }
                }

                // The repairs run only when realEnd is past start. The same bracket-pattern font
                // rule as in CharFormatChanged is applied to the whole range.
                if (realEnd > start)
                {
                    this.TextControl.Select(start, realEnd - start);
                    if (!commonFontNames.Contains(this.TextControl.Selection.FontName) && Regex.Match(this.TextControl.Selection.Text, FONTNAME_PATTERN).Success)
                    {
                        this.TextControl.Selection.FontName = "仿宋";
                    }
                    //校验文字统一字体
                    int i = this.TextControl.Find(Constants.WORD_CHECK, start, FindOptions.NoMessageBox);
                    // Every occurrence of Constants.WORD_CHECK from start onward gets
                    // Constants.WORD_CHECK_FONTNAME. The search resumes one character after each
                    // hit and stops at the first hit beyond realEnd, or when Find returns -1.
                    while (i != -1)
                    {
                        if (i > realEnd)
                        {
                            break;
                        }
                        var length = Constants.WORD_CHECK.Length;
                        this.TextControl.Select(i, length);
                        if (this.TextControl.Selection.FontName != Constants.WORD_CHECK_FONTNAME)
                        {
                            this.TextControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                        }
                        i = this.TextControl.Find(Constants.WORD_CHECK, i + 1, FindOptions.NoMessageBox);
                    }

                    //对目标域处理
                    List<DocumentTarget> removeDocumentTargets = new List<DocumentTarget>();
                    // Targets are listed after pasting. A target whose start lies in (start + 1,
                    // realEnd + 1] is removed when another target shares its name at a different
                    // start, or when the name-prefix test holds and WordOperate.GetTableByBookmark
                    // finds no table for it.
                    var afterPastedfindTargets = this.TextControl.DocumentTargets.OfType<DocumentTarget>().ToArray();
                    foreach (var item in afterPastedfindTargets)
                    {
                        // 范围内，重复的书签或者不在表格中的非任务目标书签需要删除
                        if (item.Start > start + 1 && item.Start <= realEnd + 1)
                        {
                            if (afterPastedfindTargets.Any(x => x.TargetName == item.TargetName && x.Start != item.Start)
                                || (!item.TargetName.StartsWith("") && WordOperate.GetTableByBookmark(this.txTextControl1, item) == null))
                            {
                                removeDocumentTargets.Add(item);
                            }
                        }
                    }

                    var applicationFields = new List<ApplicationField>();
                    // When isCanPastField is false, application fields starting in (start,
                    // realEnd] are collected before any target is removed, and they are turned
                    // into plain text at the end.
                    if (!isCanPastField)
                    {
                        var embeddedApplicationFields = this.TextControl.ApplicationFields.OfType<ApplicationField>().ToArray();
                        foreach (var item in embeddedApplicationFields)
                        {
                            if (item.Start > start && item.Start <= realEnd)
                            {
                                applicationFields.Add(item);
                            }
                        }
                    }
                    foreach (var item in removeDocumentTargets)
                    {
                        this.TextControl.DocumentTargets.Remove(item);
                    }

                    if (removeDocumentTargets.Count > 0)
                    {
                        LogHelper.WriteLog("文本控件报错," + string.Join(",", removeDocumentTargets.Select(x => x.TargetName)));
                    }

                    // When the caret started in a table, tables that have cells are ordered by the
                    // start of cell (1, 1) so that table can be found again. Rows of the table
                    // just before or just after it whose first cell starts inside [start, realEnd]
                    // get black borders of width 2 on all four sides.
                    if (currentTable != null && currentTable.Cells.Count > 0)
                    {
                        var tables = this.TextControl.Tables.OfType<TXTextControl.Table>().Where(x => x.Cells.Count > 0).OrderBy(x => x.Cells[1, 1].Start).ToList();
                        var currentIndex = tables.FindIndex(x => x.Cells[1, 1].Start == currentTable.Cells[1, 1].Start);
                        if (currentIndex > 0)
                        {
                            var previousTable = tables[currentIndex - 1];
                            foreach (TableRow item in previousTable.Rows)
                            {
                                var cell = previousTable.Cells.GetItem(item.Row, 1);
                                if (cell != null && cell.Start >= start && cell.Start <= realEnd)
                                {
                                    item.CellFormat.TopBorderWidth = 2;
                                    item.CellFormat.TopBorderColor = Color.Black;
                                    item.CellFormat.RightBorderWidth = 2;
                                    item.CellFormat.RightBorderColor = Color.Black;
                                    item.CellFormat.BottomBorderWidth = 2;
                                    item.CellFormat.BottomBorderColor = Color.Black;
                                    item.CellFormat.LeftBorderWidth = 2;
                                    item.CellFormat.LeftBorderColor = Color.Black;
                                }
                            }
                        }
                        if (currentIndex + 1 < tables.Count)
                        {
                            var nextTable = tables[currentIndex + 1];
                            foreach (TableRow item in nextTable.Rows)
                            {
                                var cell = nextTable.Cells.GetItem(item.Row, 1);
                                if (cell != null && cell.Start >= start && cell.Start <= realEnd)
                                {
                                    item.CellFormat.TopBorderWidth = 2;
                                    item.CellFormat.TopBorderColor = Color.Black;
                                    item.CellFormat.RightBorderWidth = 2;
                                    item.CellFormat.RightBorderColor = Color.Black;
                                    item.CellFormat.BottomBorderWidth = 2;
                                    item.CellFormat.BottomBorderColor = Color.Black;
                                    item.CellFormat.LeftBorderWidth = 2;
                                    item.CellFormat.LeftBorderColor = Color.Black;
                                }
                            }
                        }
                    }
                    //粘贴的域转为普通文本
                    foreach (var item in applicationFields)
                    {
                        // Each field's text is saved. Its range, starting one before the field's
                        // start and spanning its length, gets the fixed underline value, a
                        // transparent background and black text. The field is then removed, and
                        // the text is written back at that position as plain text.
                        var txt = item.Text;
                        this.TextControl.Selection = new Selection(item.Start - 1, item.Length);
                        this.TextControl.Selection.Underline = (FontUnderlineStyle)20992;
                        this.TextControl.Selection.TextBackColor = Color.Transparent;
                        this.TextControl.Selection.ForeColor = Color.Black;
                        this.TextControl.ApplicationFields.Remove(item);
                        WordOperate.SetInputPosition(this.txTextControl1, item.Start - 1);
                        this.TextControl.Selection.Text = txt;
                    }
                }
                // The caret ends at realEnd, which is either after the pasted content or just
                // before the next target.
                this.TextControl.InputPosition = new InputPosition(realEnd);
            }
            finally
            {
                this.TextControl.EndUndoAction();
                IsUpdateBehind = false;
            }
        }

        /// <summary>
        /// 控件可见时，工具栏大小有限制，此时字体下拉栏处理，过段时间后需清空处理，否则影响输入
        /// </summary>
        public void TextcontrolShown()
        {
            // TextControl_VisibleChanged calls this each time the editor becomes visible. cmb_size
            // stays null until FileVerification_Load has run, which is why it is checked.
            SetFontSizeCmoboxValue();
            if (cmb_size != null)
            {
                cmb_size.SelectionLength = 0;
            }
            if (cmb_input_size != null)
            {
                cmb_input_size.SelectionLength = 0;
            }
        }

        /// <summary>
        /// 控件加载完成，调整工具栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileVerification_Load(object sender, EventArgs e)
        {
            //粘贴按钮
            var pasteButton = this.ribbonTabFormatting.FindItem(RibbonFormattingTab.RibbonItem.TXITEM_Paste) as RibbonSplitButton;
            // Runs once on Load and casts built-in ribbon items by kind and fixed index, using the
            // results directly. The first paste drop-down item is passed to
            // ControlHelper.ClearEvent and then routed to PasteButton_Click. The other items are
            // scanned from the last one down to index 1, so a removal never shifts an item that
            // has not been checked yet.
            if (pasteButton.DropDownItems.Count > 0)
            {
                ControlHelper.ClearEvent(pasteButton.DropDownItems[0], "");
                pasteButton.DropDownItems[0].Click += PasteButton_Click;
                for (int i = pasteButton.DropDownItems.Count - 1; i > 0; i--)
                {
                    if (pasteButton.DropDownItems[i].Name == "" || pasteButton.DropDownItems[i].Name == "")
                    {
                        pasteButton.DropDownItems.Remove(pasteButton.DropDownItems[i]);
                    }
                }
            }

            //分节按钮
            var insertTab = this.ribbon.TabPages[1] as RibbonInsertTab;
            // The new section button borrows the page-break button's icons and runs
            // Run_FormattingSection_Click. The group's dialog launcher is made visible and opens
            // the section format dialog.
            var pagesGroup = insertTab.FindItem(RibbonInsertTab.RibbonItem.TXITEM_PagesGroup) as RibbonGroup;
            var sectionButton = new RibbonButton();
            var pageBreakButton = pagesGroup.RibbonItems[0] as RibbonButton;
            sectionButton.SmallIcon = pageBreakButton.SmallIcon;
            sectionButton.LargeIcon = pageBreakButton.LargeIcon;
            sectionButton.Text = "";
            sectionButton.Click += Run_FormattingSection_Click;
            pagesGroup.RibbonItems.Add(sectionButton);
            pagesGroup.DialogBoxLauncher.Visible = true;
            pagesGroup.DialogBoxLauncher.Click += SectionFormat_Click;
            // This height becomes the expanded height that ShowExpand_Click caches on its first
            // toggle.
            this.panel1.Height = pagesGroup.Bottom + 3;

            var tablesGroup = insertTab.FindItem(RibbonInsertTab.RibbonItem.TXITEM_TablesGroup);
            var imageButton = insertTab.FindItem(RibbonInsertTab.RibbonItem.TXITEM_InsertImage) as RibbonSplitButton;
            var fileButton = insertTab.FindItem(RibbonInsertTab.RibbonItem.TXITEM_InsertFile) as RibbonButton;

            //图片分组
            var imageGroup = new RibbonGroup();
            // The image and file buttons each move into a new group of their own.
            // ControlHelper.ClearEvent is called on each button before this control's handler is
            // attached.
            imageGroup.SmallIcon = imageButton.SmallIcon;
            imageGroup.LargeIcon = imageButton.LargeIcon;
            imageGroup.Name = "";
            imageGroup.Text = "";
            imageGroup.RibbonItems.Add(imageButton);
            imageGroup.DialogBoxLauncher.Visible = false;
            ControlHelper.ClearEvent(imageButton, "");
            imageButton.ButtonClick += InsertImage_ButtonClick;
            System.Windows.Forms.Control imageItem = imageButton.DropDownItems[0];
            ControlHelper.ClearEvent(imageItem, "");
            imageItem.Click += InsertImageItem_Click;

            //文件导入分组
            var fileGroup = new RibbonGroup();
            fileGroup.SmallIcon = fileButton.SmallIcon;
            fileGroup.LargeIcon = fileButton.LargeIcon;
            fileGroup.Name = "";
            fileGroup.Text = "";
            ControlHelper.ClearEvent(fileButton, "");
            fileButton.Click += InsertFile_Click;
            fileGroup.RibbonItems.Add(fileButton);
            fileGroup.DialogBoxLauncher.Visible = false;

            //撤销、恢复按钮
            var editingGroup = this.ribbonTabFormatting.FindItem(RibbonFormattingTab.RibbonItem.TXITEM_EditingGroup) as RibbonGroup;
            if (editingGroup != null)
            {
                // An extra disabled button is added ahead of undo and redo. Both start disabled
                // until TextControl_PropertyChanged, hooked at the end of this method, enables
                // them.
                editingGroup.RibbonItems.Add(new RibbonButton() { DisplayMode = IconTextRelation.SmallIconLabeled, Enabled = false });
                _Run_Undo.Text = "";
                _Run_Undo.Enabled = false;
                System.Drawing.Image undoIcon = Helper.BitmapImageToBitmap(new BitmapImage(new Uri("", UriKind.RelativeOrAbsolute)));
                _Run_Undo.SmallIcon = undoIcon;
                _Run_Undo.Click += Run_Undo_Click;
                _Run_Undo.DisplayMode = IconTextRelation.SmallIconLabeled;
                editingGroup.RibbonItems.Add(_Run_Undo);
                _Run_Redo = new RibbonButton();
                _Run_Redo.Text = "";
                _Run_Redo.Enabled = false;
                _Run_Redo.SmallIcon = Helper.BitmapImageToBitmap(new BitmapImage(new Uri("", UriKind.RelativeOrAbsolute)));
                _Run_Redo.Click += Run_Redo_Click;
                _Run_Redo.DisplayMode = IconTextRelation.SmallIconLabeled;
                editingGroup.RibbonItems.Add(_Run_Redo);
            }

            //格式刷按钮和字号下拉框
            var fontGroup = this.ribbonTabFormatting.FindItem(RibbonFormattingTab.RibbonItem.TXITEM_FontGroup) as RibbonGroup;
            if (fontGroup != null)
            {
                _Run_FormattingCoding.ToolTip.Title = "";
                _Run_FormattingCoding.ToolTip.Description = "" + Environment.NewLine + "";
                System.Drawing.Image brushIcon = Helper.BitmapImageToBitmap(new BitmapImage(new Uri("", UriKind.RelativeOrAbsolute)));
                // The brush cursor is made from the HICON of the same bitmap that serves as the
                // button icon. MouseMove switches to it while brushing.
                brushingCursor = new Cursor(((Bitmap)brushIcon).GetHicon());
                _Run_FormattingCoding.SmallIcon = brushIcon;
                _Run_FormattingCoding.Height = 24;
                _Run_FormattingCoding.Width = 87;
                _Run_FormattingCoding.Click += Run_FormattingDouble_Click;
                _Run_FormattingCoding.DisplayMode = IconTextRelation.SmallIconLabeled;
                fontGroup.RibbonItems.Add(_Run_FormattingCoding);
                // Item 0 is taken as the font-name box and item 1 as the built-in size box. The
                // size box is hidden and replaced at the same index by cmb_input_size, which lists
                // the keys of fontSizeList. A committed selection and the Enter key both apply the
                // size through SetInputFontCmboxValue.
                cmb_size = fontGroup.RibbonItems[0] as RibbonComboBox;
                var fontSizeComboBox = fontGroup.RibbonItems[1] as RibbonComboBox;
                if (fontSizeComboBox != null)
                {
                    fontSizeComboBox.Hide();
                    cmb_input_size.Items.Clear();
                    cmb_input_size.Font = new System.Drawing.Font("仿宋", 8f);
                    object[] fontSizeKeys = fontSizeList.Select(x => x.Key).ToArray();
                    cmb_input_size.Items.AddRange(fontSizeKeys);
                    fontGroup.RibbonItems.RemoveAt(1);
                    fontGroup.RibbonItems.Insert(1, cmb_input_size);
                    cmb_input_size.SelectionChangeCommitted += Cmb_input_size_SelectionChangeCommitted;
                    cmb_input_size.KeyDown += Cmb_input_size_KeyDown;
                    cmb_input_size.SelectionLength = 0;
                }
            }

            // The groups are moved into the formatting tab while the insert tab still exists, and
            // the styles group is dropped. Tab page 1, the one cast to the insert tab above, is
            // removed afterwards.
            var stylesGroup = this.ribbonTabFormatting.FindItem(RibbonFormattingTab.RibbonItem.TXITEM_StylesGroup) as RibbonGroup;
            if (stylesGroup != null)
            {
                this.ribbonTabFormatting.RibbonGroups.Remove(stylesGroup);
            }
            this.ribbonTabFormatting.RibbonGroups.Add(pagesGroup);
            this.ribbonTabFormatting.RibbonGroups.Add(tablesGroup as RibbonGroup);
            this.ribbonTabFormatting.RibbonGroups.Add(imageGroup);
            this.ribbonTabFormatting.RibbonGroups.Add(fileGroup);

            var fontNameToolTip = (this.ribbonTabFormatting.FindItem(RibbonFormattingTab.RibbonItem.TXITEM_FontName) as RibbonComboBox).ToolTip;
            fontNameToolTip.Description = "";
            fontNameToolTip.Title = "";
            var fontSizeToolTip = (this.ribbonTabFormatting.FindItem(RibbonFormattingTab.RibbonItem.TXITEM_FontSize) as RibbonComboBox).ToolTip;
            fontSizeToolTip.Description = "";
            fontSizeToolTip.Title = "";

            this.ribbon.TabPages.RemoveAt(1);
            // The caret starts at the beginning of the document, and the undo/redo tracking is
            // hooked last.
            this.txTextControl1.InputPosition = new InputPosition(0);
            this.txTextControl1.PropertyChanged += TextControl_PropertyChanged;
        }

        /// <summary>
        /// 粘贴
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PasteButton_Click(object sender, EventArgs e)
        {
            // Fields stay fields by default. Only when GetPara reports the key as found does its
            // value, through Helper.ToBool, decide.
            bool isCanPastField = true;
            object value;
            if (GetPara != null && GetPara("", out value))
            {
                isCanPastField = Helper.ToBool(value);
            }
            PasteWithoutBookmark(isCanPastField);
        }

        /// <summary>
        /// 页面设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SectionFormat_Click(object sender, EventArgs e)
        {
            // Bound to the pages group's dialog launcher in FileVerification_Load.
            this.txTextControl1.SectionFormatDialog(0);
        }

        /// <summary>
        /// 插入图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertImage_ButtonClick(object sender, EventArgs e)
        {
            // When there are more than 20 images, a warning is shown first; the custom image
            // dialog then opens in either case. InsertImageItem_Click does the same for the
            // drop-down item.
            if (this.txTextControl1.Images.Count > 20)
            {
                MessageBoxX.Warning("");
            }
            TextControlExtensions.CustomDialog(this.txTextControl1.Images, null, true, null);
        }

        /// <summary>
        /// 插入图片菜单项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertImageItem_Click(object sender, EventArgs e)
        {
            if (this.txTextControl1.Images.Count > 20)
            {
                MessageBoxX.Warning("");
            }
            TextControlExtensions.CustomDialog(this.txTextControl1.Images, null, true, null);
        }

        /// <summary>
        /// 文件导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InsertFile_Click(object sender, EventArgs e)
        {
            // The click is forwarded to FileImportEvent, and nothing happens when no handler is
            // set.
            if (FileImportEvent != null)
            {
                FileImportEvent(sender, e);
            }
        }

        /// <summary>
        /// 选择字号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cmb_input_size_SelectionChangeCommitted(object sender, EventArgs e)
        {
            SetInputFontCmboxValue();
        }

        /// <summary>
        /// 录入字号后回车
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cmb_input_size_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies the typed size the same way as picking an entry; other keys only edit
            // the box text.
            if (e.KeyCode == Keys.Return)
            {
                SetInputFontCmboxValue();
            }
        }

        /// <summary>
        /// 控件显示时刷新字号下拉框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextControl_VisibleChanged(object sender, EventArgs e)
        {
            // Changes to hidden, and changes during disposal, are ignored.
            if (this.TextControl.Visible && !this.TextControl.Disposing)
            {
                TextcontrolShown();
            }
        }
        #endregion

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The context menu and tooltip are disposed through components; child controls are
            // disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the top panel holding the toggle button and the ribbon, the status bar docked at
        /// the bottom, and the editor filling the rest. The ribbon sits at y = -24 inside the
        /// 80-pixel panel, so its top 24 pixels lie above the panel. Layout is suspended while the
        /// controls are configured and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.ribbon = new TXTextControl.Windows.Forms.Ribbon.Ribbon();
            this.ribbonTabFormatting = new TXTextControl.Windows.Forms.Ribbon.RibbonFormattingTab();
            this.ribbonInsertTab = new TXTextControl.Windows.Forms.Ribbon.RibbonInsertTab();
            this.ribbonProofingTab = new TXTextControl.Windows.Forms.Ribbon.RibbonProofingTab();
            this.statusBar1 = new TXTextControl.StatusBar();
            this.txTextControl1 = new CustTxTextControl();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.ribbon.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip1.Name = "";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.ribbon);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "";
            this.panel1.Size = new System.Drawing.Size(684, 80);
            this.panel1.TabIndex = 5;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.BackColor = System.Drawing.Color.Transparent;
            this.button1.BackgroundImage = Properties.Resources.AdvanceAreaActiveShrink;
            this.button1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Font = new System.Drawing.Font("", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button1.ForeColor = System.Drawing.Color.White;
            this.button1.Location = new System.Drawing.Point(662, 0);
            this.button1.Margin = new System.Windows.Forms.Padding(0);
            this.button1.Name = "";
            this.button1.Size = new System.Drawing.Size(12, 10);
            this.button1.TabIndex = 11;
            this.button1.Tag = "";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.ShowExpand_Click);
            // 
            // ribbon
            // 
            this.ribbon.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.ribbon.Appearance = System.Windows.Forms.TabAppearance.Buttons;
            this.ribbon.Controls.Add(this.ribbonTabFormatting);
            this.ribbon.Controls.Add(this.ribbonInsertTab);
            this.ribbon.Controls.Add(this.ribbonProofingTab);
            this.ribbon.Font = new System.Drawing.Font("", 9F);
            this.ribbon.HotTrack = true;
            this.ribbon.Location = new System.Drawing.Point(0, -24);
            this.ribbon.Name = "";
            this.ribbon.SelectedIndex = 1;
            this.ribbon.Size = new System.Drawing.Size(684, 121);
            this.ribbon.TabIndex = 3;
            // 
            // ribbonTabFormatting
            // 
            this.ribbonTabFormatting.Location = new System.Drawing.Point(4, 27);
            this.ribbonTabFormatting.Name = "";
            this.ribbonTabFormatting.Size = new System.Drawing.Size(676, 90);
            this.ribbonTabFormatting.TabIndex = 1;
            // 
            // ribbonInsertTab
            // 
            this.ribbonInsertTab.Location = new System.Drawing.Point(4, 27);
            this.ribbonInsertTab.Name = "";
            this.ribbonInsertTab.Size = new System.Drawing.Size(676, 90);
            this.ribbonInsertTab.TabIndex = 3;
            // 
            // ribbonProofingTab
            // 
            this.ribbonProofingTab.Location = new System.Drawing.Point(4, 27);
            this.ribbonProofingTab.Name = "";
            this.ribbonProofingTab.Size = new System.Drawing.Size(676, 90);
            this.ribbonProofingTab.TabIndex = 4;
            // 
            // statusBar1
            // 
            this.statusBar1.BackColor = System.Drawing.SystemColors.Control;
            this.statusBar1.ColumnText = "";
            this.statusBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statusBar1.LineText = "";
            this.statusBar1.Location = new System.Drawing.Point(0, 439);
            this.statusBar1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.statusBar1.Name = "";
            this.statusBar1.PageText = "";
            this.statusBar1.SectionText = "";
            this.statusBar1.Size = new System.Drawing.Size(684, 22);
            this.statusBar1.TabIndex = 4;
            // 
            // txTextControl1
            // 
            this.txTextControl1.AllowDrag = true;
            this.txTextControl1.AllowDrop = true;
            this.txTextControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txTextControl1.DocumentTargetMarkers = true;
            this.txTextControl1.Font = new System.Drawing.Font("", 10F);
            this.txTextControl1.Location = new System.Drawing.Point(0, 90);
            this.txTextControl1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.txTextControl1.Name = "";
            this.txTextControl1.PageMargins.Bottom = 79.03D;
            this.txTextControl1.PageMargins.Left = 79.03D;
            this.txTextControl1.PageMargins.Right = 79.03D;
            this.txTextControl1.PageMargins.Top = 79.03D;
            this.txTextControl1.Size = new System.Drawing.Size(684, 349);
            this.txTextControl1.TabIndex = 0;
            this.txTextControl1.UserNames = null;
            // 
            // BaseTextControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txTextControl1);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "";
            this.Size = new System.Drawing.Size(684, 461);
            this.panel1.ResumeLayout(false);
            this.ribbon.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
