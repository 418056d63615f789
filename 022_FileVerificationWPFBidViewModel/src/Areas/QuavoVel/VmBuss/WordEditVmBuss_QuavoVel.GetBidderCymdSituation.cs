using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        /// <summary>
        /// 自定义 word模板中数据获取方式， 获取茬口情况
        /// </summary>
        /// <param name="prjFile">项目信息</param>
        /// <param name="inputTableList">录入表</param>
        /// <param name="markName">书签名</param>
        /// <returns>自定义 word模板中数据获取方式， 获取投标人储运茬口情况</returns>
        public WordDataTable GetBidderCymdSituation(BidderFileInfo prjFile, List<ProjectTable> inputTableList, string markName)
        {
            // Bookmark and table name are the same string, so the caller's markName both locates
            // the bookmark and labels the table. bookMarkName itself is not read again below.
            var bookMarkName = markName;
            var tableName = markName;
            //  书签及表名 同名
            WordDataTable retTable = new WordDataTable();
            retTable.MarkName = tableName;
            retTable.TableName = tableName;
            //列数
            int columCount = 10;
            retTable.CellCount = columCount;
            // colindex numbers the header leaf columns from 1. Each leaf cell takes the current
            // value and then advances it.
            int colindex = 1;
            Cell cellTmp = new Cell();
            Row rowTmp = new Row();
            // Both header rows are added to the table before they are filled, so cells added to
            // them later still end up in rows 1 and 2.
            retTable.Rows.Add(rowTmp);
            Row rowTmp2 = new Row();
            retTable.Rows.Add(rowTmp2);
            // cellTmpList collects only the ten leaf header cells. The blank-row branch at the end
            // creates one empty cell per entry.
            List<Cell> cellTmpList = new List<Cell>();

            cellTmp = new Cell();
            cellTmp.RowIndex = 1;
            cellTmp.RowSpan = 1;
            cellTmp.ColIndex = colindex++;
            cellTmp.OriginalValue = "编号";
            cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellTmp.Style.Width = 200;
            rowTmp.Cells.Add(cellTmp);
            cellTmpList.Add(cellTmp);

            cellTmp = new Cell();
            cellTmp.RowIndex = 1;
            cellTmp.RowSpan = 1;
            cellTmp.ColIndex = colindex++;
            cellTmp.OriginalValue = "茬具名称";
            cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellTmp.Style.Width = 150;
            rowTmp.Cells.Add(cellTmp);
            cellTmpList.Add(cellTmp);

            cellTmp = new Cell();
            cellTmp.RowIndex = 1;
            cellTmp.RowSpan = 1;
            cellTmp.ColIndex = colindex++;
            cellTmp.OriginalValue = "材料规格";
            cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellTmp.Style.Width = 150;
            rowTmp.Cells.Add(cellTmp);
            cellTmpList.Add(cellTmp);

            cellTmp = new Cell();
            cellTmp.RowIndex = 1;
            cellTmp.RowSpan = 1;
            cellTmp.ColIndex = colindex++;
            cellTmp.OriginalValue = "满足采收季节";
            cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellTmp.Style.Width = 200;
            rowTmp.Cells.Add(cellTmp);
            cellTmpList.Add(cellTmp);

            cellTmp = new Cell();
            cellTmp.RowIndex = 1;
            cellTmp.RowSpan = 1;
            cellTmp.ColIndex = colindex++;
            cellTmp.OriginalValue = "储藏年限（年）";
            cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellTmp.Style.Width = 140;
            rowTmp.Cells.Add(cellTmp);
            cellTmpList.Add(cellTmp);

            cellTmp = new Cell();
            cellTmp.RowIndex = 1;
            // The group header reads colindex without advancing it, so it starts at column 6 and
            // the first row-2 sub-header also takes column 6. It is not added to cellTmpList, so
            // blank rows get no cell for it.
            cellTmp.ColIndex = colindex;
            cellTmp.ColSpan = 3;
            cellTmp.OriginalValue = "储量";
            cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellTmp.Style.Width = 140;
            rowTmp.Cells.Add(cellTmp);

            cellTmp = new Cell();
            // Sub-headers go into the second row with RowIndex 2 and take columns 6, 7, 8 and 9 in
            // order.
            cellTmp.RowIndex = 2;
            cellTmp.ColIndex = colindex++;
            cellTmp.OriginalValue = "极限储量";
            cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellTmp.Style.Width = 100;
            rowTmp2.Cells.Add(cellTmp);
            cellTmpList.Add(cellTmp);

            cellTmp = new Cell();
            cellTmp.RowIndex = 2;
            cellTmp.ColIndex = colindex++;
            cellTmp.OriginalValue = "额定储量";
            cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellTmp.Style.Width = 100;
            rowTmp2.Cells.Add(cellTmp);
            cellTmpList.Add(cellTmp);

            cellTmp = new Cell();
            cellTmp.RowIndex = 2;
            cellTmp.ColIndex = colindex++;
            cellTmp.OriginalValue = "保温保湿措施";
            cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellTmp.Style.Width = 150;
            rowTmp2.Cells.Add(cellTmp);
            cellTmpList.Add(cellTmp);

            cellTmp = new Cell();
            cellTmp.RowIndex = 2;
            cellTmp.ColIndex = colindex++;
            cellTmp.OriginalValue = "备注";
            cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellTmp.Style.Width = 100;
            rowTmp2.Cells.Add(cellTmp);
            cellTmpList.Add(cellTmp);
            
            cellTmp = new Cell();
            // The last header goes back into the first row and takes column 10, because the
            // sub-headers have already advanced colindex.
            cellTmp.RowIndex = 1;
            cellTmp.RowSpan = 1;
            cellTmp.ColIndex = colindex++;
            cellTmp.OriginalValue = "储藏库、窖名称";
            cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellTmp.Style.Width = 120;
            rowTmp.Cells.Add(cellTmp);
            cellTmpList.Add(cellTmp);

            // If this named table is missing, or its TabRows is null, the method returns just the
            // two header rows, with no blank rows. This table is only tested here; its contents
            // are not read.
            var specializedTable = inputTableList.FirstOrDefault(c => c.TableName == "CH32CYZJDW-J7H-B03-A01-X01");
            if (specializedTable == null || specializedTable.TabRows == null)
            { return retTable; }
            var echeTable = inputTableList.FirstOrDefault(c => c.TableName == "13.2.1.2");
            int columIndex = 1;
            // down is the 1-based row index for body rows. It starts at 3 because rows 1 and 2 are
            // headers, and it grows by one per emitted row in either branch.
            int down = 3;
            if (echeTable != null && echeTable.TabRows != null && echeTable.TabRows.Count > 0)
            {
                foreach (var rowData in echeTable.TabRows)
                {
                    //  明细中只导出 一行，每条数据 只有一行，处理 行内多列合并 
                    columIndex = 1;
                    // Reassigning rowTmp here is safe for the headers because the header row
                    // object is already held by retTable.
                    rowTmp = new Row();
                    foreach (var dCellTmp in rowData.TabRows)
                    {
                        var cellInfo = dCellTmp.Value;
                        // 2019-12-25 所有单元格的输入基本校验都在录入表直接完成了  这里匹配的规则等同录入表
                        var validaionInfo = prjFile.ValidateList.FirstOrDefault(c => c.CellIndex == cellInfo.Index);
                        // A cell with no validation entry, or whose IsShowInWordTable is the
                        // string "0", is dropped. columIndex advances only for kept cells, so kept
                        // cells are packed from column 1 whatever their source position. For
                        // example, if the second of three source cells is hidden, the third lands
                        // in column 2.
                        if (validaionInfo != null && validaionInfo.IsShowInWordTable != "0")
                        {
                            cellTmp = new Cell();
                            cellTmp.RowIndex = down;
                            cellTmp.ColIndex = columIndex;
                            ////  对可单选的单元格增加判断 2019-12-11
                            if (validaionInfo.TypeInword == "可单选")
                            {
                                // The "true" test ignores case, and a check mark is also accepted.
                                // Null, empty or any other text becomes the 否 value.
                                if (cellInfo.Value != null &&
                                    (cellInfo.Value.ToLower() == "true" || cellInfo.Value == "√"))
                                {
                                    cellTmp.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    cellTmp.OriginalValue = YesOrNo.否.ToString();
                                }
                            }
                            else
                            {
                                // Date-typed values are reformatted only when they parse; an empty
                                // or unparsable value falls through to the last branch and is
                                // written as entered. Type is lower-cased first, so "Date" and
                                // "date" both match. For quarterdate, month 8 gives (8-1)/3+1 = 3,
                                // so the text ends in 第3季度.
                                DateTime tempDate;
                                // 2019-12-25 原先是通过Single获取验证列表中的规则 同一个单元格有多个规则时会产生异常  改用First 
                                if (validaionInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) &&
                                    DateTime.TryParse(cellInfo.Value, out tempDate))
                                {
                                    // Full date with year, month and day joined by Chinese unit
                                    // characters, with month and day zero-padded.
                                    cellTmp.OriginalValue = tempDate.ToString("yyyy年MM月dd日");
                                }
                                else if (validaionInfo.Type.ToLower() == "ratiodate" && !string.IsNullOrEmpty(cellInfo.Value) &&
                                    DateTime.TryParse(cellInfo.Value, out tempDate))
                                {
                                    // Month precision only; the day part is discarded.
                                    cellTmp.OriginalValue = tempDate.ToString("yyyy年MM月");
                                }
                                else if (validaionInfo.Type.ToLower() == "quarterdate" && !string.IsNullOrEmpty(cellInfo.Value) &&
                                    DateTime.TryParse(cellInfo.Value, out tempDate))
                                {
                                    // The quarter number is computed from the month, since
                                    // DateTime formats have no quarter specifier.
                                    cellTmp.OriginalValue = tempDate.ToString("yyyy年第") + ((tempDate.Month - 1) / 3 + 1) + "季度";
                                }
                                else
                                {
                                    // Non-date types and failed parses keep the raw cell value,
                                    // which may be null.
                                    cellTmp.OriginalValue = cellInfo.Value;
                                }
                            }

                            ////  标识列水平居中，其余列左对齐
                            if (validaionInfo.Identity == "true")
                            {
                                // Identity is compared with the exact string "true", so any other
                                // casing gives left alignment.
                                cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            // No width is set here for body cells, unlike the header cells.
                            cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            rowTmp.Cells.Add(cellTmp);
                            columIndex = columIndex + 1;
                        }

                    }
                    // A row is added even when every one of its cells was hidden, leaving an empty
                    // row at index down.
                    retTable.Rows.Add(rowTmp);
                    down = down + 1;
                }
            }
            else
            {
                // 如果明细表为空，则默认导出三行空白行
                for (int rowindex = 0; rowindex < 3; rowindex++)
                {
                    rowTmp = new Row();
                    foreach (var cellData in cellTmpList)
                    {
                        cellTmp = new Cell();
                        //  保持和标题字段行一致的 水平方向上合并情况，不考虑 垂直方向上的单元格合并情况
                        cellTmp.RowIndex = down;
                        // Blank cells reuse each leaf header's column index and ColSpan, so the
                        // fallback rows line up with columns 1 to 10.
                        cellTmp.ColIndex = cellData.ColIndex;
                        cellTmp.ColSpan = cellData.ColSpan;
                        cellTmp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cellTmp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        rowTmp.Cells.Add(cellTmp);
                    }
                    // Exactly three blank rows are emitted, at row indexes 3, 4 and 5.
                    retTable.Rows.Add(rowTmp);
                    down = down + 1;
                }
            }
            // The returned table always carries the two header rows. Body or blank rows follow
            // only when the first named table exists with non-null rows.
            return retTable;
        }
      
    }
}
