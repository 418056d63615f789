/*
 * Lets the user edit one entry of a shared header/footer list in a TX Text Control editor and
 * write it back. The constructor finds the entry by hfId in the passed collection and, if it holds
 * stored header or footer text, rebuilds them once the window has loaded. A context-menu item can
 * instead create default ones. SaveHeaderFooter serialises each existing part to Base64, plus an
 * alignment label read from its last line, onto that same entry. The labels it writes are the ones
 * the loader parses, so alignment survives a save and reload.
 */
using DevExpress.Xpf.Core;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TXTextControl;

namespace FileVerification.CustomTemplate.Views
{
    public partial class HeaderFooterEditView : WindowBase
    {      
        /// <summary>
        /// Replaced by the constructor with the caller's collection, so entries edited here are the
        /// caller's own objects.
        /// </summary>
        private ThreadSafeObservableCollection<HeaderFooterInfo> headerFooterList = new ThreadSafeObservableCollection<HeaderFooterInfo>();
        private int height = 600;
        /// <summary>
        /// Key of the entry being edited; every lookup in this class uses FirstOrDefault on HfId.
        /// </summary>
        public string hfId;
        private int jlHeight;
        private int sgHeight;
        private string title = "页眉页脚编辑";
        public string pdfFileName;
        public bool openFile = true;

        public HeaderFooterEditView(ThreadSafeObservableCollection<HeaderFooterInfo> headerFooterInfo,string id)
        {
            InitializeComponent();
            DataContext = this;
            // Shortens the editor page so the header and footer stay close to each other in view.
            baseTextControl.TextControl.PageSize.Height = 500;
            baseTextControl.TextControl.TextContextMenuOpening += TextControl_AddDefaultHerderAndFooterMenuOpening;
            // Once the editor has loaded, writes red instruction text at font size 360 at position
            // 0 of the body, not into a header or footer.
            baseTextControl.Load += (a, b) =>
            {
                baseTextControl.TextControl.InputPosition = new InputPosition(0);
                baseTextControl.TextControl.Selection.FontSize = 360;
                baseTextControl.TextControl.Selection.ForeColor = System.Drawing.Color.Red;
                baseTextControl.TextControl.Selection.Text = "悬挂在文档编辑的右键菜单中添加页眉\r\n悬挂在文档编辑的右键菜单中添加页脚";
            };
            hfId = id;
            HeaderFooterList = headerFooterInfo;
            var fModel = HeaderFooterList.FirstOrDefault(a => a.HfId == hfId);
            // The reload is attached only when at least one of HText or FText is non-empty; an
            // entry saved with neither part skips it.
            if (!string.IsNullOrEmpty(fModel.HText) || !string.IsNullOrEmpty(fModel.FText))
            {
                Loaded += (a, b) => { AddExistedHeaderAndFooter(); };
            }
        }

        public ThreadSafeObservableCollection<HeaderFooterInfo> HeaderFooterList
        {
            get { return headerFooterList; }
            set { headerFooterList = value; }
        }

        /// <summary>
        /// With new, this hides Window.Height only when accessed through this type; a WindowBase or
        /// Window reference still reaches the real window height.
        /// </summary>
        public new int Height
        {
            get { return height; }
            set { height = value; }
        }

        public int JlHeight
        {
            get { return jlHeight; }
            set { jlHeight = value; }
        }

        public int SgHeight
        {
            get { return sgHeight; }
            set { sgHeight = value; }
        }

        public new string Title
        {
            get { return title; }
            set { title = value; }
        }

