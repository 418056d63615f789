/*
 * Fills the shared static StaticObj.WordTableCache with the rendered tables of a bidder file,
 * replacing whatever an earlier call left there. A null or empty tableIds list triggers a full
 * render. The full render walks every project table and then adds the attachment, tendering-scope
 * and evaluation tables. Otherwise only the project tables whose Bookmark equals the first id are
 * rendered. Named special tables are built by dedicated builders and swap out any cache entry with
 * the same TableName. All other tables go through the base class's GetNormalTable, with their
 * hidden flag taken from IsTableHide.
 */
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {

        #region 准备打开表格（文档）

        /// <summary>
        /// 准备打开表格（文档）
        /// </summary>
        /// <param name="prjFileInfo">文件数据</param>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before the null check, so a null file leaves an empty cache
            // rather than the previous file's tables.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
            {
                return;
            }


            // prjCode is the Content of the first project info item named "项目编号", or null if there
            // is none; it only decides whether the 表-7-7-1 and 表-7-8-1 tables are kept.
            var prjCode = prjFileInfo.ProjectInfoList.Where(o => o.ItemName == "项目编号").Select(o => o.Content).FirstOrDefault();

            // 创建点击位置
            if (tableIds == null || tableIds.Count == 0)
            {
                // This branch ends with a return, so the single-bookmark loop further down runs
                // only when at least one id is given.
                var secondColSelectText = "招标编号："; // 第二列塞的数据要唯一，并且区分包1，2，3，4...xx。
                var englishProjectNameStr = "英文项目简称：";
                // 添加审查表格
                var additionTableList = new List<ProjectTable>();
                // Tables whose bookmark matches one of the two labels above are collected in these
                // lists instead of going through the cache.
                var gesDeclareTableList = new List<ProjectTable>();

                // Branch order matters: the "函电信息" name test and the tender-number bookmark test
                // run before the name tests, so such a table is skipped or collected even if it is
                // also named "评判" or "技术评分".
                foreach (var table in prjFileInfo.ProjectTableList)
                {
                    // 函电信息"在文件里有4份。1、所有包的函电信息模板都在用这一份附件。2、文件里含有所有包信息，默认渲染第一包信息。"
                    if (table.Name.Contains("函电信息"))
                    {
                        continue;
                    }
                    // 这个表写死了一行二列
                    if (table.Bookmark == secondColSelectText)
                    {
                        additionTableList.Add(table);
                        continue;
                    }
                    //col1， col2 是使用函数传进去的。
                    if (table.Name == "评判")
                    {
                        // Removing an existing entry before adding keeps at most one cache entry
                        // named "评判" even if several tables carry that name; a null result leaves
                        // any earlier entry in place.
                        var resetTable = GetQuavoVelPrimaryTable(prjFileInfo, "评判");
                        if (resetTable != null)
                        {
                            var currTable = StaticObj.WordTableCache.FirstOrDefault(o => o.TableName == "评判");
                            if (currTable != null)
                            {
                                StaticObj.WordTableCache.Remove(currTable);
                            }
                            StaticObj.WordTableCache.Add(resetTable);
                        }
                        continue;
                    }
                    else if (table.Name == "技术评分")
                    {
                        var resetTable = GetQuavoVelPrimaryTable(prjFileInfo, "技术评分");
                        if (resetTable != null)
                        {
                            var currTable = StaticObj.WordTableCache.FirstOrDefault(o => o.TableName == "技术评分");
                            if (currTable != null)
                            {
                                StaticObj.WordTableCache.Remove(currTable);
                            }
                            StaticObj.WordTableCache.Add(resetTable);
                        }
                        continue;
                    }
                    else if (table.Bookmark == englishProjectNameStr)
                    {
                        gesDeclareTableList.Add(table);
                        continue;
                    }
                    // 补充公示
                    else if (table.Bookmark == "表-7-7-1" && prjCode != "6106020240808090MU8-2024FWQBG0161-M01-1")
                    {
                        continue;
                    }
                    // 补充公示
                    else if (table.Bookmark == "表-7-8-1" && prjCode != "6106020240808090MU8-2024FWQBG0161-M01-1")
                    {
                        continue;
                    }
                    // 其它签章
                    else if (table.Name == "第六部分")
                    {
                        // Same replace-then-add pattern as above, keeping a single "第六部分" entry.
                        var resetTable = GetOtherSignTable(prjFileInfo);
                        if (resetTable != null)
                        {
                            var currTable = StaticObj.WordTableCache.FirstOrDefault(o => o.TableName == "第六部分");
                            if (currTable != null)
                            {
                                StaticObj.WordTableCache.Remove(currTable);
                            }
                            StaticObj.WordTableCache.Add(resetTable);
                        }
                        continue;
                    }
                    else
                    {
                        // Unlike the special tables, generic tables are appended without removing
                        // entries of the same name.
                        var resetTable = FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase.GetNormalTable(table, prjFileInfo);
                        if (resetTable != null)
                        {
                            resetTable.IsHideTable = IsTableHide(table, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(resetTable);
                        }

                    }
                }


                // 附件信息
                var fengMianRow = GetAttachFileTable(prjFileInfo, "");
                // The attachment table is built with an empty second argument and appended after
                // the loop, so it follows every per-table entry.
                StaticObj.WordTableCache.Add(fengMianRow);




                // 招标范围
                var combineTable = GetTenderingScope(prjFileInfo);
                // Built after the loop so it replaces any "招标范围" entry the generic path added.
                if (combineTable != null)
                {
                    var existTable = StaticObj.WordTableCache.FirstOrDefault(o => o.TableName == "招标范围");
                    if (existTable != null)
                    {
                        StaticObj.WordTableCache.Remove(existTable);
                    }

                    StaticObj.WordTableCache.Add(combineTable);
                }



                // 评标办法前附表
                var evaluationTable = GetDetailJsbEvaluateTable_QuavoVel(prjFileInfo);
                // Likewise replaces a "评标办法前附表" entry added earlier, so the cache holds the
                // dedicated version.
                if (evaluationTable != null)
                {
                    var existTable = StaticObj.WordTableCache.FirstOrDefault(o => o.TableName == "评标办法前附表");
                    if (existTable != null)
                    {
                        StaticObj.WordTableCache.Remove(existTable);
                    }

                    StaticObj.WordTableCache.Add(evaluationTable);
                }

                // 评标办法前附表
                if (prjFileInfo.ProjectInfoList.Any(o => o.ItemName.Contains("投标分包包号")))
                {
                    // When any project info item name contains "投标分包包号", the evaluation table is
                    // cut to its header row: a table with 4 rows keeps only Rows[0], while tables
                    // with 0 or 1 rows are left as they are.
                    var table = StaticObj.WordTableCache.FirstOrDefault(o => o.TableName == "评标办法前附表");
                    if (table != null && table.Rows.Count > 1)
                    {
                        table.Rows = new List<Row>()
                        {
                            table.Rows[0],
                        };
                    }
                }
                // Full render is complete; nothing below applies to it.
                return;
            }

            // 以上是 所有word全量渲染的部分。以下是 默认功能是 单页word加载
            foreach (var tb in prjFileInfo.ProjectTableList.Where(o => o.Bookmark == tableIds[0]))
            {

                // 评标办法前附表
                if (tb.Name == "评标办法前附表")
                {
                    // Only tables whose Bookmark equals tableIds[0] reach this point, and any
                    // later ids are ignored. Here the evaluation and scope builders are chosen by
                    // the table's own Name, whereas the full render runs them once after the loop.
                    var table = GetDetailJsbEvaluateTable_QuavoVel(prjFileInfo);
                    if (table != null)
                    {
                        StaticObj.WordTableCache.Add(table);
                    }
                }
                // 招标范围
                else if (tb.Name == "投标分包包号")
                {
                    // A table named "投标分包包号" is rendered through the tendering-scope builder
                    // rather than the generic one.
                    var resetTable = GetTenderingScope(prjFileInfo);
                    if (resetTable != null)
                    {
                        StaticObj.WordTableCache.Add(resetTable);
                    }
                }
                else if (tb.Name == "评判")
                {
                    // Replace-then-add only matters when several tables share the requested
                    // bookmark, since the cache was cleared at the start.
                    var resetTable = GetQuavoVelPrimaryTable(prjFileInfo, "评判");
                    if (resetTable != null)
                    {
                        var currTable = StaticObj.WordTableCache.FirstOrDefault(o => o.TableName == "评判");
                        if (currTable != null)
                        {
                            StaticObj.WordTableCache.Remove(currTable);
                        }
                        StaticObj.WordTableCache.Add(resetTable);
                    }
                }
                else if (tb.Name == "技术评分")
                {
                    var resetTable = GetQuavoVelPrimaryTable(prjFileInfo, "技术评分");

                    if (resetTable != null)
                    {
                        var currTable = StaticObj.WordTableCache.FirstOrDefault(o => o.TableName == "技术评分");
                        if (currTable != null)
                        {
                            StaticObj.WordTableCache.Remove(currTable);
                        }
                        StaticObj.WordTableCache.Add(resetTable);
                    }
                }
                // 其它签章
                else if (tb.Name == "第六部分")
                {
                    // Same pattern for the other-signature table "第六部分".
                    var resetTable = GetOtherSignTable(prjFileInfo);
                    if (resetTable != null)
                    {
                        var currTable = StaticObj.WordTableCache.FirstOrDefault(o => o.TableName == "第六部分");
                        if (currTable != null)
                        {
                            StaticObj.WordTableCache.Remove(currTable);
                        }
                        StaticObj.WordTableCache.Add(resetTable);
                    }
                }
                // 补充公示
                else if (tb.Bookmark == "表-7-7-1" && prjCode != "6106020240808090MU8-2024FWQBG0161-M01-1")
                {
                    // These bookmark tests run after the name tests, so a table named, for
                    // example, "评判" with one of these bookmarks is still built.
                    continue;
                }
                // 补充公示
                else if (tb.Bookmark == "表-7-8-1" && prjCode != "6106020240808090MU8-2024FWQBG0161-M01-1")
                {
                    continue;
                }
                else
                {
                    // Any table not matched above is built generically, as in the full render.
                    var resetTable = FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase.GetNormalTable(tb, prjFileInfo);
                    if (resetTable != null)
                    {
                        resetTable.IsHideTable = IsTableHide(tb, prjFileInfo.ProjectInfoList);
                        if (resetTable.IsHideTable)
                        {
                            // When the table is hidden, the first project table whose TabRows
                            // compares equal with == to tb's is looked up and its rows cleared.
                            // This modifies the prjFileInfo passed in, not just the cache.
                            var finalTb = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.TabRows == tb.TabRows);
                            finalTb.TabRows.Clear();
                        }
                        // The hidden table is still added to the cache, carrying IsHideTable set
                        // to true.
                        StaticObj.WordTableCache.Add(resetTable);
                    }
                }
            }
        }
        #endregion
    }
}
