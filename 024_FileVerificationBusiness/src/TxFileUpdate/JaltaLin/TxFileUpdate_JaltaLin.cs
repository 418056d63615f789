/*
 * Each method loads one .tx document from the bidder's BaseDir into its own ServerTextControl,
 * edits it, and saves it back to the same path in the same internal Unicode format. The edits are
 * small template changes: replacing or underlining text, deleting or inserting the "{到此为止" marker,
 * adding a page section with content loaded from embedded bytes, renaming merge-field parameters,
 * and inserting a new merge field. No state is shared between the methods; they interact only
 * through the files. Order matters on 式样1-23授权书.tx: once UpdateBidTx_1_23 has inserted "{到此为止}",
 * UpdateBidTx_1_32 finds it and leaves the document unchanged.
 */
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using TXTextControl;

namespace FileVerification.Business.TxFileUpdate.JaltaLin
{
    /// <summary>
    /// Static, stateless collection of in-place template updates; every method needs BaseDir to
    /// contain the named .tx file, because the file is opened with FileMode.Open.
    /// </summary>
    public class TxFileUpdate_JaltaLin
    {
        /// <summary>
        /// Under the "项目经理" target, replaces the three XMJLXM merge fields with a dash line and
        /// underlines the label and phone areas; it saves only when that target exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateTx_3_08(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx_gs_bid = new ServerTextControl())
            {
                // Create must run before Load so the server-side control has an instance to load
                // into.
                tx_gs_bid.Create();
                using (FileStream fdoc = new FileStream(prjFileInfo.BaseDir + "/文档模版.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    tx_gs_bid.Load(fdoc, StreamType.InternalUnicodeFormat);
                    fdoc.Close();
                }
                if (tx_gs_bid.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "项目经理") != null)
                {
                    List<ApplicationField> applicationFields_gs_bid = tx_gs_bid.ApplicationFields.Cast<ApplicationField>().ToList();
                    var prejl_gs_bid = applicationFields_gs_bid.FirstOrDefault(x => x.Name == "XMJLXM*MERGEFIELD");
                    var prejl1_gs_bid = applicationFields_gs_bid.FirstOrDefault(x => x.Name == "XMJLXM1*MERGEFIELD");
                    var prejl2_gs_bid = applicationFields_gs_bid.FirstOrDefault(x => x.Name == "XMJLXM2*MERGEFIELD");
                    // Field Start is one-based while Select takes zero-based positions, so
                    // subtracting one gives the selection start; it is read before the fields are
                    // removed.
                    int idx_gs_bid = prejl_gs_bid.Start - 1;
                    tx_gs_bid.ApplicationFields.Remove(prejl_gs_bid);
                    tx_gs_bid.ApplicationFields.Remove(prejl1_gs_bid);
                    tx_gs_bid.ApplicationFields.Remove(prejl2_gs_bid);
                    // 代理人
                    tx_gs_bid.Select(idx_gs_bid, 3);
                    tx_gs_bid.Selection.Text = "———";
                    // Underlines as many characters as "被授权人（代理人）" has, nine, starting at the same
                    // position that received the dashes.
                    tx_gs_bid.Select(idx_gs_bid, "被授权人（代理人）".Length);
                    tx_gs_bid.Selection.Underline = FontUnderlineStyle.Single;
                    // 手机
                    tx_gs_bid.Select(idx_gs_bid + "被授权人（代理人）：——————    手机：".Length, "—————".Length);
                    tx_gs_bid.Selection.Underline = FontUnderlineStyle.Single;
                    tx_gs_bid.Save(prjFileInfo.BaseDir + "/文档模版.tx", StreamType.InternalUnicodeFormat);
                }
            }
        }

