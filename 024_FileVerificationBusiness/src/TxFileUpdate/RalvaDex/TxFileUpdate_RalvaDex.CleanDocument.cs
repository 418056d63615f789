/*
 * Normalizes the document held in textControl and then exports it, section by section, as text and
 * images into the XML document doc. It first strips headers, footers, background colour and
 * tracked changes, and rewrites each application field from the matching entry in
 * prjFileInfo.ProjectInfoList, splitting check-mark text into separate marker fields. It then
 * copies the lines between consecutive "Start" marker fields into the scratch control ss17pdf,
 * replaces bookmarked tables with JPEG renderings, splices attachment files into the section PDF,
 * and reads each PDF page's text and images. The text is written as pair nodes under swhjsNode,
 * and the images go under BaseDir. The XML is saved to bidFileXmlPath only after every chapter has
 * been processed without an exception.
 */
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using TXTextControl;

namespace FileVerification.Business.TxFileUpdate.RalvaDex
{
    public partial class TxFileUpdate_RalvaDex
    {
        private sealed partial class DocumentUpdateHandler
        {
            /// <summary>
            /// NoInlining keeps this method as its own stack frame instead of letting the JIT
            /// inline it into callers.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void CleanDocument(object o, EventArgs e)
            {
            // Dropping every header and footer first means the page selections and PDF exports
            // further down carry body text only.
            textControl.HeadersAndFooters.Remove(HeaderFooterType.All);

            #region 处理清除背景色 下划线未选中字体
            // The whole document is selected so the transparent background applies everywhere in
            // one assignment.
            textControl.SelectAll();
            textControl.Selection.TextBackColor = Color.Transparent;
            // Tracked changes are indexed from 1, and each removal shrinks the collection, so
            // walking from Count down to 1 keeps every remaining index valid.
            for (int i = textControl.TrackedChanges.Count; i >= 1; --i)
            {
                // remove the tracked changes permanenty and overwrite the tracked change
                textControl.TrackedChanges.Remove(textControl.TrackedChanges[i], true);
            }
            // Collapsing the selection to zero length stops the whole-document selection from
            // being hit by the Find and Select calls that follow.
            textControl.Selection.Length = 0;

            // Appends every document target to the shared bookmarks list. The list is not cleared
            // here, so targets added by an earlier call on the same instance stay in it.
            bookmarks.AddRange(textControl.DocumentTargets.OfType<DocumentTarget>().ToList());
            // Find returns -1 when there is no further match, which ends the loop. The next search
            // starts at idx + 1, just past the current hit, so the same occurrence is not found
            // twice.
            int idx = textControl.Find(Constants.WORD_CHECK, 0, FindOptions.NoMessageBox);
            while (idx != -1)
            {
                int len = Constants.WORD_CHECK.Length;
                textControl.Select(idx, len);
                // Every occurrence of Constants.WORD_CHECK ends up in
                // Constants.WORD_CHECK_FONTNAME. The font is only assigned when it differs.
                if (textControl.Selection.FontName != Constants.WORD_CHECK_FONTNAME)
                {
                    textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                }
                idx = textControl.Find(Constants.WORD_CHECK, idx + 1, FindOptions.NoMessageBox);
            }
            // ToList takes a snapshot, so fields removed or added inside the loop do not disturb
            // the enumeration. Fields whose first parameter is null or whitespace are left out
            // entirely.
            List<ApplicationField> apFields = textControl.ApplicationFields.OfType<ApplicationField>().Where(t => !string.IsNullOrWhiteSpace(t.Parameters[0])).ToList();
            foreach (var item in apFields)
            {
                // Attachment fields are left untouched here. They are handled after each section
                // has been copied into ss17pdf, where their text becomes a searchable marker.
                if (item.Parameters[0] == Constants.AttachmentFileType)
                {
                    continue;
                }
                ApplicationField apField = item as ApplicationField;
                // The field code comes from the second parameter through FormatHelper. When it
                // comes back empty, the field gets no further treatment in this loop.
                string fieldCode = FormatHelper.GetSourceFieldCode(apField.Parameters[1]);
                if (!string.IsNullOrEmpty(fieldCode))
                {
                    // Any field whose code contains "enclosure.table" is deleted before a
                    // project-info lookup is even attempted.
                    if (fieldCode.Contains("enclosure.table"))
                    {
                        textControl.ApplicationFields.Remove(apField);
                        continue;
                    }
                    // FirstOrDefault means that when several entries share the same WordFieldName,
                    // only the first one governs this field. When nothing matches, pi is null and
                    // the else branch further down applies.
                    var pi = prjFileInfo.ProjectInfoList.Where(t => t.WordFieldName == fieldCode).FirstOrDefault();
                    if (pi != null)
                    {
                        // For a deleted field or a SupplementPage entry, the caret is moved to the
                        // field so its page can be read. The page list is taken before the field
                        // is removed, and pages is indexed by the caret's page number.
                        if (pi.IsDeletedField || pi.Type == "SupplementPage")
                        {
                            textControl.InputPosition = new InputPosition(apField.Start);
                            var pages = textControl.GetPages();
                            var inputPosition = textControl.InputPosition.Page;
                            Page p = pages[inputPosition];
                            textControl.ApplicationFields.Remove(apField);
                            // Page.Start is 1-based while Select expects a 0-based start, hence
                            // the -1. This selects the whole page that held the field.
                            textControl.Select(p.Start - 1, p.Length);
                            // A page is only blanked when the document has more than one page and
                            // the page's text is empty or whitespace. Special objects are removed
                            // first, then the text is cleared, which takes the emptied page out.
                            if (pages.Count > 1 && string.IsNullOrWhiteSpace(textControl.Selection.Text))
                            {
                                TxFileUpdateBase.RemoveSpecialObjectInSelection(textControl);
                                textControl.Selection.Text = "";
                            }
                            continue;
                        }
                        // An empty value either deletes the field (IsDeletedWithEmpty) or keeps
                        // its current text. Text holding check markers is rebuilt as separate
                        // fields; any other text is normalised below.
                        if (string.IsNullOrEmpty(pi.Value))
                        {
                            if (pi.IsDeletedWithEmpty)
                            {
                                textControl.ApplicationFields.Remove(apField);
                                continue;
                            }
                            if (!string.IsNullOrEmpty(apField.Text))
                            {
                                // Check-mark text is rebuilt as plain text runs with a standalone
                                // marker field between them. Example: a field holding
                                // A+CHECK+B+UNCHECK+C splits on CHECK into ["A", "B"+UNCHECK+"C"].
                                // The first piece yields run A and is followed by a CHECK field.
                                // The second piece splits into ["B","C"], so the result is run B,
                                // an UNCHECK field, then run C.
                                if (apField.Text.Contains(Constants.WORD_UNCHECK) || apField.Text.Contains(Constants.WORD_CHECK))
                                {
                                    string apFieldString = apField.Text;
                                    // The underline and colour are applied to the old field range
                                    // before the field is removed. The caret is then placed at the
                                    // field's former start, so the rebuilt pieces are typed where
                                    // the field stood.
                                    TxFileUpdateBase.SetSelection(textControl, apField.Start - 1, apField.Length, true);
                                    textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;
                                    textControl.Selection.TextBackColor = Color.Transparent;
                                    textControl.Selection.ForeColor = Color.Black;
                                    textControl.ApplicationFields.Remove(apField);
                                    TxFileUpdateBase.SetInputPosition(textControl, apField.Start - 1);
                                    string[] inputCheckRight = apFieldString.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None);
                                    // n and m are post-incremented and compared with the piece
                                    // counts, so a marker field follows every piece except the
                                    // last one. That reproduces exactly one marker per separator
                                    // in the original text.
                                    int n = 1;
                                    foreach (var check in inputCheckRight)
                                    {
                                        string[] inputCheckLeft = check.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                        int m = 1;
                                        foreach (var uncheck in inputCheckLeft)
                                        {
                                            // Assigning Selection.Text inserts the run at the
                                            // caret. Stepping Start back by its length reselects
                                            // just that run for formatting, and the caret is then
                                            // moved past it. An empty piece, from two adjacent
                                            // markers, inserts nothing.
                                            textControl.Selection.Text = uncheck;
                                            textControl.Selection.Start = textControl.Selection.Start - uncheck.Length;
                                            textControl.Selection.Length = uncheck.Length;
                                            textControl.Selection.FontName = "宋体";
                                            textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;
                                            TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                            if (m++ < inputCheckLeft.Length)
                                            {
                                                ApplicationFieldFormat aff = ApplicationFieldFormat.MSWord;
                                                // The new marker field has the marker as both its
                                                // name and its text. Its parameters are
                                                // SpecCharType, a fresh GUID and "NewField", so
                                                // later code that reads Parameters[0] and [1] finds
                                                // values there.
                                                ApplicationField newField = new ApplicationField(aff, Constants.WORD_UNCHECK, Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "NewField" });
                                                // Made read-only with doubled input positions so the
                                                // caret can sit on either side of the marker. The
                                                // code after it then positions the caret past the
                                                // field and resets the font, so the next run is not
                                                // typed into the marker or in its font.
                                                newField.Editable = false;
                                                newField.DoubledInputPosition = true;
                                                textControl.ApplicationFields.Add(newField);
                                                TxFileUpdateBase.SetSelection(textControl, newField.Start - 1, newField.Length, false);
                                                textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                //进入下一个字段
                                                TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                                //进入下一个字段
                                                textControl.Selection.FontName = "宋体";
                                                textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;

                                            }

                                        }
                                        if (n++ < inputCheckRight.Length)
                                        {
                                            ApplicationFieldFormat aff = ApplicationFieldFormat.MSWord;
                                            ApplicationField newField = new ApplicationField(aff, Constants.WORD_CHECK, Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "NewField" });
                                            newField.Editable = false;
                                            newField.DoubledInputPosition = true;
                                            textControl.ApplicationFields.Add(newField);
                                            TxFileUpdateBase.SetSelection(textControl, newField.Start - 1, newField.Length, false);
                                            textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                            //进入下一个字段
                                            TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                            //进入下一个字段
                                            textControl.Selection.FontName = "宋体";
                                            textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;

                                        }
                                    }
                                    continue;
                                }
                            }
                            // Text that is empty or starts with "Ο" is replaced by a non-breaking
                            // space, which keeps the field non-empty. Any other text is kept
                            // unchanged.
                            apField.Text = apField.Text.StartsWith("Ο") || string.IsNullOrEmpty(apField.Text) ? Aspose.Words.ControlChar.NonBreakingSpace : apField.Text;
                            TxFileUpdateBase.SetSelection(textControl, apField.Start - 1, apField.Length, true);
                            // True when the trimmed text of the line containing the field's start
                            // equals the trimmed field text, that is, when the field is the only
                            // content on its line.
                            bool isFirstLine = textControl.Lines.GetItem(apField.Start).Text.Trim() == apField.Text.Trim();
                            // An underline is only added when the field code is listed in
                            // BaseEnv.NoShowInPDFWithEmptyValueFields or the field fills its line.
                            // The colour reset below applies in every case.
                            if (BaseEnv.NoShowInPDFWithEmptyValueFields.Contains(fieldCode) || isFirstLine)
                            {
                                textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;
                            }
                            textControl.Selection.TextBackColor = Color.Transparent;
                            textControl.Selection.ForeColor = Color.Black;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(pi.Value))
                            {
                                // A field whose whole text is exactly one marker is kept as it is.
                                // It only gets the underline, black transparent styling and the
                                // check-mark font.
                                if (apField.Text == Constants.WORD_UNCHECK || apField.Text == Constants.WORD_CHECK)
                                {
                                    TxFileUpdateBase.SetSelection(textControl, apField.Start - 1, apField.Length, true);
                                    textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;
                                    textControl.Selection.TextBackColor = Color.Transparent;
                                    textControl.Selection.ForeColor = Color.Black;
                                    textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                    continue;
                                }
                            }

                            // Only checkStatus entries copy pi.Value into the field text. For
                            // other types the existing field text is kept, and only its formatting
                            // and marker splitting are handled below.
                            if (pi.Type == "checkStatus" && pi.Value != apField.Text)
                            {
                                apField.Text = pi.Value;
                            }

                            // Colour is reset on the whole field range before any splitting, so
                            // the rebuilt runs start from black text on a transparent background.
                            TxFileUpdateBase.SetSelection(textControl, apField.Start - 1, apField.Length, true);
                            textControl.Selection.TextBackColor = Color.Transparent;
                            textControl.Selection.ForeColor = Color.Black;
                            if (!string.IsNullOrEmpty(apField.Text))
                            {
                                // Same marker expansion as in the empty-value branch, except that
                                // no underline is applied to the original range before the field
                                // is removed. The inserted runs still get their own underline.
                                if (apField.Text.Contains(Constants.WORD_CHECK) || apField.Text.Contains(Constants.WORD_UNCHECK))
                                {
                                    string apFieldString = apField.Text;
                                    textControl.ApplicationFields.Remove(apField);
                                    TxFileUpdateBase.SetInputPosition(textControl, apField.Start - 1);
                                    string[] inputCheckLeft = apFieldString.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None);
                                    int n = 1;
                                    foreach (var check in inputCheckLeft)
                                    {
                                        string[] inputCheckRight = check.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                        int m = 1;
                                        foreach (var uncheck in inputCheckRight)
                                        {
                                            textControl.Selection.Text = uncheck;
                                            textControl.Selection.Start = textControl.Selection.Start - uncheck.Length;
                                            textControl.Selection.Length = uncheck.Length;
                                            textControl.Selection.FontName = "宋体";
                                            textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;
                                            TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                            if (m++ < inputCheckRight.Length)
                                            {
                                                ApplicationFieldFormat aff = ApplicationFieldFormat.MSWord;
                                                ApplicationField newField = new ApplicationField(aff, Constants.WORD_UNCHECK, Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "NewField" });
                                                newField.Editable = false;
                                                newField.DoubledInputPosition = true;
                                                textControl.ApplicationFields.Add(newField);
                                                TxFileUpdateBase.SetSelection(textControl, newField.Start - 1, newField.Length, false);
                                                textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                //进入下一个字段
                                                TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                                //进入下一个字段
                                                textControl.Selection.FontName = "宋体";
                                                textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;

                                            }

                                        }
                                        if (n++ < inputCheckLeft.Length)
                                        {
                                            ApplicationFieldFormat aff = ApplicationFieldFormat.MSWord;
                                            ApplicationField newField = new ApplicationField(aff, Constants.WORD_CHECK, Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "NewField" });
                                            newField.Editable = false;
                                            newField.DoubledInputPosition = true;
                                            textControl.ApplicationFields.Add(newField);
                                            TxFileUpdateBase.SetSelection(textControl, newField.Start - 1, newField.Length, false);
                                            textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                            //进入下一个字段
                                            TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                            //进入下一个字段
                                            textControl.Selection.FontName = "宋体";
                                            textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;

                                        }
                                    }
                                    continue;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no project entry, a field wrapped as "Ο...╳" is blanked to a
                        // non-breaking space. This is the same wrapper that attachment fields
                        // receive further down before PDF export.
                        if (!string.IsNullOrEmpty(apField.Text) && apField.Text.StartsWith("Ο") && apField.Text.EndsWith("╳"))
                        {
                            apField.Text = Aspose.Words.ControlChar.NonBreakingSpace;
                            TxFileUpdateBase.SetSelection(textControl, apField.Start - 1, apField.Length, true);
                            textControl.Selection.TextBackColor = Color.Transparent;
                            textControl.Selection.ForeColor = Color.Black;
                            continue;
                        }
                        if (!string.IsNullOrEmpty(apField.Text))
                        {
                            // A lone marker field keeps its text and gets the same underline,
                            // colour and check-mark font as in the valued branch.
                            if (apField.Text == Constants.WORD_UNCHECK || apField.Text == Constants.WORD_CHECK)
                            {
                                TxFileUpdateBase.SetSelection(textControl, apField.Start - 1, apField.Length, true);
                                textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;
                                textControl.Selection.TextBackColor = Color.Transparent;
                                textControl.Selection.ForeColor = Color.Black;
                                textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                continue;
                            }
                        }
                        if (!string.IsNullOrEmpty(apField.Text))
                        {
                            // Marker-containing text is expanded exactly as in the other two
                            // branches, with the underline applied to the original range first.
                            if (apField.Text.Contains(Constants.WORD_UNCHECK) || apField.Text.Contains(Constants.WORD_CHECK))
                            {
                                string apFieldString = apField.Text;
                                TxFileUpdateBase.SetSelection(textControl, apField.Start - 1, apField.Length, true);
                                textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;
                                textControl.Selection.TextBackColor = Color.Transparent;
                                textControl.Selection.ForeColor = Color.Black;
                                textControl.ApplicationFields.Remove(apField);
                                TxFileUpdateBase.SetInputPosition(textControl, apField.Start - 1);
                                string[] inputCheckLeft = apFieldString.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None);
                                int n = 1;
                                foreach (var check in inputCheckLeft)
                                {
                                    string[] inputCheckRight = check.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                    int m = 1;
                                    foreach (var uncheck in inputCheckRight)
                                    {
                                        textControl.Selection.Text = uncheck;
                                        textControl.Selection.Start = textControl.Selection.Start - uncheck.Length;
                                        textControl.Selection.Length = uncheck.Length;
                                        textControl.Selection.FontName = "宋体";
                                        textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;
                                        TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                        if (m++ < inputCheckRight.Length)
                                        {
                                            ApplicationFieldFormat aff = ApplicationFieldFormat.MSWord;
                                            ApplicationField newField = new ApplicationField(aff, Constants.WORD_UNCHECK, Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "NewField" });
                                            newField.Editable = false;
                                            newField.DoubledInputPosition = true;
                                            textControl.ApplicationFields.Add(newField);
                                            TxFileUpdateBase.SetSelection(textControl, newField.Start - 1, newField.Length, false);
                                            textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                            //进入下一个字段
                                            TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                            //进入下一个字段
                                            textControl.Selection.FontName = "宋体";
                                            textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;

                                        }

                                    }
                                    if (n++ < inputCheckLeft.Length)
                                    {
                                        ApplicationFieldFormat aff = ApplicationFieldFormat.MSWord;
                                        ApplicationField newField = new ApplicationField(aff, Constants.WORD_CHECK, Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "NewField" });
                                        newField.Editable = false;
                                        newField.DoubledInputPosition = true;
                                        textControl.ApplicationFields.Add(newField);
                                        TxFileUpdateBase.SetSelection(textControl, newField.Start - 1, newField.Length, false);
                                        textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                        //进入下一个字段
                                        TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                        //进入下一个字段
                                        textControl.Selection.FontName = "宋体";
                                        textControl.Selection.Underline = FontUnderlineStyle.Single | FontUnderlineStyle.Continuous;

                                    }
                                }
                                continue;
                            }
                        }
                        // Any other non-empty field only has its background cleared and its text
                        // set to black.
                        if (!string.IsNullOrEmpty(apField.Text))
                        {
                            TxFileUpdateBase.SetSelection(textControl, apField.Start - 1, apField.Length, true);
                            textControl.Selection.TextBackColor = Color.Transparent;
                            textControl.Selection.ForeColor = Color.Black;
                        }

                    }
                }
            }


            // A second, windowless text control that serves as scratch space. Each chapter's lines
            // are loaded into it and edited there, so textControl is not altered by the export
            // steps. It is disposed in the finally block.
            var ss17pdf = new TXTextControl.ServerTextControl();
            try
            {
                #endregion
                ss17pdf.Create();
                // The temporary folder sits next to the folder that contains BaseDir. Example:
                // BaseDir "C:\p\a\b" gives "C:\p\TxFileExedDir\{guid}\". If GetParent returns
                // null, the null-conditional makes the prefix empty and the path starts with
                // "\TxFileExedDir".
                var projTXPath = Directory.GetParent(Path.GetDirectoryName(prjFileInfo.BaseDir))?.ToString() + @"\TxFileExedDir\" + Guid.NewGuid() + @"\";
                if (!Directory.Exists(projTXPath))
                {
                    Directory.CreateDirectory(projTXPath);
                }

                // Snapshot of the fields after the clean-up above, so it includes the newly
                // inserted marker fields. The chapter markers are looked up in this list.
                var applicationFieldsSS17 = textControl.ApplicationFields.Cast<ApplicationField>().ToList();

                // Each key is a number and a name joined by '_'. The number becomes prefix and the
                // name becomes chapterName in the loop below.
                List<KeyValueItem> chapters = new List<KeyValueItem>()
                {
                    new KeyValueItem(){ Key="1_enclosure", Value="附件一"},
                    new KeyValueItem(){ Key="2_enclosure", Value="附件二"},
                    new KeyValueItem(){ Key="3_enclosure", Value="附件三"},
                    new KeyValueItem(){ Key="4_enclosure", Value="附件四"},
                    new KeyValueItem(){ Key="5_enclosure", Value="附件五"},
                    new KeyValueItem(){ Key="6_enclosure", Value="附件六"},
                    new KeyValueItem(){ Key="7_enclosure", Value="附件七"},
                    new KeyValueItem(){ Key="8_enclosure", Value="附件八"},
                    new KeyValueItem(){ Key="9_enclosure", Value="附件九"},
                    new KeyValueItem(){ Key="10_enclosure", Value="附件十"},
                    new KeyValueItem(){ Key="11_enclosure", Value="附件十一"},
                    new KeyValueItem(){ Key="12_enclosure", Value="附件十二"},
                    new KeyValueItem(){ Key="13_enclosure", Value="附件十三"},
                    new KeyValueItem(){ Key="14_enclosure", Value="附件十四"},
                    new KeyValueItem(){ Key="15_enclosure", Value="附件十五"},
                    new KeyValueItem(){ Key="16_enclosure", Value="附件十六"},
                    new KeyValueItem(){ Key="17_enclosure", Value="附件十七"},
                    new KeyValueItem(){ Key="18_enclosure", Value="附件十八"}
                };
                string txFileXmlPath = "";
                XmlElement pairNode = null;
                XmlElement tmpNode = null;
                // Numbers the pair nodes written to doc, starting at 1. It is carried across
                // chapters and grows once per written pair, and it also names the image
                // subfolders.
                int newPath_startNum = 1;
                // The swhjspic folder is deleted and recreated, so images from an earlier run
                // cannot mix with the ones written here.
                var projPicPath = prjFileInfo.BaseDir + @"\swhjspic";
                if (Directory.Exists(projPicPath))
                {
                    Directory.Delete(projPicPath, true);
                }
                Directory.CreateDirectory(projPicPath);
                // The table-image folder is created if it is missing and emptied if it exists, so
                // it holds only this run's renderings.
                var newPath = Path.Combine(prjFileInfo.BaseDir, Constants.PRJFILE_TXFILE_PIC);
                if (!Directory.Exists(newPath))
                {
                    Directory.CreateDirectory(newPath);
                }
                else
                {
                    FileHelper.ClearDir(newPath);
                }
                int fileSn = 0;
                // Tokens used in the regex at the start of each page. Each entry is placed in the
                // pattern unescaped, so its characters are read as regex syntax.
                List<string> removePattern = new List<string>() { Environment.NewLine, "【证明】", " ", "\t", "————", "---------" };
                // The loop stops one short of the end because each chapter's end is found from the
                // following entry. With 18 entries, 17 chapters are exported and the last entry
                // only marks where the previous one ends.
                for (int ii = 0; ii < chapters.Count - 1; ii++)
                {
                    // fileSn counts how many overflow pairs the current chapter has produced. It
                    // is reset per chapter, as is the pics list of page images.
                    fileSn = 0;
                    List<string> pics = new List<string>();
                    string[] keyParts = chapters[ii].Key.Split('_');
                    string prefix = keyParts[0];
                    // prefix is the text before the first '_'. For the keys listed above it is a
                    // number, so this check does not skip any of them; it only skips keys that
                    // begin with one of these words.
                    if (prefix == "enclosure" || prefix == "supplement" || prefix == "appendix" || prefix == "recommended")
                    {
                        continue;
                    }
                    string chapterName = keyParts[1];
                    int pageStart = -1;
                    // Matches a field whose first two parameters are "Start" and the chapter name,
                    // compared as "Start#name" strings. FirstOrDefault takes the first match when
                    // there are several.
                    ApplicationField applicationFieldStart = applicationFieldsSS17.FirstOrDefault(t => string.Format("{0}#{1}", t.Parameters[0], t.Parameters[1]) == string.Format("{0}#{1}", "Start", chapterName));
                    if (applicationFieldStart != null)
                    {
                        // Despite its name, pageStart holds a line number: the line after the one
                        // containing the end of the start field. A value of -1 means the marker
                        // was not found.
                        pageStart = textControl.Lines.GetItem(applicationFieldStart.Start + applicationFieldStart.Length).Number + 1;
                    }
                    int pageEnd = -1;
                    ApplicationField applicationFieldEnd = applicationFieldsSS17.FirstOrDefault(t => string.Format("{0}#{1}", t.Parameters[0], t.Parameters[1]) == string.Format("{0}#{1}", "Start", chapters[ii + 1].Key.Split('_')[1]));
                    if (applicationFieldEnd != null)
                    {
                        // The last line before the line holding the next entry's start field.
                        // Together with pageStart it bounds the chapter's lines.
                        pageEnd = textControl.Lines.GetItem(applicationFieldEnd.Start).Number - 1;
                    }
                    string json = "";

                    // Both markers must exist for anything to be exported. Otherwise json stays
                    // empty and the check before the final pair throws a CustomError, so every
                    // listed chapter needs its two markers.
                    if (pageStart > -1 && pageEnd > -1)
                    {
                        var p_path = Path.Combine(projTXPath, Guid.NewGuid() + Constants.PDFEXT);
                        Line startLine = textControl.Lines[pageStart];
                        Line endLine = textControl.Lines[pageEnd];
                        // Line.Start is 1-based, so subtracting 1 gives the 0-based selection
                        // start. Example: startLine.Start 101 and endLine.Start 501 select 400
                        // characters starting at offset 100, ending just before the end line.
                        textControl.Select(startLine.Start - 1, endLine.Start - startLine.Start);
                        byte[] docData;
                        textControl.Selection.Save(out docData, BinaryStreamType.InternalUnicodeFormat);
                        // Clearing before each load keeps the previous chapter's content out of
                        // ss17pdf. The selection is moved in TX's internal format, which keeps
                        // fields and targets.
                        ss17pdf.Clear();
                        ss17pdf.Load(docData, BinaryStreamType.InternalUnicodeFormat);
                        // Targets are captured before any table is replaced, and the table's
                        // position range is used to find the one inside it.
                        var docTargetsSS17_1 = ss17pdf.DocumentTargets.Cast<DocumentTarget>().ToList();
                        // Tables are indexed from 1 and processed from last to first. Replacing a
                        // later table therefore does not shift the positions of earlier tables
                        // still to be handled.
                        for (var jj = ss17pdf.Tables.Count; jj > 0; jj--)
                        {
                            Table table = ss17pdf.Tables[jj];
                            int tableStart_ss17 = table.Cells[1, 1].Start;
                            int tableStart_ss17_1 = tableStart_ss17;
                            int tableLength_ss17 = -1;
                            // The end is the start of the bottom-right cell, not the end of the
                            // table. A document target counts as inside the table only when it
                            // begins within this range.
                            int tableEnd_ss17 = table.Cells[table.Rows.Count, table.Columns.Count].Start;
                            var docTarget = docTargetsSS17_1.FirstOrDefault(t => t.Start >= tableStart_ss17 && t.Start <= tableEnd_ss17);
                            if (docTarget != null)
                            {
                                Page page_ss17 = ss17pdf.GetPages().GetItem(tableStart_ss17);
                                int pNum_ss17_prev = ss17pdf.Paragraphs.GetItem(tableStart_ss17).Number - 1;
                                bool isHasTitle_ss17 = false;
                                // Walks back through the paragraphs before the table, staying on
                                // the table's page. The first paragraph that starts or ends with
                                // "表" is taken as a caption. The range then starts at that
                                // paragraph's 0-based start and its length reaches the last cell's
                                // start.
                                for (int iii = pNum_ss17_prev; iii > 0; iii--)
                                {
                                    Paragraph prev_paragraph_ss17 = ss17pdf.Paragraphs[iii];
                                    if (prev_paragraph_ss17.Start < page_ss17.Start - 1)
                                    {
                                        break;
                                    }
                                    string prev_description_ss17 = prev_paragraph_ss17.Text.Trim();
                                    if (prev_description_ss17.StartsWith("表") || prev_description_ss17.EndsWith("表"))
                                    {
                                        isHasTitle_ss17 = true;
                                        tableStart_ss17_1 = prev_paragraph_ss17.Start - 1;
                                        tableLength_ss17 = tableEnd_ss17 - prev_paragraph_ss17.Start;
                                        break;
                                    }
                                }
                                Page page_ss17_1 = ss17pdf.GetPages().GetItem(tableEnd_ss17);
                                int pNum_ss17_next = ss17pdf.Paragraphs.GetItem(tableEnd_ss17).Number + 1;
                                int pNum_ss17_next_max = ss17pdf.Paragraphs.GetItem(page_ss17_1.Start + page_ss17_1.Length).Number;
                                bool isHasTitle_ss17_1 = false;
                                // Walks forward over the paragraphs on the page of the table's
                                // last cell and skips empty ones. A first non-empty paragraph
                                // starting with "注" is pulled into the range up to its end. Any
                                // other non-empty paragraph stops the search without extending the
                                // range.
                                for (int iii = pNum_ss17_next; iii <= pNum_ss17_next_max; iii++)
                                {
                                    Paragraph next_paragraph_ss17 = ss17pdf.Paragraphs[iii];
                                    if (next_paragraph_ss17.Start > (page_ss17_1.Start + page_ss17_1.Length))
                                    {
                                        break;
                                    }
                                    string next_description_ss17 = next_paragraph_ss17.Text.Trim();
                                    if (next_description_ss17.StartsWith("注"))
                                    {
                                        isHasTitle_ss17_1 = true;
                                        tableLength_ss17 = next_paragraph_ss17.Start + next_paragraph_ss17.Length - tableStart_ss17_1;
                                        break;
                                    }
                                    else if (!string.IsNullOrEmpty(next_description_ss17))
                                    {
                                        break;
                                    }
                                }

                                // With a caption or note, the widened range is exported. Otherwise
                                // only the table itself is selected.
                                if (isHasTitle_ss17 || isHasTitle_ss17_1)
                                {
                                    ss17pdf.Select(tableStart_ss17_1, tableLength_ss17);
                                }
                                else
                                {
                                    table.Select();
                                }
                                byte[] buffer;
                                ss17pdf.Selection.Save(out buffer, BinaryStreamType.InternalUnicodeFormat);
                                // A per-table subfolder under the temporary path holds the
                                // intermediate PDF.
                                var projWordPath = Path.Combine(projTXPath, Guid.NewGuid().ToString());
                                if (Directory.Exists(projWordPath))
                                {
                                    Directory.Delete(projWordPath, true);
                                }
                                Directory.CreateDirectory(projWordPath);


                                // sn numbers the images produced from the table. It only advances
                                // for pages that are actually rendered.
                                int sn = 1;
                                using (ServerTextControl tx = new ServerTextControl())
                                {
                                    tx.Create();
                                    tx.Load(buffer, BinaryStreamType.InternalUnicodeFormat);

                                    var path = Path.Combine(projWordPath, Guid.NewGuid() + Constants.PDFEXT);
                                    // The selection is rendered to PDF so that each PDF page can
                                    // become one JPEG.
                                    tx.Save(path, StreamType.AdobePDF);

                                    string imgFileName = "";
                                    string imgPathXml = "";
                                    using (var doc1 = new Aspose.Pdf.Document(path))
                                    {
                                        var jpegDevice = new Aspose.Pdf.Devices.JpegDevice(new Aspose.Pdf.Devices.Resolution(96));
                                        // Blank pages are deleted in descending page order, so
                                        // deleting one does not renumber pages still waiting in
                                        // the array.
                                        foreach (var page in doc1.Pages.OrderByDescending(t => t.Number).ToArray())
                                        {
                                            if (page.IsBlank(1))
                                            {
                                                doc1.Pages.Delete(page.Number);
                                            }
                                        }
                                        foreach (var page in doc1.Pages.Where(t => !t.IsBlank(1)))
                                        {
                                            var absorber = new Aspose.Pdf.Text.TextAbsorber();
                                            page.Accept(absorber);
                                            var content_1 = absorber.Text.TrimStart();
                                            // A page is rendered unless its text, after TrimAll,
                                            // begins with "第K页". Empty text is rendered as well.
                                            if (string.IsNullOrEmpty(content_1) || !Helper.TrimAll(content_1).StartsWith("第K页"))
                                            {
                                                // A three-digit suffix is only added when the PDF
                                                // has more than one page. Example: target "$t" over
                                                // two pages gives "$t001" and "$t002", each followed
                                                // by Constants.IMAGE_JPG; a single page gives "$t"
                                                // with no suffix.
                                                string newPath_startNum1 = doc1.Pages.Count <= 1 ? "" : sn.ToString().PadLeft(3, '0');
                                                // A target named "$表" produces files named with
                                                // "$enclosure" instead.
                                                var preName = docTarget.TargetName == "$表" ? "$enclosure" : docTarget.TargetName;
                                                imgFileName = preName + newPath_startNum1 + Constants.IMAGE_JPG;
                                                var p1 = Path.Combine(newPath, imgFileName);
                                                // Collects the image file names, one per line. This
                                                // text later replaces the table in ss17pdf, so the
                                                // page text names the images that belong there.
                                                imgPathXml = imgPathXml + imgFileName + Environment.NewLine;
                                                using (FileStream t3 = new FileStream(p1, FileMode.Create))
                                                {
                                                    jpegDevice.Process(page, t3);
                                                    t3.Close();
                                                }
                                                sn++;
                                            }
                                        }
                                    }
                                    int start = tableStart_ss17 - 1;
                                    TxFileUpdateBase.SetInputPosition(ss17pdf, tableStart_ss17 + 1);
                                    // The range is only set when a caption or note was found; in
                                    // that case the widened range is cleared. Otherwise the caret,
                                    // already placed inside the table, lets Tables.Remove() delete
                                    // the table at that position. Either way the file name list is
                                    // written where the removed content began.
                                    if (tableStart_ss17_1 > -1 && tableLength_ss17 > -1)
                                    {
                                        ss17pdf.Select(tableStart_ss17_1, tableLength_ss17);
                                        TxFileUpdateBase.RemoveSpecialObjectInSelection(ss17pdf);
                                        ss17pdf.Selection.Text = "";
                                        start = tableStart_ss17_1;
                                        ss17pdf.InputPosition = new InputPosition(start);
                                    }
                                    else
                                    {
                                        ss17pdf.Tables.Remove();
                                        ss17pdf.InputPosition = new InputPosition(start);
                                    }
                                    ss17pdf.Selection.Text = imgPathXml;
                                }

                            }
                        }
                        // Each page's width and start position, used below to find the page an
                        // image sits on. The first page with start ≤ position ≤ start + width is
                        // chosen.
                        var imagePagesSS17 = ss17pdf.GetPages().OfType<Page>().Select(b => new { width = b.Size.Width, start = b.Start }).ToList();
                        foreach (TXTextControl.Image image in ss17pdf.Images)
                        {
                            var position = ((FrameBase)image).TextPosition;
                            var page = imagePagesSS17.FirstOrDefault(t => t.start <= position && t.start + t.width >= position);
                            if (page != null)
                            {
                                int scaleH = 0, scaleV = 0;
                                // An image wider than its page is scaled to the page width minus
                                // 50, keeping its aspect ratio in integer arithmetic. Example:
                                // width 15000 and height 6000 on a page width of 11906 give
                                // edgeWidth 11856, edgeHeight 4742, and both scales 79. A scale
                                // that truncates to 0 is not applied.
                                if (image.Size.Width > page.width)
                                {
                                    int edgeWidth = page.width - 50;
                                    var edgeHeight = (image.Size.Height * edgeWidth) / image.Size.Width;
                                    scaleH = (100 * edgeWidth) / image.Size.Width;
                                    if (scaleH > 0)
                                    {
                                        image.HorizontalScaling = scaleH;
                                    }

                                    scaleV = (edgeHeight * 100) / image.Size.Height;
                                    if (scaleV > 0)
                                    {
                                        image.VerticalScaling = scaleV;
                                    }
                                }
                            }
                        }
                        // Attachment fields that came across with this chapter's lines. Their
                        // placeholders are turned into searchable markers before the PDF is saved.
                        var applicationFieldsSS17_2 = ss17pdf.ApplicationFields.Cast<ApplicationField>().ToList().Where(t => !string.IsNullOrWhiteSpace(t.Parameters[0]) && t.Parameters[0] == Constants.AttachmentFileType).ToList();
                        var docTargetsSS17_2 = ss17pdf.DocumentTargets.Cast<DocumentTarget>().ToList();
                        foreach (var fieldBarcode in applicationFieldsSS17_2)
                        {
                            // The first target whose name contains the field's second parameter,
                            // with spaces removed, gets a new-page section break in front of it.
                            // This puts the attachment's placeholder on its own page.
                            var docTarget = docTargetsSS17_2.FirstOrDefault(t => t.TargetName.Contains(fieldBarcode.Parameters[1].Replace(" ", "")));
                            if (docTarget != null)
                            {
                                ss17pdf.InputPosition = new InputPosition(docTarget.Start - 1);
                                ss17pdf.Sections.Add(SectionBreakKind.BeginAtNewPage);
                            }
                            // The "Ο"+name+"╳" text is what the PDF search below looks for to find
                            // the page to replace.
                            var value = "Ο" + fieldBarcode.Parameters[1] + "╳";
                            fieldBarcode.Text = value;
                        }

                        ss17pdf.Save(p_path, StreamType.AdobePDF);
                        if (applicationFieldsSS17_2.Count > 0)
                        {
                            foreach (var item in applicationFieldsSS17_2)
                            {
                                // p_path is read again for every attachment, because the previous
                                // iteration may already have replaced a page in it.
                                using (var stream = new MemoryStream(File.ReadAllBytes(p_path)))
                                {
                                    using (var pdfOrgin = new Aspose.Pdf.Document(stream))
                                    {
                                        // The path joins BaseDir and the field's second parameter
                                        // without a separator between them, then adds a backslash
                                        // and the third parameter.
                                        var path1 = prjFileInfo.BaseDir + item.Parameters[1] + @"\" + item.Parameters[2];
                                        // The page defaults to the caret's page in ss17pdf. It is
                                        // overridden by the page of the first marker fragment
                                        // found in the PDF; Aspose collections are indexed from 1.
                                        ss17pdf.InputPosition = new InputPosition(item.Start);
                                        var inputPosition = ss17pdf.InputPosition.Page;
                                        var absorber = new Aspose.Pdf.Text.TextFragmentAbsorber("Ο" + item.Parameters[1] + "╳");
                                        pdfOrgin.Pages.Accept(absorber);
                                        var collection = absorber.TextFragments;
                                        if (collection.Count > 0)
                                        {
                                            inputPosition = collection[1].Page.Number;
                                        }
                                        // A missing attachment file aborts the whole export with
                                        // an exception naming the file.
                                        if (!File.Exists(path1))
                                        {
                                            throw new Exception("CorrectFile:" + Path.GetFileName(path1) + "不存在");
                                        }

                                        // A Word file is converted to a temporary PDF, and a
                                        // conversion failure throws. A PDF file is copied as it
                                        // is. Either result then replaces the located page. Files
                                        // of any other type are skipped.
                                        if (FileHelper.IsWordFile(path1))
                                        {
                                            var fileNamePdf = Guid.NewGuid() + Constants.PDFEXT;
                                            string path2 = Path.Combine(projTXPath, fileNamePdf);
                                            if (!wordOperate.WordToPdfEx(path1, path2))
                                            {
                                                throw new Exception("CorrectFile:" + Path.GetFileName(path1) + "odoc转pdf失败");
                                            }
                                            PdfHelper.ReplacePageInPdf(p_path, path2, inputPosition);
                                        }
                                        else
                                        {
                                            if (FileHelper.IsPdfFile(path1))
                                            {
                                                var fileNamePdf = Guid.NewGuid() + Constants.PDFEXT;
                                                string path2 = Path.Combine(projTXPath, fileNamePdf);
                                                FileHelper.FileCopy(path1, path2);
                                                PdfHelper.ReplacePageInPdf(p_path, path2, inputPosition);
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Counts images across every page of this chapter's PDF. It is declared
                        // per chapter, so the 250-image cap applies to each chapter separately.
                        int imgSn = 0;
                        using (var pdfDoc = new Aspose.Pdf.Document(p_path))
                        {
                            try
                            {
                                // A running number used in image file names. It goes up once per
                                // saved image throughout this chapter's PDF.
                                int index = 1;
                                foreach (var page in pdfDoc.Pages)
                                {
                                    var textAbsorber = new Aspose.Pdf.Text.TextAbsorber();
                                    page.Accept(textAbsorber);
                                    // An empty array passed to TrimStart trims leading white-space
                                    // characters.
                                    var pageContent = textAbsorber.Text.TrimStart(new char[] { });

                                    if (pageContent.Contains(Environment.NewLine))
                                    {
                                        // Splitting on the characters of NewLine separates '\r'
                                        // and '\n' individually. Last() is therefore the text
                                        // after the final line break.
                                        string[] pageContentList = pageContent.Split(Environment.NewLine.ToCharArray());
                                        // A final line that looks like a page number, such as
                                        // "第12页" or "(3)页", is cut from the page text through
                                        // Helper.TrimEnd.
                                        if (Regex.IsMatch(Helper.TrimAll(pageContentList.Last()), @"^(第|\(|\（)?\d+\s?[\)\）]?\s?页(\s(共|\/)\d页)?$"))
                                        {
                                            pageContent = Helper.TrimEnd(pageContent, Environment.NewLine + pageContentList.Last());
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(pageContent))
                                    {
                                        foreach (string remove in removePattern)
                                        {
                                            // Without the Multiline option, ^ only anchors at the
                                            // very start of the text. Example: "  【证明】\r\nText"
                                            // becomes "【证明】Text", because the whitespace around
                                            // the token and the newline after it are replaced by
                                            // the token alone.
                                            string pattern = "^\\s*" + remove + "\\s*(\n|$)";
                                            string migrationValue = remove;
                                            pageContent = Regex.Replace(pageContent, pattern, migrationValue);
                                        }
                                        // Four keywords are wrapped in 【】 wherever they appear in
                                        // the page text.
                                        pageContent = pageContent.Replace("图像", "【图像】");
                                        pageContent = pageContent.Replace("图片", "【图片】");
                                        pageContent = pageContent.Replace("附录", "【附录】");
                                        pageContent = pageContent.Replace("附件", "【附件】");
                                        pageContent = pageContent.Replace("", String.Empty);
                                    }

                                    // json holds text carried over from earlier pages that has not
                                    // been written yet. A newline is added so the carried text and
                                    // this page's text stay on separate lines.
                                    if (!string.IsNullOrWhiteSpace(json) && !json.EndsWith(Environment.NewLine))
                                    {
                                        json = json + Environment.NewLine;
                                    }
                                    // When the page has text it is appended to the carried text.
                                    // When it has none, the carried text stands alone.
                                    if (!string.IsNullOrWhiteSpace(pageContent))
                                    {
                                        if (!string.IsNullOrWhiteSpace(json))
                                        {
                                            pageContent = (json + pageContent).Replace(Environment.NewLine, Environment.NewLine);
                                        }
                                    }
                                    else
                                    {
                                        pageContent = json;
                                    }
                                    // Once the accumulated text passes 20000 by
                                    // Helper.GetTextLength, one chunk is written as its own pair
                                    // and the rest is carried on in json.
                                    if (Helper.GetTextLength(pageContent) > 20000)
                                    {
                                        List<string> expImages;
                                        if (!string.IsNullOrEmpty(pageContent))
                                        {
                                            // Wrapping the text in a root element and parsing it
                                            // rejects content that is not well-formed XML, such as
                                            // a bare '&' or '<'. The failure surfaces as a
                                            // CustomError that names the chapter.
                                            StringBuilder rootTmp = new StringBuilder();
                                            rootTmp.Append("<root>");
                                            rootTmp.Append(pageContent);
                                            rootTmp.Append("</root>");
                                            try
                                            {
                                                XElement.Parse(rootTmp.ToString());
                                            }
                                            catch (Exception)
                                            {
                                                throw new CustomError("CorrectFile:" + chapterName + "包含非法字符");
                                            }
                                        }

                                        pairNode = doc.CreateElement("pair");
                                        // txpath is the pair number padded to three digits.
                                        // Example: 7 becomes "007". It matches the name of the
                                        // image subfolder for that pair.
                                        txFileXmlPath = newPath_startNum.ToString().PadLeft(3, '0');
                                        XmlHelper.WriteAttribute(doc, newPath_startNum.ToString(), pairNode, "file_name");
                                        XmlHelper.WriteAttribute(doc, txFileXmlPath, pairNode, "txpath");
                                        tmpNode = doc.CreateElement("sn");
                                        XmlHelper.WriteAttribute(doc, "type", tmpNode, "columntype");
                                        XmlHelper.WriteAttribute(doc, "java.lang.String", tmpNode, "javaType");
                                        XmlHelper.WriteAttribute(doc, "sn", tmpNode, "columnName");
                                        XmlHelper.WriteNodeValue(tmpNode, newPath_startNum.ToString());
                                        pairNode.AppendChild(tmpNode);

                                        tmpNode = doc.CreateElement("sn");
                                        XmlHelper.WriteAttribute(doc, "type", tmpNode, "columntype");
                                        XmlHelper.WriteAttribute(doc, "java.lang.String", tmpNode, "javaType");
                                        XmlHelper.WriteAttribute(doc, "column", tmpNode, "columnName");
                                        string chapterName_1;

                                        // Later pairs of a chapter get a composed name. Example:
                                        // prefix "1", fileSn 2 and chapterName "enclosure" give
                                        // "12enclosure_2_". The TrimStart only removes leading
                                        // characters that appear in prefix.
                                        if (fileSn != 0)
                                        {
                                            chapterName_1 = $"{prefix}{fileSn}{chapterName.TrimStart(prefix.ToArray())}_{fileSn}_";
                                        }
                                        else
                                        {
                                            chapterName_1 = chapterName;
                                        }
                                        XmlHelper.WriteNodeValue(tmpNode, chapterName_1);
                                        pairNode.AppendChild(tmpNode);

                                        tmpNode = doc.CreateElement("sn");
                                        XmlHelper.WriteAttribute(doc, "type", tmpNode, "columntype");
                                        XmlHelper.WriteAttribute(doc, "java.lang.String", tmpNode, "javaType");
                                        XmlHelper.WriteAttribute(doc, "birt_return_content", tmpNode, "columnName");
                                        // SplitJsbTextIdx chooses the cut point within the 20000
                                        // limit. Text before it is written now; the rest becomes
                                        // json for the next pair.
                                        var splitIdx = TxFileUpdateBase.SplitJsbTextIdx(pageContent, 20000);
                                        var exportPageContent = pageContent.Substring(0, splitIdx);
                                        XmlHelper.WriteNodeValue(tmpNode, exportPageContent);

                                        json = pageContent.Substring(splitIdx, pageContent.Length - splitIdx);
                                        // Images whose file name does not appear in the exported
                                        // chunk belong to the text still carried over. pics keeps
                                        // only the images the exported chunk refers to.
                                        expImages = pics.Where(t => !exportPageContent.Contains(Path.GetFileNameWithoutExtension(t))).ToList();
                                        pics = pics.Where(t => !expImages.Contains(t)).ToList();
                                        json = pageContent.Substring(splitIdx, pageContent.Length - splitIdx);
                                        pairNode.AppendChild(tmpNode);

                                        tmpNode = doc.CreateElement("sn");
                                        XmlHelper.WriteAttribute(doc, "type", tmpNode, "columntype");
                                        XmlHelper.WriteAttribute(doc, "java.lang.String", tmpNode, "javaType");
                                        XmlHelper.WriteAttribute(doc, "birt_return_content_img", tmpNode, "columnName");
                                        // When the exported chunk refers to images, the image
                                        // column gets this pair's folder number. The remaining
                                        // images are then moved into the next pair's folder, and
                                        // pics is refilled with their new paths.
                                        if (pics.Count > 0)
                                        {
                                            XmlHelper.WriteNodeValue(tmpNode, txFileXmlPath);
                                            pics.Clear();
                                            var imgName = Path.Combine(projPicPath, (newPath_startNum + 1).ToString().PadLeft(3, '0'));
                                            foreach (var img in expImages)
                                            {
                                                var name = Path.Combine(imgName, Path.GetFileName(img));
                                                FileHelper.FileCopy(img, name);
                                                pics.Add(name);
                                                FileHelper.DeleteFile(img);
                                            }
                                        }
                                        else
                                        {
                                            // When no image is referenced, any leftover images are
                                            // still moved to the next pair's folder. This pair's
                                            // folder is deleted if that leaves it empty, and the
                                            // image column is written as empty.
                                            if (expImages.Count > 0)
                                            {
                                                foreach (var img in expImages)
                                                {
                                                    var name = Path.Combine(projPicPath, (newPath_startNum + 1).ToString().PadLeft(3, '0'), Path.GetFileName(img));
                                                    FileHelper.FileCopy(img, name);
                                                    pics.Add(name);
                                                    FileHelper.DeleteFile(img);
                                                }
                                                var pa = Path.Combine(projPicPath, txFileXmlPath);
                                                if (Directory.GetFiles(pa).Length == 0)
                                                {
                                                    Directory.Delete(pa);
                                                }
                                            }
                                            XmlHelper.WriteNodeValue(tmpNode, "");
                                        }
                                        pairNode.AppendChild(tmpNode);
                                        // The pair is only attached to swhjsNode when the chunk
                                        // holds something other than line breaks. Only then do
                                        // fileSn and the pair number advance, so a blank chunk
                                        // does not use up a number.
                                        if (!string.IsNullOrWhiteSpace(exportPageContent.Replace(Environment.NewLine, "")))
                                        {
                                            swhjsNode.AppendChild(pairNode);
                                            fileSn++;
                                            newPath_startNum++;
                                        }
                                    }
                                    else
                                    {
                                        // Below the limit the whole text is carried in json and
                                        // written later, either as an overflow pair or as the
                                        // chapter's final pair.
                                        json = pageContent;
                                    }
                                    int textSn = 0;
                                    foreach (var img in page.Resources.Images)
                                    {
                                        // Flate-encoded images smaller than 50 in either dimension
                                        // are skipped and do not count toward either limit.
                                        if (img.FilterType == Aspose.Pdf.ImageFilterType.Flate && (img.Width < 50 || img.Height < 50))
                                        {
                                            continue;
                                        }
                                        textSn++;
                                        // Exceeding 100 images on one page or 250 in the chapter
                                        // stops the export with a CustomError naming the chapter.
                                        if (textSn > 100)
                                        {
                                            throw new CustomError("CorrectFile:" + chapterName + "同一页超过最大允许插入图片数量:" + page.Number);
                                        }

                                        imgSn++;
                                        if (imgSn > 250)
                                        {
                                            throw new CustomError("CorrectFile:" + chapterName + "超过最大允许插入图片数量");
                                        }
                                        string path = newPath_startNum.ToString().PadLeft(3, '0');
                                        // Example: pair number 4 and index 7 give folder "004"
                                        // under swhjspic, with the file named "004", then
                                        // Constants.PIC, then "7", then Constants.IMAGE_JPG.
                                        string fileName_2 = Path.Combine(projPicPath, path, path + Constants.PIC + index + Constants.IMAGE_JPG);
                                        index++;
                                        string directoyName_2 = Path.GetDirectoryName(fileName_2);
                                        if (!Directory.Exists(directoyName_2))
                                        {
                                            Directory.CreateDirectory(directoyName_2);
                                        }
                                        // The PDF image is decoded into a Bitmap, converted, and
                                        // the resulting bytes are decoded again and written as
                                        // JPEG to fileName_2.
                                        using (MemoryStream ms = new MemoryStream())
                                        {
                                            ms.Position = 0;
                                            img.Save(ms);
                                            using (Bitmap bitmap = new Bitmap(System.Drawing.Image.FromStream(ms)))
                                            {
                                                // The image is converted to grayscale before saving.
                                                // The last argument depends on IsZhpgf.
                                                using (MemoryStream memoryStream_1 = new MemoryStream(TxFileUpdateBase.ConvertImageToGrayscale(bitmap, 90, 256000, !IsZhpgf)))
                                                {
                                                    System.Drawing.Image.FromStream(memoryStream_1).Save(fileName_2, System.Drawing.Imaging.ImageFormat.Jpeg);
                                                    memoryStream_1.Close();
                                                }
                                            }
                                        }
                                        // The saved path is recorded so the next text split can
                                        // decide, by file name, which pair each image goes with. A
                                        // full garbage collection is forced after every image.
                                        pics.Add(fileName_2);
                                        GC.Collect();
                                    }
                                }
                                pdfDoc.Dispose();
                            }
                            catch (Exception ex)
                            {
                                // CustomError is rethrown as it is. Any other exception is wrapped
                                // in a CustomError that names the chapter and carries the original
                                // message.
                                if (ex is CustomError)
                                {
                                    throw ex;
                                }
                                throw new CustomError("CorrectFile:" + chapterName + "odoc转pdf失败:" + ex.Message);
                            }
                        }
                    }

                    // The leftover text is checked for XML well-formedness before the final pair
                    // is written. Unlike the overflow check, a failure here throws a plain
                    // Exception.
                    if (!string.IsNullOrEmpty(json))
                    {
                        StringBuilder rootTmp = new StringBuilder();
                        rootTmp.Append("<root>");
                        rootTmp.Append(json);
                        rootTmp.Append("</root>");
                        try
                        {
                            XElement.Parse(rootTmp.ToString());
                        }
                        catch (Exception)
                        {
                            throw new Exception("CorrectFile:" + chapterName + "包含非法字符");
                        }
                    }
                    // Each chapter ends with one pair holding the remaining text, numbered after
                    // any overflow pairs the chapter already wrote.
                    txFileXmlPath = newPath_startNum.ToString().PadLeft(3, '0');
                    pairNode = doc.CreateElement("pair");
                    XmlHelper.WriteAttribute(doc, newPath_startNum.ToString(), pairNode, "file_name");
                    XmlHelper.WriteAttribute(doc, txFileXmlPath, pairNode, "txpath");
                    tmpNode = doc.CreateElement("sn");
                    XmlHelper.WriteAttribute(doc, "type", tmpNode, "columntype");
                    XmlHelper.WriteAttribute(doc, "java.lang.String", tmpNode, "javaType");
                    XmlHelper.WriteAttribute(doc, "sn", tmpNode, "columnName");
                    XmlHelper.WriteNodeValue(tmpNode, newPath_startNum.ToString());
                    pairNode.AppendChild(tmpNode);

                    tmpNode = doc.CreateElement("sn");
                    XmlHelper.WriteAttribute(doc, "type", tmpNode, "columntype");
                    XmlHelper.WriteAttribute(doc, "java.lang.String", tmpNode, "javaType");
                    XmlHelper.WriteAttribute(doc, "column", tmpNode, "columnName");
                    string chapterName_2 = "";

                    // The same naming rule as for overflow pairs. fileSn is the number of overflow
                    // pairs already written for this chapter, and 0 keeps the plain name.
                    if (fileSn != 0)
                    {
                        chapterName_2 = $"{prefix}{fileSn}{chapterName.TrimStart(prefix.ToArray())}_{fileSn}_";
                    }
                    else
                    {
                        chapterName_2 = chapterName;
                    }
                    var chapterName1 = chapterName_2;
                    XmlHelper.WriteNodeValue(tmpNode, chapterName1);
                    pairNode.AppendChild(tmpNode);

                    tmpNode = doc.CreateElement("sn");
                    XmlHelper.WriteAttribute(doc, "type", tmpNode, "columntype");
                    XmlHelper.WriteAttribute(doc, "java.lang.String", tmpNode, "javaType");
                    XmlHelper.WriteAttribute(doc, "birt_return_content", tmpNode, "columnName");
                    // A chapter whose final text is empty or whitespace aborts the export. This
                    // includes every chapter whose start or end marker was missing.
                    if (string.IsNullOrWhiteSpace(json))
                    {
                        throw new CustomError("CorrectFile:" + chapterName1 + "页面没有可用的文本内容");
                    }
                    XmlHelper.WriteNodeValue(tmpNode, json);
                    pairNode.AppendChild(tmpNode);

                    tmpNode = doc.CreateElement("sn");
                    XmlHelper.WriteAttribute(doc, "type", tmpNode, "columntype");
                    XmlHelper.WriteAttribute(doc, "java.lang.String", tmpNode, "javaType");
                    XmlHelper.WriteAttribute(doc, "birt_return_content_img", tmpNode, "columnName");

                    // The image column names this pair's folder only when images are still
                    // recorded in pics.
                    if (pics.Count > 0)
                    {
                        XmlHelper.WriteNodeValue(tmpNode, txFileXmlPath);
                    }
                    else
                    {
                        XmlHelper.WriteNodeValue(tmpNode, "");
                    }

                    pairNode.AppendChild(tmpNode);

                    swhjsNode.AppendChild(pairNode);
                    // The pair number always advances after the final pair, so the next chapter's
                    // numbering continues from here.
                    newPath_startNum = newPath_startNum + 1;
                }
                // doc is only saved after all chapters succeed. The temporary folder is then
                // cleared; if an exception is thrown it is left in place, while ss17pdf is still
                // disposed in the finally block.
                doc.Save(bidFileXmlPath);
                FileHelper.ClearDir(projTXPath);
            }
            finally
            {
                ss17pdf.Dispose();
            }
            }
        }
    }
}
