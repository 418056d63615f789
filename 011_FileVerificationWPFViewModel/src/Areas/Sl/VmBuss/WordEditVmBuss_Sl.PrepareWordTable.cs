/*
 * Rebuilds the shared StaticObj.WordTableCache of Word data tables for a bidder file. The cache is
 * cleared first; then either every project table is processed (when no table ids are given) or
 * only those whose ID is listed. Quote-price, package quote-price, real-name and cost-index tables
 * come from dedicated getters, chosen partly by version comparisons, and replace any cached entry
 * with the same bookmark or name. Some bookmark tables are skipped unless the selected role is
 * "封装", and all remaining tables go through GetNormalTable with a hide flag from IsTableHide. The
 * full pass then appends the attachment, cost-index and detail-evaluate tables, and trims one
 * summary table when any project has the "监理" role.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {
        /// <summary>
        /// A null or empty tableIds means a full rebuild; otherwise only the listed tables are
        /// built. The cache is cleared in both cases, so a partial call leaves only the requested
        /// tables cached.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // Clearing comes before the null check, so a null prjFileInfo still leaves the cache
            // empty.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null) { return; }
            // Takes the role of the first selected project info; with nothing selected roleName is
            // null, which passes every `!= "封装"` test below, so the special bookmark tables are
            // then skipped.
            var roleName = prjFileInfo.ProjectInfoList.Where(o => o.IsSelected).Select(o => o.RoleName).FirstOrDefault();
            //是否大于4.19(含)
            bool biggerThant4_19 = FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, SysConstant.g_VersionOfUpdate_4_19);
            // Only consulted when biggerThant4_19 is false; it compares CurrentUpdateVersion, not
            // ConfigUpdateVersion, and passes false as the third argument, unlike the 4.19 check.
            bool isInSl20 = FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, SysConstant.g_VersionOfSl_New, false);
            if (tableIds == null || tableIds.Count == 0)
            {
                // BookmarkInfo is instantiated only to read its bookmark values, which are
                // compared against each table's Bookmark.
                var primaryBookMark = new BookmarkInfo().PrimaryBidderTableMark;
                var jsbEvaBookMark = new BookmarkInfo().AttachTable_JSBjbDetailEvaluate;
                List<ProjectTable> jsbPrimarytableList = new List<ProjectTable>();
                List<ProjectTable> jsbEvaltableList = new List<ProjectTable>();
                foreach (var table in prjFileInfo.ProjectTableList)
                {
                    // This name filter runs before every other test, so a table whose name
                    // contains "情况" is dropped even if it matches one of the special names below.
                    if (table.Name.Contains("情况")) { continue; }
                    // Tables under the primary bidder bookmark are collected into
                    // jsbPrimarytableList and so never reach GetNormalTable in this pass.
                    if (table.Bookmark == primaryBookMark)
                    {
                        jsbPrimarytableList.Add(table);
                        continue;
                    }
                    // This check runs before the per-role branch with the same bookmark; for the
                    // "封装" role it lets the table through so it is built like any other table.
                    if (table.Bookmark == jsbEvaBookMark && roleName != "封装")
                    {
                        // Because this test comes first, the later else-if on
                        // AttachTable_JSBjbDetailEvaluate is only reached when roleName is "封装",
                        // where its own condition is false as well.
                        jsbEvaltableList.Add(table);
                        continue;
                    }
                    //更新基准价、报价一览表、最低价计算依据
                    if (table.Name == SysConstant.S_TableName_TableOfQuotedPriceList)
                    {
                        WordDataTable newQuotatedPrice;
                        // Builder choice: ConfigUpdateVersion at or above 4.19 uses
                        // GetPrimaryTableOver4_19; otherwise isInSl20 selects the new or old Sl
                        // builder. The second argument is false here and true in the package-table
                        // branch.
                        if (biggerThant4_19)
                        {
                            newQuotatedPrice = GetPrimaryTableOver4_19(prjFileInfo, false);
                        }
                        else 
                        {
                            if (!isInSl20)
                            {
                                newQuotatedPrice = GetSlZbPrimaryTable(prjFileInfo, false);
                            }
                            else
                            {
                                newQuotatedPrice = GetSlZbPrimaryTable_NewVersion(prjFileInfo, false);
                            }
                        }
                        // A null result adds nothing and leaves any existing entry in place.
                        if (newQuotatedPrice != null)
                        {
                            // The old entry is matched by the project table's bookmark, so two
                            // project tables with this name in one pass leave only the last built
                            // table for that bookmark.
                            var oldQuotatedPrice = StaticObj.WordTableCache.FirstOrDefault(k => k.Bookmark == table.Bookmark);
                            if (oldQuotatedPrice != null)
                            {
                                StaticObj.WordTableCache.Remove(oldQuotatedPrice);
                            }
                            StaticObj.WordTableCache.Add(newQuotatedPrice);
                        }
                        // The quote table never falls through to GetNormalTable, even when the
                        // builder returned null.
                        continue;
                    }
                    else if (table.Name == SysConstant.S_TableName_TableOfPackage1QuotedPriceList)
                    {
                        WordDataTable newPackageQuotatedPrice;
                        if (biggerThant4_19)
                        {
                            // Same version selection as the quote table, with true passed to build
                            // the package variant.
                            newPackageQuotatedPrice = GetPrimaryTableOver4_19(prjFileInfo, true);
                        }
                        else
                        {
                            if (!isInSl20)
                            {
                                newPackageQuotatedPrice = GetSlZbPrimaryTable(prjFileInfo, true);
                            }
                            else
                            {
                                newPackageQuotatedPrice = GetSlZbPrimaryTable_NewVersion(prjFileInfo, true);
                            }
                        }
                        // Replacement here is also keyed by bookmark, not name.
                        if (newPackageQuotatedPrice != null)
                        {
                            var oldPackageQuotatedPrice = StaticObj.WordTableCache.FirstOrDefault(k => k.Bookmark == table.Bookmark);
                            if (oldPackageQuotatedPrice != null)
                            {
                                StaticObj.WordTableCache.Remove(oldPackageQuotatedPrice);
                            }
                            StaticObj.WordTableCache.Add(newPackageQuotatedPrice);
                        }
                        // The package table is never built as a normal table, whether or not a
                        // result came back.
                        continue;
                    }
                    else if (table.Bookmark == new BookmarkInfo().AttachTable_JSBjbDetailEvaluate && roleName != "封装")
                    {
                        //监理表特殊处理：表2安全生产费含量百分比+表4评标价
                        continue;
                    }
                    else if (table.Bookmark == new BookmarkInfo().AttachTable_JSB_SGanZhuangF_detail && roleName != "封装")
                    {
                        //施工表特殊处理：表2安全生产费含量百分比+表3不可竞争费用汇总表
                        continue;
                    }
                    else if (table.Bookmark == new BookmarkInfo().AttachTable_JSB_SGanZhuangH_detail && roleName != "封装")
                    {
                        //施工表特殊处理：表2安全生产费含量百分比+表3不可竞争费用汇总表
                        continue;
                    }
                    else if (table.Name == SysConstant.S_TableName_RealName_1)
                    {
                        //封装Word报价表特殊处理，实名制清单报价表
                        WordDataTable realnameDataTable = GetMyRealName(prjFileInfo);
                        // Unlike the quote tables, the real-name table replaces an old entry by
                        // name rather than bookmark.
                        if (realnameDataTable != null)
                        {
                            var oldRealnameDataTable = StaticObj.WordTableCache.FirstOrDefault(k => k.Name == SysConstant.S_TableName_RealName_1);
                            if (oldRealnameDataTable != null)
                            {
                                StaticObj.WordTableCache.Remove(oldRealnameDataTable);
                            }
                            StaticObj.WordTableCache.Add(realnameDataTable);
                        }
                        continue;
                   }
                    //创建常规表
                    var wordTable = GetNormalTable(table, prjFileInfo);
                    // A null normal table is skipped; otherwise its IsHideTable flag is set from
                    // the project info list before caching.
                    if (wordTable != null)
                    {
                        wordTable.IsHideTable = this.IsTableHide(table, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(wordTable);
                    }
                }
                // Added after the loop without a null check or replacement, so it follows all
                // per-table entries.
                WordDataTable attachDt = GetAttachFileTable(prjFileInfo);
                StaticObj.WordTableCache.Add(attachDt);
                //为建标造价指标分析
                var jzzbTable = GetJZZBTable(prjFileInfo);
                // Built once per full pass; FirstOrDefault removes only the first cached entry
                // with the cost-index name before the new one is added.
                if (jzzbTable != null)
                {
                    var oldJzzbTable = StaticObj.WordTableCache.FirstOrDefault(k => k.Name == SysConstant.S_TableName_TableOfJZZB);
                    if (oldJzzbTable != null)
                    {
                        StaticObj.WordTableCache.Remove(oldJzzbTable);
                    }
                    StaticObj.WordTableCache.Add(jzzbTable);
                    
                }
                //施工表中的：除监理表4，监理表不可竞争费
                var jsbDetailEvaluateTable = GetJsbDetailEvaluateTable_SlZb(prjFileInfo);
                // The detail-evaluate table is built once here, after the loop, and replaces the
                // first entry cached under S_TableName_Jsb_DetailEvaluate.
                if (jsbDetailEvaluateTable != null)
                {
                    var oldjsbDetailEvaluateTable = StaticObj.WordTableCache.FirstOrDefault(k => k.Name == SysConstant.S_TableName_Jsb_DetailEvaluate);
                    if (oldjsbDetailEvaluateTable != null)
                    {
                        StaticObj.WordTableCache.Remove(oldjsbDetailEvaluateTable);
                    }
                    StaticObj.WordTableCache.Add(jsbDetailEvaluateTable);
                }
                //如果是监理，需要处理表2
                if (prjFileInfo.ProjectInfoList.Any(d => d.RoleName == "监理"))
                {
                    var jsbTableOfBiJiaToatlDt = StaticObj.WordTableCache.FirstOrDefault(d => d.Name == SysConstant.S_TableName_Jsb_BiJiaNumSummary);
                    // A missing table or one with zero or one row is left unchanged; e.g. three
                    // rows become just the first row.
                    if (jsbTableOfBiJiaToatlDt != null && jsbTableOfBiJiaToatlDt.Rows.Count > 1)
                    {
                        jsbTableOfBiJiaToatlDt.Rows = new List<Row>() { jsbTableOfBiJiaToatlDt.Rows[0] };
                    }
                }
            }
            else  {
                // Partial rebuild: tables are processed in ProjectTableList order, not tableIds
                // order, and an ID missing from the list is ignored. This branch has no "情况"
                // filter and no primary-bookmark diversion, so those tables reach GetNormalTable
                // here.
                foreach (ProjectTable table in prjFileInfo.ProjectTableList.Where(k => tableIds.Contains(k.ID)))
                {
                    //奇葩表格特殊处理
                    if (table.Name == SysConstant.S_TableName_Jsb_GZHZTable)
                    {
                        // Selecting the GZHZ table causes the detail-evaluate table to be built
                        // and cached under the S_TableName_Jsb_DetailEvaluate name instead of the
                        // GZHZ table itself.
                        WordDataTable jsbDetailEvaluateTable = GetJsbDetailEvaluateTable_SlZb(prjFileInfo);
                        if (jsbDetailEvaluateTable != null)
                        {
                            var oldjsbDetailEvaluateTable = StaticObj.WordTableCache.FirstOrDefault(k => k.Name == SysConstant.S_TableName_Jsb_DetailEvaluate);
                            if (oldjsbDetailEvaluateTable != null)
                            {
                                StaticObj.WordTableCache.Remove(oldjsbDetailEvaluateTable);
                            }
                            StaticObj.WordTableCache.Add(jsbDetailEvaluateTable);
                        }
                        continue;
                    }
                    else if (table.Name == SysConstant.S_TableName_TableOfQuotedPriceList)
                    {
                        // Same version-based builder choice as the full pass, with false for the
                        // non-package table.
                        WordDataTable newQuotatedPrice;
                        if (biggerThant4_19)
                        {
                            newQuotatedPrice = GetPrimaryTableOver4_19(prjFileInfo, false);
                        }
                        else
                        {
                            if (!isInSl20)
                            {
                                newQuotatedPrice = GetSlZbPrimaryTable(prjFileInfo, false);
                            }
                            else
                            {
                                newQuotatedPrice = GetSlZbPrimaryTable_NewVersion(prjFileInfo, false);
                            }
                        }
                        // A null result leaves the cache unchanged for this bookmark.
                        if (newQuotatedPrice != null)
                        {
                            var oldQuotatedPrice = StaticObj.WordTableCache.FirstOrDefault(k => k.Bookmark == table.Bookmark);
                            if (oldQuotatedPrice != null)
                            {
                                StaticObj.WordTableCache.Remove(oldQuotatedPrice);
                            }
                            StaticObj.WordTableCache.Add(newQuotatedPrice);
                        }
                        continue;
                    }
                    else if (table.Name == SysConstant.S_TableName_TableOfPackage1QuotedPriceList)
                    {
                        // Package variant, built with true as in the full pass.
                        WordDataTable newPackageQuotatedPrice;
                        if (biggerThant4_19)
                        {
                            newPackageQuotatedPrice = GetPrimaryTableOver4_19(prjFileInfo, true);
                        }
                        else
                        {
                            if (!isInSl20)
                            {
                                newPackageQuotatedPrice = GetSlZbPrimaryTable(prjFileInfo, true);
                            }
                            else
                            {
                                newPackageQuotatedPrice = GetSlZbPrimaryTable_NewVersion(prjFileInfo, true);
                            }
                        }
                        // The old package entry is matched by the selected table's bookmark before
                        // the new one is added.
                        if (newPackageQuotatedPrice != null)
                        {
                            var oldPackageQuotatedPrice = StaticObj.WordTableCache.FirstOrDefault(k => k.Bookmark == table.Bookmark);
                            if (oldPackageQuotatedPrice != null)
                            {
                                StaticObj.WordTableCache.Remove(oldPackageQuotatedPrice);
                            }
                            StaticObj.WordTableCache.Add(newPackageQuotatedPrice);
                        }
                        continue;
                    }
                    else if (table.Bookmark == new BookmarkInfo().AttachTable_JSBjbDetailEvaluate && roleName != "封装")
                    {
                        //监理表特殊处理：表2安全生产费含量百分比+表4评标价
                        continue;
                    }
                    else if (table.Bookmark == new BookmarkInfo().AttachTable_JSB_SGanZhuangF_detail && roleName != "封装")
                    {
                        //施工表特殊处理：表2安全生产费含量百分比+表3不可竞争费用汇总表
                        continue;
                    }
                    else if (table.Bookmark == new BookmarkInfo().AttachTable_JSB_SGanZhuangH_detail && roleName != "封装")
                    {
                        //施工表特殊处理：表2安全生产费含量百分比+表3不可竞争费用汇总表
                        continue;
                    }
                    else if (table.Name == SysConstant.S_TableName_TableOfJZZB)
                    {
                        //为建标造价指标分析
                        var jzzbDt = GetJZZBTable(prjFileInfo);
                        // In the partial branch the cost-index table is built only when it is
                        // explicitly selected, and it is added without looking for an existing
                        // entry.
                        if (jzzbDt != null)
                        {
                            StaticObj.WordTableCache.Add(jzzbDt);
                        }
                        continue;
                    }
                    else if (table.Name == SysConstant.S_TableName_RealName_1)
                    {
                        //封装Word报价表特殊处理，实名制清单报价表
                        WordDataTable realnameDataTable = GetMyRealName(prjFileInfo);
                        // The new real-name table replaces the first cached entry with that name;
                        // a null result leaves the cache unchanged.
                        if (realnameDataTable != null)
                        {
                            var oldRealnameDataTable = StaticObj.WordTableCache.FirstOrDefault(k => k.Name == SysConstant.S_TableName_RealName_1);
                            if (oldRealnameDataTable != null)
                            {
                                StaticObj.WordTableCache.Remove(oldRealnameDataTable);
                            }
                            StaticObj.WordTableCache.Add(realnameDataTable);
                        }
                        continue;
                    }
                    //创建其它正常表格
                    var wordTable = GetNormalTable(table, prjFileInfo);
                    // Same handling as the full pass: a null result is skipped, otherwise the hide
                    // flag is set before caching.
                    if (wordTable != null)
                    {
                        wordTable.IsHideTable = this.IsTableHide(table, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(wordTable);
                    }
                }
            }
        }
    }
}
