/*
 * Opens saved TX Text Control documents from a bidder's base directory, edits them in place and
 * saves them back in the internal Unicode format. Each public method is independent. Each one
 * builds a path from the base directory and an entry in the dictionary from
 * TxNumberUtil.GetTxNumberDic(), loads that file into a ServerTextControl, applies one edit, and
 * writes the result back over the same file. The methods check for the inserted text before
 * editing, so running one twice does not insert the same content twice.
 */
using System;
using System.IO;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using TXTextControl;

namespace FileVerification.Business.TxFileUpdate.KcSj
{
    /// <summary>
    /// 开原矿山附件模板更新
    /// </summary>
    public class TxFileUpdate_KcSj
    {
        /// <summary>
        /// 标段08 招标文件
        /// 采购人在招标文件中添加说明
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateTx_1_90(BidderFileInfo prjFileInfo)
        {
            // The ServerTextControl is disposed when this block ends, after the save.
            using (var serverTextControl = new ServerTextControl())
            {
                // Create must run before Load or any other call on the control.
                serverTextControl.Create();
                var zbgg_tx_file = prjFileInfo.BaseDir + TxNumberUtil.GetTxNumberDic()["1_90"].text;
                using (FileStream fsSource = new FileStream(zbgg_tx_file, FileMode.Open, FileAccess.ReadWrite))
                {
                    // The file stream is read fully here and closed, so the later Save by path can
                    // overwrite the same file.
                    serverTextControl.Load(fsSource, TXTextControl.StreamType.InternalUnicodeFormat);
                    fsSource.Close();
                }

                // The table edit depends on a document target named prjSection. If the target is
                // missing, nothing is changed and nothing is saved.
                var prjSection = serverTextControl.DocumentTargets.Cast<TXTextControl.DocumentTarget>().FirstOrDefault(x => x.TargetName == "prjSection");
                if (prjSection != null)
                {
                    serverTextControl.InputPosition = new InputPosition(prjSection.Start);
                    // GetItem with no argument returns the table at the current input position,
                    // which was just moved to the start of the target.
                    var myTable = serverTextControl.Tables.GetItem();
                    if (myTable != null)
                    {
                        myTable.Select();
                        // This is the guard against repeating the edit. If the table text already
                        // holds the dictionary's info string, no rows are added, but the file is
                        // still saved.
                        if (!serverTextControl.Selection.Text.Contains(TxNumberUtil.GetTxNumberDic()["1_90"].info))
                        {
                            // This collapses the whole-table selection before the rows are
                            // inserted.
                            serverTextControl.Selection.Length = 0;
                            // Two rows are added, and the code below fills rows 2 and 3 as if they
                            // were the new ones.
                            myTable.Rows.Add(TableAddPosition.After, 2);

                            var row2_col1 = myTable.Cells[2, 1];
                            row2_col1.Text = "序号";
                            row2_col1.Select();
                            serverTextControl.Selection.Bold = true;

                            var row2_col2 = myTable.Cells[2, 2];
                            row2_col2.Text = TxNumberUtil.GetTxNumberDic()["1_90"].info;
                            row2_col2.Select();
                            serverTextControl.Selection.Bold = true;

                            var row2_col3 = myTable.Cells[2, 3];
                            row2_col3.Text = "条款号";
                            row2_col3.Select();
                            // Only the clause-number cell is centred and set to non-bold. The
                            // first two cells are made bold.
                            serverTextControl.Selection.Bold = false;
                            serverTextControl.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Center;

                            var row3_col3 = myTable.Cells[3, 3];
                            row3_col3.Text = "2.2.4";
                            row3_col3.Select();
                            serverTextControl.Selection.Bold = false;
                            serverTextControl.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Center;

                            // This merges column 2 across rows 2 to 3 and then column 1 across the
                            // same rows, so each header cell spans both new rows.
                            myTable.Select(2, 2, 3, 2);
                            myTable.MergeCells();
                            myTable.Select(2, 1, 3, 1);
                            myTable.MergeCells();
                        }
                        serverTextControl.Save(zbgg_tx_file, TXTextControl.StreamType.InternalUnicodeFormat);
                    }
                }
            }
        }
        /// <summary>
        /// 标段08 投标文件
        /// 不存在至开原市【至】标记时，开原市后插入“至xx市x区（县）”下拉框
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateBidTx_1_5(BidderFileInfo prjFileInfo)
        {
            using (var serverTextControl = new ServerTextControl())
            {
                serverTextControl.Create();
                using (FileStream fsSource = new FileStream(prjFileInfo.BaseDir + TxNumberUtil.GetTxNumberDic()["1_5"].number_name, FileMode.Open, FileAccess.ReadWrite))
                {
                    serverTextControl.Load(fsSource, TXTextControl.StreamType.InternalUnicodeFormat);
                    fsSource.Close();
                }
                // Both lookups search the whole document. Any occurrence of 至 counts as the sign
                // that the insertion was already made.
                var kysPositon = serverTextControl.Find("开原市");
                var zhiPositon = serverTextControl.Find("至");
                if (kysPositon != -1 && zhiPositon == -1)
                {
                    // This is the length of the three-character place name, so only that word is
                    // selected and replaced.
                    var tempPosition = "开原市".Length;
                    serverTextControl.Select(kysPositon, tempPosition);
                    serverTextControl.Selection.Text = serverTextControl.Selection.Text.Replace("开原市", "开原市  至");
                    // The caret goes on the last character of the replacement. For example, if the
                    // name is found at 10, the replacement is 6 characters long, so the input
                    // position is 10 + 6 - 1 = 15.
                    serverTextControl.InputPosition = new InputPosition(kysPositon + "开原市  至".Length - 1);
                    // This builds a non-editable combo-box application field named tempName.
                    // Because DoubledInputPosition is set, it is inserted at the position set
                    // above.
                    var tf = new TXTextControl.ApplicationField((ApplicationFieldFormat)7, "TUtilResource", "COMBOBOX", new string[] { "tempName", "市、县名称" });
                    tf.Editable = false;
                    tf.Name = "tempName";
                    tf.DoubledInputPosition = true;

                    // The field is coloured blue only if Add succeeds. The selection starts one
                    // character before the field's start.
                    if (serverTextControl.TextFields.Add(tf))
                    {
                        serverTextControl.Select(tf.Start - 1, tf.Length);
                        serverTextControl.Selection.ForeColor = System.Drawing.Color.Blue;
                    }
                }
                // The file is saved whether or not an insertion was made.
                serverTextControl.Save(prjFileInfo.BaseDir + TxNumberUtil.GetTxNumberDic()["1_5"].number_name, TXTextControl.StreamType.InternalUnicodeFormat);
            }
        }
        /// <summary>
        /// 标段08 投标文件
        /// 替换缴款账户与联系邮箱
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateBidTx_1_7(BidderFileInfo prjFileInfo)
        {
            using (var serverTextControl = new ServerTextControl())
            {
                serverTextControl.Create();
                // This loads and saves the same dictionary entry that UpdateBidTx_1_5 uses.
                using (FileStream fsSource = new FileStream(prjFileInfo.BaseDir + TxNumberUtil.GetTxNumberDic()["1_5"].number_name, FileMode.Open, FileAccess.ReadWrite))
                {
                    serverTextControl.Load(fsSource, TXTextControl.StreamType.InternalUnicodeFormat);
                    fsSource.Close();
                }
                var findDelStr1 = "开原市采矿权出让";
                var findDelStr1Position = serverTextControl.Find(findDelStr1);
                {
                    int findDelStr1Position_length = findDelStr1.Length;
                    if (findDelStr1Position != -1)
                    {
                        serverTextControl.Select(findDelStr1Position, findDelStr1Position_length);
                        // The found phrase is replaced by two lines of text joined with
                        // Environment.NewLine.
                        serverTextControl.Selection.Text = "开原市矿山地质环境恢复治理费代缴款" + Environment.NewLine + "（30,000楼23X-TEST-GHZXL-0219-8888)";
                    }

                    var findDelStr2 = "old.contact@mail.example";
                    // Each replacement runs only when its text is found, so running this again
                    // leaves the file unchanged.
                    var findDelStr2Position = serverTextControl.Find(findDelStr2);
                    {
                        int findDelStr2Position_length = findDelStr2.Length;
                        if (findDelStr2Position != -1)
                        {
                            serverTextControl.Select(findDelStr2Position, findDelStr2Position_length);
                            serverTextControl.Selection.Text = "new.contact@mail.example";
                        }

                        // The save runs whether or not either replacement was made.
                        serverTextControl.Save(prjFileInfo.BaseDir + TxNumberUtil.GetTxNumberDic()["1_5"].number_name, TXTextControl.StreamType.InternalUnicodeFormat);
                    }
                }
            }
        }
    }
}
