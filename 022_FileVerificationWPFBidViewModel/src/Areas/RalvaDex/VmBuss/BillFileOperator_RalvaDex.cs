/*
 * Reads a bid bill XML file, checks some of its fields against values already held for the
 * project, and copies its cost totals back into the project data. PrepareCheckBillFileDataList
 * builds the check list from the project's entries. GetBidderBillDataFromBillTbqd then loads the
 * XML. It fills and flags that list in place and returns the totals in a BillFileTbqdDetailInfo.
 * UpdateDataFromTbqd takes that detail object and writes each total into the flagged
 * ProjectNumberInfo entries. Optionally it also pushes three named values into the project's
 * tables. The class keeps no state, so the caller must pass the list and the detail object from
 * one step to the next in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    /// <summary>
    /// Holds only static methods; every piece of data is passed in by the caller and changed in
    /// place.
    /// </summary>
    public class BillFileOperator_RalvaDex
    {
        #region ----报价文件处理----
        /// <summary>
        /// 分建市政 - 从标清单文件从读取数据
        /// </summary>
        /// <param name="billZbqdPath"></param>
        public static bool GetBidderBillDataFromBillTbqd(string billZbqdPath
            , ref List<CheckBillFileDataInfo> checkBillFxzbDataList
            , out BillFileTbqdDetailInfo detailInfo)
        {
            // The out parameter is set first so it is assigned on every return path; on a false
            // return it may already hold totals or list updates made before the failing section.
            detailInfo = new BillFileTbqdDetailInfo();
            bool bSuccess = false;
            try
            {
                XElement xRoot = XElement.Load(billZbqdPath);
                if (xRoot != null)
                {
                    // Three child sections of this element must all exist (Kijohoho, the 内訳書Kome
                    // row and Kingaku), or the method returns false at the first one that is
                    // missing.
                    XElement xIsanhe = xRoot.Element(KeyHelper.ShhyjOwxdProjectIchiran);
                    if (xIsanhe != null)
                    {
                        // 获取工程名称
                        if (xIsanhe.Element(KeyHelper.ShhyjOwxdKijohoho) != null)
                        {
                            // This reads the same element as
                            // xIsanhe.Element(KeyHelper.ShhyjOwxdKijohoho) in the check just
                            // above.
                            XElement xKijohoho = xRoot.Element(KeyHelper.ShhyjOwxdProjectIchiran).Element(KeyHelper.ShhyjOwxdKijohoho);
                            //工程名称
                            detailInfo.ProjectName = xKijohoho.Element("ProjectName") != null ? xKijohoho.Element("ProjectName").Value : string.Empty;
                            //检查复核表中数据
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                // Each check entry is matched to a child element named by its
                                // CheckBillRelationName. Entries with no such child keep the
                                // values set by PrepareCheckBillFileDataList, which are empty file
                                // content and a check mark.
                                foreach (CheckBillFileDataInfo info in checkBillFxzbDataList)
                                {
                                    if (xKijohoho.Element(info.CheckBillRelationName) != null)
                                    {
                                        // The comparison is an exact, case-sensitive string
                                        // compare of the project value against the file value. A
                                        // difference marks the entry with X in red, and equal
                                        // values leave the current mark as it is.
                                        info.ContentInFxzb = xKijohoho.Element(info.CheckBillRelationName).Value;
                                        //以报价文件为准
                                        if (info.Content != info.ContentInFxzb)
                                        {
                                            info.IsMatch = SpecialChar.SpecialCharX;
                                            info.ForeGroundColor = GlobalVar.Color_Red;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without the Kijohoho section nothing is read: detailInfo stays at
                            // its defaults and the list is untouched.
                            return false;
                        }
                        // 内訳書
                        if (xIsanhe.Element(KeyHelper.ShhyjOwxdTenkenshoNaiyakushobunRow) != null && xIsanhe.Element(KeyHelper.ShhyjOwxdTenkenshoNaiyakushobunRow).Element("内訳書Kome") != null)
                        {
                            XElement xNaiyakushobun = xIsanhe.Element(KeyHelper.ShhyjOwxdTenkenshoNaiyakushobunRow).Element("内訳書Kome");
                            //检查复核表中数据
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                // This second pass runs over the same list. An entry found in both
                                // sections ends with ContentInFxzb from this section, but an X set
                                // in the first pass is never cleared here.
                                foreach (CheckBillFileDataInfo info in checkBillFxzbDataList)
                                {
                                    if (xNaiyakushobun.Element(info.CheckBillRelationName) != null)
                                    {
                                        info.ContentInFxzb = xNaiyakushobun.Element(info.CheckBillRelationName).Value;
                                        //以报价文件为准
                                        if (info.Content != info.ContentInFxzb)
                                        {
                                            info.IsMatch = SpecialChar.SpecialCharX;
                                            info.ForeGroundColor = GlobalVar.Color_Red;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // By this point the list may already have been changed by the first
                            // pass, even though the result is false.
                            return false;
                        }

                        if (xIsanhe.Element(KeyHelper.ShhyjOwxdKingaku) != null)
                        {
                            // The Kingaku element carries the totals as attributes. Its child
                            // elements are read further down for the SheHuiBaoXianFei amount.
                            XElement xkingaku = xIsanhe.Element(KeyHelper.ShhyjOwxdKingaku);
                            detailInfo.FenBuFenXiangTotal = xkingaku.Attribute(KeyHelper.ShhyjOwxdSetsumeiFenbuFenshoTotal) != null ? Math.Round(Convert.ToDouble(xkingaku.Attribute(KeyHelper.ShhyjOwxdSetsumeiFenbuFenshoTotal).Value) / 1.0, 2) : 0.0;
                            detailInfo.CuoShiTotal = xkingaku.Attribute(KeyHelper.ShhyjOwxdSetsumeiCuosiheiTotal) != null ? Math.Round(Convert.ToDouble(xkingaku.Attribute(KeyHelper.ShhyjOwxdSetsumeiCuosiheiTotal).Value) / 1.0, 2) : 0.0;
                            detailInfo.QiTaTotal = xkingaku.Attribute(KeyHelper.ShhyjOwxdSetsumeiTashoTotal) != null ? Math.Round(Convert.ToDouble(xkingaku.Attribute(KeyHelper.ShhyjOwxdSetsumeiTashoTotal).Value) / 1.0, 2) : 0.0;
                            detailInfo.GuiFeiTotal = xkingaku.Attribute(KeyHelper.ShhyjOwxdSetsumeiKeihiTotal) != null ? Math.Round(Convert.ToDouble(xkingaku.Attribute(KeyHelper.ShhyjOwxdSetsumeiKeihiTotal).Value) / 1.0, 2) : 0.0;
                            // 本工事価格
                            if (xkingaku.Attribute(KeyHelper.ShhyjOwxdHonkojiKakakuZouzeiOkane) != null)
                            {
                                // Two alternative attribute names are accepted; when both are
                                // present the first one wins.
                                detailInfo.ZengZhiShuiTotal = Math.Round(Convert.ToDouble(xkingaku.Attribute(KeyHelper.ShhyjOwxdHonkojiKakakuZouzeiOkane).Value) / 1.0, 2);
                            }
                            else if (xkingaku.Attribute(KeyHelper.ShhyjOwxdHonngoujyallKakakuSyouzei) != null)
                            {
                                detailInfo.ZengZhiShuiTotal = Math.Round(Convert.ToDouble(xkingaku.Attribute(KeyHelper.ShhyjOwxdHonngoujyallKakakuSyouzei).Value) / 1.0, 2);
                            }
                            else
                            {
                                detailInfo.ZengZhiShuiTotal = 0.0;
                            }
                            // 工事雇用的件数
                            string total = xkingaku.Attribute(KeyHelper.ShhyjOwxdKojikoyohenoShiryo) != null ? xkingaku.Attribute(KeyHelper.ShhyjOwxdKojikoyohenoShiryo).Value : "0";
                            detailInfo.Total = Math.Round(Convert.ToDouble(total) / 1.0, 2);
                            //防护文明措施费合计：现场経費　防护文明経費
                            if (xkingaku.Attribute(KeyHelper.ShhyjOwxdGenbakeihi_BobuniKeihijo_cost) != null)
                            {
                                // As with ZengZhiShuiTotal, the first of two attribute names found
                                // is used, with 0.0 if neither exists.
                                detailInfo.FangHuWenMingCuoShiTotal = Math.Round(Convert.ToDouble(xkingaku.Attribute(KeyHelper.ShhyjOwxdGenbakeihi_BobuniKeihijo_cost).Value) / 1.0, 2);
                            }
                            else if (xkingaku.Attribute(KeyHelper.ShhyjOwxdGenBkeihi_BobuniKeihijo_cost) != null)
                            {
                                detailInfo.FangHuWenMingCuoShiTotal = Math.Round(Convert.ToDouble(xkingaku.Attribute(KeyHelper.ShhyjOwxdGenBkeihi_BobuniKeihijo_cost).Value) / 1.0, 2);
                            }
                            else
                            {
                                detailInfo.FangHuWenMingCuoShiTotal = 0.0;
                            }
                            // Elements returns an empty sequence rather than null, so the real
                            // gate is whether the KennsetsujinKumitateSyoukei child exists; the
                            // Count check below covers the empty case.
                            if (xIsanhe.Element(KeyHelper.ShhyjOwxdKingaku).Element(KeyHelper.ShhyjOwxdKennsetsujinKumitateSyoukei) != null && xIsanhe.Element(KeyHelper.ShhyjOwxdKingaku).Element(KeyHelper.ShhyjOwxdKennsetsujinKumitateSyoukei).Elements(KeyHelper.ShhyjOwxdShatoitakuKeihi) != null)
                            {
                                IList<XElement> lstShatoitakuKeihi = xIsanhe.Element(KeyHelper.ShhyjOwxdKingaku).Element(KeyHelper.ShhyjOwxdKennsetsujinKumitateSyoukei).Elements(KeyHelper.ShhyjOwxdShatoitakuKeihi).ToList();
                                if (lstShatoitakuKeihi != null && lstShatoitakuKeihi.Count > 0)
                                {
                                    // The amount is reset to 0.0 only when at least one
                                    // ShatoitakuKeihi element exists. The first element whose
                                    // Kubun equals ShhyjOwxdJigyoushaFutan supplies the value, and
                                    // the break ignores any later matches. If none match, the
                                    // amount stays 0.0.
                                    detailInfo.SheHuiBaoXianFei = 0.0;
                                    foreach (XElement x in lstShatoitakuKeihi)
                                    {
                                        if (x.Element(KeyHelper.ShhyjOwxdKubun) != null && x.Element(KeyHelper.ShhyjOwxdKubun).Value == KeyHelper.ShhyjOwxdJigyoushaFutan)
                                        {
                                            detailInfo.SheHuiBaoXianFei = x.Element(KeyHelper.ShhyjOwxdKingaKingK) != null ? Math.Round(Convert.ToDouble(x.Element(KeyHelper.ShhyjOwxdKingaKingK).Value) / 1.0, 2) : 0.0;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                // This line is reached only when the Kijohoho, 内訳書Kome and Kingaku sections were
                // all present and all values parsed.
                bSuccess = true;
            }
            catch (Exception ex)
            {
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// 从标清单cache文件从读取的数据
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="bidCompanyName"></param>
        public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(BidderFileInfo prjFile, string bidCompanyName)
        {
            // A null prjFile or a null ProjectInfoList still yields a list, holding only the fixed
            // entry added at the end.
            List<CheckBillFileDataInfo> checkBillFileDataList = new List<CheckBillFileDataInfo>();
            if (prjFile != null && prjFile.ProjectInfoList != null)
            {
                // Only project entries with a non-empty CheckBillRelationName take part in the
                // check, because that name selects the XML element to compare against.
                List<ProjectNumberInfo> infoLists = prjFile.ProjectInfoList.Where(t => !string.IsNullOrEmpty(t.CheckBillRelationName)).ToList();
                if (infoLists != null && infoLists.Count > 0)
                {
                    foreach (ProjectNumberInfo info in infoLists)
                    {
                        // Content holds the project's own value, which
                        // GetBidderBillDataFromBillTbqd later compares with the file value. Each
                        // entry starts as matching: empty file content, a check mark and black
                        // text.
                        checkBillFileDataList.Add(new CheckBillFileDataInfo()
                        {
                            Name = info.Name,
                            CheckBillRelationName = info.CheckBillRelationName,
                            IsCheckBillOfBeforeImporting = info.IsCheckBillOfBeforeImporting,
                            Content = info.Value,
                            ContentInFxzb = "",
                            IsMatch = SpecialChar.SpecialCharCheck,
                            ForeGroundColor = GlobalVar.Color_Black,
                        });
                    }
                }
            }
            //发包书-发包人
            checkBillFileDataList.Add(new CheckBillFileDataInfo()
            {
                Name = "発包人公印字(g)",
                CheckBillRelationName = "GyoushuName",
                IsCheckBillOfBeforeImporting = true,
                Content = bidCompanyName,
                ContentInFxzb = "",
                IsMatch = SpecialChar.SpecialCharCheck,
                ForeGroundColor = GlobalVar.Color_Black,
            });
            // The list always ends with the fixed GyoushuName entry, whose expected content is the
            // bidder company name passed in.
            return checkBillFileDataList;
        }


        /// <summary>
        /// 分建市政 - 从标清单文件从读取数据 & 从标清单cache文件从读取的数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public static void UpdateDataFromTbqd(BidderFileInfo prjFileInfo, BillFileTbqdDetailInfo detailInfo, List<CheckBillFileDataInfo> notMathchInfos = null)
        {
            //分・建市費用　本体
            ProjectNumberInfo prjnum = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsFenBuFenXiangTotal);
            // prjFileInfo itself must not be null. For each total, only the first entry with the
            // matching flag is updated, and a null ProjectInfoList just skips these updates.
            if (prjnum != null)
            {
                // Totals are written with double.ToString(), so 12345.68 becomes "12345.68" and
                // 0.0 becomes "0".
                prjnum.Value = detailInfo.FenBuFenXiangTotal.ToString();
            }
            //分・建市費用　本体の内 撤去　数量
            ProjectNumberInfo prjnum2 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsCuoShiTotal);
            if (prjnum2 != null)
            {
                prjnum2.Value = detailInfo.CuoShiTotal.ToString();
            }
            // 分・建市単価表　その他　数量
            ProjectNumberInfo prjnum3 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsQiTaTotal);
            if (prjnum3 != null)
            {
                prjnum3.Value = detailInfo.QiTaTotal.ToString();
            }
            //分・建市単価表　経費　数量
            ProjectNumberInfo prjnum4 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsGuiFeiTotal);
            if (prjnum4 != null)
            {
                prjnum4.Value = detailInfo.GuiFeiTotal.ToString();
            }
            //分・建市単価表「税」　単価
            //分・建市単価表「税」　金額
            ProjectNumberInfo prjnum5 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsZengZhiShuiTotal);
            if (prjnum5 != null)
            {
                prjnum5.Value = detailInfo.ZengZhiShuiTotal.ToString();
            }
            //工事価格提出の件数
            ProjectNumberInfo prjnum7 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsTouBiaoZongBaoJia);
            if (prjnum7 != null)
            {
                prjnum7.Value = detailInfo.Total.ToString();
            }
            //工事価格
            ProjectNumberInfo prjnum8 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsTouBiaoZongBaoJiaDaXie);
            if (prjnum8 != null)
            {
                // This uses the same Total as prjnum7, passed as a string to
                // Helper.MoneyToChinese.
                prjnum8.Value = Helper.MoneyToChinese((detailInfo.Total * 1.0).ToString());
            }
            //防護　文明　措置　費
            ProjectNumberInfo prjnum9 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsFangHuWenMingCuoShiFei);
            if (prjnum9 != null)
            {
                prjnum9.Value = detailInfo.FangHuWenMingCuoShiTotal.ToString();
            }
            //社会　保険　料
            ProjectNumberInfo prjnum10 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsSheHuiBaoXianFei);
            if (prjnum10 != null)
            {
                prjnum10.Value = detailInfo.SheHuiBaoXianFei.ToString();
            }
            //-----------以下这段除了复制文件里面的时候使用了，其他地方临时没有用到；主要是为了开发招标提交文件用到一些数据----------------
            if(notMathchInfos != null && notMathchInfos.Count > 0)
            {
                // Each value taken here is the ContentInFxzb read from the XML for the entry with
                // that exact Name. It is null when no such entry exists, and a null or empty value
                // skips every update that depends on it.
                string zgch = notMathchInfos.Where(x => x.Name == "主管ちから発行責任者名(A)").Select(x => x.ContentInFxzb).FirstOrDefault();
                string zghn = notMathchInfos.Where(x => x.Name == "主管ちから発行日時(B)").Select(x => x.ContentInFxzb).FirstOrDefault();
                string sj = notMathchInfos.Where(x => x.Name == "提出都合日(C)").Select(x => x.ContentInFxzb).FirstOrDefault();
                if (!string.IsNullOrEmpty(zgch))
                {
                    // Unlike the lookups above, this block and the table updates below dereference
                    // ProjectInfoList and ProjectTableList directly, so both must be non-null
                    // whenever notMathchInfos has entries.
                    ProjectNumberInfo zglf = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "主管ちから発行責任者名(A)");
                    if (zglf != null)
                    {
                        zglf.Value = zgch;
                    }
                }
                if (!string.IsNullOrEmpty(zghn))
                {
                    ProjectNumberInfo zghnf = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "主管ちから発行日時(B)");
                    if (zghnf != null)
                    {
                        zghnf.Value = zghn;
                    }
                }
                if (!string.IsNullOrEmpty(sj))
                {
                    ProjectNumberInfo zghnf = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "提出都合日(C)");
                    if (zghnf != null)
                    {
                        zghnf.Value = sj;
                    }
                }
                //------------------以下更新跟表格里面依赖的数据--------------------
                if (prjFileInfo.ProjectTableList.Any(x => x.Name == "表1工事提出経過報告")) //施工経過内容报告
                {
                    // First is reached only after Any has confirmed the table exists. Every row is
                    // scanned, not just the first match.
                    foreach (ProjectSpecializedRowInfo info in prjFileInfo.ProjectTableList.First(x => x.Name == "表1工事提出経過報告").TabRows)
                    {
                        if (!string.IsNullOrEmpty(zgch))
                        {
                            // A row whose cell4sDs label is the (A) name gets its value_cell4sDs
                            // set to that value plus "会社"; for example, "X" becomes "X会社". The
                            // cell is written only when it differs.
                            if (info.TabRows.Values.Any(x => x.Name == "cell4sDs" && x.Value == "主管ちから発行責任者名(A)"))
                            {
                                ProjectSpecializedInfo cell = info.TabRows.Values.FirstOrDefault(x => x.Name == "value_cell4sDs");
                                if (cell != null && cell.Value != zgch + "会社")
                                {
                                    cell.Value = zgch + "会社";
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(zghn))
                        {
                            // Likewise, a row labelled with the (B) date gets "提出" plus that date
                            // in the same value cell.
                            if (info.TabRows.Values.Any(x => x.Name == "cell4sDs" && x.Value == "主管ちから発行日時(B)"))
                            {
                                ProjectSpecializedInfo cell = info.TabRows.Values.FirstOrDefault(x => x.Name == "value_cell4sDs");
                                if (cell != null && cell.Value != "提出" + zghn)
                                {
                                    cell.Value = "提出" + zghn;
                                }
                            }
                        }
                    }
                    //hole sheet 2 
                    ProjectTable prjtb = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == "表2工事提出報告");
                    if (prjtb != null)
                    {
                        // Only the first row in 表2 whose 生徒名 cell holds the (A) label is updated.
                        // Its value_D13 receives the (B) value and its value_H05 the (C) value,
                        // each only when non-empty and different.
                        ProjectSpecializedRowInfo prjrow = prjtb.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "生徒名" && y.Value == "主管ちから発行責任者名(A)"));
                        if (prjrow != null)
                        {
                            if (!string.IsNullOrEmpty(zghn))
                            {
                                ProjectSpecializedInfo prjcell = prjrow.TabRows.Values.FirstOrDefault(x => x.Name == "value_D13");
                                if (prjcell != null && prjcell.Value != zghn)
                                {
                                    prjcell.Value = zghn;
                                }
                            }
                            if (!string.IsNullOrEmpty(sj))
                            {
                                ProjectSpecializedInfo prjcell = prjrow.TabRows.Values.FirstOrDefault(x => x.Name == "value_H05");
                                if (prjcell != null && prjcell.Value != sj)
                                {
                                    prjcell.Value = sj;
                                }
                            }
                        }
                    }

                    ProjectTable prjtb1 = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == "表ファイル1建設工事提出報告審議書");
                    if (prjtb1 != null)
                    {
                        // In 表ファイル1 the target row is the first one whose C375 cell holds the (C)
                        // label. It receives the same two values into the same value_D13 and
                        // value_H05 cells as in 表2.
                        ProjectSpecializedRowInfo prjrow1 = prjtb1.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "C375" && y.Value == "提出都合日(C)"));
                        if (prjrow1 != null)
                        {
                            if (!string.IsNullOrEmpty(zghn))
                            {
                                ProjectSpecializedInfo prjcell = prjrow1.TabRows.Values.FirstOrDefault(x => x.Name == "value_D13");
                                if (prjcell != null && prjcell.Value != zghn)
                                {
                                    prjcell.Value = zghn;
                                }
                            }
                            if (!string.IsNullOrEmpty(sj))
                            {
                                ProjectSpecializedInfo prjcell = prjrow1.TabRows.Values.FirstOrDefault(x => x.Name == "value_H05");
                                if (prjcell != null && prjcell.Value != sj)
                                {
                                    prjcell.Value = sj;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

    }
}
