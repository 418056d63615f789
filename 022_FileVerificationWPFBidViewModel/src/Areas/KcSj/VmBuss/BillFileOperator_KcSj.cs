/*
 * Builds the list of fields to check against a bill file, and writes totals and names taken from a
 * parsed bill back into a bidder's project data. PrepareCheckBillFileDataList takes the project
 * entries that carry a check relation name and adds a fixed bidder-company entry, with every item
 * starting out unmatched. UpdateDataFromTbqd changes prjFileInfo in place. It copies each total
 * from the detail object into the project entry flagged for it. When mismatch items are passed in,
 * it also overwrites the project name, construction unit and bidder name, both in the entry list
 * and in two named tables. Both methods are static and share no state.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    /// <summary>
    /// Holds no fields, so each call works only on the objects passed to it.
    /// </summary>
    public class BillFileOperator_KcSj
    {
        #region 解析成员 - 成员方法

        /// <summary>
        ///  组装一个要检查的列表
        /// </summary>
        public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(BidderFileInfo prjFile, String bidCompanyName)
        {
            // The result is never null: even when prjFile is null it holds the single
            // bidder-company entry.
            List<CheckBillFileDataInfo> Result = new List<CheckBillFileDataInfo>();

            // 工程名称， 建设单位
            if (prjFile != null && prjFile.ProjectInfoList != null)
            {
                // Entries whose CheckBillRelationName is null or empty are dropped, and the rest
                // keep their list order.
                List<ProjectNumberInfo> projectInfoList = prjFile.ProjectInfoList.Where(t => !string.IsNullOrEmpty(t.CheckBillRelationName)).ToList();
                if (projectInfoList != null && projectInfoList.Count > 0)
                {
                    foreach (ProjectNumberInfo matchNumberInfo in projectInfoList)
                    {
                        // ContentInFxzb starts empty to hold the compared value, and IsMatch is
                        // the string "false", not a bool.
                        Result.Add(new CheckBillFileDataInfo()
                        {
                            Name = matchNumberInfo.Name,
                            CheckBillRelationName = matchNumberInfo.CheckBillRelationName,
                            IsCheckBillOfBeforeImporting = matchNumberInfo.IsCheckBillOfBeforeImporting,
                            Content = matchNumberInfo.Value,
                            ContentInFxzb = "",
                            IsMatch = "false",
                            ForeGroundColor = "Black"
                        });
                    }
                }
            }

            // 投标人单位
            Result.Add(new CheckBillFileDataInfo()
            {
                Name = "投标单位",
                CheckBillRelationName = "MingChen_TouBiaoDanWei",
                IsCheckBillOfBeforeImporting = true,
                Content = bidCompanyName,
                ContentInFxzb = "",
                IsMatch = "false",
                ForeGroundColor = "Black"
            }); ;

            // Example: three project entries, of which two have relation names, give three items
            // in total, with the bidder-company entry last.
            return Result;
        }

        /// <summary>
        ///  开标一览表： 分部分项、措施项目、其他项目 （合计部分）
        /// </summary>
        public static void UpdateDataFromTbqd(BidderFileInfo prjFileInfo, BillFileTbqdDetailInfo detailInfo, List<CheckBillFileDataInfo> notMathchInfos = null)
        {
            #region 投标汇总信息

            // If ProjectInfoList is null, the ?. yields null and the total is skipped. Only the
            // first flagged entry is updated, so any further entries with the same flag keep their
            // old values. prjFileInfo and detailInfo themselves must not be null.
            ProjectNumberInfo projectNumberInfoOfFenBuFenXiangTotal = prjFileInfo.ProjectInfoList?.FirstOrDefault(p => p.IsFenBuFenXiangTotal);
            if (projectNumberInfoOfFenBuFenXiangTotal != null)
            {
                // ToString formats the number with the current culture, so the stored text can
                // differ between machines.
                projectNumberInfoOfFenBuFenXiangTotal.Value = detailInfo.FenBuFenXiangTotal.ToString();
            }

            ProjectNumberInfo projectNumberInfoOfCuoShiTotal = prjFileInfo.ProjectInfoList?.FirstOrDefault(p => p.IsCuoShiTotal);
            if (projectNumberInfoOfCuoShiTotal != null)
            {
                projectNumberInfoOfCuoShiTotal.Value = detailInfo.CuoShiTotal.ToString();
            }

            ProjectNumberInfo projectNumberInfoOfQiTaTotal = prjFileInfo.ProjectInfoList?.FirstOrDefault(p => p.IsQiTaTotal);
            if (projectNumberInfoOfQiTaTotal != null)
            {
                projectNumberInfoOfQiTaTotal.Value = detailInfo.QiTaTotal.ToString();
            }

            ProjectNumberInfo projectNumberInfoOfGuiFeiTotal = prjFileInfo.ProjectInfoList?.FirstOrDefault(p => p.IsGuiFeiTotal);
            if (projectNumberInfoOfGuiFeiTotal != null)
            {
                projectNumberInfoOfGuiFeiTotal.Value = detailInfo.GuiFeiTotal.ToString();
            }

            ProjectNumberInfo projectNumberInfoOfZengZhiShuiTotal = prjFileInfo.ProjectInfoList?.FirstOrDefault(p => p.IsZengZhiShuiTotal);
            if (projectNumberInfoOfZengZhiShuiTotal != null)
            {
                projectNumberInfoOfZengZhiShuiTotal.Value = detailInfo.ZengZhiShuiTotal.ToString();
            }

            ProjectNumberInfo projectNumberInfoOfTouBiaoZongBaoJia = prjFileInfo.ProjectInfoList?.FirstOrDefault(p => p.IsTouBiaoZongBaoJia);
            if (projectNumberInfoOfTouBiaoZongBaoJia != null)
            {
                // The same Total fills both the numeric total and, below, its written-out form.
                projectNumberInfoOfTouBiaoZongBaoJia.Value = detailInfo.Total.ToString();
            }
            ProjectNumberInfo projectNumberInfoOfTouBiaoZongBaoJiaDaXie = prjFileInfo.ProjectInfoList?.FirstOrDefault(p => p.IsTouBiaoZongBaoJiaDaXie);
            if (projectNumberInfoOfTouBiaoZongBaoJiaDaXie != null)
            {
                // Multiplying by 1d turns Total into a double before formatting, so MoneyToChinese
                // receives double's text form of the amount.
                projectNumberInfoOfTouBiaoZongBaoJiaDaXie.Value = Helper.MoneyToChinese((detailInfo.Total * 1d).ToString());
            }

            ProjectNumberInfo projectNumberInfoOfFangHuWenMingCuoShiFei = prjFileInfo.ProjectInfoList?.FirstOrDefault(p => p.IsFangHuWenMingCuoShiFei);
            if (projectNumberInfoOfFangHuWenMingCuoShiFei != null)
            {
                projectNumberInfoOfFangHuWenMingCuoShiFei.Value = detailInfo.FangHuWenMingCuoShiTotal.ToString();
            }

            ProjectNumberInfo projectNumberInfoOfSheHuiBaoXianFei = prjFileInfo.ProjectInfoList?.FirstOrDefault(p => p.IsSheHuiBaoXianFei);
            if (projectNumberInfoOfSheHuiBaoXianFei != null)
            {
                projectNumberInfoOfSheHuiBaoXianFei.Value = detailInfo.SheHuiBaoXianFei.ToString();
            }

            #endregion 投标汇总信息

            #region 差异化处理

            // With a null or empty mismatch list the whole section is skipped, but the totals
            // above have already been written.
            if (notMathchInfos != null && notMathchInfos.Count > 0)
            {
                // 只更新 投标报价汇总表 中的标签段值
                var tbbj = notMathchInfos.Where(x => (x.Name == "投标报价汇总表.工程名称"))?.Select(x => x.ContentInFxzb)?.FirstOrDefault();
                // Each lookup takes ContentInFxzb from the first item with exactly that name, and
                // yields null when there is no such item.
                var jsdw = notMathchInfos.Where(x => (x.Name == "投标报价汇总表.建设单位"))?.Select(x => x.ContentInFxzb)?.FirstOrDefault();
                var tbr = notMathchInfos.Where(x => (x.Name == "投标报价汇总表.投标人名称"))?.Select(x => x.ContentInFxzb)?.FirstOrDefault();

                // A null or empty value leaves the existing entry unchanged.
                if (!string.IsNullOrEmpty(tbbj))
                {
                    // Unlike the totals above, this branch requires ProjectInfoList to be
                    // non-null.
                    var matchNumberInfo_TouBiaoZhiJia = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "投标报价汇总表.工程名称");
                    if (matchNumberInfo_TouBiaoZhiJia != null)
                    {
                        matchNumberInfo_TouBiaoZhiJia.Value = tbbj;
                    }
                }

                if (!string.IsNullOrEmpty(jsdw))
                {
                    var matchNumberInfo_ZhaoBiaoKongZhiJia = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "投标报价汇总表.建设单位");
                    if (matchNumberInfo_ZhaoBiaoKongZhiJia != null)
                    {
                        matchNumberInfo_ZhaoBiaoKongZhiJia.Value = jsdw;
                    }
                }

                if (!string.IsNullOrEmpty(tbr))
                {
                    var matchNumberInfo_HeReZhaoBiaoJia = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "投标报价汇总表.投标人名称");
                    if (matchNumberInfo_HeReZhaoBiaoJia != null)
                    {
                        matchNumberInfo_HeReZhaoBiaoJia.Value = tbr;
                    }
                }

                // ProjectTableList must be non-null here. All table updates below, including the
                // one for 投标报价汇总表, run only when a 开标一览表 table exists.
                if (prjFileInfo.ProjectTableList.Any(t => t.Name == "开标一览表"))
                {
                    // First cannot throw here, because Any has just confirmed the table exists.
                    // Each row's TabRows.Values holds its cells.
                    foreach (ProjectSpecializedRowInfo row in prjFileInfo.ProjectTableList.First(x => x.Name == "开标一览表").TabRows)
                    {
                        // 根据 工程名称 来更新
                        if (!string.IsNullOrEmpty(tbbj))
                        {
                            // A row is targeted only while its 工程名称 cell still holds the bare
                            // label text. That cell becomes the name plus a trailing space; for
                            // example, tbbj "A" gives "A ". After that the label no longer
                            // matches, so a repeat call does not rewrite it.
                            if (row.TabRows.Values.Any(x => x.Name == "工程名称" && x.Value == "工程名称"))
                            {
                                var c1 = row.TabRows.Values.FirstOrDefault(x => x.Name == "工程名称");
                                // The inequality check skips the assignment when the cell already
                                // holds the target text.
                                if (c1 != null && c1.Value != tbbj + " ")
                                {
                                    c1.Value = tbbj + " ";
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(jsdw))
                        {
                            // The condition is the same label test as for 工程名称, applied to the
                            // 建设单位 cell.
                            if (row.TabRows.Values.Any(x => x.Name == "建设单位" && x.Value == "建设单位"))
                            {
                                var c2 = row.TabRows.Values.FirstOrDefault(x => x.Name == "建设单位");
                                if (c2 != null && c2.Value != "建设单位：" + jsdw)
                                {
                                    // Here the stored value keeps the label as a prefix with a
                                    // full-width colon, giving for example "建设单位：X".
                                    c2.Value = "建设单位：" + jsdw;
                                }
                            }
                        }
                    }

                    // This separate pass acts only on the first row whose 建设单位 cell still holds
                    // the bare label. It writes plain values with no label prefix into that one
                    // row.
                    var ssGCZJX = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == "开标一览表");
                    if (ssGCZJX != null)
                    {
                        // The bidder name is written to the 投标人名称 cell of this same row, so both
                        // values must sit in one row to be updated.
                        var table = ssGCZJX.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(m => m.Name == "建设单位" && m.Value == "建设单位"));
                        if (table != null)
                        {
                            if (!string.IsNullOrEmpty(jsdw))
                            {
                                var matchCell = table.TabRows.Values.FirstOrDefault(x => x.Name == "建设单位");
                                // The value is written only when it differs from the current cell
                                // text.
                                if (matchCell != null && matchCell.Value != jsdw)
                                {
                                    matchCell.Value = jsdw;
                                }
                            }

                            if (!string.IsNullOrEmpty(tbr))
                            {
                                var matchCell = table.TabRows.Values.FirstOrDefault(x => x.Name == "投标人名称");
                                if (matchCell != null && matchCell.Value != tbr)
                                {
                                    matchCell.Value = tbr;
                                }
                            }
                        }
                    }

                    // The loop above never edits 投标报价汇总表, so its label cell is found here exactly
                    // as the file stored it.
                    ssGCZJX = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == "投标报价汇总表");
                    if (ssGCZJX != null)
                    {
                        // The row is chosen the same way as for 开标一览表: the first row whose 建设单位
                        // cell still holds the bare label.
                        var table = ssGCZJX.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(m => m.Name == "建设单位" && m.Value == "建设单位"));
                        if (table != null)
                        {
                            if (!string.IsNullOrEmpty(jsdw))
                            {
                                var matchCell = table.TabRows.Values.FirstOrDefault(x => x.Name == "建设单位");
                                if (matchCell != null && matchCell.Value != jsdw)
                                {
                                    matchCell.Value = jsdw;
                                }
                            }

                            if (!string.IsNullOrEmpty(tbr))
                            {
                                // The 投标人名称 cell is looked up only in the chosen row, and rows
                                // without one are left unchanged.
                                var matchCell = table.TabRows.Values.FirstOrDefault(x => x.Name == "投标人名称");
                                if (matchCell != null && matchCell.Value != tbr)
                                {
                                    matchCell.Value = tbr;
                                }
                            }
                        }
                    }
                }
            }

            #endregion 差异化处理
        }

        #endregion 解析成员 - 成员方法
    }
}
