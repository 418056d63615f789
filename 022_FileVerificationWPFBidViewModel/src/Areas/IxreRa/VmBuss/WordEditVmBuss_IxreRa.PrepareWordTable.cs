/*
 * Builds the set of Word table models for one bid by clearing the shared StaticObj.WordTableCache
 * and refilling it from the bidder file's project tables. Each project table is matched to its
 * TableValidate entry. It is then either turned into a model at once by a type-specific builder or
 * held in one of seven group lists. After the scan, each non-empty group is passed as a whole to
 * an aggregate builder, so grouped models are appended after all single-table ones. With a null
 * tableIds every table is processed and an attachment table is appended last; otherwise only the
 * requested tables are processed, widened by a fixed set of four linked IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using Ciac.EbidFile;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common.Utils;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
        /// <summary>
        /// Rebuilds the cache rather than adding to it, so StaticObj.WordTableCache should be read
        /// only after this returns. A null tableIds means a full rebuild. An empty list takes the
        /// selective path, matches no tables and leaves the cache empty.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            #region --构建需检查的WordTable物理模型

            // Clearing comes before the null check, so a null prjFileInfo still leaves an empty
            // cache rather than models from an earlier bid.
            StaticObj.WordTableCache.Clear();
            StaticObj.WordTableCache.Clear();

            if (prjFileInfo == null)
                return;

            // These lists collect tables whose content is merged across several tables. They are
            // filled during the scan and used only after it, which is why aggregate models follow
            // all single-table models in the cache.
            List<ProjectTable> mydjzbTableList = new List<ProjectTable>();
            List<ProjectTable> zrjzsTableList = new List<ProjectTable>();
            List<ProjectTable> zrjzstdzyryTableList = new List<ProjectTable>();
            List<ProjectTable> bidderhzTableList = new List<ProjectTable>();
            List<ProjectTable> biddersumRyhzTableList = new List<ProjectTable>();
            List<ProjectTable> tbbjhzTableList = new List<ProjectTable>();
            List<ProjectTable> zxfjfwzjBjhzTableList = new List<ProjectTable>();

            // Shared by the plain-table and attachment branches; the special builders use their
            // own locals.
            WordDataTable wordTable;

            #region -- 生成投标文件的Word物理模型

            // Full pass: every entry of ProjectTableList is considered, in list order.
            if (tableIds == null)          // 生成全部
            {
                foreach (var tb in prjFileInfo.ProjectTableList)
                {
                    // Only the first TableValidate with a matching TableId is used. A project
                    // table with no validation entry is skipped and produces no model.
                    TableValidate tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(c => c.TableId == tb.ProjectTableId);
                    if (tableValidate != null)
                    {
                        // Branches are tested in order and the first match wins, with the three
                        // WordMark tests ahead of the BookMark tests. For example, a table with
                        // WordMark ZRJZS and BookMark 企业人员 goes to zrjzsTableList and never
                        // reaches bidderhzTableList.
                        if (tableValidate.WordMark == "MYDJZB")
                        {
                            mydjzbTableList.Add(tb);
                        }
                        else if (tableValidate.WordMark == "ZRJZS")
                        {
                            zrjzsTableList.Add(tb);
                        }
                        else if (tableValidate.WordMark == "ZRJZSTDZYRY")
                        {
                            zrjzstdzyryTableList.Add(tb);
                        }
                        else if (tableValidate.BookMark == "投标人组织设备")
                        {
                            biddersumRyhzTableList.Add(tb);
                        }
                        else if (tableValidate.BookMark == "企业人员")
                        {
                            bidderhzTableList.Add(tb);
                        }
                        else if (tableValidate.BookMark == "专职安全生产管理人员")
                        {
                            tbbjhzTableList.Add(tb);
                        }
                        else if (tableValidate.BookMark == "项目负责人")
                        {
                            zxfjfwzjBjhzTableList.Add(tb);
                        }
                        else
                        {
                            // 项目概况
                            if (tableValidate.Name == "项目概况说明")
                            {
                                var tableInfo = GetXmfxtzgsb(prjFileInfo, tb);
                                if (tableInfo != null)
                                {
                                    StaticObj.WordTableCache.Add(tableInfo);
                                }
                            }
                            else if (tableValidate.WordMark == "MYDJZB")  // 每页投标人法定代表人授权书主表提取
                            {
                                mydjzbTableList.Add(tb);
                                var tableInfo = GetMydjzbMainTable(tb, tableValidate, prjFileInfo.ValidateList);
                                if (tableInfo != null)
                                {
                                    StaticObj.WordTableCache.Add(tableInfo);
                                }
                            }
                            else if (tableValidate.BookMark == "投标文件编制人员") // 编标人明细表
                            {
                                var tableInfo = GetBjmxb(prjFileInfo, tb);
                                if (tableInfo != null)
                                {
                                    StaticObj.WordTableCache.Add(tableInfo);
                                }
                            }
                            else if (tableValidate.BookMark == "投标和有关人员承诺情况") // 编标人明细表
                            {
                                var tableInfo = GetBjmxb(prjFileInfo, tb);
                                if (tableInfo != null)
                                {
                                    StaticObj.WordTableCache.Add(tableInfo);
                                }
                            }
                            else if (tableValidate.BookMark == "在现场服务专家签字业绩表格") // 专现场服务专家签字业绩
                            {
                                // GetZxfjfwfbjmxb handles this bookmark on its own, one model per
                                // table.
                                var tableInfo = GetZxfjfwfbjmxb(prjFileInfo, tb);
                                if (tableInfo != null)
                                {
                                    StaticObj.WordTableCache.Add(tableInfo);
                                }
                            }
                            else if (tableValidate.BookMark == "其他非表格证书及业绩" || tableValidate.BookMark == "其他非表格证书") // 其他非表格证书
                            {
                                var tableInfo = GetQtfwfbjmxb(prjFileInfo, tb);
                                if (tableInfo != null)
                                {
                                    StaticObj.WordTableCache.Add(tableInfo);
                                }
                            }
                            else
                            {
                                // Fallback for any validated table that no named rule claims. A
                                // null result is dropped, so the cache holds only built models.
                                wordTable = GetNormalTable(tb, prjFileInfo);
                                if (wordTable != null)
                                {
                                    StaticObj.WordTableCache.Add(wordTable);
                                }
                            }
                        }
                    }
                }

                // 法定代表人身份证明 projectInfoList
                if (mydjzbTableList.Count > 0)
                {
                    // The same group yields two cache entries, one per key string:
                    // BidderFrAndDelegate first, then BidderFrZYAndDelegate.
                    var tableInfo = GetBidderSqrSituation(prjFileInfo, mydjzbTableList, prjFileInfo.ProjectInfoList, "BidderFrAndDelegate");
                    StaticObj.WordTableCache.Add(tableInfo);

                    tableInfo = GetBidderSqrSituation(prjFileInfo, mydjzbTableList, prjFileInfo.ProjectInfoList, "BidderFrZYAndDelegate");
                    StaticObj.WordTableCache.Add(tableInfo);
                }
                // 正/副件编制因地制宜
                if (zrjzsTableList.Count > 0)
                {
                    // All ZRJZS tables are merged into a single model keyed ZRJZS.
                    var tableInfo = GetZrjzsSqrSituation(prjFileInfo, zrjzsTableList, prjFileInfo.ProjectInfoList, "ZRJZS");
                    StaticObj.WordTableCache.Add(tableInfo);
                }

                // 监理范围人员施工单位主要岗位人员情况
                if (zrjzstdzyryTableList.Count > 0)
                {
                    // ZRJZSTDZYRY tables likewise become one merged model under their own key.
                    var tableInfo = GetZrjzstdzyrySqrSituation(prjFileInfo, zrjzstdzyryTableList, prjFileInfo.ProjectInfoList, "ZRJZSTDZYRY");
                    StaticObj.WordTableCache.Add(tableInfo);
                }

                // 投标人组织设备汇总表
                if (biddersumRyhzTableList.Count > 0)
                {
                    // GetBiddersumRyhzTable serves two groups, told apart only by the bookmark
                    // string passed in. Here and in the three groups below, a null result adds
                    // nothing.
                    var tableInfo = GetBiddersumRyhzTable(prjFileInfo, biddersumRyhzTableList, "投标人组织设备");
                    if (tableInfo != null)
                    {
                        StaticObj.WordTableCache.Add(tableInfo);
                    }
                }

                // 投标人/企业人员汇总表
                if (bidderhzTableList.Count > 0)
                {
                    var tableInfo = GetBiddersumRyhzTable(prjFileInfo, bidderhzTableList, "企业人员");
                    if (tableInfo != null)
                    {
                        StaticObj.WordTableCache.Add(tableInfo);
                    }
                }

                // 投标保及安全生产管理人员
                if (tbbjhzTableList.Count > 0)
                {
                    // GetTbbjhzTable likewise serves both the 专职安全生产管理人员 and 项目负责人 groups, keyed
                    // by its string argument.
                    var tableInfo = GetTbbjhzTable(prjFileInfo, tbbjhzTableList, "专职安全生产管理人员");
                    if (tableInfo != null)
                    {
                        StaticObj.WordTableCache.Add(tableInfo);
                    }
                }

                // 项目负责人
                if (zxfjfwzjBjhzTableList.Count > 0)
                {
                    var tableInfo = GetTbbjhzTable(prjFileInfo, zxfjfwzjBjhzTableList, "项目负责人");
                    if (tableInfo != null)
                    {
                        StaticObj.WordTableCache.Add(tableInfo);
                    }
                }

                // 附件
                wordTable = GetAttachFileTable(prjFileInfo, "");
                if (wordTable != null)
                {
                    StaticObj.WordTableCache.Add(wordTable);
                }
            }
            else   // 生成重点
            {
                // Fixed IDs of four linked tables. Requesting any one of them pulls in all four,
                // so they are processed together.
                List<string> bidderTableIds = new List<string>(){ "1c8b66379f0a43ae8b00db9db7f7e331", "14de8277583a4a2e88301c72aa53f674", "a890ebd6063f405fb9c796b397452a28", "66ad67d4b4fb4deb932a0d6dcb962364"};

                if (tableIds.Any(a => bidderTableIds.Contains(a)))
                {
                    // For example, a tableIds holding one unrelated ID plus the second fixed ID
                    // becomes that unrelated ID plus all four fixed IDs. A list containing none of
                    // the four is left unchanged.
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }

                // Iteration follows ProjectTableList order, not tableIds order. Requested IDs with
                // no matching project table are ignored.
                foreach (var tb in prjFileInfo.ProjectTableList.Where(a => tableIds.Contains(a.ProjectTableId)))
                {
                    // The classification from here to the aggregate step mirrors the full pass
                    // above, so a change to one branch needs the same change in the other.
                    TableValidate tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(c => c.TableId == tb.ProjectTableId);
                    if (tableValidate != null)
                    {
                        if (tableValidate.WordMark == "MYDJZB")
                        {
                            mydjzbTableList.Add(tb);
                        }
                        else if (tableValidate.WordMark == "ZRJZS")
                        {
                            zrjzsTableList.Add(tb);
                        }
                        else if (tableValidate.WordMark == "ZRJZSTDZYRY")
                        {
                            zrjzstdzyryTableList.Add(tb);
                        }
                        else if (tableValidate.BookMark == "投标人组织设备")
                        {
                            biddersumRyhzTableList.Add(tb);
                        }
                        else if (tableValidate.BookMark == "企业人员")
                        {
                            bidderhzTableList.Add(tb);
                        }
                        else if (tableValidate.BookMark == "专职安全生产管理人员")
                        {
                            tbbjhzTableList.Add(tb);
                        }
                        else if (tableValidate.BookMark == "项目负责人")
                        {
                            zxfjfwzjBjhzTableList.Add(tb);
                        }
                        else
                        {
                            // 项目概况
                            if (tableValidate.Name == "项目概况说明")
                            {
                                var tableInfo = GetXmfxtzgsb(prjFileInfo, tb);
                                if (tableInfo != null)
                                {
                                    StaticObj.WordTableCache.Add(tableInfo);
                                }
                            }
                            else if (tableValidate.WordMark == "MYDJZB")  // 每页投标人法定代表人授权书主表提取
                            {
                                mydjzbTableList.Add(tb);
                                var tableInfo = GetMydjzbMainTable(tb, tableValidate, prjFileInfo.ValidateList);
                                if (tableInfo != null)
                                {
                                    StaticObj.WordTableCache.Add(tableInfo);
                                }
                            }
                            else if (tableValidate.BookMark == "投标文件编制人员") // 编标人明细表
                            {
                                var tableInfo = GetBjmxb(prjFileInfo, tb);
                                if (tableInfo != null)
                                {
                                    StaticObj.WordTableCache.Add(tableInfo);
                                }
                            }
                            else if (tableValidate.BookMark == "投标和有关人员承诺情况") // 编标人明细表
                            {
                                var tableInfo = GetBjmxb(prjFileInfo, tb);
                                if (tableInfo != null)
                                {
                                    StaticObj.WordTableCache.Add(tableInfo);
                                }
                            }
                            else if (tableValidate.BookMark == "在现场服务专家签字业绩表格") // 专现场服务专家签字业绩
                            {
                                var tableInfo = GetZxfjfwfbjmxb(prjFileInfo, tb);
                                if (tableInfo != null)
                                {
                                    StaticObj.WordTableCache.Add(tableInfo);
                                }
                            }
                            else if (tableValidate.BookMark == "其他非表格证书及业绩" || tableValidate.BookMark == "其他非表格证书") // 其他非表格证书
                            {
                                var tableInfo = GetQtfwfbjmxb(prjFileInfo, tb);
                                if (tableInfo != null)
                                {
                                    StaticObj.WordTableCache.Add(tableInfo);
                                }
                            }
                            else
                            {
                                wordTable = GetNormalTable(tb, prjFileInfo);
                                if (wordTable != null)
                                {
                                    StaticObj.WordTableCache.Add(wordTable);
                                }
                            }
                        }
                    }
                }

                // 法定代表人身份证明 projectInfoList
                if (mydjzbTableList.Count > 0)
                {
                    var tableInfo = GetBidderSqrSituation(prjFileInfo, mydjzbTableList, prjFileInfo.ProjectInfoList, "BidderFrAndDelegate");
                    StaticObj.WordTableCache.Add(tableInfo);

                    tableInfo = GetBidderSqrSituation(prjFileInfo, mydjzbTableList, prjFileInfo.ProjectInfoList, "BidderFrZYAndDelegate");
                    StaticObj.WordTableCache.Add(tableInfo);
                }
                // 正/副件编制因地制宜
                if (zrjzsTableList.Count > 0)
                {
                    var tableInfo = GetZrjzsSqrSituation(prjFileInfo, zrjzsTableList, prjFileInfo.ProjectInfoList, "ZRJZS");
                    StaticObj.WordTableCache.Add(tableInfo);
                }

                // 监理范围人员施工单位主要岗位人员情况
                if (zrjzstdzyryTableList.Count > 0)
                {
                    var tableInfo = GetZrjzstdzyrySqrSituation(prjFileInfo, zrjzstdzyryTableList, prjFileInfo.ProjectInfoList, "ZRJZSTDZYRY");
                    StaticObj.WordTableCache.Add(tableInfo);
                }

                // 投标人组织设备汇总表
                if (biddersumRyhzTableList.Count > 0)
                {
                    var tableInfo = GetBiddersumRyhzTable(prjFileInfo, biddersumRyhzTableList, "投标人组织设备");
                    if (tableInfo != null)
                    {
                        StaticObj.WordTableCache.Add(tableInfo);
                    }
                }

                // 投标人/企业人员汇总表
                if (bidderhzTableList.Count > 0)
                {
                    var tableInfo = GetBiddersumRyhzTable(prjFileInfo, bidderhzTableList, "企业人员");
                    if (tableInfo != null)
                    {
                        StaticObj.WordTableCache.Add(tableInfo);
                    }
                }

                // 投标保及安全生产管理人员
                if (tbbjhzTableList.Count > 0)
                {
                    var tableInfo = GetTbbjhzTable(prjFileInfo, tbbjhzTableList, "专职安全生产管理人员");
                    if (tableInfo != null)
                    {
                        StaticObj.WordTableCache.Add(tableInfo);
                    }
                }

                // 项目负责人
                if (zxfjfwzjBjhzTableList.Count > 0)
                {
                    // No attachment table follows in this path, so a selective rebuild leaves the
                    // cache without one.
                    var tableInfo = GetTbbjhzTable(prjFileInfo, zxfjfwzjBjhzTableList, "项目负责人");
                    if (tableInfo != null)
                    {
                        StaticObj.WordTableCache.Add(tableInfo);
                    }
                }
            }

            #endregion

            #endregion
        }

    }
}
