/*
 * Code-behind for the template editing window, which shows a Word template in the embedded editor
 * textControl1 and keeps it in step with the template's chapters, fields, tables, headers and
 * footers. Chapter and header/footer work loads .docx files from disk into off-screen
 * ServerTextControl instances, changes them, saves them back and then reloads the on-screen
 * editor. Field refreshes change textControl1 directly. The current template comes from DataObj,
 * the header/footer choices are copied from StaticObj when the window is built, and
 * TemplateEditViewModel in DataContext carries the IsNeedSave flag. IsNeedSave is set before each
 * textControl1.SaveFile call.
 */
namespace FileVerification.CustomTemplate.Views
{
    using FileVerification.Business.CustomTemplate;
    using FileVerification.Common;
    using FileVerification.CustomTemplate.Common;
    using FileVerification.CustomTemplate.IView;
    using FileVerification.CustomTemplate.ViewModel;
    using FileVerification.Model;
    using FileVerification.WPFBase;
    using FileVerification.WPFBase.CustomControls;
    using FileVerification.WPFBase.UserControls;
    using FileVerification.WPFBase.Word;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using TXTextControl;
    using HorizontalAlignment = TXTextControl.HorizontalAlignment;

    /// <summary>
    /// TemplateEditView.xaml 的交互逻辑
    /// </summary>
    public partial class TemplateEditView : WindowBase, ITemplateEditView
    {
        #region 当前打开的文件信息
        /// <summary>
        /// Returns null when DataObj is unset or is not a TemplateFileInfo. Members below that read
        /// its BaseDir, TemplateName or TableList assume it has been set.
        /// </summary>
        private TemplateFileInfo TemplateFileInfo
        {
            get { return this.DataObj as TemplateFileInfo; }
        }
        #endregion

        #region 私有参数
        /// <summary>
        /// Load settings that recognise Word, Heiler and Word form-field application fields,
        /// limited to the file-replacement and table-replacement field type names from
        /// TemplateVariableUtil.
        /// </summary>
        private LoadSettings loadSetting = new LoadSettings
        {
            ApplicationFieldFormat = ApplicationFieldFormat.MSWord | ApplicationFieldFormat.Heiler | ApplicationFieldFormat.MSWordTXFormFields,
            ApplicationFieldTypeNames = new string[] {
                       TemplateVariableUtil.FIELD_TYPE_NAME_FILE,//文件替换域
                       TemplateVariableUtil.FIELD_TYPE_NAME_TABLE//表格替换域
            }
        };
        //表格Id和添加文字的映射信息
        private Dictionary<int, string> tableIdDic = new Dictionary<int, string>();
        /// <summary>
        /// Backing list for HeaderFooterList. AddHerderAndFooter looks up header/footer definitions
        /// by id only in this list.
        /// </summary>
        private ThreadSafeObservableCollection<HeaderFooterInfo> headerFooterList = new ThreadSafeObservableCollection<HeaderFooterInfo>();
        #endregion

        #region 构造函数及基础数据初始化
        /// <summary>
        /// Event wiring must follow InitializeComponent, because textControl1 only exists after it
        /// runs.
        /// </summary>
        public TemplateEditView()
        {
            this.InitializeComponent();
            // SetTemplateType runs each time DataObj is replaced.
            this.AfterDataObjChanged = this.SetTemplateType;
            this.ContentRendered += TemplateEditView_ContentRendered;
            //注册定位书签方法
            this.textControl1.LocationBookmark = this.SelectChapter;
            //注册删除域后的方法
            this.textControl1.AfterDeleteFieldEvent = this.DeleteFeildRelation;
            //删除表格域的事件
            this.textControl1.TextControl.TableDeleted += TextControl_TableDeleted;
            //添加新域后的事件
            this.textControl1.AddNewFieldInfoEvent += this.BtnAddFieldClick;
            // Copies the shared header/footer definitions into this window's list. A later change
            // to StaticObj.HeaderFooterList only reaches this window if ResetList is called again.
            HeaderFooterList.ResetList(StaticObj.HeaderFooterList);
        }

