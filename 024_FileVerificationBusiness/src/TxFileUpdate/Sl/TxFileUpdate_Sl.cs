/*
 * Rewrites the tender and bid documents stored in TX Text Control internal format under a
 * project's BaseDir, and exports the bid document into an XML file plus page images. Each UpdateTx
 * or UpdateBidTx method opens its own ServerTextControl and loads 招标文件.tx or 投标文件.tx. It applies
 * fixed find-and-replace, field, bookmark or section edits, then writes the result back to the
 * same path (UpdateBidTx_4_15 does so only when its two bookmarks exist). OutputJsb empties the
 * swhjs node of 投标文件.xml, cuts the bid document into numbered chapters, renders each chapter
 * through PDF with Aspose.Pdf, and writes text nodes into that XML and images into
 * BaseDir\ConvertImages. OutputJsbZhpgf reuses the table-to-image part of that pipeline and writes
 * JPEGs for bookmarked tables into BaseDir\temp.
 */
using Aspose.Pdf.Devices;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using TXTextControl;

namespace FileVerification.Business.TxFileUpdate.Sl
{
    /// <summary>
    /// Holds only static methods and no fields. Every method creates, uses and disposes its own
    /// ServerTextControl, so each call starts from whatever the file on disk holds at that moment,
    /// and a later call on the same file sees the edits an earlier call saved.
    /// </summary>
    public class TxFileUpdate_Sl
    {        
        /// <summary>
        /// Edits 招标文件.tx in place: it swaps scoring clauses, removes sub-clauses and a table block,
        /// trims two tables row by row and saves to the same path. Each search runs just before its
        /// own edit, because every replacement shifts the offsets of all later text. Each step is
        /// guarded by Find returning -1, so a document that lacks a string passes through that step
        /// unchanged; for instance, the 1.1 clause is no longer there after a first run.
        /// </summary>
        public static void UpdateTx_4_16(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                // 为了ServerTextControl创建的时候，有足够内存可以分配，建议一个文件一个实例，创建Dispose。
                textControl.Create();

                // 1. load document content from file
                using (FileStream fileStream01 = new FileStream(prjFileInfo.BaseDir + "\\招标文件.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    // Load reads the stream into the control's own document, so closing the stream
                    // here does not affect the Save at the end, which writes by path.
                    textControl.Load(fileStream01, StreamType.InternalUnicodeFormat);
                    fileStream01.Close();
                }


                //基金章节只保留基金利率，其他项删除
                var _jjzj = "1.1：投标人处于财政部《企业会计准则》实施范围内（当前财政部《企业会计准则》的最新修订均应纳入实施范围）";
                // Find gives the character index where the text begins, which is the index that
                // Select expects, or -1 when the text is absent; the guard leaves the document
                // untouched when the clause is missing.
                var _jjzj_start = textControl.Find(_jjzj);
                if (_jjzj_start > -1)
                {
                    int length01 = _jjzj.Length;
                    // Selecting exactly the clause's length and assigning Selection.Text replaces
                    // the clause in one step. If the clause starts at 300, characters from 300 up
                    // to 300 plus its length minus one are overwritten, and all later text shifts
                    // by the difference between the old and new lengths.
                    textControl.Select(_jjzj_start, length01);
                    textControl.Selection.Text = "1.2：投标人运营管理水平指标处于行业社会资金平均投资回报率以上（5.5%）";
                }

                // The one-tier scoring sentence is swapped for the five-tier text below. That new
                // text does not contain this exact sentence, so a second run finds nothing here.
                var _jjzjAdd = "拟应用专业包数量为1个的，该项得分为满分80分";
                var _jjzjAdd_start = textControl.Find(_jjzjAdd);
                if (_jjzjAdd_start > -1)
                {
                    int length02 = _jjzjAdd.Length;
                    textControl.Select(_jjzjAdd_start, length02);
                    textControl.Selection.Text = @"拟应用专业包数量为1个的，该项得分为满分90分，对应的基金利率为：4.475%；拟应用专业包数量为2个的，该项得分为满分80分，对应的基金利率为：4.500%；拟应用专业包数量为3个的，该项得分为满分70分，对应的基金利率为：4.525%；拟应用专业包数量为4个的，该项得分为满分60分，对应的基金利率为：4.550%；拟应用专业包数量为5个的，该项得分为满分50分，对应的基金利率为：4.575%。投标人预计使用专业包数量只能选择1个、2个、3个、4个或者5个，选择其一作为响应，选择2-5个专业包的（含5个），应提供保险资管公司出具的正式函件予以认可，无保险资管公司函件原件的，该项不得分（若预计使用专业包数量为 1 个的，可不提供保险资管公司函件）。";
                }

                // Clauses 1.4 and 1.5 are deleted rather than replaced: assigning an empty
                // Selection.Text removes the selected characters and pulls all following text
                // forward by the clause's length.
                var _jjzjDelete = "1.4：投标人及联合体成员 2018 年至今（不超过三年，以实际提供为准，根据每年 6月30日截至的数据进行运营管理水平评价）未发生重大风险事项";
                var _jjzjDelete_start = textControl.Find(_jjzjDelete);
                if (_jjzjDelete_start > -1)
                {
                    int length03 = _jjzjDelete.Length;
                    textControl.Select(_jjzjDelete_start, length03);
                    textControl.Selection.Text = "";
                }

                // Clause 1.5 is searched only after 1.4 is gone, so its index already reflects
                // that removal.
                var _jjzjDelete1 = "1.5：投标人及联合体成员未发生监管部门行政处罚的重大违规情形、未发生对保险公司经营造成重大影响的重大诉讼情况";
                var _jjzjDelete1_start = textControl.Find(_jjzjDelete1);
                if (_jjzjDelete1_start > -1)
                {
                    int length04 = _jjzjDelete1.Length;
                    textControl.Select(_jjzjDelete1_start, length04);
                    textControl.Selection.Text = "";
                }

                var _jjzjReplace = "";
                var _jjzjReplace_start = textControl.Find(_jjzjReplace);
                if (_jjzjReplace_start > -1)
                {
                    int length05 = _jjzjReplace.Length;
                    textControl.Select(_jjzjReplace_start, length05);
                    textControl.Selection.Text = "";
                }

                var _jjzjReplace2 = "";
                var _jjzjReplace2_start = textControl.Find(_jjzjReplace2);
                if (_jjzjReplace2_start > -1)
                {
                    int length06 = _jjzjReplace2.Length;
                    textControl.Select(_jjzjReplace2_start, length06);
                    textControl.Selection.Text = "";
                }

                //删除不需要的得分项
                var _indexJJTable = textControl.Find("表三：投标人及联合体成员偿债能力状况");
                // Both headings are located before either is touched, which holds because nothing
                // changes between the two searches. The removal happens only when both exist, so a
                // template missing 表四 keeps its 表三 section.
                var _jjzjDelete2_start = textControl.Find("表四：具有风险管理特色政策");
                if (_indexJJTable != -1 && _jjzjDelete2_start != -1)
                {
                    // The length stops one character short of the 表四 heading. With 表三 at 1000 and
                    // 表四 at 1500, characters 1000 to 1498 are selected and replaced by a line
                    // break, so the character at 1499 and the 表四 heading after it stay in place.
                    textControl.Select(_indexJJTable, _jjzjDelete2_start - _indexJJTable - 1);
                    textControl.Selection.Text = "" + Environment.NewLine + "";
                }

                var _jjzjReplace3 = "";
                var _jjzjReplace3_start = textControl.Find(_jjzjReplace3);
                if (_jjzjReplace3_start > -1)
                {
                    int length07 = _jjzjReplace3.Length;
                    textControl.Select(_jjzjReplace3_start, length07);
                    textControl.Selection.Text = "";
                }

                // Tables.GetItem with no arguments takes the table at the current input position,
                // which is wherever the preceding edits left the caret. When the caret is not
                // inside a table the result is null and the whole block is skipped. Requiring more
                // than two columns keeps the column-2 writes below within range.
                var tbThree = textControl.Tables.GetItem();
                if (tbThree != null && tbThree.Cells.Count > 0 && tbThree.Columns.Count > 2)
                {
                    // Rows and cells are addressed from 1, so the loop runs from 1 through
                    // Rows.Count inclusive. Cells are only written and never removed, so the row
                    // count stays fixed while looping.
                    for (var row = 1; row <= tbThree.Rows.Count; row++)
                    {
                        // A row whose first two cells are both empty gets the WORD_SW_CHECK marker
                        // in its second cell.
                        if (tbThree.Cells.GetItem(row, 1).Text == "" && tbThree.Cells.GetItem(row, 2).Text == "")
                        {
                            tbThree.Cells.GetItem(row, 2).Text = FileVerification.Common.Entities.Constants.WORD_SW_CHECK;
                        }
                        if (tbThree.Cells.GetItem(row, 1).Text == "" && tbThree.Cells.GetItem(row, 2).Text == "")
                        {
                            tbThree.Cells.GetItem(row, 1).Text = "";
                            tbThree.Cells.GetItem(row, 2).Text = "";
                        }
                    }
                }

                var _jjzjDelete3 = "";
                var _jjzjDelete3_start = textControl.Find(_jjzjDelete3);
                if (_jjzjDelete3_start > -1)
                {
                    int length08 = _jjzjDelete3.Length;
                    textControl.Select(_jjzjDelete3_start, length08);
                    textControl.Selection.Text = "";
                }

                var _indexFiveTable = textControl.Find("表五：具有哪几类风险特色管理项目");
                var _lingLastRedText = "声明：资管公司同意上述各项基金投标资格预审指标评价有关资质说明材料及投标人在系统内填报的信息和数据真实、准确。";
                var _lingLastRedIndex = textControl.Find(_lingLastRedText);
                // Both anchors are found before the edit, and the replacement runs only when the
                // 表五 heading and the closing declaration both exist.
                if (_indexFiveTable != -1 && _lingLastRedIndex != -1)
                {
                    // The length runs from the 表五 heading through the last character of the
                    // declaration. With the heading at 2000, the declaration at 2600 and a
                    // 50-character declaration, 650 characters (2000 to 2649) are replaced by the
                    // declaration alone. The whole 表五 block disappears and the declaration now
                    // starts at 2000.
                    var length09 = _lingLastRedIndex - _indexFiveTable + _lingLastRedText.Length;
                    textControl.Select(_indexFiveTable, length09);
                    textControl.Selection.Text = _lingLastRedText;
                }

                //删除以下内容
                var _lingFirstBuleText = "投标人及联合体的运营管理水平指标、偿债能力状况指标先经资管公司初审后方可进入基金定价环节，有关初审结果我公司将告知保险资管公司，投标人暂不知悉。基金评定后将公开全部投标人信息，初审及评定结果供投标人查询。";
                var _lingFirstBuleText_start = textControl.Find(_lingFirstBuleText);
                // Deleting this paragraph moves every later character, so the declaration index
                // found earlier can no longer be used.
                if (_lingFirstBuleText_start > -1)
                {
                    int length10 = _lingFirstBuleText.Length;
                    textControl.Select(_lingFirstBuleText_start, length10);
                    textControl.Selection.Text = "";
                    // The input position is reset to the document start before the declaration is
                    // searched for again. Its fresh index, together with its known length, then
                    // selects it for the font change.
                    textControl.InputPosition = new InputPosition(0);
                    var _newLingLastRedText = textControl.Find(_lingLastRedText);//根据新的变化的位置
                    textControl.Select(_newLingLastRedText, _lingLastRedText.Length);
                    // The font change happens only inside this branch, so the declaration keeps
                    // its size when the paragraph above it is absent.
                    textControl.Selection.FontSize = 210;
                }

                var dtBaseRatesDes = "基金特色政策管理说明-有基金特色政策的填写";
                var _dtBaseRatesDes = textControl.Find(dtBaseRatesDes);
                // The heading text is deleted, but its old index stays in _dtBaseRatesDes and
                // serves below as the boundary for choosing the next table. When the heading was
                // not found, this index is -1.
                if (_dtBaseRatesDes > -1)
                {
                    int length11 = dtBaseRatesDes.Length;
                    textControl.Select(_dtBaseRatesDes, length11);
                    textControl.Selection.Text = "";
                }

                //表三：投标人及联合体成员偿债能力状况   只保留带有基金利率特色政策注的行
                var tbFive = textControl.Tables.Cast<Table>().FirstOrDefault(x => x.Cells[1, 1].Start > _dtBaseRatesDes);
                if (tbFive != null && tbFive.Cells.Count > 0 && tbFive.Columns.Count > 2)
                {
                    // Each row is decided by its first cell. Rows already marked with
                    // WORD_SW_CHECK are left alone. The row with the exact prompt text gets
                    // WORD_SW_CHECK in column 2 and 基金利率 in column 3. Every other row has its
                    // first three cells emptied. Rows are blanked instead of removed, so row
                    // indices stay valid while the loop advances.
                    for (var row = 1; row <= tbFive.Rows.Count; row++)
                    {
                        var _cell_01 = tbFive.Cells.GetItem(row, 1).Text;
                        if (_cell_01 != FileVerification.Common.Entities.Constants.WORD_SW_CHECK)
                        {
                            if (_cell_01 == "带有基金利率特色政策的投标人请提供对应的偿债能力指标")
                            {                                                                    
                                tbFive.Cells.GetItem(row, 2).Text = FileVerification.Common.Entities.Constants.WORD_SW_CHECK;
                                tbFive.Cells.GetItem(row, 3).Text = "基金利率";
                            }
                            else
                            {
                                //删除该行
                                tbFive.Cells.GetItem(row, 1).Text = "";
                                tbFive.Cells.GetItem(row, 2).Text = "";
                                tbFive.Cells.GetItem(row, 3).Text = "";
                            }
                        }
                    }
                }

                // 1. save document content to file
                textControl.Save(prjFileInfo.BaseDir + "\\招标文件.tx", StreamType.InternalUnicodeFormat);
            }
        }

