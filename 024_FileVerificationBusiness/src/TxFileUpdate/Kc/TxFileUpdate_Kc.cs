/*
 * Applies heading and caption edits to the document at BaseDir plus ConstHelper.TX.高标准农田施工; each
 * method loads it into a ServerTextControl, edits it and saves to the same path. UpdateBidTx_1_8
 * swaps the 赋分原则： label for the （四）评标办法及评审标准 heading and inserts a locked blue counter field after
 * it. UpdateBidTx_1_10 instead adds that heading on a new line after the schedule caption.
 * UpdateBidTx_1_10_2_26 replaces a schedule caption with 施工进度计划（另附）. Both heading methods first
 * check whether the heading exists, so whichever runs first makes the other skip its edit.
 */
using System;
using System.Linq;
using TXTextControl;
using System.IO;
using FileVerification.Common;
using System.Drawing;
using FileVerification.Model;

namespace FileVerification.Business.TxFileUpdate.Kc
{
    public class TxFileUpdate_Kc
    {
        /// <summary>
        /// 施工组织设计内容及评审标准
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateBidTx_1_8(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + ConstHelper.TX.高标准农田施工, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, StreamType.InternalUnicodeFormat);
                    inStream.Close();
                }


                int startPoint2 = tx.Find("赋分原则：");
                int endPoint2 = tx.Find("（四）评标办法及评审标准");

                // This runs only when the label exists and the heading does not, which keeps a
                // rerun from adding a second heading or field.
                if (startPoint2 != -1 && endPoint2 == -1)
                {
                    var targetStr = "赋分原则：";
                    // 选定文本
                    tx.Select(startPoint2, targetStr.Length);//查找到需要更正的内容

                    // The selection is exactly the label, so this yields just the heading. The
                    // input position then lands at the label start plus 11, for example 311 for a
                    // label at 300.
                    tx.Selection.Text = tx.Selection.Text.Replace(targetStr, "（四）评标办法及评审标准");

                    // 更改插入点位置以将其插入到查找的文本后方
                    tx.InputPosition = new InputPosition(startPoint2 + "（四）评标办法及评审标准".Length - 1);

                    // 创建一个文本域
                    ApplicationField textfield = new ApplicationField(
                        (ApplicationFieldFormat)7,
                        "AutomaticTextCounter()",
                        "CurrentValue",
                        new string[] { "施工组织设计内容及评审标准", "施工组织设计内容及评审标准" });

                    textfield.Editable = false;
                    textfield.Name = "施工组织设计内容及评审标准";
                    textfield.DoubledInputPosition = true;

                    // When Add fails nothing is coloured, but the changed heading is still saved.
                    if (tx.TextFields.Add(textfield))
                    {
                        // Start is one-based and Select is zero-based, hence the minus one before
                        // the field is coloured blue.
                        tx.Select(textfield.Start - 1, textfield.Length);
                        // 定义文本域的颜色
                        tx.Selection.ForeColor = System.Drawing.Color.Blue;
                    }

                }

                tx.Save(prjFileInfo.BaseDir + ConstHelper.TX.高标准农田施工, StreamType.InternalUnicodeFormat);
            }
        }


        /// <summary>
        /// 施工组织设计内容及评审标准
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateBidTx_1_10(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + ConstHelper.TX.高标准农田施工, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, StreamType.InternalUnicodeFormat);
                    inStream.Close();
                }

                var targetStr1 = "施工进度计划或施工网络图及说明";

                var startIndex = tx.Find(targetStr1);
                // The caption replacement is nested in this check. Once the heading exists, from
                // this method or from UpdateBidTx_1_8, 表1-2：施工进度计划 is left untouched as well.
                if (startIndex != -1 && tx.Find("（四）评标办法及评审标准") == -1)
                {
                    // 选定文本
                    tx.Select(startIndex, targetStr1.Length);//查找到需要更正的内容

                    tx.Selection.Text = "施工进度计划或施工网络图及说明" + Environment.NewLine + "（四）评标办法及评审标准";

                    var targetStr2 = "表1-2：施工进度计划";

                    var startIndex2 = tx.Find(targetStr2);
                    if (startIndex2 != -1)
                    {
                        // 选定文本
                        tx.Select(startIndex2, targetStr2.Length);//查找到需要更正的内容

                        tx.Selection.Text = "施工进度计划（另附）";
                    }
                    // The file is saved whenever the heading was added, whether or not the table
                    // caption was found.
                    tx.Save(prjFileInfo.BaseDir + ConstHelper.TX.高标准农田施工, StreamType.InternalUnicodeFormat);

                }

            }
        }


        /// <summary>
        /// 施工组织设计内容及评审标准
        /// 适配表格为2026
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateBidTx_1_10_2_26(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + ConstHelper.TX.高标准农田施工, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, StreamType.InternalUnicodeFormat);
                    inStream.Close();
                }

                var targetStr1 = "表1-2 施工进度计划";

                var startIndex = tx.Find(targetStr1);
                // This caption has a space, not the colon form 表1-2：施工进度计划 that UpdateBidTx_1_10
                // looks for.
                if (startIndex > -1)
                {
                    // 选定文本
                    tx.Select(startIndex, targetStr1.Length);//查找到需要更正的内容

                    tx.Selection.Text = "施工进度计划（另附）";
                }
                else
                {
                    targetStr1 = "（CB2023-G-";
                    startIndex = tx.Find(targetStr1);
                    var targetStr2 = "）";
                    var startIndex2 = tx.Find(targetStr2);

                    // The bracket comes from a separate search, so it counts only when it follows
                    // the code within 30 characters. For example, code at 40 and bracket at 52
                    // replace 13 characters.
                    if (startIndex > -1 && startIndex2 > -1 && startIndex2 > startIndex && (startIndex2 - startIndex) < 30)
                    {
                        // 选定文本
                        tx.Select(startIndex, startIndex2 - startIndex + targetStr2.Length);//查找到需要更正的内容

                        tx.Selection.Text = "施工进度计划（另附）";
                    }
                }
                // The file is saved whether or not anything was replaced.
                tx.Save(prjFileInfo.BaseDir + ConstHelper.TX.高标准农田施工, StreamType.InternalUnicodeFormat);
            }
        }
    }
}