        #region 加载已经存在的HeadFooterView 
        /// <summary>
        /// Rebuilds a header or footer only when the section lacks one and stored text exists. An
        /// existing part is left as it is, so calling this twice never duplicates or overwrites
        /// content.
        /// </summary>
        public void AddExistedHeaderAndFooter()
        {
            var fModel = HeaderFooterList.FirstOrDefault(a => a.HfId == hfId);
            if (fModel == null)
            {
                return;
            }
            Section section = baseTextControl.TextControl.Sections.GetItem();
            HeaderFooter h = section.HeadersAndFooters.GetItem(HeaderFooterType.Header);
            if (h == null && !string.IsNullOrEmpty(fModel.HText))
            {
                section.HeadersAndFooters.Add(HeaderFooterType.Header);
                h = section.HeadersAndFooters.GetItem(HeaderFooterType.Header);

                // Decodes what SaveHeaderFooter stored and inserts it at the new header's
                // selection in the same binary format it was saved in.
                byte[] buffer = Convert.FromBase64String(fModel.HText);
                h.Selection.Load(buffer, TXTextControl.BinaryStreamType.InternalUnicodeFormat);
                // A null or empty label, as written when no header was saved, falls back to
                // centred. A label outside the four cases leaves the loaded alignment unchanged.
                switch (fModel.HLastRowPosition)
                {
                    case null:
                    case "":
                    case "水平居中":
                        h.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Center;
                        break;
                    case "左对齐":
                        h.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left;
                        break;
                    case "右对齐":
                        h.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Right;
                        break;
                    case "两端对齐":
                        h.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Justify;
                        break;
                }

            }

            HeaderFooter f = section.HeadersAndFooters.GetItem(HeaderFooterType.Footer);
            if (f == null && !string.IsNullOrEmpty(fModel.FText))
            {
                section.HeadersAndFooters.Add(HeaderFooterType.Footer);
                f = section.HeadersAndFooters.GetItem(HeaderFooterType.Footer);
                byte[] buffer = Convert.FromBase64String(fModel.FText);
                f.Selection.Load(buffer, TXTextControl.BinaryStreamType.InternalUnicodeFormat);

                switch (fModel.FLastRowPosition)
                {
                    case null:
                    case "":
                    case "水平居中":
                        f.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Center;
                        break;
                    case "左对齐":
                        f.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left;
                        break;
                    case "右对齐":
                        f.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Right;
                        break;
                    case "两端对齐":
                        f.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Justify;
                        break;
                }

            }       
        }

        /*添加TXTextControl中鼠标右键菜单项（提供默认页眉页脚设置）*/
        public void TextControl_AddDefaultHerderAndFooterMenuOpening(object sender, TextContextMenuEventArgs e)
        {
            // A new item is created on every menu opening, so it appears exactly once in each
            // shown menu.
            System.Windows.Forms.ToolStripMenuItem tsmi = new System.Windows.Forms.ToolStripMenuItem("默认建立页眉和页脚");
            tsmi.Click += (a, b) =>
            {
                // Header and footer are checked separately: a click adds default text only to the
                // missing one and never replaces existing content.
                Section section = baseTextControl.TextControl.Sections.GetItem();
                //页眉不存在直接新增
                if (section.HeadersAndFooters.GetItem(HeaderFooterType.Header) == null)
                {
                    section.HeadersAndFooters.Add(HeaderFooterType.Header);
                    var h = section.HeadersAndFooters.GetItem(HeaderFooterType.Header);
                    //页眉写文字
                    h.Selection.Text = "文档模板";
                    //设置文字位置
                    h.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Center;
                }
                //页脚不存在直接新增
                if (section.HeadersAndFooters.GetItem(HeaderFooterType.Footer) == null)
                {
                    section.HeadersAndFooters.Add(HeaderFooterType.Footer);
                    var f = section.HeadersAndFooters.GetItem(HeaderFooterType.Footer);                    
                    f.Selection.Text = @"示例单位名称";
                    f.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Center;
                }
            };
            e.TextContextMenu.Items.Add(tsmi);
        }

        #endregion

