/*
 * Edits a fixed set of .docx files under the project base directory in place, using TX Text
 * Control's ServerTextControl. Each public static method loads one file as WordprocessingML and
 * finds its anchors: search text, the document targets "start", "end" or "template_end",
 * application field parameters, or table cells. It then rewrites text or structure and saves back
 * to the same path. The methods share no state; their only input is a BidderFileInfo's BaseDir
 * and, for some, its ProjectInfoList. FillProjectFields, SwapTableCellValues and InsertTableRow
 * rewrite the same file, as do UpdateApplicationFields and ReplaceTargetText, so each sees the
 * edits of whichever ran before it.
 */
using System;
using System.Linq;
using System.Runtime;
using System.IO;

using TXTextControl;
using FileVerification.Model;
using FileVerification.Common;
using System.Runtime.CompilerServices;
using System.ComponentModel.Design;

namespace FileVerification.Business.TxFileUpdate.Normal
{
    /// <summary>
    /// Holds only static methods and no fields, so calls can run in any order; the file contents
    /// are the only thing passed between them.
    /// </summary>
    public class TxFileUpdate_Normal
    {
        /// <summary>
        /// Replaces the first occurrence of "124871号文" with "154133号文", because Find is called once
        /// and there is no loop. The file is saved whether or not the text was found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReplaceMarkerText(BidderFileInfo prjFileInfo)
        {
            // The using block disposes the server control after the save, whether the method
            // finishes normally or throws.
            using (ServerTextControl DocTX = new ServerTextControl())
            {
                // Create must run before Load, because ServerTextControl needs this call before it
                // can hold a document.
                DocTX.Create();

                // BaseDir is joined by plain concatenation, so it must end with a path separator.
                // FileMode.Open throws if the file does not exist, and then nothing is saved.
                using (var fStream = new System.IO.FileStream(prjFileInfo.BaseDir + (@"上古/施工图预算编制说明1_5.docx"), System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    DocTX.Load(fStream, TXTextControl.StreamType.WordprocessingML);
                    // The stream is released before Save reopens the same path for writing; the
                    // using block's Dispose would also do this.
                    fStream.Close();
                }
                // Find returns the character position of the match, or -1 when the text is absent.
                var NextPos = DocTX.Find("124871号文");
                if (NextPos != -1)
                {

                    var len = "124871号文".Length;
                    // The selection covers exactly the found text, so the Replace below turns the
                    // whole selection into the new number.
                    DocTX.Select(NextPos, len);
                    DocTX.Selection.Text = DocTX.Selection.Text.Replace("124871号文", "154133号文");
                }

                // Overwrites the loaded file, even when no edit was made.
                DocTX.Save(prjFileInfo.BaseDir + (@"上古/施工图预算编制说明1_5.docx"), TXTextControl.StreamType.WordprocessingML);
            }
        }

        /// <summary>
        /// Fills date fields that lie between the "start" and "end" targets with the project value
        /// whose WordFieldName is "30_sgwgqsrq". If that value is null or empty, it writes a blank
        /// date placeholder instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FillProjectFields(BidderFileInfo prjFileInfo)
        {

            using (ServerTextControl DocTX = new ServerTextControl())
            {
                DocTX.Create();

                using (var fStream = new System.IO.FileStream(prjFileInfo.BaseDir + (@"集合/施工图预算编制说明时间部分1_7.docx"), System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    DocTX.Load(fStream, TXTextControl.StreamType.WordprocessingML);
                    fStream.Close();
                }
                // The targets are copied to a list so that the two lookups below run over the same
                // snapshot.
                var docs = DocTX.DocumentTargets.Cast<DocumentTarget>().ToList();
                var start = docs.FirstOrDefault(x => x.TargetName == "start");
                var end = docs.FirstOrDefault(x => x.TargetName == "end");
                // Both targets are needed to bound the range; if either is missing, the document
                // is saved unchanged.
                if (start != null && end != null)
                {
                    // Takes the first matching entry's Value; if no entry matches, this is null.
                    var value = prjFileInfo.ProjectInfoList.Where(n => n.WordFieldName == "30_sgwgqsrq").Select(n => n.Value).FirstOrDefault();
                    // The range is inclusive. For example, with start at 100 and end at 300, a
                    // field at 300 whose Parameters are {"x","close"} qualifies. A field with
                    // fewer than two parameters is skipped.
                    foreach (var field in DocTX.ApplicationFields.Cast<ApplicationField>().Where(x => x.Start >= start.Start && x.Start <= end.Start && x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "close"))
                    {
                        // A null or empty value falls back to the underscore placeholder, so the
                        // field is never left without text.
                        field.Text = string.IsNullOrEmpty(value) ? @"______年___月___日" : value;
                        // The first parameter is kept and "close" is replaced with the field code.
                        // Afterwards the field no longer matches the filter above, so a second run
                        // leaves it alone.
                        field.Parameters = new string[] { field.Parameters[0], @"30_sgwgqsrq" };
                    }
                }

                DocTX.Save(prjFileInfo.BaseDir + (@"集合/施工图预算编制说明时间部分1_7.docx"), TXTextControl.StreamType.WordprocessingML);
            }
        }

        /// <summary>
        /// 调整材料价格表格中的单元格值
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SwapTableCellValues(BidderFileInfo prjFileInfo)
        {
            // Finds the table whose first cell contains the "start" target. In each row, it
            // switches columns 5 and 7 between two value pairs, chosen by the text in column 4.
            using (ServerTextControl DocTX = new ServerTextControl())
            {
                DocTX.Create();

                using (var fStream = new System.IO.FileStream(prjFileInfo.BaseDir + (@"集合/施工图预算编制说明时间部分1_7.docx"), System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    DocTX.Load(fStream, TXTextControl.StreamType.WordprocessingML);
                    fStream.Close();
                }
                var docs = DocTX.DocumentTargets.Cast<DocumentTarget>().ToList();
                var start = docs.FirstOrDefault(x => x.TargetName == "start");
                if (start != null)
                {
                    Table dstTable = null;
                    // The first table whose cell (1,1) range holds start.Start is used, and the
                    // loop stops there.
                    foreach (Table table in DocTX.Tables)
                    {
                        if (table.Cells.Count > 0)
                        {
                            // GetItem is indexed by row and then column, both starting at 1.
                            TableCell cell = table.Cells.GetItem(1, 1);
                            var cellStart = cell.Start;
                            var cellEnd = cell.Start + cell.Length;
                            // The bounds are inclusive at both ends. For example, a cell starting
                            // at 200 with Length 5 accepts target positions 200 through 205.
                            if (start.Start >= cellStart && start.Start <= cellEnd)
                            {
                                dstTable = table;
                                break;
                            }
                        }
                    }
                    if (dstTable != null)
                    {
                        // Rows are visited from 1 to Rows.Count inclusive, to match the 1-based
                        // indexing.
                        for (var i = 1; i <= dstTable.Rows.Count; i++)
                        {
                            var cell04 = dstTable.Cells.GetItem(i, 4);

                            // A missing cell, or one reporting a Length of -1, is skipped before
                            // its Text is read.
                            if (cell04 != null && cell04.Length != -1)
                            {
                                // Rows marked "智能" move column 5 from "450" to "500" and column 7
                                // from "ool" to "open". Any other value in those cells is left as
                                // it is.
                                if (cell04.Text == "智能")
                                {
                                    var cell05 = dstTable.Cells.GetItem(i, 5);
                                    if (cell05 != null && cell05.Length != -1 && cell05.Text == "450")
                                    {
                                        cell05.Text = "500";
                                    }
                                    // The variable cell05 is reused for column 7; each cell gets
                                    // its own null and Length check.
                                    cell05 = dstTable.Cells.GetItem(i, 7);
                                    if (cell05 != null && cell05.Length != -1 && cell05.Text == "ool")
                                    {
                                        cell05.Text = "open";
                                    }
                                }
                                else if (cell04.Text == "close")
                                {
                                    // Rows whose column 4 reads "close" undo the other branch:
                                    // "500" becomes "450" and "open" becomes "ool".
                                    var cell05 = dstTable.Cells.GetItem(i, 5);
                                    if (cell05 != null && cell05.Length != -1 && cell05.Text == "500")
                                    {
                                        cell05.Text = "450";
                                    }
                                    cell05 = dstTable.Cells.GetItem(i, 7);
                                    if (cell05 != null && cell05.Length != -1 && cell05.Text == "open")
                                    {
                                        cell05.Text = "ool";
                                    }
                                }
                            }
                        }

                    }
                }

                // The save happens even when no start target or matching table was found.
                DocTX.Save(prjFileInfo.BaseDir + (@"集合/施工图预算编制说明时间部分1_7.docx"), TXTextControl.StreamType.WordprocessingML);
            }
        }

        /// <summary>
        /// 材料暂估价
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InsertTableRow(BidderFileInfo prjFileInfo)
        {
            // After the "start" target, this method appends a marker line below a two-line
            // heading. It adds a second row to the first one-row, two-column table whose first
            // cell reads "市场价". It then inserts an embedded WordprocessingML fragment after the
            // marker line.
            using (ServerTextControl DocTX = new ServerTextControl())
            {
                DocTX.Create();

                using (var fStream = new System.IO.FileStream(prjFileInfo.BaseDir + (@"集合/施工图预算编制说明时间部分1_7.docx"), System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    DocTX.Load(fStream, TXTextControl.StreamType.WordprocessingML);
                    fStream.Close();
                }
                var docs = DocTX.DocumentTargets.Cast<DocumentTarget>().ToList();
                var start = docs.FirstOrDefault(x => x.TargetName == "start");
                if (start != null)
                {
                    // The search text joins two lines with Environment.NewLine, so it matches only
                    // where the document has exactly that sequence between them.
                    var FindText = "具体材料价格表" + System.Environment.NewLine + "（报价时请根据材料暂估价信息表格中信息表列项）";
                    // The search starts at the start target, so matches earlier in the document
                    // are ignored. NoMessageBox stops the control from showing a dialog when
                    // nothing is found.
                    var NextPos = DocTX.Find(FindText, start.Start, FindOptions.NoMessageBox);
                    if (NextPos != -1)
                    {
                        var len = FindText.Length;
                        DocTX.Select(NextPos, len);
                        // Keeps the heading and adds a new line holding the marker text. The
                        // search at the end of this method looks for the start of that marker.
                        DocTX.Selection.Text = DocTX.Selection.Text.Replace(FindText, FindText + System.Environment.NewLine + "Jalnolix_2_6_按辅材原则：（根据设备暂估价信息表格） 1、市场价为0时，正文留空行； 2、注意市场价为空");
                    }
                    foreach (Table tb in DocTX.Tables)
                    {
                        // Only a table with exactly one row, two columns and two cells is a
                        // candidate.
                        if (tb.Cells.Count == 2 && tb.Rows.Count == 1 && tb.Columns.Count == 2)
                        {
                            var cell = tb.Cells.GetItem(1, 1);
                            var cellStart = cell.Start;
                            // The table's first cell must begin after the start target, have a
                            // Length other than -1, and read exactly "市场价".
                            if (cellStart > start.Start && cell.Length != -1 && cell.Text == "市场价")
                            {
                                // Rows.Add works relative to the row at the input position, so the
                                // caret is placed in the first cell before the new row is added
                                // after it.
                                DocTX.InputPosition = new InputPosition(cell.Start);
                                tb.Rows.Add(TableAddPosition.After, 1);
                                // The added row is row 2, so its cells are addressed as (2,1) and
                                // (2,2).
                                tb.Cells.GetItem(2, 1).Text = "1、按辅材原则：（根据设备暂估价信息表格）";

                                var cella2 = tb.Cells.GetItem(2, 2);
                                cella2.Text = "2、市场价为0时，正文留空行";
                                // The cell is selected so that the left alignment below applies to
                                // its paragraph only.
                                cella2.Select();
                                DocTX.Selection.ParagraphFormat.Alignment = HorizontalAlignment.Left;

                                // Only the first qualifying table is extended.
                                break;
                            }
                        }
                    }

                    FindText = "Jalnolix_2_6_按辅材原则：（根据设备暂估价信息表格）";
                    // Finds the marker written above, or one already in the file, searching again
                    // from the start target.
                    NextPos = DocTX.Find(FindText, start.Start, FindOptions.NoMessageBox);
                    if (NextPos != -1)
                    {
                        var len = FindText.Length;
                        // Puts the caret right after the marker, so the section break and fragment
                        // land behind it.
                        DocTX.InputPosition = new InputPosition(NextPos + len);
                        DocTX.Sections.Add(SectionBreakKind.BeginAtNewLine);
                        //添加表格
                        byte[] arr = Convert.FromBase64String("DAAAAPoBAAAMUE5TT2JqU3RyZwEAAABXaW5kb3dzIFByaW50ZXIAAAAAAAAAAAAAAChhAAAxQAALAAIKAAAARABTAEMAQwBBADAAOQA5ADgALgBwAG4AZwAAAAEQAAAAAAAAAQAAAAAAAAABAAACBQAAAAAAAA0QAAAAAAAAAAAAAAIB/wD"
                            + "/AAIAAAA8AAAAAAAAAAAAAAAAAJAB//8BAAAAAAAHZAAAAAAAAAAABAAAAAIqAJqXBSoBAAA+AGQCAABoRVlNxEUmTQAAAAAEAAAA8P8BAGALAW+XBSoDgAP//wAAAIgToQAgAgABAAAMEAAAAB4AQAgAOSeFBbAFZZcFqgEAAAB0ABMHAQAAmCpsvGAcAACAz"
                            + "AEAAQEACwEACwEACwEAtAQAAATwAAdAB4AGwAdAB0AbwA+AB4AQAAIACQAAwAHQAx7AA8AxAAAAAAAAADdAAQAAQACAAMABJArEQEABAAFAAYABwAIAAkACv9/AQALAAwADQAOAA///2MfAAX/3wBgAAEA/////////////8v/AAkAAwAAAAUASADfACMAEABESJAAAQBcA"
                            + "IAAZGTDUBscACQAhADIACQBvAAAAvQAAAJQAAAC+AAAAyQAAAAcAAAAJAAAABwAAAAcAAAAJAAAABAAAAAgAAAAGAAAAAAAAAKMAAAC1AAAAhAAAAOIAAAAAAAAAAAAAAAcAAdoDLAAAAJwAAAAAAAAAuWPFA1ixOgRgrzEEyKURVnwAhQNwkDIEhMR3AAiAhgEI4wAAEDMByAI6ADIADAD/i"
                            + "wYAZAACgIsGAGQADICPBtylCBzMpPQDrHvMANwAAQBwAAEAUAEBAFsAiABt//+igwAAAHwAAAXYAAAMhAAH0AAAABNgAAfQAAAAEsMHdCcHd+zYthLDBcEJiu08jzLdcDCGzmspUCBbUHBc38w1CuOgHCHg8Aay/zpQC/JDvW2bYyE2Mg8jxCo3yt/3"
                            + "Mus7wBkMhT4Yw1+q2+rwT8J4w/c1p45k5CuccHExP+jaFgKGgQJScHwd30DkcnxjE1cxvtVaMDmXUKTgVKHQV6bi06Cuj4WgDoz27g6DKJcOg0HXC4PEucZkBTADFXZHVAEQK0kEcHg2BUmFA43rAwOk6KIlqmun6SkjPAJel+6xu5CGlkomnKWKh8qBpqnGraOp"
                            + "x72jBRunjgLnonAvyHGs4+ticM/JwYPZbOvsigMnAKwAMDq1PqyEDCiTq4wSJ7BUomWmYDBQXDZZgCCA4IDJQqzk6oSKqtOooFJo1FDpV7/I8uuI60ka6TK7SGspkuqZ6inKqe+pS6prLgE");
                        // Inserts the bytes decoded from the Base64 string above at the input
                        // position, read as WordprocessingML.
                        DocTX.Selection.Load(arr, BinaryStreamType.WordprocessingML);

                    }
                }

                DocTX.Save(prjFileInfo.BaseDir + (@"集合/施工图预算编制说明时间部分1_7.docx"), TXTextControl.StreamType.WordprocessingML);
            }
        }

        /// <summary>
        /// 详解《规范》第C.1.8 条： 费用说明和工程量计算依据及方法
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateApplicationFields(BidderFileInfo prjFileInfo)
        {
            // Rewrites the C.1.8 document around the "template-name" field. It resets that field's
            // text, edits two clauses, and cuts one span before "template_end". It rebinds the
            // field mapped to "xx_rfdf_1" and strips leftover field code text around it, cleans
            // two ProjectInfo values and copies them into their fields, and fixes the "xx_xd_2"
            // and "xx_zb" fields and the rows that follow "xx_zb".
            using (ServerTextControl DocTX = new ServerTextControl())
            {
                DocTX.Create();
                var filePath = prjFileInfo.BaseDir + (@"柳工合表/详解《规范》第C.1.8条内容1_8.docx");
                using (var fStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    DocTX.Load(fStream, TXTextControl.StreamType.WordprocessingML);
                    fStream.Close();
                }

                // Picks the first field whose only parameter is "template-name". Every edit up to
                // the removal step depends on it.
                var templateName = DocTX.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Parameters != null && x.Parameters.Length == 1 && x.Parameters[0] == "template-name");
                if (templateName != null)
                {
                    //将模板类型改回来
                    if (templateName.Text != "1、使用本“配电”模板，已认真详细阅读该模板中本表格的灰色部分隐含的计价提示内容；与本工程有关的文件或资料已阅读且理解，其他无关的文件资料确实未打开仔细阅读过；本模板中电线电缆W符号适用于：人工单价调整系数、未计价材料费、输送费、配电箱柜、辅材计算原则；本模板中电线电缆W符号不适用于：第五部分单独编辑的模板；所有辅材不单列技术措施项外的措施项目不通过辅材计算原则用量换算进费用中、市场价查询、施工图纸、施工方案等。")
                    {
                        templateName.Text = "1、使用本“配电”模板，已认真详细阅读该模板中本表格的灰色部分隐含的计价提示内容；与本工程有关的文件或资料已阅读且理解，其他无关的文件资料确实未打开仔细阅读过；本模板中电线电缆W符号适用于：人工单价调整系数、未计价材料费、输送费、配电箱柜、辅材计算原则；本模板中电线电缆W符号不适用于：第五部分单独编辑的模板；所有辅材不单列技术措施项外的措施项目不通过辅材计算原则用量换算进费用中、市场价查询、施工图纸、施工方案等。";
                    }

                    // The search starts at the field, so an occurrence earlier in the document is
                    // not changed.
                    var NextPos = DocTX.Find("1、使用本“配电”模板，已认真详细阅读该模板中本表格的灰色部分隐含的计价提示内容", templateName.Start, FindOptions.NoMessageBox);
                    if (NextPos != -1)
                    {
                        var len = "1、使用本“配电”模板，已认真详细阅读该模板中本表格的灰色部分隐含的计价提示内容".Length;
                        DocTX.Select(NextPos, len);
                        // Appends the parenthetical after the found prefix and keeps the prefix
                        // itself.
                        DocTX.Selection.Text = DocTX.Selection.Text.Replace("1、使用本“配电”模板，已认真详细阅读该模板中本表格的灰色部分隐含的计价提示内容", "1、使用本“配电”模板，已认真详细阅读该模板中本表格的灰色部分隐含的计价提示内容（变电、线路除外）");
                    }
                    NextPos = DocTX.Find("本模板中电线电缆W符号适用于：人工单价调整系数、未计价材料费、输送费、配电箱柜、辅材计算原则", templateName.Start, FindOptions.NoMessageBox);
                    if (NextPos != -1)
                    {
                        var len = "本模板中电线电缆W符号适用于：人工单价调整系数、未计价材料费、输送费、配电箱柜、辅材计算原则".Length;
                        DocTX.Select(NextPos, len);
                        // Replaces the "配电箱柜" item in this clause with the equipment and
                        // instrument wording.
                        DocTX.Selection.Text = DocTX.Selection.Text.Replace("本模板中电线电缆W符号适用于：人工单价调整系数、未计价材料费、输送费、配电箱柜、辅材计算原则", "本模板中电线电缆W符号适用于：人工单价调整系数、未计价材料费、输送费、设备/仪表安装（配电箱柜除外）、辅材计算原则");
                    }

                    var endTarget = DocTX.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "template_end");
                    if (endTarget != null)
                    {
                        var removeStart = DocTX.Find("安装工程专业定额计价费、市场价查询、施工图纸、施工方案等", templateName.Start, FindOptions.NoMessageBox);
                        var removeEndText = "施工方案等。";
                        var removeEnd = removeStart == -1 ? -1 : DocTX.Find(removeEndText, removeStart, FindOptions.NoMessageBox);
                        // Removal happens only when both phrases are found and the end phrase lies
                        // before the "template_end" target. The cut runs from the start phrase
                        // through the end of "施工方案等。". Because the end phrase is searched from the
                        // start phrase, the first occurrence after the start phrase is used.
                        if (removeStart != -1 && removeEnd != -1 && removeEnd < endTarget.Start)
                        {
                            // Covers the start phrase through the end phrase. For example,
                            // removeStart 500 and removeEnd 560 give a length of 60 + 6 = 66,
                            // which ends right after "施工方案等。".
                            DocTX.Select(removeStart, removeEnd - removeStart + removeEndText.Length);
                            DocTX.Selection.Text = "";
                        }
                    }
                }

                // Matches on the second parameter after it passes through
                // FormatHelper.GetSourceFieldCode. Fields with fewer than two parameters are
                // skipped.
                var projectRF = DocTX.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Parameters != null && x.Parameters.Length > 1 && FormatHelper.GetSourceFieldCode(x.Parameters[1]) == "xx_rfdf_1");
                // The template field is required as well, because its first parameter is copied
                // into this field's parameters.
                if (projectRF != null && templateName != null)
                {
                    projectRF.Text = "擅自";
                    projectRF.Parameters = new string[] { templateName.Parameters[0], "f" };
                    //判断是否存在引用内容域
                    DocTX.Select(projectRF.Start - 14, 13);
                    if (DocTX.Selection.Text == "{ MACROBUTTON")
                    {
                        DocTX.Selection.Text = "";
                    }
                    // Reads four characters starting at the field's last character and clears them
                    // only if they equal " XX_".
                    DocTX.Select(projectRF.Start + projectRF.Length - 1, 4);
                    if (DocTX.Selection.Text == " XX_")
                    {
                        DocTX.Selection.Text = "";

                    }

                }

                // The matched entry comes from the caller's ProjectInfoList, so the cleaned Value
                // and DefaultValue remain after this method returns.
                var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(n => n.WordFieldName == "xx_zdlx");
                if (projectInfo != null)
                {
                    projectInfo.Value = projectInfo.Value.Replace(System.Environment.NewLine + @"|注意：本表中工作界面必须与概算套用的分界线取得一致办法相适应", "");
                    projectInfo.DefaultValue = projectInfo.DefaultValue.Replace(System.Environment.NewLine + @"|注意：本表中工作界面必须与概算套用的分界线取得一致办法相适应", "");
                    // The cleaned Value is pushed into the field mapped to the same code. If there
                    // is no such field, only the list entry changes.
                    projectRF = DocTX.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Parameters != null && x.Parameters.Length > 1 && FormatHelper.GetSourceFieldCode(x.Parameters[1]) == "xx_zdlx");
                    if (projectRF != null)
                    {
                        projectRF.Text = projectInfo.Value;
                    }
                }

                projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(n => n.WordFieldName == "xx_bjwzcl");
                if (projectInfo != null)
                {
                    // Replaces the metal-structure note with the neutral hint text, then writes
                    // the result to the field mapped to "xx_bjwzcl".
                    projectInfo.Value = projectInfo.Value.Replace(@"(注：若项目没有金属结构不填写此行内容)", @"（无需填写的提示信息）");
                    projectInfo.DefaultValue = projectInfo.Value.Replace(@"(注：若项目没有金属结构不填写此行内容)", @"（无需填写的提示信息）");
                    projectRF = DocTX.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Parameters != null && x.Parameters.Length > 1 && FormatHelper.GetSourceFieldCode(x.Parameters[1]) == "xx_bjwzcl");
                    if (projectRF != null)
                    {
                        projectRF.Text = projectInfo.Value;
                    }
                }

                // The field whose only parameter is "xx_xd_2" is set to "输送费" only when its text
                // differs.
                projectRF = DocTX.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Parameters != null && x.Parameters.Length == 1 && x.Parameters[0] == "xx_xd_2");
                if (projectRF != null && projectRF.Text != "输送费")
                {
                    projectRF.Text = "输送费";
                }

