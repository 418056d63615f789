/*
 * Rebuilds the shared StaticObj.WordTableCache from a bidder file's project tables for the word
 * edit page, either for every table or only for those whose TemplateTableId is listed in tableIds.
 * Each project table is routed by name or bookmark: some are skipped, some are rebuilt by a
 * dedicated builder (GetRalvaDexPrimaryTable, GetFundSupportTable, GetMainItemTable,
 * GetMainSumTable), and the rest go through GetNormalTable with a hide flag from IsTableHide. Each
 * result from a dedicated builder replaces a cached table of the same name instead of sitting
 * beside it. Because the cache is cleared at the start, its contents afterwards come only from
 * this call.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using FileVerification.Model;
using FileVerification.Model.Enumeration;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    /// <summary>
    /// word编辑页面自定义业务逻辑类
    /// </summary>
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase
    {
        /// <summary>
        /// Overrides the base preparation; a null or empty tableIds selects the full rebuild, while
        /// a non-empty list rebuilds only the matching templates and can also clear rows in the
        /// input model.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // Clearing happens before the null check, so a null prjFileInfo still leaves the cache
            // empty rather than holding tables from a previous file.
            StaticObj.WordTableCache.Clear();

            //处理空为时对象
            if (prjFileInfo == null)
            {
                return;
            }

            // ntag is the Tag of the first project info whose Name contains Define.细分行业, or the
            // enum default when none matches; later bookmark checks compare it with 行业TAG.无TAG.
            var ntag = prjFileInfo.ProjectInfoList.Where(p => p.Name.Contains(Define.细分行业)).Select(p => p.Tag).FirstOrDefault();

            //情况1：全部
            if (tableIds == null || tableIds.Count == 0)
            {
                var infoDicBookmark = LadderVerifyHelper.Buss_InfoDicBookmark;
                var tableDicBookmark = LadderVerifyHelper.Buss_TableDicBookmark;

                List<ProjectTable> infoTable = new List<ProjectTable>();
                List<ProjectTable> singleInfoTables = new List<ProjectTable>();
                foreach (var item in prjFileInfo.ProjectTableList)
                {
                    // Any table whose name contains this literal is dropped before every other
                    // check in this loop, including the later Define.资金支持情况_考虑补缺增加 branch.
                    if (item.Name.Contains("资金支持情况"))
                    {
                        continue;
                    }
                    // Tables carrying the info or table dictionary bookmark leave the loop here
                    // and never reach GetNormalTable, so they add nothing to the cache.
                    if (item.Bookmark == infoDicBookmark)
                    {
                        infoTable.Add(item);
                        continue;
                    }
                    if (item.Bookmark == tableDicBookmark)
                    {
                        singleInfoTables.Add(item);
                        continue;
                    }
                    if (item.Name == Define.福建专标_主要营业收入情况表格名称)
                    {
                        // The table is rebuilt from the whole file rather than from item, and it
                        // replaces the first cached table named Define.主要营业收入情况 so the cache keeps
                        // a single copy.
                        var tb = GetRalvaDexPrimaryTable(prjFileInfo, Define.福建专标_主要营业收入情况表格名称);
                        if (tb != null)
                        {
                            var oldtb = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == Define.主要营业收入情况);
                            if (oldtb != null)
                            {
                                StaticObj.WordTableCache.Remove(oldtb);
                            }
                            StaticObj.WordTableCache.Add(tb);
                        }
                        continue;
                    }
                    if (item.Name == Define.福建专标_十大客户表格名称)
                    {
                        var tb = GetRalvaDexPrimaryTable(prjFileInfo, Define.福建专标_十大客户表格名称);
                        if (tb != null)
                        {
                            var oldtb = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == Define.十大客户);
                            if (oldtb != null)
                            {
                                StaticObj.WordTableCache.Remove(oldtb);
                            }
                            StaticObj.WordTableCache.Add(tb);
                        }
                        continue;
                    }
                    // When the file has a segment tag other than 行业TAG.无TAG, tables with these two
                    // bookmarks are left out of the cache entirely.
                    if (item.Bookmark == Define.从业人员表及收入情况表格名称 && ntag != 行业TAG.无TAG)
                    {
                        continue;
                    }
                    if (item.Bookmark == Define.基本情况及获奖情况表格名称 && ntag != 行业TAG.无TAG)
                    {
                        continue;
                    }
                    if (item.Name == Define.资金支持情况_考虑补缺增加)
                    {
                        // The fund support table replaces any cached Define.资金支持情况_无论是否补缺 entry
                        // instead of being added next to it.
                        var tb = GetFundSupportTable(prjFileInfo);
                        if (tb != null)
                        {
                            var oldtb = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == Define.资金支持情况_无论是否补缺);
                            if (oldtb != null)
                            {
                                StaticObj.WordTableCache.Remove(oldtb);
                            }
                            StaticObj.WordTableCache.Add(tb);
                        }
                        continue;
                    }
                    // Every table not routed above takes the general path; IsTableHide sets
                    // whether the built table is hidden, using the file's project info list.
                    var tb1 = GetNormalTable(item, prjFileInfo);
                    if (tb1 != null)
                    {
                        tb1.IsHideTable = IsTableHide(item, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(tb1);
                    }
                }

                //添加附件表格
                var attTable = GetAttachFileTable(prjFileInfo);
                // The attachment table is appended after the loop, so it follows all tables built
                // from ProjectTableList.
                StaticObj.WordTableCache.Add(attTable);

                // This runs after the loop on purpose: a Define.主要合作机构 table that GetNormalTable
                // produced earlier is removed and replaced by this builder's version.
                var tablexxx = GetMainItemTable(prjFileInfo);
                if (tablexxx != null)
                {
                    var oldtb = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == Define.主要合作机构);
                    if (oldtb != null)
                    {
                        StaticObj.WordTableCache.Remove(oldtb);
                    }
                    StaticObj.WordTableCache.Add(tablexxx);
                }

                // In the same way, any cached Define.汇总列表名称 table built in the loop is replaced by
                // the one GetMainSumTable returns.
                var tablesum = GetMainSumTable(prjFileInfo);
                if (tablesum != null)
                {
                    var oldtb = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == Define.汇总列表名称);
                    if (oldtb != null)
                    {
                        StaticObj.WordTableCache.Remove(oldtb);
                    }
                    StaticObj.WordTableCache.Add(tablesum);
                }

                // This must follow the loop so the declaration table is already cached; when the
                // file has a project info with this name, that table is cut to its first row, e.g.
                // 4 rows become only Rows[0], while a 1-row table is left alone.
                if (prjFileInfo.ProjectInfoList.Any(p => p.Name == Define.属于小型微型企业专门信息表名称))
                {
                    var tb = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == Define.中小企业声明函表格);
                    if (tb != null && tb.Rows.Count > 1)
                    {
                        tb.Rows = new List<Model.Row>() { tb.Rows[0] };
                    }
                }
            }
            //情况2：指定表格
            else
            {
                // Only project tables whose TemplateTableId appears in tableIds are processed, and
                // the cache is empty at this point because of the clear at the start.
                foreach (var tb in prjFileInfo.ProjectTableList.Where(p => tableIds.Contains(p.TemplateTableId)))
                {
                    // In this mode the table is built by GetMainItemTable instead of
                    // GetNormalTable, replacing any earlier copy.
                    if (tb.Name == Define.主要合作机构)
                    {
                        var normaltb = GetMainItemTable(prjFileInfo);
                        if (normaltb != null)
                        {
                            var oldtb = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == Define.主要合作机构);
                            if (oldtb != null)
                            {
                                StaticObj.WordTableCache.Remove(oldtb);
                            }
                            StaticObj.WordTableCache.Add(normaltb);
                        }
                        continue;
                    }
                    if (tb.Name == Define.福建专标_主要营业收入情况表格名称)
                    {
                        var tbx = GetRalvaDexPrimaryTable(prjFileInfo, Define.福建专标_主要营业收入情况表格名称);
                        if (tbx != null)
                        {
                            var oldtb = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == Define.主要营业收入情况);
                            if (oldtb != null)
                            {
                                StaticObj.WordTableCache.Remove(oldtb);
                            }
                            StaticObj.WordTableCache.Add(tbx);
                        }
                        continue;
                    }
                    if (tb.Name == Define.福建专标_十大客户表格名称)
                    {
                        var tbx = GetRalvaDexPrimaryTable(prjFileInfo, Define.福建专标_十大客户表格名称);
                        if (tbx != null)
                        {
                            var oldtb = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == Define.十大客户);
                            if (oldtb != null)
                            {
                                StaticObj.WordTableCache.Remove(oldtb);
                            }
                            StaticObj.WordTableCache.Add(tbx);
                        }
                        continue;
                    }
                    if (tb.Name == Define.资金支持情况_考虑补缺增加)
                    {
                        var tb1 = GetFundSupportTable(prjFileInfo);
                        if (tb1 != null)
                        {
                            var oldtb = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == Define.资金支持情况_无论是否补缺);
                            if (oldtb != null)
                            {
                                StaticObj.WordTableCache.Remove(oldtb);
                            }
                            StaticObj.WordTableCache.Add(tb1);
                        }
                        continue;
                    }
                    // Selecting any of these three tables rebuilds the summary table instead of
                    // the selected one; if two of them are selected, the second pass removes the
                    // first result, so only one summary table stays in the cache.
                    if (tb.Name == Define.从业人员表及收入情况表格名称 || tb.Name == Define.基本情况及获奖情况表格名称 || tb.Name == Define.小微型企业声明函)
                    {
                        var doc = GetMainSumTable(prjFileInfo);
                        if (doc != null)
                        {
                            var oldtb = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == Define.汇总列表名称);
                            if (oldtb != null)
                            {
                                StaticObj.WordTableCache.Remove(oldtb);
                            }
                            StaticObj.WordTableCache.Add(doc);
                        }
                        continue;
                    }
                    // These bookmark checks only reach tables whose Name is not one of the three
                    // handled just above.
                    if (tb.Bookmark == Define.从业人员表及收入情况表格名称 && ntag != 行业TAG.无TAG)
                    {
                        continue;
                    }
                    if (tb.Bookmark == Define.基本情况及获奖情况表格名称 && ntag != 行业TAG.无TAG)
                    {
                        continue;
                    }

                    var normaltb1 = GetNormalTable(tb, prjFileInfo);
                    if (normaltb1 != null)
                    {
                        normaltb1.IsHideTable = IsTableHide(tb, prjFileInfo.ProjectInfoList);
                        // Unlike the full rebuild, a hidden table here also has the rows of its
                        // source entry in prjFileInfo cleared, so this branch changes the caller's
                        // model as well as the cache.
                        if (normaltb1.IsHideTable)
                        {
                            //将行清除
                            prjFileInfo.ProjectTableList.FirstOrDefault(p => p.TemplateTableId == tb.TemplateTableId).TabRows.Clear();
                        }
                        StaticObj.WordTableCache.Add(normaltb1);
                    }

                }
            }
        }
    }
}
