/*
 * Builds two WordDataTable grids from a bidder's file data. The first is a six-column scoring
 * table built from the primary evaluation items in category "1". The second is a four-column
 * inspection report table built from a stored project table. Both methods follow the same pattern:
 * a header row whose cells hold the column keys and fixed widths, then one row per source record,
 * with RowIndex and ColIndex counted from 1. Merge columns get a RowSpan derived from the whole
 * record list, and a span of -2 leaves that cell out of its row while its column number is still
 * used up.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns the scoring table named by name. The header row is always added, so an empty
        /// category "1" list yields a table with only the header.
        /// </summary>
        public static WordDataTable GetRalvaDexPrimaryTable(BidderFileInfo prjinfo, string name)
        {
            bool isJpshldjf = false;

            bool isCqdjf = false;


            //固定1表格
            var pseobj = prjinfo.PrimaryEvaluateInfoList.Where(item => item.Category == "1").ToList();


            WordDataTable dataTable = new WordDataTable();
            // Any name other than ralvadex_SCORE gets the bearing caption.
            dataTable.MarkName = name == "ralvadex_SCORE" ? "风机主轴得分情况" : "风机轴承得分情况";

            var rowIndex = 1;
            dataTable.TableName = name;
            //列最大宽度
            float[] max = new float[6] { 80.0f, 80.0f, 100.0f, 100.0f, 200.0f, 150.0f };

            // The keys set the column order and are what the header cells store as OriginalValue.
            // The Chinese labels here are not written to any cell.
            var ids = new Dictionary<string, string>()
            {
                 {"xh","编号"},
                 {"xmjl","评审项目及考察内容"},
                 {"bzff","评审标准和方法"},
                 {"fpbz","分值"},
                 {"dfqk","得分情况"},
                 {"yn","佐证材料"}
            };
            dataTable.CellCount = 6;

            Row row = new Row();
            Cell cell = new Cell();

            int cellIndex = 1;

            foreach (var item in ids)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = cellIndex;

                #region 标题
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // max is indexed by cellIndex - 1, so it needs one width per key; a seventh key
                // would go past the array.
                cell.Style.Width = max[cellIndex - 1];

                #endregion 

                row.Cells.Add(cell);
                cellIndex++;
            }

            row.IsHeader = true;
            // After the loop cellIndex is 7, so this sets CellCount back to 6, the same value as
            // before.
            dataTable.CellCount = cellIndex - 1;
            rowIndex++;
            dataTable.Rows.Add(row);

            // prjnum is null when ProjectInfoList has no "jpshfjldj" entry. Its value chooses
            // which pair of count codes fills the score and evidence cells below.
            var prjnum = prjinfo.ProjectInfoList.Where(j => j.Code == "jpshfjldj").Select(j => j.Value).FirstOrDefault();
            isJpshldjf = prjnum == "1";
            isCqdjf = prjnum == "2";

            if (pseobj != null)
            {
                int no = 1;
                foreach (var item in pseobj)
                {
                    cellIndex = 1;
                    row = new Row();

                    //纵向合并个数
                    var carIndex = rowIndex;
                    var cartitle = 0;
                    var carbz = 0;
                    var carys = 0;
                    if (no <= pseobj.Count)
                    {
                        // The spans are computed over the whole list, not the current item, so
                        // every row gets the same values. Example: if any item has an empty
                        // TitleNum, cartitle is -1; otherwise the empty count is 0 and cartitle is
                        // 1.
                        if (pseobj.Any(p => p.TitleNum == ""))
                        {
                            cartitle = -1;
                        }
                        else
                        {
                            cartitle = pseobj.Count(p => p.TitleNum == "") + 1;
                        }
                        if (pseobj.Any(p => p.PSBZ == ""))
                        {
                            carbz = -1;
                        }
                        else
                        {
                            carbz = pseobj.Count(p => p.PSBZ == "") + 1;
                        }
                        if (pseobj.Any(p => p.FileNodeNew == ""))
                        {
                            carys = -1;
                        }
                        else
                        {
                            carys = pseobj.Count(p => p.FileNodeNew == "") + 1;
                        }
                    }

                    var mhs = new Dictionary<string, string>()
                    {
                        {"xh",item.TitleNum },
                        {"xmjl",item.Content},
                        {"bzff",item.PSFF},
                        {"fpbz",item.PSYS},
                        {"dfqk",item.PSBZ},
                        {"yn",item.FileNodeNew }
                    };

                    foreach (var itemrow in mhs)
                    {
                        cell = new Cell();
                        // Every cell of the row shares carIndex, the row's 1-based position, where
                        // the header is row 1.
                        cell.RowIndex = carIndex;
                        cell.ColIndex = cellIndex;


                        string rcount = "";
                        string acount = "";
                        // "0", "1" and "2" each map to their own rcount/acount codes. A null or
                        // unrecognised prjnum falls to the last branch and both stay empty. A code
                        // with no matching entry yields null through FirstOrDefault.
                        if (prjnum == "0")
                        {
                            rcount = prjinfo.ProjectInfoList.Where(p => p.Code == "jphcxrcnum").Select(p => p.Value).FirstOrDefault();
                            acount = prjinfo.ProjectInfoList.Where(p => p.Code == "jphcxacnum").Select(p => p.Value).FirstOrDefault();
                        }
                        else if (prjnum == "2")
                        {
                            rcount = prjinfo.ProjectInfoList.Where(p => p.Code == "cqrcnum").Select(p => p.Value).FirstOrDefault();
                            acount = prjinfo.ProjectInfoList.Where(p => p.Code == "cqacnum").Select(p => p.Value).FirstOrDefault();
                        }
                        else if (prjnum == "1")
                        {
                            rcount = prjinfo.ProjectInfoList.Where(p => p.Code == "jpshrcnum").Select(p => p.Value).FirstOrDefault();
                            acount = prjinfo.ProjectInfoList.Where(p => p.Code == "jpshacnum").Select(p => p.Value).FirstOrDefault();
                        }
                        else if (prjnum == "")
                        {
                            // This branch reads entries whose Code is itself empty.
                            rcount = prjinfo.ProjectInfoList.Where(p => p.Code == "").Select(p => p.Value).FirstOrDefault();
                            acount = prjinfo.ProjectInfoList.Where(p => p.Code == "").Select(p => p.Value).FirstOrDefault();
                        }
                        else
                        {
                            rcount = "";
                            acount = "";
                        }

                        // Items with PSYS "1" take the counts. Because this test comes first, such
                        // an item never reaches the FieldCode formatting branches.
                        if (itemrow.Key == "dfqk" && item.PSYS == "1")
                        {
                            cell.OriginalValue = rcount;
                        }
                        else if (itemrow.Key == "yn" && item.PSYS == "1")
                        {
                            cell.OriginalValue = acount;
                        }
                        else if (itemrow.Key == "dfqk" && item.FieldCode == "4Q7gAqRTNUaA1XOVm3RDAA-FieldCode")
                        {
                            var rateOb = prjinfo.ProjectInfoList.FirstOrDefault(post => post.Code == "jpshhl");
                            // PSBZ acts as a format template. Example: jpshhl value "1" gives {0}
                            // = 提供 and {1} = 不提供. A missing entry makes rateOb?.Value null, so
                            // both become 不提供. string.Format throws FormatException if the
                            // template uses an index past the two arguments.
                            var rateMsg = string.Format(item.PSBZ, rateOb?.Value == "1" ? "提供" : "不提供", rateOb?.Value == "" ? "提供" : "不提供");
                            cell.OriginalValue = rateMsg;
                        }
                        else if (itemrow.Key == "dfqk" && item.FieldCode == "983JpoSAPk6czr72sjBA6g-FieldCode")
                        {
                            var reportOb = prjinfo.ProjectInfoList.FirstOrDefault(post => post.Code == "type");
                            // The "type" value picks which of the three placeholders gets 提供: "0"
                            // the first, "2" the second, "3" the third. Any other value, or no
                            // entry, gives 不提供 for all three.
                            var reportMsg = string.Format(item.PSBZ, reportOb?.Value == "0" ? "提供" : "不提供", reportOb?.Value == "2" ? "提供" : "不提供", reportOb?.Value == "3" ? "提供" : "不提供");
                            cell.OriginalValue = reportMsg;
                        }
                        else
                        {
                            cell.OriginalValue = itemrow.Value;
                        }

                        cell.Style.Width = max[cellIndex - 1];
                        // cellIndex moves on before the switch, so a cell skipped below still uses
                        // up its column number. The next cell keeps its own ColIndex and the row
                        // is left with a gap.
                        cellIndex++;

                        // Here continue skips adding the cell, and break goes on to styling and
                        // adding it. Keys other than these three keep their default RowSpan.
                        switch (itemrow.Key)
                        {
                            case "xmjl":
                                // A span of -2 comes from cartitle -1, meaning some item has an
                                // empty TitleNum, and it drops this column's cell from every row.
                                // Otherwise the span is 0. bzff takes its span from FileNodeNew
                                // and fpbz from PSBZ, the reverse of the carbz/carys names.
                                cell.RowSpan = cartitle - 1;
                                if (cell.RowSpan != -2)
                                {
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            case "bzff":
                                cell.RowSpan = carys - 1;
                                if (cell.RowSpan != -2)
                                {
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            case "fpbz":
                                cell.RowSpan = carbz - 1;
                                if (cell.RowSpan == -2)
                                {
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                        }


                        // The fpbz and dfqk columns, which carry longer or formatted text, are
                        // left-aligned; all others are centred.
                        cell.Style.HorizontalAlignment = itemrow.Key == "fpbz" || itemrow.Key == "dfqk" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(cell);
                    }

                    rowIndex++;
                    no++;
                    dataTable.Rows.Add(row);
                }
            }

            return dataTable;
        }

        /// <summary>
        /// 风机主轴或轴承-----新建
        /// </summary>
        WordDataTable GetRalvaDexTable(BidderFileInfo prjinfo)
        {
            // The same string is used both as the bookmark name and as the table name.
            string str = "风机/风机主轴检测报告情况";
            WordDataTable table = new WordDataTable();
            table.MarkName = str;
            table.TableName = str;
            // Widths are indexed by colIndex - 1, so there is one entry for each of the four
            // columns.
            List<float> maxWidths = new List<float>() { 0.5f, 0.5f, 2.0f, 3.0f };

            var ids = new Dictionary<string, string>()
            {
                {"xh","序号"},
                {"pscl","评审材料"},
                {"htly","项目名称"},
                {"jcbg","检测报告"},
            };
            table.CellCount = 4;
            Row row = new Row();
            Cell cell = new Cell();
            int colIndex = 1;
            int rowIndex = 1;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "xh";
            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = maxWidths[colIndex - 1];
            row.Cells.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.ColSpan = 1;
            cell.OriginalValue = "pscl";
            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = maxWidths[colIndex - 1];
            row.Cells.Add(cell);
            colIndex++;
            // colIndex is advanced twice, so the header has no cell for column 3 (htly) and jcbg
            // sits at column 4.
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "jcbg";
            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = maxWidths[colIndex - 1];
            row.Cells.Add(cell);
            colIndex++;
            row.IsHeader = true;
            rowIndex++;

            table.Rows.Add(row);
            // If this project table or its TabRows is missing, only the header row is returned.
            var projectTable = prjinfo.ProjectTableList.FirstOrDefault(j => j.Code == "RegisterPrimaryEvaluateInfo_SCORE_Table7");
            if (projectTable != null && projectTable.TabRows != null)
            {

                var primaryEvaTable = projectTable.TabRows;
                foreach (var itemRow in primaryEvaTable)
                {
                    colIndex = 1;
                    row = new Row();
                    int num = rowIndex;
                    int cout = 1;
                    // Example: three records, each with at least two entries, give cout = 3 + 1 =
                    // 4, and xh and pscl span 3 rows in every row. If any record has one entry or
                    // fewer, cout is -1 and those two cells are left out of all rows. A null
                    // TabRows on any record throws here.
                    if (primaryEvaTable.Any(r => r.TabRows.Count <= 1))
                    {
                        cout = -1;
                    }
                    else
                    {
                        cout = primaryEvaTable.Count(j => j.TabRows != null) + 1;
                    }

                    foreach (var item in ids)
                    {
                        cell = new Cell();
                        cell.RowIndex = num;
                        cell.ColIndex = colIndex;

                        // Values are looked up by the dictionary's label, such as 序号, not by its
                        // key. A null entry leaves OriginalValue null.
                        var info = itemRow.TabRows[item.Value];
                        cell.OriginalValue = info?.Value;
                        cell.Style.Width = maxWidths[colIndex - 1];
                        colIndex++;

                        // Only the first two columns take the shared span. Their column number is
                        // already used, so htly and jcbg keep ColIndex 3 and 4.
                        if (item.Key == "xh" || item.Key == "pscl")
                        {
                            cell.RowSpan = cout - 1;
                            if (cell.RowSpan == -2)
                            {
                                continue;
                            }
                        }

                        // The project name and report columns are left-aligned; the number and
                        // material columns are centred.
                        cell.Style.HorizontalAlignment = item.Key == "htly" || item.Key == "jcbg" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }

                    rowIndex++;
                    table.Rows.Add(row);
                }
            }

            return table;
        }
    }
}
