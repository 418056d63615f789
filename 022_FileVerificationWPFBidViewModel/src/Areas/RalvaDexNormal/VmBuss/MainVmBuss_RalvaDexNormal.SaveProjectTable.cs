/*
 * Saves edited project tables into a bidder file, then copies selected cell values from the file's
 * tables into its project information entries, and returns the Ids of the entries it wrote. The
 * override first hands the tables to SaveEditProjectTable, then reads ProjectTableList and
 * ProjectInfoList from prjFileInfo, and every value copied afterwards comes from those two lists.
 * Three independent blocks follow, each gated on a table name, and all three read rows from the
 * same source table named by key 12891. Some steps also rewrite cells in other tables, which never
 * adds to the returned list. A name that matches nothing mostly just skips its step, but the
 * source table is fetched with First, which throws InvalidOperationException when no table has
 * that name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FileVerification.Business;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common;
using Ciac.EbidFile;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    public partial class MainVmBuss_RalvaDexNormal : MainVmBussBase
    {

        /// <summary>
        /// Returns the Ids of ProjectInfoList entries in the order they were written; an Id can
        /// appear more than once when several rows, or two blocks, write the same entry. When
        /// specTables is null, the edit info's AllProjectTableList is saved instead. Only the first
        /// block tests the saved tables themselves; the other two test ProjectTableList as read
        /// after the save. The JIT is told not to inline this method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            IList<ProjectTable> SpecTables = null;
            if (specTables != null)
            {
                SpecTables = specTables;
            }
            else
            {
                SpecTables = projectEditInfo.AllProjectTableList;
            }
            var sReturn = new List<string>();
            // The save runs before ProjectTableList and ProjectInfoList are read, and all later
            // lookups use those lists rather than SpecTables.
            prjFileInfo.SaveEditProjectTable(SpecTables);
            var projTableList = prjFileInfo.ProjectTableList;
            var projNumList = prjFileInfo.ProjectInfoList;


            // First block, run when a saved table carries this name. Each row of the source table
            // is checked against four pairs of cell names. A row holding both names of a pair
            // supplies one value, and the same row can satisfy several pairs.
            if (SpecTables.Any(r => r.Name == SettingsHelper.GetString(10561)))
            {
                foreach (var row in projTableList.First(item => item.Name == SettingsHelper.GetString(12891)).TabRows)
                {
                    if (row.TabRows.Values.Any(r =>r.Name == SettingsHelper.GetString(12898)))
                    {
                        if (row.TabRows.Values.Any(r => r.Name == SettingsHelper.GetString(12900)))
                        {
                            // The helper ReplaceChinesesWithSpace is applied to the cell text, and
                            // the result is trimmed. Only text that int.TryParse accepts is
                            // copied, and it is copied as that cleaned string. For example, a
                            // result of "85 " trims to "85", parses, and is stored as "85"; a
                            // result of "8.5" fails to parse, and the entry keeps its old value.
                            var value = Helper.ReplaceChinesesWithSpace(row.TabRows.Values.Where(r =>r.Name == SettingsHelper.GetString(12906)).Select(o => o.Value).FirstOrDefault()).Trim();
                            if (int.TryParse(value, out int hzScore))
                            {
                                var pNum = projNumList.FirstOrDefault(t =>t.Name == SettingsHelper.GetString(12914));
                                if (pNum != null)
                                {
                                    // Writing only on a difference keeps unchanged entries out of
                                    // the returned list. IsValueChange is cleared on each write.
                                    if (pNum.Value != value)
                                    {
                                        pNum.Value = value.Trim();
                                        pNum.IsValueChange = false;
                                        sReturn.Add(pNum.Id);
                                    }
                                }
                            }
                        }
                    }
                    if (row.TabRows.Values.Any(r => r.Name == SettingsHelper.GetString(12919)))
                    {
                        if (row.TabRows.Values.Any(r =>r.Name == SettingsHelper.GetString(12921)))
                        {
                            // Same cleaning and integer check as the pair above, for a second cell
                            // that feeds a second entry.
                            var value = Helper.ReplaceChinesesWithSpace(row.TabRows.Values.Where(r =>r.Name == SettingsHelper.GetString(12927)).Select(o => o.Value).FirstOrDefault()).Trim();
                            if (int.TryParse(value, out int hzScore))
                            {
                                var pNum = projNumList.FirstOrDefault(t => t.Name == SettingsHelper.GetString(12935));
                                if (pNum != null)
                                {
                                    if (pNum.Value != value)
                                    {
                                        pNum.Value = value.Trim();
                                        pNum.IsValueChange = false;
                                        sReturn.Add(pNum.Id);
                                    }
                                }
                            }
                        }
                    }
                    if (row.TabRows.Values.Any(r =>r.Name == SettingsHelper.GetString(12940)))
                    {
                        if (row.TabRows.Values.Any(r =>r.Name == SettingsHelper.GetString(12942)))
                        {
                            // No cleaning or parsing happens here. The raw cell value is copied to
                            // the entry and then into two other tables, and it is null when the
                            // row has no cell of this name.
                            string fkrName = row.TabRows.Values.Where(r =>r.Name == SettingsHelper.GetString(12948)).Select(o => o.Value).FirstOrDefault();
                            var pNum = projNumList.FirstOrDefault(t =>t.Name == SettingsHelper.GetString(12956));
                            if (pNum != null)
                            {
                                if (pNum.Value != fkrName)
                                {
                                    pNum.Value = fkrName;
                                    pNum.IsValueChange = false;
                                    sReturn.Add(pNum.Id);
                                }
                            }
                            //修改第二个表格的复核人
                            var table = projTableList.FirstOrDefault(r =>r.Name == SettingsHelper.GetString(12964));
                            // These two cell writes change only table contents. They set no
                            // IsValueChange flag and add nothing to the returned list.
                            if (table != null)
                            {
                                var cell = table.TabRows.FirstOrDefault(r =>r.RowName == SettingsHelper.GetString(6308));
                                if (cell != null)
                                {
                                    var celVal = cell.TabRows.Values.FirstOrDefault(r =>r.Name == SettingsHelper.GetString(12970));
                                    if (celVal != null)
                                    {
                                        if (celVal.Value != fkrName)
                                        {
                                            celVal.Value = fkrName;
                                        }
                                    }
                                }
                            }
                            //修改第三个表格的复核人
                            var table2 = projTableList.FirstOrDefault(r =>r.Name == SettingsHelper.GetString(12975));
                            if (table2 != null)
                            {
                                var cell2 = table2.TabRows.FirstOrDefault(r =>r.RowName == SettingsHelper.GetString(12981));
                                if (cell2 != null)
                                {
                                    var celVal2 = cell2.TabRows.Values.FirstOrDefault(r =>r.Name == SettingsHelper.GetString(12987));
                                    if (celVal2 != null)
                                    {
                                        if (celVal2.Value != fkrName)
                                        {
                                            celVal2.Value = fkrName;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (row.TabRows.Values.Any(r =>r.Name == SettingsHelper.GetString(12992)))
                    {
                        if (row.TabRows.Values.Any(r =>r.Name == SettingsHelper.GetString(12994)))
                        {
                            // Same pattern as the branch above, but only the project information
                            // entry is updated, with the raw cell value.
                            var fkrDate = row.TabRows.Values.Where(r =>r.Name == SettingsHelper.GetString(13000)).Select(o => o.Value).FirstOrDefault();
                            var pNum = projNumList.FirstOrDefault(t =>t.Name == SettingsHelper.GetString(13008));
                            if (pNum != null)
                            {
                                if (pNum.Value != fkrDate)
                                {
                                    pNum.Value = fkrDate;
                                    pNum.IsValueChange = false;
                                    sReturn.Add(pNum.Id);
                                }
                            }
                        }
                    }
                }
            }

            // Second block, gated on ProjectTableList rather than SpecTables, so it can run even
            // when the saved set lacked this table. It reuses the first pair of names and the two
            // entry keys of the first block but copies two other cells raw, without cleaning or
            // the integer check. When both blocks run, this later write wins, and an Id can be
            // returned twice.
            if (projTableList.Any(r => r.Name == SettingsHelper.GetString(10566)))
            {
                foreach (var row in projTableList.First(item => item.Name == SettingsHelper.GetString(12891)).TabRows)
                {
                    if (row.TabRows.Values.Any(r => r.Name == SettingsHelper.GetString(12898)))
                    {
                        if (row.TabRows.Values.Any(r =>r.Name == SettingsHelper.GetString(12900)))
                        {
                            var value = row.TabRows.Values.Where(r => r.Name == SettingsHelper.GetString(13013)).Select(o => o.Value).FirstOrDefault();
                            var pNum = projNumList.FirstOrDefault(t =>t.Name == SettingsHelper.GetString(12914));
                            if (pNum != null)
                            {
                                if (pNum.Value != value)
                                {
                                    pNum.Value = value;
                                    pNum.IsValueChange = false;
                                    sReturn.Add(pNum.Id);
                                }
                            }
                            // The variable value is reused for the second cell. A null from a
                            // missing cell is still compared and written.
                            value = row.TabRows.Values.Where(r => r.Name == SettingsHelper.GetString(13019)).Select(o => o.Value).FirstOrDefault();
                            var pNum2 = projNumList.FirstOrDefault(t =>t.Name == SettingsHelper.GetString(12935));
                            if (pNum2 != null)
                            {
                                if (pNum2.Value != value)
                                {
                                    pNum2.Value = value;
                                    pNum2.IsValueChange = false;
                                    sReturn.Add(pNum2.Id);
                                }
                            }
                            // The first table cell receives a fixed prefix followed by pNum.Value.
                            // The cell is left as it is when the first numbered field is missing.
                            var table = projTableList.FirstOrDefault(r =>r.Name == SettingsHelper.GetString(12964));
                            if (table != null)
                            {
                                var cell = table.TabRows.FirstOrDefault(r =>r.RowName == SettingsHelper.GetString(6308));
                                if (cell != null)
                                {
                                    var celVal = cell.TabRows.Values.FirstOrDefault(r =>r.Name == SettingsHelper.GetString(12970));
                                    if (celVal != null && pNum != null)
                                    {
                                        // The cell is compared with the prefix joined to
                                        // pNum.Value and rewritten only when they differ. Because
                                        // pNum was updated just above, the cell follows the value
                                        // copied in this same pass.
                                        if (celVal.Value != SettingsHelper.GetString(28260) + pNum.Value)
                                        {
                                            celVal.Value = SettingsHelper.GetString(28260) + pNum.Value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Third block. Only rows of the source table whose RowName matches key 13180 are
            // visited. The cell named by key 47900 selects one of four target entries, and a row
            // whose selector matches none of the four changes nothing.
            if (projTableList.Any(r => r.Name == SettingsHelper.GetString(10567)))
            {
                foreach (var row in projTableList.First(item => item.Name == SettingsHelper.GetString(12891)).TabRows.Where(item =>item.RowName == SettingsHelper.GetString(13180)))
                {
                    // Cells are read through the TabRows indexer rather than a name search, so
                    // each visited row must contain both the selector cell and the value cell (key
                    // 47988).
                    var ValueText = row.TabRows[SettingsHelper.GetString(47900)].Value;
                    if (ValueText == SettingsHelper.GetString(47932))
                    {
                        var pNum = projNumList.FirstOrDefault(t =>t.Name == SettingsHelper.GetString(13198));
                        if (pNum != null)
                        {
                            var value = row.TabRows[SettingsHelper.GetString(47988)].Value;
                            // Unlike the first two blocks, the value is written and the Id added
                            // even when it equals the stored value.
                            pNum.Value = value;
                            sReturn.Add(pNum.Id);
                            // After the write, this branch recomputes the capital-amount entry
                            // from the money entry found here. It runs only when both that entry
                            // and the matching validation rule exist.
                            var money = projNumList.Where(t =>t.Name == SettingsHelper.GetString(13474)).FirstOrDefault();
                            if (money != null)
                            {
                                var upperMoney = string.Empty;
                                // Without the rule in ValidateList there is no capital-amount
                                // field to fill, so nothing further is written.
                                var validateInfo = prjFileInfo.ValidateList.Where(v =>v.Name == SettingsHelper.GetString(13486)).FirstOrDefault();
                                var upperNum = validateInfo == null ? null : projNumList.Where(t =>t.Name == validateInfo.Name).FirstOrDefault();
                                // A blank or null money value leaves upperMoney empty, and the
                                // capital-amount entry is still cleared below. A non-blank value
                                // goes through Convert.ToDecimal, which throws FormatException on
                                // text that is not a number.
                                if (upperNum != null && (money.Value ?? "").Trim().Length > 0)
                                {
                                    // OutUnit scales the amount before conversion and defaults to
                                    // 1. For example, money "12.5" with OutUnit 10000 passes the
                                    // product 125000, as a string, to MoneyToChinese.
                                    decimal unit = validateInfo.OutUnit.HasValue ? Convert.ToDecimal(validateInfo.OutUnit.Value) : decimal.One;
                                    upperMoney = Helper.MoneyToChinese(Convert.ToString(Convert.ToDecimal(money.Value) * unit));
                                }
                                if (upperNum != null)
                                {
                                    upperNum.Value = upperMoney;
                                    upperNum.IsValueChange = false;
                                    sReturn.Add(upperNum.Id);
                                }
                            }
                            pNum.IsValueChange = false;
                        }
                    }
                    else if (ValueText == SettingsHelper.GetString(47944))
                    {
                        // The remaining three branches differ only in the target entry. Each
                        // writes the value cell unconditionally, returns the Id, and clears
                        // IsValueChange.
                        var pNum = projNumList.FirstOrDefault(t =>t.Name == SettingsHelper.GetString(13251));
                        if (pNum != null)
                        {
                            var value = row.TabRows[SettingsHelper.GetString(47988)].Value;
                            pNum.Value = value;
                            sReturn.Add(pNum.Id);
                            pNum.IsValueChange = false;
                        }
                    }
                    else if (ValueText == SettingsHelper.GetString(47954))
                    {
                        var pNum = projNumList.FirstOrDefault(t =>t.Name == SettingsHelper.GetString(13274));
                        if (pNum != null)
                        {
                            var value = row.TabRows[SettingsHelper.GetString(47988)].Value;
                            pNum.Value = value;
                            sReturn.Add(pNum.Id);
                            pNum.IsValueChange = false;
                        }
                    }
                    else if (ValueText == SettingsHelper.GetString(47966))
                    {
                        var pNum = projNumList.FirstOrDefault(t =>t.Name == SettingsHelper.GetString(13456));
                        if (pNum != null)
                        {
                            var value = row.TabRows[SettingsHelper.GetString(47988)].Value;
                            pNum.Value = value;
                            sReturn.Add(pNum.Id);
                            pNum.IsValueChange = false;
                        }
                    }
                }
            }

            // The list is never null. It is empty when no entry was written.
            return sReturn;
        }
    }
}