        #region 将TXTextControl中内容保存到dataGrid的HeadFootInfo字段中
        /// <summary>
        /// 保存页眉中内容用于文档替换和文档生成页面初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SaveHeaderFooter(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reads the live editor state, so anything typed but never saved is lost when the
            // window closes.
            Section section = baseTextControl.TextControl.Sections.GetItem();
            HeaderFooter hf = section.HeadersAndFooters.GetItem(HeaderFooterType.Header);
            HeaderFooter ff = section.HeadersAndFooters.GetItem(HeaderFooterType.Footer);
            if (hf == null && ff == null)
            {
                // Returns before touching the entry, so its previous stored values remain.
                MessageBoxX.Warning("请先设置页眉页脚");
                return;
            }
            var headerContent = "";
            var footerContent = "";
            var hAlignment = "";
            var fAlignmnent = "";
            if (hf != null)
            {
                // Lines is indexed from 1 to Count. For a header whose first line starts at 1 and
                // whose last line starts at 20 with length 10: hStart is 0, hLen is 31 and the
                // selection spans 31 positions covering every line.
                int hStart = hf.Lines[1].Start - 1;
                int hAStart = hf.Lines[hf.Lines.Count].Start;
                int hLen = hf.Lines[hf.Lines.Count].Start + hf.Lines[hf.Lines.Count].Length+1;
                hf.Selection.Start = hStart;
                hf.Selection.Length = hLen - hStart;
                hf.Selection.Save(out byte[] hBuffer, TXTextControl.BinaryStreamType.InternalUnicodeFormat);
                headerContent = Convert.ToBase64String(hBuffer);
                // Moves the selection onto the last line so the alignment read next is that
                // line's. The field it feeds is named for the last row.
                hf.Selection.Start = hAStart;
                hf.Selection.Length = hLen - hStart;
                // Stored as the label both readers (this view and TemplateEditView) match on.
                hAlignment = PositionLabel(hf.Selection.ParagraphFormat.Alignment);
            }
            // Mirrors the header branch for the footer, but with a selection length of fLen +
            // fStart; for a first line starting at 1, fStart is 0, so the length equals fLen.
            if (ff != null)
            {
                int fStart = ff.Lines[1].Start - 1;
                int fAStart = ff.Lines[ff.Lines.Count].Start;
                int fLen = ff.Lines[ff.Lines.Count].Start + ff.Lines[ff.Lines.Count].Length+1;
                ff.Selection.Start = fStart;
                ff.Selection.Length = fLen + fStart;
                ff.Selection.Save(out byte[] fBuffer, TXTextControl.BinaryStreamType.InternalUnicodeFormat);
                footerContent = Convert.ToBase64String(fBuffer);
                ff.Selection.Start = fAStart;
                ff.Selection.Length = fLen + fStart;
                fAlignmnent = PositionLabel(ff.Selection.ParagraphFormat.Alignment);
            }

            // Writes all four fields unconditionally; a missing header or footer is stored as
            // empty text with an empty label, which the loader treats as absent and centred.
            var fModel = HeaderFooterList.FirstOrDefault(a => a.HfId == hfId);
            fModel.HText = headerContent;
            fModel.FText = footerContent;
            fModel.HLastRowPosition = hAlignment;
            fModel.FLastRowPosition = fAlignmnent;

            MessageBoxX.Info("保存页眉页脚成功");
        }

        /// <summary>
        /// 对齐方式对应的位置名称(左对齐/右对齐/水平居中/两端对齐)
        /// </summary>
        private static string PositionLabel(TXTextControl.HorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case TXTextControl.HorizontalAlignment.Left:
                    return "左对齐";
                case TXTextControl.HorizontalAlignment.Right:
                    return "右对齐";
                case TXTextControl.HorizontalAlignment.Justify:
                    return "两端对齐";
                default:
                    return "水平居中";
            }
        }
        #endregion

        #region 取消按钮关闭业务窗口
        /// <summary>
        /// Closes without writing to the entry, discarding unsaved edits.
        /// </summary>
        public void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

    }
}
