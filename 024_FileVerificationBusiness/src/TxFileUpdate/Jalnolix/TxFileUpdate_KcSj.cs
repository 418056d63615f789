/*
 * Edits the bid file "投标文件-1-5、技术标工程量及单价清单(固定综合单价清单).tx" in a bidder's base directory using TX
 * Text Control. Every method loads that file into a ServerTextControl, finds text by position,
 * replaces it and saves back to the same path. UpdateBidTx_1_5 swaps a "{{招标人代表}}" placeholder for
 * the bidder's FormatCode and inserts a blue, non-editable "DoubledInput" field. The other two
 * methods rewrite the representative and bidder lines, and UpdateBidTx_1_7 and
 * UpdateBidTx_1_7_1_15 both edit this same 1-5 file.
 */
using Aspose.Words;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.IO;
using System.Linq;
using TXTextControl;

namespace FileVerification.Business.TxFileUpdate.Jalnolix
{
    /// <summary>
    /// Has no state; all methods are static and each opens, edits and overwrites the file itself.
    /// </summary>
    public class TxFileUpdate_KcSj
    {
        public static void UpdateBidTx_1_5(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (var sourceStream = new FileStream(prjFileInfo.BaseDir + "投标文件-1-5、技术标工程量及单价清单(固定综合单价清单).tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(sourceStream, TXTextControl.StreamType.InternalUnicodeFormat);
                    sourceStream.Close();
                }
                //替换招标人代表
                var placeHolder = "{{招标人代表}}";
                int ph1 = tx.Find(placeHolder);
                var placeHolder2 = "{{总监理工程师}}";
                int ph2 = tx.Find(placeHolder2);
                // Acts only when the representative placeholder is present and "{{总监理工程师}}" is
                // absent; in every case the file is saved again unchanged or edited.
                if (ph1 != -1 && ph2 == -1)
                {
                    var len = placeHolder.Length;
                    tx.Select(ph1, len);
                    // The selection covers exactly the placeholder, so Replace turns it into
                    // FormatCode.
                    tx.Selection.Text = tx.Selection.Text.Replace(placeHolder, prjFileInfo.FormatCode);

                    // The field position is taken from the placeholder's old start, not from
                    // FormatCode's length: ph1 40 gives 40 + 7 - 1 = 46.
                    tx.InputPosition = new InputPosition(ph1 + "{{test:".Length - 1);
                    // The field is created with "DoubledInput" as its type, "test" as its text and
                    // two parameters, then marked non-editable with a doubled input position.
                    ApplicationField PrequalResult2 = new ApplicationField(ApplicationFieldFormat.MSWord | ApplicationFieldFormat.Heiler | ApplicationFieldFormat.MSWordTOC, "DoubledInput", "test", new string[2] { "DoubledInput", "编码：" });
                    {
                        PrequalResult2.Editable = false;
                        PrequalResult2.Name = "DoubledInput";
                        PrequalResult2.DoubledInputPosition = true;
                    }

                    if (tx.TextFields.Add(PrequalResult2))
                    {
                        // Colouring happens only if Add accepts the field; the selection begins
                        // one character before the field's Start.
                        tx.Select(PrequalResult2.Start - 1, PrequalResult2.Length);
                        tx.Selection.ForeColor = System.Drawing.Color.Blue;
                    }
                }
                tx.Save(prjFileInfo.BaseDir + "投标文件-1-5、技术标工程量及单价清单(固定综合单价清单).tx", TXTextControl.StreamType.InternalUnicodeFormat);
            }
        }
        /// <summary>
        /// Despite its name, this reads and writes the 1-5 file.
        /// </summary>
        public static void UpdateBidTx_1_7(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (var sourceStream = new FileStream(prjFileInfo.BaseDir + "投标文件-1-5、技术标工程量及单价清单(固定综合单价清单).tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(sourceStream, TXTextControl.StreamType.InternalUnicodeFormat);
                    sourceStream.Close();
                }
                //替换投标人代表、投标人代表职务、公司名称
                var placeHolder1 = "投标人代表：（参加开标人，签字）";
                int ph1 = tx.Find(placeHolder1);
                // The replacement is made only when Find locates the text.
                if (ph1 != -1)
                {
                    tx.Select(ph1, placeHolder1.Length);
                    // Keeps the label and appends a signature blank plus an indented "职务" line on
                    // a new line.
                    tx.Selection.Text = "投标人代表：（参加开标人，签字）_____" + Environment.NewLine + "             职务：_________";
                }

                var placeHolder2 = "投    标    人：";
                int ph2 = tx.Find(placeHolder2);
                // Each replacement is skipped independently when its label is not found, and the
                // file is saved either way.
                if (ph2 != -1)
                {
                    tx.Select(ph2, placeHolder2.Length);
                    tx.Selection.Text = "投    标    人：__________";
                }
                tx.Save(prjFileInfo.BaseDir + "投标文件-1-5、技术标工程量及单价清单(固定综合单价清单).tx", TXTextControl.StreamType.InternalUnicodeFormat);
            }
        }

        /// <summary>
        /// Applies the same two-form "(签字)" replacement to the 1-5 file and always saves.
        /// </summary>
        public static void UpdateBidTx_1_7_1_15(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (var sourceStream = new FileStream(prjFileInfo.BaseDir + "投标文件-1-5、技术标工程量及单价清单(固定综合单价清单).tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(sourceStream, TXTextControl.StreamType.InternalUnicodeFormat);
                    sourceStream.Close();
                }
                //替换投标人代表（签字）

                var placeHolder1 = "投标人代表：_____";
                int ph1 = tx.Find(placeHolder1);
                if (ph1 > -1)
                {
                    var len = placeHolder1.Length;
                    tx.Select(ph1, len);
                    tx.Selection.Text = "投标人代表：_____(签字)";
                }
                else
                {
                    placeHolder1 = "投标人代表：（参加开标人，";
                    ph1 = tx.Find(placeHolder1);
                    var placeHolder2 = "签字）_______";
                    var ph2 = tx.Find(placeHolder2);
                    // Both fragments must be found in order and under 30 characters apart; the
                    // selection runs from the first fragment through the end of the second.
                    if (ph1 > -1 && ph2 > -1 && ph2 > ph1 && ph2 - ph1 < 30)
                    {
                        var len = ph2 - ph1 + placeHolder2.Length;
                        tx.Select(ph1, len);
                        tx.Selection.Text = "投标人代表：_____(签字)";
                    }
                }
                tx.Save(prjFileInfo.BaseDir + "投标文件-1-5、技术标工程量及单价清单(固定综合单价清单).tx", TXTextControl.StreamType.InternalUnicodeFormat);
            }
        }
    }
}