        /// <summary>
        /// Matches a deleted table to its TableList entry through the bookmark stored in tableIdDic
        /// under the table's ID, then removes that entry's field relations.
        /// </summary>
        private void TextControl_TableDeleted(object sender, TableEventArgs e)
        {
            if(e.Table != null && tableIdDic.ContainsKey(e.Table.ID))
            {
                // Throws if TemplateFileInfo is null, because TableList is read without a null
                // check.
                string tableCode = TemplateFileInfo.TableList.FirstOrDefault(x => x.Bookmark == tableIdDic[e.Table.ID])?.Code;
                // The mapping is removed only when a table code was found. If no TableList entry
                // carries the bookmark, the ID stays in tableIdDic.
                if(tableCode != null)
                {
                    this.DeleteFeildRelation(tableCode);
                    tableIdDic.Remove(e.Table.ID);
                }
            }
        }
        #endregion

        #region 打开文件后填充文件内容

        /// <summary>
        /// 初始化word文件
        /// </summary>
        /// <param name="templateFileInfo"></param>
        public void InitTemplateWord(TemplateFileInfo templateFileInfo)
        {
            // A null argument does nothing. The view model must be in DataContext before this
            // call, because its CurrTemplateInfo is read without a check.
            if (templateFileInfo != null)
            {
                // BaseDir is joined by plain concatenation, so it has to end with a directory
                // separator.
                string templatePath = templateFileInfo.BaseDir + templateFileInfo.TemplateName + FileUtil.FILE_SUFFIX_DOCX;
                using (var textControl = new ServerTextControl())
                {
                    // Create must be called on a ServerTextControl before Load.
                    textControl.Create();
                    // ReadWrite access means the call fails if the template is read-only or locked
                    // by another process.
                    using (FileStream templateFileStream = new FileStream(templatePath, FileMode.Open, FileAccess.ReadWrite))
                    {
                        textControl.Load(templateFileStream, StreamType.WordprocessingML);
                        templateFileStream.Close();
                    }
                    ///测试，添加章节操作
                    ApplyTemplateChapters(textControl, templateFileInfo.ChapterList, null,null);
                    //需要重新设置页眉页脚的问题(题目)
                    var viewModel = (this.DataContext as TemplateEditViewModel);
                    // Headers and footers are applied after the chapters, so sections added by
                    // ApplyTemplateChapters receive them as well. A null id leaves them as they
                    // are, and an empty id removes them.
                    AddHerderAndFooter(viewModel.CurrTemplateInfo.HeaderFooterId, textControl);
                    // The result overwrites the same file it was loaded from.
                    textControl.Save(templatePath, StreamType.WordprocessingML);
                }


            }
        }


        public ThreadSafeObservableCollection<HeaderFooterInfo> HeaderFooterList { get => headerFooterList; set => headerFooterList = value; }