        /// <summary>
        /// Deletes the first "{到此为止" found from the "项目经理" target onward in 文档模版.tx, saving only
        /// when the target exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateTx_3_09(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx_gs_bid = new ServerTextControl())
            {
                tx_gs_bid.Create();
                using (FileStream fdoc = new FileStream(prjFileInfo.BaseDir + "/文档模版.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    tx_gs_bid.Load(fdoc, StreamType.InternalUnicodeFormat);
                    fdoc.Close();
                }
                DocumentTarget doctarget_gs_bid = tx_gs_bid
                  .DocumentTargets
                  .Cast<DocumentTarget>()
                  .FirstOrDefault(x => x.TargetName == "项目经理");
                if (doctarget_gs_bid != null)
                {
                    // The search starts at the target's position, so a marker earlier in the
                    // document is ignored; a lone "{" not followed by a quantifier is literal in a
                    // .NET regex, so the pattern matches the text as written.
                    int idx_gs_bid = tx_gs_bid.Find("{到此为止", doctarget_gs_bid.Start, FindOptions.UseRegularExpressions);
                    if (idx_gs_bid != -1)
                    {
                        int len = "{到此为止".Length;
                        tx_gs_bid.Select(idx_gs_bid, len);
                        // Assigning empty text to the selection deletes exactly the matched five
                        // characters.
                        tx_gs_bid.Selection.Text = "";
                    }
                    tx_gs_bid.Save(prjFileInfo.BaseDir + "/文档模版.tx", StreamType.InternalUnicodeFormat);
                }
            }
        }

        /// <summary>
        /// Inserts the "{到此为止}" marker after the legal-representative field name and appends a new
        /// page with preset content after the supplier seal label; it saves whether or not either
        /// target exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_23(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl txDoc_bid = new ServerTextControl())
            {
                txDoc_bid.Create();
                using (FileStream fdoc = new FileStream(prjFileInfo.BaseDir + "/式样1-23授权书.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    txDoc_bid.Load(fdoc, StreamType.InternalUnicodeFormat);
                    fdoc.Close();
                }
                DocumentTarget projInfoTarget_bid = txDoc_bid
                    .DocumentTargets
                    .Cast<DocumentTarget>()
                    .FirstOrDefault(x => x.TargetName == "电商招标采购项目投标文件");
                if (projInfoTarget_bid != null)
                {
                    string key_bid = "法定代表人姓名*MERGEFIELD";
                    // The key is escaped, so with UseRegularExpressions the "*" is matched
                    // literally and only the literal field name is found.
                    int idx_bid = txDoc_bid.Find(Regex.Escape(key_bid), projInfoTarget_bid.Start, FindOptions.UseRegularExpressions);
                    if (idx_bid != -1)
                    {
                        int len_bid = key_bid.Length;
                        // Places the caret right after the matched key so the inserted text
                        // follows it.
                        txDoc_bid.InputPosition = new InputPosition(idx_bid + len_bid);
                        // The newline puts the marker on its own line directly after the key.
                        txDoc_bid.Selection.Text = Environment.NewLine + "{到此为止}";
                    }
                }
                DocumentTarget gysfjqz_bid = txDoc_bid
                    .DocumentTargets
                    .Cast<DocumentTarget>()
                    .FirstOrDefault(x => x.TargetName == "供应商（盖章）");
                if (gysfjqz_bid != null)
                {
                    string key_bid = "供应商单位名称（盖章）******";
                    // The key is escaped, so the trailing "******" matches literal asterisks
                    // and the match length equals key_bid.Length.
                    int idx_bid = txDoc_bid.Find(Regex.Escape(key_bid), gysfjqz_bid.Start, FindOptions.UseRegularExpressions);
                    if (idx_bid != -1)
                    {
                        int len_bid = key_bid.Length;
                        txDoc_bid.InputPosition = new InputPosition(idx_bid + len_bid);
                        // The section break is inserted at the caret just set, so the loaded
                        // content starts on a fresh page after the seal label.
                        txDoc_bid.Sections.Add(SectionBreakKind.BeginAtNewPage);
                        var bytes = Convert.FromBase64String("UlRGBTExMFSVCgEAAAAQAAAAgwa1AbdvoQZ5CQAAAAAPAAAACGIAAET9AAABAAIA/gAAAAQABAABAwAB////AAAACwA8okgmE0UDM7NMgAF2LwZwAABIAQAAAAAQAAAAEgAAAAcBAAAHAAAASAAAAGIAAAA0ASEA/////wAAAAAAAAAAAB0Af0b/////gzUOnKoPQ53w8AHg1ltKXhAQVF48iz8LLAcDE2akKcAaGRAUIDUMuoievmIKPeXrbAYAt6UJiMUAAJNvRcTMS1sEAAAAACA8ABAAWQAAAAAAAAAcoA4ZAGQAAADBsvjwr0dAmCW7zwAAAADYBmBTAAAA");
                        // Loading into Selection inserts the binary content at the current
                        // position, after the new section break, without replacing the whole
                        // document.
                        txDoc_bid.Selection.Load(bytes, BinaryStreamType.InternalUnicodeFormat);
                    }
                }
                txDoc_bid.Save(prjFileInfo.BaseDir + "/式样1-23授权书.tx", StreamType.InternalUnicodeFormat);
            }
        }

