/*
 * Edits construction-organization sections of the TX Text Control document at BaseDir plus
 * ConstHelper.TX.工程施工. Each method loads the file into its own ServerTextControl, changes text or
 * fields, and usually saves it back to the same path. The methods share only that file, so the
 * order callers run them matters. UpdateBidTx_7_3 renames the section fields and inserts a heading
 * with a counter field. UpdateBidTx_7_3_1_04 renames only fields past the origPage marker, and
 * UpdateBidTx_7_3_1_06 reads a renamed field's text. The 7_4 methods add the heading after a
 * caption or swap schedule captions for 施工进度计划（另附）.
 */
using System;
using System.Linq;
using TXTextControl;
using System.IO;
using FileVerification.Common;
using System.Drawing;
using FileVerification.Model;

namespace FileVerification.Business.TxFileUpdate.Jalnolix
{
    public class TxFileUpdate_Jalnolix
    {
        /// <summary>
        /// 施工组织设计内容及评审标准
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateBidTx_7_3_1_04(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                // Load reads the whole document into the control, so the stream is released before
                // editing, and Save later reopens the same path by name.
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + ConstHelper.TX.工程施工, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, StreamType.InternalUnicodeFormat);
                    inStream.Close();
                }

                // The field whose second parameter is origPage serves as a boundary. When no such
                // field exists this is null, nothing is renamed, and the file is still saved
                // unchanged.
                var origPage = tx.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "origPage");

                // Fields are matched by their second parameter, not by Name. The length check
                // keeps fields with fewer than two parameters out.
                var items = tx.ApplicationFields.Cast<ApplicationField>().Where(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "施工组织设计内容及评审标准");

                foreach (var item in items)
                {
                    // Only matching fields that start after origPage are renamed, and
                    // Parameters[0] is carried over. For example, with origPage at 500, a field at
                    // 480 keeps 施工组织设计内容及评审标准 and a field at 620 becomes 施工组织设计内容及评标办法.
                    if(origPage!=null && item.Start>origPage.Start)
                    {
                        item.Parameters = new string[] { item.Parameters[0], "施工组织设计内容及评标办法" };
                    }
                }

                tx.Save(prjFileInfo.BaseDir + ConstHelper.TX.工程施工, StreamType.InternalUnicodeFormat);
            }
        }

        /// <summary>
        /// 施工组织设计内容及评审标准
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static string UpdateBidTx_7_3_1_06(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + ConstHelper.TX.工程施工, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, StreamType.InternalUnicodeFormat);
                    inStream.Close();
                }

                // Looks for a field already renamed to 施工组织设计内容及评标办法, so it finds one only after a
                // renaming step has run and saved.
                var yeshuInfo = tx.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "施工组织设计内容及评标办法");

                if(yeshuInfo!=null)
                {
                    var text = yeshuInfo.Text;
                    // The text counts only when it is non-empty and Helper.ToDecimal gives a
                    // nonzero value. For example, "3" is returned, while "0" or an empty field
                    // falls through to the empty string.
                    if(!string.IsNullOrEmpty(text) && Helper.ToDecimal(text)!=0)
                    {
                        return yeshuInfo.Text;
                    }
                }
            }

            // Nothing is saved by this method; an empty string means no usable field text was
            // found.
            return "";
        }


        /// <summary>
        /// 施工组织设计内容及评审标准
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateBidTx_7_3(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + ConstHelper.TX.工程施工, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, StreamType.InternalUnicodeFormat);
                    inStream.Close();
                }


                //将施工组织设计内容及评审标准换成施工组织设计内容及评标办法
                var items = tx.ApplicationFields.Cast<ApplicationField>().Where(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "施工组织设计内容及评审标准");

                // This loop runs before the new field is inserted below. That field therefore
                // keeps the old second parameter 施工组织设计内容及评审标准 in the saved file, while every
                // earlier matching field is renamed.
                foreach (var item in items)
                {
                   item.Parameters = new string[] { item.Parameters[0], "施工组织设计内容及评标办法" };
                }

                // The heading doubles as a marker: if it already exists the insertion is skipped,
                // so running again adds no second heading or field.
                int startPoint2 = tx.Find("赋分原则：");
                int endPoint2 = tx.Find("（四）评标办法及评审标准");

                if (startPoint2 != -1 && endPoint2 == -1)
                {
                    var targetStr = "赋分原则：";
                    // 选定文本
                    tx.Select(startPoint2, targetStr.Length);//查找到需要更正的内容

                    // The selection holds exactly the label, so Replace yields just the heading.
                    // The heading is 12 characters, so a label found at 100 puts the input
                    // position at 111.
                    tx.Selection.Text = tx.Selection.Text.Replace(targetStr, "（四）评标办法及评审标准");

                    // 更改插入点位置以将其插入到查找的文本后方
                    tx.InputPosition = new InputPosition(startPoint2 + "（四）评标办法及评审标准".Length - 1);

                    // 创建一个文本域
                    ApplicationField textfield = new ApplicationField(
                        (ApplicationFieldFormat)7,
                        "AutomaticTextCounter()",
                        "CurrentValue",
                        new string[] { "施工组织设计内容及评审标准", "施工组织设计内容及评审标准" });

                    // The inserted field is locked against editing and named the same as both of
                    // its parameters.
                    textfield.Editable = false;
                    textfield.Name = "施工组织设计内容及评审标准";
                    textfield.DoubledInputPosition = true;

                    // When Add returns false nothing is coloured, but the heading replacement is
                    // still saved.
                    if (tx.TextFields.Add(textfield))
                    {
                        // TextField.Start is one-based while Select takes a zero-based index,
                        // hence the minus one before the field's text is turned blue.
                        tx.Select(textfield.Start - 1, textfield.Length);
                        // 定义文本域的颜色
                        tx.Selection.ForeColor = System.Drawing.Color.Blue;
                    }

                }

                tx.Save(prjFileInfo.BaseDir + ConstHelper.TX.工程施工, StreamType.InternalUnicodeFormat);
            }
        }


        /// <summary>
        /// 施工组织设计内容及评审标准
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateBidTx_7_4(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + ConstHelper.TX.工程施工, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, StreamType.InternalUnicodeFormat);
                    inStream.Close();
                }

                var targetStr1 = "网络图及说明";

                var startIndex = tx.Find(targetStr1);
                // The heading check keeps a rerun from inserting the heading twice. 网络图及说明 may
                // match inside a longer caption; only those six characters are replaced, so any
                // text before them stays.
                if (startIndex > -1 && tx.Find("（四）评标办法及评审标准") == -1)
                {
                    // 选定文本
                    tx.Select(startIndex, targetStr1.Length);//查找到需要更正的内容

                    // The newline puts the heading on its own line directly after the caption.
                    tx.Selection.Text = "网络图及说明" + Environment.NewLine + "（四）评标办法及评审标准";

                    var targetStr2 = "附件2-1：进度计划";

                    var startIndex2 = tx.Find(targetStr2);
                    // The file is written only inside this branch, so when 附件2-1：进度计划 is absent
                    // the heading inserted above is not kept.
                    if (startIndex2 > -1)
                    {
                        // 选定文本
                        tx.Select(startIndex2, targetStr2.Length);//查找到需要更正的内容

                        tx.Selection.Text = "施工进度计划（另附）";
                        tx.Save(prjFileInfo.BaseDir + ConstHelper.TX.工程施工, StreamType.InternalUnicodeFormat);
                    }

                }

            }
        }

        /// <summary>
        /// 施工组织设计内容及评审标准
        /// 适配36
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateBidTx_7_4_1_11(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream inStream = new FileStream(prjFileInfo.BaseDir + ConstHelper.TX.工程施工, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(inStream, StreamType.InternalUnicodeFormat);
                    inStream.Close();
                }

                var targetStr1 = "表1-2 施工进度计划";

                var startIndex = tx.Find(targetStr1);
                // Two caption forms are handled: the plain 表1-2 施工进度计划 caption, or, failing that,
                // a parenthesised code beginning with （CB2023-G-.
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

                    // The closing bracket comes from a separate search, so it must lie after the
                    // code and within 30 characters of it. For example, code at 200 and bracket at
                    // 215 select 16 characters; a bracket found before 200 leaves the text as is.
                    if (startIndex > -1 && startIndex2 > -1 && startIndex2 > startIndex && (startIndex2 - startIndex) < 30)
                    {
                        // 选定文本
                        tx.Select(startIndex, startIndex2 - startIndex + targetStr2.Length);//查找到需要更正的内容

                        tx.Selection.Text = "施工进度计划（另附）";
                    }
                }
                // The file is saved in every case, even when neither caption was found.
                tx.Save(prjFileInfo.BaseDir + ConstHelper.TX.工程施工, StreamType.InternalUnicodeFormat);
            }
        }
    }
}
