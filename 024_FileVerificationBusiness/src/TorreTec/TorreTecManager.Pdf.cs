/*
 * Builds the JSON payload returned for a bid file's PDF step. The request's data and default
 * attributes are spliced into a configuration template, and when the bid folder holds the chapter
 * Word file, base64 copies of exported documents are inserted into it. The chapter document is
 * then loaded into a TX Text Control server instance, flattened so its links and fields become
 * plain formatted text, and saved to a temporary WordprocessingML file. Field texts read during
 * flattening go into a name-to-text map, which the next pass uses to fill the parameter object
 * from the project information in the bid's XML. A comparison between the flattened file and the
 * signed export adds one more base64 document, and the whole template is returned as a compact
 * JSON string beside a success state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using Newtonsoft.Json.Linq;

using FileVerification.Common.Entities;
using FileVerification.Common;
using FileVerification.Model;
using Autofac;
using FileVerification.IDataService;
using System.Data;
using XConstants = FileVerification.Common.Entities.Constants;
namespace FileVerification.Business.TorreTec
{
    public partial class TorreTecManager
    {

        /// <summary>
        /// 赋值PDF数据
        /// </summary>
        /// <param name="inger">投标文件信息</param>
        /// <param name="objParams">数据对象</param>
        /// <param name="isPDF">是否生成PDF</param>
        /// <returns>结果对象</returns>
        private static JObject BuildPayload(BidderFileInfo inger, JObject objParams, bool isPDF = true)
        {
            // The state is set to success up front and never changed here. Any failure while
            // reading files or loading documents surfaces as an exception from this method, not as
            // a different state.
            JObject objRe = new JObject();
            objRe.Add(Constants.STATE, Constants.SUCCESS);
            // The template is assembled by string concatenation: the request's DATA and
            // DEFAULT_ATTR tokens are turned into text and placed between the constant fragments.
            // The fragments plus both tokens must therefore form valid JSON, or JToken.Parse
            // throws.
            JToken jsTemp = JToken.Parse(Constants.SET_CONFIG_JSON + objParams[Constants.DATA] + Constants.DEFAULT_ATTR_HEAD
                + objParams[Constants.DEFAULT_ATTR] + Constants.DEFAULT_ATTR_END);
            // jsParam is a reference into jsTemp, so values written into it further down change
            // the template directly.
            JToken jsParam = jsTemp[Constants.PARAM];
            // Without the chapter Word file under the bid directory, the else branch fills every
            // document property with an empty string, so the payload keeps the same shape either
            // way.
            if (File.Exists(inger.BaseDir + Constants.CHAPTER_WORD_PATH))
            {
                // A new GUID in each temporary name keeps concurrent calls from sharing files. The
                // signed and history Word paths below are derived from this one by swapping the
                // extension, so they depend on the export that writes to this path.
                string filePath = Path.GetTempPath() + Guid.NewGuid().ToString() + Constants.HT_DOC_PATH;
                // The export runs before any of the reads that follow, because the base64
                // properties are read from the file at this path and from its sibling files with
                // other extensions.
                ExportHtChapter(inger, filePath, true, true, true);
                // Each AddBeforeSelf on jsTemp.Last inserts the new property in front of the
                // template's final property. That property therefore stays last, and the added
                // ones keep their insertion order. The parsed template needs at least one property
                // for Last to exist.
                jsTemp.Last.AddBeforeSelf(new JProperty(Constants.PDF_BASE64, Convert.ToBase64String(File.ReadAllBytes(filePath))));
                // The signed path is computed even when isPDF is false, because the comparison at
                // the end of this branch uses it.
                string pdfSignedFilePath = Path.ChangeExtension(filePath, Constants.PDF_SIGNED_EXT);
                // With isPDF false the signed file is not read and its property holds an empty
                // string, though the property itself is still present.
                if (isPDF)
                {
                    jsTemp.Last.AddBeforeSelf(new JProperty(Constants.PDF_SIGNED_BASE64, Convert.ToBase64String(File.ReadAllBytes(pdfSignedFilePath))));
                }
                else
                {
                    jsTemp.Last.AddBeforeSelf(new JProperty(Constants.PDF_SIGNED_BASE64, ""));
                }
                // Same pattern as the signed file: the path is derived from the export path, and
                // its content is included only when isPDF is true.
                string htWordFilePath = Path.ChangeExtension(filePath, Constants.HT_HISTORY_WORD_EXT);
                if (isPDF)
                {
                    jsTemp.Last.AddBeforeSelf(new JProperty(Constants.HT_HISTORY_WORD_BASE64, Convert.ToBase64String(File.ReadAllBytes(htWordFilePath))));
                }
                else
                {
                    jsTemp.Last.AddBeforeSelf(new JProperty(Constants.HT_HISTORY_WORD_BASE64, ""));
                }

                // 生成会审word文档
                string chapterPath = inger.BaseDir + Constants.CHAPTER_WORD_PATH;
                // Destination of the flattened copy of the chapter document. It is saved in
                // WordprocessingML format at the end of the using block and later passed to the
                // comparison.
                string tempFilePath = Path.GetTempPath() + Guid.NewGuid().ToString() + Constants.HT_DOC_EXT;
                // Field rewriting below runs only when no Word template configuration is flagged
                // as an HT chapter. Otherwise the fields stay as they are, and only links,
                // headers, footers and hyperlinks are stripped.
                bool isEmptyPrj = !inger.WordTemplateConfigList.Any(item => item.IsHtChapter == true);

                // Maps a field name to that field's text after rewriting. The first field with a
                // given name wins, and blank names are skipped. It is filled before the document
                // is saved and read in the XML pass.
                Dictionary<string, string> preFieldList = new Dictionary<string, string>();
                // The using block disposes the text control after the flattened copy is saved.
                // Create is called before Load, as the server control requires.
                using (var server = new TXTextControl.ServerTextControl())
                {
                    server.Create();
                    // The stream serves only to load the document and is closed right after
                    // loading; the shown code never writes to the chapter file.
                    using (var fs = new FileStream(chapterPath, FileMode.Open, FileAccess.ReadWrite))
                    {
                        server.Load(fs, TXTextControl.StreamType.InternalUnicodeFormat);
                        fs.Close();
                    }
                    // The links are copied into an array first because each one is removed inside
                    // the loop, which would otherwise change the collection being enumerated.
                    foreach (TXTextControl.DocumentLink dcLink in server.DocumentLinks.Cast<TXTextControl.DocumentLink>().ToArray())
                    {
                        int oStart = dcLink.Start;
                        string strText = dcLink.Text;
                        // Selecting one character at the link start captures the font name, size
                        // and bold setting that the replacement plain text is given.
                        server.Select(dcLink.Start, 1);
                        string fontName = server.Selection.FontName;
                        int fontsize = server.Selection.FontSize;
                        bool bFontBold = server.Selection.Bold;
                        server.DocumentLinks.Remove(dcLink);
                        // Link and field positions in TX Text Control are one-based, while input
                        // positions and selections are zero-based. That is why one is subtracted
                        // here and in every Start - 1 below.
                        server.InputPosition = new TXTextControl.InputPosition(oStart - 1);
                        server.Selection.Text = strText;
                        server.Selection.FontName = fontName;
                        server.Selection.FontSize = fontsize;
                        server.Selection.Bold = bFontBold;
                        server.Selection.Length = 0;
                    }

                    if (isEmptyPrj)
                    {
                        // Only fields with at least two parameters are considered, since the
                        // source field code is taken from the second one. The list is materialized
                        // because fields are removed while iterating.
                        var deleteItems = server.ApplicationFields.Cast<TXTextControl.ApplicationField>().Where(item => item.Parameters.Length > 1).ToList();
                        foreach (var appField in deleteItems)
                        {
                            // Fields whose second parameter yields no field code are left
                            // untouched.
                            string fieldCode = FormatHelper.GetSourceFieldCode(appField.Parameters[1]);
                            if (!string.IsNullOrEmpty(fieldCode))
                            {
                                // Fields whose code contains the project-info key are removed
                                // outright and get no further handling.
                                if (fieldCode.Contains(Constants.PROJECTINFO_KEY))
                                {
                                    server.ApplicationFields.Remove(appField);
                                }
                                else
                                {
                                    // The field code is matched against WordFieldName, and the
                                    // first match is used. A field with no match falls to the two
                                    // branches after this block.
                                    var jsPrjTemp = inger.ProjectInfoList.FirstOrDefault(item => item.WordFieldName == fieldCode);
                                    if (jsPrjTemp != null)
                                    {
                                        // Fields marked as deleted, or of Boolean type, skip the
                                        // value handling and go straight to the plain-text
                                        // conversion after the if chain.
                                        if (!jsPrjTemp.IsDeletedField && jsPrjTemp.Type != JTokenType.Boolean.ToString())
                                        {
                                            // With an empty value, the field is either dropped or
                                            // keeps its current text with new styling; the value
                                            // itself is never written into the document in this
                                            // branch.
                                            if (string.IsNullOrEmpty(jsPrjTemp.Value))
                                            {
                                                // With IsDeletedWithEmpty the field is removed
                                                // together with its text. The continue skips the
                                                // conversion at the end of the loop, which would
                                                // otherwise try to remove the field again.
                                                if (jsPrjTemp.IsDeletedWithEmpty)
                                                {
                                                    server.ApplicationFields.Remove(appField);
                                                    continue;
                                                }
                                                else
                                                {
                                                    if (!string.IsNullOrEmpty(appField.Text))
                                                    {
                                                        // Text containing the check or uncheck marker is
                                                        // rebuilt as a run of plain text pieces with
                                                        // check-box fields between them.
                                                        if (appField.Text.Contains(FileVerification.Common.Entities.Constants.WORD_UNCHECK) || appField.Text.Contains(FileVerification.Common.Entities.Constants.WORD_CHECK))
                                                        {
                                                            string strText = appField.Text;
                                                            // The field's range is underlined and its background
                                                            // cleared before removal; the pieces written
                                                            // afterwards get their own font and underline.
                                                            server.Selection = new TXTextControl.Selection(appField.Start - 1, appField.Length);
                                                            server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                            server.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                            // The field is removed first, and the caret is
                                                            // placed at its old zero-based start so the pieces
                                                            // are written where the field was.
                                                            server.ApplicationFields.Remove(appField);
                                                            SetInputPosition(server, appField.Start - 1);
                                                            // Worked example, writing C for WORD_CHECK and U for
                                                            // WORD_UNCHECK. Text "aCbUc" splits on C into "a"
                                                            // and "bUc". "a" has no U, so "a" is written, and
                                                            // since checkIndex 1 is below 2 a checked box
                                                            // follows. "bUc" splits into "b" and "c": "b" is
                                                            // written, and unCheckIndex 1 below 2 adds an
                                                            // unchecked box. Then "c" is written with no box,
                                                            // since 2 is not below 2. Output: a, checked box, b,
                                                            // unchecked box, c.
                                                            string[] strTextSplit = strText.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_CHECK }, StringSplitOptions.None);
                                                            // The counters start at 1 and are post-incremented
                                                            // in the comparison. A box therefore follows every
                                                            // piece except the last one of its split, giving
                                                            // exactly one box per marker.
                                                            int checkIndex = 1;
                                                            foreach (string textPart in strTextSplit)
                                                            {
                                                                string[] strTextTempSplit = textPart.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                                                int unCheckIndex = 1;
                                                                foreach (var text in strTextTempSplit)
                                                                {
                                                                    // Setting Selection.Text inserts the piece at the
                                                                    // caret. Moving Start back by its length and setting
                                                                    // Length reselects exactly the inserted piece, so
                                                                    // font and underline apply only to it. An empty
                                                                    // piece, produced by adjacent markers, inserts
                                                                    // nothing.
                                                                    server.Selection.Text = text;
                                                                    server.Selection.Start = server.Selection.Start - text.Length;
                                                                    server.Selection.Length = text.Length;
                                                                    server.Selection.FontName = "Courier New";
                                                                    server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                                    // The caret is moved to the end of the piece so the
                                                                    // next piece or box is written after it.
                                                                    SetInputPosition(server, server.Selection.Start + server.Selection.Length);
                                                                    // add a check box input field
                                                                    if (unCheckIndex++ < strTextTempSplit.Length)
                                                                    {
                                                                        // Each box is an HTML check-box application field
                                                                        // whose displayed text is the unchecked marker. Its
                                                                        // parameters carry SpecCharType and a fresh GUID, so
                                                                        // every inserted box is distinct.
                                                                        TXTextControl.ApplicationField formField = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Html,
                                                                            "<input type=\"checkbox\" id=\"id\" />", Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "Htmlhanzi" });
                                                                        // The box is not editable, and DoubledInputPosition
                                                                        // gives it separate input positions at its edges, so
                                                                        // the text written next goes outside the field.
                                                                        formField.Editable = false;
                                                                        formField.DoubledInputPosition = true;
                                                                        server.ApplicationFields.Add(formField);
                                                                        // The box is selected to receive the check-box font.
                                                                        // Then the caret moves past it and the font and
                                                                        // underline are reset, so the following text does
                                                                        // not inherit the check-box font.
                                                                        SetSelection(server, formField.Start - 1, formField.Length);
                                                                        server.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                                        SetInputPosition(server, server.Selection.Start + server.Selection.Length);
                                                                        server.Selection.FontName = "Courier New";
                                                                        server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                                    }
                                                                }
                                                                // add a check box input field
                                                                if (checkIndex++ < strTextSplit.Length)
                                                                {
                                                                    // Built the same way as the unchecked box but
                                                                    // displaying the check marker; one is placed at each
                                                                    // WORD_CHECK split point.
                                                                    TXTextControl.ApplicationField formField = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Html,
                                                                        "<input type=\"checkbox\" id=\"id\" />", Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "Htmlhanzi" });
                                                                    formField.Editable = false;
                                                                    formField.DoubledInputPosition = true;
                                                                    server.ApplicationFields.Add(formField);
                                                                    SetSelection(server, formField.Start - 1, formField.Length);
                                                                    server.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                                    SetInputPosition(server, server.Selection.Start + server.Selection.Length);
                                                                    server.Selection.FontName = "Courier New";
                                                                    server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                                }
                                                            }
                                                            // The original field has already been removed, so
                                                            // the final conversion is skipped.
                                                            continue;
                                                        }
                                                    }
                                                    // An empty text, or one starting with the GTZERO
                                                    // prefix, is replaced by a non-breaking space so the
                                                    // field is not left empty.
                                                    appField.Text = appField.Text.StartsWith(XConstants.GTZERO_PJF_PREFIX) || string.IsNullOrEmpty(appField.Text) ? Aspose.Words.ControlChar.NonBreakingSpace : appField.Text;
                                                    server.Selection = new TXTextControl.Selection(appField.Start - 1, appField.Length);
                                                    // isWholeLine is true when the field's trimmed text
                                                    // equals the trimmed text of the line it starts on,
                                                    // that is, when the field is the only content of
                                                    // that line.
                                                    bool isWholeLine = server.Lines.GetItem(appField.Start).Text.Trim() == appField.Text.Trim();
                                                    // Fields named in the
                                                    // NoShowInPDFWithEmptyValueFields setting, or
                                                    // filling a whole line, get the double dotted
                                                    // underline here. The conversion at the end of the
                                                    // loop sets the underline again from the final text.
                                                    if (FileVerification.EnvironmentUtil.BaseEnv.BaseEnv.NoShowInPDFWithEmptyValueFields.Contains(fieldCode) || isWholeLine)
                                                    {
                                                        server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                    }
                                                    server.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                }
                                            }
                                            else
                                            {
                                                // With a value present, a field whose text is
                                                // exactly one marker stays a field: only its styling
                                                // and check-box font change. The continue leaves it
                                                // in the document, so it can enter the name map.
                                                if (!string.IsNullOrEmpty(jsPrjTemp.Value))
                                                {
                                                    if (appField.Text == FileVerification.Common.Entities.Constants.WORD_UNCHECK || appField.Text == FileVerification.Common.Entities.Constants.WORD_CHECK)
                                                    {
                                                        server.Selection = new TXTextControl.Selection(appField.Start - 1, appField.Length);
                                                        server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                        server.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                        server.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                                        continue;
                                                    }
                                                }
                                                // For date fields the stored value replaces a
                                                // differing field text; other types keep the text
                                                // already in the document.
                                                if (jsPrjTemp.Type == JTokenType.Date.ToString() && jsPrjTemp.Value != appField.Text)
                                                {
                                                    appField.Text = jsPrjTemp.Value;
                                                }
                                                // The background is cleared on the field range. The
                                                // marker test that follows uses the possibly updated
                                                // text.
                                                server.Selection = new TXTextControl.Selection(appField.Start - 1, appField.Length);
                                                server.Selection.TextBackColor = System.Drawing.Color.Transparent;

                                                // Same split-and-rebuild as in the empty-value
                                                // branch, without the initial underline of the field
                                                // range; see the worked example there.
                                                if (!string.IsNullOrEmpty(appField.Text) && (appField.Text.Contains(FileVerification.Common.Entities.Constants.WORD_CHECK) || appField.Text.Contains(FileVerification.Common.Entities.Constants.WORD_UNCHECK)))
                                                {
                                                    string strText = appField.Text;
                                                    // The field is removed before rewriting, and the
                                                    // continue at the end of this block skips the final
                                                    // conversion.
                                                    server.ApplicationFields.Remove(appField);
                                                    SetInputPosition(server, appField.Start - 1);
                                                    string[] strTextSplit = strText.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_CHECK }, StringSplitOptions.None);
                                                    int checkIndex = 1;
                                                    foreach (string textPart in strTextSplit)
                                                    {
                                                        string[] strTextTempSplit = textPart.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                                        int unCheckIndex = 1;
                                                        foreach (var text in strTextTempSplit)
                                                        {
                                                            // Each piece is inserted, reselected and set to
                                                            // Courier New with the double dotted underline, then
                                                            // the caret moves past it.
                                                            server.Selection.Text = text;
                                                            server.Selection.Start = server.Selection.Start - text.Length;
                                                            server.Selection.Length = text.Length;
                                                            server.Selection.FontName = "Courier New";
                                                            server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                            SetInputPosition(server, server.Selection.Start + server.Selection.Length);
                                                            // add a check box input field
                                                            if (unCheckIndex++ < strTextTempSplit.Length)
                                                            {
                                                                // Unchecked box placed between the pieces of one
                                                                // WORD_CHECK part.
                                                                TXTextControl.ApplicationField formField = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Html,
                                                                    "<input type=\"checkbox\" id=\"id\" />", Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "Htmlhanzi" });
                                                                formField.Editable = false;
                                                                formField.DoubledInputPosition = true;
                                                                server.ApplicationFields.Add(formField);
                                                                SetSelection(server, formField.Start - 1, formField.Length);
                                                                server.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                                SetInputPosition(server, server.Selection.Start + server.Selection.Length);
                                                                server.Selection.FontName = "Courier New";
                                                                server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                            }
                                                        }
                                                        // add a check box input field
                                                        if (checkIndex++ < strTextSplit.Length)
                                                        {
                                                            // Checked box placed after each WORD_CHECK part
                                                            // except the last.
                                                            TXTextControl.ApplicationField formField = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Html,
                                                                "<input type=\"checkbox\" id=\"id\" />", Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "Htmlhanzi" });
                                                            formField.Editable = false;
                                                            formField.DoubledInputPosition = true;
                                                            server.ApplicationFields.Add(formField);
                                                            SetSelection(server, formField.Start - 1, formField.Length);
                                                            server.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                            SetInputPosition(server, server.Selection.Start + server.Selection.Length);
                                                            server.Selection.FontName = "Courier New";
                                                            server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                        }
                                                    }
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(appField.Text) && appField.Text.StartsWith(XConstants.GTZERO_PJF_PREFIX) && appField.Text.EndsWith(XConstants.GTZERO_PJF_SUFFIX))
                                    {
                                        // A field with no project info whose text is wrapped in
                                        // the GTZERO prefix and suffix is blanked to a
                                        // non-breaking space before the conversion below.
                                        appField.Text = Aspose.Words.ControlChar.NonBreakingSpace;
                                        server.Selection = new TXTextControl.Selection(appField.Start - 1, appField.Length);
                                        server.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                    }
                                    else
                                    {
                                        // For unmatched fields, a single marker stays a styled
                                        // field, and mixed text with markers is rebuilt as above.
                                        // Any other non-empty text only loses its background
                                        // before conversion.
                                        if (!string.IsNullOrEmpty(appField.Text))
                                        {
                                            if (appField.Text == FileVerification.Common.Entities.Constants.WORD_UNCHECK || appField.Text == FileVerification.Common.Entities.Constants.WORD_CHECK)
                                            {
                                                server.Selection = new TXTextControl.Selection(appField.Start - 1, appField.Length);
                                                server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                server.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                server.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                                continue;
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(appField.Text))
                                        {
                                            // Same rebuild as in the empty-value branch, including
                                            // the underline of the field range before removal.
                                            if (appField.Text.Contains(FileVerification.Common.Entities.Constants.WORD_UNCHECK) || appField.Text.Contains(FileVerification.Common.Entities.Constants.WORD_CHECK))
                                            {
                                                string strText = appField.Text;
                                                server.Selection = new TXTextControl.Selection(appField.Start - 1, appField.Length);
                                                server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                server.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                server.ApplicationFields.Remove(appField);
                                                SetInputPosition(server, appField.Start - 1);
                                                string[] strTextSplit = strText.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_CHECK }, StringSplitOptions.None);
                                                int checkIndex = 1;
                                                foreach (string textPart in strTextSplit)
                                                {
                                                    string[] strTextTempSplit = textPart.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                                    int unCheckIndex = 1;
                                                    foreach (var text in strTextTempSplit)
                                                    {
                                                        server.Selection.Text = text;
                                                        server.Selection.Start = server.Selection.Start - text.Length;
                                                        server.Selection.Length = text.Length;
                                                        server.Selection.FontName = "Courier New";
                                                        server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                        SetInputPosition(server, server.Selection.Start + server.Selection.Length);
                                                        // add a check box input field
                                                        if (unCheckIndex++ < strTextTempSplit.Length)
                                                        {
                                                            // Unchecked box between the pieces of one WORD_CHECK
                                                            // part, as in the branches above.
                                                            TXTextControl.ApplicationField formField = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Html,
                                                                "<input type=\"checkbox\" id=\"id\" />", Constants.WORD_UNCHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "Htmlhanzi" });
                                                            formField.Editable = false;
                                                            formField.DoubledInputPosition = true;
                                                            server.ApplicationFields.Add(formField);
                                                            SetSelection(server, formField.Start - 1, formField.Length);
                                                            server.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                            SetInputPosition(server, server.Selection.Start + server.Selection.Length);
                                                            server.Selection.FontName = "Courier New";
                                                            server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                        }
                                                    }
                                                    // add a check box input field
                                                    if (checkIndex++ < strTextSplit.Length)
                                                    {
                                                        // Checked box after each WORD_CHECK part except the
                                                        // last.
                                                        TXTextControl.ApplicationField formField = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Html,
                                                            "<input type=\"checkbox\" id=\"id\" />", Constants.WORD_CHECK, new string[] { Constants.SpecCharType, Guid.NewGuid().ToString(), "Htmlhanzi" });
                                                        formField.Editable = false;
                                                        formField.DoubledInputPosition = true;
                                                        server.ApplicationFields.Add(formField);
                                                        SetSelection(server, formField.Start - 1, formField.Length);
                                                        server.Selection.FontName = Constants.WORD_CHECK_FONTNAME;
                                                        SetInputPosition(server, server.Selection.Start + server.Selection.Length);
                                                        server.Selection.FontName = "Courier New";
                                                        server.Selection.Underline = TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                                    }
                                                }
                                                // The field is gone, so the conversion is skipped.
                                                continue;
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(appField.Text))
                                        {
                                            server.Selection = new TXTextControl.Selection(appField.Start - 1, appField.Length);
                                            server.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                        }
                                    }
                                    // Every field that reaches this point becomes plain text. Its
                                    // text is saved and its range styled, then the field is
                                    // removed and the saved text written back at the same
                                    // position.
                                    string fieldText = appField.Text;
                                    server.Selection = new TXTextControl.Selection(appField.Start - 1, appField.Length);
                                    // Text that is empty or only whitespace gets a single
                                    // underline, and all other text gets the double dotted one.
                                    // IsNullOrWhiteSpace treats a non-breaking space as
                                    // whitespace, so blanked fields end with a single underline.
                                    server.Selection.Underline = string.IsNullOrWhiteSpace(fieldText) ? TXTextControl.FontUnderlineStyle.Single : TXTextControl.FontUnderlineStyle.Double | TXTextControl.FontUnderlineStyle.Dotted;
                                    server.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                    server.ApplicationFields.Remove(appField);
                                    SetInputPosition(server, appField.Start - 1);
                                    // Writing the saved text at the caret recreates the content
                                    // without the field wrapper.
                                    server.Selection.Text = fieldText;
                                }
                            }
                        }
                    }

                    // Collects the names of the fields still in the document, with all fields kept
                    // when no rewriting ran. For example, two fields both named "X" leave only the
                    // first one's text under "X".
                    foreach (TXTextControl.ApplicationField appField in server.ApplicationFields.Cast<TXTextControl.ApplicationField>().ToArray())
                    {
                        if (!string.IsNullOrWhiteSpace(appField.Name) && !preFieldList.ContainsKey(appField.Name))
                        {
                            preFieldList.Add(appField.Name, appField.Text);
                        }
                    }
                    // Headers, footers and hyperlinks are removed from the copy before saving. The
                    // links are copied to an array because they are removed inside the loop.
                    server.HeadersAndFooters.Remove(TXTextControl.HeaderFooterType.All);
                    foreach (TXTextControl.HypertextLink link in server.HypertextLinks.Cast<TXTextControl.HypertextLink>().ToArray())
                    {
                        server.HypertextLinks.Remove(link, true);
                    }
                    // The flattened copy is saved before the control is disposed; the comparison
                    // below reads it from this path.
                    server.Save(tempFilePath, TXTextControl.StreamType.WordprocessingML);
                }

                // 赋值会审对比性内容.
                if (File.Exists(inger.BaseDir + Constants.XML_DIR_PATH))
                {
                    // This pass runs only if the bid's XML file exists; without it, jsParam keeps
                    // the values from the request.
                    XElement xele = XElement.Load(inger.BaseDir + Constants.XML_DIR_PATH);
                    var errList = new List<ValidateInfo>();
                    // The data service is resolved from the container and turns the XML into
                    // project infos; the errors it reports are not used here.
                    foreach (var p in DataServiceIoc.GetDataService<IBaseDataReadService>().GetProjectInfos(xele, out errList))
                    {
                        var prjInfo = p;
                        // The parameter key is SyncFieldName when set, otherwise WordFieldName.
                        string fieldKey = prjInfo.WordFieldName;
                        if (!string.IsNullOrEmpty(prjInfo.SyncFieldName))
                        {
                            fieldKey = prjInfo.SyncFieldName;
                        }
                        // Keys carrying the sections prefix use their second bar-separated
                        // segment, so "p|name" becomes "name". Such keys need at least one bar.
                        if (fieldKey.Contains(XConstants.SECTIONS_PREFIX))
                        {
                            // 可更新会审字段处理
                            fieldKey = fieldKey.Split('|')[1];
                        }
                        JToken jsPrjTemp = jsParam[fieldKey];
                        // Missing keys are added with an empty string, so every project info from
                        // the XML has an entry in the parameters even when no value is found. The
                        // null test below therefore always passes.
                        if (jsPrjTemp == null)
                        {
                            jsParam[fieldKey] = "";
                            jsPrjTemp = jsParam[fieldKey];
                        }
                        if (jsPrjTemp != null)
                        {
                            // The matching entry in the bid's project info list is found by Id.
                            // Without a match, or with an empty value, the parameter keeps what it
                            // already had.
                            var prjInfoSrc = inger.ProjectInfoList.FirstOrDefault(item => item.Id == prjInfo.Id);
                            if (prjInfoSrc != null && !string.IsNullOrEmpty(prjInfoSrc.Value))
                            {
                                // For non-date fields, the text read from the flattened document
                                // takes priority over the stored value; the map is keyed by field
                                // name and looked up here with the info's Id. Example: a text
                                // field with stored value "A" whose document field reads "B"
                                // yields "B", while a date field always yields its stored value.
                                if (prjInfoSrc.Type != JTokenType.Date.ToString() && preFieldList.ContainsKey(prjInfoSrc.Id))
                                {
                                    jsParam[fieldKey] = preFieldList[prjInfoSrc.Id];
                                }
                                else
                                {
                                    jsParam[fieldKey] = prjInfoSrc.Value;
                                }
                            }
                        }
                    }
                }

                // The parameters object is reassigned under PARAM before the remaining document
                // property is added.
                jsTemp[Constants.PARAM] = jsParam;
                // Output path handed to the comparison. The result is read from the same name with
                // the history Word extension.
                string pdfFilePath2 = Path.GetTempPath() + Guid.NewGuid().ToString() + Constants.PDF_EXT;
                // The flattened copy is compared with the signed file path derived earlier. A
                // false result leaves the history PDF property empty.
                if (WordHelper.DocCompare(tempFilePath, pdfSignedFilePath, pdfFilePath2, true, "会审时专用页", true))
                {
                    var htWordHisFilePath = Path.ChangeExtension(pdfFilePath2, Constants.HT_HISTORY_WORD_EXT);
                    jsTemp.Last.AddBeforeSelf(new JProperty(Constants.HT_HISTORY_PDF_BASE64, Convert.ToBase64String(File.ReadAllBytes(htWordHisFilePath))));
                }
                else
                {
                    jsTemp.Last.AddBeforeSelf(new JProperty(Constants.HT_HISTORY_PDF_BASE64, ""));
                }
                // A success state is also inserted before the template's last property, alongside
                // the one on the outer object.
                jsTemp.Last.AddBeforeSelf(new JProperty(Constants.STATE, Constants.SUCCESS));
            }
            else
            {
                // The same properties as in the branch above, all empty, so consumers see one
                // shape whether or not the chapter file exists.
                jsTemp[Constants.PARAM] = jsParam;
                jsTemp.Last.AddBeforeSelf(new JProperty(Constants.PDF_BASE64, ""));
                jsTemp.Last.AddBeforeSelf(new JProperty(Constants.PDF_SIGNED_BASE64, ""));
                jsTemp.Last.AddBeforeSelf(new JProperty(Constants.HT_HISTORY_WORD_BASE64, ""));
                jsTemp.Last.AddBeforeSelf(new JProperty(Constants.HT_HISTORY_PDF_BASE64, ""));
                jsTemp.Last.AddBeforeSelf(new JProperty(Constants.STATE, Constants.SUCCESS));
            }
            // PARAM on the result holds the template serialized as an unindented string, not as a
            // nested object, so consumers have to parse it again.
            objRe.Add(Constants.PARAM, jsTemp.ToString(Newtonsoft.Json.Formatting.None));
            return objRe;
        }
    }
}