        /// <summary>
        /// 添加页眉和页脚
        /// </summary>
        /// <param name="hfId">页眉页脚的Id</param>
        /// <param name="textControl">文档控件</param>
        public void AddHerderAndFooter(string hfId, IFormattedText textControl)
        {
            // The null and empty-string cases are tested separately and mean different things, so
            // they cannot be merged into one IsNullOrEmpty test.
            if (hfId == null)//表示不用更改之前设置好的页眉页脚，用于地方单位打开时不设置页眉页脚
                return;
            if (hfId == "")//表示删除页眉页脚的设置信息
            {
                DeleteHerderAndFooter(textControl);
                return;
            }
            // An id that is not in HeaderFooterList returns here without changing the document or
            // setting IsNeedSave.
            HeaderFooterInfo hfInfo = HeaderFooterList.FirstOrDefault(x => x.HfId == hfId);
            if (hfInfo == null)
                return;

            // Only TextControl and ServerTextControl expose Sections. Any other IFormattedText
            // leaves this list empty, so the loop is skipped, but IsNeedSave is still set and
            // textControl1 is still saved.
            List<Section> sections = new List<Section>();
            //获取文档中所有的节
            if (textControl is TextControl)
            {
                sections.AddRange(((TextControl)textControl).Sections.Cast<Section>());
            }
            else if (textControl is ServerTextControl)
            {
                sections.AddRange(((ServerTextControl)textControl).Sections.Cast<Section>());
            }
            foreach (Section sect in sections)
            {
                //设置页眉信息
                HeaderFooter hfHeader = sect.HeadersAndFooters.GetItem(HeaderFooterType.Header);
                // A section with no header gets a new, empty one. An existing header has its text
                // cleared instead, so the section keeps the header itself.
                if (hfHeader == null)
                {
                    sect.HeadersAndFooters.Add(HeaderFooterType.Header);
                    hfHeader = sect.HeadersAndFooters.GetItem(HeaderFooterType.Header);
                }
                else
                {
                    int line1start = hfHeader.Lines[1].Start - 1;//计算原来的行
                    int lastLineStart = hfHeader.Lines[hfHeader.Lines.Count].Start + hfHeader.Lines[hfHeader.Lines.Count].Length + 1;
                    hfHeader.Selection.Start = line1start;
                    hfHeader.Selection.Length = lastLineStart - line1start;//删除文本
                    // Setting the selection text to "" deletes the whole range before the stored
                    // content is loaded.
                    hfHeader.Selection.Text = "";
                }
                if (!string.IsNullOrEmpty(hfInfo.HText))
                {
                    // HText holds a Base64 fragment in the format HeaderFooterEditView saves it in.
                    // Invalid Base64 throws FormatException here, after the old header text has
                    // already been cleared.
                    byte[] buffer = Convert.FromBase64String(hfInfo.HText);
                    // The stored fragment is inserted at the selection, which is now the emptied
                    // header.
                    hfHeader.Selection.Load(buffer, BinaryStreamType.InternalUnicodeFormat);
                    #region 页眉位置设置
                    // Null, empty and HEADER_FOOTER_POSITION_LEFT all give left alignment. A value
                    // that matches no case keeps the alignment that came with the loaded fragment.
                    switch (hfInfo.HLastRowPosition)//与数据库保存信息对应
                    {
                        case null:
                        case "":
                        case HEADER_FOOTER_POSITION_LEFT:
                            hfHeader.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left;
                            break;
                        case HEADER_FOOTER_POSITION_RIGHT:
                            hfHeader.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Right;
                            break;
                        case HEADER_FOOTER_POSITION_MIDDLE:
                            hfHeader.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Center;
                            break;
                        case HEADER_FOOTER_POSITION_DOUBLE_ENDS:
                            hfHeader.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Justify;
                            break;
                    }
                    #endregion
                }
                else
                {
                    // With no stored text, a single space is written so the header is not left
                    // empty, and it is aligned left.
                    hfHeader.Selection.Text = " ";//填充空字符
                    hfHeader.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left;
                }

                //页脚信息
                HeaderFooter hfFoot = sect.HeadersAndFooters.GetItem(HeaderFooterType.Footer);
                // The footer goes through the same clear, load and align steps as the header,
                // using FText and FLastRowPosition.
                if (hfFoot == null)
                {
                    sect.HeadersAndFooters.Add(HeaderFooterType.Footer);
                    hfFoot = sect.HeadersAndFooters.GetItem(HeaderFooterType.Footer);
                }
                else
                {
                    int line1start = hfFoot.Lines[1].Start - 1;//计算原来的行
                    int lastLineStart = hfFoot.Lines[hfFoot.Lines.Count].Start + hfFoot.Lines[hfFoot.Lines.Count].Length + 1;
                    hfFoot.Selection.Start = line1start;
                    hfFoot.Selection.Length = lastLineStart - line1start;//删除文本
                    hfFoot.Selection.Text = "";
                }
                if (!string.IsNullOrEmpty(hfInfo.FText))
                {
                    // Base64 in FText is decoded the same way as HText. Invalid input throws after
                    // the old footer text is already gone.
                    byte[] buffer = Convert.FromBase64String(hfInfo.FText);
                    hfFoot.Selection.Load(buffer, BinaryStreamType.InternalUnicodeFormat);
                    #region 页脚位置设置
                    // Null, empty and HEADER_FOOTER_POSITION_LEFT give left alignment. Unmatched
                    // values keep the loaded alignment.
                    switch (hfInfo.FLastRowPosition)//与数据库保存信息对应
                    {
                        case null:
                        case "":
                        case HEADER_FOOTER_POSITION_LEFT:
                            hfFoot.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left;
                            break;
                        case HEADER_FOOTER_POSITION_RIGHT:
                            hfFoot.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Right;
                            break;
                        case HEADER_FOOTER_POSITION_MIDDLE:
                            hfFoot.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Center;
                            break;
                        case HEADER_FOOTER_POSITION_DOUBLE_ENDS:
                            hfFoot.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Justify;
                            break;
                    }
                    #endregion
                }
                else
                {
                    hfFoot.Selection.Text = " ";//填充空字符
                    hfFoot.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left;
                }
            }

            (this.DataContext as TemplateEditViewModel).TemplateFileInfo.IsNeedSave = true;
            // textControl1 is always the control saved, even when the changes above were made on a
            // ServerTextControl that the caller saves.
            this.textControl1.SaveFile();
        }
        /// <summary>
        /// 删除页眉和页脚
        /// </summary>
        /// <param name="textControl"></param>
        public void DeleteHerderAndFooter(IFormattedText textControl)
        {
            // Sections are collected the same way as in AddHerderAndFooter. Other IFormattedText
            // types yield no sections and nothing is removed.
            List<Section> sections = new List<Section>();
            if (textControl is TextControl)
            {
                sections.AddRange(((TextControl)textControl).Sections.Cast<Section>());
            }
            else if (textControl is ServerTextControl)
            {
                sections.AddRange(((ServerTextControl)textControl).Sections.Cast<Section>());
            }
            // Stays false when no section had a header or footer. In that case the document is not
            // marked dirty and is not saved.
            bool isNeedFresh = false;   //对文档的页眉页脚进行结果上的判断
            foreach (Section sect in sections)
            {
                // The header and the footer are checked separately, so a section that has only one
                // of them loses just that one.
                if (sect.HeadersAndFooters.GetItem(HeaderFooterType.Header) != null)
                {
                    isNeedFresh = true;
                    sect.HeadersAndFooters.Remove(HeaderFooterType.Header);
                }
                if (sect.HeadersAndFooters.GetItem(HeaderFooterType.Footer) != null)
                {
                    isNeedFresh = true;
                    sect.HeadersAndFooters.Remove(HeaderFooterType.Footer);
                }
            }
            if (isNeedFresh)
            {
                (this.DataContext as TemplateEditViewModel).TemplateFileInfo.IsNeedSave = true;
                this.textControl1.SaveFile();
            }
        }
        #endregion