                projectRF = DocTX.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Parameters != null && x.Parameters.Length == 1 && x.Parameters[0] == "xx_zb");
                if (projectRF != null)
                {
                    // The text is assigned only when it differs from the fixed ratio string.
                    if (projectRF.Text != @"10%  ,50%")
                    {
                        projectRF.Text = @"10%  ,50%";
                    }

                    // The three searches below start at the "xx_zb" field, and each handles the
                    // first match only. Each removes the trailing "10" from its row label and
                    // keeps the label and its spacing.
                    var NextPos = DocTX.Find(@"检查试验                                      10", projectRF.Start, FindOptions.NoMessageBox);
                    if (NextPos != -1)
                    {
                        var len = @"检查试验                                      10".Length;
                        DocTX.Select(NextPos, len);
                        DocTX.Selection.Text = @"检查试验                                      ";
                        // Double-underlines a span that starts where the removed "10" was and is
                        // as long as "10， 50", which is five characters.
                        DocTX.Select(NextPos + @"检查试验                                      ".Length, @"10， 50".Length);
                        DocTX.Selection.Underline = FontUnderlineStyle.DoubleContinuousUnderline;
                    }

                    // Handles the row label with four spaces, in the same remove-then-underline
                    // order.
                    NextPos = DocTX.Find(@"检查试验    10", projectRF.Start, FindOptions.NoMessageBox);
                    if (NextPos != -1)
                    {
                        var len = @"检查试验    10".Length;
                        DocTX.Select(NextPos, len);
                        DocTX.Selection.Text = @"检查试验    ";
                        DocTX.Select(NextPos + @"检查试验    ".Length, @"10， 50".Length);
                        DocTX.Selection.Underline = FontUnderlineStyle.DoubleContinuousUnderline;
                    }

                    // Handles the short "检验" label in the same way.
                    NextPos = DocTX.Find(@"检验      10", projectRF.Start, FindOptions.NoMessageBox);
                    if (NextPos != -1)
                    {
                        var len = @"检验      10".Length;
                        DocTX.Select(NextPos, len);
                        DocTX.Selection.Text = @"检验      ";
                        DocTX.Select(NextPos + @"检验      ".Length, @"10， 50".Length);
                        DocTX.Selection.Underline = FontUnderlineStyle.DoubleContinuousUnderline;
                    }
                }

