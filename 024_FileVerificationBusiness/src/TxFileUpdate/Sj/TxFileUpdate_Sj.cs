/*
 * Edits the document at BaseDir plus ConstHelper.TX.施工组织设计; each method loads it into a
 * ServerTextControl, changes text and writes it back to the same path. UpdateBidTx_1_11 turns the
 * layout-and-schedule label ending in a colon into the （四）评标办法及评审标准 heading, followed by a locked
 * counter field. UpdateBidTx_1_13 appends that heading on a new line after the schedule caption
 * and renames the table caption. UpdateBidTx_1_13_2_32 replaces the schedule caption alone. Both
 * heading methods stop when the heading is present, so running one makes the other skip its
 * heading edit.
 */
using System;
using System.Linq;
using TXTextControl;
using System.IO;
using FileVerification.Common;
using System.Drawing;
using FileVerification.Model;

namespace FileVerification.Business.TxFileUpdate.Sj
{
    public class TxFileUpdate_Sj
    {

        /// <summary>
        /// 施工组织设计内容及评审标准
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateBidTx_1_11(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + ConstHelper.TX.施工组织设计, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, StreamType.InternalUnicodeFormat);
                    inStream.Close();
                }


                int startPoint2 = tx.Find("施工平面布置图、施工进度计划或施工网络图及说明：");
                int endPoint2 = tx.Find("（四）评标办法及评审标准");

                // The heading check keeps a second run from inserting another heading and field.
                if (startPoint2 != -1 && endPoint2 == -1)
                {
                    var targetStr = "施工平面布置图、施工进度计划或施工网络图及说明：";
                    // 选定文本
                    tx.Select(startPoint2, targetStr.Length);//查找到需要更正的内容

                    // The selection is the full label, so the result is just the heading. The
                    // input position comes from the heading's 12 characters, for example 511 for a
                    // label at 500.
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

                    // If Add fails no colour is applied, though the heading change is still saved.
                    if (tx.TextFields.Add(textfield))
                    {
                        // TextField.Start is one-based and Select is zero-based, hence the minus
                        // one; this turns the field's text blue.
                        tx.Select(textfield.Start - 1, textfield.Length);
                        // 定义文本域的颜色
                        tx.Selection.ForeColor = System.Drawing.Color.Blue;
                    }

                }

                tx.Save(prjFileInfo.BaseDir + ConstHelper.TX.施工组织设计, StreamType.InternalUnicodeFormat);
            }
        }


        /// <summary>
        /// 施工组织设计内容及评审标准
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateBidTx_1_13(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + ConstHelper.TX.施工组织设计, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, StreamType.InternalUnicodeFormat);
                    inStream.Close();
                }

                var targetStr1 = "施工进度计划或施工网络图及说明";

                var startIndex = tx.Find(targetStr1);
                // The whole edit, caption rename included, is skipped once the heading exists.
                // This caption is part of the longer UpdateBidTx_1_11 label, so the match can land
                // inside it.
                if (startIndex > -1 && tx.Find("（四）评标办法及评审标准") == -1)
                {
                    // 选定文本
                    tx.Select(startIndex, targetStr1.Length);//查找到需要更正的内容

                    tx.Selection.Text = "施工进度计划或施工网络图及说明" + Environment.NewLine + "（四）评标办法及评审标准";

                    var targetStr2 = "表1-2：施工进度计划";

                    var startIndex2 = tx.Find(targetStr2);
                    // The document is saved only inside this branch, so without 表1-2：施工进度计划 the
                    // added heading is discarded.
                    if (startIndex2 > -1)
                    {
                        // 选定文本
                        tx.Select(startIndex2, targetStr2.Length);//查找到需要更正的内容

                        tx.Selection.Text = "施工进度计划（另附）";
                        tx.Save(prjFileInfo.BaseDir + ConstHelper.TX.施工组织设计, StreamType.InternalUnicodeFormat);
                    }

                }

            }
        }


        /// <summary>
        /// 施工组织设计内容及评审标准
        /// 适配表格高度2.32
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateBidTx_1_13_2_32(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + ConstHelper.TX.施工组织设计, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, StreamType.InternalUnicodeFormat);
                    inStream.Close();
                }

                var targetStr1 = "表1-2：施工进度计划";

                var startIndex = tx.Find(targetStr1);
                // This uses the colon caption form; when it is absent, a parenthesised code
                // starting with （CB2023-G- is replaced instead.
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

                    // The separately found bracket is accepted only if it follows the code start
                    // by fewer than 30 characters. For example, code at 80 and bracket at 101
                    // replace 22 characters.
                    if (startIndex > -1 && startIndex2 > -1 && startIndex2 > startIndex && (startIndex2 - startIndex) < 30)
                    {
                        // 选定文本
                        tx.Select(startIndex, startIndex2 - startIndex + targetStr2.Length);//查找到需要更正的内容

                        tx.Selection.Text = "施工进度计划（另附）";
                    }
                }
                // The file is saved even when neither caption matched.
                tx.Save(prjFileInfo.BaseDir + ConstHelper.TX.施工组织设计, StreamType.InternalUnicodeFormat);
            }
        }
    }
}