        #region 章节更换

        /// <summary>
        /// 刷新打开文件的章节内容
        /// </summary>
        /// <param name="chapterList">章节列表</param>
        /// <param name="oldChapterList">原来的章节列表</param>
        public void RefreshChapter(IList<WordTemplateConfigInfo> chapterList, IList<WordTemplateConfigInfo> oldChapterList)
        {
            //在更改章节内容之前需要判断选择的书签是否是单章节
            this.textControl1.DisabledBookmarks.Clear();
            // IsUpdateBehind stays true for the whole refresh, and the finally block resets it
            // even if a copy, load or save throws.
            try
            {
                textControl1.IsUpdateBehind = true;
                // Picks the first chapter in CHAPTERDELETE state and disables its bookmark in the
                // editor. This only happens when the template .docx already exists on disk.
                WordTemplateConfigInfo firstChapter = chapterList.FirstOrDefault(x => x.State == WordTemplateConfigInfo.CHAPTERDELETE);
                if (firstChapter != null && File.Exists(TemplateFileInfo.BaseDir + TemplateFileInfo.TemplateName + FileUtil.FILE_SUFFIX_DOCX))
                {
                    this.textControl1.DisabledBookmarks.Add(firstChapter.BookMark);
                }

                //找出新增或者被修改状态的子章节
                List<WordTemplateConfigInfo> chaildChapterList = chapterList.Where(x => (x.State == WordTemplateConfigInfo.CHAPTERADD
                || x.State == WordTemplateConfigInfo.CHAPTERCHANGE) && x.IsChilds).ToList();
                // Added or changed child chapters are rebuilt one by one in their own files. With
                // none, the whole template file is rebuilt in the else branch instead.
                if (chaildChapterList.Count > 0)
                {
                    foreach (WordTemplateConfigInfo item in chaildChapterList)
                    {
                        // Throws if oldChapterList is null and there are child chapters to
                        // process.
                        WordTemplateConfigInfo confInfo = oldChapterList.FirstOrDefault(x => x.TemplateChapterId.Equals(item.TemplateChapterId));
                        // A child chapter found in the old list keeps its DocumentUrl, so its file
                        // is reused. A new chapter gets a new GUID name with the .docx suffix.
                        item.DocumentUrl = confInfo == null ? Guid.NewGuid().ToString() + FileUtil.FILE_SUFFIX_DOCX : confInfo.DocumentUrl;
                        string urlPath = TemplateFileInfo.BaseDir + item.DocumentUrl;
                        // Only the file name goes into the temporary path, with no directory, so
                        // the backup copy is resolved against the process's current directory.
                        string tempDir = Path.GetFileNameWithoutExtension(urlPath) + FileUtil.FILE_TEMP_SUFFIX;
                        if (File.Exists(urlPath))
                        {
                            // The existing chapter file is copied to the temporary path before it
                            // is overwritten, so its content can be carried into the rebuilt
                            // chapter.
                            File.Copy(urlPath, tempDir, true);  //保留原来章节之间的数据
                        }
                        string chapterPath = TemplateManager.CustTemplateBaseDir + Path.DirectorySeparatorChar + item.TemplateChapterId + FileUtil.FILE_SUFFIX_DOCX;
                        // Overwrites the chapter file with the clean chapter source stored under
                        // CustTemplateBaseDir and named by TemplateChapterId.
                        File.Copy(chapterPath, urlPath, true);  //文件拷贝后
                        List<WordTemplateConfigInfo> newChapterList = new List<WordTemplateConfigInfo>() { item };
                        // The list starts with the chapter itself, and FindChilds adds its
                        // descendants from chapterList, so the whole subtree is applied to this
                        // one file.
                        item.FindChilds(chapterList, ref newChapterList);//获取子章节的层次结构
                        #region 更换章节内容
                        using (var textControl = new ServerTextControl())
                        {
                            textControl.Create();
                            using (FileStream tableFileStream = new FileStream(urlPath, FileMode.Open, FileAccess.ReadWrite))
                            {
                                textControl.Load(tableFileStream, StreamType.WordprocessingML);
                                tableFileStream.Close();
                            }
                            // A backup exists only when the chapter file existed before. Only then
                            // is a second control loaded with the old content and passed as the
                            // source for ApplyTemplateChapters.
                            if (File.Exists(tempDir))
                            {
                                using (var tmptextControl = new ServerTextControl())
                                {
                                    tmptextControl.Create();
                                    using (FileStream templateFileStream = new FileStream(tempDir, FileMode.Open, FileAccess.ReadWrite))
                                    {
                                        tmptextControl.Load(templateFileStream, StreamType.WordprocessingML);
                                        templateFileStream.Close();
                                    }
                                    ApplyTemplateChapters(textControl, newChapterList, tmptextControl, oldChapterList);
                                }
                            }
                            else
                            {
                                ApplyTemplateChapters(textControl, newChapterList, null, oldChapterList);
                            }
                            #region 删除的章节有文字,须将文字删除
                            if (oldChapterList != null && oldChapterList.Count > 0)
                            {
                                // Document targets are read after ApplyTemplateChapters, so their
                                // positions match the rebuilt document.
                                List<DocumentTarget> oldDocumentTargets = textControl.DocumentTargets.OfType<DocumentTarget>().ToList();
                                List<WordTemplateConfigInfo> oldChapters = oldChapterList.Where(x => x.State == WordTemplateConfigInfo.CHAPTERDELETE).ToList();
                                if (oldChapters.Count > 0)
                                {
                                    foreach (WordTemplateConfigInfo deleteChapter in oldChapters)
                                    {
                                        #region 删除文字
                                        // A deleted chapter's text is removed only when both its
                                        // start and end bookmark targets are found. If either is
                                        // missing, that chapter is skipped.
                                        var start = oldDocumentTargets.FirstOrDefault(t => t.Name.Equals(deleteChapter.ChapterBookMarkStart));
                                        var end = oldDocumentTargets.FirstOrDefault(t => t.Name.Equals(deleteChapter.ChapterBookMarkEnd));
                                        if (start != null && end != null)
                                        {
                                            // The range starts one position before the start
                                            // target and runs two past the distance between the
                                            // targets. Example: starts at 10 and 30 give a
                                            // selection start of 9 and a length of 22.
                                            WordOperate.SetSelection(textControl, start.Start - 1, end.Start - start.Start + 2, false);
                                            // Special objects in the range are removed before the
                                            // text is cleared.
                                            WordOperate.RemoveSpecialObjectInSelection(textControl, false);
                                            textControl.Selection.Text = "";
                                        }
                                        #endregion
                                    }
                                }
                            }
                            #endregion
                            textControl.Save(urlPath, StreamType.WordprocessingML);
                        }
                        #region 删除临时文件
                        // File.Delete does not throw when no backup was created for this chapter.
                        File.Delete(tempDir);
                        #endregion

                        #endregion
                    }

                    // Only the first rebuilt child's file is shown in the editor once every child
                    // has been saved.
                    this.textControl1.LoadFile(TemplateFileInfo.BaseDir + chaildChapterList[0].DocumentUrl);
                }
                else
                {
                    // The full template is rebuilt from the base template file named
                    // WordTemplateConfigInfo.FILE_TEMPLATE_ID.
                    string tempPath = TemplateManager.CustTemplateBaseDir + Path.DirectorySeparatorChar + WordTemplateConfigInfo.FILE_TEMPLATE_ID + FileUtil.FILE_SUFFIX_DOCX;
                    string templatePath = TemplateFileInfo.BaseDir + TemplateFileInfo.TemplateName + FileUtil.FILE_SUFFIX_DOCX;
                    string templateTempPath = Path.GetFileNameWithoutExtension(templatePath) + FileUtil.FILE_TEMP_SUFFIX;
                    // Throws if the template file does not exist yet. The backup goes to a file
                    // name with no directory, resolved against the current directory.
                    File.Copy(templatePath, templateTempPath, true);
                    File.Copy(tempPath, templatePath, true);
                    using (var textControl = new ServerTextControl())
                    {
                        textControl.Create();
                        using (FileStream templateFileStream = new FileStream(templatePath, FileMode.Open, FileAccess.ReadWrite))
                        {
                            textControl.Load(templateFileStream, StreamType.WordprocessingML);
                            templateFileStream.Close();
                        }
                        // The on-screen editor's current document is the content source, so text
                        // already entered in the chapters is carried into the rebuilt file.
                        ApplyTemplateChapters(textControl, chapterList, this.textControl1.TextControl, oldChapterList);
                        #region 删除的章节有文字,须将文字删除
                        // Deleted chapters have their text removed using the same bookmark range
                        // rule as the child branch above.
                        if (oldChapterList != null && oldChapterList.Count > 0)
                        {
                            List<DocumentTarget> oldDocumentTargets = textControl.DocumentTargets.OfType<DocumentTarget>().ToList();
                            List<WordTemplateConfigInfo> oldChapters = oldChapterList.Where(x => x.State == WordTemplateConfigInfo.CHAPTERDELETE).ToList();
                            if (oldChapters.Count > 0)
                            {
                                foreach (WordTemplateConfigInfo deleteChapter in oldChapters)
                                {
                                    var start = oldDocumentTargets.FirstOrDefault(t => t.Name.Equals(deleteChapter.ChapterBookMarkStart));
                                    var end = oldDocumentTargets.FirstOrDefault(t => t.Name.Equals(deleteChapter.ChapterBookMarkEnd));
                                    if (start != null && end != null)
                                    {
                                        WordOperate.SetSelection(textControl, start.Start - 1, end.Start - start.Start + 2, false);
                                        WordOperate.RemoveSpecialObjectInSelection(textControl, false);
                                        textControl.Selection.Text = "";
                                    }
                                }
                            }
                        }
                        #endregion
                        textControl.Save(templatePath, StreamType.WordprocessingML);
                        // Reloads the editor from the saved file so it shows the rebuilt template.
                        this.textControl1.LoadFile(templatePath);
                    }
                    // The backup copy is removed only after the rebuilt file has been saved and
                    // reloaded.
                    File.Delete(templateTempPath);
                }
                // Undo history is cleared so an undo cannot step back into the document as it was
                // before the reload.
                textControl1.TextControl.ClearUndo();

            }
            finally
            {
                // Reset in finally so the flag is cleared on every exit path.
                textControl1.IsUpdateBehind = false;
            }
        }
        #endregion

