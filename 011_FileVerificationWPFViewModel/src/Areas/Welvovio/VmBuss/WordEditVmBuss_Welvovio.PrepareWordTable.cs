/*
 * Builds the Word tables for one bidder file into the shared StaticObj.WordTableCache, which is
 * cleared at the start of every call. With no table ids, it walks every project table. Tables with
 * specific names go to dedicated builders, and the rest go through GetNormalTable with a hide flag
 * from IsTableHide. It then appends an attachment table and may trim one personnel table. With
 * table ids, it walks only tables with a fixed index through the same name routing, but skips the
 * bookmark filter, the attachment table and the trimming. A later call replaces everything an
 * earlier call put in the cache.
 */
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System.IO;
using System.Xml.Linq;
using FileVerification.Business;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using Newtonsoft.Json;
using File = System.IO.File;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio : WordeEditVmBussBase
    {
        /// <summary>
        /// Expects UpdateVersionInfo, ProjectTableList and ProjectInfoList to be set on any
        /// non-null file, since each is dereferenced directly. An empty ProjectTableList in the
        /// full branch still yields the attachment table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is emptied before the null check, so a null file leaves it empty rather
            // than holding tables from an earlier call.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
            {
                return;
            }
            // Computed once before either branch, it gates the two small-engineering ship and
            // machinery tables. When it is false, those names fail the special check and are built
            // as normal tables instead.
            var vcompareresult = FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "V3.2", false);
            //全部生成;不考虑同页眉表格、特殊表格生成规则，全部生成的概念就是所有表格都生成
            if (tableIds == null || tableIds.Count == 0)
            {
                // Tables whose Bookmark equals either flag are set aside before any name check, so
                // in the full branch no cache entry is built for them here, whatever their name.
                const string qtytryqkbName = "qtytryqkbFlag"; //书签标识
                const string zgysApzbName = "apzbTbFlag"; //书签标识
                var qtytryqkbTable = new List<ProjectTable>();
                var zgysApzbTable = new List<ProjectTable>();
                // Order of checks matters: the bookmark tests run first, then the name tests in
                // sequence, each ending with continue. A table therefore matches at most one
                // builder, and only unmatched tables reach GetNormalTable.
                foreach (var tb in prjFileInfo.ProjectTableList)
                {
                    if (tb.Bookmark == qtytryqkbName)
                    {
                        qtytryqkbTable.Add(tb);
                        continue;
                    }
                    if (tb.Bookmark == zgysApzbName)
                    {
                        zgysApzbTable.Add(tb);
                        continue;
                    }
                    // Built by GetWelvovioPrimaryTable with true; the partial branch passes false
                    // for the same table. Any earlier cache entry with this name is dropped before
                    // the new one is added, so the cache keeps one copy.
                    if (tb.Name == "法定代表人资格证明书及授权委托书") //特殊表格"法定代表人资格证明书及授权委托书" 
                    {
                        var fddbrgzzmsTable = GetWelvovioPrimaryTable(prjFileInfo, true); 
                        if (fddbrgzzmsTable != null)
                        {
                            //从缓存中找到相同表格并将它删除
                            var t = StaticObj.WordTableCache.FirstOrDefault(z => z.TableName == "法定代表人资格证明书及授权委托书");
                            if (t != null)
                                StaticObj.WordTableCache.Remove(t);
                            StaticObj.WordTableCache.Add(fddbrgzzmsTable);
                        }

                        continue;
                    }

                    // Same replace-then-add pattern with GetWelvovioDetailTable. A null result
                    // leaves the cache untouched for this name.
                    if (tb.Name == "投标函附录")
                    {
                        var tbhflTable = GetWelvovioDetailTable(prjFileInfo, tb.Name);
                        if (tbhflTable != null)
                        {
                            //从缓存中找到相同表格并将它删除
                            var t = StaticObj.WordTableCache.FirstOrDefault(z => z.TableName == "投标函附录");
                            if (t != null)
                                StaticObj.WordTableCache.Remove(t);
                            StaticObj.WordTableCache.Add(tbhflTable);
                        }

                        continue;
                    }
                    if (tb.Name == "主要施工管理人员表")
                    {
                        var detailTable = GetWelvovioDetailTable(prjFileInfo, tb.Name);
                        if (detailTable != null)
                        {
                            //从缓存中找到相同表格并将它删除
                            var t = StaticObj.WordTableCache.FirstOrDefault(z => z.TableName == "主要施工人员管理表");
                            if (t != null)
                                StaticObj.WordTableCache.Remove(t);
                            StaticObj.WordTableCache.Add(detailTable);
                        }

                        continue;
                    }

                    // Built by GetTbbjHLynlxxpsTable rather than the detail builder used for the
                    // two tables above.
                    if (tb.Name == "拟分包情况表")
                    {
                        var detailTable = GetTbbjHLynlxxpsTable(prjFileInfo, tb.Name);
                        if (detailTable != null)
                        {
                            //从缓存中找到相同表格并将它删除
                            var t = StaticObj.WordTableCache.FirstOrDefault(z => z.TableName == "拟分包情况表");
                            if (t != null)
                                StaticObj.WordTableCache.Remove(t);
                            StaticObj.WordTableCache.Add(detailTable);
                        }

                        continue;
                    }

                    // This table and the next are both built by GetWelvovioPrimaryTableNew, which
                    // takes only the file and not the table.
                    if (tb.Name == "备品备件及专用工具清单") //特殊表格"备品备件及专用工具清单" 确保该表格一定会生成；
                    {
                        var fddbrgzzmsTable = GetWelvovioPrimaryTableNew(prjFileInfo);
                        if (fddbrgzzmsTable != null)
                        {
                            //从缓存中找到相同表格并将它删除
                            var t = StaticObj.WordTableCache.FirstOrDefault(z => z.TableName == "备品备件及专用工具清单");
                            if (t != null)
                                StaticObj.WordTableCache.Remove(t);
                            StaticObj.WordTableCache.Add(fddbrgzzmsTable);
                        }
                        continue;
                    }

                    if(tb.Name== "保修期内修理更换设备情况表")
                    {
                        var table= GetWelvovioPrimaryTableNew(prjFileInfo);
                        if (table != null)
                        {
                            var t = StaticObj.WordTableCache.FirstOrDefault(z => z.TableName == "保修期内修理更换设备情况表");
                            if (t != null)
                                StaticObj.WordTableCache.Remove(t);
                            StaticObj.WordTableCache.Add(table);
                        }
                        continue;
                    }

                    // Both names share GetXmfxtzgsb, which receives the table itself. The cache
                    // lookup uses tb.Name, so each name replaces only its own earlier entry.
                    if ((tb.Name=="小型工程施工企业船舶机械设备自有情况表"|| tb.Name =="小型工程施工企业船舶机械设备租赁情况表") && vcompareresult)
                    {
                        var gcJxsbqkTable = GetXmfxtzgsb(prjFileInfo, tb);
                        if (gcJxsbqkTable != null)
                        {
                            var t = StaticObj.WordTableCache.FirstOrDefault(z => z.TableName == tb.Name);
                            if (t != null)
                                StaticObj.WordTableCache.Remove(t);
                            StaticObj.WordTableCache.Add(gcJxsbqkTable);
                        }
                        continue;
                    }

                    // GetJzcgTable also receives the table, and its result goes through the same
                    // replace-then-add step.
                    if(tb.Name== "建造船舶情况表")
                    {
                        var jzcgTable = GetJzcgTable(prjFileInfo, tb);
                        if(jzcgTable!=null)
                        {
                            var t = StaticObj.WordTableCache.FirstOrDefault(z => z.TableName == "建造船舶情况表");
                            if (t != null)
                                StaticObj.WordTableCache.Remove(t);
                            StaticObj.WordTableCache.Add(jzcgTable);
                        }
                        continue;
                    }

                    // Normal tables are appended without checking for an existing entry of the
                    // same name. Their IsHideTable flag comes from IsTableHide over the project
                    // info list.
                    var normalTable = GetNormalTable(tb, prjFileInfo);     //普通表格
                    if (normalTable != null)
                    {
                        normalTable.IsHideTable = IsTableHide(tb, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(normalTable);
                    }
                }
                // Added after the loop, so the attachment table follows every project table in
                // cache order.
                var attachDataTable = GetAttachFileTable(prjFileInfo,"");

                StaticObj.WordTableCache.Add(attachDataTable);

                // When any project info carries code B003, the cached 其他有关人员情况表 is cut to its
                // first row. For example, a table with 5 rows keeps only row 0, while one with 0
                // or 1 rows is left as is.
                if (prjFileInfo.ProjectInfoList.Any(d => d.Code == "B003"))
                {
                    var xxzpTa = StaticObj.WordTableCache.FirstOrDefault(z => z.TableName == "其他有关人员情况表");
                    if (xxzpTa != null && xxzpTa.Rows.Count > 1)
                    {
                        // Replaces the row list with a new one-element list holding the original
                        // first row object.
                        xxzpTa.Rows = new List<Row> { xxzpTa.Rows[0] };
                    }
                }
            }
            else//仅生成部分
            {
                //加载同页眉和生成固定内容的表格
                var docTable = prjFileInfo.ProjectTableList.Where(T => T.IsFixedIndex > 0 || ProjectConfig.UseStrictEAManualHf && T.IsFixedIndex != 0);
                // Unlike the full branch, there is no bookmark filter here, and the name checks
                // form one if/else chain, so each table still reaches at most one builder. This
                // branch adds no attachment table and does no B003 trimming.
                foreach (var doc in docTable)
                {
                    if (doc.Name == "法定代表人资格证明书及授权委托书") //特殊表格"法定代表人资格证明书及授权委托书" 确保该表格一定会生成
                    {
                        // Passes false to GetWelvovioPrimaryTable, unlike the true passed for this
                        // table in the full branch.
                        var detailTables = GetWelvovioPrimaryTable(prjFileInfo, false);
                        if (detailTables != null)
                        {
                            if (StaticObj.WordTableCache.FirstOrDefault(d => d.TableName == "法定代表人资格证明书及授权委托书") !=
                                null)
                            {
                                StaticObj.WordTableCache.Remove(detailTables);
                            }
                            StaticObj.WordTableCache.Add(detailTables);
                        }
                    }
                    else if (doc.Name == "投标函附录") //特殊表格"投标函附录" 确保该表格一定会生成
                    {
                        var tbhflTables = GetWelvovioDetailTable(prjFileInfo, doc.Name);
                        if (tbhflTables != null)
                        {
                            if (StaticObj.WordTableCache.FirstOrDefault(d => d.TableName == "投标函附录") !=
                                null)
                            {
                                StaticObj.WordTableCache.Remove(tbhflTables);
                            }
                            StaticObj.WordTableCache.Add(tbhflTables);
                        }
                    }
                    else if (doc.Name == "主要施工管理人员表") //特殊表格"主要施工管理人员表" 确保该表格一定会生成
                    {
                        var detailTable = GetWelvovioDetailTable(prjFileInfo, doc.Name);
                        if (detailTable != null)
                        {
                            if (StaticObj.WordTableCache.FirstOrDefault(d => d.TableName == "主要施工人员管理表") !=
                                null)
                            {
                                StaticObj.WordTableCache.Remove(detailTable);
                            }
                            StaticObj.WordTableCache.Add(detailTable);
                        }
                    }
                    else if (doc.Name == "拟分包情况表") //特殊表格"拟分包情况表" 确保该表格一定会生成
                    {
                        var detailTable = GetTbbjHLynlxxpsTable(prjFileInfo, doc.Name);
                        if (detailTable != null)
                        {
                            if (StaticObj.WordTableCache.FirstOrDefault(d => d.TableName == "拟分包情况表") !=
                                null)
                            {
                                StaticObj.WordTableCache.Remove(detailTable);
                            }
                            StaticObj.WordTableCache.Add(detailTable);
                        }
                    }
                    else if (doc.Name == "备品备件及专用工具清单") //特殊表格"备品备件及专用工具清单" 确保该表格一定会生成
                    {
                        var detailTables = GetWelvovioPrimaryTableNew(prjFileInfo);
                        if (detailTables != null)
                        {
                            if (StaticObj.WordTableCache.FirstOrDefault(v => v.TableName == "备品备件及专用工具清单") != null)
                            {
                                StaticObj.WordTableCache.Remove(detailTables);
                            }
                            StaticObj.WordTableCache.Add(detailTables);
                        }
                    }
                    else if (doc.Name == "保修期内修理更换设备情况表") //特殊表格"保修期内修理更换设备情况表" 确保该表格一定会生成
                    {
                        var detailTables = GetWelvovioPrimaryTableNew(prjFileInfo);
                        if (detailTables != null)
                        {
                            if (StaticObj.WordTableCache.FirstOrDefault(v => v.TableName == "保修期内修理更换设备情况表") != null)
                            {
                                StaticObj.WordTableCache.Remove(detailTables);
                            }
                            StaticObj.WordTableCache.Add(detailTables);
                        }
                    }
                    else if (("小型工程施工企业船舶机械设备租赁情况表" == doc.Name ||
                              "小型工程施工企业船舶机械设备自有情况表" == doc.Name) && vcompareresult) //小型工程施工企业船舶机械设备自有情况表
                    {
                        var detailTable = GetXmfxtzgsb(prjFileInfo, doc);
                        if (detailTable != null)
                        {
                            if (StaticObj.WordTableCache.FirstOrDefault(d => d.TableName == doc.Name) != null)
                            {
                                StaticObj.WordTableCache.Remove(detailTable);
                            }
                            StaticObj.WordTableCache.Add(detailTable);
                        }
                    }
                    else if (doc.Name=="建造船舶情况表")
                    {
                        var detailTable = GetJzcgTable(prjFileInfo, doc);
                        if (detailTable != null)
                        {
                            if (StaticObj.WordTableCache.FirstOrDefault(d => d.TableName == "建造船舶情况表") != null)
                            {
                                StaticObj.WordTableCache.Remove(detailTable);
                            }
                            StaticObj.WordTableCache.Add(detailTable);
                        }
                    }
                    else
                    {
                        // Same as the full branch's fallback: appended with its hide flag and no
                        // check for an existing entry.
                        var normalTable = GetNormalTable(doc, prjFileInfo);     //普通表格
                        if (normalTable != null)
                        {
                            normalTable.IsHideTable = IsTableHide(doc, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(normalTable);
                        }
                    }
                }


            }
        }
    }
}
