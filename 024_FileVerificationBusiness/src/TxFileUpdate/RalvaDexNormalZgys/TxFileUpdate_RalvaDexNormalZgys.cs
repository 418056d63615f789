/*
 * A single static method loads BaseDir plus RalvaDexNormalZgys into a ServerTextControl and, when
 * one token is present and a combined token is absent, renames the token. It then inserts a named,
 * read-only application field at the caret and colours it blue, and saves the document back to the
 * same path. The steps follow UpdateTxBid_2_9 except for where the caret is placed before the
 * field is inserted.
 */
using FileVerification.Model;
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using TXTextControl;


namespace FileVerification.Business.TxFileUpdate.RalvaDexNormalZgys
{
    public class TxFileUpdate_RalvaDexNormalZgys
    {
        /// <summary>
        /// 1.5.响应文件第11页，投标人姓名处填写了当地相关部门签字不规范。
        /// 注意：在上文件检测报告中文本检测结果中备注处提示：请将招投标环节相关人员上传法定代表人身份证正反面，身份证映像件查验检测结果：投标人及技术负责人以外的其它领款授权人授权委托书处的领款授权人序号为【(插入字段框为字符型：BidderName_6_AuthPerson_IdCard)】的人员身份证为数字证明，无法进行比对，请人工阅读核实。
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_5_11(BidderFileInfo prjFileInfo)
        {
            using (var reviser = new ServerTextControl()) 
            {
                // Create must run before the document can be loaded; the stream is closed right
                // after loading so that Save can overwrite the same file.
                reviser.Create();
                using (FileStream stream = new FileStream(prjFileInfo.BaseDir + ConstPool.RalvaDexNormalZgys, FileMode.Open, FileAccess.ReadWrite))
                {
                    reviser.Load(stream, StreamType.WordprocessingML);
                    stream.Close();
                }
                var idFieldStart = reviser.Find("I1d3C5");
                var authPersonIDFieldStart = reviser.Find("B1t3N5" + "an_E6Ti");
                // If the first token is missing or the combined token already exists, only an
                // unchanged save follows.
                if (idFieldStart !=  -1 && authPersonIDFieldStart == -1)
                {
                    reviser.Select(idFieldStart, "I1d3C5".Length);
                    // Both tokens have six characters, so the swap leaves all later positions
                    // where they were.
                    reviser.Selection.Text = reviser.Selection.Text.Replace("I1d3C5", "B1t3N5");
                    // The caret lands one position before the end of the replaced token. For
                    // example, a token at 100 gives 105.
                    reviser.InputPosition = new InputPosition(idFieldStart + "B1t3N5".Length-1);
                    ApplicationField authPerson = new ApplicationField(
                                (ApplicationFieldFormat)7
                                , "但是损坏了"
                                , ""
                                , new string[] { "0_uB1t3N5an_E6Ti", "" }
                            );

                    // The read-only flag, name and DoubledInputPosition are set before Add, so the
                    // field goes in with them.
                    authPerson.Editable = false;
                    authPerson.Name = "0_uB1t3N5an_E6Ti";
                    authPerson.DoubledInputPosition = true;
                    // Colouring happens only when Add reports that the field was inserted.
                    if (reviser.TextFields.Add(authPerson))
                    {
                        reviser.Select(authPerson.Start - 1, authPerson.Length);
                        reviser.Selection.ForeColor = System.Drawing.Color.Blue;
                    };
                }
                // The save runs on every path and overwrites the source file.
                reviser.Save(prjFileInfo.BaseDir + ConstPool.RalvaDexNormalZgys, StreamType.WordprocessingML);
            }
        }
    }
}