        #region 字段更换

        /// <summary>
        /// Matches each application field in the editor against fieldList by source field code.
        /// Unmatched fields are removed, and matched fields get their name, display text and, for
        /// select fields, a new second parameter.
        /// </summary>
        public void RefreshFieldList(IList<ValidateInfo> fieldList, Dictionary<string, string> selectValueChangeDic)
        {
            // All nodes of the field and table tree are expanded before the document fields are
            // changed.
            this.tvFieldAndTable.ExpandAllNodes();
            try
            {
                textControl1.IsUpdateBehind = true;
                // Only fields with at least two parameters are handled, because the field code is
                // read from Parameters[1].
                List<ApplicationField> allFieldList = this.textControl1.AllFieldList.Where(x => x.Parameters.Length > 1).ToList(); ;
                foreach (ApplicationField field in allFieldList)
                {
                    //解析出文件域的字段编码
                    string wordFieldCode = FormatHelper.GetSourceFieldCode(field.Parameters[1]);
                    ValidateInfo validate = fieldList.FirstOrDefault(x => x.WordFieldName == wordFieldCode);
                    // A field whose code is not in fieldList is removed from the document. The raw
                    // Parameters[1] is then passed on to remove what that field produced in the
                    // chapters.
                    if (validate == null)
                    {
                        this.textControl1.TextControl.ApplicationFields.Remove(field);
                        //移除文件域的同时也需要处理该文件域在章节中生成的内容
                        this.DeleteFeildRelation(field.Parameters[1]);
                    }
                    else
                    {
                        // The field name is set to the validation Id, and the field text shows the
                        // validation name in brackets. Example: the name Amount shows as [Amount].
                        field.Name = validate.Id;
                        field.Text = "[" + validate.Name + "]";
                        // Only select fields, meaning Parameters[1] contains "SelectField=1",
                        // whose full Parameters[1] is a key in selectValueChangeDic get a new
                        // second parameter.
                        if (selectValueChangeDic != null && selectValueChangeDic.Count > 0 && field.Parameters.Length > 1)
                        {
                            //表示为下拉列表，并且下拉值重新就该变过
                            if ((field.Parameters[1] ?? "").Contains("SelectField=1") && selectValueChangeDic.ContainsKey(field.Parameters[1]))
                            {
                                // A new array is built and assigned through the Parameters setter,
                                // instead of changing elements of the array the getter returned.
                                var tempParams = new string[field.Parameters.Length];//浅拷贝
                                for (int i = 0; i < field.Parameters.Length; i++)
                                {
                                    // Only index 1 is replaced by the dictionary value. Every
                                    // other parameter is copied unchanged.
                                    if (i == 1)
                                    {
                                        tempParams[i] = selectValueChangeDic[field.Parameters[i]];
                                    }
                                    else
                                    {
                                        tempParams[i] = field.Parameters[i];
                                    }
                                }
                                field.Parameters = tempParams;
                            }
                        }
                        // Matched fields are made read-only in the editor.
                        field.Editable = false;
                        field.DoubledInputPosition = true;//设置内部修改，调整界面左右光标
                    }
                }
                // Undo history is cleared so the field changes cannot be undone one step at a
                // time.
                textControl1.TextControl.ClearUndo();
            }
            finally
            {
                textControl1.IsUpdateBehind = false;
            }
        }
        #endregion

