/*
 * Builds a standalone chapter from a project's Word template and saves it. It takes the text
 * between the document targets HTSTART and HTEND and rewrites its application fields using project
 * info and a companion form-field document. The result is saved as MSWord, with optional .docx and
 * .pdf copies. ExportHtChapter does all the work through three ServerTextControl instances: one
 * holds the template, one holds the companion document's fields, and one builds the chapter. The
 * two Has* helpers only check the file system under the project's BaseDir.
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
using TXTextControl;

namespace FileVerification.Business.TorreTec
{
    public partial class TorreTecManager
    {
        /// <summary>
        /// Returns true when the fixed text file exists directly in BaseDir. The name is appended
        /// by string concatenation rather than Path.Combine, so the path lands inside BaseDir only
        /// when BaseDir ends with a separator.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasImportGtChb(BidderFileInfo prjFile)
        {
            return File.Exists(prjFile.BaseDir + "港務備查文件.txt");
        }

        /// <summary>
        /// Returns true only when the folder BaseDir\工標\ChbDocDirName exists and holds at least one
        /// file at its top level; files in its subfolders are not counted. When the folder is
        /// missing the result is false rather than an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasChbDoc(BidderFileInfo prjFile)
        {
            var chbDoc = Path.Combine(prjFile.BaseDir, "工標", ChbDocDirName);
            if (Directory.Exists(chbDoc))
            {
                return Directory.EnumerateFiles(chbDoc).Count() > 0;
            }

            return false;
        }

        /// <summary>
        /// Writes the extracted chapter to fileName in MSWord format. isExportWord and isExportPdf
        /// add sibling .docx and .pdf files, and isResPageIndex adds a page number to each
        /// section's primary header. When no usable template config is found, or the template has
        /// no HTSTART target, the method returns without writing anything; a missing HTEND target
        /// throws instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExportHtChapter(BidderFileInfo prjFile, string fileName, bool isExportWord = false, bool isExportPdf = false, bool isResPageIndex = false)
        {
            // The "Hydrotechnics" config is preferred. isOldGt records that it was absent, and
            // only in that case are fields without a form-field match rewritten from project info
            // further down.
            var htChapter = prjFile.WordTemplateConfigList.FirstOrDefault(m =>
                m.TemplateFileKey == "Hydrotechnics");
            bool isOldGt = htChapter == null;
            if (null == htChapter)
            {
                // The fallback to the "DocModeWithoutPage" config applies only to
                // WorkPledgeNoColorByPDF projects, or to Rental projects with no validate entry
                // keyed "yd". Any other project type without a Hydrotechnics config leaves
                // htChapter null, and the method does nothing.
                if (prjFile.TemplateFileType == TemplateFileType.WorkPledgeNoColorByPDF || (prjFile.TemplateFileType == TemplateFileType.Rental && !prjFile.ValidateList.Any(n => n.ValidateKey == "yd")))
                {
                    htChapter = prjFile.WordTemplateConfigList.FirstOrDefault(m =>
                m.TemplateFileKey == "DocModeWithoutPage");//202104廣告備查文件拆檔需求，取消第多少頁共多少頁
                }
            }
            if (null != htChapter)
            {
                // DocumentUrl is appended directly to BaseDir, so it must already carry whatever
                // separator the combined path needs.
                string htDocFileName = prjFile.BaseDir + htChapter.DocumentUrl;
                using (var tc = new ServerTextControl())
                {
                    tc.Create();
                    // The template is opened with ReadWrite access even though it is only read, so
                    // a read-only or locked template file makes FileStream throw before anything
                    // is exported.
                    using (var fileStream = new FileStream(htDocFileName, FileMode.Open, FileAccess.ReadWrite))
                    {
                        tc.Load(fileStream, StreamType.MSWord);
                        fileStream.Close();
                    }
                    // formFields holds reference fields from the companion .doc. A chapter field
                    // with the same ID takes its Editable flag and Parameters from the reference
                    // field. If the companion file is absent the list stays empty and no field is
                    // matched.
                    List<ApplicationField> formFields = new List<ApplicationField>();
                    var formFieldFile = prjFile.BaseDir + "港務備查文件_必保留勿刪.doc";
                    if (File.Exists(formFieldFile))
                    {
                        using (var tempTc = new ServerTextControl())
                        {
                            tempTc.Create();
                            using (var tempFileStream = new FileStream(formFieldFile, FileMode.Open, FileAccess.ReadWrite))
                            {
                                tempTc.Load(tempFileStream, StreamType.MSWord);
                                tempFileStream.Close();
                            }
                            formFields.AddRange(tempTc.ApplicationFields.Cast<ApplicationField>().ToList());
                        }
                    }

                    using (var newGTTC = new ServerTextControl())
                    {
                        newGTTC.Create();

                        // endTarget is mandatory and its absence throws. A missing startTarget
                        // only makes the block below skip, so nothing is saved and no error is
                        // raised.
                        var documentTargets = tc.DocumentTargets.Cast<DocumentTarget>();
                        var startTarget = documentTargets.FirstOrDefault(m => m.Target == "HTSTART");
                        var endTarget = documentTargets.FirstOrDefault(m => m.Target == "HTEND");
                        if (endTarget == null)
                        {
                            throw new Exception(@"模板找不到 DocumentTarget 【HTEND】");
                        }

                        if (null != startTarget && null != endTarget)
                        {
                            {
                                // The copy runs from HTSTART up to two characters before HTEND.
                                // For example, with HTSTART at 100 and HTEND at 500 the length is
                                // 500 - 100 - 2 = 398, covering positions 100 to 497.
                                tc.Select(startTarget.Start, endTarget.Start - startTarget.Start - 2);
                                tc.Selection.Save(out byte[] bs, BinaryStreamType.MSWord);
                                tc.Select(startTarget.Start, endTarget.Start);
                                // Loading the bytes into a separate control makes the chapter a
                                // document of its own, so the page removal and positions used
                                // below refer to the chapter alone.
                                newGTTC.Load(bs, BinaryStreamType.MSWord);

                                RemovePage(newGTTC, 1);//删除第一页

                                // The field list is copied with ToList because the loop removes
                                // fields and adds new symbol fields. The snapshot keeps the
                                // iteration stable, and fields added during the loop are never
                                // visited.
                                foreach (var field in newGTTC.ApplicationFields.Cast<ApplicationField>().ToList())
                                {
                                    // Parameters is copied with ToArray, so the chapter field gets
                                    // its own array instead of sharing the reference field's
                                    // array. A null Parameters on the reference field is carried
                                    // over as null.
                                    var formField = formFields.FirstOrDefault(n => n.ID == field.ID);
                                    if (formField != null)
                                    {
                                        field.Editable = formField.Editable;
                                        if (formField.Parameters == null)
                                        {
                                            field.Parameters = null;
                                        }
                                        else
                                        {
                                            field.Parameters = formField.Parameters.ToArray();
                                        }
                                    }
                                    else
                                    {
                                        // Unmatched fields are rewritten only for old templates,
                                        // and only when the field is non-empty and has at least
                                        // two parameters. Parameters[1] is turned into a source
                                        // code by FormatHelper.GetSourceFieldCode, and an empty
                                        // code leaves the field untouched.
                                        if (isOldGt && field.Length > 0 && field.Parameters != null && field.Parameters.Length > 1)
                                        {
                                            var fieldCode = FormatHelper.GetSourceFieldCode(field.Parameters[1]);
                                            if (string.IsNullOrEmpty(fieldCode)) continue;
                                            // The test uses Contains, so any code that includes
                                            // "GovernmentAgency" as a substring is removed, not
                                            // just an exact match.
                                            if (fieldCode.Contains("GovernmentAgency"))
                                            {
                                                newGTTC.ApplicationFields.Remove(field);     /*-主辦機關代碼：刪除-*/
                                                continue;
                                            }
                                            // The first project-info entry whose FormatFieldName
                                            // equals the code decides the handling. Entries marked
                                            // IsDeletedField, or typed "ForeignHandover", skip all
                                            // rewriting but still reach the flattening step after
                                            // this branch.
                                            var projectInfo = prjFile.ProjectInfoList.Where(m => m.FormatFieldName == fieldCode).FirstOrDefault();
                                            if (projectInfo != null)
                                            {
                                                if (!projectInfo.IsDeletedField && projectInfo.Type != "ForeignHandover")
                                                {
                                                    if (string.IsNullOrEmpty(projectInfo.Value)) //值为空
                                                    {
                                                        if (projectInfo.IsDeletedWithEmpty)//刪欄位
                                                        {
                                                            newGTTC.ApplicationFields.Remove(field);
                                                            continue;
                                                        }
                                                        else
                                                        {
                                                            // A field whose text contains check or uncheck
                                                            // symbols is treated as a multi-choice group. It is
                                                            // rebuilt as plain underlined text with separate
                                                            // non-editable symbol fields between the pieces.
                                                            if (!string.IsNullOrEmpty(field.Text) && (field.Text.Contains(Constants.WORD_UNCHECK) || field.Text.Contains(Constants.WORD_CHECK))) //先判断是不是多选
                                                            {
                                                                var strText = field.Text;
                                                                // Throughout this method, one is subtracted from a
                                                                // field's Start whenever it is used to build a
                                                                // selection or input position.
                                                                newGTTC.Selection = new Selection(field.Start - 1, field.Length);
                                                                newGTTC.Selection.Underline = FontUnderlineStyle.Single;
                                                                newGTTC.Selection.TextBackColor = Color.Transparent;
                                                                newGTTC.ApplicationFields.Remove(field);
                                                                // strText is captured before the field is removed,
                                                                // so the original text is still available for the
                                                                // rebuild.
                                                                SetInputPosition(newGTTC, field.Start - 1);
                                                                //替换 
                                                                string[] checkData = strText.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None); //■{第1塊}
                                                                int checkIndex = 1;
                                                                foreach (string chek in checkData)
                                                                {
                                                                    string[] unCheckData = chek.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);//□	
                                                                    int unCheckDexIndex = 1;
                                                                    foreach (string uncheck in unCheckData)
                                                                    {
                                                                        // Setting Selection.Text inserts the segment at the
                                                                        // input position. The selection is then moved back
                                                                        // over the inserted text to format it, and the input
                                                                        // position is moved to its end so the next insert
                                                                        // follows it.
                                                                        newGTTC.Selection.Text = uncheck;
                                                                        newGTTC.Selection.Start -= uncheck.Length;
                                                                        newGTTC.Selection.Length = uncheck.Length;
                                                                        newGTTC.Selection.FontName = "Times New Roman";
                                                                        newGTTC.Selection.Underline = FontUnderlineStyle.Single;
                                                                        SetInputPosition(newGTTC, newGTTC.Selection.Start + newGTTC.Selection.Length);
                                                                        // The post-increment comparison adds a □ field only
                                                                        // between segments, never after the last one; the
                                                                        // same rule applies to ■ fields at the outer level.
                                                                        if (unCheckDexIndex++ < unCheckData.Length)
                                                                        {
                                                                            //添加□
                                                                            var newUncheck = new ApplicationField(ApplicationFieldFormat.DOTNETAssembly, "Docserver.Params", Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "no" });
                                                                            newUncheck.Editable = false;
                                                                            newUncheck.DoubledInputPosition = true;
                                                                            newGTTC.ApplicationFields.Add(newUncheck);
                                                                            // The new field is selected to give the symbol its
                                                                            // own font. The input font is then reset to
                                                                            // underlined Times New Roman so that the next typed
                                                                            // segment does not inherit the symbol font.
                                                                            SetSelection(newGTTC, newUncheck.Start - 1, newUncheck.Length);
                                                                            newGTTC.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                                            SetInputPosition(newGTTC, newGTTC.Selection.Start + newGTTC.Selection.Length);
                                                                            newGTTC.Selection.FontName = "Times New Roman"; //设置最后输入的文字格式
                                                                            newGTTC.Selection.Underline = FontUnderlineStyle.Single;
                                                                        }
                                                                    }
                                                                    if (checkIndex++ < checkData.Length)
                                                                    {
                                                                        //添加■
                                                                        var newCheck = new ApplicationField(ApplicationFieldFormat.DOTNETAssembly, "Docserver.Params", Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "no" });
                                                                        newCheck.Editable = false;
                                                                        newCheck.DoubledInputPosition = true;
                                                                        newGTTC.ApplicationFields.Add(newCheck);
                                                                        SetSelection(newGTTC, newCheck.Start - 1, newCheck.Length);
                                                                        newGTTC.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                                        SetInputPosition(newGTTC, newGTTC.Selection.Start + newGTTC.Selection.Length);
                                                                        newGTTC.Selection.FontName = "Times New Roman"; //设置最后输入的文字格式
                                                                        newGTTC.Selection.Underline = FontUnderlineStyle.Single;
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // A non-choice field with an empty value keeps its
                                                                // text unless the text is empty or starts with " (".
                                                                // In those two cases the text becomes a single
                                                                // non-breaking space, so the field still has a
                                                                // character to carry formatting.
                                                                field.Text = field.Text.StartsWith(" (") || string.IsNullOrEmpty(field.Text) ? Aspose.Words.ControlChar.NonBreakingSpace : field.Text;
                                                                newGTTC.Selection = new Selection(field.Start - 1, field.Length);
                                                                // isLastEmptyLine is true when the line holding the
                                                                // field, trimmed, contains nothing but the field's
                                                                // trimmed text. Such a field, or one whose code is
                                                                // listed in NoShowInPDFWithEmptyValueFields, is
                                                                // underlined.
                                                                bool isLastEmptyLine = newGTTC.Lines.GetItem(field.Start).Text.Trim() == field.Text.Trim();
                                                                if (BaseEnv.NoShowInPDFWithEmptyValueFields.Contains(fieldCode) || isLastEmptyLine)
                                                                {
                                                                    newGTTC.Selection.Underline = FontUnderlineStyle.Single;
                                                                }
                                                                newGTTC.Selection.TextBackColor = Color.Transparent;
                                                            }
                                                        }
                                                    }
                                                    else //值不为空
                                                    {
                                                        // A field that is exactly one symbol only gets the
                                                        // symbol font and underline. The project value is
                                                        // not written into it.
                                                        if (!string.IsNullOrEmpty(projectInfo.Value) && (field.Text == Constants.WORD_UNCHECK || field.Text == Constants.WORD_CHECK))
                                                        {
                                                            newGTTC.Selection = new Selection(field.Start - 1, field.Length);
                                                            newGTTC.Selection.Underline = FontUnderlineStyle.Single;
                                                            newGTTC.Selection.TextBackColor = Color.Transparent;
                                                            newGTTC.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                        }
                                                        else
                                                        {
                                                            // Only the "DateTW" type copies the project value
                                                            // into the field text, and only when the two differ.
                                                            // For every other type the template's existing text
                                                            // is kept.
                                                            if (projectInfo.Type == "DateTW" && projectInfo.Value != field.Text) //如果是民國年自動轉換,或生成日期格式
                                                            {
                                                                field.Text = projectInfo.Value;
                                                            }
                                                            newGTTC.Selection = new Selection(field.Start - 1, field.Length);
                                                            newGTTC.Selection.TextBackColor = Color.Transparent;

                                                            // This is the same multi-choice rebuild as in the
                                                            // empty-value branch, except that the whole-field
                                                            // underline is not set first; only the transparent
                                                            // background from the line above applies.
                                                            if (!string.IsNullOrEmpty(field.Text)) //先判断是不是多选
                                                            {
                                                                if (field.Text.Contains(Constants.WORD_CHECK) || field.Text.Contains(Constants.WORD_UNCHECK))
                                                                {
                                                                    var strText = field.Text;
                                                                    newGTTC.ApplicationFields.Remove(field);
                                                                    SetInputPosition(newGTTC, field.Start - 1);
                                                                    //替换 
                                                                    string[] checkData = strText.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None); //■{第1塊}
                                                                    int checkIndex = 1;
                                                                    foreach (string chek in checkData)
                                                                    {
                                                                        string[] unCheckData = chek.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);//□	
                                                                        int unCheckDexIndex = 1;
                                                                        foreach (string uncheck in unCheckData)
                                                                        {
                                                                            newGTTC.Selection.Text = uncheck;
                                                                            newGTTC.Selection.Start -= uncheck.Length;
                                                                            newGTTC.Selection.Length = uncheck.Length;
                                                                            newGTTC.Selection.FontName = "Times New Roman";
                                                                            newGTTC.Selection.Underline = FontUnderlineStyle.Single;
                                                                            SetInputPosition(newGTTC, newGTTC.Selection.Start + newGTTC.Selection.Length);
                                                                            if (unCheckDexIndex++ < unCheckData.Length)
                                                                            {
                                                                                //添加□
                                                                                var newUncheck = new ApplicationField(ApplicationFieldFormat.DOTNETAssembly, "Docserver.Params", Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "no" });
                                                                                newUncheck.Editable = false;
                                                                                newUncheck.DoubledInputPosition = true;
                                                                                newGTTC.ApplicationFields.Add(newUncheck);
                                                                                SetSelection(newGTTC, newUncheck.Start - 1, newUncheck.Length);
                                                                                newGTTC.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                                                SetInputPosition(newGTTC, newGTTC.Selection.Start + newGTTC.Selection.Length);
                                                                                newGTTC.Selection.FontName = "Times New Roman"; //设置最后输入的文字格式
                                                                                newGTTC.Selection.Underline = FontUnderlineStyle.Single;

                                                                            }
                                                                        }
                                                                        if (checkIndex++ < checkData.Length)
                                                                        {
                                                                            //添加■
                                                                            var newCheck = new ApplicationField(ApplicationFieldFormat.DOTNETAssembly, "Docserver.Params", Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "no" });
                                                                            newCheck.Editable = false;
                                                                            newCheck.DoubledInputPosition = true;
                                                                            newGTTC.ApplicationFields.Add(newCheck);
                                                                            SetSelection(newGTTC, newCheck.Start - 1, newCheck.Length);
                                                                            newGTTC.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                                            SetInputPosition(newGTTC, newGTTC.Selection.Start + newGTTC.Selection.Length);
                                                                            newGTTC.Selection.FontName = "Times New Roman"; //设置最后输入的文字格式
                                                                            newGTTC.Selection.Underline = FontUnderlineStyle.Single;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Without a project-info entry, a text of the form "
                                                // (...年度)" is replaced by a non-breaking space. A
                                                // single symbol is restyled, a text containing
                                                // symbols is rebuilt as a multi-choice group, and
                                                // any other non-empty text only loses its
                                                // background.
                                                if (!string.IsNullOrEmpty(field.Text) && field.Text.StartsWith(" (") && field.Text.EndsWith("年度)"))
                                                {
                                                    field.Text = Aspose.Words.ControlChar.NonBreakingSpace;
                                                    newGTTC.Selection = new Selection(field.Start - 1, field.Length);
                                                    newGTTC.Selection.TextBackColor = Color.Transparent;
                                                }
                                                else if (!string.IsNullOrEmpty(field.Text) && (field.Text == Constants.WORD_UNCHECK || field.Text == Constants.WORD_CHECK))
                                                {
                                                    newGTTC.Selection = new Selection(field.Start - 1, field.Length);
                                                    newGTTC.Selection.Underline = FontUnderlineStyle.Single;
                                                    newGTTC.Selection.TextBackColor = Color.Transparent;
                                                    newGTTC.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                }
                                                else if (!string.IsNullOrEmpty(field.Text) && (field.Text.Contains(Constants.WORD_UNCHECK) || field.Text.Contains(Constants.WORD_CHECK)))
                                                {
                                                    var strText = field.Text;
                                                    newGTTC.Selection = new Selection(field.Start - 1, field.Length);
                                                    newGTTC.Selection.Underline = FontUnderlineStyle.Single;
                                                    newGTTC.Selection.TextBackColor = Color.Transparent;
                                                    newGTTC.ApplicationFields.Remove(field);
                                                    SetInputPosition(newGTTC, field.Start - 1);
                                                    //替换 
                                                    string[] checkData = strText.Split(new string[] { Constants.WORD_CHECK }, StringSplitOptions.None); //■{第1塊}
                                                    int checkIndex = 1;
                                                    foreach (string chek in checkData)
                                                    {
                                                        string[] unCheckData = chek.Split(new string[] { Constants.WORD_UNCHECK }, StringSplitOptions.None);//□	
                                                        int unCheckDexIndex = 1;
                                                        foreach (string uncheck in unCheckData)
                                                        {
                                                            newGTTC.Selection.Text = uncheck;
                                                            newGTTC.Selection.Start -= uncheck.Length;
                                                            newGTTC.Selection.Length = uncheck.Length;
                                                            newGTTC.Selection.FontName = "Times New Roman";
                                                            newGTTC.Selection.Underline = FontUnderlineStyle.Single;
                                                            SetInputPosition(newGTTC, newGTTC.Selection.Start + newGTTC.Selection.Length);
                                                            if (unCheckDexIndex++ < unCheckData.Length)
                                                            {
                                                                //添加□
                                                                var newUncheck = new ApplicationField(ApplicationFieldFormat.DOTNETAssembly, "Docserver.Params", Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "no" });
                                                                newUncheck.Editable = false;
                                                                newUncheck.DoubledInputPosition = true;
                                                                newGTTC.ApplicationFields.Add(newUncheck);
                                                                SetSelection(newGTTC, newUncheck.Start - 1, newUncheck.Length);
                                                                newGTTC.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                                SetInputPosition(newGTTC, newGTTC.Selection.Start + newGTTC.Selection.Length);
                                                                newGTTC.Selection.FontName = "Times New Roman"; //设置最后输入的文字格式
                                                                newGTTC.Selection.Underline = FontUnderlineStyle.Single;

                                                            }
                                                        }
                                                        if (checkIndex++ < checkData.Length)
                                                        {
                                                            //添加■
                                                            var newCheck = new ApplicationField(ApplicationFieldFormat.DOTNETAssembly, "Docserver.Params", Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "no" });
                                                            newCheck.Editable = false;
                                                            newCheck.DoubledInputPosition = true;
                                                            newGTTC.ApplicationFields.Add(newCheck);
                                                            SetSelection(newGTTC, newCheck.Start - 1, newCheck.Length);
                                                            newGTTC.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                            SetInputPosition(newGTTC, newGTTC.Selection.Start + newGTTC.Selection.Length);
                                                            newGTTC.Selection.FontName = "Times New Roman"; //设置最后输入的文字格式
                                                            newGTTC.Selection.Underline = FontUnderlineStyle.Single;
                                                        }
                                                    }
                                                }
                                                else if (!string.IsNullOrEmpty(field.Text))
                                                {
                                                    newGTTC.Selection = new Selection(field.Start - 1, field.Length);
                                                    newGTTC.Selection.TextBackColor = Color.Transparent;
                                                }
                                            }

                                            // After the branch-specific handling, the field's
                                            // current text is captured and the field is removed.
                                            // The text is then typed back at field.Start - 1, so
                                            // the saved chapter holds these values as ordinary
                                            // text rather than application fields. Whitespace-only
                                            // text gets FontUnderlineStyle.Underline, and any
                                            // other text gets Single.
                                            var text = field.Text;
                                            newGTTC.Selection = new Selection(field.Start - 1, field.Length);
                                            newGTTC.Selection.Underline = string.IsNullOrWhiteSpace(text) ? FontUnderlineStyle.Underline : FontUnderlineStyle.Single;
                                            newGTTC.Selection.TextBackColor = Color.Transparent;

                                            newGTTC.ApplicationFields.Remove(field);
                                            SetInputPosition(newGTTC, field.Start - 1);
                                            newGTTC.Selection.Text = text;
                                        }
                                    }
                                }
                            }
                            // The non-short-circuit | gives the same result as || here. These
                            // changes are made to the document in place before any save, so the
                            // main MSWord file at fileName also loses its document links, footer
                            // and hyperlinks whenever either export is requested.
                            if (isExportWord | isExportPdf)//转成word
                            {
                                // The links are copied to an array because each one is removed
                                // inside the loop.
                                var docLinks = newGTTC.DocumentLinks.Cast<DocumentLink>().ToArray();
                                foreach (var docLink in docLinks)//轉文本
                                {
                                    var start = docLink.Start;
                                    var text = docLink.Text;
                                    // Font name, size and bold are read from the link's first
                                    // character and reapplied to the whole replacement text, so
                                    // any mixed formatting inside a link is flattened to that of
                                    // its first character.
                                    newGTTC.Select(docLink.Start, 1);
                                    var fontName = newGTTC.Selection.FontName;
                                    var fontSize = newGTTC.Selection.FontSize;
                                    var bold = newGTTC.Selection.Bold;
                                    newGTTC.DocumentLinks.Remove(docLink);
                                    newGTTC.InputPosition = new InputPosition(start - 1);
                                    newGTTC.Selection.Text = text;
                                    newGTTC.Selection.FontName = fontName;
                                    newGTTC.Selection.FontSize = fontSize;
                                    newGTTC.Selection.Bold = bold;
                                    // Collapsing the selection to zero length keeps the formatting
                                    // just applied from carrying over to the next link's
                                    // replacement.
                                    newGTTC.Selection.Length = 0;
                                }
                                newGTTC.HeadersAndFooters.Remove(HeaderFooterType.Footer); //删除页尾设置

                                foreach (var hyperlink in newGTTC.HypertextLinks.Cast<HypertextLink>().ToArray()) //删除超链接
                                {
                                    newGTTC.HypertextLinks.Remove(hyperlink, true);
                                }

                            }

                            // The loop runs from Count down to 1, so removing a change does not
                            // shift the indexes of the changes still to be visited.
                            for (int i = newGTTC.TrackedChanges.Count; i >= 1; i--)  //删除修订标记
                            {
                                newGTTC.TrackedChanges.Remove(newGTTC.TrackedChanges[i], true);
                            }

                            if (isResPageIndex)
                            {
                                // Each section gets a primary header, created when missing, with a
                                // right-aligned page number field added. If the header still
                                // cannot be fetched after Add, that section is skipped.
                                foreach (var section in newGTTC.Sections.Cast<Section>())
                                {
                                    var header = section.HeadersAndFooters.GetItem(HeaderFooterType.HeaderPrimary); //取一级页首
                                    if (header == null)//没有，则新建
                                    {
                                        section.HeadersAndFooters.Add(HeaderFooterType.HeaderPrimary);
                                        header = section.HeadersAndFooters.GetItem(HeaderFooterType.HeaderPrimary);
                                    }
                                    if (header != null)
                                    {
                                        var pageField = new PageNumberField(1, NumberFormat.Arabic);
                                        header.PageNumberFields.Add(pageField);
                                        header.Selection.ParagraphFormat.Alignment = HorizontalAlignment.Right;//右对齐
                                    }
                                }
                            }
                            // The MSWord file at fileName is always written, and it is written
                            // after every change above.
                            newGTTC.Save(fileName, StreamType.MSWord);
                            #region 转成 word and pdf
                            if (isExportWord)
                            {
                                // The .docx copy shares fileName's path with the extension
                                // swapped; for example, "out\ht.doc" becomes "out\ht.docx".
                                string wordFileName = Path.ChangeExtension(fileName, ".docx");
                                newGTTC.Save(wordFileName, StreamType.WordprocessingML);
                            }
                            if (isExportPdf)
                            {
                                // The transparent background and black text are applied only after
                                // the MSWord and .docx saves, so those files keep their original
                                // colours and only the PDF is recoloured.
                                newGTTC.SelectAll();
                                newGTTC.Selection.TextBackColor = Color.Transparent;
                                newGTTC.Selection.ForeColor = Color.Black;
                                string pdfFileName = Path.ChangeExtension(fileName, ".pdf");
                                newGTTC.Save(pdfFileName, StreamType.AdobePDF);
                            }
                            #endregion
                        }
                        // Returning here disposes the three ServerTextControl instances through
                        // their using blocks, in reverse order of creation.
                        return;
                    }
                }
            }
        }
    }
}
