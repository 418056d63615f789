/*
 * Builds a document in tx chapter by chapter: for each top-level chapter it writes a protected
 * start target, a centred bold heading field, a content target, two empty body paragraphs and a
 * protected end target. When an older document tx1 and its chapter list are supplied, the
 * chapter's own body text is copied from tx1 into the range between the new targets, and the
 * heading style and renamed titles are applied again. InitData is then called at the end target to
 * add the chapter's children. A page-starting section break follows every chapter except the last.
 */
using FileVerification.Common;
using FileVerification.CustomTemplate.IView;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.Word;
using Ralr0uhuZ15EX1dLVX;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TXTextControl;
using FileVerification.CustomTemplate.Common;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// Interaction logic for TemplateEditView.xaml
    /// </summary>
    public partial class TemplateEditView : WindowBase, ITemplateEditView
    {

        /// <summary>
        /// Builds one block per top-level chapter (ParentIdx == 0) in tx. When tx1 and chapters1 are both
        /// given, each chapter's body, last-paragraph indents and heading style are carried over
        /// from tx1, and a changed heading name is written back into its field.
        /// </summary>
        private void ApplyTemplateChapters(IFormattedText tx, IList<WordTemplateConfigInfo> chapters, IFormattedText tx1 = null, IList<WordTemplateConfigInfo> chapters1 = null)
        {
            
            // Order follows the chapters list as given, not Idx; an empty list or one with no
            // ParentIdx of 0 writes nothing.
            var list = chapters.Where(x => x.ParentIdx == 0).ToArray();
            // A null TemplateFileInfo counts as a non-bid template.
            var isBid = TemplateFileInfo != null && TemplateFileInfo.IsBidTemplate;
            for (int i = 0; i < list.Length; i++)
            {
                var chapter = list[i];
                //1.为该章添加目标书签
                DocumentTarget tg = new DocumentTarget(chapter.BookMark + Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4146));
                tx.DocumentTargets.Add(tg);
                tg.Deleteable = false;
                //2.为该章添加段落
                tx.Selection.Text = Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4140);
                tx.Selection.Text = Environment.NewLine;
                // Heading size is 36*10 = 360 for a bid template and 44*10 = 440 otherwise, in the
                // same units as the 210 used for body text.
                tx.Selection.FontSize = isBid ? 36 * 10 : 44 * 10;
                tx.Selection.Bold = true;
                tx.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Center;
                tx.Selection.Text = Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4140);

                //3.为该章添加字段
                ApplicationField field = new ApplicationField(ApplicationFieldFormat.MSWord, Efmsq4DLxSvquIbGAw.A8YXRoA4bK(3786), chapter.Name, new[] { chapter.BookMark });
                field.Editable = false;
                field.DoubledInputPosition = true;
                tx.TextFields.Add(field);
                #region 应用标题样式
                // A style id with no match in StaticObj.TitleStyleList leaves the centred bold
                // default in place.
                if (chapter.SelectTitleStyleId != null)
                {
                    var titleStyleInfo = StaticObj.TitleStyleList.FirstOrDefault(x => x.TitleStyleId == chapter.SelectTitleStyleId);
                    if (titleStyleInfo != null)
                    {
                        // Reselects the heading field's text so the title style covers it.
                        tx.Selection = new Selection(field.Start - 1, field.Length);
                        tx.Selection.FontName = titleStyleInfo.TypeFace;
                        tx.Selection.FontSize = titleStyleInfo.FontSize;
                        tx.Selection.Bold = titleStyleInfo.IsFontBold;
                        tx.Selection.Italic = titleStyleInfo.IsFontItalic;
                        if (titleStyleInfo.TextUnderline != null)
                        {
                            // Parsing ignores case; a value that names no FontUnderlineStyle
                            // member throws.
                            var fontUnderlineStyle = (FontUnderlineStyle)Enum.Parse(typeof(FontUnderlineStyle), titleStyleInfo.TextUnderline, true);
                            tx.Selection.Underline = fontUnderlineStyle;
                        }
                        tx.Selection.Strikeout = titleStyleInfo.IsTextStrikeout;
                        // Colours are applied only as a pair; if either string is missing, neither
                        // colour changes.
                        if (titleStyleInfo.FontBackgroundColor != null && titleStyleInfo.FontColor != null)
                        {
                            tx.Selection.ForeColor = ColorTranslator.FromHtml(titleStyleInfo.FontColor);
                            tx.Selection.TextBackColor = ColorTranslator.FromHtml(titleStyleInfo.FontBackgroundColor);
                        }
                    }
                }
                #endregion

                // Collapses the input to just after the heading field so the following settings
                // affect new text, not the heading.
                WordOperate.SetInputPosition(tx, field.Start + field.Length);
                tx.Selection.Length = 0;
                //字体字号等设为正文样式
                tx.Selection.FontName = Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4082);
                tx.Selection.Bold = false;
                tx.Selection.Italic = false;
                tx.Selection.Underline = FontUnderlineStyle.None;
                tx.Selection.Strikeout = false;
                tx.Selection.ForeColor = ColorTranslator.FromHtml(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5168));
                tx.Selection.TextBackColor = ColorTranslator.FromHtml(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(5186));
                tx.Selection.Text = Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4140);

                //3.为该章添加段落
                tx.Selection = new Selection(tx.Selection.Start + 1, 0);

                #region 实际内容

                // The bare-bookmark target marks the start of the chapter's content area.
                tg = new DocumentTarget(chapter.BookMark);
                tx.DocumentTargets.Add(tg);
                tg.Deleteable = false;
                WordOperate.SetInputPosition(tx, tg.Start + tg.Length);
                tx.Selection.Length = 0;
                // Body paragraphs use size 210, not bold, left aligned.
                tx.Selection.FontSize = 210;
                tx.Selection.Bold = false;
                tx.Selection.Text = Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4140);
                tx.Selection.Text = Environment.NewLine;
                tx.Selection.Text = Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4140);
                tx.Selection.Length = 0;
                tx.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left;
                tx.Selection.FontSize = 210;
                tx.Selection.Bold = false;
                // End-of-chapter target; tg keeps pointing at it and later places the children and
                // the section break.
                tg = new DocumentTarget(chapter.BookMark + Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4162));
                tx.DocumentTargets.Add(tg);
                tg.Deleteable = false;
                #endregion
                // Without both old inputs the chapter keeps the empty body just written.
                if (tx1 != null && chapters1 != null)
                {
                    var docTargetList = tx1.DocumentTargets.OfType<DocumentTarget>().ToList();
                    // Looks up the old chapter's start and end targets in tx1 by bookmark plus
                    // suffix.
                    var oldFirstTag = docTargetList.FirstOrDefault(x => x.Name == chapter.BookMark + Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4166));
                    var oldEndTag = docTargetList.FirstOrDefault(x => x.Name == chapter.BookMark + Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4185));
                    // Matching by ParentIdx == chapter.Idx assumes the same Idx names the chapter
                    // in both lists; when the old chapter has children, the range ends at the
                    // first child's start target, so only text before the first sub-chapter is
                    // copied.
                    var oldFirstChild = chapters1.Where(x => x.ParentIdx == chapter.Idx).OrderBy(x => x.Idx).FirstOrDefault();
                    if (oldFirstChild != null)
                    {
                        var endTag = docTargetList.FirstOrDefault(x => x.Name == oldFirstChild.BookMark + Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4166));
                        if (endTag != null)
                        {
                            oldEndTag = endTag;
                        }
                    }
                    // If either old boundary is missing, no body is copied and the indents and
                    // title style below are not reapplied.
                    if (oldFirstTag != null && oldEndTag != null)
                    {
                        var targetList = tx.DocumentTargets.OfType<DocumentTarget>();
                        var firstTag = targetList.FirstOrDefault(x => x.Name == chapter.BookMark + Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4166));
                        var endTag = targetList.FirstOrDefault(x => x.Name == chapter.BookMark + Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4185));
                        // The new range is cut short in the same way at the first child's start
                        // target, so both ranges cover only the chapter's own text.
                        var firstChild = chapters.Where(x => x.ParentIdx == chapter.Idx).OrderBy(x => x.Idx).FirstOrDefault();
                        if (firstChild != null)
                        {
                            var item = targetList.FirstOrDefault(x => x.Name == firstChild.BookMark + Efmsq4DLxSvquIbGAw.A8YXRoA4bK(4166));
                            if (item != null)
                            {
                                endTag = item;
                            }
                        }
                        if (oldFirstTag != null && oldEndTag != null)
                        {
                            // Selects from the old start target to two characters before the end
                            // target, e.g. start 100 and end 250 give a 148-character selection.
                            WordOperate.SetSelection(tx1, oldFirstTag.Start, oldEndTag.Start - oldFirstTag.Start - 2);
                            byte[] obj;
                            // The old selection is serialized as WordprocessingML bytes and loaded
                            // into tx below.
                            tx1.Selection.Save(out obj, BinaryStreamType.WordprocessingML);
                            // The paragraph two characters before the old end target is the last
                            // paragraph of the copied range; its format is read here and copied
                            // over later.
                            var oldEndParagraph = tx1.Paragraphs.GetItem(oldEndTag.Start - 2);
                            // The new range uses the same two-character rule between the new
                            // targets.
                            WordOperate.SetSelection(tx, firstTag.Start, endTag.Start - firstTag.Start - 2);
                            WordOperate.RemoveSpecialObjectInSelection(tx);
                            WordOperate.SetSelection(tx, firstTag.Start, endTag.Start - firstTag.Start - 2);
                            // The same range is selected again before loading, so the loaded bytes
                            // replace exactly the start-to-end-minus-two span; loading uses
                            // loadSetting.
                            tx.Selection.Load(obj, BinaryStreamType.WordprocessingML, loadSetting);
                            //是否复制新旧版本缩进值
                            var newEndParagraph = tx.Paragraphs.GetItem(endTag.Start - 2);
                            newEndParagraph.Format.LeftIndent = oldEndParagraph.Format.LeftIndent;

                            if (oldEndParagraph.Format.HangingIndent >= 0)
                            {
                                newEndParagraph.Format.HangingIndent = oldEndParagraph.Format.HangingIndent;
                            }
                            if (oldEndParagraph.Format.LineSpacing >= 0)
                            {
                                newEndParagraph.Format.LineSpacing = oldEndParagraph.Format.LineSpacing;
                            }
                            //复制旧版本标题样式到新版本中
                            if (chapter.SelectTitleStyleId != null)
                            {
                                // The heading field is found again by FieldName equal to the
                                // bookmark, not reused from above, and the title style is
                                // reapplied after the body was replaced.
                                var titleStyleInfo = StaticObj.TitleStyleList.FirstOrDefault(x => x.TitleStyleId == chapter.SelectTitleStyleId);
                                field = tx.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.FieldName == chapter.BookMark);
                                if (titleStyleInfo != null && field != null)
                                {
                                    tx.Selection = new Selection(field.Start - 1, field.Length);
                                    tx.Selection.FontName = titleStyleInfo.TypeFace;
                                    tx.Selection.FontSize = titleStyleInfo.FontSize;
                                    tx.Selection.Bold = titleStyleInfo.IsFontBold;
                                    tx.Selection.Italic = titleStyleInfo.IsFontItalic;
                                    if (titleStyleInfo.TextUnderline != null)
                                    {
                                        var fontUnderlineStyle = (FontUnderlineStyle)Enum.Parse(typeof(FontUnderlineStyle), titleStyleInfo.TextUnderline, true);
                                        tx.Selection.Underline = fontUnderlineStyle;
                                    }
                                    tx.Selection.Strikeout = titleStyleInfo.IsTextStrikeout;
                                    if (titleStyleInfo.FontBackgroundColor != null && titleStyleInfo.FontColor != null)
                                    {
                                        tx.Selection.ForeColor = ColorTranslator.FromHtml(titleStyleInfo.FontColor);
                                        tx.Selection.TextBackColor = ColorTranslator.FromHtml(titleStyleInfo.FontBackgroundColor);
                                    }
                                }
                            }
                        }

                    }

                    //当引用标题名称被修改后，要在文档中把修改后的标题名称给到引用处
                    if (!string.IsNullOrEmpty(chapter.OldName) && chapter.OldName != chapter.Name)
                    {
                        // Runs only when OldName is set and differs from Name; if no field with
                        // that FieldName exists, nothing changes.
                        field = tx.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.FieldName == chapter.BookMark);
                        if (field != null)
                        {
                            field.Text = chapter.Name;
                        }
                    }
                }

                //4.添加该章引用
                WordOperate.SetInputPosition(tx, tg.Start + tg.Length - 2);
                // The input sits two characters before the end of the end target tg when InitData
                // gets this chapter's Idx, level 1 and the old document; afterwards it moves past
                // tg so the section break comes after the chapter.
                InitData(tx, chapters, chapter.Idx, 1, tx1, chapters1);
                WordOperate.SetInputPosition(tx, tg.Start + tg.Length);
                // With three chapters, breaks follow chapters 0 and 1 only.
                if (i < list.Length - 1)
                {
                    // tx must be a ServerTextControl or a TextControl; any other IFormattedText
                    // makes the cast in the else branch throw.
                    if (tx is ServerTextControl serverTextControl)
                    {
                        serverTextControl.Sections.Add(SectionBreakKind.BeginAtNewPage);
                    }
                    else
                    {
                        ((TextControl)tx).Sections.Add(SectionBreakKind.BeginAtNewPage);
                    }
                }
            }

        }
    }
}