        /// <summary>
        /// Renames merge fields in 式样1-23授权书.tx by their second parameter, keeping the first
        /// parameter unchanged; documents without matching fields are saved unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_2_21(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl txDoc_bid = new ServerTextControl())
            {
                txDoc_bid.Create();
                using (FileStream fdoc = new FileStream(prjFileInfo.BaseDir + "/式样1-23授权书.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    txDoc_bid.Load(fdoc, StreamType.InternalUnicodeFormat);
                    fdoc.Close();
                }
                foreach (var field in txDoc_bid
                  .ApplicationFields
                  .Cast<ApplicationField>()
                  .Where(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "投标人授权代表*MERGEFIELD"))
                {
                    field.Text = "委托代理人";
                    // A new array is assigned, rather than editing an element, so the field
                    // receives the changed parameter list.
                    field.Parameters = new string[] { field.Parameters[0], "委托代理人*MERGEFIELD" };
                }
                foreach (var field in txDoc_bid
                  .ApplicationFields
                  .Cast<ApplicationField>()
                  .Where(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "日期*MERGEFIELD"))
                {
                    field.Text = "年   月   日";
                    field.Parameters = new string[] { field.Parameters[0], "年   月    日*MERGEFIELD" };
                }
                txDoc_bid.Save(prjFileInfo.BaseDir + "/式样1-23授权书.tx", StreamType.InternalUnicodeFormat);
            }
        }

        /// <summary>
        /// Renames the first "保证期内" to "质保期内" and inserts a read-only blue merge field after it,
        /// only when the marker "{到此为止}" is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_32(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl txDoc_bid = new ServerTextControl())
            {
                txDoc_bid.Create();
                using (FileStream fdoc = new FileStream(prjFileInfo.BaseDir + "/式样1-23授权书.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    txDoc_bid.Load(fdoc, StreamType.InternalUnicodeFormat);
                    fdoc.Close();
                }
                // Both searches scan the whole document; -1 means not found.
                int idx_bid = txDoc_bid.Find("保证期内");
                int idx_gs_bid = txDoc_bid.Find("{到此为止}");
                // Once the marker has been inserted, this step is skipped, so repeated runs do not
                // add the field again.
                if (idx_bid != -1 && idx_gs_bid == -1)
                {
                    int len_bid = "保证期内".Length;
                    txDoc_bid.Select(idx_bid, len_bid);
                    txDoc_bid.Selection.Text = txDoc_bid.Selection.Text.Replace("保证期内", "质保期内");
                    // This is the position just after the last character of "质保期内", so the
                    // field is inserted after the word.
                    txDoc_bid.InputPosition = new InputPosition(idx_bid + "质保期内".Length);
                    // Format, type name, text and a two-element parameter list follow the same
                    // [name, "…*MERGEFIELD"] shape that UpdateBidTx_2_21 matches on.
                    var textField_bjsj_bid = new ApplicationField(ApplicationFieldFormat.MSWord, "MERGEFIELD", "保证金金额3*MERGEFIELD", new string[] { "投保金额3", "保证金金额3*MERGEFIELD" });
                    textField_bjsj_bid.Editable = false;
                    textField_bjsj_bid.Name = "投保金额3";
                    // Lets the caret stop both just before and just after the field, so text can
                    // be typed next to it.
                    textField_bjsj_bid.DoubledInputPosition = true;
                    // Add reports success; only a field that was actually inserted is recolored.
                    if (txDoc_bid.TextFields.Add(textField_bjsj_bid))
                    {
                        // Start is one-based, so Start - 1 selects the field's text from its first
                        // character.
                        txDoc_bid.Select(textField_bjsj_bid.Start - 1, textField_bjsj_bid.Length);
                        txDoc_bid.Selection.ForeColor = System.Drawing.Color.Blue;
                    }
                }
                txDoc_bid.Save(prjFileInfo.BaseDir + "/式样1-23授权书.tx", StreamType.InternalUnicodeFormat);
            }
        }
    }
}
