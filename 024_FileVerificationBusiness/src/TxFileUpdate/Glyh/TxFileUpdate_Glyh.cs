/*
 * Rewrites the signature area of the fixed-format bid file "投标文件-2-9、已标价工程量清单附录-2.tx" in a
 * bidder's base directory using a TX Text Control ServerTextControl. Each method loads the file,
 * finds labels by text and replaces them, then overwrites the file at the same path.
 * UpdateBidTx_2_9 also rebuilds a non-deletable "MarkForBidInfo" target holding a fixed note. It
 * can also copy the span before a closing sentence out of the same-named file in DyOldDir and
 * insert it at a target named "注释". UpdateBidTx_2_9_1_18 reduces two forms of the representative
 * label to one "(签字)" label.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TXTextControl;

namespace FileVerification.Business.TxFileUpdate.Glyh
{
    //固定格式文件类
    public class TxFileUpdate_Glyh
    {
        /// <summary>
        /// Only saves when the document contains a "MarkForBid" target; otherwise the label edits
        /// and the target removal made here are discarded.
        /// </summary>
        public static void UpdateBidTx_2_9(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                // FileMode.Open throws if the file does not exist, so the file must already be in
                // BaseDir.
                using (var sourceStream = new FileStream(prjFileInfo.BaseDir + "投标文件-2-9、已标价工程量清单附录-2.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(sourceStream, TXTextControl.StreamType.InternalUnicodeFormat);
                    sourceStream.Close();
                }
                //替换投标人代表、投标人代表职务、公司名称
                var placeHolder1 = "投标人代表：";
                // Find gives the label's character position, which Select pairs with the label's
                // length so only the label itself is swapped for the new two-line text.
                int ph1 = tx.Find(placeHolder1);
                tx.Select(ph1, placeHolder1.Length);
                tx.Selection.Text = "投标人代表：__________" + Environment.NewLine + "职务：__________";

                var placeHolder2 = "编标人：";
                int ph2 = tx.Find(placeHolder2);
                tx.Select(ph2, placeHolder2.Length);
                tx.Selection.Text = "编标人：__________";

                // Removes any existing target of this name; a new non-deletable one with the same
                // name is added again further down.
                var mark_bid = tx.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "MarkForBidInfo");
                if (mark_bid != null)
                {
                    tx.DocumentTargets.Remove(mark_bid);
                }

                //其他项
                byte[] forbid = null;
                //复制老文件里的标注内容（备用）
                if (!string.IsNullOrEmpty(prjFileInfo.DyOldDir))
                {
                    using (ServerTextControl txold = new ServerTextControl())
                    {
                        txold.Create();
                        using (var sourceStream = new FileStream(Path.Combine(prjFileInfo.DyOldDir, "投标文件-2-9、已标价工程量清单附录-2.tx"), FileMode.Open, FileAccess.ReadWrite))
                        {
                            txold.Load(sourceStream, TXTextControl.StreamType.InternalUnicodeFormat);
                            sourceStream.Close();
                        }

                        var oldmark_bid = txold.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "MarkForBidInfo");
                        if (oldmark_bid != null)
                        {
                            var end = txold.Find("所有规费、税金应由投标人自行考虑。");
                            if (end != -1)
                            {
                                // Starts one character after the target and stops short of the
                                // closing sentence: with Start 100 and end 200, the selection
                                // starts at 101 with length 200 - 1 - 100 - 2 = 97.
                                txold.Select(oldmark_bid.Start + 1, (end - 1 - oldmark_bid.Start - 2));
                                // Serializes the selection to bytes in the internal format so it
                                // can be loaded into the other control after this one is disposed.
                                txold.Selection.Save(out forbid, BinaryStreamType.InternalUnicodeFormat);
                            }
                        }
                    }
                }


                //最后放填充文字进去（这个设置不可编辑的目标对象，'复制与插入' 方法必须在最后执行）
                var mark_expense = tx.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "MarkForBid");
                if (mark_expense != null)
                {
                    if (forbid != null)
                    {
                        var mark_bidinfo = tx.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "注释");
                        // The older content is inserted only when a target named "注释" exists.
                        if (mark_bidinfo != null)
                        {
                            // A section break is added at the start of the "注释" target before the
                            // old bytes are loaded at that input position.
                            tx.InputPosition = new InputPosition(mark_bidinfo.Start);
                            tx.Sections.Add(SectionBreakKind.BeginAtNewLine);
                            tx.Selection.Load(forbid, BinaryStreamType.InternalUnicodeFormat);
                        }
                    }
                    var end_ = tx.Find("所有规费、税金应由投标人自行考虑。");
                    // Puts the input two characters before the closing sentence, where the new
                    // target is added and the note text is typed.
                    tx.InputPosition = new InputPosition(end_ - 2);
                    var mark_bid_ = new DocumentTarget("MarkForBidInfo");
                    {
                        mark_bid_.Deleteable = false;
                    }
                    tx.DocumentTargets.Add(mark_bid_);
                    tx.Selection.Text = "空格用“_”笔划替代，不可以为空。";
                    tx.Save(prjFileInfo.BaseDir + "投标文件-2-9、已标价工程量清单附录-2.tx", TXTextControl.StreamType.InternalUnicodeFormat);
                }
            }
        }

        /// <summary>
        /// Adds "(签字)" to the representative label, then saves, even when neither label form is
        /// found.
        /// </summary>
        public static void UpdateBidTx_2_9_1_18(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (var sourceStream = new FileStream(prjFileInfo.BaseDir + "投标文件-2-9、已标价工程量清单附录-2.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(sourceStream, StreamType.InternalUnicodeFormat);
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
                    // Both fragments must be found, in order and less than 30 characters apart, to
                    // count as one label; e.g. ph1 500 and ph2 513 give length 13 + 10 = 23,
                    // covering the label through its underscores.
                    if (ph1 > -1 && ph2 > -1 && ph2 > ph1 && ph2 - ph1 < 30)
                    {
                        var len = ph2 - ph1 + placeHolder2.Length;
                        tx.Select(ph1, len);
                        tx.Selection.Text = "投标人代表：_____(签字)";
                    }
                }

                tx.Save(prjFileInfo.BaseDir + "投标文件-2-9、已标价工程量清单附录-2.tx", StreamType.InternalUnicodeFormat);

            }
        }
    }
}
