using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using Aspose.Words;
using Aspose.Pdf.Devices;
using Aspose.Pdf.Text;
using System.Drawing;
using System.Xml;
using System.Drawing.Imaging;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using TXTextControl;
using FileVerification.EnvironmentUtil.BaseEnv;
using Autofac;
using FileVerification.IDataService;

namespace FileVerification.Business.TxFileUpdate.RalvaDex
{
    public partial class TxFileUpdate_RalvaDex
    {
        private sealed partial class DocumentUpdateHandler
        {
            /// <summary>
            /// The (object, EventArgs) signature fits an event handler, but neither argument is
            /// read. Order inside matters: the field edits of the first half must finish before
            /// allFields is captured at the start of the second half, because chapter boundaries
            /// are found by matching field text as it stands after those edits.
            /// </summary>
            internal void UpdateDocumentFields(object o, EventArgs e)
            {
                // Headers and footers of all kinds are dropped, then the whole body is selected so
                // that a single assignment clears any text highlight colour across it.
                textControl.HeadersAndFooters.Remove(TXTextControl.HeaderFooterType.All);
                textControl.SelectAll();
                textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                // Tracked changes are removed from the highest index down to 1, passing true each
                // time; walking backwards keeps the indexes still to be visited valid while the
                // collection shrinks, and index 0 is never touched, matching the 1-based access
                // used here.
                for (int i = textControl.TrackedChanges.Count; i >= 1; i--)
                {
                    textControl.TrackedChanges.Remove(textControl.TrackedChanges[i], true);
                }
                // Collapsing the selection to zero length ends the select-all, so later property
                // changes affect only ranges that are selected on purpose.
                textControl.Selection.Length = 0;//光标定位

                // bookmarks is shared state of the handler; targets are appended to it, so
                // anything already in the list stays there.
                bookmarks.AddRange(textControl.DocumentTargets.OfType<DocumentTarget>().ToList());
                int start;
                //处理勾选框  
                int length; start = textControl.Find(FileVerification.Common.Entities.Constants.WORD_CHECK, 0, TXTextControl.FindOptions.MatchCase);
                while (start != -1)
                {
                    length = FileVerification.Common.Entities.Constants.WORD_CHECK.Length;
                    textControl.Select(start, length);
                    if (textControl.Selection.FontName != FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME)
                    {
                        textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                    }
                    start = textControl.Find(FileVerification.Common.Entities.Constants.WORD_CHECK, start + 1, TXTextControl.FindOptions.MatchCase);
                }

                // ToList takes a snapshot because fields are removed and new check-box fields are
                // added inside this loop; only fields in Text format are visited, so the inserted
                // UserDefined fields are never processed again.
                foreach (ApplicationField item in textControl.ApplicationFields.OfType<ApplicationField>().Where(u => u.Type == ApplicationFieldFormat.Text).ToList())
                {
                    // Attachment fields stay untouched here; they are handled per chapter in the
                    // temporary control once tables have become images.
                    if (item.Parameters[0] == FileVerification.Common.Entities.Constants.AttachmentFileType)
                    {
                        continue;
                    }
                    // The code used for the project lookup comes from Parameters[1] through
                    // FormatHelper; fields that yield no code are left exactly as they are.
                    var fieldCode = FormatHelper.GetSourceFieldCode(item.Parameters[1]);
                    if (string.IsNullOrEmpty(fieldCode))
                    {
                        continue;
                    }
                    // Any code containing "SX_" removes the field outright, before any project
                    // information is consulted.
                    if (fieldCode.Contains("SX_"))
                    {
                        textControl.ApplicationFields.Remove(item);
                        continue;
                    }


                    // The first project entry whose Id equals the code decides the treatment, so
                    // later duplicates are ignored; when none matches, the field is handled by its
                    // text alone in the else branch further down.
                    var info = prjFileInfo.ProjectInfoList.Where(u => u.Id == fieldCode).FirstOrDefault();
                    if (info != null)
                    {
                        #region  通过info中的值做处理

                        // Deleted fields and fields of the literal type "CBS编码" are removed, and
                        // the page they were on is cleared if only whitespace is left there. The
                        // page is read from the input position moved to the field start before the
                        // field is removed, while that position still refers to it. The clearing
                        // only happens when the document has more than one page, so a single-page
                        // document is never emptied.
                        if ((info.IsDeletedField || info.Type == "CBS编码"))
                        {
                            textControl.InputPosition = new InputPosition(item.Start);
                            var pages = textControl.GetPages();
                            var pageIdx = textControl.InputPosition.Page;
                            var page = pages[pageIdx];
                            textControl.ApplicationFields.Remove(item);
                            // page.Start - 1 uses the same one-less offset applied before every
                            // Select and SetSelection in this method.
                            textControl.Select(page.Start - 1, page.Length);
                            if (pages.Count > 1)
                            {
                                if (string.IsNullOrWhiteSpace(textControl.Selection.Text))
                                {
                                    TxFileUpdateBase.RemoveSpecialObjectInSelection(textControl);
                                    textControl.Selection.Text = "";
                                }
                            }
                        }
                        else if (string.IsNullOrEmpty(info.Value))
                        {
                            // With an empty value, IsDeletedWithEmpty removes the field and moves
                            // to the next one; otherwise the field stays and is restyled, its
                            // current text kept or replaced by a space below.
                            if (info.IsDeletedWithEmpty)
                            {
                                textControl.ApplicationFields.Remove(item);
                                continue;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(item.Text))
                                {
                                    // Field text that carries check marks among other text is
                                    // turned into plain underlined runs with separate,
                                    // non-editable check-box fields in place of each mark, so each
                                    // mark keeps its symbol font while the surrounding text uses
                                    // the body font.
                                    if (item.Text.Contains(FileVerification.Common.Entities.Constants.WORD_UNCHECK) || item.Text.Contains(FileVerification.Common.Entities.Constants.WORD_CHECK))
                                    {
                                        var itemText = item.Text;
                                        // The field range is underlined and recoloured before
                                        // removal, then the caret is set at the field's former
                                        // start so the rebuilt pieces are written where the field
                                        // was.
                                        TxFileUpdateBase.SetSelection(textControl, item.Start - 1, item.Length, true);//光标定位 
                                        textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;
                                        textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                        textControl.Selection.ForeColor = System.Drawing.Color.Black;
                                        textControl.ApplicationFields.Remove(item);
                                        TxFileUpdateBase.SetInputPosition(textControl, item.Start - 1);//光标定位
                                        // Splitting first on the checked mark, then each segment
                                        // on the unchecked mark, keeps the original order. For
                                        // example, text a{CHECK}b{UNCHECK}c splits into [a,
                                        // b{UNCHECK}c]; the first segment writes a and then a
                                        // checked field, and the second writes b, an unchecked
                                        // field and c. StringSplitOptions.None keeps empty pieces,
                                        // so adjacent marks still each get their field.
                                        var texts = itemText.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_CHECK }, StringSplitOptions.None);
                                        int idx = 1;
                                        foreach (var txt in texts)
                                        {
                                            var tempTexts = txt.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                            int tempIdx = 1;
                                            foreach (var tempTxt in tempTexts)
                                            {
                                                // Selection.Text inserts the piece at the caret;
                                                // moving Start back by the piece's length and
                                                // setting Length selects just the inserted text, so
                                                // the body font and sticky underline apply to it. An
                                                // empty piece inserts nothing but still counts for
                                                // box placement.
                                                textControl.Selection.Text = tempTxt;
                                                textControl.Selection.Start = textControl.Selection.Start - tempTxt.Length;
                                                textControl.Selection.Length = tempTxt.Length;
                                                textControl.Selection.FontName = "宋体";
                                                textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;

                                                // The caret is moved past the inserted piece so the
                                                // next field or piece follows it instead of landing
                                                // before it.
                                                TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                                // tempIdx++ < tempTexts.Length is true for all but
                                                // the last piece, so an unchecked field goes only
                                                // between pieces, standing in for each unchecked
                                                // mark that Split consumed.
                                                if (tempIdx++ < tempTexts.Length)
                                                {
                                                    //插入未勾选框
                                                    ApplicationField fld_1 = new ApplicationField(
                                                        ApplicationFieldFormat.UserDefined,
                                                        "CheckBox_",
                                                        FileVerification.Common.Entities.Constants.WORD_UNCHECK,
                                                        new string[] { FileVerification.Common.Entities.Constants.SpecCharType, Guid.NewGuid().ToString(), "有数据节点打印页面,勿删当前字段！" });
                                                    // Each inserted check-box field is named CheckBox_,
                                                    // shows the mark constant as its text, and carries
                                                    // SpecCharType, a fresh Guid and a fixed note as
                                                    // parameters, so no two inserted fields share the
                                                    // Guid parameter.
                                                    fld_1.Editable = false;
                                                    fld_1.DoubledInputPosition = true;
                                                    textControl.ApplicationFields.Add(fld_1);
                                                    // After adding, the field alone is selected to give
                                                    // it the check-box font; the caret is then put after
                                                    // it and the font and underline reset, so the next
                                                    // piece is not typed in the symbol font.
                                                    TxFileUpdateBase.SetSelection(textControl, fld_1.Start - 1, fld_1.Length, false);
                                                    textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                                    TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                                    textControl.Selection.FontName = "宋体";
                                                    textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;
                                                }
                                            }
                                            // idx++ < texts.Length is true for every outer segment
                                            // except the last, so a checked field is placed
                                            // between segments, where each checked mark stood in
                                            // the original text.
                                            if (idx++ < texts.Length)
                                            {
                                                //插入已勾选框
                                                ApplicationField fld_1 = new ApplicationField(
                                                    ApplicationFieldFormat.UserDefined,
                                                    "CheckBox_",
                                                    FileVerification.Common.Entities.Constants.WORD_CHECK,
                                                    new string[] { FileVerification.Common.Entities.Constants.SpecCharType, Guid.NewGuid().ToString(), "有数据节点打印页面,勿删当前字段！" });
                                                fld_1.Editable = false;
                                                fld_1.DoubledInputPosition = true;
                                                textControl.ApplicationFields.Add(fld_1);
                                                TxFileUpdateBase.SetSelection(textControl, fld_1.Start - 1, fld_1.Length, false);
                                                textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                                TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                                textControl.Selection.FontName = "宋体";
                                                textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;
                                            }
                                        }
                                        // The rebuilt field no longer exists, so the generic
                                        // restyling after this block must be skipped.
                                        continue;
                                    }
                                }
                                ((TextField)item).Text = (!item.Text.StartsWith("\u0003") && !string.IsNullOrEmpty(item.Text)) ? item.Text : Aspose.Words.ControlChar.NonBreakingSpace;
                                TxFileUpdateBase.SetSelection(textControl, item.Start - 1, item.Length, true);//光标定位 
                                // flag is true when the field's trimmed text equals the trimmed
                                // text of its whole line, meaning it stands alone there; such
                                // fields, and fields whose code is listed in
                                // BaseEnv.NoShowInPDFWithEmptyValueFields, are underlined.
                                bool flag = textControl.Lines.GetItem(item.Start).Text.Trim() == item.Text.Trim();
                                if (BaseEnv.NoShowInPDFWithEmptyValueFields.Contains(fieldCode) || flag)
                                {
                                    textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;
                                }
                                textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                textControl.Selection.ForeColor = System.Drawing.Color.Black;
                                continue;
                            }
                        }
                        else
                        {

                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                // A field whose text is exactly one mark only receives the
                                // check-box font and colour reset; it is not rebuilt.
                                if (item.Text == FileVerification.Common.Entities.Constants.WORD_UNCHECK || item.Text == FileVerification.Common.Entities.Constants.WORD_CHECK)
                                {
                                    TxFileUpdateBase.SetSelection(textControl, item.Start - 1, item.Length, true);//光标定位 
                                    textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;
                                    textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                    textControl.Selection.ForeColor = System.Drawing.Color.Black;
                                    textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                    continue;
                                }
                            }
                            // Only for the literal type "字符串型" is the project value copied into
                            // the field, and only when it differs; fields of other types keep
                            // their current text but are still recoloured.
                            if (info.Type == "字符串型") { if (info.Value != item.Text) { item.Text = info.Value; } }
                            TxFileUpdateBase.SetSelection(textControl, item.Start - 1, item.Length, true);//光标定位 
                            textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                            textControl.Selection.ForeColor = System.Drawing.Color.Black;
                            // Text containing marks, whether from the template or from the value
                            // just written, is rebuilt with the same split scheme as in the
                            // empty-value branch, except no underline is applied before removal.
                            if (!string.IsNullOrEmpty(item.Text) && (item.Text.Contains(FileVerification.Common.Entities.Constants.WORD_CHECK) || item.Text.Contains(FileVerification.Common.Entities.Constants.WORD_UNCHECK)))
                            {
                                var itemText = item.Text;
                                textControl.ApplicationFields.Remove(item);
                                TxFileUpdateBase.SetInputPosition(textControl, item.Start - 1);//光标定位
                                var texts = itemText.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_CHECK }, StringSplitOptions.None);
                                int idx = 1;
                                foreach (var txt in texts)
                                {
                                    var tempTexts = txt.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                    int tempIdx = 1;
                                    foreach (var tempTxt in tempTexts)
                                    {
                                        textControl.Selection.Text = tempTxt;
                                        textControl.Selection.Start = textControl.Selection.Start - tempTxt.Length;
                                        textControl.Selection.Length = tempTxt.Length;
                                        textControl.Selection.FontName = "宋体";
                                        textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;

                                        TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                        if (tempIdx++ < tempTexts.Length)
                                        {
                                            //插入未勾选框
                                            ApplicationField fld_1 = new ApplicationField(
                                                ApplicationFieldFormat.UserDefined,
                                                "CheckBox_",
                                                FileVerification.Common.Entities.Constants.WORD_UNCHECK,
                                                new string[] { FileVerification.Common.Entities.Constants.SpecCharType, Guid.NewGuid().ToString(), "有数据节点打印页面,勿删当前字段！" });
                                            fld_1.Editable = false;
                                            fld_1.DoubledInputPosition = true;
                                            textControl.ApplicationFields.Add(fld_1);
                                            TxFileUpdateBase.SetSelection(textControl, fld_1.Start - 1, fld_1.Length, false);
                                            textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                            TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                            textControl.Selection.FontName = "宋体";
                                            textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;
                                        }
                                    }
                                    if (idx++ < texts.Length)
                                    {
                                        //插入已选择框
                                        ApplicationField fld_1 = new ApplicationField(
                                            ApplicationFieldFormat.UserDefined,
                                            "CheckBox_",
                                            FileVerification.Common.Entities.Constants.WORD_CHECK,
                                            new string[] { FileVerification.Common.Entities.Constants.SpecCharType, Guid.NewGuid().ToString(), "有数据节点打印页面,勿删当前字段！" });
                                        fld_1.Editable = false;
                                        fld_1.DoubledInputPosition = true;
                                        textControl.ApplicationFields.Add(fld_1);
                                        TxFileUpdateBase.SetSelection(textControl, fld_1.Start - 1, fld_1.Length, false);
                                        textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                        TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                        textControl.Selection.FontName = "宋体";
                                        textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;
                                    }
                                }
                                continue;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        //取空，取删除
                        #region  通过文本值做处理
                        if (!string.IsNullOrEmpty(item.Text) && item.Text.StartsWith("\u0003") && item.Text.EndsWith("\u0003"))
                        {
                            item.Text = Aspose.Words.ControlChar.NonBreakingSpace;
                            TxFileUpdateBase.SetSelection(textControl, item.Start - 1, item.Length, true);//光标定位 
                            textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                            textControl.Selection.ForeColor = System.Drawing.Color.Black;
                            continue;
                        }
                        if (!string.IsNullOrEmpty(item.Text))
                        {
                            // A field that is exactly one mark is only restyled with the check-box
                            // font.
                            if (item.Text == FileVerification.Common.Entities.Constants.WORD_UNCHECK || item.Text == FileVerification.Common.Entities.Constants.WORD_CHECK)
                            {
                                TxFileUpdateBase.SetSelection(textControl, item.Start - 1, item.Length, true);
                                textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;
                                textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                textControl.Selection.ForeColor = System.Drawing.Color.Black;
                                textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                continue;
                            }
                        }
                        if (!string.IsNullOrEmpty(item.Text))
                        {
                            // Text mixing marks with other content is rebuilt the same way as in
                            // the project-info branches, with underline and colour set on the old
                            // range first.
                            if (item.Text.Contains(FileVerification.Common.Entities.Constants.WORD_UNCHECK) || item.Text.Contains(FileVerification.Common.Entities.Constants.WORD_CHECK))
                            {
                                var itemText = item.Text;
                                TxFileUpdateBase.SetSelection(textControl, item.Start - 1, item.Length, true);//光标定位 ForeColor
                                textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;
                                textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                textControl.Selection.ForeColor = System.Drawing.Color.Black;


                                textControl.ApplicationFields.Remove(item);

                                TxFileUpdateBase.SetInputPosition(textControl, item.Start - 1);//光标定位
                                var texts = itemText.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_CHECK }, StringSplitOptions.None);
                                int idx = 1;
                                foreach (var txt in texts)
                                {
                                    var tempTexts = txt.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                    int tempIdx = 1;
                                    foreach (var tempTxt in tempTexts)
                                    {
                                        textControl.Selection.Text = tempTxt;
                                        textControl.Selection.Start = textControl.Selection.Start - tempTxt.Length;
                                        textControl.Selection.Length = tempTxt.Length;
                                        textControl.Selection.FontName = "宋体";
                                        textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;

                                        TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                        if (tempIdx++ < tempTexts.Length)
                                        {
                                            //插入未勾选框
                                            ApplicationField fld_1 = new ApplicationField(
                                                ApplicationFieldFormat.UserDefined,
                                                "CheckBox_",
                                                FileVerification.Common.Entities.Constants.WORD_UNCHECK,
                                                new string[] { FileVerification.Common.Entities.Constants.SpecCharType, Guid.NewGuid().ToString(), "有数据节点打印页面,勿删当前字段！" });
                                            fld_1.Editable = false;
                                            fld_1.DoubledInputPosition = true;
                                            textControl.ApplicationFields.Add(fld_1);
                                            TxFileUpdateBase.SetSelection(textControl, fld_1.Start - 1, fld_1.Length, false);
                                            textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                            TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                            textControl.Selection.FontName = "宋体";
                                            textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;
                                        }
                                    }
                                    if (idx++ < texts.Length)
                                    {
                                        //插入已选择框
                                        ApplicationField fld_1 = new ApplicationField(
                                            ApplicationFieldFormat.UserDefined,
                                            "CheckBox_",
                                            FileVerification.Common.Entities.Constants.WORD_CHECK,
                                            new string[] { FileVerification.Common.Entities.Constants.SpecCharType, Guid.NewGuid().ToString(), "有数据节点打印页面,勿删当前字段！" });
                                        fld_1.Editable = false;
                                        fld_1.DoubledInputPosition = true;
                                        textControl.ApplicationFields.Add(fld_1);
                                        TxFileUpdateBase.SetSelection(textControl, fld_1.Start - 1, fld_1.Length, false);
                                        textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                        TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                        textControl.Selection.FontName = "宋体";
                                        textControl.Selection.Underline = TXTextControl.FontUnderlineStyle.Single | TXTextControl.FontUnderlineStyle.StickyUnderline;
                                    }
                                }
                                continue;
                            }
                        }
                        // Any remaining non-empty field is only recoloured; empty fields are left
                        // as they are.
                        if (!string.IsNullOrEmpty(item.Text))
                        {

                            TxFileUpdateBase.SetSelection(textControl, item.Start - 1, item.Length, true);//光标定位 ForeColor
                            textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                            textControl.Selection.ForeColor = System.Drawing.Color.Black;
                        }
                        #endregion
                    }
                }

                // tempTextControl is reused for every chapter and cleared before each load; the
                // using block disposes it even when a chapter throws.
                using (ServerTextControl tempTextControl = new ServerTextControl())
                {
                    tempTextControl.Create();
                    //临时工作目录
                    var dirpath = Directory.GetParent(Path.GetDirectoryName(prjFileInfo.BaseDir)) + @"/ZHPGF_IMG_" + Guid.NewGuid() + "/";
                    if (!Directory.Exists(dirpath))
                    {
                        Directory.CreateDirectory(dirpath);
                    }
                    // allFields is captured after all field edits, so chapter boundaries are
                    // searched in the text as rewritten above, not as loaded.
                    var allFields = textControl.ApplicationFields.Cast<ApplicationField>().ToList();

                    // chapterItems is a fixed, ordered table; only each Key is read below, split
                    // at '_' into a prefix and a chapter name. The order matters because each
                    // chapter ends where the next key's name is found.
                    List<KeyValueItem> chapterItems = new List<KeyValueItem>();
                    chapterItems.Add(new KeyValueItem { Key = StringResources.StringTable.qXxbNQTWdV(272576), Value = StringResources.StringTable.qXxbNQTWdV(272612) });
                    chapterItems.Add(new KeyValueItem { Key = StringResources.StringTable.qXxbNQTWdV(272636), Value = StringResources.StringTable.qXxbNQTWdV(272676) });
                    chapterItems.Add(new KeyValueItem { Key = StringResources.StringTable.qXxbNQTWdV(272704), Value = StringResources.StringTable.qXxbNQTWdV(272742) });
                    chapterItems.Add(new KeyValueItem { Key = StringResources.StringTable.qXxbNQTWdV(272768), Value = StringResources.StringTable.qXxbNQTWdV(272800) });
                    chapterItems.Add(new KeyValueItem { Key = StringResources.StringTable.qXxbNQTWdV(272820), Value = StringResources.StringTable.qXxbNQTWdV(272858) });
                    chapterItems.Add(new KeyValueItem { Key = StringResources.StringTable.qXxbNQTWdV(272884), Value = StringResources.StringTable.qXxbNQTWdV(272912) });
                    chapterItems.Add(new KeyValueItem { Key = StringResources.StringTable.qXxbNQTWdV(272928), Value = StringResources.StringTable.qXxbNQTWdV(272962) });
                    chapterItems.Add(new KeyValueItem { Key = StringResources.StringTable.qXxbNQTWdV(272984), Value = StringResources.StringTable.qXxbNQTWdV(273022) });
                    chapterItems.Add(new KeyValueItem { Key = StringResources.StringTable.qXxbNQTWdV(273048), Value = StringResources.StringTable.qXxbNQTWdV(273082) });
                    chapterItems.Add(new KeyValueItem { Key = StringResources.StringTable.qXxbNQTWdV(273102), Value = StringResources.StringTable.qXxbNQTWdV(273140) });
                    chapterItems.Add(new KeyValueItem { Key = StringResources.StringTable.qXxbNQTWdV(273162), Value = StringResources.StringTable.qXxbNQTWdV(271734) });
                    chapterItems.Add(new KeyValueItem { Key = StringResources.StringTable.qXxbNQTWdV(271766), Value = StringResources.StringTable.qXxbNQTWdV(271792) });

                    string chapterOrder = "";
                    XmlElement chapterElement = null;
                    XmlElement itemElement = null;
                    int chapterIndex = 1;

                    // createItemElement makes a new element from doc holding the three arguments
                    // as attributes; every item of every chapter element is built through it.
                    Func<string, string, string, XmlElement> createItemElement = (nameValue, typeValue, parentTypeValue) =>
                    {
                        XmlElement element = doc.CreateElement(StringResources.StringTable.qXxbNQTWdV(240070));
                        XmlHelper.WriteAttribute(doc, nameValue, element, StringResources.StringTable.qXxbNQTWdV(272180));
                        XmlHelper.WriteAttribute(doc, typeValue, element, StringResources.StringTable.qXxbNQTWdV(253436));
                        XmlHelper.WriteAttribute(doc, parentTypeValue, element, StringResources.StringTable.qXxbNQTWdV(254320));
                        return element;
                    };

                    //章节图片目录
                    string imageDir = prjFileInfo.BaseDir + StringResources.StringTable.qXxbNQTWdV(271804);
                    // imageDir is deleted and recreated so images extracted in an earlier run
                    // cannot mix with this run's numbered folders; pageImageDir is emptied instead
                    // of deleted.
                    if (Directory.Exists(imageDir))
                    {
                        Directory.Delete(imageDir, true);
                    }
                    Directory.CreateDirectory(imageDir);
                    //表格页图片目录
                    string pageImageDir = Path.Combine(prjFileInfo.BaseDir, StringResources.StringTable.qXxbNQTWdV(271840));
                    if (!Directory.Exists(pageImageDir))
                    {
                        Directory.CreateDirectory(pageImageDir);
                    }
                    else
                    {
                        FileHelper.ClearDir(pageImageDir);
                    }

                    // value counts the parts already emitted for the current chapter; it is reset
                    // for every chapter and decides whether a part name gets a numbered suffix.
                    int value = 0;
                    List<string> bidQtyItemList = new List<string>();
                    // The line-break variants are used later to build one regex each for cleaning
                    // the start of page text; Environment.NewLine comes before the lone "\r" so
                    // the longer sequence is tried first.
                    bidQtyItemList.Add(Environment.NewLine);
                    bidQtyItemList.Add("\r\r");
                    bidQtyItemList.Add("\r");
                    bidQtyItemList.Add("\r\t");
                    bidQtyItemList.Add("\t");
                    bidQtyItemList.Add("\n");
                    var bidQtyItemArray = bidQtyItemList;

                    // The loop stops one entry short because each pass reads chapterItems[i + 1];
                    // the last entry only marks where the one before it ends.
                    for (int i = 0; i < chapterItems.Count - 1; i++)
                    {
                        value = 0;
                        List<string> imageFiles = new List<string>();
                        string[] keyParts = chapterItems[i].Key.Split('_');
                        string chapterPrefix = keyParts[0];
                        // Entries with this prefix produce no element at all and do not advance
                        // chapterIndex.
                        if (chapterPrefix == StringResources.StringTable.qXxbNQTWdV(271916))
                        {
                            continue;
                        }
                        string chapterName = keyParts[1];
                        string chapterTitle = chapterName;
                        // The second entry is titled with a fixed string instead of its key name.
                        if (i == 1)
                        {
                            chapterTitle = StringResources.StringTable.qXxbNQTWdV(273210);
                        }

                        //章的起始行
                        int startLine = -1;
                        // startLine is the line after the one holding the end of the first field
                        // whose text equals the chapter name, so the heading line itself is
                        // excluded; it stays -1 when no field matches.
                        var chapterField = allFields.FirstOrDefault(u => u.Text == chapterName);
                        if (chapterField != null)
                        {
                            startLine = textControl.Lines.GetItem(chapterField.Start + chapterField.Length).Number + 1;
                        }
                        //章的结束行
                        int endLine = -1;
                        // endLine is the line before the one holding the next chapter's field; for
                        // the first entry a fixed name is searched instead of the next key's name.
                        string nextChapterFileText = chapterItems[i + 1].Key.Split('_')[1];
                        if (i == 0)
                        {
                            nextChapterFileText = StringResources.StringTable.qXxbNQTWdV(273244);
                        }
                        chapterField = allFields.FirstOrDefault(u => u.Text == nextChapterFileText);
                        if (chapterField != null)
                        {
                            endLine = textControl.Lines.GetItem(chapterField.Start).Number - 1;
                        }

                        string restContent = "";
                        string chapterFullName;
                        // Both boundaries are needed; if either is missing, restContent stays
                        // empty and the end-of-chapter code below throws for this chapter.
                        if (startLine > -1 && endLine > -1)
                        {
                            string pdfPath = Path.Combine(dirpath, Guid.NewGuid().ToString() + StringResources.StringTable.qXxbNQTWdV(245148));
                            var startLn = textControl.Lines[startLine];
                            var endLn = textControl.Lines[endLine];
                            // The selection runs from the start of startLine up to, but not
                            // including, the start of endLine; it is moved as MSWord bytes into
                            // the cleared temporary control, so the table, image and attachment
                            // edits below never touch textControl.
                            textControl.Select(startLn.Start - 1, endLn.Start - startLn.Start);
                            byte[] chapterData;
                            textControl.Selection.Save(out chapterData, BinaryStreamType.MSWord);
                            tempTextControl.Clear();
                            tempTextControl.Load(chapterData, BinaryStreamType.MSWord);
                            // The targets are captured before any table is replaced; they decide
                            // which tables become images and supply the image file names.
                            var chapterTargets = tempTextControl.DocumentTargets.Cast<DocumentTarget>().ToList();

                            #region  表格转为图片
                            // Tables go from last to first so replacing one with text does not
                            // shift the index of those still to be visited. Only a table whose
                            // first cell lies inside a target, with Start < position <= Start +
                            // Length, is converted; others remain tables.
                            for (int tableIdx = tempTextControl.Tables.Count; tableIdx > 0; tableIdx--)
                            {
                                TXTextControl.Table table = tempTextControl.Tables[tableIdx];
                                int tableStart = table.Cells[1, 1].Start;
                                int selStart = tableStart;
                                int selLength = -1;
                                // tableEnd is the start of the last cell, not the end of the
                                // table; the extended ranges below are measured from it.
                                int tableEnd = table.Cells[table.Rows.Count, table.Columns.Count].Start;
                                var documentTarget = chapterTargets.FirstOrDefault(u => tableStart > u.Start && tableStart <= u.Start + u.Length);
                                if (documentTarget == null)
                                {
                                    continue;
                                }
                                //如果是表格是在页首
                                var prePage = tempTextControl.GetPages().GetItem(tableStart);
                                // Backward scan from the paragraph before the table, stopping at
                                // the first paragraph that starts before the table's page. The
                                // first one whose trimmed text starts or ends with a fixed string
                                // is taken into the image, moving selStart to it.
                                var paraNum = tempTextControl.Paragraphs.GetItem(tableStart).Number - 1;
                                var canAddPre = false;
                                for (; paraNum > 0; paraNum--)
                                {
                                    var pg = tempTextControl.Paragraphs[paraNum];
                                    if (pg.Start < prePage.Start - 1)
                                    {
                                        break;
                                    }
                                    var icon = pg.Text.Trim();
                                    if (icon.StartsWith(StringResources.StringTable.qXxbNQTWdV(271924)) || icon.EndsWith(StringResources.StringTable.qXxbNQTWdV(271924)))
                                    {
                                        canAddPre = true;
                                        selStart = pg.Start - 1;
                                        selLength = tableEnd - pg.Start;
                                        break;
                                    }
                                }

                                // Forward scan after the last cell, up to the end of its page:
                                // blank paragraphs are skipped, and the first non-blank one is
                                // either taken in, when it starts with a fixed string, or ends the
                                // scan.
                                var nextPage = tempTextControl.GetPages().GetItem(tableEnd);
                                var paraNum2 = tempTextControl.Paragraphs.GetItem(tableEnd).Number + 1;
                                var pageEndPara = tempTextControl.Paragraphs.GetItem(nextPage.Start + nextPage.Length).Number;
                                var canAddNext = false;
                                for (int k = paraNum2; k <= pageEndPara; k++)
                                {
                                    var pg = tempTextControl.Paragraphs[k];
                                    if (pg.Start > nextPage.Start + nextPage.Length)
                                    {
                                        break;
                                    }
                                    var icon = pg.Text.Trim();
                                    if (icon.StartsWith(StringResources.StringTable.qXxbNQTWdV(95188)))
                                    {
                                        canAddNext = true;
                                        selLength = pg.Start + pg.Length - selStart;
                                        break;
                                    }
                                    if (!string.IsNullOrEmpty(icon))
                                    {
                                        break;
                                    }
                                }
                                // When either neighbour was taken in, the extended range is
                                // exported; otherwise only the table itself.
                                if (canAddPre || canAddNext)
                                {
                                    tempTextControl.Select(selStart, selLength);
                                }
                                else
                                {
                                    table.Select();
                                }
                                byte[] tableData;
                                tempTextControl.Selection.Save(out tableData, BinaryStreamType.MSWord);

                                // A fresh Guid folder per table keeps the PDFs of different tables
                                // apart.
                                string tableDir = Path.Combine(dirpath, Guid.NewGuid().ToString());
                                if (Directory.Exists(tableDir))
                                {
                                    Directory.Delete(tableDir, true);
                                }
                                Directory.CreateDirectory(tableDir);
                                int pageNumber = 1;

                                using (ServerTextControl tableTextControl = new ServerTextControl())
                                {
                                    tableTextControl.Create();
                                    tableTextControl.Load(tableData, BinaryStreamType.MSWord);
                                    string tablePdfPath = Path.Combine(tableDir, Guid.NewGuid().ToString() + StringResources.StringTable.qXxbNQTWdV(245148));
                                    // The selected range is rendered through its own
                                    // ServerTextControl to a PDF, whose pages Aspose.Pdf then
                                    // turns into JPEGs at 96 dpi.
                                    tableTextControl.Save(tablePdfPath, StreamType.AdobePDF);
                                    string imageFileNames = "";
                                    using (Aspose.Pdf.Document document = new Aspose.Pdf.Document(tablePdfPath))
                                    {
                                        JpegDevice device = new JpegDevice(new Resolution(96));
                                        //过滤掉空白页
                                        var delPdfPageIndList = document.Pages.OrderByDescending(u => u.Number).ToArray();
                                        for (int k = 0; k < delPdfPageIndList.Length; k++)
                                        {
                                            var delPage = delPdfPageIndList[k];
                                            if (delPage.IsBlank(1d))
                                            {
                                                document.Pages.Delete(delPage.Number);
                                            }
                                        }
                                        foreach (Aspose.Pdf.Page page in document.Pages)
                                        {
                                            if (page.IsBlank(1d))
                                            {
                                                continue;
                                            }
                                            TextAbsorber textAbsorber = new TextAbsorber();
                                            page.Accept(textAbsorber);
                                            var tempText = textAbsorber.Text.TrimStart();
                                            // A page whose text, with all whitespace removed by
                                            // TrimAll, starts with a fixed string yields no image
                                            // and does not advance pageNumber.
                                            if (!string.IsNullOrEmpty(tempText) && FileVerification.Common.Helper.TrimAll(tempText).StartsWith(StringResources.StringTable.qXxbNQTWdV(271930)))
                                            {
                                                continue;
                                            }
                                            // The suffix appears only when the PDF keeps more than
                                            // one page after blank removal. For a target named TB
                                            // with three pages the files are TB001.jpg, TB002.jpg
                                            // and TB003.jpg; with one page it is TB.jpg. A target
                                            // named CYPD is written under ZBTM instead.
                                            var total = document.Pages.Count > 1 ? pageNumber.ToString().PadLeft(3, '0') : "";
                                            string barCode = documentTarget.TargetName;
                                            if (barCode == "CYPD")
                                            {
                                                barCode = "ZBTM";
                                            }
                                            string fileName = barCode + total + ".jpg";
                                            var imagePath = Path.Combine(pageImageDir, fileName);
                                            // imageFileNames collects each written name followed
                                            // by a newline; this list replaces the table in the
                                            // chapter text.
                                            imageFileNames = imageFileNames + fileName + Environment.NewLine;
                                            using (var fileStream = new FileStream(imagePath, FileMode.Create))
                                            {
                                                device.Process(page, fileStream);
                                                fileStream.Close();
                                            }
                                            pageNumber++;
                                        }
                                    }

                                    //用图片文件名替换表格
                                    int insertPos = tableStart - 1;
                                    // The caret goes inside the table because the parameterless
                                    // Tables.Remove acts on the table at the input position.
                                    // selLength stays -1 unless a neighbouring paragraph was taken
                                    // in, so the first branch deletes the extended range after
                                    // removing special objects, and the names are written at
                                    // selStart.
                                    TxFileUpdateBase.SetInputPosition(tempTextControl, tableStart + 1);
                                    if (selStart > -1 && selLength > -1)
                                    {
                                        tempTextControl.Select(selStart, selLength);
                                        TxFileUpdateBase.RemoveSpecialObjectInSelection(tempTextControl);
                                        tempTextControl.Selection.Text = "";
                                        insertPos = selStart;
                                        tempTextControl.InputPosition = new InputPosition(insertPos);
                                    }
                                    else
                                    {
                                        tempTextControl.Tables.Remove();
                                        tempTextControl.InputPosition = new InputPosition(insertPos);
                                    }
                                    tempTextControl.Selection.Text = imageFileNames;
                                }
                            }
                            #endregion

                            #region  图片按页宽缩放
                            int horizontalScaling = 0;
                            int verticalScaling = 0;
                            // Each page becomes a span from its Start to Start + Length, and an
                            // image is matched to the page whose span holds its text position.
                            var pageSpans = tempTextControl.GetPages().OfType<TXTextControl.Page>().Select(u => new TextSpan<int, int>(u.Start, u.Start + u.Length)).ToList();
                            foreach (TXTextControl.Image image in tempTextControl.Images)
                            {
                                int position = image.TextPosition;
                                var pageSpan = pageSpans.FirstOrDefault(u => u.Start < position && position <= u.End);
                                // Only images wider than their page span's Width are scaled, both
                                // axes by the same percentage. Example: a 2000 x 1000 image on a
                                // span of Width 1050 gets width 1000 and heightF 500, so
                                // HorizontalScaling 1000 * 100 / 2000 = 50 and VerticalScaling 500
                                // * 100 / 1000 = 50.
                                if (pageSpan != null && image.Size.Width > pageSpan.Width)
                                {
                                    int width = pageSpan.Width - 50;
                                    int heightF = image.Size.Height * width / image.Size.Width;
                                    horizontalScaling = width * 100 / image.Size.Width;
                                    if (horizontalScaling > 0)
                                    {
                                        image.HorizontalScaling = horizontalScaling;
                                    }
                                    verticalScaling = heightF * 100 / image.Size.Height;
                                    if (verticalScaling > 0)
                                    {
                                        image.VerticalScaling = verticalScaling;
                                    }
                                }
                            }
                            #endregion

                            #region  附件处理
                            // Attachment fields are the ones skipped in the first half; they are
                            // taken from the temporary chapter copy, so only those within this
                            // chapter's range are handled.
                            var attachmentFields = tempTextControl.ApplicationFields.Cast<ApplicationField>().ToList().Where(u => u.Type == ApplicationFieldFormat.Text && u.Parameters[0] == FileVerification.Common.Entities.Constants.AttachmentFileType).ToList();
                            var pageTargets = tempTextControl.DocumentTargets.Cast<DocumentTarget>().ToList();
                            foreach (var item in attachmentFields)
                            {
                                // The target is the first in collection order that starts before
                                // the field, not the nearest one; a section break beginning a new
                                // page is inserted at its start.
                                var target = pageTargets.FirstOrDefault(ent => ent.Start < item.Start);
                                if (target != null)
                                {
                                    tempTextControl.InputPosition = new InputPosition(target.Start - 1);
                                    tempTextControl.Sections.Add(SectionBreakKind.BeginAtNewPage);
                                }
                                item.Text = "\u0003" + item.Parameters[1] + "\u0003";
                            }
                            tempTextControl.Save(pdfPath, StreamType.AdobePDF);

                            if (attachmentFields.Count > 0)
                            {
                                foreach (var item in attachmentFields)
                                {
                                    // The PDF is read again from disk for every attachment because
                                    // each ReplacePageInPdf call works on pdfPath, so the marker
                                    // search sees page numbers after earlier replacements.
                                    using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(pdfPath)))
                                    using (Aspose.Pdf.Document pdfDocument = new Aspose.Pdf.Document(stream))
                                    {
                                        // No separator is added between BaseDir and Parameters[1];
                                        // Parameters[2] is the file name inside that folder.
                                        string attachmentPath = prjFileInfo.BaseDir + item.Parameters[1] + "/" + item.Parameters[2];
                                        tempTextControl.InputPosition = new InputPosition(item.Start);
                                        // The page from the text control is only a fallback; when
                                        // the marker is found in the PDF, the page of its first
                                        // fragment (Aspose collections start at 1) is used
                                        // instead.
                                        int pageIndex = tempTextControl.InputPosition.Page;
                                        var absorber = new TextFragmentAbsorber("\u0003" + item.Parameters[1] + "\u0003");
                                        pdfDocument.Pages.Accept(absorber);
                                        var fragments = absorber.TextFragments;
                                        if (fragments.Count > 0)
                                        {
                                            pageIndex = fragments[1].Page.Number;
                                        }
                                        // A missing attachment aborts the whole method with an
                                        // exception; nothing after it is saved.
                                        if (!File.Exists(attachmentPath))
                                        {
                                            throw new Exception(StringResources.StringTable.qXxbNQTWdV(271978) + Path.GetFileName(attachmentPath) + StringResources.StringTable.qXxbNQTWdV(271984));
                                        }
                                        // Word attachments are converted to a temporary PDF first
                                        // and a failed conversion throws; PDF attachments are
                                        // copied to the working folder; either PDF then replaces
                                        // the marked page. Other file types leave only the marker
                                        // text.
                                        if (FileHelper.IsWordFile(attachmentPath))
                                        {
                                            string newPdfPath = Path.Combine(dirpath, Guid.NewGuid().ToString() + StringResources.StringTable.qXxbNQTWdV(245148));
                                            if (!wordOperate.WordToPdfEx(attachmentPath, newPdfPath))
                                            {
                                                throw new Exception(StringResources.StringTable.qXxbNQTWdV(271978) + Path.GetFileName(attachmentPath) + StringResources.StringTable.qXxbNQTWdV(271998));
                                            }
                                            PdfHelper.ReplacePageInPdf(pdfPath, newPdfPath, pageIndex);
                                            continue;
                                        }
                                        if (FileHelper.IsPdfFile(attachmentPath))
                                        {
                                            string copyPdfPath = Path.Combine(dirpath, Guid.NewGuid().ToString() + StringResources.StringTable.qXxbNQTWdV(245148));
                                            FileHelper.FileCopy(attachmentPath, copyPdfPath);
                                            PdfHelper.ReplacePageInPdf(pdfPath, copyPdfPath, pageIndex);
                                        }
                                    }
                                }
                            }
                            #endregion

                            // imageCount limits extracted images per chapter to 250 and imageIndex
                            // numbers them from 1 within each chapter, across all its pages.
                            int imageCount = 0;
                            using (Aspose.Pdf.Document document = new Aspose.Pdf.Document(pdfPath))
                            {
                                try
                                {
                                    int imageIndex = 1;
                                    foreach (Aspose.Pdf.Page page in document.Pages)
                                    {
                                        int pageImageCount = 0;
                                        int placementIndex = imageIndex;
                                        //存储图片
                                        foreach (Aspose.Pdf.XImage ximage in page.Resources.Images)
                                        {
                                            // Because && binds tighter, an image counts unless it
                                            // is Flate-encoded and smaller than 50 in width or
                                            // height; the same filter is used for placements below
                                            // so the two numberings stay aligned.
                                            if (ximage.FilterType != Aspose.Pdf.ImageFilterType.Flate || ximage.Width >= 50 && ximage.Height >= 50)
                                            {
                                                pageImageCount++;
                                                // More than 100 counted images on one page, or more
                                                // than 250 in the chapter, aborts with a CustomError
                                                // naming the chapter.
                                                if (pageImageCount > 100)
                                                {
                                                    throw new CustomError(StringResources.StringTable.qXxbNQTWdV(271978) + chapterName + StringResources.StringTable.qXxbNQTWdV(272368) + page.Number + StringResources.StringTable.qXxbNQTWdV(272378));
                                                }
                                                imageCount++;
                                                if (imageCount > 250)
                                                {
                                                    throw new CustomError(StringResources.StringTable.qXxbNQTWdV(271978) + chapterName + StringResources.StringTable.qXxbNQTWdV(272438));
                                                }
                                                // Images go into a folder named after the
                                                // three-digit chapterIndex; the third image of
                                                // chapter element 4 is
                                                // imageDir/004/InsertImage003.jpg.
                                                string folderName = chapterIndex.ToString().PadLeft(3, '0');
                                                string imagePath = Path.Combine(imageDir, folderName, "InsertImage" + imageIndex.ToString().PadLeft(3, '0') + ".jpg");
                                                imageIndex++;
                                                string imageFolder = Path.GetDirectoryName(imagePath);
                                                if (!Directory.Exists(imageFolder))
                                                {
                                                    Directory.CreateDirectory(imageFolder);
                                                }
                                                using (MemoryStream ms = new MemoryStream())
                                                {
                                                    ximage.Save(ms);
                                                    ms.Position = 0;
                                                    // The raw image is decoded, passed through
                                                    // ConvertImageToGrayscale with the given arguments,
                                                    // and the returned bytes are decoded again and saved
                                                    // as JPEG; IsZhpgf only changes the last argument.
                                                    using (Bitmap image0 = new Bitmap(System.Drawing.Image.FromStream(ms)))
                                                    using (MemoryStream ms2 = new MemoryStream(TxFileUpdateBase.ConvertImageToGrayscale(image0, 90, 256000, !IsZhpgf)))
                                                    {
                                                        System.Drawing.Image.FromStream(ms2).Save(imagePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                                                        ms2.Close();
                                                    }
                                                }
                                                imageFiles.Add(imagePath);
                                                System.GC.Collect();
                                            }
                                        }

                                        //在图片位置写入图片标记
                                        var absorber2 = new Aspose.Pdf.ImagePlacementAbsorber();
                                        page.Accept(absorber2);
                                        int placementCount = 0;
                                        foreach (Aspose.Pdf.ImagePlacement imgPlacement in absorber2.ImagePlacements)
                                        {
                                            if (imgPlacement.Image.FilterType != Aspose.Pdf.ImageFilterType.Flate || imgPlacement.Image.Width >= 50 && imgPlacement.Image.Height >= 50)
                                            {
                                                placementCount++;
                                                if (placementCount > 250)
                                                {
                                                    throw new CustomError(StringResources.StringTable.qXxbNQTWdV(271978) + chapterName + StringResources.StringTable.qXxbNQTWdV(272438));
                                                }
                                                double xpos = imgPlacement.Rectangle.LLX;
                                                double ypos = imgPlacement.Rectangle.URY;
                                                var fldString = "InsertImage" + placementIndex.ToString().PadLeft(3, '0') + ".jpg";
                                                placementIndex++;
                                                var textFragmentCopy = new TextFragment(fldString);
                                                // The name is drawn as a text fragment at the
                                                // image's lower-left x and upper y, so the page text
                                                // read next contains the image's file name where the
                                                // image sat.
                                                textFragmentCopy.Position = new Aspose.Pdf.Text.Position(xpos, ypos);
                                                textFragmentCopy.TextState.Font = FontRepository.FindFont("Times New Roman");
                                                TextBuilder textBuilderCopy = new TextBuilder(page);
                                                textBuilderCopy.AppendText(textFragmentCopy);
                                            }
                                        }

                                        TextAbsorber absorber4 = new TextAbsorber();
                                        page.Accept(absorber4);
                                        var tempTxt2 = absorber4.Text.TrimStart();
                                        //去掉页码行
                                        if (tempTxt2.Contains(Environment.NewLine))
                                        {
                                            var lines = tempTxt2.Split(Environment.NewLine.ToCharArray());
                                            if (System.Text.RegularExpressions.Regex.IsMatch(FileVerification.Common.Helper.TrimAll(lines.Last()), @"^[0-9]+$"))
                                            {
                                                tempTxt2 = FileVerification.Common.Helper.TrimEnd(tempTxt2, Environment.NewLine + lines.Last());
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(tempTxt2))
                                        {
                                            // Regex.Replace is called without Multiline, so ^
                                            // anchors only at the very start of the page text;
                                            // each pattern is one break variant followed by a
                                            // fixed string and is replaced by the break alone.
                                            foreach (var item in bidQtyItemArray)
                                            {
                                                var tempTxt2In = "^" + item + StringResources.StringTable.qXxbNQTWdV(272040);
                                                tempTxt2 = System.Text.RegularExpressions.Regex.Replace(tempTxt2, tempTxt2In, item);
                                            }
                                            tempTxt2 = tempTxt2.Replace(StringResources.StringTable.qXxbNQTWdV(272048), StringResources.StringTable.qXxbNQTWdV(272054))
                                                .Replace(StringResources.StringTable.qXxbNQTWdV(265130), StringResources.StringTable.qXxbNQTWdV(272068))
                                                .Replace(StringResources.StringTable.qXxbNQTWdV(265136), StringResources.StringTable.qXxbNQTWdV(272080))
                                                .Replace(StringResources.StringTable.qXxbNQTWdV(251716), StringResources.StringTable.qXxbNQTWdV(272092))
                                                .Replace(StringResources.StringTable.qXxbNQTWdV(272108), StringResources.StringTable.qXxbNQTWdV(272114))
                                                .Replace(StringResources.StringTable.qXxbNQTWdV(272130), string.Empty);
                                        }
                                        // restContent is terminated with a fixed string before new
                                        // page text is joined to it.
                                        if (!string.IsNullOrWhiteSpace(restContent) && !restContent.EndsWith(StringResources.StringTable.qXxbNQTWdV(1362)))
                                        {
                                            restContent = restContent + StringResources.StringTable.qXxbNQTWdV(1362);
                                        }
                                        string chatcterContent;
                                        // When both parts are non-blank, newlines of the joined
                                        // text are replaced by the same terminator; page text
                                        // alone keeps its newlines, and a blank page passes
                                        // restContent on unchanged.
                                        if (!string.IsNullOrWhiteSpace(tempTxt2))
                                        {
                                            if (!string.IsNullOrWhiteSpace(restContent))
                                            {
                                                chatcterContent = (restContent + tempTxt2).Replace(Environment.NewLine, StringResources.StringTable.qXxbNQTWdV(1362));
                                            }
                                            else
                                            {
                                                chatcterContent = tempTxt2;
                                            }
                                        }
                                        else
                                        {
                                            chatcterContent = restContent;
                                        }

                                        // Text is carried from page to page until GetTextLength
                                        // exceeds 20000, and only then is a part emitted.
                                        if (FileVerification.Common.Helper.GetTextLength(chatcterContent) > 20000)
                                        {
                                            if (!string.IsNullOrEmpty(chatcterContent))
                                            {
                                                var builder = new StringBuilder();
                                                // The text is wrapped in a root element declaring
                                                // the WordprocessingML w namespace and parsed only
                                                // to check well-formedness; a failure aborts with a
                                                // CustomError naming the chapter.
                                                builder.Append(@"<root xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main"">");
                                                builder.Append(chatcterContent);
                                                builder.Append("</root>");
                                                try
                                                {
                                                    XElement.Parse(builder.ToString());
                                                }
                                                catch (Exception)
                                                {
                                                    throw new CustomError(StringResources.StringTable.qXxbNQTWdV(271978) + chapterName + "章的静态包末尾特殊处理异常");
                                                }
                                            }
                                            chapterOrder = chapterIndex.ToString().PadLeft(3, '0');
                                            chapterElement = doc.CreateElement(StringResources.StringTable.qXxbNQTWdV(240056));
                                            XmlHelper.WriteAttribute(doc, chapterIndex.ToString(), chapterElement, "id");
                                            XmlHelper.WriteAttribute(doc, chapterOrder, chapterElement, "name");

                                            itemElement = createItemElement(StringResources.StringTable.qXxbNQTWdV(168358), StringResources.StringTable.qXxbNQTWdV(272192), StringResources.StringTable.qXxbNQTWdV(168350));
                                            XmlHelper.WriteNodeValue(itemElement, chapterIndex.ToString());
                                            chapterElement.AppendChild(itemElement);

                                            itemElement = createItemElement(StringResources.StringTable.qXxbNQTWdV(249438), StringResources.StringTable.qXxbNQTWdV(272220), StringResources.StringTable.qXxbNQTWdV(272248));
                                            // The first part of a chapter has value 0 and uses the
                                            // plain title; later parts add value into the name.
                                            // TrimStart removes any leading characters found in
                                            // the prefix, not the prefix as a whole: with prefix
                                            // AB, title BAX becomes X.
                                            string partName = value != 0
                                                ? chapterPrefix + StringResources.StringTable.qXxbNQTWdV(241392) + value + chapterTitle.TrimStart(chapterPrefix.ToCharArray()) + StringResources.StringTable.qXxbNQTWdV(272266) + value + StringResources.StringTable.qXxbNQTWdV(272272)
                                                : chapterTitle;
                                            XmlHelper.WriteNodeValue(itemElement, partName);
                                            chapterElement.AppendChild(itemElement);

                                            //按长度截取正文
                                            itemElement = createItemElement(StringResources.StringTable.qXxbNQTWdV(249854), StringResources.StringTable.qXxbNQTWdV(272278), StringResources.StringTable.qXxbNQTWdV(272306));
                                            // SplitJsbTextIdx picks the cut point for the 20000
                                            // limit; the head becomes this part's content and the
                                            // tail becomes restContent for the next page or part.
                                            int splitIndex = TxFileUpdateBase.SplitJsbTextIdx(chatcterContent, 20000);
                                            string contentValue = chatcterContent.Substring(0, splitIndex);
                                            XmlHelper.WriteNodeValue(itemElement, contentValue);
                                            // Images whose file name appears in the emitted
                                            // content stay with this part; the others are moved
                                            // into the folder named for chapterIndex + 1, the
                                            // number the next element will use.
                                            List<string> expImages = imageFiles.Where(u => !contentValue.Contains(Path.GetFileName(u))).ToList();
                                            imageFiles = imageFiles.Where(u => contentValue.Contains(Path.GetFileName(u))).ToList();
                                            restContent = chatcterContent.Substring(splitIndex, chatcterContent.Length - splitIndex);
                                            chapterElement.AppendChild(itemElement);

                                            itemElement = createItemElement(StringResources.StringTable.qXxbNQTWdV(249854), StringResources.StringTable.qXxbNQTWdV(272322), StringResources.StringTable.qXxbNQTWdV(272350));
                                            // The image item holds this element's folder name when
                                            // it keeps images, otherwise an empty value; a folder
                                            // left empty after moving is deleted.
                                            if (imageFiles.Count > 0)
                                            {
                                                XmlHelper.WriteNodeValue(itemElement, chapterOrder);
                                                imageFiles.Clear();
                                                string nextImageDir = Path.Combine(imageDir, (chapterIndex + 1).ToString().PadLeft(3, '0'));
                                                //剩余的图片移到下一段
                                                foreach (var expImage in expImages)
                                                {
                                                    string newImagePath = Path.Combine(nextImageDir, Path.GetFileName(expImage));
                                                    FileHelper.FileCopy(expImage, newImagePath);
                                                    imageFiles.Add(newImagePath);
                                                    FileHelper.DeleteFile(expImage);
                                                }
                                            }
                                            else
                                            {
                                                if (expImages.Count > 0)
                                                {
                                                    foreach (var expImage in expImages)
                                                    {
                                                        string newImagePath = Path.Combine(Path.Combine(imageDir, (chapterIndex + 1).ToString().PadLeft(3, '0')), Path.GetFileName(expImage));
                                                        FileHelper.FileCopy(expImage, newImagePath);
                                                        imageFiles.Add(newImagePath);
                                                        FileHelper.DeleteFile(expImage);
                                                    }
                                                    string chapterImageDir = Path.Combine(imageDir, chapterOrder);
                                                    if (Directory.GetFiles(chapterImageDir).Length == 0)
                                                    {
                                                        Directory.Delete(chapterImageDir);
                                                    }
                                                }
                                                XmlHelper.WriteNodeValue(itemElement, "");
                                            }
                                            chapterElement.AppendChild(itemElement);
                                            // The element is appended only if its content is not
                                            // blank after removing the terminator; only then do
                                            // value and chapterIndex advance.
                                            if (!string.IsNullOrWhiteSpace(contentValue.Replace(StringResources.StringTable.qXxbNQTWdV(1362), "")))
                                            {
                                                swhjsNode.AppendChild(chapterElement);
                                                value++;
                                                chapterIndex++;
                                            }
                                        }
                                        else
                                        {
                                            // Below the limit, the combined text is carried into
                                            // the next page.
                                            restContent = chatcterContent;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // CustomError passes through unchanged; any other failure is
                                    // wrapped in a CustomError naming the chapter title and
                                    // carrying the original message.
                                    if (ex is CustomError)
                                    {
                                        throw;
                                    }
                                    throw new CustomError(StringResources.StringTable.qXxbNQTWdV(271978) + chapterTitle + StringResources.StringTable.qXxbNQTWdV(272500) + ex.Message);
                                }
                            }
                        }

                        // Whatever text is left at the chapter's end, or nothing when the chapter
                        // range was not found, becomes the chapter's last element; here a parse
                        // failure throws a plain Exception instead of a CustomError.
                        if (!string.IsNullOrEmpty(restContent))
                        {
                            var builder = new StringBuilder();
                            builder.Append(@"<root xmlns:w=""http://schemas.openxmlformats.org/wordprocessingml/2006/main"">");
                            builder.Append(restContent);
                            builder.Append("</root>");
                            try
                            {
                                XElement.Parse(builder.ToString());
                            }
                            catch (Exception)
                            {
                                throw new Exception(StringResources.StringTable.qXxbNQTWdV(271978) + chapterName + "章的静态包末尾特殊处理异常");
                            }
                        }
                        chapterOrder = chapterIndex.ToString().PadLeft(3, '0');
                        chapterElement = doc.CreateElement(StringResources.StringTable.qXxbNQTWdV(240056));
                        XmlHelper.WriteAttribute(doc, chapterIndex.ToString(), chapterElement, "id");
                        XmlHelper.WriteAttribute(doc, chapterOrder, chapterElement, "name");

                        itemElement = createItemElement(StringResources.StringTable.qXxbNQTWdV(168358), StringResources.StringTable.qXxbNQTWdV(272192), StringResources.StringTable.qXxbNQTWdV(168350));
                        XmlHelper.WriteNodeValue(itemElement, chapterIndex.ToString());
                        chapterElement.AppendChild(itemElement);

                        itemElement = createItemElement(StringResources.StringTable.qXxbNQTWdV(249438), StringResources.StringTable.qXxbNQTWdV(272220), StringResources.StringTable.qXxbNQTWdV(272248));
                        // The name follows the same rule as the parts above. Example: a chapter
                        // split once gets part 1 unnumbered with value 0, and this final part
                        // numbered with value 1.
                        chapterFullName = value != 0
                            ? chapterPrefix + StringResources.StringTable.qXxbNQTWdV(241392) + value + chapterTitle.TrimStart(chapterPrefix.ToCharArray()) + StringResources.StringTable.qXxbNQTWdV(272266) + value + StringResources.StringTable.qXxbNQTWdV(272272)
                            : chapterTitle;
                        XmlHelper.WriteNodeValue(itemElement, chapterFullName);
                        chapterElement.AppendChild(itemElement);

                        itemElement = createItemElement(StringResources.StringTable.qXxbNQTWdV(249854), StringResources.StringTable.qXxbNQTWdV(272278), StringResources.StringTable.qXxbNQTWdV(272306));
                        // An empty remainder aborts with a CustomError naming the chapter, so a
                        // chapter whose start or end field was not found always stops the method
                        // here.
                        if (string.IsNullOrWhiteSpace(restContent))
                        {
                            throw new CustomError(StringResources.StringTable.qXxbNQTWdV(272520) + chapterFullName + StringResources.StringTable.qXxbNQTWdV(272530));
                        }
                        XmlHelper.WriteNodeValue(itemElement, restContent);
                        chapterElement.AppendChild(itemElement);

                        itemElement = createItemElement(StringResources.StringTable.qXxbNQTWdV(249854), StringResources.StringTable.qXxbNQTWdV(272322), StringResources.StringTable.qXxbNQTWdV(272350));
                        // imageFiles holds the images kept by or moved into this element, so a
                        // non-empty list names this element's folder.
                        if (imageFiles.Count > 0)
                        {
                            XmlHelper.WriteNodeValue(itemElement, chapterOrder);
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(itemElement, "");
                        }
                        chapterElement.AppendChild(itemElement);
                        swhjsNode.AppendChild(chapterElement);
                        chapterIndex++;

                        // After the first chapter one extra element is always added, named with
                        // the fixed string that ended that chapter's range and holding fixed
                        // content with no images. If chapter 0 yields parts 1 and 2, this element
                        // becomes 3 and the next chapter starts at 4.
                        if (i == 0)
                        {
                            chapterOrder = chapterIndex.ToString().PadLeft(3, '0');
                            chapterElement = doc.CreateElement(StringResources.StringTable.qXxbNQTWdV(240056));
                            XmlHelper.WriteAttribute(doc, chapterIndex.ToString(), chapterElement, "id");
                            XmlHelper.WriteAttribute(doc, chapterOrder, chapterElement, "name");

                            itemElement = createItemElement(StringResources.StringTable.qXxbNQTWdV(168358), StringResources.StringTable.qXxbNQTWdV(272192), StringResources.StringTable.qXxbNQTWdV(168350));
                            XmlHelper.WriteNodeValue(itemElement, chapterIndex.ToString());
                            chapterElement.AppendChild(itemElement);

                            itemElement = createItemElement(StringResources.StringTable.qXxbNQTWdV(249438), StringResources.StringTable.qXxbNQTWdV(272220), StringResources.StringTable.qXxbNQTWdV(272248));
                            XmlHelper.WriteNodeValue(itemElement, StringResources.StringTable.qXxbNQTWdV(273244));
                            chapterElement.AppendChild(itemElement);

                            itemElement = createItemElement(StringResources.StringTable.qXxbNQTWdV(249854), StringResources.StringTable.qXxbNQTWdV(272278), StringResources.StringTable.qXxbNQTWdV(272306));
                            XmlHelper.WriteNodeValue(itemElement, StringResources.StringTable.qXxbNQTWdV(273292));
                            chapterElement.AppendChild(itemElement);

                            itemElement = createItemElement(StringResources.StringTable.qXxbNQTWdV(249854), StringResources.StringTable.qXxbNQTWdV(272322), StringResources.StringTable.qXxbNQTWdV(272350));
                            XmlHelper.WriteNodeValue(itemElement, "");
                            chapterElement.AppendChild(itemElement);
                            swhjsNode.AppendChild(chapterElement);
                            chapterIndex++;
                        }
                    }
                    // doc, with all chapter elements appended under swhjsNode, is written to
                    // bidFileXmlPath before the temporary working folder is cleared.
                    doc.Save(bidFileXmlPath);
                    FileHelper.ClearDir(dirpath);
                }
            }
        }
    }
}
