/*
 * Rewrites one bidder document in place with TX Text Control. It reads the file at
 * prjFileInfo.BaseDir + Path.bidder_bjb and writes it back to the same path. Each public static
 * method works alone: it creates its own ServerTextControl, loads the file as MSWord, finds
 * content by application field parameters or text, document targets or literal text searches,
 * edits that content, and saves. No state is shared between the methods, so the file is the only
 * link between them. Calling several methods in turn stacks their edits, and a method that finds
 * nothing to change still saves the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TXTextControl;
using System.Data;
using System.IO;
using System.Xml.Linq;
using System.Runtime.CompilerServices;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.Business.TxFileUpdate.Pelterix
{
    /// <summary>
    /// 工程总承包 报价文件更新
    /// </summary>
    public partial class TxFileUpdate_Pelterix
    {
        #region 工程报建的更新方式
        /// <summary>
        /// 报价表 更新方式
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_05(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                // Create must run before Load, because the server control has no document to load
                // into until then.
                tx.Create();
                using (FileStream fs = new FileStream(prjFileInfo.BaseDir + Path.bidder_bjb, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(fs, TXTextControl.StreamType.MSWord);
                    fs.Close();
                }
                // Stays 0 when no field named exactly "工程总价大写" exists. In that case any table that
                // starts before the end bookmark can pass the position test below.
                int xmfzrTableStart = 0;
                DocumentTarget xmfzrTableEndBookmark = tx.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == StaticText.工程合并公式);
                // Only fields whose second parameter starts with "工程总价大写" are visited, and each
                // one is renamed to start with "工程总价". When several fields match, the last exact
                // match sets the table start.
                foreach (ApplicationField apf in tx.ApplicationFields.Cast<ApplicationField>().Where(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1].StartsWith("工程总价大写")))
                {
                    var apps = apf.Parameters.ToArray();
                    if (apps[1] == "工程总价大写" || apps[1] == "工程总价小写")
                    {
                        xmfzrTableStart = ((TextField)apf).Start;
                    }
                    apps[1] = apps[1].Replace("工程总价大写", "工程总价");
                    // The parameter array is rebuilt with only its first two entries, so any
                    // further parameters are dropped.
                    apf.Parameters = new string[] { apps[0], apps[1] };
                }

                if (xmfzrTableEndBookmark != null)
                {
                    // Picks the first table that has more than three columns and whose first row
                    // falls between the total field and the end bookmark. Cell (1,3) must start at
                    // or after the field, and cell (1,1) must start before the bookmark.
                    Table table1 = tx.Tables.Cast<Table>().FirstOrDefault(x => x.Columns.Count > 3 && x.Cells.GetItem(1, 3).Start >= xmfzrTableStart && x.Cells.GetItem(1, 1).Start < ((TextField)xmfzrTableEndBookmark).Start);
                    if (table1 != null)
                    {
                        int tabStart = table1.Cells.GetItem(1, 1).Start;
                        // Tables.Remove() with no argument acts on the table at the input
                        // position, so the caret is moved into the chosen table's first cell
                        // first.
                        tx.InputPosition = new InputPosition(tabStart);
                        tx.Tables.Remove();
                        var bk = Convert.FromBase64String(Base64Str.es_报价表);
                        // The embedded Word content goes in at the now-empty selection where the
                        // table stood.
                        tx.Selection.Load(bk, BinaryStreamType.MSWord);
                    }
                }

                // 修复 小写金额
                DocumentTarget xmfzrStar = tx.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == StaticText.xmfzr开始);
                // The search needs both bookmarks, because it starts at the start marker and a hit
                // only counts if it lies before the end marker.
                if (xmfzrStar != null && xmfzrTableEndBookmark != null)
                {
                    var xzzongjiastr = "（ ￥";
                    var xzzongjia = tx.Find(xzzongjiastr, ((TextField)xmfzrStar).Start, FindOptions.NoMessageBox);
                    if (xzzongjia != -1
                        && xzzongjia < ((TextField)xmfzrTableEndBookmark).Start)
                    {
                        var strleng = xzzongjiastr.Length;
                        tx.Select(xzzongjia, strleng);
                        // For example, a selected "（ ￥" of three characters becomes "（ " of two,
                        // so every later position moves back by one. Only the first hit after the
                        // start marker is changed.
                        tx.Selection.Text = tx.Selection.Text.Replace("（ ￥", "（ ");
                    }
                }
                // Overwrites the source file, including when no edit above matched.
                tx.Save(prjFileInfo.BaseDir + Path.bidder_bjb, TXTextControl.StreamType.MSWord);
            }
        }

        /// <summary>
        /// 变更签证报价表
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_09(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream fs = new FileStream(prjFileInfo.BaseDir + Path.bidder_bjb, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(fs, TXTextControl.StreamType.MSWord);
                    fs.Close();
                }

                // Fields of the upper-case kind are renamed only when this bookmark exists and the
                // field starts before it. Fields after the bookmark keep their old parameter.
                var xmfzrTableEndBookmark = tx.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == StaticText.工程合并公式后1);
                // Only exact matches are selected, so fields already ending in "1" are not picked
                // up again on a second run.
                foreach (var apf in tx.ApplicationFields.Cast<ApplicationField>().Where(x => x.Parameters != null && x.Parameters.Length > 1 && (x.Parameters[1] == "工程大写小计" || x.Parameters[1] == "工程小写小计")))
                {
                    var apps = apf.Parameters.ToArray();
                    if (apps[1] == "工程大写小计" && xmfzrTableEndBookmark != null && ((TextField)apf).Start < ((TextField)xmfzrTableEndBookmark).Start)
                    {
                        apps[1] = "工程大写小计1";
                    }
                    else if (apps[1] == "工程小写小计")
                    {
                        // Lower-case subtotal fields are renamed wherever they sit, with no
                        // bookmark check. For example, "工程小写小计" anywhere becomes "工程小写小计1".
                        apps[1] = "工程小写小计1";
                    }
                    // As in the quote table update, only the first two parameters are kept.
                    apf.Parameters = new string[] { apps[0], apps[1] };
                }
                tx.Save(prjFileInfo.BaseDir + Path.bidder_bjb, TXTextControl.StreamType.MSWord);
            }
        }

        /// <summary>
        /// 暂列金额确认单更新方式
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_3(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream fs = new FileStream(prjFileInfo.BaseDir + Path.bidder_bjb, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(fs, TXTextControl.StreamType.MSWord);
                    fs.Close();
                }
                string srcText1 = "\t编制人： ";
                // Each of the three searches runs from the start of the document, and only the
                // first match is selected and retyped.
                int pubStart = tx.Find(srcText1);
                if (pubStart != -1)
                {
                    int length = srcText1.Length;
                    tx.Select(pubStart, length);
                    tx.Selection.Text = "\t编制人： ";
                }
                string srcText2 = @"		/ / 
";
                int dateStart = tx.Find(srcText2);
                if (dateStart != -1)
                {
                    int length = srcText2.Length;
                    tx.Select(dateStart, length);
                    tx.Selection.Text = @"		/ / 
";
                }
                string srcText3 = "\t法定代表人或单位负责人： ";
                int dsgStart = tx.Find(srcText3);
                if (dsgStart != -1)
                {
                    int length = srcText3.Length;
                    tx.Select(dsgStart, length);
                    tx.Selection.Text = "\t法定代表人或单位负责人： ";
                }
                tx.Save(prjFileInfo.BaseDir + Path.bidder_bjb, TXTextControl.StreamType.MSWord);
            }
        }
        /// <summary>
        /// 建设工程施工投标函（BaseTenderLetterMergeStrategy）
        /// </summary>
        /// <param name="prjFileInfo">招标人文件</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_14(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream fs = new FileStream(prjFileInfo.BaseDir + Path.bidder_bjb, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(fs, TXTextControl.StreamType.MSWord);
                    fs.Close();
                }
                // The fields are copied into a list once, and all seven lookups below search that
                // snapshot.
                List<ApplicationField> apflist = tx.ApplicationFields.Cast<ApplicationField>().ToList();
                // Fields are matched here by their displayed Text, not by their parameters. For
                // each name, only the first matching field is cleared.
                var apf = apflist.FirstOrDefault(x => x.Text == FixBookMarkName.ztzMaximum);
                if (apf != null)
                {
                    apf.Text = string.Empty;
                }
                apf = apflist.FirstOrDefault(x => x.Text == FixBookMarkName.ztzMinimum);
                if (apf != null)
                {
                    apf.Text = string.Empty;
                }
                apf = apflist.FirstOrDefault(x => x.Text == FixBookMarkName.ztzAverage);
                if (apf != null)
                {
                    apf.Text = string.Empty;
                }
                apf = apflist.FirstOrDefault(x => x.Text == "招_投标缺陷责任维修保证金");
                if (apf != null)
                {
                    apf.Text = string.Empty;
                }
                apf = apflist.FirstOrDefault(x => x.Text == "招_投标缺陷责任维修保证金小写");
                if (apf != null)
                {
                    apf.Text = string.Empty;
                }
                apf = apflist.FirstOrDefault(x => x.Text == "招_无投标缺陷责任维修保证金日期");
                if (apf != null)
                {
                    apf.Text = string.Empty;
                }
                apf = apflist.FirstOrDefault(x => x.Text == "招_无投标缺陷责任维修保证金年份");
                if (apf != null)
                {
                    apf.Text = string.Empty;
                }
                // Gathers every target with this name. When two or more exist, only the second is
                // removed, so a third or later one stays.
                var database = tx.DocumentTargets.Cast<DocumentTarget>().Where(x => x.TargetName == FixBookMarkName.databasex).ToList();
                if (database.Count > 1)
                {
                    tx.DocumentTargets.Remove(database[1]);
                }

                tx.Save(prjFileInfo.BaseDir + Path.bidder_bjb, TXTextControl.StreamType.MSWord);
            }
        }
        #endregion
        #region 工程总承包 的更新方式
        /// <summary>
        /// 4.1-18.0支持
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_4_1_18_0(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream fs = new FileStream(prjFileInfo.BaseDir + Path.bidder_bjb, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(fs, TXTextControl.StreamType.MSWord);
                    fs.Close();
                }
                // The field whose second parameter is "单项工程用表" marks where the search for the
                // total heading begins.
                ApplicationField start = tx.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "单项工程用表");
                if (start != null)
                {
                    string str = "\n\n* * * * * * * * * 合 计 * * * * * * * * *\n";
                    // Searches from that field onward. A result of -1 means the heading was not
                    // found, and the document is then saved unchanged.
                    int r1 = tx.Find(str, ((TextField)start).Start, FindOptions.NoMessageBox);
                    if (r1 != -1)
                    {
                        // The selection covers the whole heading, both leading line breaks and the
                        // trailing one included, so the embedded Word content replaces it
                        // completely.
                        tx.Select(r1, "\n\n* * * * * * * * * 合 计 * * * * * * * * *\n".Length);
                        var bk = Convert.FromBase64String(Base64Str.budijiesuanheji);
                        tx.Selection.Load(bk, BinaryStreamType.MSWord);
                    }
                }
                tx.Save(prjFileInfo.BaseDir + Path.bidder_bjb, TXTextControl.StreamType.MSWord);
            }
        }

        /// <summary>
        /// 1.4-18支持
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_4_1_18(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();
                using (FileStream fs = new FileStream(prjFileInfo.BaseDir + Path.bidder_bjb, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(fs, TXTextControl.StreamType.MSWord);
                    fs.Close();
                }
                var pos = 0;
                // The first attempt looks for the fee name standing alone between two line breaks.
                var findtxt = "\n" + FixBookMarkName.xmglfjy + "\n";
                pos = tx.Find(findtxt);
                // 修复 系 等给其他文件的格式变乱后 Find 没有找到
                if (pos > -1)
                {
                    tx.Select(pos, findtxt.Length);
                    tx.Selection.Text = "\n**项目管理费用表**\n";
                }
                else
                {
                    // The fallback looks for an ASCII-parenthesis marker followed by a line break,
                    // then for the full-width form. Each search starts at the beginning of the
                    // document.
                    findtxt = "(协1)\n";
                    pos = tx.Find(findtxt);
                    var pos2 = tx.Find("（协1）");
                    // The full-width marker must come after the ASCII one and within 30 characters
                    // of it. This stops two unrelated hits far apart from being joined.
                    if (pos > -1 && pos2 > -1 && pos2 > pos && (pos2 - pos) < 30)
                    {
                        // For example, if pos is 100 and pos2 is 110, the length is 110 - 100 + 4
                        // = 14. The selection then covers positions 100 to 113, through the end of
                        // the full-width marker.
                        int cd = pos2 - pos + "（协1）".Length;
                        tx.Select(pos, cd);
                        tx.Selection.Text = "\n**项目管理费用表**\n";
                    }
                }
                // The fields are read again after the text edit above, so the field start used
                // below already reflects any change in length.
                ApplicationField start = tx.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "单项工程用表");
                if (start != null)
                {
                    string str = "\n\n* * * * * * * * * 合 计 * * * * * * * * *\n";
                    int r1 = tx.Find(str, ((TextField)start).Start, FindOptions.NoMessageBox);
                    if (r1 != -1)
                    {
                        tx.Select(r1, "\n\n* * * * * * * * * 合 计 * * * * * * * * *\n".Length);
                        var bk = Convert.FromBase64String(Base64Str.budijiesuanheji);
                        tx.Selection.Load(bk, BinaryStreamType.MSWord);
                    }
                }
                tx.Save(prjFileInfo.BaseDir + Path.bidder_bjb, TXTextControl.StreamType.MSWord);
            }
        }
        #endregion
    }
}
