/*
 * Cross-checks a bidder's project data against an XML bill file and copies the file's fee totals
 * and party names back into that project. PrepareCheckBillFileDataList builds the check entries,
 * and each entry starts unmatched with an empty file value. GetBidderBillDataFromBillTbqd reads
 * the XML, fills each entry's ContentInFxzb and IsMatch in place, and returns the parsed totals in
 * a BillFileTbqdDetailInfo. UpdateDataFromTbqd writes those totals, and names taken from the
 * entries it is given, into the project's info list and tables. The class keeps no state, so data
 * passes between the calls only through the list and detail objects the caller hands on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Xml.Serialization;

using FileVerification.Model;

using FileVerification.WPF.ViewModelBase;
using System.Runtime.CompilerServices;
using Microsoft.JScript;
using FileVerification.Common;
using Constants = FileVerification.Common.Entities.Constants;
using ClientDLL;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
    /// <summary>
    /// Holds only static helpers; the constants below name the sign tables and cells that
    /// UpdateDataFromTbqd patches.
    /// </summary>
    public class BillFileOperator_Sl
    {
        /// <summary>
        /// Each sign table is found by its name, and its row by a marker cell that holds the bidder
        /// placeholder text; both tables use the same BidderName and TenderName cell names.
        /// </summary>
        private const string FirstSignTableName = "SignTable1";
        private const string FirstSignRowMarkerName = "SignTable1Marker";
        private const string SecondSignTableName = "SignTable2";
        private const string SecondSignRowMarkerName = "SignTable2Marker";
        private const string BidderFieldName = "BidderName";
        private const string TenderFieldName = "TenderName";

        /// <summary>
        /// 从检查文件中获取检查信息。
        /// </summary>
        /// <param name="billZbqdPath"></param>
        /// <param name="checkBillFxzbDataList"></param>
        /// <param name="detailInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetBidderBillDataFromBillTbqd(String billZbqdPath, ref List<CheckBillFileDataInfo> checkBillFxzbDataList, out BillFileTbqdDetailInfo detailInfo)
        {
            detailInfo = new BillFileTbqdDetailInfo();
            bool isSuccess = false;
            try
            {
                // XElement.Load returns the root element, so BuildInfoPackage is looked up as a
                // child of the root, not as the root itself.
                XElement xDocument = XElement.Load(billZbqdPath);
                if (xDocument != null)
                {
                    XElement billElement = xDocument.Element("BuildInfoPackage");
                    if (billElement != null)
                    {
                        if (billElement.Element("FBProjectInfo") != null)
                        {
                            XElement fbProjectInfoElement = xDocument.Element("BuildInfoPackage").Element("FBProjectInfo");
                            // A missing FBProjectSBName gives an empty project name rather than a
                            // failure.
                            detailInfo.ProjectName = fbProjectInfoElement.Element("FBProjectSBName") != null ? fbProjectInfoElement.Element("FBProjectSBName").Value : String.Empty;

                            //从发包信息表里取值。
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                // First pass: an entry whose CheckBillRelationName names a child
                                // of FBProjectInfo gets that child's text. It is marked YES/Black
                                // on an exact, case-sensitive string match, else NO/Red. Entries
                                // with no such child keep the state they came in with, which is
                                // NO/Red when they come from PrepareCheckBillFileDataList.
                                foreach (CheckBillFileDataInfo item in checkBillFxzbDataList)
                                {
                                    if (fbProjectInfoElement.Element(item.CheckBillRelationName) != null)
                                    {
                                        item.ContentInFxzb = fbProjectInfoElement.Element(item.CheckBillRelationName).Value;
                                        if (item.Content != item.ContentInFxzb)
                                        {
                                            item.IsMatch = Constants.NO;
                                            item.ForeGroundColor = "Red";
                                        }
                                        else
                                        {
                                            item.IsMatch = Constants.YES;
                                            item.ForeGroundColor = "Black";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without FBProjectInfo nothing is compared, and detailInfo keeps only
                            // its fresh defaults.
                            return false;
                        }

                        // This check runs after the first pass, so a file that lacks BidProject
                        // returns false with the entries already updated from FBProjectInfo.
                        if (billElement.Element("BidInfo") != null && billElement.Element("BidInfo").Element("BidProject") != null)
                        {
                            XElement bidProjectElement = billElement.Element("BidInfo").Element("BidProject");

                            //从投标信息表里取值。
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                // Second pass over the same entries: a BidProject child overwrites
                                // ContentInFxzb. A mismatch always sets NO/Red, but a match sets
                                // YES/Black only when FBProjectInfo has no element of that name,
                                // so a NO from the first pass is never raised to YES. Example:
                                // Content "A", FBProjectInfo holds "B" (NO), BidProject holds "A";
                                // ContentInFxzb becomes "A" but IsMatch stays NO.
                                foreach (CheckBillFileDataInfo item in checkBillFxzbDataList)
                                {
                                    if (bidProjectElement.Element(item.CheckBillRelationName) != null)
                                    {
                                        item.ContentInFxzb = bidProjectElement.Element(item.CheckBillRelationName).Value;
                                        if (item.Content != item.ContentInFxzb)
                                        {
                                            item.IsMatch = Constants.NO;
                                            item.ForeGroundColor = "Red";
                                        }
                                        else if (billElement.Element("FBProjectInfo").Element(item.CheckBillRelationName) == null)
                                        {
                                            item.IsMatch = Constants.YES;
                                            item.ForeGroundColor = "Black";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }

                        if (billElement.Element("ZbFee") != null)
                        {
                            XElement zbFeeElement = billElement.Element("ZbFee");
                            detailInfo.FenBuFenXiangTotal = zbFeeElement.Attribute("FenBuFenXiangTotal") != null ?
                                Math.Round(System.Convert.ToDouble(zbFeeElement.Attribute("FenBuFenXiangTotal").Value) / 1.0, 2) :
                                0.0;
                            detailInfo.CuoShiTotal = zbFeeElement.Attribute("CuoShiTotal") != null ?
                                Math.Round(System.Convert.ToDouble(zbFeeElement.Attribute("CuoShiTotal").Value) / 1.0, 2) :
                                0.0;
                            detailInfo.QiTaTotal = zbFeeElement.Attribute("QiTaTotal") != null ?
                                Math.Round((System.Convert.ToDouble(zbFeeElement.Attribute("QiTaTotal").Value) / 1.0), 2) :
                                0.0;
                            detailInfo.GuiFeiTotal = zbFeeElement.Attribute("GuiFeiTotal") != null ?
                                Math.Round((System.Convert.ToDouble(zbFeeElement.Attribute("GuiFeiTotal").Value) / 1.0), 2) :
                                0.0;
                            // Two attribute spellings are accepted. ZengZhiShuiTotralFee wins when
                            // both are present, and 0 is used when neither is.
                            if (zbFeeElement.Attribute("ZengZhiShuiTotralFee") != null)
                            {
                                detailInfo.ZengZhiShuiTotal = Math.Round((System.Convert.ToDouble(zbFeeElement.Attribute("ZengZhiShuiTotralFee").Value) / 1.0), 2);
                            }
                            else if (zbFeeElement.Attribute("ZengZhiShui") != null)
                            {
                                detailInfo.ZengZhiShuiTotal = Math.Round(System.Convert.ToDouble(zbFeeElement.Attribute("ZengZhiShui").Value) / 1.0, 2);
                            }
                            else
                            {
                                detailInfo.ZengZhiShuiTotal = 0;
                            }

                            // A missing Total falls back to the text "0.0", so the result is 0
                            // rather than an exception.
                            string total = zbFeeElement.Attribute("Total") != null ? zbFeeElement.Attribute("Total").Value : "0.0";
                            detailInfo.Total = Math.Round(System.Convert.ToDouble(total) / 1.0, 2);

                            // As with the tax above, FangLouWengMingCuoShiFei is preferred over
                            // FangHuWenMingCuoShiFei, with 0 when both are absent.
                            if (zbFeeElement.Attribute("FangLouWengMingCuoShiFei") != null)
                            {
                                detailInfo.FangHuWenMingCuoShiTotal = Math.Round(System.Convert.ToDouble(zbFeeElement.Attribute("FangLouWengMingCuoShiFei").Value) / 1.0, 2);
                            }
                            else if (zbFeeElement.Attribute("FangHuWenMingCuoShiFei") != null)
                            {
                                detailInfo.FangHuWenMingCuoShiTotal = Math.Round(System.Convert.ToDouble(zbFeeElement.Attribute("FangHuWenMingCuoShiFei").Value) / 1.0, 2);
                            }
                            else
                            {
                                detailInfo.FangHuWenMingCuoShiTotal = 0;
                            }

                            detailInfo.GongChengSheBeiFei = zbFeeElement.Attribute("GongChengSheBeiFei") != null ?
                                Math.Round(System.Convert.ToDouble(zbFeeElement.Attribute("GongChengSheBeiFei").Value) / 1.0, 2) :
                                0.0;


                            // SheHuiBaoXianFei is reset to 0.0 only when at least one FBItemFee
                            // exists; otherwise it keeps whatever value the new
                            // BillFileTbqdDetailInfo started with.
                            if (billElement.Element("ZbFee").Element("FBItemFees") != null &&
                                billElement.Element("ZbFee").Element("FBItemFees").Elements("FBItemFee") != null)
                            {
                                IList<XElement> itemFeeInfoList = billElement.Element("ZbFee").Element("FBItemFees").Elements("FBItemFee").ToList();

                                if (itemFeeInfoList != null && itemFeeInfoList.Count > 0)
                                {
                                    detailInfo.SheHuiBaoXianFei = 0.0;
                                    // Takes the Total of the first FBItemFee whose FBFeeItemName
                                    // equals "安全文明施工费" exactly, then stops. Later items with that
                                    // name are ignored, and a matching item without Total gives
                                    // 0.0.
                                    foreach (XElement itemFeeInfoItem in itemFeeInfoList)
                                    {
                                        if (itemFeeInfoItem.Element("FBFeeItemName") != null && itemFeeInfoItem.Element("FBFeeItemName").Value == "安全文明施工费")
                                        {
                                            detailInfo.SheHuiBaoXianFei = itemFeeInfoItem.Element("Total") != null ?
                                                Math.Round(System.Convert.ToDouble(itemFeeInfoItem.Element("Total").Value) / 1.0, 2) :
                                                0.0;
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

                // 最终返回值。
                isSuccess = true;
            }
            catch (Exception)
            {
                // The exception itself is discarded, so a caller sees only false and cannot tell a
                // parse error from a missing section.
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// 生成检查列表数据。
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(BidderFileInfo prjFile, string bidCompanyName)
        {
            // Builds one entry for each ProjectInfoList item that has a non-empty
            // CheckBillRelationName, in list order. It then always appends a final entry that
            // compares bidCompanyName with the file's FBProjectSBName. Every entry starts with an
            // empty ContentInFxzb and NO/Red, so an entry the file never mentions stays unmatched.
            // Example: three qualifying items give four entries, while a null prjFile or
            // ProjectInfoList gives only the appended one.
            List<CheckBillFileDataInfo> checkBillDataInfoList = new List<CheckBillFileDataInfo>();

            if (prjFile != null && prjFile.ProjectInfoList != null)
            {
                // 工程信息表生成的检查信息。
                List<ProjectNumberInfo> prjNumberListChecked = prjFile.ProjectInfoList.Where(t => !string.IsNullOrEmpty(t.CheckBillRelationName)).ToList();
                if (prjNumberListChecked != null && prjNumberListChecked.Count > 0)
                {
                    foreach (ProjectNumberInfo item in prjNumberListChecked)
                    {
                        // Name, relation name and import flag are copied from the project item,
                        // and the item's Value becomes the expected Content that the file is
                        // compared against.
                        checkBillDataInfoList.Add(
                        new CheckBillFileDataInfo()
                        {
                            Name = item.Name,
                            CheckBillRelationName = item.CheckBillRelationName,
                            IsCheckBillOfBeforeImporting = item.IsCheckBillOfBeforeImporting,
                            Content = item.Value,
                            ContentInFxzb = "",
                            IsMatch = Constants.NO,
                            ForeGroundColor = "Red"
                        }
                        );
                    }
                }

            }

            // 标段及投标单位
            checkBillDataInfoList.Add(
                        new CheckBillFileDataInfo()
                        {
                            Name = "标段及投标单位",
                            CheckBillRelationName = "FBProjectSBName",
                            IsCheckBillOfBeforeImporting = true,
                            Content = bidCompanyName,
                            ContentInFxzb = "",
                            IsMatch = Constants.NO,
                            ForeGroundColor = "Red"
                        }
                        );


            return checkBillDataInfoList;
        }

        /// <summary>
        /// 将预算文件上传的数据更新到工程属性信息表和单位工程属性信息表里。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateDataFromTbqd(BidderFileInfo prjFileInfo, BillFileTbqdDetailInfo detailInfo, List<CheckBillFileDataInfo> notMathchInfos = null)
        {
            // Each block below finds the first ProjectInfoList item that carries a given flag and
            // overwrites its Value with the matching detailInfo number, formatted by
            // double.ToString. double.ToString drops trailing zeros, so a rounded 1234.50 is
            // written with one decimal, not two. Items without a flag are left alone, and a null
            // ProjectInfoList skips all of these blocks.
            ProjectNumberInfo FenBuFenXiangTotalInfo = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsFenBuFenXiangTotal == true);
            if (FenBuFenXiangTotalInfo != null)
            {
                FenBuFenXiangTotalInfo.Value = detailInfo.FenBuFenXiangTotal.ToString();
            }

            ProjectNumberInfo CuoShiTotalInfo = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsCuoShiTotal == true);
            if (CuoShiTotalInfo != null)
            {
                CuoShiTotalInfo.Value = detailInfo.CuoShiTotal.ToString();
            }

            ProjectNumberInfo QiTaTotalInfo = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsQiTaTotal == true);
            if (QiTaTotalInfo != null)
            {
                QiTaTotalInfo.Value = detailInfo.QiTaTotal.ToString();
            }

            ProjectNumberInfo GuiFeiTotalInfo = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsGuiFeiTotal == true);
            if (GuiFeiTotalInfo != null)
            {
                GuiFeiTotalInfo.Value = detailInfo.GuiFeiTotal.ToString();
            }

            ProjectNumberInfo ZengZhiShuiTotalInfo = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsZengZhiShuiTotal == true);
            if (ZengZhiShuiTotalInfo != null)
            {
                ZengZhiShuiTotalInfo.Value = detailInfo.ZengZhiShuiTotal.ToString();
            }

            ProjectNumberInfo TouBiaoZongBaoJiaInfo = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsTouBiaoZongBaoJia == true);
            if (TouBiaoZongBaoJiaInfo != null)
            {
                // The total is written twice: as a number here, and for the item flagged
                // IsTouBiaoZongBaoJiaDaXie below, as the string form of the same total passed
                // through Helper.MoneyToChinese.
                TouBiaoZongBaoJiaInfo.Value = detailInfo.Total.ToString();
            }

            ProjectNumberInfo TouBiaoZongBaoJiaDaXieInfo = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsTouBiaoZongBaoJiaDaXie == true);
            if (TouBiaoZongBaoJiaDaXieInfo != null)
            {
                TouBiaoZongBaoJiaDaXieInfo.Value = Helper.MoneyToChinese((detailInfo.Total * 1).ToString());
            }

            ProjectNumberInfo FangHuWenMingCuoShiFeiInfo = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsFangHuWenMingCuoShiFei == true);
            if (FangHuWenMingCuoShiFeiInfo != null)
            {
                FangHuWenMingCuoShiFeiInfo.Value = detailInfo.FangHuWenMingCuoShiTotal.ToString();
            }

            ProjectNumberInfo SheHuiBaoXianFeiInfo = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsSheHuiBaoXianFei == true);
            if (SheHuiBaoXianFeiInfo != null)
            {
                // SheHuiBaoXianFei carries the value that GetBidderBillDataFromBillTbqd read from
                // the fee item it matched by name.
                SheHuiBaoXianFeiInfo.Value = detailInfo.SheHuiBaoXianFei.ToString();
            }

            ProjectNumberInfo GongChengSheBeiFeiInfo = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsGongChengSbTotal == true);
            if (GongChengSheBeiFeiInfo != null)
            {
                GongChengSheBeiFeiInfo.Value = detailInfo.GongChengSheBeiFei.ToString();
            }

            // Names are copied only when the caller passes entries. Each name is the
            // ContentInFxzb, meaning the value found in the file, of the first entry with that
            // display name. A null or empty value leaves every place that name would go unchanged.
            if (notMathchInfos != null && notMathchInfos.Count > 0)
            {
                String zbxmName = notMathchInfos.Where(x => x.Name == "招标项目名称").Select(x => x.ContentInFxzb).FirstOrDefault();

                String bidderCompanyName = notMathchInfos.Where(x => x.Name == "投标人").Select(x => x.ContentInFxzb).FirstOrDefault();

                String tenderCompanyName = notMathchInfos.Where(x => x.Name == "招标人").Select(x => x.ContentInFxzb).FirstOrDefault();

                // 招标项目名称。
                if (!string.IsNullOrEmpty(zbxmName))
                {
                    // Fields are found by Name alone, so only the first ProjectInfoList item with
                    // that name is updated.
                    ProjectNumberInfo projectNumberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "招标项目名称");
                    if (projectNumberInfo != null)
                    {
                        projectNumberInfo.Value = zbxmName;
                    }
                }

                //投标人
                if (!string.IsNullOrEmpty(bidderCompanyName))
                {
                    ProjectNumberInfo projectNumberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "投标人");
                    if (projectNumberInfo != null)
                    {
                        projectNumberInfo.Value = bidderCompanyName;
                    }
                }

                //招标人
                if (!string.IsNullOrEmpty(tenderCompanyName))
                {
                    ProjectNumberInfo projectNumberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "招标人");
                    if (projectNumberInfo != null)
                    {
                        projectNumberInfo.Value = tenderCompanyName;
                    }
                }


                // 报价编制说明
                if (prjFileInfo.ProjectTableList.Any(x => x.Name == "报价编制说明"))
                {
                    // Each row of the first table named "报价编制说明" is checked for a "投标函" cell that
                    // still holds a placeholder, and the first "投标函" cell in that row is then
                    // replaced. Once replaced, the placeholder text is gone, so later calls leave
                    // the row alone. The project name is written with a trailing newline, and the
                    // bidder text keeps its "投标人：" prefix. A value is assigned only when the text
                    // differs from what is already there.
                    foreach (ProjectSpecializedRowInfo item in prjFileInfo.ProjectTableList.First(x => x.Name == "报价编制说明").TabRows)
                    {
                        // 招标项目名称。
                        if (!string.IsNullOrEmpty(zbxmName))
                        {
                            if (item.TabRows.Values.Any(x => x.Name == "投标函" && x.Value == "招标项目名称"))
                            {
                                ProjectSpecializedInfo projectSpecializedInfo = item.TabRows.Values.FirstOrDefault(x => x.Name == "投标函");
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != zbxmName + "\n")
                                {
                                    projectSpecializedInfo.Value = zbxmName + "\n";
                                }
                            }
                        }

                        // 投标人
                        if (!string.IsNullOrEmpty(bidderCompanyName))
                        {
                            if (item.TabRows.Values.Any(x => x.Name == "投标函" && x.Value == "投标人：(此处填写主办人(即联合体牵头人)的名称，并加盖公章)"))
                            {
                                ProjectSpecializedInfo projectSpecializedInfo = item.TabRows.Values.FirstOrDefault(x => x.Name == "投标函");
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != "投标人：" + bidderCompanyName)
                                {
                                    projectSpecializedInfo.Value = "投标人：" + bidderCompanyName;
                                }
                            }
                        }
                    }

                    // The sign tables are patched only inside this block, so a project without a
                    // "报价编制说明" table keeps its sign tables unchanged even when names are supplied.
                    ProjectTable signTable = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == FirstSignTableName);
                    if (signTable != null)
                    {
                        // The row is found through a marker cell that holds the bidder
                        // placeholder. The marker itself is never rewritten, so the same row is
                        // found again on later calls, and its BidderName and TenderName cells are
                        // refreshed to the latest names.
                        ProjectSpecializedRowInfo signRow = signTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == FirstSignRowMarkerName && y.Value == "投标人：(此处填写主办人(即联合体牵头人)的名称，并加盖公章)"));
                        if (signRow != null)
                        {
                            // 投标人
                            if (!string.IsNullOrEmpty(bidderCompanyName))
                            {
                                // Only the first cell named BidderName in the row is set, and only
                                // when its text differs.
                                ProjectSpecializedInfo projectSpecializedInfo = signRow.TabRows.Values.FirstOrDefault(x => x.Name == BidderFieldName);
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != bidderCompanyName)
                                {
                                    projectSpecializedInfo.Value = bidderCompanyName;
                                }
                            }

                            // 招标人
                            if (!string.IsNullOrEmpty(tenderCompanyName))
                            {
                                ProjectSpecializedInfo projectSpecializedInfo = signRow.TabRows.Values.FirstOrDefault(x => x.Name == TenderFieldName);
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != tenderCompanyName)
                                {
                                    projectSpecializedInfo.Value = tenderCompanyName;
                                }
                            }
                        }
                    }

                    // The second sign table repeats the same steps with its own table and marker
                    // names. The two tables are handled independently, so either one may be absent
                    // without affecting the other.
                    signTable = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == SecondSignTableName);
                    if (signTable != null)
                    {
                        ProjectSpecializedRowInfo signRow = signTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == SecondSignRowMarkerName && y.Value == "投标人：(此处填写主办人(即联合体牵头人)的名称，并加盖公章)"));
                        if (signRow != null)
                        {
                            // 投标人
                            if (!string.IsNullOrEmpty(bidderCompanyName))
                            {
                                ProjectSpecializedInfo projectSpecializedInfo = signRow.TabRows.Values.FirstOrDefault(x => x.Name == BidderFieldName);
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != bidderCompanyName)
                                {
                                    projectSpecializedInfo.Value = bidderCompanyName;
                                }
                            }

                            // 招标人
                            if (!string.IsNullOrEmpty(tenderCompanyName))
                            {
                                ProjectSpecializedInfo projectSpecializedInfo = signRow.TabRows.Values.FirstOrDefault(x => x.Name == TenderFieldName);
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != tenderCompanyName)
                                {
                                    projectSpecializedInfo.Value = tenderCompanyName;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
