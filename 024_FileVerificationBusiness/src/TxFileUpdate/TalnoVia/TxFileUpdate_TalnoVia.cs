/*
 * Rewrites passages of a bidder's document in place. Each public static method loads the file at
 * BaseDir plus FileNames.BidTxFile_name into its own server-side text control. It then locates
 * text by searching from named document targets, or finds application fields by their second
 * parameter, replaces or inserts content, and saves to the same path in OpenXML format. The
 * methods share no state and can run in any order, but each reloads and rewrites the whole file,
 * so their edits build up on disk. UpdateBidTx_3_18 and UpdateBidTx_3_19 save only when their
 * anchors are found.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TXTextControl;
using System.IO;
using System.Data;
using System.Drawing;

namespace FileVerification.Business.TxFileUpdate.TalnoVia
{
    public class TxFileUpdate_TalnoVia
    {
        #region 竞争性比选①
        /// <summary>
        ///  更新 投标文件-文件-3-9-竞争性比选① 【更新资质证书有效期】
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_3_9(BidderFileInfo prjFileInfo)
        {
            // The using block disposes the control after the save, so each call releases it before
            // returning.
            using (var tx = new TXTextControl.ServerTextControl())
            {
                // The control has to be created before Load is called on it.
                tx.Create();
                // The stream is disposed before Save writes to the same path; FileStream's default
                // sharing lets others only read, so saving while it is open would fail.
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + FileNames.BidTxFile_name, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, TXTextControl.StreamType.OpenXMLFormat);
                    inStream.Close();
                }

                // Targets are matched by exact name; if the target is missing, this step is
                // skipped without error.
                TXTextControl.DocumentTarget dt1 = tx.DocumentTargets.Cast<TXTextControl.DocumentTarget>().FirstOrDefault(x => x.TargetName == "1.1");
                if (dt1 != null)
                {
                    string find = "注册资本：";
                    // Searches from the target's start toward the end of the document.
                    // NoMessageBox suppresses the not-found dialog, and a miss returns -1.
                    var idx = tx.Find(find, dt1.Start, TXTextControl.FindOptions.NoMessageBox);
                    if (idx != -1)
                    {
                        var len = find.Length;
                        // Places the caret right after the label: a hit at 100 with the
                        // five-character label puts it at 105.
                        tx.InputPosition = new TXTextControl.InputPosition(idx + len);
                        // Nothing checks for an earlier insertion, so each run adds the line break
                        // and amount again.
                        tx.Selection.Text = Environment.NewLine + "600万元";
                    }
                }

                dt1 = tx.DocumentTargets.Cast<TXTextControl.DocumentTarget>().FirstOrDefault(x => x.TargetName == "3.1");
                if (dt1 != null)
                {
                    string find = "投标函附录";
                    var idx = tx.Find(find, dt1.Start, TXTextControl.FindOptions.NoMessageBox);
                    if (idx != -1)
                    {
                        var len = find.Length;
                        tx.InputPosition = new TXTextControl.InputPosition(idx + len);
                        // The page-starting section break goes in at the caret, and the fragment
                        // loaded next lands after it.
                        tx.Sections.Add(TXTextControl.SectionBreakKind.BeginAtNewPage);
                        // Embedded OpenXML fragment, inserted through the selection at the caret
                        // position.
                        var data = Convert.FromBase64String("DQooyOtQSCjI00DOtVAgufrRng==");
                        tx.Selection.Load(data, TXTextControl.BinaryStreamType.OpenXMLFormat);
                    }
                }

                // Saved on every call, even when neither target or label was found.
                tx.Save(prjFileInfo.BaseDir + FileNames.BidTxFile_name, TXTextControl.StreamType.OpenXMLFormat);
            }
        }
        /// <summary>
        ///  更新 投标文件-文件-3-84-竞争性比选① 【更新项目日期】
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_3_84(BidderFileInfo prjFileInfo)
        {
            using (var tx = new TXTextControl.ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + FileNames.BidTxFile_name, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, TXTextControl.StreamType.OpenXMLFormat);
                    inStream.Close();
                }

                // Matches every field whose second parameter is the tag. The null and length
                // checks keep a field with fewer parameters from throwing on index 1.
                foreach (TXTextControl.ApplicationField fld in tx.ApplicationFields.Cast<TXTextControl.ApplicationField>()
                                                            .Where(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "file_7-84"))
                {
                    fld.Text = "【续建工程】";
                    // Rebuilds the parameters as exactly two entries, keeping the first value and
                    // the tag so later runs can still find the field.
                    fld.Parameters = new string[] { fld.Parameters[0], "file_7-84" };
                }

                tx.Save(prjFileInfo.BaseDir + FileNames.BidTxFile_name, TXTextControl.StreamType.OpenXMLFormat);
            }
        }
        /// <summary>
        ///  更新 投标文件-文件-3-93-竞争性比选① 【更新时间2】
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_3_93(BidderFileInfo prjFileInfo)
        {
            using (var tx = new TXTextControl.ServerTextControl())
            {
                tx.Create();
                List<TXTextControl.ApplicationField> flds;
                TXTextControl.ApplicationField fld;
                TXTextControl.DocumentTarget dt1, dt2;

                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + FileNames.BidTxFile_name, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, TXTextControl.StreamType.OpenXMLFormat);
                    inStream.Close();
                }

                // The field list is built once, and both tag lookups below reuse it.
                flds = tx.ApplicationFields.Cast<TXTextControl.ApplicationField>().ToList();
                // Only the first field with each tag is updated here, unlike UpdateBidTx_3_84,
                // which updates all of them.
                fld = flds.FirstOrDefault(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "file_7-93-1");
                if (fld != null)
                {
                    fld.Text = "【xxxx年x月x日】";
                    fld.Parameters = new string[] { fld.Parameters[0], "file_7-93-1" };
                }

                fld = flds.FirstOrDefault(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "file_7-93-2");
                if (fld != null)
                {
                    fld.Text = "【xxxx年x月x日】";
                    fld.Parameters = new string[] { fld.Parameters[0], "file_7-93-2" };
                }

                // Targets 5.1 and 6 bound the search, so only a placeholder in the part between
                // them is changed.
                dt1 = tx.DocumentTargets.Cast<TXTextControl.DocumentTarget>().FirstOrDefault(x => x.TargetName == "5.1");
                dt2 = tx.DocumentTargets.Cast<TXTextControl.DocumentTarget>().FirstOrDefault(x => x.TargetName == "6");
                if (dt1 != null && dt2 != null)
                {
                    string find = "xxxx年x月x日";
                    var idx = tx.Find(find, dt1.Start, TXTextControl.FindOptions.NoMessageBox);
                    // Only the first hit after target 5.1 is considered; if it lies at or past
                    // target 6, nothing is replaced.
                    if (idx != -1 && idx < dt2.Start)
                    {
                        // The placeholder is nine characters long, so a hit at 200 selects 200
                        // through 208.
                        var len = "xxxx年x月x日".Length;
                        tx.Select(idx, len);
                        tx.Selection.Text = tx.Selection.Text.Replace("xxxx年x月x日", "【xxxx年x月x日】");
                    }
                }

                tx.Save(prjFileInfo.BaseDir + FileNames.BidTxFile_name, TXTextControl.StreamType.OpenXMLFormat);
            }
        }
        /// <summary>
        /// 更新 投标文件-文件-3-15-竞争性比选① 【公示截止日期】
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_3_15(BidderFileInfo prjFileInfo)
        {
            using (var tx = new TXTextControl.ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + FileNames.BidTxFile_name, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, TXTextControl.StreamType.OpenXMLFormat);
                    inStream.Close();
                }

                // Both labels are searched from the document start with the control's default find
                // options.
                var idx1 = tx.Find("截止日期+");
                var idx2 = tx.Find("截止时间+");
                // Proceeds only when the old label exists and the new one does not, so a second
                // run adds no second field.
                if (idx1 != -1 && idx2 == -1)
                {
                    var len = "截止日期+".Length;
                    tx.Select(idx1, len);
                    // Both labels are five characters long, so positions after the label do not
                    // shift.
                    tx.Selection.Text = tx.Selection.Text.Replace("截止日期+", "截止时间+");
                    // Sets the caret one character short of the label's end: with the label at
                    // 300, the field goes in at 304.
                    tx.InputPosition = new TXTextControl.InputPosition(idx1 + "截止时间+".Length - 1);
                    // The parameters use the same two-entry layout as the other fields: the tag
                    // first, then the placeholder text.
                    var f1 = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.Raw, StringExtension.Time_Fld_Name, "datetime", new string[] { "file_7-15", "【xxxx年x月x日 x x:x x】" });
                    // The field is locked against user edits. DoubledInputPosition gives the caret
                    // a separate position on each side of the field.
                    f1.Editable = false;
                    f1.Name = "file_7-15";
                    f1.DoubledInputPosition = true;
                    // If Add returns false, the colouring is skipped but the relabelled text is
                    // still saved.
                    if (tx.TextFields.Add(f1))
                    {
                        // A text field's Start is one-based, so subtracting one gives the
                        // zero-based selection start for the field's span.
                        tx.Select(f1.Start - 1, f1.Length);
                        tx.Selection.ForeColor = Color.Blue;
                    }
                }
                tx.Save(prjFileInfo.BaseDir + FileNames.BidTxFile_name, TXTextControl.StreamType.OpenXMLFormat);
            }
        }
        /// <summary>
        /// 更新 投标文件-文件-3-18-竞争性比选① 【投标企业名称】
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_3_18(BidderFileInfo prjFileInfo)
        {
            using (var tx = new TXTextControl.ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + FileNames.BidTxFile_name, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, TXTextControl.StreamType.OpenXMLFormat);
                    inStream.Close();
                }

                // The target list is built once and searched twice.
                List<TXTextControl.DocumentTarget> dts = tx.DocumentTargets.Cast<TXTextControl.DocumentTarget>().ToList();
                TXTextControl.DocumentTarget dt1 = dts.FirstOrDefault(x => x.TargetName == "7.1");
                TXTextControl.DocumentTarget dt2 = dts.FirstOrDefault(x => x.TargetName == "7.32");
                if (dt1 != null && dt2 != null)
                {
                    string find = "可乐销售公司";
                    var idx = tx.Find(find, dt1.Start, TXTextControl.FindOptions.NoMessageBox);
                    if (idx != -1)
                    {
                        // The search begins at target 7.1, so its first hit after that target is
                        // tested; if that hit lies at or beyond 7.32, nothing in this method
                        // replaces it.
                        if (idx > dt1.Start && idx < dt2.Start)
                        {
                            var len = find.Length;
                            tx.Select(idx, len);
                            tx.Selection.Text = "【可乐销售公司】";
                        }
                    }
                    // The save sits inside the target check, so the file is not rewritten when
                    // either target is missing.
                    tx.Save(prjFileInfo.BaseDir + FileNames.BidTxFile_name, TXTextControl.StreamType.OpenXMLFormat);
                }
            }
        }
        /// <summary>
        /// 更新 投标文件-文件-3-19-竞争性比选① 【增加投标单位】
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_3_19(BidderFileInfo prjFileInfo)
        {
            using (var tx = new TXTextControl.ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + FileNames.BidTxFile_name, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, TXTextControl.StreamType.OpenXMLFormat);
                    inStream.Close();
                }
                // Matches the exact sentence, including the space after "4.". The replacement
                // drops that space, so a later run finds no match.
                string data0 = "4. 本标段共有xxx个潜在投标人购买招标文件。";
                var idx = tx.Find(data0);
                if (idx != -1)
                {
                    var len = data0.Length;
                    tx.Select(idx, len);
                    tx.Selection.Text = "4.本标段共有xxx个潜在投标人购买招标文件,其中【示例单位甲】已支付1000.00元、到位金额0.00元";
                    // The save happens only when the sentence was found and replaced.
                    tx.Save(prjFileInfo.BaseDir + FileNames.BidTxFile_name, TXTextControl.StreamType.OpenXMLFormat);
                }
            }
        }
        #endregion
    }
}
