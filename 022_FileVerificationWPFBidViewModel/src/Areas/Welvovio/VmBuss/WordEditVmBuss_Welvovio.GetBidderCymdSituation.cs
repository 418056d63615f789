/*
 * Builds the cell layout of two Word tables for a bid file: a company-profile table and a
 * bid-opening price summary. GetBidderCymdSituation writes a fixed two-row header with ten leaf
 * columns. It returns that header alone when the recognised tables lack a DeclarationItem table
 * with rows. Otherwise it fills body rows from the IntroduceCompany table, keeping only fields
 * whose validation entry lets them show in Word, or writes three blank rows when that table has no
 * rows. GetBidPriceTable is static and reads the OpenTable table from the bid file itself, giving
 * a title row and then one row per package.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Model = FileVerification.Model;
using Common = FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio : FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase
    {

        /// <summary>
        /// 获取投标人承诺及企业概况表
        /// </summary>
        /// <param name="prjFile">投标文件对象</param>
        /// <param name="inputTableList">文档中识别到的可识别对象集合</param>
        /// <param name="markName">标签名称</param>
        /// <returns>结果</returns>
        public WordDataTable GetBidderCymdSituation(Model.BidderFileInfo prjFile, List<ProjectTable> inputTableList, string markName)
        {
            // markName serves as both the table name and the bookmark name of the result, so the
            // caller's label decides where the table is placed.
            var bookMark = markName;
            var outTemplate = new WordDataTable();
            outTemplate.TableName = markName;
            outTemplate.MarkName = bookMark;
            // Ten equals the leaf columns built below: five single first-row columns, four
            // second-row staff columns and the legal-representative column; the spanning parent
            // cell is not counted.
            outTemplate.CellCount = 10;

            #region 添加表头

            var firstRow = new Row();
            outTemplate.Rows.Add(firstRow);
            var secondRow = new Row();
            outTemplate.Rows.Add(secondRow);
            // colIndex numbers the leaf columns from 1, and headerCells gathers those ten leaf
            // cells so the blank-row branch can reuse their positions.
            var cell = new Cell();
            var headerCells = new List<Cell>();
            var colIndex = 1;
            // Columns 1 to 5 each take one first-row cell with RowSpan 1 and a fixed width.
            cell = new Cell
            {
                RowIndex = 1,
                RowSpan=1,
                ColIndex = colIndex++,
                OriginalValue = "名称",
                Style =
                {
                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    Width = 200,
                },
            };
            firstRow.Cells.Add(cell);
            headerCells.Add(cell);
            cell = new Cell
            {
                RowIndex = 1,
                RowSpan=1,
                ColIndex = colIndex++,
                OriginalValue = "单位性质",
                Style =
                {
                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    Width = 150,
                },
            };
            firstRow.Cells.Add(cell);
            headerCells.Add(cell);
            cell = new Cell
            {
                RowIndex = 1,
                RowSpan=1,
                ColIndex = colIndex++,
                OriginalValue = "成立时间",
                Style =
                {
                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    Width = 150,
                },
            };
            firstRow.Cells.Add(cell);
            headerCells.Add(cell);
            cell = new Cell
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "地址",
                Style =
                {
                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    Width = 200,
                },
            };
            firstRow.Cells.Add(cell);
            headerCells.Add(cell);
            cell = new Cell
            {
                RowIndex = 1,
                RowSpan=1,
                ColIndex = colIndex++,
                OriginalValue = "经营范围",
                Style =
                {
                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    Width = 140,
                },
            };
            firstRow.Cells.Add(cell);
            headerCells.Add(cell);
            // This parent cell spans four columns but does not advance colIndex. The following
            // "总人数" child therefore shares its ColIndex, and it is intentionally not added to
            // headerCells.
            cell = new Cell
            {
                RowIndex = 1,
                ColIndex = colIndex,
                ColSpan = 3,
                OriginalValue = "从业人员",
                Style =
                {
                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    Width = 140,
                },
            };
            // When the parent goes into the first row, colIndex is still 6, so the parent has
            // ColIndex 6 and ColSpan 3; its four children below take columns 6 to 9.
            firstRow.Cells.Add(cell);
            // The second-row child cells carry RowIndex 2 and leave RowSpan unset, unlike the
            // single first-row columns.
            cell = new Cell
            {
                RowIndex = 2,
                ColIndex = colIndex++,
                OriginalValue = "总人数",
                Style =
                {
                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    Width = 100,
                },
            };
            secondRow.Cells.Add(cell);
            headerCells.Add(cell);
            cell = new Cell
            {
                RowIndex = 2,
                ColIndex = colIndex++,
                OriginalValue = "技术人员",
                Style =
                {
                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    Width = 100,
                },
            };
            secondRow.Cells.Add(cell);
            headerCells.Add(cell);
            cell = new Cell
            {
                RowIndex = 2,
                ColIndex = colIndex++,
                OriginalValue = "安全员",
                Style =
                {
                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    Width = 150,
                },
            };
            secondRow.Cells.Add(cell);
            headerCells.Add(cell);
            cell = new Cell
            {
                RowIndex = 2,
                ColIndex = colIndex++,
                OriginalValue = "管理人员",
                Style =
                {
                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    Width = 100,
                },
            };
            secondRow.Cells.Add(cell);
            headerCells.Add(cell);
            // After the four children colIndex is 10, so this first-row cell takes column 10 even
            // though it is added after the second-row cells.
            cell = new Cell
            {
                RowIndex = 1,
                RowSpan=1,
                ColIndex = colIndex++,
                OriginalValue = "法定代表人",
                Style =
                {
                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    Width = 120,
                },
            };
            firstRow.Cells.Add(cell);
            headerCells.Add(cell);
            #endregion

            // The DeclarationItem table acts only as a gate: when it or its rows are missing, the
            // result holds just the two header rows, and none of its values are read.
            var sourceData = inputTableList.FirstOrDefault(m => m.TableType == TempleteFileType.DeclarationItem);
            if (sourceData == null || sourceData.TabRows == null)
            {
                return outTemplate;
            }
            // The IntroduceCompany table supplies the body rows, one output row per source row.
            var findData = inputTableList.FirstOrDefault(t => t.TableType == TempleteFileType.IntroduceCompany);
            // rowIndex is the column counter within a body row and restarts at 1 for each row;
            // bidRowIndex is the table row number and starts at 3 because rows 1 and 2 are the
            // header.
            var rowIndex = 1;
            var bidRowIndex = 3;

            if (findData != null && findData.TabRows != null && findData.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo item in findData.TabRows)
                {
                    rowIndex = 1;
                    firstRow = new Row();
                    foreach (KeyValuePair<string, ProjectSpecializedInfo> tabCellInfo in item.TabRows)
                    {
                        var cellInfo = tabCellInfo.Value;
                        // A field becomes a cell only when a validation entry with this table name
                        // and title exists and its IsShowInWordTable is not 否. A skipped field
                        // does not advance the column counter, so later fields move left to close
                        // the gap. When several entries share the title, the first one wins.
                        var valdateInfo = prjFile.ValidateList.FirstOrDefault(m => m.TableName == findData.TableName && m.Title == cellInfo.Title);
                        if (valdateInfo != null && valdateInfo.IsShowInWordTable != nameof(FileVerification.Common.YesOrNo.否))
                        {
                            cell = new Cell
                            {
                                RowIndex = bidRowIndex,
                                ColIndex = rowIndex,
                            };
                            // nameof gives the literal text Image, so TypeInword is compared with
                            // that exact, case-sensitive string.
                            if (valdateInfo.TypeInword == nameof(DataType.Image))
                            {
                                // The "yes" test lowers the value first, so YES or Yes also match,
                                // while 是 must match exactly.
                                if (cellInfo.Value != null)
                                {
                                    // A "yes"/"是" value maps to YesOrNo.否 and anything else,
                                    // including null, maps to Yes. This inversion is what the
                                    // Image rendering consumes, so keep it consistent with that
                                    // consumer rather than with the raw answer.
                                    if (cellInfo.Value.ToLower() == "yes" || cellInfo.Value == "是")
                                    {
                                        cell.OriginalValue = FileVerification.Common.YesOrNo.否.ToString();
                                    }
                                    else
                                    {
                                        cell.OriginalValue = FileVerification.Common.YesOrNo.是.ToString();
                                    }
                                }
                                else
                                {
                                    cell.OriginalValue = FileVerification.Common.YesOrNo.是.ToString();
                                }
                            }
                            else
                            {
                                DateTime temp;
                                // Each date branch needs a non-empty value that DateTime.TryParse
                                // accepts under the current culture; otherwise control falls
                                // through to the raw copy. For 2021-03-05 this format gives
                                // 2021年3月5日, without zero padding.
                                if (valdateInfo.Type.ToLower()=="date"&&!string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value,out temp ))
                                {
                                    // Only the date part is written, so any time of day in the
                                    // source value is dropped.
                                    cell.OriginalValue = temp.ToString("yyyy年M月d日");
                                }
                                else if (valdateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out temp))
                                {
                                    // "H" is the 24-hour clock, so 14:05 renders as
                                    // "14时5分".
                                    cell.OriginalValue = temp.ToString("yyyy年M月d日H时m分");
                                }
                                else if (valdateInfo.Type.ToLower() == "stringdatetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out temp))
                                {
                                    // The zero-padded pattern turns the same 2021-03-05 into
                                    // 2021年03月05日.
                                    cell.OriginalValue = temp.ToString("yyyy年MM月dd日");
                                }
                                else
                                {
                                    // Types other than the three date kinds, and values that are
                                    // empty or fail to parse, are copied unchanged; a null value
                                    // stays null.
                                    cell.OriginalValue = cellInfo.Value;
                                }
                                
                            }
                            // Identity is compared case-sensitively with "yes", so only that exact
                            // text centres the cell; any other value, including null, left-aligns
                            // it.
                            if (valdateInfo.Identity=="yes")
                            {
                                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            
                            // Body cells set no width, unlike the header cells.
                            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                            // The cell's ColIndex is the running count of shown fields, so its
                            // column follows the order in which the source row yields its fields,
                            // not the header titles.
                            firstRow.Cells.Add(cell);
                            rowIndex++;
                        }
                    }
                    // The row is added even when every field was filtered out, so such a source
                    // row still produces an empty row and takes a row number.
                    outTemplate.Rows.Add(firstRow);
                    bidRowIndex++;
                }
            }
            else
            {
                // Without company rows, three placeholder rows numbered 3 to 5 are written. Each
                // has one empty, left-aligned cell per leaf column at the same ColIndex, so the
                // blanks line up with columns 1 to 10.
                for (int i = 0; i < 3; i++)
                {
                    firstRow = new Row();
                    foreach (var item in headerCells)
                    {
                        cell = new Cell
                        {
                            RowIndex = bidRowIndex,
                            ColIndex = item.ColIndex,
                            ColSpan = item.ColSpan,
                            Style =
                            {
                                HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft,
                                VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                            },
                        };
                        firstRow.Cells.Add(cell);
                    }
                    outTemplate.Rows.Add(firstRow);
                    bidRowIndex++;
                }
            }
            

            // The table returned here holds the two header rows followed by either the company
            // rows or the three blank rows.
            return outTemplate;
        }
        /// <summary>
        /// 获取开标一览表的表格数据
        /// </summary>
        /// <param name="CurrentProjectInfo">投标文件信息</param>
        /// <returns>开标一览表</returns>
        public static WordDataTable GetBidPriceTable(BidderFileInfo CurrentProjectInfo)
        {
            // The table has three columns, and its name and bookmark are both fixed to 开标一览表,
            // whatever the caller's bid file is.
            WordDataTable wordDataTable = new WordDataTable();
            wordDataTable.CellCount = 3;
            wordDataTable.MarkName = "开标一览表";
            wordDataTable.TableName = "开标一览表";
            Row row = new Row();
            // The title row has two cells: this 序号 cell, which sets no ColIndex or RowIndex, and a
            // cell at ColIndex 3 with the project details. The title row itself gets no RowIndex.
            Cell cell = new Cell()
            {
                ColSpan = 1,
                OriginalValue = "序号",
                Style =
                    {
                        HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                        VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    },
            };
            row.Cells.Add(cell);
            // Each value is the first ProjectInfoList entry with that Name. When none matches,
            // FirstOrDefault gives null, which string concatenation turns into nothing, leaving
            // only the label.
            cell = new Cell()
            {
                ColIndex = 3,
                OriginalValue = "项目名称:" + CurrentProjectInfo.ProjectInfoList.Where(m => m.Name == "项目名称").Select(m => m.Value).FirstOrDefault() + System.Environment.NewLine
                + System.Environment.NewLine + "采购编号:" + CurrentProjectInfo.ProjectInfoList.Where(n => n.Name == "采购编号").Select(n => n.Value).FirstOrDefault() + System.Environment.NewLine,
                Style =
                    {
                        HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft,
                        VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                    },
            };
            row.Cells.Add(cell);
            wordDataTable.Rows.Add(row);
            // Package rows are numbered from 2, right after the title row.
            int rowIndex = 2;

            // The data comes from the bid file's own ProjectTableList, not from a recognised table
            // list. Without an OpenTable table that has rows, only the title row is returned.
            var markTable = CurrentProjectInfo.ProjectTableList.FirstOrDefault(m => m.TableType == TempleteFileType.OpenTable);
            if (markTable != null && markTable.TabRows != null && markTable.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo item in markTable.TabRows)
                {
                    row = new Row();
                    row.RowIndex = rowIndex;
                    // Only the first package row carries a 序号 cell, with RowSpan set to
                    // TabRows.Count - 1, so three package rows give 2 and a single row gives 0.
                    // Later rows put an empty string in the first column instead.
                    if (rowIndex == 2)
                    {
                        cell = new Cell()
                        {
                            RowIndex = rowIndex,
                            RowSpan = markTable.TabRows.Count - 1,
                            OriginalValue = "序号",
                            Style =
                                {
                                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                                },
                        };
                        row.Cells.Add(cell);
                    }
                    else
                    {
                        cell = new Cell()
                        {
                            RowIndex = rowIndex,
                            OriginalValue = "",
                            Style =
                                {
                                    HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                                    VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                                },
                        };
                        row.Cells.Add(cell);
                    }
                    // The package name and the price are read by the keys 包名 and 投标价（元）, with no
                    // check that a row holds them.
                    cell = new Cell()
                    {
                        ColIndex = 2,
                        RowIndex = rowIndex,
                        OriginalValue = item.TabRows["包名"].Value,
                        Style =
                            {
                                HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter,
                                VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                            },
                    };
                    row.Cells.Add(cell);
                    cell = new Cell()
                    {
                        ColIndex = 3,
                        RowIndex = rowIndex,
                        OriginalValue = item.TabRows["投标价（元）"].Value + System.Environment.NewLine,
                        Style =
                        {
                            HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft,
                            VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter,
                        },
                    };
                    row.Cells.Add(cell);
                    // rowIndex goes up once per package, so the value of rowIndex == 2 is true
                    // only for the first package.
                    rowIndex++;
                    wordDataTable.Rows.Add(row);
                }
            }

            return wordDataTable;
        }
    }
}
