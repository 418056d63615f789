/*
 * Builds text and table rows for bidder documents from project tables whose entries are found by
 * code strings. GetZzContent and GetContent scan every table with a given Code, leave out the "行号"
 * cell of each row, and join the remaining cell values. GetZzContent builds qualification
 * sentences, and GetContent builds a "、"-separated list. GetFBTableRowValueInfo gathers one column
 * from one of two tables of the bidder file and joins it with "|". JsbContentSplit checks the
 * image names in each row against the disk, then turns any row whose description is longer than a
 * length budget into several rows through SplitText. The other members are code constants and
 * fixed lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.Common;
using System.IO;
using System.Runtime.CompilerServices;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex
{
    /// <summary>
    /// IsTableCanClearData is an override of BaseEnv. Every other member is static and needs no
    /// instance.
    /// </summary>
    public class Env_RalvaDex : BaseEnv
    {
        /// <summary>
        /// 企业资质
        /// </summary>
        public const string QyzzTableCode = "CZ01020144";

        /// <summary>
        /// 企业资质名称
        /// </summary>
        public const string QyzzmsCode = "CZ01020026";

        /// <summary>
        /// 项目负责人资质
        /// </summary>
        public const string XmfzrzzTableCode = "CZ01020145";

        /// <summary>
        /// 项目负责人资质名称
        /// </summary>
        public const string ProjectManagerCertItemCode = "CZ01020027";

        /// <summary>
        /// 专用工程机械
        /// </summary>
        public const string ZygczgjTableCode = "CZ01020161";

        /// <summary>
        /// 不合格描述
        /// </summary>
        public const string DisqualifiedTableCode = "CZ01020146"; 
        
        /// <summary>
        /// 获取招标文件截标时间
        /// </summary>
        public const string HqzbEndTime = "CZ01020038";

        /// <summary>
        /// 投标人需要刷新的控件列表
        /// </summary>
        public static string[] TenderNeedReloadEditCodes = new string[] { "CZ01020030", "CZ01020031", "CZ01020032", "CZ01020033", "CZ01010014",
            "CZ01010015", "CZ01010016", "CZ01010017", "CZ01010018", "CZ01010019", "CZ01010020", "CZ01010021", "CZ01010022", "CZ01010024",
            "CZ01010025", "CZ01010026", "CZ01010027", "CZ01010028", "CZ01010029", "CZ01010030" };

        public const string BidderInfoBookmark = "投标单位信息";

        public const string BidderTableCode = "CT01020018";

        /// <summary>
        /// This code also appears in JsbOutputCodes and as a key of LocationFieldCodes.
        /// </summary>
        public const string XmfzrjlbTableCode = "CT01020024";

        public const string BidProjectInfoMarkId = "20160908140101";

        public const string BidXmzzgljgMarkId = "201909060002";

        public const string BidderZzInfoTableCode = "CT01020019";

        public const string BidderZyjxhryTableCode = "CT01020020";

        public const string BidderXmyjTableCode = "CT01020021";

        public const string BidderZyzjxmqkTableCode = "CT01020022";

        public const string BidderQxzrqCode = "CT01010032";

        public const string JsbImageDirName = "CT01020051Images";

        /// <summary>
        /// The array has 40 entries. Only indices 11, 12, 14 and 36 hold codes, and every other
        /// slot is an empty string. Three of those codes are keys of LocationFieldCodes, and the
        /// fourth is in the IsTableCanClearData list.
        /// </summary>
        public static string[] JsbOutputCodes = new string[] { "", "", "", "", "", "", "", "", "", "",
            "", "CT01020024", "CT02010653", "", "CT01020016", "", "", "", "", "",
            "", "", "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "WC01020143", "", "", "" };

        /// <summary>
        /// The array has 20 entries, and all of them are empty strings.
        /// </summary>
        public static string[] SwbOutputCodes = new string[] { "", "", "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", "", "", "" };

        /// <summary>
        /// 符合评审办法的企业资质
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            var tableList = prjTables.Where(t => t.Code == tableCode);
            string result = "";

            // Every table whose Code matches is handled, in the order of prjTables. When nothing
            // matches, result stays "" and "" is returned.
            if (tableList != null && tableList.Count() > 0)
            {
                foreach (var tableInfo in tableList)
                {
                    var tabRows = tableInfo.TabRows;
                    if (tabRows != null && tabRows.Count > 0)
                    {
                        foreach (var tabRow in tabRows)
                        {
                            if (tabRow.TabRows != null && tabRow.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();
                                foreach (var cell in tabRow.TabRows)
                                {
                                    var cellInfo = cell.Value;
                                    // Cells named "行号" are left out. The remaining values keep the
                                    // dictionary's order: index 0 is the category, 1 is the grade
                                    // and 2 is the validity.
                                    if (cellInfo.Name != "行号")
                                    {
                                        valueList.Add(cellInfo.Value);
                                    }
                                }

                                // A row with fewer than three cells besides "行号" adds no sentence.
                                if (valueList.Count >= 3)
                                {
                                    var tbStr = "";

                                    if (isQyzz)
                                    {
                                        // Takes the select lists whose Name equals the category,
                                        // then from each the LevelId of the first option whose
                                        // Value equals the grade, and keeps the first non-empty
                                        // one. The result is null when no list or option matches.
                                        var djLevelId = prjFile.SelectList.Where(x => x.Name == valueList[0]).Select(x => x.OptionList.Where(y => y.Value == valueList[1]).Select(z => z.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        // Is true only when a select list whose Id is that LevelId
                                        // has a first option whose Value equals valueList[2].
                                        var isSelectDj = !string.IsNullOrEmpty(djLevelId) && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == valueList[2]);
                                        // The two branches differ only in the opening phrase:
                                        // "合法、有效" here and "合法有效" in the other branch.
                                        if (valueList[2] == "甲级" || valueList[2] == "取得相关勘察资质的独立法人")
                                        {
                                            tbStr = $"其具有合法、有效的《建设工程勘察资质证书》，且资质类别：{valueList[0]}，资质等级：{valueList[1]}，有效期：{valueList[2]}。";
                                        }
                                        else
                                        {
                                            tbStr = $"其具有合法有效的《建设工程勘察资质证书》，且资质类别：{valueList[0]}，资质等级：{valueList[1]}，有效期：{valueList[2]}{(isSelectDj ? "" : "")}。";
                                        }
                                    }
                                    else
                                    {
                                        // For project-manager qualifications every "级" is removed
                                        // from the grade, so "一级" is written as "一".
                                        tbStr = $"其具有合法、有效的相关资质证书，且资质类别：{valueList[0]}，资质等级：{valueList[1].Replace("级", "")}，有效期：{valueList[2]}。";
                                    }

                                    // Each sentence ends with "\r\n", which is trimmed again after
                                    // each table and at the end.
                                    result += tbStr + "\r\n";
                                }
                            }
                        }
                        // After each table that has rows, the trailing line breaks are trimmed and
                        // one "\r\n" is appended. The sentences of the next table therefore start
                        // on a new line.
                        result = Helper.TrimEnd(result, "\r\n");
                        result += "\r\n";
                    }
                }
            }

            result = Helper.TrimEnd(result, "\r\n");
            // The fixed text is added only when at least one sentence was built, so a result with
            // no sentences stays "".
            if (!string.IsNullOrEmpty(result))
            {
                if (isQyzz)
                {
                    // For enterprise qualifications the sentences are placed directly after a
                    // fixed lead sentence, with no line break. A "。" and a fixed closing clause
                    // follow them.
                    result = "（二）申请人在遵守法律和有效行政法规、强制性标准方面无重大违法违规行为，已取得法律、有关行政法规规定的投标资质和能力。" + result + "。但申请人不得与在“青海省信用档案”名单和《工程建设项目招标代理机构资格认定办法》第二十一条禁止情形中含有的违法违规行为记录的企业有任何直接或间接的经限制机关投标的统一社会信用代码";
                }
                else
                {
                    // For other qualifications a fixed sentence and a line break come before the
                    // sentences.
                    result = "其范围及有效性符合招标文件及采信性评审办法规定 。\r\n" + result;
                }
            }

            return result;
        }

        /// <summary>
        /// 返回表格中指定单元格的内容
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFBTableRowValueInfo(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string  fieldCode)
        {
            string tableCode = "";
            string filedCode_2 = "";

            // Only "WC01010037" selects table WC01010091 with column WC01020313. Any other code,
            // null included, selects WC01010090 with WC01020312.
            if (fieldCode == "WC01010037")
            {
                tableCode = "WC01010091";
                filedCode_2 = "WC01020313";
            }
            else { 
                tableCode = "WC01010090";
                filedCode_2 = "WC01020312";            
            }

            List<string> fieldValue = new List<string>();
            // FirstOrDefault returns null when no table has this code, and "" is then returned.
            // The prjTables argument is not used here.
            var tableData = prjFile.ProjectTableList.FirstOrDefault(x => x.Code == tableCode)?.TabRows;
            if (tableData == null)
            {
                return "";
            }

            // Cells are matched by their dictionary key, not by Name, across every row of the
            // table. For example, two rows holding "A" and "B" give "A|B".
            foreach (var tabRows in tableData)
            {
                foreach (var cell in tabRows.TabRows)
                {
                    if (cell.Key == filedCode_2)
                    {
                        fieldValue.Add(cell.Value.Value);
                    }
                }
            }
            return string.Join("|", fieldValue);
        }

        /// <summary>
        /// 将指定表格内容拼接为字符串
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetContent(IList<ProjectTable> prjTables, string tableCode)
        {
            // The filtering and row walking follow GetZzContent. Here no table-level trimming is
            // done.
            var tableList = prjTables.Where(it => it.Code == tableCode);
            string result = "";

            if (tableList != null && tableList.Count() > 0)
            {
                foreach (var tableInfo in tableList)
                {
                    var tabRows = tableInfo.TabRows;
                    if (tabRows != null && tabRows.Count > 0)
                    {
                        foreach (var tabRow in tabRows)
                        {
                            if (tabRow.TabRows != null && tabRow.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();
                                foreach (var cell in tabRow.TabRows)
                                {
                                    var cellInfo = cell.Value;
                                    if (cellInfo.Name != "行号")
                                    {
                                        valueList.Add(cellInfo.Value);
                                    }
                                }

                                // Each row must have at least two cells besides "行号", and only the
                                // second one is used.
                                var tbStr = valueList[1];

                                // For example, rows giving "X" and "Y" build "X、Y、", which becomes
                                // "X、Y".
                                result += tbStr + "、";
                            }
                        }
                    }
                }
            }


            // The trailing "、" is trimmed once after all matching tables, so rows from several
            // tables keep single separators.
            result = Helper.TrimEnd(result, "、");
            return result;
        }

        /// <summary>
        /// 能否清除此表格的数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsTableCanClearData(string code)
        {
            // Returns true only for an exact, case-sensitive match with one of these four codes:
            // the special machinery table, the enterprise qualification table and two literal
            // codes.
            var tableCodes = new string[] { ZygczgjTableCode, QyzzTableCode, "CT02070037", "WC01020143" };
            var contains = tableCodes.Contains(code);
            return contains;
        }

        /// <summary>
        /// 招标、投标、询标澄清、修改文件 文字转表格功能对应的控件(规则)编码
        /// key=开始控件(规则)编码;value=对应位置控件(规则)编码
        /// </summary>
        private static Dictionary<string, string> LocationFieldCodes = new Dictionary<string, string>()
        {
            { "CT01020024", "WC0102007142" },
            { "CT02010653", "CT02010718" },
            { "CT01020016", "WC0102007149" },
            { "WC01020235", "WC0102007149" }
        };

        /// <summary>
        /// Looks up the position code for a start code and returns string.Empty for a code that is
        /// not a key. Two start codes map to the same position code. A null code makes
        /// Dictionary.ContainsKey throw ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLocationFieldCode(string code)
        {
            if (LocationFieldCodes.ContainsKey(code))
            {
                return LocationFieldCodes[code];
            }

            return string.Empty;
        }

        /// <summary>
        /// 执行交互表正在文本时，判断内容长度问题
        /// </summary>
        /// <returns>拆分后的数据</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IList<ProjectSpecializedRowInfo> JsbContentSplit(BidderFileInfo prjFileInfo, IList<ProjectSpecializedRowInfo> rowInfos)
        {
            // A null or empty input is returned as it is, not as a new list.
            if (rowInfos == null || rowInfos.Count == 0)
            {
                return rowInfos;
            }

            var tempRows = new List<ProjectSpecializedRowInfo>();
            // Jpg files are searched recursively under BaseDir/CT01020051Images, and full paths
            // are kept. A missing folder leaves the list empty, so no budget deduction can match.
            var imageDirPath = Path.Combine(prjFileInfo.BaseDir, JsbImageDirName);
            var files = new List<string>();
            if (Directory.Exists(imageDirPath))
            {
                files.AddRange(Directory.EnumerateFiles(imageDirPath, "*.jpg", SearchOption.AllDirectories).ToList());
            }
            foreach (var rowContent in rowInfos)
            {
                // The "行号", "描述内容" and "评标原文" cells are found by Name. A row that lacks the
                // description or original-text cell is added unchanged at the end of the loop.
                var num = rowContent.TabRows.FirstOrDefault(it => it.Value.Name == "行号").Value.Value;
                var mdInfo = rowContent.TabRows.FirstOrDefault(it => it.Value.Name == "描述内容").Value;
                var wzInfo = rowContent.TabRows.FirstOrDefault(it => it.Value.Name == "评标原文").Value;
                if (mdInfo != null && wzInfo != null)
                {
                    var pictures = new List<string>();
                    if (!string.IsNullOrEmpty(wzInfo.Value))
                    {
                        // The original-text cell holds image names separated by "|". Blank parts
                        // are dropped, so "a.jpg||b.jpg" gives two names.
                        pictures.AddRange(wzInfo.Value.Split('|').Where(it => !string.IsNullOrWhiteSpace(it)).ToArray());
                    }
                    foreach (var p in pictures)
                    {
                        // Each image must exist under BaseDir/extra. The first missing one throws
                        // CustomError with the row number and the file name, and this ends the
                        // whole call.
                        var imgPath = Path.Combine(prjFileInfo.BaseDir, "extra", p);
                        if (!File.Exists(imgPath))
                        {
                            throw new CustomError($"{num}评标原文包含图片但文件{Path.GetFileName(imgPath)}不存在");
                        }
                    }

                    // 一般字符串计算长度 
                    var tbStr = mdInfo.Value;
                    // Line breaks are changed to "\n" only to measure the length, so a CRLF counts
                    // once. SplitText still gets the unchanged tbStr.
                    var newWzStr = tbStr.Replace(Environment.NewLine, "\n").Replace("\r", "\n");

                    // 统计表格内容字符串长度
                    int tableMaxLength = 20000;
                    // The keys are row numbers, and each value is a comma list of codes. For a
                    // listed row, jpg files whose path contains any of those codes reduce the
                    // budget.
                    var tableNames = new Dictionary<string, string>()
                        {
                            { "CT01020026", "CT01010019,CT01010020,CT01010036,CT01020063,CT01010043,CT01020104,CT01020105,CT01010060" },
                            { "WC01010107", "CT02010619,CT01010007,CT02010623,CT02010630,CT02010671,CT02020317,CT02020321,CT02020538,CT01010044,CT02010736" },
                            { "WC01010013", "CT02010619,CT01010007,CT02010636,CT02010671,CT02020317,CT02020321,CT02020538,QT01010019,QT01010020,QT01010060,QT02010761,QT02010767,QT01010043,QT02020569,QT02020573,QT02020827,QT02020983" },
                            { "WC01010112", "CT02010619,CT01010007,CT02010636,CT02010671,CT02020317,CT02020321,CT02020538,QT01010043,QT02020569,QT02020573,QT02020827,QT02020983,CT01010019,CT01010020,CT01010060" },
                            { "WC01010007", "CT02010619,CT01010007,CT02010636,CT02010671,CT02020317,CT02020321,CT02020538,QT01010043,QT02020569,QT02020573,QT02020827,QT02020983,CT01010019,CT01010020,CT01010060" },
                        };
                    if (tableNames.ContainsKey(num))
                    {
                        var names = tableNames[num].Split(',');
                        // Each matching file counts the text length of its file name plus "\n",
                        // plus 4, and the total is raised to at least 200. For example, three
                        // files of 20 each give 72, which becomes 200, so the budget is 19800. A
                        // total of 250 would give a budget of 19750.
                        var length = files.Where(x => names.Any(y => x.Contains(y))).Select(x => Path.GetFileName(x)).ToList().Sum(x => FileVerification.Common.Helper.GetTextLength(x + "\n") + 4);
                        if (length < 200)
                        {
                            length = 200;
                        }
                        tableMaxLength = tableMaxLength - length;
                    }

                    // Splitting happens only when the measured length is larger than the budget. A
                    // length equal to the budget passes.
                    if (Helper.GetTextLength(newWzStr) > tableMaxLength)
                    {
                        var splitResults = new List<KeyValueItem>();
                        // SplitText receives the unchanged text, the picture names and the budget,
                        // and each item it adds to splitResults becomes one new row.
                        SplitText(splitResults, tbStr, pictures, tableMaxLength);
                        foreach (var item in splitResults)
                        {
                            var newRow = new ProjectSpecializedRowInfo();
                            // Each new row gets a new Guid as its RowId. It copies Type, Name, Id,
                            // WordShowIdx and IsDefaultDataDisabled from every column of the
                            // source row, keyed by Id.
                            newRow.RowId = Guid.NewGuid().ToString();
                            newRow.TabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
                            foreach (var columnContent in rowContent.TabRows.Values)
                            {
                                var newColumn = new ProjectSpecializedInfo();
                                newColumn.Type = columnContent.Type;
                                newColumn.Name = columnContent.Name;
                                newColumn.Id = columnContent.Id;
                                newColumn.WordShowIdx = columnContent.WordShowIdx;
                                newColumn.IsDefaultDataDisabled = columnContent.IsDefaultDataDisabled;
                                if (columnContent.Name == "描述内容")
                                {
                                    newColumn.Value = item.Key;
                                }
                                else if (columnContent.Name == "评标原文")
                                {
                                    // A piece with no picture text gets "" rather than null.
                                    if (!string.IsNullOrEmpty(item.Value))
                                    {
                                        newColumn.Value = item.Value;
                                    }
                                    else
                                    {
                                        newColumn.Value = "";
                                    }
                                }
                                else
                                {
                                    // The other columns take the source row's values, so every
                                    // piece repeats them.
                                    newColumn.Value = columnContent.Value;
                                }
                                newRow.TabRows.Add(newColumn.Id, newColumn);
                            }
                            tempRows.Add(newRow);
                        }

                        // The source row is dropped only when splitting gave pieces. If SplitText
                        // added none, the row is kept as it is, even though it is over the budget.
                        if (splitResults.Count > 0)
                        {
                            continue;
                        }
                    }
                }
                tempRows.Add(rowContent);
            }
            // Rows stay in input order, and split pieces take the place of their source row.
            return tempRows;
        }

        /// <summary>Ids of the project parameters that tell who is logged in (bidder or tender agency).</summary>
        public static string[] ProjectConfigInfoMarkInTable = new string[] { "ProjectConfigInfoMarkInTable" };
    }
}
