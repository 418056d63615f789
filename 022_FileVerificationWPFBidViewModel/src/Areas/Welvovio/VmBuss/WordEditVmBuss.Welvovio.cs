/*
 * Fills the shared StaticObj.WordTableCache with Word tables taken from one bidder file.
 * PrepareWordTable clears the cache, then looks up each project table in TableValidateList by word
 * mark, bookmark or XML name. The match decides which extraction helper builds the cache entry.
 * Bidder-information tables and seal-unit tables are not built inside the loop: they are gathered
 * first and built together afterwards. With no tableIds, every table is processed, the attachment
 * table is added, and the method returns. With tableIds, only the listed tables are processed, and
 * the bid price table is always rebuilt at the end.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio : WordeEditVmBussBase
    {
        #region 编制word表格

        /// <summary>
        ///  编制word表格 默认不给tableIds赋值
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<String> tableIds = null)
        {
            // The cache is cleared before the null check, so a null prjFileInfo leaves the cache
            // empty instead of holding tables from the previous file.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
                return;

            //投标人信息和投标人印章单位单独提取，其他的正常提取
            List<ProjectTable> bidderSqrTableLst = new List<ProjectTable>();
            // These two lists hold matched tables until the loop ends. Each list is then passed to
            // its helper in one call, so the result combines all the collected tables.
            List<ProjectTable> cymdTableLst = new List<ProjectTable>();

            // Full-extraction mode. This branch returns early, so it never reaches the bid price
            // replacement at the end of the method.
            if (tableIds == null)
            {
                foreach (var tb in prjFileInfo.ProjectTableList)
                {
                    //不能直接判断表格标注的名字，因为部分省甚至保存了很多乱七八糟的标注名，要和数据库里的对比着来判断
                    var sameMarkTable = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == tb.TableMark || t.BookMark == tb.TableMark || t.Name == tb.XmlName);
                    if (sameMarkTable != null)
                    {
                        if (sameMarkTable.WordMark == "投标人信息")
                        {
                            bidderSqrTableLst.Add(tb);
                        }
                        else if (sameMarkTable.WordMark == "投标文件一致性偏离表")
                        {
                            // The consistency deviation table is used twice. It joins the deferred
                            // bidder list, and GetYzxpl also builds a separate table from it,
                            // checked against prjFileInfo.ValidateList.
                            bidderSqrTableLst.Add(tb);
                            WordDataTable yzxpltb = GetYzxpl(tb, sameMarkTable, prjFileInfo.ValidateList);
                            if (yzxpltb != null)
                            {
                                StaticObj.WordTableCache.Add(yzxpltb);
                            }
                        }
                        else if (sameMarkTable.BookMark == "投标人印单位")
                        {
                            cymdTableLst.Add(tb);
                        }
                        else if (sameMarkTable.BookMark == "开标记录")
                        {
                            // The bid price table is built from prjFileInfo alone; tb is not
                            // passed in. It is added without a null check, once for each table
                            // that matches this bookmark.
                            WordDataTable bidPriceTb = GetBidPriceTable(prjFileInfo);
                            StaticObj.WordTableCache.Add(bidPriceTb);
                        }
                        else if (sameMarkTable.Name == "项目分项投资估算表")
                        {
                            WordDataTable wordDataTable = GetXmfxtzgsb(prjFileInfo, tb);
                            if (wordDataTable != null)
                            {
                                StaticObj.WordTableCache.Add(wordDataTable);
                            }
                        }
                        else if (sameMarkTable.Name == "单位工程劳动力人工费表" || sameMarkTable.Name == "单位工程机械使用费表")
                        {
                            // GetVerticalTable can return several tables for one source table, so
                            // all of them are added with AddRange.
                            var verticalTableLst = GetVerticalTable(prjFileInfo, tb);
                            StaticObj.WordTableCache.AddRange(verticalTableLst);
                        }
                        else if (sameMarkTable.Name == "投标文件、电子投标文件扫描光盘要求及关联关系")
                        {
                            WordDataTable wordDataTable = GetTbghfl(prjFileInfo, tb);
                            if (wordDataTable != null)
                            {
                                StaticObj.WordTableCache.Add(wordDataTable);
                            }
                        }
                        else
                        {
                            WordDataTable wordDataTable = GetNormalTable(tb, prjFileInfo);
                            if (wordDataTable != null)
                            {
                                StaticObj.WordTableCache.Add(wordDataTable);
                            }
                        }
                    }
                }
                //将通讯录独立后，这部分表格的提取需要定制化
                if (bidderSqrTableLst.Count > 0)
                {
                    // This runs only when at least one bidder or deviation table was matched. It
                    // also receives ProjectInfoList, which the per-table helpers do not get.
                    var sqrTable = GetBidderSqrSituation(prjFileInfo, bidderSqrTableLst, prjFileInfo.ProjectInfoList, "投标人信息");
                    StaticObj.WordTableCache.AddRange(sqrTable);
                }

                if (cymdTableLst.Count > 0)
                {
                    // All seal-unit tables gathered in the loop produce a single cache entry,
                    // added without a null check.
                    var cymdTable = GetBidderCymdSituation(prjFileInfo, cymdTableLst, "投标人印单位");
                    StaticObj.WordTableCache.Add(cymdTable);
                }
                //文件附件表提取
                WordDataTable AttachFileTable = GetAttachFileTable(prjFileInfo, "");
                if (AttachFileTable != null)
                {
                    StaticObj.WordTableCache.Add(AttachFileTable);
                }
                return;
            }

            // These ids are treated as one group. If any requested id is in the group, the whole
            // group is added. Example: {"228", "300"} becomes {"228", "300", "257", "3х.7", "260",
            // "3х.8"}, so every related bidder table reaches the deferred bidder list together.
            List<String> bidderTableIds = new List<String> { "228", "257", "3х.7", "260", "3х.8" };
            if (tableIds.Any(t => bidderTableIds.Contains(t)))
            {
                tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
            }

            //投标人信息和投标人印章单位单独提取，其他的正常提取
            foreach (var tb in prjFileInfo.ProjectTableList.Where(t => tableIds.Contains(t.TableID)))
            {
                //不能直接判断表格标注的名字，因为部分省甚至保存了很多乱七八糟的标注名，要和数据库里的对比着来判断
                var sameMarkTable = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == tb.TableMark || t.BookMark == tb.TableMark || t.Name == tb.XmlName);
                if (sameMarkTable != null)
                {
                    if (sameMarkTable.WordMark == "投标人信息")
                    {
                        bidderSqrTableLst.Add(tb);
                    }
                    else if (sameMarkTable.WordMark == "投标文件一致性偏离表")
                    {
                        bidderSqrTableLst.Add(tb);
                        WordDataTable yzxpltb = GetYzxpl(tb, sameMarkTable, prjFileInfo.ValidateList);
                        if (yzxpltb != null)
                        {
                            StaticObj.WordTableCache.Add(yzxpltb);
                        }
                    }
                    else if (sameMarkTable.BookMark == "投标人印单位")
                    {
                        cymdTableLst.Add(tb);
                    }
                    else if (sameMarkTable.Name == "项目分项投资估算表")
                    {
                        WordDataTable wordDataTable = GetXmfxtzgsb(prjFileInfo, tb);
                        if (wordDataTable != null)
                        {
                            StaticObj.WordTableCache.Add(wordDataTable);
                        }
                    }
                    else if (sameMarkTable.Name == "单位工程劳动力人工费表" || sameMarkTable.Name == "单位工程机械使用费表")
                    {
                        var verticalTableLst = GetVerticalTable(prjFileInfo, tb);
                        StaticObj.WordTableCache.AddRange(verticalTableLst);
                    }
                    else if (sameMarkTable.Name == "投标文件、电子投标文件扫描光盘要求及关联关系")
                    {
                        WordDataTable wordDataTable = GetTbghfl(prjFileInfo, tb);
                        if (wordDataTable != null)
                        {
                            StaticObj.WordTableCache.Add(wordDataTable);
                        }
                    }
                    else
                    {
                        WordDataTable wordDataTable = GetNormalTable(tb, prjFileInfo);
                        if (wordDataTable != null)
                        {
                            StaticObj.WordTableCache.Add(wordDataTable);
                        }
                    }
                }
            }

            //将通讯录独立后，这部分表格的提取需要定制化
            if (bidderSqrTableLst.Count > 0)
            {
                var sqrTable = GetBidderSqrSituation(prjFileInfo, bidderSqrTableLst, prjFileInfo.ProjectInfoList, "投标人信息");
                StaticObj.WordTableCache.AddRange(sqrTable);
            }

            if (cymdTableLst.Count > 0)
            {
                var cymdTable = GetBidderCymdSituation(prjFileInfo, cymdTableLst, "投标人印单位");
                StaticObj.WordTableCache.Add(cymdTable);
            }
            //附加提取项 提取投标报价表
            var bidPriceTable = GetBidPriceTable(prjFileInfo);
            // Before the fresh bid price table is added, the first existing entry keyed 投标报价表 is
            // removed. This keeps the table from appearing twice when an earlier helper already
            // produced it.
            if (StaticObj.WordTableCache.Exists(t => t.TableKey == "投标报价表"))
            {
                var oldBidPriceTable = StaticObj.WordTableCache.FirstOrDefault(t => t.TableKey == "投标报价表");
                StaticObj.WordTableCache.Remove(oldBidPriceTable);
            }
            StaticObj.WordTableCache.Add(bidPriceTable);
        }
        #endregion
    }
}