                // Saves to the same path that filePath held at load time, so the edited document
                // replaces the original.
                DocTX.Save(prjFileInfo.BaseDir + (@"柳工合表/详解《规范》第C.1.8条内容1_8.docx"), TXTextControl.StreamType.WordprocessingML);
            }
        }
        /// <summary>
        /// 详解《规范》第C.2.0条 工程量附表
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReplaceTargetText(BidderFileInfo prjFileInfo)
        {
            // Opens the same C.1.8 document as the method above and replaces the first occurrence
            // of one phrase after the "start" target with a longer version of it.
            using (ServerTextControl DocTX = new ServerTextControl())
            {
                DocTX.Create();

                using (var fStream = new System.IO.FileStream(prjFileInfo.BaseDir + (@"柳工合表/详解《规范》第C.1.8条内容1_8.docx"), System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    DocTX.Load(fStream, TXTextControl.StreamType.WordprocessingML);
                    fStream.Close();
                }
                // OfType skips any element that is not a DocumentTarget, where Cast would throw.
                var docs = DocTX.DocumentTargets.OfType<DocumentTarget>().ToList();
                var start = docs.FirstOrDefault(x => x.TargetName == "start");
                if (start != null)
                {
                    var FindText = "华非在册员工";
                    // Searching from the start target leaves any occurrence before it unchanged.
                    var NextPos = DocTX.Find(FindText, start.Start, FindOptions.NoMessageBox);
                    if (NextPos != -1)
                    {
                        var len = FindText.Length;
                        DocTX.Select(NextPos, len);
                        // The whole selection is overwritten, so the found phrase becomes the
                        // extended phrase, which begins with the original text.
                        DocTX.Selection.Text = "华非在册员工含借调";
                    }

                }

                // The file is saved even when the start target or the phrase is missing.
                DocTX.Save(prjFileInfo.BaseDir + (@"柳工合表/详解《规范》第C.1.8条内容1_8.docx"), TXTextControl.StreamType.WordprocessingML);
            }
        }
    }
}
