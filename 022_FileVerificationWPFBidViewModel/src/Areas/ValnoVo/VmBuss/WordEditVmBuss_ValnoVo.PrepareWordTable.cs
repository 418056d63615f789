/*
 * Fills the shared Word table cache with table data built from one bidder file's project tables.
 * Each project table is matched to its validation entry by table id and sorted by word mark,
 * bookmark or name. Applicant-situation tables (word mark society_sqrqk or C5), member tables
 * (bookmark E1_4_4) and tables named with the personnel literal are collected and merged by
 * dedicated builders. Every other table is built on its own by GetNormalTable. Per-table and
 * personnel results go into the cache as soon as they are built, while the merged applicant and
 * member tables are held in a local list and appended last. With no id list every table is
 * processed and an attachment table is added; otherwise only the requested tables are processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Model;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.Bid.ViewModel.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo.VmBuss
{
    public partial class WordEditVmBuss_ValnoVo : WordeEditVmBussBase
    {
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            var prjTableList = prjFileInfo.ProjectTableList;
            // The cache is cleared before the empty check, so a file with no project tables leaves
            // the cache empty instead of keeping the previous file's tables.
            FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache.Clear();
            List<WordDataTable> rptTableList = new List<WordDataTable>();
            if (prjTableList == null || prjTableList.Count == 0) return;
            List<ProjectTable> sqrTables = new List<ProjectTable>();
            List<ProjectTable> cymdTables = new List<ProjectTable>();
            List<ProjectTable> ryhzTables = new List<ProjectTable>();

            if (tableIds == null)
            {
                foreach (var tb in prjTableList)
                {
                    TableValidate tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(p => p.TableId == tb.TableId);
                    // Tables without a validation entry are skipped and never reach the cache, not
                    // even through a merged builder.
                    if (tableValidate == null) continue;

                    if (tableValidate.WordMark == "society_sqrqk")
                    {
                        sqrTables.Add(tb);
                        continue;
                    }
                    // A C5 table both joins the merged applicant summary and gets its own table
                    // from GetBidderDed, built over the file's validation list.
                    if (tableValidate.WordMark == "C5")
                    {
                        sqrTables.Add(tb);
                        WordDataTable c5DataTable = GetBidderDed(tb, tableValidate, prjFileInfo.ValidateList);
                        if (c5DataTable != null)
                            StaticObj.WordTableCache.Add(c5DataTable);
                        continue;
                    }

                    if (tableValidate.BookMark == "E1_4_4")
                    {
                        cymdTables.Add(tb);
                        continue;
                    }
                    if (tableValidate.Name == "项目管理组人员")
                    {
                        ryhzTables.Add(tb);
                        continue;
                    }

                    // GetNormalTable may return null, so only non-null results are cached.
                    var normalDataTable = GetNormalTable(tb, prjFileInfo);
                    if (normalDataTable != null)
                        StaticObj.WordTableCache.Add(normalDataTable);
                }
                if (sqrTables.Count > 0)
                {
                    // SortIdxCompare compares the current update version with "0.3" and decides
                    // the code given to the applicant builder: society_sqrqk when it returns true,
                    // C5 otherwise.
                    string codeStr = FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "0.3", false) ? "society_sqrqk" : "C5";
                    var sqrDataTable = GetBidderSqrSituation(prjFileInfo, sqrTables, prjFileInfo.ProjectInfoList, codeStr);
                    if (sqrDataTable != null)
                        rptTableList.Add(sqrDataTable);
                }
                if (cymdTables.Count > 0)
                {
                    var cymdDataTable = GetBidderCymdSituation(prjFileInfo, cymdTables, prjFileInfo, "E1_4_4");
                    if (cymdDataTable != null)
                        rptTableList.Add(cymdDataTable);
                }
                if (ryhzTables.Count > 0)
                {
                    var ryhzData = GetBiddersumRyhzTable(prjFileInfo, ryhzTables, "项目管理组人员");
                    if (ryhzData != null)
                        StaticObj.WordTableCache.Add(ryhzData);
                }
                //添加投标文件截图
                var pic = GetAttachFileTable(prjFileInfo, "");
                // The attachment table is added only when no id list is given, so a partial
                // refresh never adds it.
                if (pic != null) StaticObj.WordTableCache.Add(pic);
            }
            else
            {
                var bidderTableIds = new List<string>
                {
                    "disease_society_sqrqk", "disease_wzapgbXmfzr", "disease_cymdqk", "disease_grzlwz", "ywfwDataSqrTable"
                };
                // If any requested id is one of the five bidder ids, all five are added so they
                // are rebuilt together. For example, ["x", "disease_cymdqk"] becomes x plus all
                // five bidder ids, and Union keeps each id only once.
                if (tableIds.Any(p => bidderTableIds.Any(pp => pp.Equals(p))))
                {
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }
                // Requested ids that match no project table are silently ignored.
                var tableList = prjTableList.Where(tb => tableIds.Any(tbId => tbId.Equals(tb.TableId))).ToList();
                foreach (var tb in tableList)
                {
                    TableValidate tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(p => p.TableId == tb.TableId);
                    if (tableValidate == null) continue;

                    // The classification here repeats the full pass above, so the same table is
                    // sorted the same way on either path.
                    if (tableValidate.WordMark == "society_sqrqk" )
                    {
                        sqrTables.Add(tb);
                        continue;
                    }
                    if (tableValidate.WordMark == "C5")
                    {
                        sqrTables.Add(tb);
                        WordDataTable c5DataTable = GetBidderDed(tb, tableValidate, prjFileInfo.ValidateList);
                        if (c5DataTable != null)
                            StaticObj.WordTableCache.Add(c5DataTable);
                        continue;
                    }

                    if (tableValidate.BookMark == "E1_4_4")
                    {
                        cymdTables.Add(tb);
                        continue;
                    }
                    if (tableValidate.Name == "项目管理组人员")
                    {
                        ryhzTables.Add(tb);
                        continue;
                    }

                    var normalDataTable = GetNormalTable(tb, prjFileInfo);
                    if (normalDataTable != null)
                        StaticObj.WordTableCache.Add(normalDataTable);
                }
                if (sqrTables.Count > 0)
                {
                    string codeStr = FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "0.3", false) ? "society_sqrqk" : "C5";
                    var sqrDataTable = GetBidderSqrSituation(prjFileInfo, sqrTables, prjFileInfo.ProjectInfoList, codeStr);
                    if (sqrDataTable != null)
                        rptTableList.Add(sqrDataTable);
                }
                if (cymdTables.Count > 0)
                {
                    var cymdDataTable = GetBidderCymdSituation(prjFileInfo, cymdTables, prjFileInfo, "E1_4_4");
                    if (cymdDataTable != null)
                        rptTableList.Add(cymdDataTable);
                }
                if (ryhzTables.Count > 0)
                {
                    var ryhzData = GetBiddersumRyhzTable(prjFileInfo, ryhzTables, "项目管理组人员");
                    if (ryhzData != null)
                        StaticObj.WordTableCache.Add(ryhzData);
                }
            }
            // The merged applicant and member tables are appended after every per-table entry, so
            // they always sit at the end of the cache.
            if (rptTableList != null)
            {
                foreach (var item in rptTableList)
                {
                    StaticObj.WordTableCache.Add(item);
                }
            }
                
        }
    }
}
