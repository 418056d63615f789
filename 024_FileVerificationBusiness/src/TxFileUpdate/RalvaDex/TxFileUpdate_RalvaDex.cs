/*
 * Edits TX Text Control documents stored under a bidder's base directory, with each public method
 * handling one document or one anchor inside it. Every method follows the same path: it creates a
 * ServerTextControl and reads the file at prjFileInfo.BaseDir plus a ConstParams name in internal
 * Unicode format. It then finds an anchor by document target text, application field text or a
 * text search, rewrites or formats the text around it, and saves to the same path. The methods
 * share no fields, because all state lives in the control that each call builds and its using
 * block disposes. Several methods read and write the same path, so when more than one runs on it
 * their edits build up in call order.
 */
using Autofac;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System.Collections.Generic;
using System;
using TXTextControl;
using System.Linq;
using System.IO;

namespace FileVerification.Business.TxFileUpdate.RalvaDex
{
    public partial class TxFileUpdate_RalvaDex
    {
        /**
         * RalvaDex_3_08.tx 中的提交日期 process
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateTx_3_08(BidderFileInfo prjFileInfo)
        {
            // Finds the document target whose trimmed text is "SUBMISSION_DATE" and replaces it
            // with a non-deletable target named ConstParams.CommonTxSubmissionDate, placed after a
            // placeholder at the end of that target's paragraph. The method reads and writes the
            // file at BaseDir plus RalvaDexTx308.
            using (var txServer = new ServerTextControl())
            {
                // The return value of Create is not checked here, unlike the methods that wrap
                // their work in if (txServer.Create()).
                txServer.Create();
                // The stream is opened and disposed inside its own using block, so the file is no
                // longer held open when Save later writes to the same path.
                using (var reader = new FileStream(prjFileInfo.BaseDir + ConstParams.RalvaDexTx308, FileMode.Open, FileAccess.ReadWrite))
                {
                    txServer.Load(reader, StreamType.InternalUnicodeFormat);
                    reader.Close();
                }
                // FirstOrDefault takes the first matching target in collection order. It yields
                // null when none matches, which skips every edit and the save.
                var submitDateTarget = txServer.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(m => m.Text.Trim() == "SUBMISSION_DATE");
                if (submitDateTarget != null)
                {
                    Paragraph p = txServer.Paragraphs.GetItem(submitDateTarget.Start);
                    // The selection starts one character before p.Start and spans the paragraph's
                    // length, so its text is that paragraph as the control returns it, including
                    // any trailing spaces.
                    txServer.Select(p.Start - 1, p.Length);
                    // Example: with p.Start = 101 and paragraph text "Date:   " (length 8, trimmed
                    // length 5), the input position becomes 100 + 5 = 105, just after the colon.
                    // Leading whitespace is also trimmed and would pull the position short of the
                    // text's end.
                    int dateTextLeng = txServer.Selection.Text.Trim().Length;
                    txServer.InputPosition = new TXTextControl.InputPosition(p.Start - 1 + dateTextLeng);
                    // With only an input position set, assigning Selection.Text inserts the
                    // placeholder at that point instead of replacing text.
                    txServer.Selection.Text = ConstParams.CommonEmptyPlaceholder_9;

                    var target = new DocumentTarget(ConstParams.CommonTxSubmissionDate);
                    target.Deleteable = false;
                    // Add places the new target at the control's current input position, which is
                    // now past the inserted placeholder.
                    txServer.DocumentTargets.Add(target);

                    //删除老的插入点
                    txServer.DocumentTargets.Remove(submitDateTarget);
                    // This line is reached only when the old target existed, so a document without
                    // it is left untouched on disk.
                    txServer.Save(prjFileInfo.BaseDir + ConstParams.RalvaDexTx308, StreamType.InternalUnicodeFormat);
                }
            }
        }

        /**
         * RalvaDex_3_11.tx 中的提交日期 process
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateTxZgys_3_11(BidderFileInfo prjFileInfo)
        {
            // Makes the same edit as UpdateTx_3_08 but matches the old target by
            // ConstParams.CommonTxSubmissionDateText instead of a literal. It too reads and writes
            // BaseDir plus RalvaDexTx308.
            using (var txServer = new ServerTextControl())
            {
                txServer.Create();
                using (var reader = new FileStream(prjFileInfo.BaseDir + ConstParams.RalvaDexTx308, FileMode.Open, FileAccess.ReadWrite))
                {
                    txServer.Load(reader, StreamType.InternalUnicodeFormat);
                    reader.Close();
                }
                var submitDateTarget = txServer.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(m => m.Text.Trim() == ConstParams.CommonTxSubmissionDateText);
                if (submitDateTarget != null)
                {
                    Paragraph p = txServer.Paragraphs.GetItem(submitDateTarget.Start);
                    txServer.Select(p.Start - 1, p.Length);
                    int dateTextLeng = txServer.Selection.Text.Trim().Length;
                    txServer.InputPosition = new TXTextControl.InputPosition(p.Start - 1 + dateTextLeng);
                    txServer.Selection.Text = ConstParams.CommonEmptyPlaceholder_9;

                    var target = new DocumentTarget(ConstParams.CommonTxSubmissionDate);
                    target.Deleteable = false;
                    txServer.DocumentTargets.Add(target);

                    //删除老的插入点
                    txServer.DocumentTargets.Remove(submitDateTarget);
                    // As in UpdateTx_3_08, the save runs only when the old target was found.
                    txServer.Save(prjFileInfo.BaseDir + ConstParams.RalvaDexTx308, StreamType.InternalUnicodeFormat);
                }
            }
        }

        /**
         * RalvaDex_3_25.tx 中的提交日期 process
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateTx_3_25(BidderFileInfo prjFileInfo)
        {
            // Replaces the last occurrence of In325CommonNONCONFORMANC_ISSUE before the
            // submission-date target. The new text is a date-format comment followed, on a new
            // line, by ConFjTx325ConformEmpty, and the file is BaseDir plus RalvaDexTx325.
            using (var txServer = new ServerTextControl())
            {
                // When Create returns false, nothing is loaded or saved.
                if (txServer.Create())
                {
                    using (var reader = new FileStream(prjFileInfo.BaseDir + ConstParams.RalvaDexTx325, FileMode.Open, FileAccess.ReadWrite))
                    {
                        txServer.Load(reader, StreamType.InternalUnicodeFormat);
                        reader.Close();
                    }
                    var submitDateTarget = txServer.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(m => m.Text.Trim() == ConstParams.CommonTxSubmissionDateText);
                    if (submitDateTarget != null)
                    {
                        // 在 submitDate 的 target 出现之前的位置 Find NONCONFORMANC_ISSUE，并替换
                        int findPosition = txServer.Find(ConstParams.In325CommonNONCONFORMANC_ISSUE, submitDateTarget.Start, FindOptions.Reverse);
                        if (findPosition != -1)
                        {
                            int findLength = ConstParams.In325CommonNONCONFORMANC_ISSUE.Length;
                            // The selection covers exactly the match, so calling Replace on its
                            // text swaps out the whole selection.
                            txServer.Select(findPosition, findLength);
                            txServer.Selection.Text = txServer.Selection.Text.Replace(ConstParams.In325CommonNONCONFORMANC_ISSUE,
                                ConstParams.CommonDateFormatComment_10 + Environment.NewLine + ConstParams.ConFjTx325ConformEmpty);
                            // The save runs only when both the target and the search string were
                            // found.
                            txServer.Save(prjFileInfo.BaseDir + ConstParams.RalvaDexTx325, StreamType.InternalUnicodeFormat);
                        }
                    }
                }
            }
        }

        /**
         * RalvaDex_3_28.tx 中的提交日期 process
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateTx_3_28(BidderFileInfo prjFileInfo)
        {
            // Works like UpdateTx_3_25 on the same RalvaDexTx325 file but keeps the searched
            // string. The nearest StrFromCommon before the target becomes three lines: the date
            // comment, the conform placeholder and the original string. Three phrases then get
            // extra-long underlines.
            using (var txServer = new ServerTextControl())
            {
                if (txServer.Create())
                {
                    using (var reader = new FileStream(prjFileInfo.BaseDir + ConstParams.RalvaDexTx325, FileMode.Open, FileAccess.ReadWrite))
                    {
                        txServer.Load(reader, StreamType.InternalUnicodeFormat);
                        reader.Close();
                    }
                    var submitDateTarget = txServer.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(m => m.Text.Trim() == ConstParams.CommonTxSubmissionDateText);
                    if (submitDateTarget != null)
                    {
                        // 在 submitDate 的 target 出现之前的位置查找，并替换
                        var fromCommonString = ConstParams.StrFromCommon;
                        int fromCommonStringLength = fromCommonString.Length;
                        int findPosition = txServer.Find(fromCommonString, submitDateTarget.Start, FindOptions.Reverse);
                        if (findPosition != -1)
                        {
                            txServer.Select(findPosition, fromCommonStringLength);
                            string replaceDateStr = ConstParams.CommonDateFormatComment_10 + Environment.NewLine + ConstParams.ConFjTx325ConformEmpty;
                            // StrFromCommon is put back after the inserted lines, so the document
                            // still holds it and the later search for it can succeed.
                            txServer.Selection.Text = txServer.Selection.Text.Replace(fromCommonString, replaceDateStr + Environment.NewLine + fromCommonString);

                            // 添加下划线
                            string u_strAddUnderline_1 = ConstParams.In325From_2;
                            // Like the first search, this one returns the occurrence closest
                            // before submitDateTarget.Start.
                            findPosition = txServer.Find(u_strAddUnderline_1, submitDateTarget.Start, FindOptions.Reverse);
                            if (findPosition != -1)
                            {
                                int u_in_strAddUnderline_1_Length = u_strAddUnderline_1.Length;
                                txServer.Select(findPosition, u_in_strAddUnderline_1_Length);
                                txServer.Selection.Underline = FontUnderlineStyle.ExtraLong;
                            }

                            //find 区域，给区域里面的添加下划线
                            string strBetweenArea = ConstParams.In325To_3;
                            // This search starts from the position found for In325From_2, not from
                            // the target, so it picks the In325To_3 occurrence that lies before
                            // that phrase.
                            findPosition = txServer.Find(strBetweenArea, findPosition, FindOptions.Reverse);
                            if (findPosition != -1)
                            {
                                int findBetweenLength = strBetweenArea.Length;
                                txServer.Select(findPosition, findBetweenLength);
                                txServer.Selection.Underline = FontUnderlineStyle.ExtraLong;
                            }

                            // 添加下划线
                            string u_strAddUnderline_2 = fromCommonString;
                            // Searching backward from the target again underlines the
                            // StrFromCommon occurrence nearest the target.
                            findPosition = txServer.Find(u_strAddUnderline_2, submitDateTarget.Start, FindOptions.Reverse);
                            if (findPosition != -1)
                            {
                                int findLength = u_strAddUnderline_2.Length;
                                txServer.Select(findPosition, findLength);
                                txServer.Selection.Underline = FontUnderlineStyle.ExtraLong;
                            }

                            // A missing underline phrase does not block the save. Only the first
                            // StrFromCommon match is required.
                            txServer.Save(prjFileInfo.BaseDir + ConstParams.RalvaDexTx325, StreamType.InternalUnicodeFormat);
                        }
                    }
                }
            }
        }

        /**
         * BidTx1.23 中的插入点 process
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_23(BidderFileInfo prjFileInfo)
        {
            // Applies two independent insertions to the file at BaseDir plus BidTx123. It saves
            // the file whether or not either insertion applied.
            using (var txServer = new ServerTextControl())
            {
                txServer.Create();
                using (var reader = new FileStream(prjFileInfo.BaseDir + ConstParams.BidTx123, FileMode.Open, FileAccess.ReadWrite))
                {
                    txServer.Load(reader, StreamType.InternalUnicodeFormat);
                    reader.Close();
                }

                // 以下查找 ONLINE_PRICE_LIST:
                var priceListTarget = txServer.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(m => m.Text.Trim() == ConstParams.ConBidTx123PriceListText);
                if (priceListTarget != null)
                {
                    string toFind = ConstParams.ConBidTx123PriceListFind;
                    // The backward search finds the nearest ConBidTx123PriceListFind before the
                    // price-list target.
                    int fromPosition = txServer.Find(toFind, priceListTarget.Start, FindOptions.Reverse);
                    if (fromPosition != -1)
                    {
                        int findLength = toFind.Length;
                        // Example: a match at 200 with a 12-character search string puts the input
                        // position at 212. The update text then goes right after the match without
                        // replacing it.
                        txServer.InputPosition = new TXTextControl.InputPosition(fromPosition + findLength);
                        txServer.Selection.Text = ConstParams.ConBidTx123UpdateUpdateText;
                    }
                }

                // 以下查找 <<insert the completed lines from the :
                var fromPriceListTarget = txServer.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(m => m.Text.Trim() == ConstParams.BidTx123PriceListText);
                if (fromPriceListTarget != null)
                {
                    // The search string joins two constants, so only the two appearing together in
                    // that order count as a match.
                    string toFind = ConstParams.ConBidTx123From + ConstParams.ConBidTx123PriceListText;
                    int fromPosition = txServer.Find(toFind, fromPriceListTarget.Start, FindOptions.Reverse);
                    if (fromPosition != -1)
                    {
                        int findLength = toFind.Length;
                        txServer.InputPosition = new TXTextControl.InputPosition(fromPosition + findLength);
                        // The section break is added first, so the content loaded next starts on a
                        // new page.
                        txServer.Sections.Add(SectionBreakKind.BeginAtNewPage);
                        // SectionPrefix is Base64 text that is decoded to bytes and loaded as
                        // internal Unicode format. FromBase64String throws a FormatException on
                        // invalid input, which ends the method before the save.
                        var fileBytes = Convert.FromBase64String(ConstParams.SectionPrefix);
                        txServer.Selection.Load(fileBytes, BinaryStreamType.InternalUnicodeFormat);
                    }
                }

                // This save is unconditional, so the file is rewritten even when neither target
                // was found.
                txServer.Save(prjFileInfo.BaseDir + ConstParams.BidTx123, StreamType.InternalUnicodeFormat);
            }
        }

        /**
         * BidTx230.tx 中的插入点 process
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_2_30(BidderFileInfo prjFileInfo)
        {
            // Rewrites every application field whose trimmed text equals BidTx230FieldText in the
            // file at BaseDir plus BidTx123. Each such field gets new text and a new two-element
            // parameter array.
            using (var txServer = new ServerTextControl())
            {
                txServer.Create();
                using (var reader = new FileStream(prjFileInfo.BaseDir + ConstParams.BidTx123, FileMode.Open, FileAccess.ReadWrite))
                {
                    txServer.Load(reader, StreamType.InternalUnicodeFormat);
                    reader.Close();
                }

                var fieldQuery = txServer.ApplicationFields.Cast<ApplicationField>().Where(m => m.Text.Trim() == ConstParams.BidTx230FieldText);
                foreach (var field in fieldQuery)
                {
                    field.Text = ConstParams.BidTx230FieldValueContent;
                    // Only the field's first existing parameter is kept, and any further ones are
                    // dropped. A matching field needs at least one parameter, otherwise indexing
                    // [0] throws before the save.
                    field.Parameters = new string[] {
                            field.Parameters[0],
                            ConstParams.BidTx230FieldParamNewValueComment
                        };
                }

                // The file is saved even when no field matched.
                txServer.Save(prjFileInfo.BaseDir + ConstParams.BidTx123, StreamType.InternalUnicodeFormat);
            }
        }

        /**
         * BidTx125.tx 中的插入点 process
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_25(BidderFileInfo prjFileInfo)
        {
            // Runs three search-and-replace steps on the BidTx123 file, each acting on the first
            // match Find returns and each skipped when its text is absent.
            using (var txServer = new ServerTextControl())
            {
                if (txServer.Create())
                {
                    using (var reader = new FileStream(prjFileInfo.BaseDir + ConstParams.BidTx123, FileMode.Open, FileAccess.ReadWrite))
                    {
                        txServer.Load(reader, StreamType.InternalUnicodeFormat);
                        reader.Close();
                    }

                    int articleNumberFind = txServer.Find(ConstParams.ConBidTx125ArticleNumber);
                    if (articleNumberFind != -1)
                    {
                        int articleLength = ConstParams.ConBidTx125ArticleNumber.Length;
                        txServer.Select(articleNumberFind, articleLength);
                        // The selection is exactly the match, so the whole match is replaced by
                        // the issue body, a line break and the conform body.
                        txServer.Selection.Text = txServer.Selection.Text.Replace(ConstParams.ConBidTx125ArticleNumber,
                            ConstParams.ConBidTx125ArticleIssueBodyContent + Environment.NewLine + ConstParams.ConBidTx125ConformUnConformBodyContent);
                    }

                    int downNumberFind = txServer.Find(ConstParams.ConBidTx125SectionNumberFind);
                    if (downNumberFind != -1)
                    {
                        int findLength = ConstParams.ConBidTx125SectionNumberFind.Length;
                        txServer.Select(downNumberFind, findLength);
                        txServer.Selection.Text = txServer.Selection.Text.Replace(ConstParams.ConBidTx125SectionNumberFind, ConstParams.ConBidTx125SectionNumberFindReplace);
                    }

                    int contractFind = txServer.Find(ConstParams.ConBidTx125ToSubSectionContract);
                    if (contractFind != -1)
                    {
                        int findLength = ConstParams.ConBidTx125ToSubSectionContract.Length;
                        txServer.Select(contractFind, findLength);
                        // This replacement puts ConBidTx125ArticleNumber back after the new text.
                        // The first step has already run, so that copy is not replaced again in
                        // the same call.
                        txServer.Selection.Text = txServer.Selection.Text.Replace(ConstParams.ConBidTx125ToSubSectionContract,
                            ConstParams.ConBidTx125ToSubSectionContractReplace + Environment.NewLine + ConstParams.ConBidTx125ArticleNumber);
                    }

                    // The save runs whether or not any step matched.
                    txServer.Save(prjFileInfo.BaseDir + ConstParams.BidTx123, StreamType.InternalUnicodeFormat);
                }
            }
        }

        /**
         *  BidTx130.tx 中的插入点 process
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_30(BidderFileInfo prjFileInfo)
        {
            // Replaces the first ConBidTx130ArticleNumb with ConBidTx130ArticleNumbFix in the
            // BidTx123 file. The method saves either way.
            using (var txServer = new ServerTextControl())
            {
                if (txServer.Create())
                {
                    using (var reader = new FileStream(prjFileInfo.BaseDir + ConstParams.BidTx123, FileMode.Open, FileAccess.ReadWrite))
                    {
                        txServer.Load(reader, StreamType.InternalUnicodeFormat);
                        reader.Close();
                    }

                    int articleNumb1 = txServer.Find(ConstParams.ConBidTx130ArticleNumb);
                    if (articleNumb1 != -1)
                    {
                        // Selects the single character just before the match, which is compared
                        // with the fix text.
                        txServer.Select(articleNumb1 - 1, 1);
                        // The replacement is skipped when that preceding character equals
                        // ConBidTx130ArticleNumbFix.
                        if (txServer.Selection.Text != ConstParams.ConBidTx130ArticleNumbFix)
                        {
                            int findLength = ConstParams.ConBidTx130ArticleNumb.Length;
                            txServer.Select(articleNumb1, findLength);
                            txServer.Selection.Text = txServer.Selection.Text.Replace(ConstParams.ConBidTx130ArticleNumb, ConstParams.ConBidTx130ArticleNumbFix);
                        }
                    }

                    txServer.Save(prjFileInfo.BaseDir + ConstParams.BidTx123, StreamType.InternalUnicodeFormat);
                }
            }
        }

        /**
         *  BidTx132.tx 中的插入点 process
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_32(BidderFileInfo prjFileInfo)
        {
            // In the BidTx123 file, this runs only when ConBidTx132ArticleNumb is present and
            // ConBidTx132LPSubsectors is absent. It replaces the first with its fix text and
            // inserts a read-only blue application field near the end of that text.
            using (var txServer = new ServerTextControl())
            {
                if (txServer.Create())
                {
                    using (var reader = new FileStream(prjFileInfo.BaseDir + ConstParams.BidTx123, FileMode.Open, FileAccess.ReadWrite))
                    {
                        txServer.Load(reader, StreamType.InternalUnicodeFormat);
                        reader.Close();
                    }

                    int articleNumb = txServer.Find(ConstParams.ConBidTx132ArticleNumb);

                    // Both searches run before any edit, so the condition reflects the document as
                    // it was loaded.
                    int lpSubsectors = txServer.Find(ConstParams.ConBidTx132LPSubsectors);

                    if (articleNumb != -1 && lpSubsectors == -1)
                    {
                        int length = ConstParams.ConBidTx132ArticleNumb.Length;
                        txServer.Select(articleNumb, length);
                        txServer.Selection.Text = txServer.Selection.Text.Replace(ConstParams.ConBidTx132ArticleNumb,
                            ConstParams.ConBidTx132ArticleNumbFix);
                        // Example: a match at 50 with a 10-character fix text gives input position
                        // 59. That is one character before the end of the replacement, so the
                        // field goes in ahead of its last character.
                        txServer.InputPosition = new TXTextControl.InputPosition(articleNumb + ConstParams.ConBidTx132ArticleNumbFix.Length - 1);
                        // The field is built as FormattedText with its text, its content and two
                        // parameters, the first of which is reused as the field's Name.
                        var bidTx132TextField = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.FormattedText, ConstParams.ConBidTx132TextFieldText,
                            ConstParams.ConBidTx132TextFieldContent, new string[]
                            {
                                    ConstParams.ConBidTx132TextFieldContentParams,
                                    ConstParams.ConBidTx132TextFieldComment
                            });
                        bidTx132TextField.Editable = false;
                        bidTx132TextField.Name = ConstParams.ConBidTx132TextFieldContentParams;
                        bidTx132TextField.DoubledInputPosition = true;

                        var bidTx132AddResult = txServer.TextFields.Add(bidTx132TextField);
                        // When Add returns false no colouring is applied, but the document is
                        // still saved below.
                        if (bidTx132AddResult)
                        {
                            // The selection starts one character before the field's Start and
                            // spans its Length, so the field text is coloured blue.
                            txServer.Select(bidTx132TextField.Start - 1, bidTx132TextField.Length);
                            txServer.Selection.ForeColor = System.Drawing.Color.Blue;
                        }
                    }
                    txServer.Save(prjFileInfo.BaseDir + ConstParams.BidTx123, StreamType.InternalUnicodeFormat);
                }
            }
        }

        /**
         * BidTx1.35.tx 中的子插入点 process
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_35(BidderFileInfo prjFileInfo)
        {
            // Runs in the BidTx123 file only when it contains ConBidTx135LPSubsectors and a target
            // whose text is ConBidTx123PriceListText. Two non-deletable targets are added to
            // bracket a region, and the text between them is replaced with StrPriceBoxReplace.
            using (var txServer = new ServerTextControl())
            {
                if (txServer.Create())
                {
                    using (var reader = new FileStream(prjFileInfo.BaseDir + ConstParams.BidTx123, FileMode.Open, FileAccess.ReadWrite))
                    {
                        txServer.Load(reader, StreamType.InternalUnicodeFormat);
                        reader.Close();
                    }

                    int lpSubsectors = txServer.Find(ConstParams.ConBidTx135LPSubsectors);

                    var priceListTarget = txServer.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(m => m.Text.Trim() == ConstParams.ConBidTx123PriceListText);
                    if (lpSubsectors != -1 && priceListTarget != null)
                    {
                        // Example: a match at 300 with a 14-character search string gives 315, one
                        // character past the end of the match.
                        var position = lpSubsectors + ConstParams.ConBidTx135LPSubsectors.Length + 1;
                        txServer.InputPosition = new TXTextControl.InputPosition(position);
                        txServer.Selection.Text = string.Empty;

                        var target1 = new DocumentTarget(ConstParams.StrPriceBoxFlag);
                        target1.Deleteable = false;
                        // target1 is added at the input position before the placeholder is typed,
                        // so the placeholder follows it.
                        txServer.DocumentTargets.Add(target1);

                        txServer.Selection.Text = ConstParams.CommonEmptyPlaceholder_9;

                        // priceListTarget.Start is read only after the first target and
                        // placeholder were inserted.
                        var preInputPosi = priceListTarget.Start - 4;
                        var target2 = new DocumentTarget(ConstParams.StrPriceAreaFlag);
                        target2.Deleteable = false;
                        txServer.InputPosition = new TXTextControl.InputPosition(preInputPosi);
                        txServer.Selection.Text = ConstParams.CommonEmptyPlaceholder_9;

                        // target2 was created earlier but is added only now, after the second
                        // placeholder, so it sits at the input position that follows that
                        // placeholder.
                        txServer.DocumentTargets.Add(target2);

                        // Example: with target1.Start = 315 and target2.Start = 900, the selection
                        // starts at 315 and spans 900 - 315 - 3 = 582 characters.
                        txServer.Select(target1.Start, target2.Start - target1.Start - 3);
                        txServer.Selection.Text = ConstParams.StrPriceBoxReplace;
                        // The save happens only inside this branch, so a document missing either
                        // anchor is left unchanged on disk.
                        txServer.Save(prjFileInfo.BaseDir + ConstParams.BidTx123, StreamType.InternalUnicodeFormat);
                    }
                }
            }
        }

        /**
         * BidTx1.36.tx 中的子插入点 process
         */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_36(BidderFileInfo prjFileInfo)
        {
            // Makes three edits to the BidTx123 file. The save happens only when both sub-price
            // targets exist, so otherwise the first two edits are dropped along with the control.
            using (var txServer = new ServerTextControl())
            {
                txServer.Create();
                using (var reader = new FileStream(prjFileInfo.BaseDir + ConstParams.BidTx123, FileMode.Open, FileAccess.ReadWrite))
                {
                    txServer.Load(reader, StreamType.InternalUnicodeFormat);
                    reader.Close();
                }

                string PriceAndUnitChinese = ConstParams.StrPriceAndUnitChinese;
                // chineseLength holds the match position, and chineseLength1 holds the length of
                // the searched text.
                var chineseLength = txServer.Find(PriceAndUnitChinese);
                if (chineseLength != -1)
                {
                    var chineseLength1 = PriceAndUnitChinese.Length;
                    txServer.Select(chineseLength, chineseLength1);
                    // The matched text is replaced in full by StrSubPriceContent.
                    txServer.Selection.Text = ConstParams.StrSubPriceContent;
                }

                // Only the first application field with matching trimmed text gets the new value.
                var subPriceField = txServer.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(m => m.Text.Trim() == ConstParams.StrSubPriceFieldText);
                if (subPriceField != null)
                {
                    subPriceField.Text = ConstParams.StrSubPriceFieldValue;
                }

                var subPriceStartTarget = txServer.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(m => m.Text.Trim() == ConstParams.StrSubPriceStartText);
                // subPriceEndTarget is only checked for presence, and no position from it is used.
                var subPriceEndTarget = txServer.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(m => m.Text.Trim() == ConstParams.StrSubPriceEndText);
                if (subPriceStartTarget != null && subPriceEndTarget != null)
                {
                    txServer.InputPosition = new TXTextControl.InputPosition(subPriceStartTarget.Start);
                    // A line break is inserted at the start target's position. The input position
                    // then follows it, which is where target1 is added.
                    txServer.Selection.Text = Environment.NewLine;

                    var target1 = new DocumentTarget(ConstParams.StrSubPriceBoxFlag);
                    target1.Deleteable = false;
                    txServer.DocumentTargets.Add(target1);

                    // Two placeholders separated by two line breaks are inserted, and target2 is
                    // added after them.
                    txServer.Selection.Text = ConstParams.CommonEmptyPlaceholder_9 + Environment.NewLine + Environment.NewLine + ConstParams.CommonEmptyPlaceholder_9;

                    var target2 = new DocumentTarget(ConstParams.StrSubPriceAreaFlag);
                    target2.Deleteable = false;
                    txServer.DocumentTargets.Add(target2);

                    // The section break goes one character before target2, so the text from there
                    // on starts on a new page.
                    txServer.InputPosition = new TXTextControl.InputPosition(target2.Start - 1);
                    txServer.Sections.Add(SectionBreakKind.BeginAtNewPage);

                    // This save sits inside the branch that needs both sub-price targets.
                    txServer.Save(prjFileInfo.BaseDir + ConstParams.BidTx123, StreamType.InternalUnicodeFormat);
                }
            }
        }
    }
}
