/*
 * Turns three input tables into one Word table model. The tables are an investor list plus two
 * record tables, all found by name in inputTableList. The investor rows are first regrouped into a
 * flat list with three entries per investor: the investor's own table, then the matching records
 * from each of the two other tables, matched on the ProjectInvestoridentitynum value. That list is
 * then walked in order and rendered. Each investor table yields an optional heading and a fixed
 * six-row label/value grid. Each record table yields a heading, a header row and its records, or
 * three blank rows. Which columns show, their spans and their value formats come from
 * bidderFile.ValidateList. One running rowIndex numbers every cell across the whole output.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    /// <summary>
    /// Builds the report tables for the IxreRa area. Each investor gets a heading, a fixed grid
    /// of label and value pairs, and the related records listed under their columns.
    /// </summary>
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
        #region 业务

        /// <summary>
        /// 获取：投资者申请认购和提交开户资料情况
        /// </summary>
        public WordDataTable GetZrjzsSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList,
            ThreadSafeObservableCollection< ProjectNumberInfo> bidInfoList, string markName)
        {
            // The table model is created first so that the early return below still hands the
            // caller an empty table carrying markName. The 23-column headings written later start
            // at column 1 against this CellCount of 24.
            WordDataTable dataTable = new WordDataTable();
            dataTable.CellCount = 24;
            dataTable.MarkName = markName;
            dataTable.TableName = markName;

            Row row = new Row();
            Cell cell = new Cell();

            // Both indexes are 1-based. colIndex restarts at 1 for every output row. rowIndex is
            // never reset, so each cell holds its absolute row in the finished table across all
            // investor blocks.
            int colIndex = 1; int rowIndex = 1;


            #region 过滤数据 start

            // Only the investor table is required; the two record tables may be absent, and each
            // later use checks them for null.
            ProjectTable tabbasicsmallTarlist = inputTableList.FirstOrDefault(c => c.Name == Properties.Resources.Common_260);
            // Receives three tables per investor in a fixed order: investor (no Pid), then the
            // first record group, then the second. The render loop relies on this order to put
            // each investor's grid before its related records.
            List<ProjectTable> newTablebasicsmallTarlist = new List<ProjectTable>();
            //申请ID+申请ID+开户ID
            ProjectTable tabZrRListacount = inputTableList.FirstOrDefault(c => c.Name == Properties.Resources.Common_261);
            ProjectTable tabInfoPersonalbusinesslist = inputTableList.FirstOrDefault(c => c.Name == Properties.Resources.Common_262);
            // Without the investor table nothing is rendered, and the empty model from above is
            // returned.
            if (tabbasicsmallTarlist == null) return dataTable;
            if (tabbasicsmallTarlist.TabRows == null || tabbasicsmallTarlist.TabRows.Count == 0)
            {
                // With no investor rows, one placeholder block is still built, named markName. The
                // report then shows the label grid and the record headers with blank rows instead
                // of nothing.
                ProjectTable temptable = new ProjectTable();
                temptable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                temptable.Id = tabbasicsmallTarlist.Id;
                temptable.Bookmark = markName;
                temptable.Name = markName;
                temptable.TabColumns = tabbasicsmallTarlist.TabColumns;
                // Record groups are marked by Pid set to the investor table's Id. Their TabColumns
                // stay null when the source table is absent, and the filter further down drops
                // them on that basis.
                ProjectTable temptable1 = new ProjectTable();
                temptable1.Pid = tabbasicsmallTarlist.Id;
                if (tabZrRListacount != null)
                {
                    temptable1.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    temptable1.TabColumns = tabZrRListacount.TabColumns;
                    temptable1.Name = tabZrRListacount.Name;
                }

                ProjectTable temptable2 = new ProjectTable();
                temptable2.Pid = tabbasicsmallTarlist.Id;
                if (tabInfoPersonalbusinesslist != null)
                {
                    temptable2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    temptable2.TabColumns = tabInfoPersonalbusinesslist.TabColumns;
                    temptable2.Name = tabInfoPersonalbusinesslist.Name;
                }
                newTablebasicsmallTarlist.Add(temptable);
                newTablebasicsmallTarlist.Add(temptable1);
                newTablebasicsmallTarlist.Add(temptable2);

            }
            else
            {
                // Builds one block per investor row. The investor table holds just that row and is
                // named after its identity number.
                foreach (var rows in tabbasicsmallTarlist.TabRows)
                {
                    ProjectTable temptable = new ProjectTable();
                    temptable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    temptable.Id = tabbasicsmallTarlist.Id;
                    temptable.Bookmark = markName;
                    // This identity number is the join key: records in the two other tables are
                    // kept for this investor only when their own ProjectInvestoridentitynum value
                    // is equal to it.
                    var projectInvestoridentitynum = rows.TabRows.FirstOrDefault(c => c.Key == "ProjectInvestoridentitynum").Value;
                    temptable.Name = projectInvestoridentitynum.Value;
                    temptable.TabColumns = tabbasicsmallTarlist.TabColumns;
                    temptable.TabRows.Add(rows);

                    ProjectTable temptable1 = new ProjectTable();
                    temptable1.Pid = tabbasicsmallTarlist.Id;
                    if (tabZrRListacount != null)
                    {
                        temptable1.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        temptable1.TabColumns = tabZrRListacount.TabColumns;
                        temptable1.Name = tabZrRListacount.Name;
                    }


                    ProjectTable temptable2 = new ProjectTable();
                    temptable2.Pid = tabbasicsmallTarlist.Id;
                    if (tabInfoPersonalbusinesslist != null)
                    {
                        temptable2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        temptable2.TabColumns = tabInfoPersonalbusinesslist.TabColumns;
                        temptable2.Name = tabInfoPersonalbusinesslist.Name;
                    }
                    //过滤符合条件的列

                    if (tabZrRListacount != null && tabZrRListacount.TabRows!=null && tabZrRListacount.TabRows.Count > 0)
                    {
                        // Scans every record of the first record table for each investor. For
                        // example, two records with number "A1" both land under investor "A1", and
                        // a record whose number matches no investor is never shown.
                        foreach (var abc in tabZrRListacount.TabRows)
                        {
                            var ProjectInvestoridentitynum = abc.TabRows.FirstOrDefault(c => c.Key == "ProjectInvestoridentitynum").Value;
                            string ProjectInvestoridentitynumvalue = ProjectInvestoridentitynum.Value;
                            // Re-reads the current investor's number on each pass; it yields the
                            // same value for every record compared.
                            ProjectInvestoridentitynum = rows.TabRows.FirstOrDefault(c => c.Key == "ProjectInvestoridentitynum").Value;
                            if (ProjectInvestoridentitynumvalue == ProjectInvestoridentitynum.Value)
                            {
                                temptable1.TabRows.Add(abc);
                            }
                        }
                    }

                    // Applies the same number match to the second record table, filling temptable2
                    // for this investor.
                    if (tabInfoPersonalbusinesslist != null && tabInfoPersonalbusinesslist.TabRows != null && tabInfoPersonalbusinesslist.TabRows.Count > 0)
                    {
                        foreach (var abc in tabInfoPersonalbusinesslist.TabRows)
                        {
                            var ProjectInvestoridentitynum = abc.TabRows.FirstOrDefault(c => c.Key == "ProjectInvestoridentitynum").Value;
                            string ProjectInvestoridentitynumvalue = ProjectInvestoridentitynum.Value;
                            ProjectInvestoridentitynum = rows.TabRows.FirstOrDefault(c => c.Key == "ProjectInvestoridentitynum").Value;
                            if (ProjectInvestoridentitynumvalue == ProjectInvestoridentitynum.Value)
                            {
                                temptable2.TabRows.Add(abc);
                            }
                        }
                    }


                    // Appends the three tables together so each investor's block stays contiguous
                    // and ordered.
                    newTablebasicsmallTarlist.Add(temptable);
                    newTablebasicsmallTarlist.Add(temptable1);
                    newTablebasicsmallTarlist.Add(temptable2);

                }

            }


            // Defines the fixed grid for the investor's own details. The key is only the grid row
            // order. Each list gives the two label texts of that row, and each label is also the
            // Name looked up in the validation list.
            Dictionary<int, List<string>> tabscols = new Dictionary<int, List<string>>();

            List<string> relist = new List<string>() { Properties.Resources.WordEditVmBuss_IxreRa_190, Properties.Resources.WordEditVmBuss_IxreRa_199 };
            tabscols.Add(1, relist);
            relist = new List<string>() { Properties.Resources._3006, Properties.Resources.WordEditVmBuss_IxreRa_1 };
            tabscols.Add(2, relist);
            relist = new List<string>() { Properties.Resources.WordEditVmBuss_IxreRa_2, Properties.Resources.WordEditVmBuss_IxreRa_3 };
            tabscols.Add(3, relist);
            // The fourth grid row has empty label texts. Whether a value cell follows each one
            // depends on the validation lookup below.
            relist = new List<string>() { "", "" };
            tabscols.Add(4, relist);
            relist = new List<string>() { Properties.Resources.WordEditVmBuss_WordEditVmBuss_IxreRa_4, Properties.Resources.WordEditVmBuss_WordEditVmBuss_IxreRa_5 };
            tabscols.Add(5, relist);
            relist = new List<string>() { Properties.Resources.WordEditVmBuss_WordEditVmBuss_IxreRa_6, Properties.Resources.WordEditVmBuss_WordEditVmBuss_IxreRa_7 };
            tabscols.Add(6, relist);


            // Counts the record groups. Each investor adds two whose Pid is the investor table's
            // Id, so with a non-empty Id this is true whenever the method gets here. It gates the
            // per-investor heading.
            bool lookconut = newTablebasicsmallTarlist.Count(c => !string.IsNullOrEmpty(c.Pid)) > 1;
            //数据处理
            var tempTablebasicsmallTarlistarrs = newTablebasicsmallTarlist.Where(c => string.IsNullOrEmpty(c.Pid) || c.TabColumns != null);

            foreach (var item in tempTablebasicsmallTarlistarrs)
            {
                // Resets per table: a fresh row and cell, starting again at column 1.
                colIndex = 1;
                row = new Row();
                cell = new Cell();

                #region 申请ID+申请ID+开户ID

                if (string.IsNullOrEmpty(item.Pid))
                {
                    // Writes the investor heading only when the table holds a row, so the
                    // placeholder block gets no heading. The text joins two resource fragments,
                    // the ProjectInvestorname value of the row and a closing fragment.
                    if (lookconut && item.TabRows.Count > 0)
                    {
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.ColSpan = 23;
                        string InvestorName = "";
                            InvestorName = Properties.Resources.WordEditVmBuss_WordEditVmBuss_IxreRa_8;
                            var projectInstitutionCode = item.TabRows[0].TabRows.FirstOrDefault(p => p.Key == "ProjectInvestorname").Value;
                            cell.OriginalValue = InvestorName + Properties.Resources.WordEditVmBuss_WordEditVmBuss_IxreRa_9 + projectInstitutionCode.Value + Properties.Resources.WordEditVmBuss_IxreRa_20;
                            cell.Style.IsBlod = true;
                            cell.Style.FontSize = 12;
                            cell.Style.HasBorder = false;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            dataTable.Rows.Add(row);
                            rowIndex++;
                    }

                    // Keeps validation entries not flagged with the hidden marker. The query is
                    // deferred and re-evaluated by each FirstOrDefault below.
                    var splists = bidderFile.ValidateList.Where(c => c.IsShowInWordTable != Properties.Resources.Common_94);
                    foreach (var its in tabscols)
                    {
                        row = new Row();
                        colIndex = 1;
                        foreach (var v in its.Value)
                        {
                            // When no visible entry carries this label as its Name, the loop
                            // breaks at index 1, so only the label cell is written and the row is
                            // left shorter.
                            var tempinfo = splists.FirstOrDefault(c => c.Name== v);
                            for (int index = 0; index <= 1; index++)
                            {
                                if (index == 1 && tempinfo == null) break;
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = colIndex;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                // Column trace: the label is placed at column 1 with span 3, so
                                // colIndex becomes 4 and then 5 after the increment. A value with
                                // span 8 sits at 5 and moves colIndex to 13, then 14, where the
                                // second label starts.
                                if (index == 0)
                                {
                                    cell.ColSpan= 3;
                                    colIndex = colIndex + cell.ColSpan;
                                    cell.OriginalValue = v;
                                }
                                else
                                {
                                    // The value cell's span comes from the validation entry's
                                    // ColSpan text, so the grid width follows the configuration.
                                    cell.ColSpan = Helper.ToInt(tempinfo.ColSpan);
                                    colIndex = colIndex + cell.ColSpan;
                                    // The value is taken from the investor's single row: the entry
                                    // whose key equals the validation entry's Id. The placeholder
                                    // block has no row, so its value cells stay without text.
                                    if (item != null && item.TabRows != null && item.TabRows.Count > 0 && item.TabRows[0].TabRows!=null)
                                    {
                                        foreach (var dd in item.TabRows[0].TabRows)
                                        {
                                            if (dd.Key == tempinfo.Id)
                                            {
                                                cell.OriginalValue = dd.Value.Value;
                                                break;
                                            }
                                        }

                                    }
                                }
                                row.Cells.Add(cell);
                                colIndex++;
                            }

                        }
                        dataTable.Rows.Add(row);
                        rowIndex++;
                    }
                    // Once the grid is written, this investor is finished and the loop moves to
                    // the next table.
                    continue;
                }

                #endregion

                // Everything below renders a record group. It starts with a bold heading spanning
                // 23 columns, carrying the source table's name.
                colIndex = 1;

                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.ColSpan = 23;
                cell.OriginalValue = item.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.FontSize = 12;
                cell.Style.IsBlod = true;
                row.Cells.Add(cell);
                dataTable.Rows.Add(row);
                rowIndex++;
                row = new Row();
                // Collects the header cells so that an empty group can later reproduce the same
                // column positions and spans.
                List<Cell> usecell = new List<Cell>();

                // Header columns follow DisplayIndex. This same list also decides which record
                // entries appear below, by matching their keys against these Ids.
                List<ProjectSpecializedInfo> tabCols = item.TabColumns.OrderBy(c => c.DisplayIndex).ToList();

                foreach (var projectInfo in tabCols)
                {
                    // The header finds its validation entry by Name, while data cells further down
                    // find theirs by Id. A column is shown only when an entry exists and is not
                    // flagged hidden.
                    var info = bidderFile.ValidateList.FirstOrDefault(c => c.Name == projectInfo.Name);

                    if(info == null || info.IsShowInWordTable == Properties.Resources.Common_94)
                    {
                        continue;
                    }

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.OriginalValue = projectInfo.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    // When ColSpan is empty, the cell keeps its default span and colIndex moves
                    // only by the increment below. For example, spans 4 and empty give columns 1
                    // and 6, with the next cell at 7.
                    if (!string.IsNullOrEmpty(info.ColSpan))
                    {
                        cell.ColSpan = Helper.ToInt(info.ColSpan);
                        colIndex = colIndex + cell.ColSpan;
                    }
                                        
                    
                    row.Cells.Add(cell);
                    
                    colIndex++;
                    usecell.Add(cell);
                }
                dataTable.Rows.Add(row);
                rowIndex++;

                // Each record becomes one row. colIndex restarts at 1 so the cells advance by the
                // same span rule as the header.
                if (item.TabRows != null && item.TabRows.Count > 0)
                {
                    foreach (var rowdata in item.TabRows)
                    {
                        colIndex = 1;
                        row = new Row();

                        // Entries are ordered by their own DisplayIndex and kept only when their
                        // key is one of the header column Ids. Other keys in the record are
                        // ignored.
                        foreach (KeyValuePair<string, ProjectSpecializedInfo> column in rowdata.TabRows.OrderBy(c => c.Value.DisplayIndex))
                        {
                            if (tabCols.Any(c => c.Id == column.Key))
                            {
                                var projectInfo = column.Value;
                                #region 过滤符合条件的列

                                var info = bidderFile.ValidateList.FirstOrDefault(c => c.Id == projectInfo.Id);
                                if(info == null || info.IsShowInWordTable == Properties.Resources.Common_94)
                                {
                                    continue;
                                }
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = colIndex;
                                cell.OriginalValue = projectInfo.Value;
                                // Three configured type names, compared against the lowercased
                                // Type, select three resource date formats. Values that are empty
                                // or fail DateTime.TryParse under the current culture keep their
                                // raw text.
                                if (info.Type.ToLower() == Properties.Resources.WordEditVmBuss_WordEditVmBuss_IxreRa_10 && !string.IsNullOrEmpty(projectInfo.Value) && DateTime.TryParse(projectInfo.Value, out DateTime time))
                                {
                                    cell.OriginalValue = time.ToString(Properties.Resources.WordEditVmBuss_IxreRa_1);
                                }
                                else if (info.Type.ToLower() == Properties.Resources.WordEditVmBuss_WordEditVmBuss_IxreRa_11 && !string.IsNullOrEmpty(projectInfo.Value) && DateTime.TryParse(projectInfo.Value, out DateTime time1))
                                {
                                    cell.OriginalValue = time1.ToString(Properties.Resources.WordEditVmBuss_IxreRa_5);
                                }
                                else if (info.Type.ToLower() == Properties.Resources.WordEditVmBuss_WordEditVmBuss_IxreRa_12 && !string.IsNullOrEmpty(projectInfo.Value) && DateTime.TryParse(projectInfo.Value, out DateTime time2))
                                {
                                    cell.OriginalValue = time2.ToString(Properties.Resources.WordEditVmBuss_IxreRa_13);
                                }

                                // Uses the same span rule as the header, so a data cell sits under
                                // its header when both lookups resolve to the same validation
                                // entry.
                                if (!string.IsNullOrEmpty(info.ColSpan))
                                {
                                    cell.ColSpan = Helper.ToInt(info.ColSpan);
                                    colIndex = colIndex + cell.ColSpan;
                                }

                                // Entries whose Identity equals the resource marker are centred;
                                // all others are left aligned.
                                if (info.Identity == Properties.Resources.WordEditVmBuss_IxreRa_20)
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                                colIndex++;

                                #endregion
                            }
                        }

                        dataTable.Rows.Add(row);
                        rowIndex++;

                    }
                }
                else 
                {

                    // A group with no records gets three blank rows. Each cell copies a header
                    // cell's ColIndex and ColSpan, leaving empty lines under the header.
                    for (int index = 0; index < 3; index++)
                    {
                        row = new Row();
                        foreach (var cells in usecell)
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = cells.ColIndex;
                            cell.ColSpan = cells.ColSpan;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);

                        }
                        dataTable.Rows.Add(row);
                        rowIndex++;
                    }
                }
             
            }

            #endregion end

            // Returns the table with every block appended in list order, and with rowIndex values
            // that match the order of the rows.
            return dataTable;
        }


        #endregion


    }

}