        /// <summary>
        /// Edits 投标文件.tx in two steps. After a title inside the free_design_rate_text bookmark's
        /// area it sets the caret and assigns Selection.Text. After the title in the
        /// child_report_text area it starts a new page and loads a block of content kept in this
        /// method as Base64. Each step runs only when its bookmark exists and its title is found
        /// from that bookmark onward.
        /// </summary>
        public static void UpdateBidTx_4_7(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                // 为了ServerTextControl创建的时候，有足够内存可以分配，建议一个文件一个实例，创建Dispose。
                textControl.Create();

                // 1. load document content from file
                using (FileStream fileStream01 = new FileStream(prjFileInfo.BaseDir + "\\投标文件.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    textControl.Load(fileStream01, StreamType.InternalUnicodeFormat);
                    fileStream01.Close();
                }

                // DocumentTargets is enumerated with Cast and the first bookmark with this name is
                // used; a missing bookmark yields null and skips this step.
                var freeTarget = textControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "free_design_rate_text");
                if (freeTarget != null)
                {
                    //表格标题
                    string _freeTitle = "year/month-表格标题一";
                    // The search starts at the bookmark's Start and is case-sensitive, so only a
                    // title at or after the bookmark counts, and the Latin part of the title must
                    // match exactly.
                    var _freeTitleIndex = textControl.Find(_freeTitle, freeTarget.Start, FindOptions.MatchCase);
                    if (_freeTitleIndex != -1)
                    {
                        int _length = _freeTitle.Length;
                        // The caret goes right after the title's last character: a title found at
                        // 800 with its 16 characters puts the caret at 816.
                        textControl.InputPosition = new InputPosition(_freeTitleIndex + _length);
                        textControl.Selection.Text = "";
                    }
                }

                var freeTarget2 = textControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "child_report_text");
                if (freeTarget2 != null)
                {
                    //表格标题
                    string _childReport = "year/month-表格标题二";
                    // The same bookmark-relative, case-sensitive search is used here; this title
                    // is also 16 characters long.
                    var _childReportIndex = textControl.Find(_childReport, freeTarget2.Start, FindOptions.MatchCase);
                    if (_childReportIndex != -1)
                    {
                        int _length = _childReport.Length;
                        textControl.InputPosition = new InputPosition(_childReportIndex + _length);

                        // A next-page section break is added at the caret just after the title, so
                        // the content loaded below begins on a new page.
                        textControl.Sections.Add(SectionBreakKind.NextPage);

                        //插入艾2表格
                        byte[] _ai2_byte = Convert.FromBase64String(@"e1x3NDE2XAB1aWQweDAwMEM3NkJEADB7MDAwQzc2QkQtMzY2OC00NzcxLThBNTMtQkNBODU0MUE3QkRCfQB7MDAwQzc2QkQtMzY2OC00NzcxLThBNTMtQkNBODU0MUE3QkRCfTB9AAAgAAAA3AAAAHsAXABzAG4AZQB3AHQAYQBiAGwAZQAxAC0ARQBBAF8AMAAwADAAMQAxAEYAQgA0AC0AQgA2AEUAMQAtADQARgBFADIALQBBADcANQAxAC0AQQAzAE4AMgA3ADUAOQAyADAANQBBAEUAfQAwADAAMwBCADAAMAAwADAAMQAwADAAMAAwADAAMAAwADAAMAAwADEAMAAwADAAMAAwADAAMAAwADAAMAAxADAAMAAwADAAMAAwADAAMQAwADAAMAAwADAAMAAwADAAMAAwADEAMAAwADAAMAAwADAAMAAwADAAMAAwADAAMAAwADAAMAAwADAAMgAwADAAMAAwADAAMAAwADAAMAAwADAAMAAwADAARAAAAAAAqgBcAHAAYQByAFwAQQAzADcAXAB7ADAAMAAwADIANwAwADMARgBFAC0AMAAwADAAMAAtADAAMAAwADAALQBDADAAMAAwAC0AMAAwADAAMAAwADAAMAAwADAAMAAwADAAMAAwADAARgB9AFwALgBcACgAXAB7AFsAXgB9AH0AKwApAFwAfQAAAAAALAFcAGIAaQBiAFwATwBMAEUARABhAHQAYQBDAG8AbgB0AGEAaQBuAGUAcgBcAHsAMAAzADUARAA1ADMAMQA3AEQALQA4ADUAMQAwAC0ANAA4AEEARAAtADkAQQAxADEALQBDAEYANABFADQARAA5ADUARQAxADIARABcAH0AXAAAAAAAAVwAwADMANQBEADUAMwAxADcARAA4ADUAMQAwADQAOABBAEQAOQBBADEAMQBDAEYANABFADQARAA5ADUARQAxADIARABcAAAAAADgAFGfypv/ClsAb0ZyBAIAAAAEAAAAAAAAAAoAAAAAAAAAyPBTCUICAABkAMjwUwkAAAAAAADI8FMJCgAAAAIAAAACAAAAAAAAAACCCXEIAAAAwPBTCQIAAADY8FMJAAAAAAkAAADA8FMJCQAAAAEAAABg5AIwAQAAAGDkAjAJAAAAAgAAAHw/GhsCAAAAAAAAAAcAAACAAC7IAAEAAAANAAAAAAAAAB8AAAAAAAAAEAAAAA4AAABCAG8AeABlAHgAZQBkAAEAAAAbAAAAAQAAAGDkAjD+////////////////////////////////////////////////////////////////////////////////////////////////////////AQAAACUAAAAMAAAAAFAAAAAACwAAAAAOAAAAAAAAAAsAAAAAAAAAEAAAAAAAASMAAAAOAAAAAgAAAOJm+YiJ1taVAAAAABENAFwAbwAuAEcAZQBlAGQAcwB1AHAAIAAyADAAMgAwADkAAAABUE9TAFgAOAB7ADAAMAAwADYAMgAxADAANwAtADAAMAAwADAALQAwADAAMAAwAC0AQwAwADAAMAAtADAAMAAwADAAMAAwADAAMAAwADAAMAAwADAAMAAwADAARgB9AH0AAAABUE9TAFgAOAB7ADAAMAAwADYAMgAxADAANwAtADAAMAAwADAALQAwADAAMAAwAC0AQwAwADAAMAAtADAAMAAwADAAMAAwADAAMAAwADAAMAAwADAAMAAwADAARgB9AH0AAAAAABtYFLAFAACUBlDwAAAAAFyw3QDAAAAABAAAAAAAAgMDAwKhAQUBBgEJAQkBCQEJAQkBBYBAwGAQAAABAAAACfRW+PRW+PT8/P1BUAEBBgBGAAlBUAEBBgBGADIAAAAAAAAAACAAAAAANwAAAAQAAABjYQUBmAQAAE0DmAQAAEtRswV3UlqoYG0oXEF2TAAAAAAAAAEAAAAAAAAAmAQAAAcAAABOAQAADgE5AQoBAgECAQ8xBEF2THD//wYBAAAAsgDSBDiWpFAIbgCyANIEAAAsAWZrCZAEDQAAABIBAAAAAAAAAAAADgExNywwA3sAFBEACQAZARYvBSsHCQEJAQkRWDEz2AEAAABsAAADAAAAAAAAAAAAAABkADEAAAAAAGB/WABi9kBD8AIwCSQAAAB8/n8IAoAAAAAAAQEA13pYcQAdAQAAAwECAwEAAQICAQIKAAAAAAAAAAAAAAAAAAFSAC0JAAAAAAAAAQAAAAAAAAMBAQAAAAB+EwkAAAAAAHjoSwIAAAAAAAAACAAAAAAAAMgAPh4AAAAAAAABAAAAAAAAAA0AAABvAAABAAAABImpMKBcuNRrbB1CqnbhNO6rVNKU3BsbAAAAAElEQVTsvT9v8zAQ7,bq/RUCUQ/xDH+HaPyz3X9PDrAIOPnP4/EBK7b1m3SiU0rX/5YWf+XsL5PwU/g/Nn9I4Vv0/zZJc0boDQAAADAABv8AAAEAA0x0SxQAkrTjWh/iJRk/49ftcgkxMpfTXCP3M+EULJ91ZGlnZ/rzcL3rPMMfXtI6Rfc4V9K+TKnkNbaoH88jQmNyl2vzJfc/bW9TLLhDg2kry7Epx9GIKysAAIAAAAAOAAAAsgDSBASvWFAIrwBgAAAArAFtawAAAAAAAQMGBAAEQQAAAABAAP//AABAAIASpekyXgkAAA5CMFh/8XYw4xGxfuDFAUC7cdwUbxIKK70lmW+lEoHCNhb/BiIQp8Z5WvfgCRCy9u6vZYakMDb5sF3o5hXKRTofHBqgATMBPJ7AZt3wWSSyYqhVC8s0ydKDHWuRgwKZvHuu6NF2dfT6vIBW3XbgCpKVGApXcacQjtukYkj1jNBuJk1DZK0W0JZClVnPLm5Is558qOUARs31Bx8xwBvfwqPx95wwxPOjkvtFA9767FOH1TEIy1RhemlyAStb+LFnRLLT+TJDDn7LJDcrOQrpIA9WSIHWtY+TGxm5nItcPUNJ1JJWWDkkJi7CSPY3hOfv7yYoduL9kcIGK7FLbFAGbK7Ha0PjlUT5rTEApo1t8fQYSmuTgGkwGEiE9f2i7kq8cIc+GwMKaF5A58XbSwGf+X5KPGD353aO4wMo3E0K0i5nta3n/4OXiozjBO4Z2PZ8PS+82YC/j8lcFdo7awZh07aFguHsGvgZt5qg4gSrl1Vj2um0G0vtl+aXyCPOIFhiCtM4YiOiJQm6kmZo4Y4wxXZECRNeeKrx48vyTG6AwCut5QpTPdIIgEAAAABAAAAiAAAADUAAABXFJTBBoxfjQyPGpSk3B79fCfC9YGgWoN9SciTHO6UACKKj1QKcUDA15fPbb+q0rlBH3Wi7Q3bfEBgCcSO8FYABQ9hEGcwnIDZtf1HPLjkOK2hLdblyUBIyFbdvXq+ssHfVZEogvwpVSfg1qcfYLeCQvrVH2bUZIQL503L4+k16X+9uIcdy3UKB4QZszFChlp6Z7UIznbIJhxF4Xy9cdiqMCAo054S4tF0m4pt0c9yXN8Yn26AtijysImqV32B+RtKkLyFuHiLaJuqK85T5830ohcHXK/K5GZd/vV9oKSTYUBM4BpYxnyg3MRBzxyf10vKif+5J+Wz2Mou3Z+CHNBai33ewYOkCUhTGqAyRFxmnwt0VkW7bAFIKhWoqZ4r7QAeOfvnBA2t94rRA3EtYlk7hgFob8tDdnXY3rspE1BeJ7598idgHSrfi2UBY20kMqDQm3gjbgK4gI64CLACNHB3eMoJYM2bhHnGA9Y/aiSCOC/Fyf167vQrqHAiJHL5dYcjGBJIgkLffC1KETG3NcAGOsNXSOiEQQAAAAIAAAAOAAAAAWEC3yEAAAAp4LLZ27uXwO4MiY5nvgIDA///7woaw/xhuwbf4gcl4s8RnJ7U/niGGNHQIg6A26EKAmOzuPReZqFcZfablOX2joicv2CtUHiPXtVzNMMAQZN8XZXltpajRjEmvSVW17LOAGTO2K/4kFPOLgJRiD8TaLU7jsYSYWEdIHo7t7msrkuQcCEJdGaLk908HsH4pjWpQwK6RFLIFARdLppaPyWmxjWkd2PxP59OratCufPsRkzkifUuigQt4EpCZlUcF7lTAR/kyrF6rpLatDJP4pcfP/voK+dMRD57ntfBiGaN+ijs6GKhIGbBQNeeJUljn1Dg8XvS9W0f5OTO3TEMM2BPg6FsYeMegGwk55q74jJ8Y+N1vBl152ZjZmUAuVjaSPnA1sacx7RyBZqgptJJONUe1dfYVDLkygTN3EwnI1aGTjMv9aV+XSahmzljbG6mNqdYH/VrZ5BcIlgAecolphNRL1E1GSFpXbGSKSOcfp/4+Z9hHfRvN643XmGYvHkeOJK643eaOc+Z7PMUX/yd+NTOEZ5awC9iY/BE6+8Y020K9hxD6aCB3oD2MHM6cl6Qrw+0FSInSogiIHXZFeng2EM0+ElvBLmuihk/7Fvi0cwQhHHoThseB6YqL79IJnk8jYKJdZW7FdrWrxlT4GFxTIVN4kABAAAAAAAAABoBAAAyAAAAV1ARDCRCaukZxLlt+MxSjw9L+tYfqHOJ1wlJEqgbEN/dPRDvQhCX2Fn3S/8Sp+XXLYhoLHHKeQxO9WrUdZY/ZbboGKFv96UErfSw1razmvmWtcfqKNkzTE+gNGrg8UIBABALAAAAAAAAGAAAADUAAABxeVXmDXN5TRca9R1kwLJLqJM4XQHy4Vana8DY9eW6QHI3j/8Ev00rb1B8tqoveKPrPMe4j3XIWEwIUob0kljzLjP/qzwYp+6//VHFI1Yh49/hmiLIIW7P+erS3lBvycUHAAAAAIAAAAAgAALGgiwcqwEBwAAAAAUAAAAjxFrAAAAoQAXAgcAAAA=");
                        // The Base64 block is decoded to bytes and read in TX internal Unicode
                        // format into the current selection. This inserts that content at the
                        // caret after the section break rather than replacing the whole document.
                        textControl.Selection.Load(_ai2_byte, BinaryStreamType.InternalUnicodeFormat);
                    }
                }
                // 2. save document content to file
                textControl.Save(prjFileInfo.BaseDir + "\\投标文件.tx", StreamType.InternalUnicodeFormat);
            }

        }

        /// <summary>
        /// Blanks every application field whose second parameter is exactly key_指标%类别: its text is
        /// emptied and its second parameter cleared, while the first parameter is kept. A field
        /// that has already been processed no longer matches the filter, so a second run changes
        /// nothing more.
        /// </summary>
        public static void UpdateBidTx_4_67(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                // 为了ServerTextControl创建的时候，有足够内存可以分配，建议一个文件一个实例，创建Dispose。
                textControl.Create();

                // 1. load document content from file
                using (FileStream fileStream = new FileStream(prjFileInfo.BaseDir + "\\投标文件.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    textControl.Load(fileStream, StreamType.InternalUnicodeFormat);
                    fileStream.Close();
                }
                
                // The filter checks that Parameters is non-null and has at least two entries
                // before reading index 1, so fields with fewer parameters are skipped without an
                // index error.
                foreach (var applicationField in textControl.ApplicationFields.Cast<ApplicationField>().Where(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "key_指标%类别"))
                {                    
                        applicationField.Text ="";
                        // Parameters is replaced by a new two-element array, so a field that had
                        // more than two parameters comes out with exactly two.
                        applicationField.Parameters = new[] { applicationField.Parameters[0],  ""};
                }
                

                // 1. save document content to file
                textControl.Save(prjFileInfo.BaseDir + "\\投标文件.tx", StreamType.InternalUnicodeFormat);
            }
        }

        /// <summary>
        /// Renames the 表14 criteria heading in 投标文件.tx and places a non-editable blue 附： field near
        /// the end of the new heading. The field is created only when the old heading text is
        /// found. A second run, which finds only the new heading, therefore adds no second field.
        /// </summary>
        public static void UpdateBidTx_4_13(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                // 为了ServerTextControl创建的时候，有足够内存可以分配，建议一个文件一个实例，创建Dispose。
                textControl.Create();

                // 1. load document content from file
                using (FileStream fileStream = new FileStream(prjFileInfo.BaseDir + "\\投标文件.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    textControl.Load(fileStream, StreamType.InternalUnicodeFormat);
                    fileStream.Close();
                }

                var _zhifuRateFourteenIntroduceText = "附：资管公司投标资格审查投标人及联合体成员》评定准则（表14）";
                var _zhifuRateFourteenIntroduceTextIndex = textControl.Find(_zhifuRateFourteenIntroduceText);
                if (_zhifuRateFourteenIntroduceTextIndex > -1)
                {
                    int length = _zhifuRateFourteenIntroduceText.Length;
                    textControl.Select(_zhifuRateFourteenIntroduceTextIndex, length);
                    // The selection holds exactly the old heading, so Replace on its text yields
                    // the new heading, which is 32 characters long and starts at the same index.
                    textControl.Selection.Text = textControl.Selection.Text.Replace(_zhifuRateFourteenIntroduceText, "资本市场保险产品均衡定价机制工具箱应用情况指标评定准则（表14）");
                    // The caret is placed one character before the end of the new heading. With
                    // the heading at 500 and 32 characters, it lands at 531, in front of the
                    // closing parenthesis, and the field is inserted there.
                    textControl.InputPosition = new InputPosition(_zhifuRateFourteenIntroduceTextIndex + "资本市场保险产品均衡定价机制工具箱应用情况指标评定准则（表14）".Length - 1);
                    // The field shows 附： and has type key_null. Its parameters are key_空格 and a
                    // fresh GUID, so every field inserted this way has a distinct second
                    // parameter.
                    ApplicationField field1 = new ApplicationField(ApplicationFieldFormat.FormattingEnabled, "key_null", "附：", new string[] { "key_空格", Guid.NewGuid().ToString() });                    
                    // Editable is switched off so the field's text cannot be typed over.
                    // DoubledInputPosition is set here, as it is for every ApplicationField this
                    // class creates.
                    field1.Editable = false;
                    field1.Name = "key_空格";                    
                    field1.DoubledInputPosition = true;
                    // TextFields.Add reports whether the insert succeeded, and only then is the
                    // field's position used for colouring.
                    var addSuccessField1 = textControl.TextFields.Add(field1);
                    if (addSuccessField1)
                    {
                        // TextField.Start is one-based while Select takes a zero-based start,
                        // hence the minus one; exactly the field's length is selected and turned
                        // blue.
                        textControl.Select(field1.Start - 1, field1.Length);
                        textControl.Selection.ForeColor = System.Drawing.Color.Blue;
                    }
                }

                // 1. save document content to file
                textControl.Save(prjFileInfo.BaseDir + "\\投标文件.tx", StreamType.InternalUnicodeFormat);
            }

        }

        /// <summary>
        /// Renames the 表14 heading and the field showing key_指标名称 to the 长期风险保障机制 wording. When
        /// both the stop_page01 and stop_page02 bookmarks exist, it also inserts a pair of
        /// undeletable flag_tendering bookmarks with a page break at stop_page01, then saves. The
        /// Save sits inside that branch, so without both bookmarks none of these edits reach disk.
        /// </summary>
        public static void UpdateBidTx_4_15(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                // 为了ServerTextControl创建的时候，有足够内存可以分配，建议一个文件一个实例，创建Dispose。
                textControl.Create();

                // 1. load document content from file
                using (FileStream fileStream = new FileStream(prjFileInfo.BaseDir + "\\投标文件.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    textControl.Load(fileStream, StreamType.InternalUnicodeFormat);
                    fileStream.Close();
                }

                var indexToReplace = "资本市场保险产品均衡定价机制工具箱应用情况指标评定准则（表14）";
                var indexToReplaceIndex = textControl.Find(indexToReplace);
                if (indexToReplaceIndex > -1)
                {
                    int length = indexToReplace.Length;
                    textControl.Select(indexToReplaceIndex, length);
                    textControl.Selection.Text = "长期风险保障机制工具箱应用情况指标评定准则（表14）";
                }

                // Matches a field by its displayed text rather than its name or parameters, and
                // changes only the first such field.
                var freeDesignField = textControl.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Text == "key_指标名称");
                if (freeDesignField != null)
                {
                    freeDesignField.Text = "长期风险保障机制工具箱应用情况";   
                }

                DocumentTarget stop1 = textControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "stop_page01");
                DocumentTarget stop2 = textControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "stop_page02");
                // stop_page02 is used only in this existence check; all insertions are made at
                // stop_page01.
                if (stop1 != null && stop2 != null)
                {
                    int startIndex = stop1.Start;
                    // Editing starts at stop_page01's Start with a line break, so the inserted
                    // block begins on a line of its own.
                    textControl.InputPosition = new InputPosition(startIndex);
                    textControl.Selection.Text = Environment.NewLine;
                    DocumentTarget target01 = new DocumentTarget("flag_tendering_page01") { Deleteable = false };
                    // target01 is added at the caret right after that line break; Deleteable false
                    // keeps it from being removed while the document is edited.
                    textControl.DocumentTargets.Add(target01);
                    // The marker text, two line breaks and the marker text again are inserted. The
                    // caret ends after them, which is where target02 is added.
                    textControl.Selection.Text = "flag_tendering_page01" + Environment.NewLine + Environment.NewLine + "flag_tendering_page01";
                    DocumentTarget target02 = new DocumentTarget("flag_tendering_page02") { Deleteable = false };
                    textControl.DocumentTargets.Add(target02);

                    // The caret moves to target02's Start minus one and a next-page break is added
                    // there, so target02 and the text after it begin on a new page.
                    textControl.InputPosition = new InputPosition(target02.Start - 1);                    
                    textControl.Sections.Add(SectionBreakKind.NextPage);

                    // 1. save document content to file
                    textControl.Save(prjFileInfo.BaseDir + "\\投标文件.tx", StreamType.InternalUnicodeFormat);
                }
            }
        }

        /// <summary>
        /// Renames the 资本市场… title to the 长期风险保障机制 wording in 投标文件.tx, preferring the form in
        /// full-width parentheses. When that form is absent, it replaces the bare title together
        /// with a nearby file-name marker. The file is saved in either case.
        /// </summary>
        public static void UpdateBidTx_4_17_4_77(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                // 为了ServerTextControl创建的时候，有足够内存可以分配，建议一个文件一个实例，创建Dispose。
                textControl.Create();

                // 1. load document content from file
                using (FileStream fileStream = new FileStream(prjFileInfo.BaseDir + "\\投标文件.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    textControl.Load(fileStream, StreamType.InternalUnicodeFormat);
                    fileStream.Close();
                }

                var tempTitle = "（资本市场保险产品均衡定价机制工具箱应用情况）";
                var tempTitleIndex = textControl.Find(tempTitle);
                if (tempTitleIndex > -1)
                {
                    int length = tempTitle.Length;
                    textControl.Select(tempTitleIndex, length);
                    textControl.Selection.Text = "（长期风险保障机制工具箱应用情况）";
                }
                else
                {
                    var tempTitle2 = "资本市场保险产品均衡定价机制工具箱应用情况";
                    var tempTitleIndex2 = textControl.Find(tempTitle2);
                    var tempTitleIndex3 = "投标文件. /tx37-1-施工组织设计";
                    var tempTitleIndex4 = textControl.Find(tempTitleIndex3);
                    // The bare title and the marker must both exist, with the marker after the
                    // title and less than 30 characters from its start. This keeps a marker
                    // elsewhere in the document from widening the selection.
                    if (tempTitleIndex2 > -1 && tempTitleIndex4 > -1 && tempTitleIndex4 >tempTitleIndex2 && (tempTitleIndex4-tempTitleIndex2)< 30) // 程序安全边界考虑  
                    {                        
                        //S～T 段落之间的文字(文字):“资本市场保险产品均衡定价机制工具箱应用情况”替换成“长期风险保障机制工具箱应用情况”，并折行
                        int length = tempTitleIndex4 - tempTitleIndex2 + tempTitleIndex3.Length;
                        // The length spans from the title through the end of the 20-character
                        // marker. With the title at 100 and the marker at 121, 41 characters are
                        // replaced by the new title, which removes the marker text as well.
                        textControl.Select(tempTitleIndex2, length);
                        textControl.Selection.Text = "长期风险保障机制工具箱应用情况";
                    }
                }

                textControl.Save(prjFileInfo.BaseDir + "\\投标文件.tx", StreamType.InternalUnicodeFormat);
            }
        }
        /// <summary>
        /// Rebuilds the swhjs section of 投标文件.xml from 投标文件.tx. The XML is loaded and the section
        /// emptied first. The rest runs in a DocumentLoaded handler, fired by the Load at the end
        /// of this method. The handler settles fields and check marks, then, chapter by chapter,
        /// copies the text range into a scratch control, swaps bookmarked tables for JPEG names,
        /// places attachments, renders a PDF, extracts images and text, and appends numbered node
        /// elements. The XML is saved only after every chapter succeeds.
        /// </summary>
        public static void OutputJsb(BidderFileInfo prjFileInfo, IWordOperate wordOperate)
        {
            XmlDocument doc = new XmlDocument();
            string bidFileXmlPath = prjFileInfo.BaseDir + "\\投标文件.xml";
            doc.Load(bidFileXmlPath);

            XmlNode swhjsNode = doc.SelectSingleNode("root/tdwj_txt/txnr_data/swhjs");
            // Without the swhjs node there is nothing to fill, so the method returns before the
            // .tx file is opened.
            if (swhjsNode == null) return;
            // Full-colour mode is on when any key_附件A entry has a value containing 否. The flag is
            // negated and passed to the grayscale conversion of the exported images.
            bool IsFullColorMode = prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "key_附件A" && !string.IsNullOrEmpty(x.Value) && x.Value.Contains("否"));
            // The old section content is dropped from the in-memory document here, but reaches
            // disk only through doc.Save after all chapters are processed.
            swhjsNode.InnerXml = string.Empty;

            using (ServerTextControl textControl = new ServerTextControl())
            {
                // 为了ServerTextControl创建的时候，有足够内存可以分配，建议一个文件一个实例，创建Dispose。
                textControl.Create();

                var bookmarks = new List<DocumentTarget>();

                // All the work happens in this handler, which must be attached before the Load at
                // the end of the method. It reads captured locals such as doc, swhjsNode,
                // bidFileXmlPath and IsFullColorMode.
                textControl.DocumentLoaded += (o, e) =>
                {

                    textControl.HeadersAndFooters.Remove(HeaderFooterType.ContinuedOddPage);

                    // the selection start and length are set to 0
                    // by the Load method, therefore you have to
                    // call SelectAll before changing features
                    // like the TextBackColor to modify the whole
                    // text of the ServerTextControl
                    textControl.SelectAll();

                    // set the TextBackColor to highlight all the marked text
                    textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;

                    //遍历删除文档中所有的Change内容
                    for (int i = textControl.TrackedChanges.Count; i >= 1; i--)
                    {
                        // The loop walks from Count down to 1, so each removal happens at the
                        // highest remaining index and the lower indices still to be visited keep
                        // pointing at the same changes; true is passed with every change.
                        textControl.TrackedChanges.Remove(textControl.TrackedChanges[i], true);
                    }

                    // set the selection start to 0 and length to 0.
                    textControl.Selection.Length = 0;

                    // get all bookmarks into the bookmarks array
                    bookmarks.AddRange(textControl.DocumentTargets.OfType<DocumentTarget>().ToList());

                    //变量标识符，主要用于PDF，PDF检验符号为＂√＂，目前显示为＂?＂
                    var index = textControl.Find(FileVerification.Common.Entities.Constants.WORD_CHECK, 0, FindOptions.MatchCase);

                    // Every occurrence of WORD_CHECK gets WORD_CHECK_FONTNAME, and the font is
                    // written only when it differs. The next search starts at index + 1 so the
                    // same match is not found again, and the loop ends when Find returns -1.
                    while (index != -1)
                    {
                        var length = FileVerification.Common.Entities.Constants.WORD_CHECK.Length;
                        textControl.Select(index, length);
                        if (textControl.Selection.FontName != FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME)
                        {
                            textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                        }

                        index = textControl.Find(FileVerification.Common.Entities.Constants.WORD_CHECK, index + 1, FindOptions.MatchCase);
                    }

                    //所有的自定义域
                    foreach (var field in textControl.ApplicationFields.OfType<ApplicationField>().Where(x => x.Length > 0 && x.Parameters != null && x.Parameters.Length > 1).ToList())
                    {
                        // The field list is a ToList snapshot, so removing fields inside the loop
                        // does not disturb the enumeration. Attachment fields are skipped here and
                        // handled later, when each chapter is rendered.
                        if (field.Parameters[0] == FileVerification.Common.Entities.Constants.AttachmentFileType)
                        {
                            continue;
                        }
                        else
                        {
                            // The field code comes from the second parameter through
                            // FormatHelper.GetSourceFieldCode; fields for which it gives null or
                            // empty are left as they are.
                            var fieldCode = FormatHelper.GetSourceFieldCode(field.Parameters[1]);

                            if (string.IsNullOrEmpty(fieldCode))
                            {
                                continue;
                            }

                            // Fields whose code contains key_Check% are removed, and nothing more
                            // is done with them.
                            if (fieldCode.Contains("key_Check%"))
                            {
                                textControl.ApplicationFields.Remove(field);
                                continue;
                            }
                            // The first ProjectInfoList entry with a matching WordFieldName
                            // decides the outcome. There are three paths: entries marked deleted
                            // or IsChecked, entries with an empty value, and entries with a value.
                            // Codes with no entry go to the final else branch.
                            var projectInfo = prjFileInfo.ProjectInfoList.Where(t => t.WordFieldName == fieldCode).FirstOrDefault();

                            if (projectInfo != null)
                            {
                                // For deleted or IsChecked entries the field is removed, and the
                                // page that held it is cleared when nothing but whitespace is left
                                // on it.
                                if (projectInfo.IsDeletedField || projectInfo.Type == "IsChecked")
                                {
                                    // The caret is moved to the field so that InputPosition.Page
                                    // names the page holding it, and that number indexes the page
                                    // collection fetched just before.
                                    textControl.InputPosition = new InputPosition(field.Start);

                                    var pages = textControl.GetPages();
                                    var pageOne = textControl.InputPosition.Page;

                                    var pageRef = pages[pageOne];

                                    textControl.ApplicationFields.Remove(field);
                                    // As with fields, the page's Start is shifted by one for
                                    // Select, and the page's whole text range is selected after
                                    // the field is gone.
                                    textControl.Select(pageRef.Start - 1, pageRef.Length);
                                    // The page is emptied only when the document has more than one
                                    // page and the selected text is null, empty or whitespace, so
                                    // a sole page is never deleted. Special objects in the
                                    // selection are removed before its text is cleared.
                                    if (pages.Count > 1 && string.IsNullOrWhiteSpace(textControl.Selection.Text))
                                    {
                                        TxFileUpdateBase.RemoveSpecialObjectInSelection(textControl);

                                        textControl.Selection.Text = "";
                                    }
                                }
                                else if (string.IsNullOrEmpty(projectInfo.Value))
                                {

                                    //值是空的话
                                    if (projectInfo.IsDeletedWithEmpty)
                                    {
                                        // Entries flagged IsDeletedWithEmpty lose the field
                                        // entirely when their value is empty.
                                        textControl.ApplicationFields.Remove(field);
                                    }
                                    else
                                    {
                                        // A field that still shows check or uncheck marks is
                                        // rebuilt piece by piece. Each mark becomes its own
                                        // non-editable field in the check font, and the text
                                        // between marks is set in Arial with a bold underline.
                                        if (!string.IsNullOrEmpty(field.Text) && (field.Text.Contains(FileVerification.Common.Entities.Constants.WORD_UNCHECK) || field.Text.Contains(FileVerification.Common.Entities.Constants.WORD_CHECK)))
                                        {
                                            var fieldText = field.Text;
                                            // The field is selected with SetSelection, formatted
                                            // and then removed. Its saved text, fieldText, is
                                            // written back in pieces starting from field.Start -
                                            // 1.
                                            TxFileUpdateBase.SetSelection(textControl, field.Start - 1, field.Length, true);

                                            textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                            textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                            textControl.Selection.ForeColor = System.Drawing.Color.Black;
                                            textControl.ApplicationFields.Remove(field);
                                            TxFileUpdateBase.SetInputPosition(textControl, field.Start - 1);
                                            // Splitting on WORD_CHECK first and then splitting
                                            // each part on WORD_UNCHECK preserves the original
                                            // order. For text a, CHECK, b, UNCHECK, c, the outer
                                            // split gives [a, b UNCHECK c]: a is written and a
                                            // CHECK field follows; then b, an UNCHECK field, and
                                            // c. The countOne and countTwo tests add a mark only
                                            // between pieces, matching the separators that Split
                                            // consumed.
                                            var vv = fieldText.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_CHECK }, StringSplitOptions.None);

                                            int countOne = 1;
                                            foreach (var v in vv)
                                            {
                                                var vvv = v.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_UNCHECK }, StringSplitOptions.None);
                                                int countTwo = 1;
                                                foreach (var item in vvv)
                                                {
                                                    // Assigning Selection.Text inserts the piece and
                                                    // leaves the caret after it. Start is therefore
                                                    // stepped back by the piece's length and Length is
                                                    // set, which reselects just the inserted text for
                                                    // formatting. The caret then moves to its end. An
                                                    // empty piece, as when the text begins with a mark,
                                                    // inserts nothing.
                                                    textControl.Selection.Text = item;
                                                    textControl.Selection.Start = textControl.Selection.Start - item.Length;
                                                    textControl.Selection.Length = item.Length;
                                                    textControl.Selection.FontName = "Arial";
                                                    textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                                    TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);

                                                    if (countTwo < vvv.Length)
                                                    {
                                                        // Each inserted mark field has type key_null, shows
                                                        // the mark, carries SpecCharType, a fresh GUID and
                                                        // checkFlases as parameters, and is not editable.
                                                        var appField = new ApplicationField(ApplicationFieldFormat.FormattingEnabled, "key_null", FileVerification.Common.Entities.Constants.WORD_UNCHECK, new string[] { FileVerification.Common.Entities.Constants.SpecCharType, Guid.NewGuid().ToString(), "checkFlases" });
                                                        appField.Editable = false;
                                                        appField.DoubledInputPosition = true;
                                                        textControl.ApplicationFields.Add(appField);
                                                        // The new mark field is selected and given
                                                        // WORD_CHECK_FONTNAME. The caret then moves past it
                                                        // and the font and underline are set again at the
                                                        // caret, so the next piece is not written in the
                                                        // check font.
                                                        TxFileUpdateBase.SetSelection(textControl, appField.Start - 1, appField.Length, false);
                                                        textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                                        TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                                        textControl.Selection.FontName = "Arial";
                                                        textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                                    }
                                                    countTwo += 1;
                                                }


                                                if (countOne < vv.Length)
                                                {
                                                    // The WORD_CHECK mark between outer parts is
                                                    // inserted the same way as the uncheck mark above
                                                    // it.
                                                    var appField_two = new ApplicationField(ApplicationFieldFormat.FormattingEnabled, "key_null", FileVerification.Common.Entities.Constants.WORD_CHECK, new string[] { FileVerification.Common.Entities.Constants.SpecCharType, Guid.NewGuid().ToString(), "checkFlases" });
                                                    appField_two.Editable = false;
                                                    appField_two.DoubledInputPosition = true;
                                                    textControl.ApplicationFields.Add(appField_two);
                                                    TxFileUpdateBase.SetSelection(textControl, appField_two.Start - 1, appField_two.Length, false);
                                                    textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                                    TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);
                                                    textControl.Selection.FontName = "Arial";
                                                    textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                                }

                                                countOne += 1;
                                            }
                                        }
                                        else
                                        {

                                            // Field text that does not start with { is assigned to
                                            // itself. Text that starts with { is replaced with
                                            // Aspose.Words' non-breaking space, because this
                                            // entry's value is empty.
                                            if (!field.Text.StartsWith("{") && !string.IsNullOrEmpty(field.Text))
                                            {
                                                ((TXTextControl.TextField)field).Text = field.Text;
                                            }
                                            else
                                            {
                                                ((TXTextControl.TextField)field).Text = Aspose.Words.ControlChar.NonBreakingSpace;
                                            }

                                            TxFileUpdateBase.SetSelection(textControl, field.Start - 1, field.Length, true);

                                            // isChecked is true when the trimmed text of the
                                            // field's line equals the trimmed field text, meaning
                                            // the field stands alone on its line. Such fields, and
                                            // codes listed in
                                            // BaseEnv.NoShowInPDFWithEmptyValueFields, get a bold
                                            // underline.
                                            bool isChecked = textControl.Lines.GetItem(field.Start).Text.Trim() == field.Text.Trim();
                                            if (Enumerable.Contains(BaseEnv.NoShowInPDFWithEmptyValueFields, fieldCode) || isChecked)
                                            {
                                                textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                            }
                                            textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                            textControl.Selection.ForeColor = System.Drawing.Color.Black;
                                        }
                                    }
                                }
                                else
                                {
                                    //有值                                    
                                    if (!string.IsNullOrEmpty(projectInfo.Value) && (field.Text == FileVerification.Common.Entities.Constants.WORD_UNCHECK || field.Text == FileVerification.Common.Entities.Constants.WORD_CHECK))
                                    {
                                        TxFileUpdateBase.SetSelection(textControl, field.Start - 1, field.Length, true);
                                        textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                        textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                        textControl.Selection.ForeColor = System.Drawing.Color.Black;
                                        textControl.Selection.FontName = "Arial";
                                        continue;
                                    }

                                    // Picture entries whose value differs from the field text get
                                    // that value as the new field text.
                                    if (projectInfo.Type == "Picture" && projectInfo.Value != field.Text)
                                    {
                                        field.Text = projectInfo.Value;
                                    }
                                    TxFileUpdateBase.SetSelection(textControl, field.Start - 1, field.Length, true);
                                    textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                    textControl.Selection.ForeColor = System.Drawing.Color.Black;
                                    //替换标识符
                                    if (!string.IsNullOrEmpty(field.Text))
                                    {
                                        // Fields whose text contains marks are rebuilt with the
                                        // same split-and-insert sequence as in the empty-value
                                        // case. The difference is that the inserted fields carry
                                        // checkFlases2 and no underline is applied before the
                                        // field is removed.
                                        if (field.Text.Contains(FileVerification.Common.Entities.Constants.WORD_CHECK) || field.Text.Contains(FileVerification.Common.Entities.Constants.WORD_UNCHECK))
                                        {
                                            #region 替换字段值

                                            var fieldText = field.Text;
                                            textControl.ApplicationFields.Remove(field);
                                            TxFileUpdateBase.SetInputPosition(textControl, field.Start - 1);

                                            var cc = fieldText.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_CHECK }, StringSplitOptions.None);

                                            int countOne = 1;
                                            foreach (var c in cc)
                                            {
                                                var ccc = c.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_UNCHECK }, StringSplitOptions.None);

                                                int countTwo = 1;
                                                foreach (var k in ccc)
                                                {
                                                    textControl.Selection.Text = k;
                                                    textControl.Selection.Start = textControl.Selection.Start - k.Length;
                                                    textControl.Selection.Length = k.Length;
                                                    textControl.Selection.FontName = "Arial";
                                                    textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                                    TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);


                                                    if (countTwo < ccc.Length)
                                                    {
                                                        var appField = new ApplicationField(ApplicationFieldFormat.FormattingEnabled, "key_null", FileVerification.Common.Entities.Constants.WORD_UNCHECK,
                                                            new string[] { FileVerification.Common.Entities.Constants.SpecCharType, Guid.NewGuid().ToString(), "checkFlases2" });
                                                        appField.Editable = false;
                                                        appField.DoubledInputPosition = true;
                                                        textControl.ApplicationFields.Add(appField);
                                                        TxFileUpdateBase.SetSelection(textControl, appField.Start - 1, appField.Length, false);
                                                        textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                                        TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);

                                                        textControl.Selection.FontName = "Arial";
                                                        textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                                    }
                                                    countTwo += 1;
                                                }

                                                if (countOne < cc.Length)
                                                {
                                                    var appField = new ApplicationField(ApplicationFieldFormat.FormattingEnabled, "key_null", FileVerification.Common.Entities.Constants.WORD_CHECK,
                                                        new string[] { FileVerification.Common.Entities.Constants.SpecCharType, Guid.NewGuid().ToString(), "checkFlases2" });
                                                    appField.Editable = false;
                                                    appField.DoubledInputPosition = true;
                                                    textControl.ApplicationFields.Add(appField);
                                                    TxFileUpdateBase.SetSelection(textControl, appField.Start - 1, appField.Length, false);
                                                    textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                                    TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);

                                                    textControl.Selection.FontName = "Arial";
                                                    textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                                }

                                                countOne += 1;
                                            }

                                            #endregion
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For codes with no ProjectInfo entry, there are four outcomes. A
                                // whole {…} placeholder becomes a non-breaking space. A single
                                // mark gets the check font. Text containing marks is rebuilt. Any
                                // other text only has its highlight and colour cleared.
                                if (!string.IsNullOrEmpty(field.Text))
                                {
                                    if (field.Text.StartsWith("{") && field.Text.EndsWith("}"))
                                    {
                                        //避免不规整的，导致 "}"或"{"残留                                        
                                        ((TXTextControl.TextField)field).Text = Aspose.Words.ControlChar.NonBreakingSpace;
                                        TxFileUpdateBase.SetSelection(textControl, field.Start - 1, field.Length, true);
                                        textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                        textControl.Selection.ForeColor = System.Drawing.Color.Black;
                                    }
                                    else
                                    {
                                        //替换标识符
                                        if (!string.IsNullOrEmpty(field.Text))
                                        {
                                            // A field that is exactly one mark keeps its mark and
                                            // gets WORD_CHECK_FONTNAME here, unlike the Arial
                                            // given to single marks in the value-present branch.
                                            if (field.Text == FileVerification.Common.Entities.Constants.WORD_UNCHECK || field.Text == FileVerification.Common.Entities.Constants.WORD_CHECK)
                                            {
                                                TxFileUpdateBase.SetSelection(textControl, field.Start - 1, field.Length, true);
                                                textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                                textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                textControl.Selection.ForeColor = System.Drawing.Color.Black;
                                                textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                                continue;
                                            }
                                        }

                                        if (!string.IsNullOrEmpty(field.Text))
                                        {
                                            // This is the same rebuild as above, with
                                            // checkFlases2. The continue after the region skips
                                            // the final formatting step, because the field has
                                            // already been removed.
                                            if (field.Text.Contains(FileVerification.Common.Entities.Constants.WORD_CHECK) || field.Text.Contains(FileVerification.Common.Entities.Constants.WORD_UNCHECK))
                                            {
                                                #region 替换字段值

                                                var fieldText = field.Text;

                                                TxFileUpdateBase.SetSelection(textControl, field.Start - 1, field.Length, true);
                                                textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                                textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                                textControl.Selection.ForeColor = System.Drawing.Color.Black;
                                                textControl.ApplicationFields.Remove(field);
                                                TxFileUpdateBase.SetInputPosition(textControl, field.Start - 1);

                                                var cc = fieldText.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_CHECK }, StringSplitOptions.None);

                                                int countOne = 1;
                                                foreach (var c in cc)
                                                {
                                                    var ccc = c.Split(new string[] { FileVerification.Common.Entities.Constants.WORD_UNCHECK }, StringSplitOptions.None);

                                                    int countTwo = 1;
                                                    foreach (var k in ccc)
                                                    {
                                                        textControl.Selection.Text = k;
                                                        textControl.Selection.Start = textControl.Selection.Start - k.Length;
                                                        textControl.Selection.Length = k.Length;
                                                        textControl.Selection.FontName = "Arial";
                                                        textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                                        TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);


                                                        if (countTwo < ccc.Length)
                                                        {
                                                            var appField = new ApplicationField(ApplicationFieldFormat.FormattingEnabled, "key_null", FileVerification.Common.Entities.Constants.WORD_UNCHECK,
                                                                new string[] { FileVerification.Common.Entities.Constants.SpecCharType, Guid.NewGuid().ToString(), "checkFlases2" });
                                                            appField.Editable = false;
                                                            appField.DoubledInputPosition = true;
                                                            textControl.ApplicationFields.Add(appField);
                                                            TxFileUpdateBase.SetSelection(textControl, appField.Start - 1, appField.Length, false);
                                                            textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                                            TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);

                                                            textControl.Selection.FontName = "Arial";
                                                            textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                                        }
                                                        countTwo += 1;
                                                    }

                                                    if (countOne < cc.Length)
                                                    {
                                                        var appField = new ApplicationField(ApplicationFieldFormat.FormattingEnabled, "key_null", FileVerification.Common.Entities.Constants.WORD_CHECK,
                                                            new string[] { FileVerification.Common.Entities.Constants.SpecCharType, Guid.NewGuid().ToString(), "checkFlases2" });
                                                        appField.Editable = false;
                                                        appField.DoubledInputPosition = true;
                                                        textControl.ApplicationFields.Add(appField);
                                                        TxFileUpdateBase.SetSelection(textControl, appField.Start - 1, appField.Length, false);
                                                        textControl.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                                        TxFileUpdateBase.SetInputPosition(textControl, textControl.Selection.Start + textControl.Selection.Length);

                                                        textControl.Selection.FontName = "Arial";
                                                        textControl.Selection.Underline = FontUnderlineStyle.Bold;
                                                    }

                                                    countOne += 1;
                                                }

                                                #endregion
                                                continue;
                                            }
                                        }

                                        // Plain text left in the field has its highlight made
                                        // transparent and its text set to black.
                                        if (!string.IsNullOrEmpty(field.Text))
                                        {
                                            TxFileUpdateBase.SetSelection(textControl, field.Start - 1, field.Length, true);
                                            textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;
                                            textControl.Selection.ForeColor = System.Drawing.Color.Black;
                                        }
                                    }
                                }
                            }

                        }

                    }

                    // This second control holds one chapter at a time and is cleared before each
                    // chapter's range is loaded into it.
                    using (ServerTextControl tempTextControl = new ServerTextControl())
                    {
                        tempTextControl.Create();
                        // The temp folder sits under the parent of Path.GetDirectoryName(BaseDir).
                        // For BaseDir D:\data\proj\bid that parent is D:\data, which gives
                        // D:\data\temp\docPartsTemp\<guid>\. A fresh GUID per call gives each
                        // export its own folder.
                        DirectoryInfo parent = Directory.GetParent(Path.GetDirectoryName(prjFileInfo.BaseDir));
                        string tempFolderPath = parent + $@"\temp\docPartsTemp" + $@"\{Guid.NewGuid().ToString()}\";
                        if (!Directory.Exists(tempFolderPath))
                        {
                            Directory.CreateDirectory(tempFolderPath);
                        }
                        // A snapshot of all application fields after the rewrite above; chapter
                        // boundaries are looked up in it by their displayed text.
                        List<ApplicationField> one = textControl.ApplicationFields.Cast<ApplicationField>().ToList();

                        //写行分割文件序号
                        var fileOrders = new List<KeyValueItem>
                        {
                            new KeyValueItem { Key ="gsbg_1", Value = "二" },
                            new KeyValueItem { Key ="gsbg_2", Value = "三" },
                            new KeyValueItem { Key ="gsbg_3", Value = "四" },
                            new KeyValueItem { Key ="gsbg_4", Value = "五" },
                            new KeyValueItem { Key ="gsbg_5", Value = "六" },
                            new KeyValueItem { Key ="gsbg_6", Value = "七" },
                            new KeyValueItem { Key ="gsbg_7", Value = "八" },
                            new KeyValueItem { Key ="gsbg_8", Value = "九" },
                            new KeyValueItem { Key ="gsbg_9", Value = "十" },
                            new KeyValueItem { Key ="gsbg_10", Value = "十一" },
                            new KeyValueItem { Key ="gsbg_11", Value = "十二" },
                            new KeyValueItem { Key ="gsbg_12", Value = "十三" }
                        };

                        // chapterIndex, rootNode and contentNode are reused for every node
                        // written. count is the running seqNo and also names the image folder of
                        // the node being filled; for example, count 4 gives dataId 004 and the
                        // folder ConvertImages\004.
                        string chapterIndex = "";
                        XmlElement rootNode = null;
                        XmlElement contentNode = null;
                        int count = 1;

                        //清除上次转换过来的散图
                        string fileDir = prjFileInfo.BaseDir + "\\ConvertImages";
                        // ConvertImages is deleted and recreated so that images from an earlier
                        // export cannot mix with this one's numbering.
                        if (Directory.Exists(fileDir))
                        {
                            Directory.Delete(fileDir, true);
                        }
                        Directory.CreateDirectory(fileDir);

                        //清除残留文件
                        string tempFileDir = Path.Combine(prjFileInfo.BaseDir, "temp");
                        // BaseDir\temp receives the table JPEGs. An existing folder is emptied
                        // through ClearDir, so names from earlier runs do not linger.
                        if (!Directory.Exists(tempFileDir))
                        {
                            Directory.CreateDirectory(tempFileDir);
                        }
                        else
                        {
                            FileVerification.Common.FileHelper.ClearDir(tempFileDir);
                        }

                        // multipleChapters counts how many nodes the current chapter has already
                        // been split into by the 20000-character limit. It is reset for each
                        // chapter and gives later parts a numbered title.
                        var multipleChapters = 0;// 表示多个转换标签
                        var titleList = new List<string>()
                        {
                            Environment.NewLine,
                            " ",
                            "、",
                            "　",
                            "（",
                            "\n"
                        };
                        // The loop stops one short of the last entry, because each chapter ends
                        // where the next entry's heading begins. With twelve entries, chapters
                        // gsbg_1 to gsbg_11 are exported, and gsbg_12 only marks the end of
                        // gsbg_11.
                        for (int i = 0; i < fileOrders.Count - 1; i++)
                        {
                            // 因为每次转换的文件名不同，所以需要初始化。
                            multipleChapters = 0;
                            List<string> exportImages = new List<string>();
                            // Each key splits on '_' into metaKey and chapterName, the text after
                            // the underscore; gsbg_3 gives 3. The heading field is the one whose
                            // text equals that number after Helper.TrimAll is applied to both
                            // sides.
                            var metaKeyValues = fileOrders[i].Key.Split('_');
                            var metaKey = metaKeyValues[0];
                            if (metaKey == "")
                            {
                                continue;
                            }
                            var chapterName = metaKeyValues[1];
                            var chapterTitle = chapterName;
                            // The second chapter (i == 1) gets the title 目录 in the XML; the others
                            // use the number as their title.
                            if (i == 1)
                            {
                                chapterTitle = "目录";
                            }

                            //找到每个章节的范围，并转成文本和图片，写入xml节点
                            int startLineNum = -1;
                            var chapterStartApp = one.FirstOrDefault(x => !string.IsNullOrEmpty(x.Text) && FileVerification.Common.Helper.TrimAll(x.Text) == FileVerification.Common.Helper.TrimAll(chapterName));
                            if (chapterStartApp!=null)
                            {
                                // The chapter starts on the line after its heading field: the
                                // number of the line holding the position just past the field,
                                // plus one.
                                startLineNum = textControl.Lines.GetItem(chapterStartApp.Start + chapterStartApp.Length).Number + 1;
                            }

                            int endLineNum = -1;
                            var nextChapterFileText = fileOrders[i + 1].Key.Split('_')[1];
                            // The end marker is the next entry's number, except for the first
                            // chapter, which ends at the field reading 投标人名称.
                            if (i == 0)
                            {
                                nextChapterFileText = "投标人名称";
                            }
                            var chapterEndApp = one.FirstOrDefault(x => !string.IsNullOrEmpty(x.Text) && FileVerification.Common.Helper.TrimAll(x.Text) == FileVerification.Common.Helper.TrimAll(nextChapterFileText));
                            if (chapterEndApp!=null)
                            {
                                // The chapter's last line is taken as the line before the end
                                // field's line.
                                endLineNum = textControl.Lines.GetItem(chapterEndApp.Start).Number -1;
                            }

                            string chapterText = "";

                            // Both boundaries are required. If either is missing, chapterText
                            // stays empty and the blank-body check further down throws for this
                            // chapter.
                            if (startLineNum > -1 && endLineNum > -1)
                            {
                                #region 写文件文本到xml节点，单段落写

                                var fileFullPath = Path.Combine(tempFolderPath, Guid.NewGuid().ToString() + ".pdf");                                
                                var startLine = textControl.Lines[startLineNum];
                                var endLine = textControl.Lines[endLineNum];

                                // The range runs from the first line's start up to the end line's
                                // start. With startLine.Start 1201 and endLine.Start 5001,
                                // Select(1200, 3800) covers one-based positions 1201 to 5000, so
                                // the line at endLineNum itself is not included.
                                textControl.Select(startLine.Start - 1, endLine.Start - startLine.Start);

                                byte[] bb;
                                // The selection is copied as TX internal bytes and loaded into the
                                // scratch control, so the table and image edits below never touch
                                // the main document.
                                textControl.Selection.Save(out bb, BinaryStreamType.InternalUnicodeFormat);
                                tempTextControl.Clear();
                                tempTextControl.Load(bb,BinaryStreamType.InternalUnicodeFormat);

                                // The chapter copy's bookmarks, listed once. A table is turned
                                // into images only when one of them lies inside it, and that
                                // bookmark's name becomes the image name.
                                var targetsInPart = tempTextControl.DocumentTargets.Cast<DocumentTarget>().ToList();

                                // 倒序处理表格，表格转成图片后以图片名称替换
                                for (int tableIndex = tempTextControl.Tables.Count; tableIndex > 0; tableIndex--)
                                {
                                    // Tables are handled from last to first. Replacing a table
                                    // with image names changes the text length, which would shift
                                    // the positions of any table after it but not of those before
                                    // it.
                                    var _table = tempTextControl.Tables[tableIndex];
                                    var tableStart = _table.Cells[1, 1].Start;
                                    int selectStart = tableStart;
                                    int selectLength = -1;
                                    // tableEnd is the start of the bottom-right cell, and a
                                    // bookmark between the first cell's start and this position
                                    // counts as inside the table.
                                    int tableEnd = _table.Cells[_table.Rows.Count, _table.Columns.Count].Start;

                                    var tableNameTarget = targetsInPart.FirstOrDefault(x => x.Start >= tableStart && x.Start <= tableEnd);
                                    if (tableNameTarget!=null)
                                    {
                                        var tableStartPage = tempTextControl.GetPages().GetItem(tableStart);
                                        // Walks back through the paragraphs above the table,
                                        // stopping once one starts before the table's page. The
                                        // first paragraph whose trimmed text starts or ends with （
                                        // is taken as a caption. The selection is then widened to
                                        // start at that paragraph (shifted by one) and run to
                                        // tableEnd.
                                        var tableNameParaNumber = tempTextControl.Paragraphs.GetItem(tableStart).Number -1;
                                        bool flag = false;
                                        for (int i1 = tableNameParaNumber; i1 > 0; i1--)
                                        {
                                            var para = tempTextControl.Paragraphs[i1];
                                            if (para.Start < tableStartPage.Start - 1)
                                            {
                                                break;
                                            }
                                            var _text = para.Text.Trim();
                                            if (_text.StartsWith("（") || _text.EndsWith("（"))
                                            {
                                                flag = true;
                                                selectStart = para.Start - 1;
                                                selectLength = tableEnd - para.Start;
                                                break;
                                            }
                                        }

                                        // 表格后一行是否是小括号开始。
                                        var tableParaEnd = tempTextControl.GetPages().GetItem(tableEnd);
                                        // Paragraphs after the table are checked up to the end of
                                        // the table's page. The first non-empty one ends the
                                        // search; if it starts with （, the selection is extended
                                        // to that paragraph's end.
                                        var tableEndLineTable = tempTextControl.Paragraphs.GetItem(tableEnd).Number + 1;
                                        var tableEndPara = tempTextControl.Paragraphs.GetItem(tableParaEnd.Start + tableParaEnd.Length).Number;
                                        for (int i2 = tableEndLineTable; i2 <= tableEndPara; i2++)
                                        {
                                            var binDataLine = tempTextControl.Paragraphs[i2];
                                            if (binDataLine.Start > tableParaEnd.Start + tableParaEnd.Length)
                                            {
                                                break;
                                            }
                                            var _text2 = binDataLine.Text.Trim();
                                            if (_text2.StartsWith("（"))
                                            {
                                                flag = true;
                                                selectLength = binDataLine.Start + binDataLine.Length - selectStart;
                                                break;
                                            }
                                            else if (!string.IsNullOrEmpty(_text2))
                                            {
                                                break;
                                            }
                                        }

                                        // When a caption was found on either side, the widened
                                        // range is used; otherwise only the table itself is used.
                                        if (flag)
                                        {
                                            tempTextControl.Select(selectStart, selectLength);
                                        }
                                        else
                                        {
                                            _table.Select();
                                        }
                                        // The chosen range is saved to bytes, rendered alone in
                                        // its own control to a PDF inside a fresh GUID folder, and
                                        // each remaining page then becomes a JPEG.
                                        tempTextControl.Selection.Save(out byte[] docBinData, BinaryStreamType.InternalUnicodeFormat);

                                        string tablePartDir = Path.Combine(tempFolderPath, Guid.NewGuid().ToString());
                                        if (Directory.Exists(tablePartDir))
                                        {
                                            Directory.Delete(tablePartDir, true);
                                        }
                                        Directory.CreateDirectory(tablePartDir);
                                        var imageCountThree = 1;

                                        using (ServerTextControl tableTextControl = new ServerTextControl())
                                        {
                                            tableTextControl.Create();
                                            tableTextControl.Load(docBinData, BinaryStreamType.InternalUnicodeFormat);
                                            string tablePdfPath = Path.Combine(tablePartDir, Guid.NewGuid().ToString() + ".pdf");
                                            tableTextControl.Save(tablePdfPath, StreamType.AdobePDF);
                                            string tableImageName = "";
                                            string tableImageNames = "";

                                            using (var pdfDoc = new Aspose.Pdf.Document(tablePdfPath))
                                            {
                                                var jpegDevice = new JpegDevice(new Resolution(96));

                                                // Blank pages are deleted from the highest number
                                                // down, so the page numbers still to be visited stay
                                                // valid; afterwards Pages.Count counts only
                                                // non-blank pages.
                                                foreach (var page in pdfDoc.Pages.OrderByDescending(x => x.Number).ToArray())
                                                {
                                                    if (page.IsBlank(1))
                                                    {
                                                        pdfDoc.Pages.Delete(page.Number);
                                                    }
                                                }

                                                foreach (Aspose.Pdf.Page page in pdfDoc.Pages)
                                                {
                                                    if (page.IsBlank(1))
                                                    {                                            
                                                        continue;
                                                    }
                                                    var pageText = new Aspose.Pdf.Text.TextAbsorber();
                                                    page.Accept(pageText);
                                                    string text = pageText.Text.TrimStart();
                                                    // Pages whose text, after TrimAll, starts with 第1页，共
                                                    // are not exported. Names get a three-digit suffix
                                                    // only when more than one page remains: bookmark
                                                    // tb_a over two pages gives tb_a001.jpg and
                                                    // tb_a002.jpg, and over one page gives tb_a.jpg.
                                                    if (string.IsNullOrEmpty(text) || !FileVerification.Common.Helper.TrimAll(text).StartsWith("第1页，共"))
                                                    {
                                                        string pageIndex = pdfDoc.Pages.Count > 1 ? imageCountThree.ToString().PadLeft(3, '0') : "";
                                                        tableImageName = tableNameTarget.TargetName + pageIndex + ".jpg";
                                                        string tableImagePath = Path.Combine(tempFileDir, tableImageName);
                                                        tableImageNames = tableImageNames + tableImageName + Environment.NewLine;
                                                        using (FileStream fileStream = new FileStream(tableImagePath, FileMode.Create))
                                                        {
                                                            // JpegDevice at 96 dpi writes each page into
                                                            // BaseDir\temp, and tableImageNames collects the
                                                            // names, each followed by a line break.
                                                            jpegDevice.Process(page, fileStream);
                                                            fileStream.Close();
                                                            fileStream.Dispose();
                                                        }
                                                        imageCountThree++;
                                                    }
                                                }
                                            }

                                            int tableStartIndex = tableStart - 1;
                                            // The caret is put inside the table, at tableStart +
                                            // 1, because Tables.Remove with no arguments removes
                                            // the table at the input position.
                                            TxFileUpdateBase.SetInputPosition(tempTextControl, tableStart + 1);

                                            // selectLength becomes non-negative only when a
                                            // caption was found. In that case the whole range is
                                            // cleared after its special objects are removed, and
                                            // the caret goes to its start. Otherwise only the
                                            // table is removed and the caret goes to tableStart -
                                            // 1. Either way, the image names are written in its
                                            // place.
                                            if (selectStart > -1 && selectLength > -1)
                                            {
                                                tempTextControl.Select(selectStart, selectLength);
                                                TxFileUpdateBase.RemoveSpecialObjectInSelection(tempTextControl);// 去掉表格替换为其他字面量问题点

                                                tempTextControl.Selection.Text = "";

                                                tableStartIndex = selectStart;
                                                tempTextControl.InputPosition = new InputPosition(tableStartIndex);
                                            }
                                            else
                                            {
                                                tempTextControl.Tables.Remove();
                                                tempTextControl.InputPosition = new InputPosition(tableStartIndex);
                                            }
                                            tempTextControl.Selection.Text = tableImageNames;
                                        }
                                    }
                                }

                                var pic = 0;
                                var pic2 = 0;

                                // Page starts and text widths are captured once. An image belongs
                                // to the last page whose Start - 1 is at or before the image's
                                // TextPosition.
                                var pages = tempTextControl.GetPages().OfType<Page>().Select(v => new { v.Start, Width = v.TextBounds.Width }).ToList();
                                foreach (Image image in tempTextControl.Images)
                                {
                                    var imagePosition = image.TextPosition;
                                    var pageItem = pages.LastOrDefault(x => x.Start - 1 <= imagePosition);
                                    if (pageItem == null) continue;
                                    // Images wider than the page's text area are scaled to 50
                                    // units narrower than it, keeping proportions with integer
                                    // maths. For a page width of 9000 and a 12000 by 6000 image:
                                    // new width 8950, height 6000*8950/12000 = 4475, and both
                                    // scalings come to 74 percent after truncation. A zero result
                                    // leaves the scaling unchanged.
                                    if (image.Size.Width > pageItem.Width)
                                    {
                                        var imageWidth = pageItem.Width - 50; // 新图片宽度
                                        var NewimageHeight = (image.Size.Height * imageWidth) / image.Size.Width; // 计算新的纵向尺寸
                                        // 对 图片的横坐标，进行百分比计算
                                        pic = (imageWidth * 100) / image.Size.Width;
                                        if (pic > 0)
                                        {
                                            image.HorizontalScaling = pic;
                                        }

                                        pic2 = (NewimageHeight * 100) / image.Size.Height;
                                        if (pic2 > 0)
                                        {
                                            image.VerticalScaling = pic2;
                                        }
                                    }
                                }

                                var textImageFieldList = tempTextControl.ApplicationFields.Cast<ApplicationField>().ToList();
                                // Attachment fields are those whose first parameter equals
                                // AttachmentFileType. Parameters[1] and Parameters[2] later form
                                // the attachment path and the placeholder text.
                                var appFieldsTwo = (from a in textImageFieldList where (a.Parameters != null && a.Parameters.Length > 0 && a.Parameters[0] != null && a.Parameters[0] == FileVerification.Common.Entities.Constants.AttachmentFileType) select a).ToList();
                                var targetListTwo = tempTextControl.DocumentTargets.Cast<DocumentTarget>().ToList();
                                foreach (var item in appFieldsTwo)
                                {
                                    // A bookmark named Parameters[1] + _page, when present, gets a
                                    // next-page break just before it, so the attachment
                                    // placeholder starts a page.
                                    var target = targetListTwo.FirstOrDefault(x => x.TargetName == item.Parameters[1] + "_page");
                                    if (target != null)
                                    {
                                        tempTextControl.InputPosition = new InputPosition(target.Start - 1);
                                        tempTextControl.Sections.Add(SectionBreakKind.NextPage);
                                    }
                                    // The field text becomes {Parameters[1]} so that the
                                    // placeholder can be found again as text in the rendered PDF.
                                    var itemValue = "{" + item.Parameters[1] + "}";
                                    ((TXTextControl.TextField)item).Text = itemValue;

                                }

                                // The chapter is rendered once, and attachment pages are then
                                // swapped into this PDF file.
                                tempTextControl.Save(fileFullPath, StreamType.AdobePDF);

                                #endregion

                                #region 附件页替换

                                if (appFieldsTwo.Count > 0)
                                {
                                    foreach (var item in appFieldsTwo)
                                    {
                                        // The PDF is read fully into memory on each pass, so the
                                        // file on disk is not held open while its path is handed
                                        // to ReplacePageInPdf, and each pass reads the result of
                                        // the previous one.
                                        using (var pdfStream = new MemoryStream(File.ReadAllBytes(fileFullPath)))
                                        using (var pdfDoc = new Aspose.Pdf.Document(pdfStream))
                                        {
                                            // The attachment path joins BaseDir and Parameters[1]
                                            // with no separator between them, then adds a
                                            // backslash and Parameters[2].
                                            var attachmentPath = prjFileInfo.BaseDir + item.Parameters[1] + "\\" + item.Parameters[2];
                                            tempTextControl.InputPosition = new InputPosition(item.Start);
                                            tempTextControl.GetPages();
                                            // The page number starts as the TX layout page of the
                                            // field. It is replaced by the page of the first PDF
                                            // text fragment matching {Parameters[1]} when one
                                            // exists; the fragment collection is indexed from 1.
                                            var pageNumber = tempTextControl.InputPosition.Page;
                                            var fragmentAbsorber = new Aspose.Pdf.Text.TextFragmentAbsorber("{" + item.Parameters[1] + "}");
                                            pdfDoc.Pages.Accept(fragmentAbsorber);
                                            var fragments = fragmentAbsorber.TextFragments;
                                            if (fragments.Count > 0)
                                            {
                                                pageNumber = fragments[1].Page.Number;
                                            }
                                            // A missing attachment aborts the export with an
                                            // exception that names the file.
                                            if (!File.Exists(attachmentPath))
                                            {
                                                throw new Exception("批注" + Path.GetFileName(attachmentPath) + "");
                                            }
                                            // Word files are converted to PDF through wordOperate
                                            // first, and a failed conversion throws; PDF files are
                                            // copied into the temp folder. Either way the result
                                            // replaces the placeholder page. Files of other types
                                            // leave the placeholder in place.
                                            if (FileVerification.Common.FileHelper.IsWordFile(attachmentPath))
                                            {
                                                var wordPdfName = Guid.NewGuid().ToString() + ".pdf";
                                                var wordPdfPath = Path.Combine(tempFolderPath, wordPdfName);
                                                if (!wordOperate.WordToPdfEx(attachmentPath, wordPdfPath))
                                                {
                                                    throw new Exception("批注" + Path.GetFileName(attachmentPath) + "");
                                                }
                                                PdfHelper.ReplacePageInPdf(fileFullPath, wordPdfPath, pageNumber);
                                                continue;
                                            }
                                            if (FileVerification.Common.FileHelper.IsPdfFile(attachmentPath))
                                            {
                                                var pdfCopyName = Guid.NewGuid().ToString() + ".pdf";
                                                var pdfCopyPath = Path.Combine(tempFolderPath, pdfCopyName);
                                                FileVerification.Common.FileHelper.FileCopy(attachmentPath, pdfCopyPath);
                                                PdfHelper.ReplacePageInPdf(fileFullPath, pdfCopyPath, pageNumber);
                                            }
                                        }
                                    }
                                }

                                #endregion

                                #region 单段落转换

                                // Walks the final PDF page by page. It saves qualifying images as
                                // JPEGs in the current node's folder and stamps each image's file
                                // name onto the page at its position. It then reads the page text
                                // into chapterText, cutting extra nodes when the text passes 20000
                                // characters.
                                int imageTotalCount = 0;
                                using (var pdfDoc = new Aspose.Pdf.Document(fileFullPath))
                                {
                                    try
                                    {
                                        // imageIndex runs across all pages of this chapter's PDF,
                                        // so names stay unique within the folder. The first image
                                        // on page 1 is 001.jpg, and if page 1 has three counted
                                        // images, page 2 starts at 004.jpg.
                                        int imageIndex = 1;
                                        foreach (Aspose.Pdf.Page page in pdfDoc.Pages)
                                        {
                                            int pageImageCount = 0;
                                            int imageMarkIndex = imageIndex;
                                            foreach (Aspose.Pdf.XImage xImage in page.Resources.Images)
                                            {
                                                // Because && binds tighter than ||, an image counts
                                                // when its filter is not Flate, or when it is at
                                                // least 50 by 50; only small Flate images are
                                                // ignored.
                                                if (xImage.FilterType != Aspose.Pdf.ImageFilterType.Flate || xImage.Width >= 50 && xImage.Height >= 50)
                                                {
                                                    pageImageCount++;
                                                    // More than 100 counted images on one page, or more
                                                    // than 250 in the chapter's PDF, ends the export
                                                    // with a CustomError.
                                                    if (pageImageCount > 100)
                                                    {
                                                        throw new CustomError("批注" + chapterName + "" + page.Number.ToString() + "");
                                                    }
                                                    imageTotalCount++;
                                                    if (imageTotalCount > 250)
                                                    {
                                                        throw new CustomError("批注" + chapterName + "");
                                                    }
                                                    var imageFolderName = count.ToString().PadLeft(3, '0');
                                                    // Images go to ConvertImages\<count as three
                                                    // digits>\<imageIndex as three digits>.jpg; with
                                                    // count 4 and imageIndex 12, the path is
                                                    // ConvertImages\004\012.jpg.
                                                    var imagePath = Path.Combine(fileDir, imageFolderName, "" + imageIndex.ToString().PadLeft(3, '0') + ".jpg");
                                                    imageIndex++;
                                                    var imageDir = Path.GetDirectoryName(imagePath);
                                                    if (!Directory.Exists(imageDir))
                                                    {
                                                        Directory.CreateDirectory(imageDir);
                                                    }
                                                    using (var imageStream = new MemoryStream())
                                                    {
                                                        imageStream.Position = 0;
                                                        xImage.Save(imageStream);
                                                        using (var bitmap = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(imageStream)))
                                                        {
                                                            // The image is decoded into a Bitmap and passed to
                                                            // ConvertImageToGrayscale with 90, 256000 and the
                                                            // negated full-colour flag; the returned bytes are
                                                            // saved at imagePath in JPEG format.
                                                            using (var grayStream = new MemoryStream(TxFileUpdateBase.ConvertImageToGrayscale(bitmap, 90, 256000, !IsFullColorMode)))
                                                            {
                                                                System.Drawing.Image.FromStream(grayStream).Save(imagePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                                                                grayStream.Close();
                                                                grayStream.Dispose();
                                                            }
                                                        }
                                                    }
                                                    exportImages.Add(imagePath);
                                                    GC.Collect();
                                                }
                                            }

                                            // Placement marks start from imageMarkIndex, the value
                                            // imageIndex had when this page began, and apply the
                                            // same size test, so their numbers advance in step
                                            // with the image files saved for this page.
                                            var placementAbsorber = new Aspose.Pdf.ImagePlacementAbsorber();
                                            page.Accept(placementAbsorber);
                                            int placementCount = 0;
                                            foreach (Aspose.Pdf.ImagePlacement placement in placementAbsorber.ImagePlacements)
                                            {
                                                if (placement.Image.FilterType != Aspose.Pdf.ImageFilterType.Flate || placement.Image.Width >= 50 && placement.Image.Height >= 50)
                                                {
                                                    placementCount++;
                                                    // More than 250 counted placements on one page also
                                                    // ends the export with a CustomError.
                                                    if (placementCount > 250)
                                                    {
                                                        throw new CustomError("批注" + chapterName + "");
                                                    }
                                                    // A text fragment holding the numbered image name is
                                                    // written at the placement's lower-left x and upper
                                                    // y, so the text extracted next carries the name
                                                    // where the image sits.
                                                    var llx = placement.Rectangle.LLX;
                                                    var ury = placement.Rectangle.URY;
                                                    string imageMark = "" + imageMarkIndex.ToString().PadLeft(3, '0') + ".jpg";
                                                    imageMarkIndex++;
                                                    var textFragment = new Aspose.Pdf.Text.TextFragment(imageMark);
                                                    textFragment.Position = new Aspose.Pdf.Text.Position(llx, ury);
                                                    textFragment.TextState.Font = Aspose.Pdf.Text.FontRepository.FindFont("");
                                                    new Aspose.Pdf.Text.TextBuilder(page).AppendText(textFragment);
                                                }
                                            }

                                            // Page text is read after the stamps are added, so it
                                            // includes the image names.
                                            var pageText = new Aspose.Pdf.Text.TextAbsorber();
                                            page.Accept(pageText);
                                            string text = pageText.Text.TrimStart();
                                            if (text.Contains(Environment.NewLine))
                                            {
                                                var lines = text.Split(Environment.NewLine.ToCharArray());
                                                if (Regex.IsMatch(FileVerification.Common.Helper.TrimAll(lines.Last()), ""))
                                                {
                                                    text = FileVerification.Common.Helper.TrimEnd(text, Environment.NewLine + lines.Last());
                                                }
                                            }
                                            if (!string.IsNullOrEmpty(text))
                                            {
                                                foreach (var title in titleList)
                                                {
                                                    text = Regex.Replace(text, "" + title + "", title);
                                                }
                                                text = text.Replace("", "").Replace("", "").Replace("", "").Replace("", "").Replace("", "").Replace("", string.Empty);
                                            }

                                            // Before another page is added, carried text is made
                                            // to end in CRLF so that pages are separated by a line
                                            // break.
                                            if (!string.IsNullOrWhiteSpace(chapterText) && !chapterText.EndsWith("\r\n"))
                                            {
                                                chapterText = chapterText + "\r\n";
                                            }
                                            string pageContent;
                                            // pageContent is the carried text plus this page's
                                            // text, or just one of them when the other is blank.
                                            if (!string.IsNullOrWhiteSpace(text))
                                            {
                                                if (!string.IsNullOrWhiteSpace(chapterText))
                                                {
                                                    pageContent = (chapterText + text).Replace(Environment.NewLine, "\r\n");
                                                }
                                                else
                                                {
                                                    pageContent = text;
                                                }
                                            }
                                            else
                                            {
                                                pageContent = chapterText;
                                            }

                                            // When GetTextLength exceeds 20000 a node is cut. The
                                            // content is first checked as XML wrapped in <root>,
                                            // and a parse failure throws a CustomError for the
                                            // chapter.
                                            if (FileVerification.Common.Helper.GetTextLength(pageContent) > 20000)
                                            {
                                                if (!string.IsNullOrEmpty(pageContent))
                                                {
                                                    StringBuilder pageBuilder = new StringBuilder();
                                                    pageBuilder.Append("<root>");
                                                    pageBuilder.Append(pageContent);
                                                    pageBuilder.Append("</root>");
                                                    try
                                                    {
                                                        XElement.Parse(pageBuilder.ToString());
                                                    }
                                                    catch (Exception)
                                                    {
                                                        throw new CustomError("批注" + chapterName + "时格式不规范，请修改源文件");
                                                    }
                                                }

                                                // Each node carries seqNo and dataId from count,
                                                // followed by the items rank001 (count), rank002
                                                // (title), rank003 (text) and rank004 (image folder
                                                // id or empty).
                                                chapterIndex = count.ToString().PadLeft(3, '0');
                                                rootNode = doc.CreateElement("node");
                                                XmlHelper.WriteAttribute(doc, count.ToString(), rootNode, "seqNo");
                                                XmlHelper.WriteAttribute(doc, chapterIndex, rootNode, "dataId");

                                                contentNode = doc.CreateElement("item");
                                                XmlHelper.WriteAttribute(doc, "", contentNode, "title");
                                                XmlHelper.WriteAttribute(doc, "head/rank001", contentNode, "type");
                                                XmlHelper.WriteAttribute(doc, "META", contentNode, "data_type");
                                                XmlHelper.WriteNodeValue(contentNode, count.ToString());
                                                rootNode.AppendChild(contentNode);

                                                contentNode = doc.CreateElement("item");
                                                XmlHelper.WriteAttribute(doc, "", contentNode, "title");
                                                XmlHelper.WriteAttribute(doc, "head/rank002", contentNode, "type");
                                                XmlHelper.WriteAttribute(doc, "META", contentNode, "data_type");
                                                string pageTitleValue;
                                                // From the second part of a chapter onward,
                                                // multipleChapters is non-zero and the title is
                                                // built from metaKey, the part number and the
                                                // chapter title; the first part uses the plain
                                                // title.
                                                if (multipleChapters != 0)
                                                {
                                                    pageTitleValue = metaKey + "-" + multipleChapters + chapterTitle.TrimStart(metaKey.ToArray()) + "" + multipleChapters + "";
                                                }
                                                else
                                                {
                                                    pageTitleValue = chapterTitle;
                                                }
                                                XmlHelper.WriteNodeValue(contentNode, pageTitleValue);
                                                rootNode.AppendChild(contentNode);

                                                contentNode = doc.CreateElement("item");
                                                XmlHelper.WriteAttribute(doc, "gg_data", contentNode, "title");
                                                XmlHelper.WriteAttribute(doc, "head/rank003", contentNode, "type");
                                                XmlHelper.WriteAttribute(doc, "XML", contentNode, "data_type");
                                                // SplitJsbTextIdx chooses the cut with a limit of
                                                // 20000. The text before the cut becomes this node's
                                                // rank003, and the rest is carried in chapterText
                                                // into the next page or node.
                                                var splitIndex = TxFileUpdateBase.SplitJsbTextIdx(pageContent, 20000);
                                                var contentValue = pageContent.Substring(0, splitIndex);
                                                XmlHelper.WriteNodeValue(contentNode, contentValue);
                                                // Images whose file name does not appear in the cut
                                                // text belong to a later node, so they are moved to
                                                // the folder of count + 1. exportImages keeps only
                                                // those named in this node.
                                                var expImages = exportImages.Where(x => !contentValue.Contains(Path.GetFileName(x))).ToList();
                                                exportImages = exportImages.Where(x => !expImages.Contains(x)).ToList();
                                                chapterText = pageContent.Substring(splitIndex, pageContent.Length - splitIndex);
                                                rootNode.AppendChild(contentNode);

                                                contentNode = doc.CreateElement("item");
                                                XmlHelper.WriteAttribute(doc, "gg_data", contentNode, "title");
                                                XmlHelper.WriteAttribute(doc, "head/rank004", contentNode, "type");
                                                XmlHelper.WriteAttribute(doc, "XML", contentNode, "data_type");
                                                // If any image stays with this node, rank004 points
                                                // at this node's folder and exportImages is refilled
                                                // with the moved images for the next node. Otherwise
                                                // rank004 is empty, the moved images are tracked,
                                                // and this node's folder is deleted if left empty.
                                                if (exportImages.Count > 0)
                                                {
                                                    XmlHelper.WriteNodeValue(contentNode, chapterIndex);
                                                    exportImages.Clear();
                                                    string nextImageDir = Path.Combine(fileDir, (count + 1).ToString().PadLeft(3, '0'));
                                                    foreach (var expImage in expImages)
                                                    {
                                                        var dest = Path.Combine(nextImageDir, Path.GetFileName(expImage));
                                                        FileVerification.Common.FileHelper.FileCopy(expImage, dest);
                                                        exportImages.Add(dest);
                                                        FileVerification.Common.FileHelper.DeleteFile(expImage);
                                                    }
                                                }
                                                else
                                                {
                                                    if (expImages.Count > 0)
                                                    {
                                                        foreach (var expImage in expImages)
                                                        {
                                                            var dest = Path.Combine(Path.Combine(fileDir, (count + 1).ToString().PadLeft(3, '0')), Path.GetFileName(expImage));
                                                            FileVerification.Common.FileHelper.FileCopy(expImage, dest);
                                                            exportImages.Add(dest);
                                                            FileVerification.Common.FileHelper.DeleteFile(expImage);
                                                        }
                                                        var currentImageDir = Path.Combine(fileDir, chapterIndex);
                                                        if (Directory.GetFiles(currentImageDir).Length == 0)
                                                        {
                                                            Directory.Delete(currentImageDir);
                                                        }
                                                    }
                                                    XmlHelper.WriteNodeValue(contentNode, "");
                                                }
                                                rootNode.AppendChild(contentNode);

                                                // The node is appended, and count and
                                                // multipleChapters advance, only when the cut text
                                                // is not blank once CRLFs are removed. A blank cut
                                                // leaves count unchanged, so the next node reuses
                                                // the same seqNo and folder.
                                                if (!string.IsNullOrWhiteSpace(contentValue.Replace("\r\n", "")))
                                                {
                                                    swhjsNode.AppendChild(rootNode);
                                                    multipleChapters += 1;
                                                    count += 1;
                                                }
                                            }
                                            else
                                            {
                                                // Below the limit, the page only joins the carried
                                                // text and nothing is written yet.
                                                chapterText = pageContent;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A CustomError passes through unchanged; any other
                                        // exception is wrapped in a CustomError that carries the
                                        // chapter title and the original message.
                                        if (ex is CustomError)
                                        {
                                            throw;
                                        }
                                        throw new CustomError("批注" + chapterTitle + "" + ex.Message);
                                    }
                                }

                                #endregion
                            }

                            // Whatever text remains after the last page is checked as XML inside
                            // <root> before it is written; a parse failure throws a plain
                            // Exception naming the chapter.
                            if (!string.IsNullOrEmpty(chapterText))
                            {
                                #region 写文件文本到xml节点

                                StringBuilder builder = new StringBuilder();
                                builder.Append("<root>");
                                builder.Append(chapterText);
                                builder.Append("</root>");
                                try
                                {
                                    XElement xml = XElement.Parse(builder.ToString());
                                }
                                catch (Exception)
                                {
                                    throw new Exception("批注" + chapterName + "时格式不规范，请修改源文件");
                                }

                                #endregion
                            }


                            // The chapter's final node holds the remaining text and has the same
                            // four items as the split nodes.
                            chapterIndex = count.ToString().PadLeft(3, '0');
                            rootNode = doc.CreateElement("node");
                            XmlHelper.WriteAttribute(doc, count.ToString(), rootNode, "seqNo");
                            XmlHelper.WriteAttribute(doc, chapterIndex, rootNode, "dataId");

                            contentNode = doc.CreateElement("item");
                            XmlHelper.WriteAttribute(doc, "", contentNode, "title");
                            XmlHelper.WriteAttribute(doc, "head/rank001", contentNode, "type");
                            XmlHelper.WriteAttribute(doc, "META", contentNode, "data_type");
                            XmlHelper.WriteNodeValue(contentNode, count.ToString());
                            rootNode.AppendChild(contentNode);

                            contentNode = doc.CreateElement("item");
                            XmlHelper.WriteAttribute(doc, "", contentNode, "title");
                            XmlHelper.WriteAttribute(doc, "head/rank002", contentNode, "type");
                            XmlHelper.WriteAttribute(doc, "META", contentNode, "data_type");
                            string titleValue;
                            if (multipleChapters != 0)
                            {
                                titleValue = metaKey + "-" + multipleChapters + chapterTitle.TrimStart(metaKey.ToArray()) + "" + multipleChapters + "";
                            }
                            else
                            {
                                titleValue = chapterTitle;
                            }
                            XmlHelper.WriteNodeValue(contentNode, titleValue);
                            rootNode.AppendChild(contentNode);

                            contentNode = doc.CreateElement("item");
                            XmlHelper.WriteAttribute(doc, "gg_data", contentNode, "title");
                            XmlHelper.WriteAttribute(doc, "head/rank003", contentNode, "type");
                            XmlHelper.WriteAttribute(doc, "XML", contentNode, "data_type");
                            // A chapter with no remaining text stops the whole export with a
                            // CustomError. This includes a chapter whose start or end field was
                            // not found.
                            if (string.IsNullOrWhiteSpace(chapterText))
                            {
                                throw new CustomError("章节" + titleValue + "无正文，请修改源文件");
                            }

                            XmlHelper.WriteNodeValue(contentNode, chapterText);
                            rootNode.AppendChild(contentNode);

                            contentNode = doc.CreateElement("item");
                            XmlHelper.WriteAttribute(doc, "gg_data", contentNode, "title");
                            XmlHelper.WriteAttribute(doc, "head/rank004", contentNode, "type");
                            XmlHelper.WriteAttribute(doc, "XML", contentNode, "data_type");
                            // rank004 refers to this node's folder when any images are still
                            // tracked for it.
                            if (exportImages.Count > 0)
                            {
                                XmlHelper.WriteNodeValue(contentNode, chapterIndex);
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(contentNode, "");
                            }
                            rootNode.AppendChild(contentNode);
                            swhjsNode.AppendChild(rootNode);
                            count += 1;
                            // After the first chapter, an extra node titled 投标人名称 with empty text
                            // and no images is added and takes the next seqNo.
                            if (i == 0)
                            {
                                chapterIndex = count.ToString().PadLeft(3, '0');

                                rootNode = doc.CreateElement("node");
                                XmlHelper.WriteAttribute(doc, count.ToString(), rootNode, "seqNo");
                                XmlHelper.WriteAttribute(doc, chapterIndex, rootNode, "dataId");

                                contentNode = doc.CreateElement("item");
                                XmlHelper.WriteAttribute(doc, "", contentNode, "title");
                                XmlHelper.WriteAttribute(doc, "head/rank001", contentNode, "type");
                                XmlHelper.WriteAttribute(doc, "META", contentNode, "data_type");
                                XmlHelper.WriteNodeValue(contentNode, count.ToString());
                                rootNode.AppendChild(contentNode);

                                contentNode = doc.CreateElement("item");
                                XmlHelper.WriteAttribute(doc, "", contentNode, "title");
                                XmlHelper.WriteAttribute(doc, "head/rank002", contentNode, "type");
                                XmlHelper.WriteAttribute(doc, "META", contentNode, "data_type");
                                XmlHelper.WriteNodeValue(contentNode, "投标人名称");
                                rootNode.AppendChild(contentNode);

                                contentNode = doc.CreateElement("item");
                                XmlHelper.WriteAttribute(doc, "gg_data", contentNode, "title");
                                XmlHelper.WriteAttribute(doc, "head/rank003", contentNode, "type");
                                XmlHelper.WriteAttribute(doc, "XML", contentNode, "data_type");
                                XmlHelper.WriteNodeValue(contentNode, "");
                                rootNode.AppendChild(contentNode);

                                contentNode = doc.CreateElement("item");
                                XmlHelper.WriteAttribute(doc, "gg_data", contentNode, "title");
                                XmlHelper.WriteAttribute(doc, "head/rank004", contentNode, "type");
                                XmlHelper.WriteAttribute(doc, "XML", contentNode, "data_type");
                                XmlHelper.WriteNodeValue(contentNode, "");
                                rootNode.AppendChild(contentNode);
                                swhjsNode.AppendChild(rootNode);
                                count += 1;
                            }
                        }

                        // The XML is saved only after all chapters succeed, and the chapter temp
                        // folder is then emptied. An exception before this point leaves the XML
                        // file as it was and the temp files in place.
                        doc.Save(bidFileXmlPath);
                        FileVerification.Common.FileHelper.ClearDir(tempFolderPath);
                    }
                };
                // 将文档模板加载到ServerTextControl1中
                using (FileStream fileStream = new FileStream(prjFileInfo.BaseDir + "\\投标文件.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    // Loading the document here is what triggers the DocumentLoaded handler above,
                    // so everything from field cleanup to the XML save happens during this call.
                    textControl.Load(fileStream, StreamType.InternalUnicodeFormat);
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Loads 投标文件.tx and, from the DocumentLoaded handler, renders each table containing one of
        /// five named bookmarks (flag_zhpgff_text, flag_zhpgff_text1, flag_definite1 to
        /// flag_definite3) to JPEG files named after the bookmark in BaseDir\temp. It uses the same
        /// caption search and page filtering as OutputJsb. It never saves the document, and it
        /// writes no XML.
        /// </summary>
        public static void OutputJsbZhpgf(BidderFileInfo prjFileInfo, IWordOperate wordOperate)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                // 为了ServerTextControl创建的时候，有足够内存可以分配，建议一个文件一个实例，创建Dispose。
                textControl.Create();

                // The handler must be attached before the Load at the end of the method, which
                // fires it.
                textControl.DocumentLoaded += (o, e) =>
                {

                    textControl.HeadersAndFooters.Remove(HeaderFooterType.ContinuedOddPage);

                    // the selection start and length are set to 0
                    // by the Load method, therefore you have to
                    // call SelectAll before changing features
                    // like the TextBackColor to modify the whole
                    // text of the ServerTextControl
                    textControl.SelectAll();

                    // set the TextBackColor to highlight all the marked text
                    textControl.Selection.TextBackColor = System.Drawing.Color.Transparent;

                    //遍历删除文档中所有的Change内容
                    for (int i = textControl.TrackedChanges.Count; i >= 1; i--)
                    {
                        // Tracked changes are removed from the highest index down, as in
                        // OutputJsb, so the remaining indices stay valid.
                        textControl.TrackedChanges.Remove(textControl.TrackedChanges[i], true);
                    }

                    // set the selection start to 0 and length to 0.
                    textControl.Selection.Length = 0;

                    // get all bookmarks into the bookmarks array
                    var bookmarks = textControl.DocumentTargets.OfType<DocumentTarget>().Where(x => x.TargetName == "flag_zhpgff_text" || x.TargetName == "flag_zhpgff_text1" || x.TargetName == "flag_definite1" || x.TargetName == "flag_definite2" || x.TargetName == "flag_definite3").ToList();

                    // The temp folder is built as in OutputJsb: a fresh GUID folder under
                    // temp\docPartsTemp, next to the parent of Path.GetDirectoryName(BaseDir).
                    DirectoryInfo parent = Directory.GetParent(Path.GetDirectoryName(prjFileInfo.BaseDir));
                    string tempFolderPath = parent + $@"\temp\docPartsTemp" + $@"\{Guid.NewGuid().ToString()}\";
                    if (!Directory.Exists(tempFolderPath))
                    {
                        Directory.CreateDirectory(tempFolderPath);
                    }

                    //清除残留文件
                    string tempFileDir = Path.Combine(prjFileInfo.BaseDir, "temp");
                    // BaseDir\temp is created or emptied, and the table images are written there.
                    if (!Directory.Exists(tempFileDir))
                    {
                        Directory.CreateDirectory(tempFileDir);
                    }
                    else
                    {
                        FileVerification.Common.FileHelper.ClearDir(tempFileDir);
                    }

                    // 倒序处理表格，表格转成图片
                    for (int tableIndex = textControl.Tables.Count; tableIndex > 0; tableIndex--)
                    {
                        // Tables are visited from last to first, and only those containing one of
                        // the five bookmarks are rendered.
                        var _table = textControl.Tables[tableIndex];
                        var tableStart = _table.Cells[1, 1].Start;
                        int selectStart = tableStart;
                        int selectLength = -1;
                        int tableEnd = _table.Cells[_table.Rows.Count, _table.Columns.Count].Start;

                        var tableNameTarget = bookmarks.FirstOrDefault(x => x.Start >= tableStart && x.Start <= tableEnd);
                        if (tableNameTarget != null)
                        {
                            var tableStartPage = textControl.GetPages().GetItem(tableStart);
                            var tableNameParaNumber = textControl.Paragraphs.GetItem(tableStart).Number - 1;
                            bool flag = false;
                            // The caption search is the same as in OutputJsb: it walks back
                            // through the paragraphs on the table's page and takes the first one
                            // whose trimmed text starts or ends with （.
                            for (int i1 = tableNameParaNumber; i1 > 0; i1--)
                            {
                                var para = textControl.Paragraphs[i1];
                                if (para.Start < tableStartPage.Start - 1)
                                {
                                    break;
                                }
                                var _text = para.Text.Trim();
                                if (_text.StartsWith("（") || _text.EndsWith("（"))
                                {
                                    flag = true;
                                    selectStart = para.Start - 1;
                                    selectLength = tableEnd - para.Start;
                                    break;
                                }
                            }

                            // 表格后一行是否是小括号开始。
                            var tableParaEnd = textControl.GetPages().GetItem(tableEnd);
                            var tableEndLineTable = textControl.Paragraphs.GetItem(tableEnd).Number + 1;
                            var tableEndPara = textControl.Paragraphs.GetItem(tableParaEnd.Start + tableParaEnd.Length).Number;
                            // After the table, the first non-empty paragraph on the same page
                            // extends the range when it starts with （ and ends the search either
                            // way.
                            for (int i2 = tableEndLineTable; i2 <= tableEndPara; i2++)
                            {
                                var binDataLine = textControl.Paragraphs[i2];
                                if (binDataLine.Start > tableParaEnd.Start + tableParaEnd.Length)
                                {
                                    break;
                                }
                                var _text2 = binDataLine.Text.Trim();
                                if (_text2.StartsWith("（"))
                                {
                                    flag = true;
                                    selectLength = binDataLine.Start + binDataLine.Length - selectStart;
                                    break;
                                }
                                else if (!string.IsNullOrEmpty(_text2))
                                {
                                    break;
                                }
                            }

                            if (flag)
                            {
                                textControl.Select(selectStart, selectLength);
                            }
                            else
                            {
                                _table.Select();
                            }
                            // Unlike in OutputJsb, the table stays in the document; only its
                            // rendered pages are kept, as files named after the bookmark.
                            textControl.Selection.Save(out byte[] docBinData, BinaryStreamType.InternalUnicodeFormat);
                            var imageCountThree = 1;

                            using (ServerTextControl tableTextControl = new ServerTextControl())
                            {
                                tableTextControl.Create();
                                tableTextControl.Load(docBinData, BinaryStreamType.InternalUnicodeFormat);
                                // The table PDF goes directly into the GUID temp folder rather
                                // than into a per-table subfolder.
                                string tablePdfPath = Path.Combine(tempFolderPath, Guid.NewGuid().ToString() + ".pdf");
                                tableTextControl.Save(tablePdfPath, StreamType.AdobePDF);

                                using (var pdfDoc = new Aspose.Pdf.Document(tablePdfPath))
                                {
                                    var jpegDevice = new JpegDevice(new Resolution(96));

                                    // Blank pages are deleted from the highest number down, so the
                                    // later Pages.Count counts only non-blank pages.
                                    foreach (var page in pdfDoc.Pages.OrderByDescending(x => x.Number).ToArray())
                                    {
                                        if (page.IsBlank(1))
                                        {
                                            pdfDoc.Pages.Delete(page.Number);
                                        }
                                    }

                                    foreach (Aspose.Pdf.Page page in pdfDoc.Pages)
                                    {
                                        if (page.IsBlank(1))
                                        {
                                            continue;
                                        }
                                        var pageText = new Aspose.Pdf.Text.TextAbsorber();
                                        page.Accept(pageText);
                                        string text = pageText.Text.TrimStart();
                                        if (string.IsNullOrEmpty(text) || !FileVerification.Common.Helper.TrimAll(text).StartsWith("第1页，共"))
                                        {
                                            // A bookmark flag_definite1 rendered over two pages
                                            // gives flag_definite1001.jpg and
                                            // flag_definite1002.jpg; over one page it gives
                                            // flag_definite1.jpg.
                                            string pageIndex = pdfDoc.Pages.Count > 1 ? imageCountThree.ToString().PadLeft(3, '0') : "";
                                            using (FileStream fileStream = new FileStream(Path.Combine(tempFileDir, tableNameTarget.TargetName + pageIndex + ".jpg"), FileMode.Create))
                                            {
                                                jpegDevice.Process(page, fileStream);
                                                fileStream.Close();
                                                fileStream.Dispose();
                                            }
                                            imageCountThree++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                };

                // 将文档模板加载到ServerTextControl1中
                using (FileStream fileStream = new FileStream(prjFileInfo.BaseDir + "\\投标文件.tx", FileMode.Open, FileAccess.ReadWrite))
                {
                    // Loading here triggers the handler, which does all the work; the method never
                    // saves the document.
                    textControl.Load(fileStream, StreamType.InternalUnicodeFormat);
                    fileStream.Close();
                }
            }
        }
    }


}