        #region 菜单操作

        //折叠左侧树状结构
        private void menuStatue_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the left tree column cd between hidden (0) and 190. The editor width is set
            // to match, because it is given as a fixed value.
            if (this.cd.Width.Value > 0)
            {
                // When the column is hidden the editor width is the window width minus 21.
                // Example: a 1000-wide window gives 979.
                this.cd.Width = new GridLength(0);
                if (this.ActualWidth != 0)
                {
                    // Skipped while ActualWidth is 0, which happens before the window has been
                    // laid out.
                    this.textControl1.Width = (int)this.ActualWidth - 21;
                }
            }
            else
            {
                // When the column is shown the editor width is the window width minus 210.
                // Example: a 1000-wide window gives 790.
                this.cd.Width = new GridLength(190);
                if (this.ActualWidth != 0)
                {
                    this.textControl1.Width = (int)this.ActualWidth - 210;
                }
            }
        }

        /// <summary>
        /// Hides the toolbar template part named ToolBarTray and removes the margin of
        /// OverflowGrid. A part that the current template does not define is skipped.
        /// </summary>
        private void MenuLoaded(object sender, RoutedEventArgs e)
        {
            var tool = sender as ToolBar;
            // Assumes the sender is a ToolBar. Any other sender makes tool null, and the next
            // access throws.
            var toolBarTray = tool.Template.FindName("ToolBarTray", tool) as FrameworkElement;
            if (toolBarTray != null)
            {
                toolBarTray.Visibility = System.Windows.Visibility.Collapsed;
            }
            var overflowGrid = tool.Template.FindName("OverflowGrid", tool) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Margin = new Thickness(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// IsNeedSave is set only when the editor reports changed content, but SaveFile is called
        /// either way.
        /// </summary>
        private void saveMenu_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as TemplateEditViewModel;
            if (this.textControl1.IsContentChanged)
            {
                viewModel.TemplateFileInfo.IsNeedSave = true;
            }
            this.textControl1.SaveFile();
        }

        /// <summary>
        /// Marking the request as handled stops the bring-into-view request from the splitter
        /// reaching its parent containers, so a surrounding ScrollViewer does not scroll to it.
        /// </summary>
        private void GridSplitter_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        #endregion
    }
}
