/*
 * Keeps an editable TX Text Control template in step with the project model and the bid chapter's
 * separate template file, and drives chapter navigation from the tvNav tree. RefreshTableList
 * rebuilds or deletes bookmarked tables against the table list. SaveDocument writes the file and
 * then reports, for each chapter, which field names and table codes lie in its bookmark range.
 * InitBidTemplateWord and RefreshBidChapter move the bid chapter's schedule range out to, and back
 * in from, a file under BaseDir. All of these read the shared TemplateFileInfo and textControl1,
 * and the three that change content set IsUpdateBehind inside try/finally and then clear the undo
 * stack.
 */
using DevExpress.Xpf.Grid;
using FileVerification.CustomTemplate.IView;
using FileVerification.CustomTemplate.ViewModel;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.Word;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TXTextControl;
using FileVerification.Common;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// TemplateEditView.xaml 的交互逻辑
    /// </summary>
    public partial class TemplateEditView : WindowBase, ITemplateEditView
    {
        /// <summary>
        /// Visits only bookmarks that already exist and whose names start with "Template", so a
        /// table in tableList that has no bookmark in the document is not inserted here. A bookmark
        /// with no matching ProjectTable loses both its table and itself. A matched bookmark has
        /// its table rebuilt from GetTableData through WordOperate.UpdateTable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshTableList(IList<ProjectTable> tableList)
        {
            this.tvFieldAndTable.ExpandAllNodes();

            try
            {
                this.textControl1.IsUpdateBehind = true;
                // ToList takes a snapshot of the matching bookmarks, so removing bookmarks inside
                // the loop does not disturb the enumeration.
                List<DocumentTarget> list = (from a in this.textControl1.AllBookmarkList
                                             where a.Name.StartsWith("Template")
                                             select a).ToList();

                foreach (DocumentTarget bookmark in list)
                {
                    // Table bookmarks are the tables' Bookmark ("Template" + name, as TableEditViewModel
                    // builds it), so a bookmark is matched against ProjectTable.Bookmark.
                    ProjectTable tableModel = tableList.FirstOrDefault((ProjectTable a) => a.Bookmark == bookmark.Name);
                    if (tableModel == null) //被删除的增补表，清除模板中增补表
                    {
                        Table tableByBookmark = WordOperate.GetTableByBookmark(this.textControl1.TextControl, bookmark);
                        if (tableByBookmark != null)
                        {
                            // Tables.Remove() acts on the table at the input position, so the
                            // caret is first placed at the start of cell (1,1) of the bookmarked
                            // table.
                            int itemStart = tableByBookmark.Cells.GetItem(1, 1).Start;
                            WordOperate.SetInputPosition(this.textControl1.TextControl, itemStart);
                            this.textControl1.TextControl.Tables.Remove();
                            // The bookmark is removed along with its table, so no stale "Template"
                            // bookmark stays in the document.
                            this.textControl1.TextControl.DocumentTargets.Remove(bookmark);
                        }
                    }
                    else
                    {
                        WordDataTable tableDefine = this.GetTableData(tableModel);
                        WordOperate.UpdateTable(this.textControl1.TextControl, new List<WordDataTable> { tableDefine });
                    }
                }
                // Clearing undo after the refresh means the user cannot undo these programmatic
                // table changes.
                this.textControl1.TextControl.ClearUndo();
            }
            finally
            {
                this.textControl1.IsUpdateBehind = false;
            }
        }

        /// <summary>
        /// Saves the editor file first, then fills both dictionaries keyed by chapter Idx.
        /// containWordFieldNames holds the distinct field names plus table codes found in the
        /// chapter, and containEditTables holds only the table codes. Both are joined with the
        /// separator string from A8YXRoA4bK(5150). When TemplateFileInfo is null, both dictionaries
        /// come back empty, and a duplicate Idx makes Dictionary.Add throw ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveDocument(out Dictionary<decimal, string> containWordFieldNames, out Dictionary<decimal, string> containEditTables)
        {
            containWordFieldNames = new Dictionary<decimal, string>();
            containEditTables = new Dictionary<decimal, string>();

            this.textControl1.SaveFile();
 
            if (TemplateFileInfo != null)
            {
                int count = TemplateFileInfo.ChapterList.Count;
                StringBuilder stringBuilder = new StringBuilder();
                List<ProjectTable> list = TemplateFileInfo.TableList.ToList();
                // Pairs each document bookmark that names a ProjectTable with that table's Code.
                // The range checks below then locate tables by the bookmark's Start position.
                List<DocumentTarget> list2 = this.textControl1.TextControl.DocumentTargets.Cast<DocumentTarget>().ToList();
                List<KeyValuePair<DocumentTarget, string>> list3 = new List<KeyValuePair<DocumentTarget, string>>();
                foreach (DocumentTarget bookmark in list2)
                {
                    // A table's bookmark carries its Bookmark name, as the table insert writes it.
                    ProjectTable projectTable = list.FirstOrDefault((ProjectTable a) => a.Bookmark == bookmark.Name);
                    if (projectTable != null)
                    {
                        list3.Add(new KeyValuePair<DocumentTarget, string>(bookmark, projectTable.Code));
                    }
                }
                StringBuilder stringBuilder2 = new StringBuilder();
                int i = 0;
                // Both builders are cleared at the top of each pass, so a chapter whose bookmarks
                // are missing still gets an entry, but with an empty string.
                while (i < count)
                {
                    stringBuilder.Clear();
                    stringBuilder2.Clear();
                    string bookmarkName = TemplateFileInfo.ChapterList[i].BookMark;
                    DocumentTarget begin = this.textControl1.AllBookmarkList.FirstOrDefault((DocumentTarget a) => a.Name == bookmarkName);
                    // The chapter's end bookmark is named as ApplyTemplateChapters writes it.
                    DocumentTarget end = this.textControl1.AllBookmarkList.FirstOrDefault((DocumentTarget a) => a.Name == bookmarkName + Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4162));

                    if (begin != null && end != null)
                    {
                        // The comparisons are strict, so a field starting exactly on a bookmark
                        // position is excluded. Substring(1, Length - 2) drops the first and last
                        // character of the field text, so a 6-character text keeps its 4 inner
                        // characters.
                        List<string> list4 = (from a in this.textControl1.AllFieldList
                                              where a.Start > begin.Start && a.Start < end.Start
                                              select a.Text.Substring(1, a.Text.Length - 2)).ToList<string>();

                        list4.AddRange((from a in list3
                                        where a.Key.Start > begin.Start && a.Key.Start < end.Start
                                        select a.Value).ToList());

                        // Field names come first and table codes after them. Distinct keeps the
                        // first occurrence, so a code that is also a field name appears once, in
                        // the field-name position.
                        stringBuilder.Append(string.Join(Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5150), list4.Distinct()));

                        List<string> list5 = (from a in list3
                                              where a.Key.Start > begin.Start && a.Key.Start < end.Start
                                              select a.Value).ToList();
                        stringBuilder2.Append(string.Join(Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5150), list5.Distinct()));
                    }
                    else
                    {
                        // Reached when the start or end bookmark is missing. If the end bookmark
                        // exists, the range runs from it to the next chapter's start bookmark, or
                        // to the end of the document for the last chapter.
                        DocumentTarget bookmark2 = this.textControl1.AllBookmarkList.FirstOrDefault((DocumentTarget a) => a.Name == bookmarkName + Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4162));
                        if (bookmark2 != null)
                        {
                            if (i < count - 1)
                            {
                                DocumentTarget nextbookmark = this.textControl1.AllBookmarkList.FirstOrDefault((DocumentTarget a) => a.Name == TemplateFileInfo.ChapterList[i + 1].BookMark);
                                // If the next chapter's start bookmark is absent, nothing is
                                // collected, and this chapter records empty strings.
                                if (nextbookmark != null)
                                {
                                    List<string> list6 = (from a in this.textControl1.AllFieldList
                                                          where a.Start > bookmark2.Start && a.Start < nextbookmark.Start
                                                          select a.Text.Substring(1, a.Text.Length - 2)).ToList();
                                    list6.AddRange((from a in list3
                                                    where a.Key.Start > bookmark2.Start && a.Key.Start < nextbookmark.Start
                                                    select a.Value).ToList());
                                    stringBuilder.Append(string.Join(Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5150), list6.Distinct()));

                                    List<string> list7 = (from a in list3
                                                          where a.Key.Start > bookmark2.Start && a.Key.Start < nextbookmark.Start
                                                          select a.Value).ToList();
                                    stringBuilder2.Append(string.Join(Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5150), list7.Distinct()));
                                }
                            }
                            else
                            {
                                // For the last chapter there is no upper bound, so every field and
                                // table after its end bookmark is attributed to it.
                                List<string> list6 = (from a in this.textControl1.AllFieldList
                                                      where a.Start > bookmark2.Start
                                                      select a.Text.Substring(1, a.Text.Length - 2)).ToList();
                                list6.AddRange((from a in list3
                                                where a.Key.Start > bookmark2.Start
                                                select a.Value).ToList());
                                stringBuilder.Append(string.Join(Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5150), list6.Distinct()));

                                List<string> list7 = (from a in list3
                                                      where a.Key.Start > bookmark2.Start
                                                      select a.Value).ToList();
                                stringBuilder2.Append(string.Join(Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5150), list7.Distinct()));
                            }
                        }
                    }
                    containWordFieldNames.Add(TemplateFileInfo.ChapterList[i].Idx, stringBuilder.ToString());
                    containEditTables.Add(TemplateFileInfo.ChapterList[i].Idx, stringBuilder2.ToString());
                    i++;
                }
            }
        }

        /// <summary>
        /// Reports the control's own change flag, which tvNav_SelectedItemChanged also checks
        /// before switching files.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsWordContentChanged()
        {
            return this.textControl1.IsContentChanged;
        }

        /// <summary>
        /// Uses the first chapter flagged IsBidChapter. Its schedule range runs from the bookmark
        /// with suffix "_进度表", or "_SCHEDULE" if that is missing, to the "_页眉配置" bookmark. That
        /// range is copied out of the editor and loaded into the file built from BaseDir,
        /// TemplateName and the strings from A8YXRoA4bK(5078) and A8YXRoA4bK(5068). If either
        /// bookmark is missing, nothing is written, but the undo stack is still cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitBidTemplateWord()
        {
            WordTemplateConfigInfo bidChapter = TemplateFileInfo.ChapterList.FirstOrDefault((WordTemplateConfigInfo a) => a.IsBidChapter == true);
            if (bidChapter != null)
            {
                try
                {
                    this.textControl1.IsUpdateBehind = true;
                    DocumentTarget documentTarget2 = this.textControl1.AllBookmarkList.FirstOrDefault((DocumentTarget a) => a.Name == (bidChapter.BookMark + "_进度表"));
                    if (documentTarget2 == null)
                    {
                        documentTarget2 = this.textControl1.AllBookmarkList.FirstOrDefault((DocumentTarget a) => a.Name == (bidChapter.BookMark + "_SCHEDULE"));
                    }
                    DocumentTarget documentTarget3 = this.textControl1.AllBookmarkList.FirstOrDefault((DocumentTarget a) => a.Name == (bidChapter.BookMark + "_页眉配置"));

                    if (documentTarget2 != null && documentTarget3 != null)
                    {
                        string fileName = TemplateFileInfo.BaseDir + Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5078) + TemplateFileInfo.TemplateName + Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5068);
                        using (ServerTextControl serverText = new ServerTextControl())
                        {
                            serverText.Create();
                            // FileMode.Open requires the bid template file to exist already and
                            // throws FileNotFoundException otherwise.
                            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
                            {
                                serverText.Load(fileStream, StreamType.InternalUnicodeFormat);
                                fileStream.Close();
                            }
                            // The selection length stops two positions short of the end bookmark.
                            // A schedule bookmark at 100 and an end bookmark at 150 select 48
                            // characters starting at 100.
                            WordOperate.SetSelection(this.textControl1.TextControl, documentTarget2.Start, documentTarget3.Start - documentTarget2.Start - 2, false);
                            byte[] data;
                            this.textControl1.TextControl.Selection.Save(out data, BinaryStreamType.InternalUnicodeFormat);
                            // The copied range is loaded into the server control's current
                            // selection, and the file is then saved back to the same path.
                            serverText.Selection.Load(data, BinaryStreamType.InternalUnicodeFormat, this.loadSetting);
                            serverText.Save(fileName, StreamType.InternalUnicodeFormat);
                        }
                    }
                    this.textControl1.TextControl.ClearUndo();
                }
                finally
                {
                    this.textControl1.IsUpdateBehind = false;
                }
            }
        }

        /// <summary>
        /// Works the reverse of InitBidTemplateWord. It empties the schedule range in the editor
        /// and inserts a line break at its start. It then loads the bid template file off-screen,
        /// flattens the file's application fields to plain text, strips its bookmarks and loads the
        /// result into the range after the break. Only the editor changes, and the file on disk is
        /// not saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshBidChapter(IList<ValidateInfo> bidFields)
        {
            WordTemplateConfigInfo bidChapter = TemplateFileInfo.ChapterList.FirstOrDefault((WordTemplateConfigInfo a) => a.IsBidChapter == true);
            if (bidChapter != null)
            {
                try
                {
                    this.textControl1.IsUpdateBehind = true;
                    DocumentTarget documentTarget2 = this.textControl1.AllBookmarkList.FirstOrDefault((DocumentTarget a) => a.Name == (bidChapter.BookMark + "_进度表"));
                    if (documentTarget2 == null)
                    {
                        documentTarget2 = this.textControl1.AllBookmarkList.FirstOrDefault((DocumentTarget a) => a.Name == (bidChapter.BookMark + "_SCHEDULE"));
                    }
                    DocumentTarget documentTarget3 = this.textControl1.AllBookmarkList.FirstOrDefault((DocumentTarget a) => a.Name == (bidChapter.BookMark + "_页眉配置" ));
                    if (documentTarget2 != null && documentTarget3 != null)
                    {
                        WordOperate.SetSelection(this.textControl1.TextControl, documentTarget2.Start, documentTarget3.Start - documentTarget2.Start - 2, false);
                        // Special objects in the old range are removed before its content is
                        // replaced.
                        WordOperate.RemoveSpecialObjectInSelection(this.textControl1.TextControl, false);
                        this.textControl1.TextControl.InputPosition = new InputPosition(documentTarget2.Start);
                        this.textControl1.TextControl.Selection.Text = Environment.NewLine;
                        int textPosition = this.textControl1.TextControl.InputPosition.TextPosition;
                        // The caret sits after the inserted break, so the new selection starts
                        // there and again stops two positions before the end bookmark.
                        WordOperate.SetSelection(this.textControl1.TextControl, textPosition, documentTarget3.Start - textPosition - 2, false);
                        byte[] data;
                        string fileName = TemplateFileInfo.BaseDir + Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5078) + TemplateFileInfo.TemplateName + Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5068);
                        using (ServerTextControl serverText = new ServerTextControl())
                        {
                            serverText.Create();
                            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
                            {
                                serverText.Load(fileStream, StreamType.InternalUnicodeFormat);
                                fileStream.Close();
                                // ToList takes a snapshot of the fields because each one is
                                // removed inside the loop.
                                foreach (ApplicationField applicationField in serverText.ApplicationFields.Cast<ApplicationField>().ToList())
                                {
                                    string text = applicationField.Text;
                                    // Parameters[1] carries the field's code, which
                                    // GetSourceFieldCode maps to a ValidateInfo.WordFieldName. A
                                    // field with no match, or any field when bidFields is null, is
                                    // flattened to its current displayed text.
                                    if (bidFields != null && applicationField.Parameters.Length > 1)
                                    {
                                        string wordFieldCode = FormatHelper.GetSourceFieldCode(applicationField.Parameters[1]);
                                        ValidateInfo validateInfo = bidFields.FirstOrDefault((ValidateInfo a) => a.WordFieldName == wordFieldCode);
                                        if (validateInfo != null)
                                        {
                                            // A field bound to a tender XML node path, either
                                            // kind, is skipped and stays a live application field
                                            // in the loaded content.
                                            if (!string.IsNullOrEmpty(validateInfo.TenderXmlNodePath) || !string.IsNullOrEmpty(validateInfo.TenderDyXmlNodePath))
                                            {
                                                continue;
                                            }
                                            // An empty DefaultValue is replaced by the string from
                                            // A8YXRoA4bK(5156).
                                            text = (string.IsNullOrEmpty(validateInfo.DefaultValue) ? Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5156) : validateInfo.DefaultValue);
                                        }
                                    }
                                    // The caret is placed at the field's start before the field is
                                    // removed, so the replacement text is typed in its place in
                                    // black.
                                    serverText.InputPosition = new InputPosition(applicationField.Start);
                                    serverText.ApplicationFields.Remove(applicationField);
                                    serverText.Selection.ForeColor = Color.Black;
                                    serverText.Selection.Text = text;
                                }
                                // Every bookmark in the loaded file is removed, so none is carried
                                // into the editor along with the content.
                                foreach (DocumentTarget documentTarget4 in serverText.DocumentTargets.Cast<DocumentTarget>().ToList())
                                {
                                    serverText.DocumentTargets.Remove(documentTarget4);
                                }
                            }
                            serverText.Save(out data, BinaryStreamType.InternalUnicodeFormat);
                        }
                        // The flattened content replaces the selection made after the inserted
                        // break.
                        this.textControl1.TextControl.Selection.Load(data, BinaryStreamType.InternalUnicodeFormat, this.loadSetting);
                    }
                    this.textControl1.TextControl.ClearUndo();
                }
                finally
                {
                    this.textControl1.IsUpdateBehind = false;
                }
            }
        }

        /// <summary>
        /// Acts only on changes raised by tvNav itself, when an item is selected, and while
        /// isSelectingChapterNode is false. For bid templates, a chapter with IsSplitBuild lives in
        /// its own document. If that document is not the open one, the current document is saved
        /// first when it is loaded and changed, and IsNeedSave is set on the view model. The
        /// chapter's document is then loaded and scrolled to the top.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tvNav_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.Source == e.OriginalSource && this.tvNav.SelectedItem != null && !this.isSelectingChapterNode)
            {
                // The selected item is cast to WordTemplateConfigInfo and its members are read
                // directly.
                WordTemplateConfigInfo temp = this.tvNav.SelectedItem as WordTemplateConfigInfo;
                if (TemplateFileInfo.IsBidTemplate && temp.IsSplitBuild && this.textControl1.OpenFileName != TemplateFileInfo.BaseDir + temp.DocumentUrl)
                {
                    if (this.textControl1.IsDocumentLoaded && this.textControl1.IsContentChanged)
                    {
                        (this.DataContext as TemplateEditViewModel).TemplateFileInfo.IsNeedSave = true;
                        this.textControl1.SaveFile();
                    }
                    this.textControl1.LoadFile(TemplateFileInfo.BaseDir + temp.DocumentUrl);
                    this.textControl1.TextControl.ScrollLocation = new System.Drawing.Point(0, 0);
                }
                string bookmarkName = temp.BookMark;
                DocumentTarget bookmark = this.textControl1.TextControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault((DocumentTarget a) => a.Name == bookmarkName);
                // When the chapter's start bookmark is absent, its end bookmark is used instead.
                if (bookmark == null)
                {
                    // If the chapter's begin bookmark is absent, navigation falls back to its end
                    // bookmark, named as in SaveDocument.
                    bookmark = this.textControl1.TextControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault((DocumentTarget a) => a.Name == bookmarkName + Ralr0uhuZ15EX1dLVX.Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4162));
                }
                if (bookmark != null)
                {
                    // isMovingToChapter is true only while the caret is moved and the view
                    // scrolled.
                    this.isMovingToChapter = true;
                    this.textControl1.TextControl.InputPosition = new InputPosition(bookmark.Start);
                    // Scrolls so the chapter position sits 600 units below the top edge of the
                    // view.
                    this.textControl1.TextControl.ScrollLocation = new System.Drawing.Point(0, this.textControl1.TextControl.InputPosition.Location.Y - 600);
                    this.isMovingToChapter = false;
                }
            }
        }
    }
}
