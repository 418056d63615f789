/*
 * Reads a bidder's bill XML file into a detail object, compares it with values from the bid
 * document's configuration, and writes those bill values back into the configuration.
 * PrepareCheckBillFileDataList builds the list of items to check from the configuration's project
 * entries. GetBidderBillDataFromBillTbqd loads the XML, fills each item's ContentInFxzb from the
 * element named by its CheckBillRelationName, flags items whose values differ, and reads the money
 * totals into a BillFileTbqdDetailInfo. UpdateDataFromTbqd copies those totals, and project names
 * taken from a list of check items, into flagged ProjectNumberInfo entries and into cells of named
 * project tables. Check items are changed in place rather than replaced.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss
{
    /// <summary>
    /// Has only static methods and keeps no state of its own, so every call works solely on the
    /// objects passed in.
    /// </summary>
    public class BillFileOperator_QuavoVel
    {
        /// <summary>
        /// 从投标清单文件中读取信息
        /// </summary>
        /// <param name="billZbqdPath">投标清单文件</param>
        /// <param name="detailInfo">投标清单明细信息</param>
        /// <returns>从投标清单文件中读取信息是否成功</returns>
        public static bool GetBidderBillDataFromBillTbqd(string billZbqdPath, ref List<CheckBillFileDataInfo> checkBillFxzbDataList, out BillFileTbqdDetailInfo detailInfo)
        {
            // 临时变量
            detailInfo = new BillFileTbqdDetailInfo();

            // 结果变量
            bool isSuccess = false;

            // Any exception inside the try lands in the catch and gives false, for example a
            // missing or malformed file or an amount that will not parse. The early returns for
            // missing sections also give false. detailInfo is assigned before the try, so callers
            // always get an object, but after a failure it may hold only the fields read up to
            // that point.
            try
            {
                // 读取投标清单文件
                XElement treeDoc = XElement.Load(billZbqdPath);
                //标段（项目）汇总表实例       费率项目
                XElement feilv = treeDoc.Element(BIDDER.BIDCOMPILEFEERATE);


                // 判断文件内容完整性
                if (feilv != null)
                {
                    // The summary section is required: the file's root must have BIDCOMPILEFEERATE
                    // as a direct child, with PROJECTSUMMARY under it. Without it the method
                    // returns false before it reads the fee table or the totals.
                    if (feilv.Element(BIDDER.PROJECTSUMMARY) != null)
                    {
                        // This is the same element tested just above, so bashicInfo is not null
                        // here.
                        XElement bashicInfo = treeDoc.Element(BIDDER.BIDCOMPILEFEERATE).Element(BIDDER.PROJECTSUMMARY);

                        // A missing project-name element gives an empty string rather than a
                        // failure.
                        detailInfo.ProjectName = (bashicInfo != null && bashicInfo.Element(BIDDER.PROJECTSUMMARY_PROJECTNAME) != null) ? bashicInfo.Element(BIDDER.PROJECTSUMMARY_PROJECTNAME).Value : string.Empty;

                        // 核对 非分部分项 和 措施项目 的项目名称
                        if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                        {
                            // Each item is looked up by the element whose name is its
                            // CheckBillRelationName. Items with no such element under the summary
                            // keep their current ContentInFxzb, which is "" when the list came
                            // from PrepareCheckBillFileDataList.
                            foreach (CheckBillFileDataInfo item in checkBillFxzbDataList)
                            {
                                if (bashicInfo.Element(item.CheckBillRelationName) != null)
                                {
                                    // XElement.Value joins all descendant text, so text in nested
                                    // child elements becomes part of the compared value.
                                    item.ContentInFxzb = bashicInfo.Element(item.CheckBillRelationName).Value;
                                    // The check is an exact, ordinal string comparison, so "100"
                                    // and "100.00" count as different.
                                    if (item.Content != item.ContentInFxzb)
                                    {
                                        // IsMatch is set to "true" when the configured value and
                                        // the file value differ, and the colour is set to opaque
                                        // red. Nothing in this method sets the flag back, so a
                                        // flag raised in this loop survives the second loop.
                                        item.IsMatch = "true";
                                        item.ForeGroundColor = "#FFFF0000";
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // The fee table needs both FLTable and its FLTableBody child. If either is
                    // missing the method returns false, even though the summary checks above have
                    // already changed the items.
                    if (feilv.Element(BIDDER.FLTable) != null && feilv.Element(BIDDER.FLTable).Element(BIDDER.FLTableBody) != null)
                    {
                        XElement detail = feilv.Element(BIDDER.FLTable).Element(BIDDER.FLTableBody);

                        // 核对费分项表中 安全文明施工费 （包含 环境保护及文明施工措施费、安全施工措施费及 临时设施费 ） 和 税金 （包含 增值税综合计费税率 和 增值税扣除后计费税率 ）
                        if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                        {
                            // This repeats the check against the fee table body. An item whose
                            // relation name appears both in the summary and here ends with the
                            // table body's value in ContentInFxzb, because this loop runs second.
                            foreach (CheckBillFileDataInfo item in checkBillFxzbDataList)
                            {
                                if (detail.Element(item.CheckBillRelationName) != null)
                                {
                                    item.ContentInFxzb = detail.Element(item.CheckBillRelationName).Value;
                                    if (item.Content != item.ContentInFxzb)
                                    {
                                        item.IsMatch = "true";
                                        item.ForeGroundColor = "#FFFF0000";
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // The TOTAL element is required, and its attributes carry the amounts. Only
                    // the social insurance fee is read from child elements.
                    if (feilv.Element(BIDDER.TOTAL) != null)
                    {

                        XElement totalXelement = feilv.Element(BIDDER.TOTAL);

                        detailInfo.FenBuFenXiangTotal = totalXelement.Attribute(BIDDER.TOTAL_PROFESSMEASUREGROUPTEXT) != null ? Math.Round((Convert.ToDouble(totalXelement.Attribute(BIDDER.TOTAL_PROFESSMEASUREGROUPTEXT).Value) / 1.0), 2) : 0.0;
                        detailInfo.CuoShiTotal = totalXelement.Attribute(BIDDER.TOTAL_MEASUREGROUPTEXT) != null ? Math.Round((Convert.ToDouble(totalXelement.Attribute(BIDDER.TOTAL_MEASUREGROUPTEXT).Value) / 1.0), 2) : 0.0;
                        detailInfo.QiTaTotal = totalXelement.Attribute(BIDDER.TOTAL_OTHERITEMGROUPTEXT) != null ? Math.Round((Convert.ToDouble(totalXelement.Attribute(BIDDER.TOTAL_OTHERITEMGROUPTEXT).Value) / 1.0), 2) : 0.0;
                        detailInfo.GuiFeiTotal = totalXelement.Attribute(BIDDER.TOTAL_NORMFEEGROUPTEXT) != null ? Math.Round((Convert.ToDouble(totalXelement.Attribute(BIDDER.TOTAL_NORMFEEGROUPTEXT).Value) / 1.0), 2) : 0.0;

                        // The VAT total prefers the COMPTEPRICETAXRATETEXT attribute and falls
                        // back to TAXTEXT. If neither attribute is present it is 0.0.
                        if (totalXelement.Attribute(BIDDER.TOTAL_COMPTEPRICETAXRATETEXT) != null)
                        {
                            detailInfo.ZengZhiShuiTotal = Math.Round((Convert.ToDouble(totalXelement.Attribute(BIDDER.TOTAL_COMPTEPRICETAXRATETEXT).Value) / 1.0), 2);
                        }
                        else if (totalXelement.Attribute(BIDDER.TOTAL_TAXTEXT) != null)
                        {
                            detailInfo.ZengZhiShuiTotal = Math.Round((Convert.ToDouble(totalXelement.Attribute(BIDDER.TOTAL_TAXTEXT).Value) / 1.0), 2);
                        }
                        else
                        {
                            detailInfo.ZengZhiShuiTotal = 0.0;
                        }

                        // A missing grand-total attribute is treated as the string "0", giving a
                        // Total of 0.0.
                        string total = totalXelement.Attribute(BIDDER.TOTAL_ALLMONEY) != null ? totalXelement.Attribute(BIDDER.TOTAL_ALLMONEY).Value : "0";
                        detailInfo.Total = Math.Round((Convert.ToDouble(total) / 1.0), 2);

                        // This uses the same two-step fallback as the VAT total: FAIRTOTAL first,
                        // then MEASUREITEMTOTAL, otherwise 0.0.
                        if (totalXelement.Attribute(BIDDER.TOTAL_FAIRTOTAL) != null)
                        {
                            detailInfo.FangHuWenMingCuoShiTotal = Math.Round((Convert.ToDouble(totalXelement.Attribute(BIDDER.TOTAL_FAIRTOTAL).Value) / 1.0), 2);
                        }
                        else if (totalXelement.Attribute(BIDDER.TOTAL_MEASUREITEMTOTAL) != null)
                        {
                            detailInfo.FangHuWenMingCuoShiTotal = Math.Round((Convert.ToDouble(totalXelement.Attribute(BIDDER.TOTAL_MEASUREITEMTOTAL).Value) / 1.0), 2);
                        }
                        else
                        {
                            detailInfo.FangHuWenMingCuoShiTotal = 0.0;
                        }

                        // 读取社会保险费
                        if (feilv.Element(BIDDER.TOTAL).Element(BIDDER.TOTAL_TOTALOTHER) != null && feilv.Element(BIDDER.TOTAL).Element(BIDDER.TOTAL_TOTALOTHER).Elements(BIDDER.TOTAL_TOTALOTHERROW) != null)
                        {
                            // The rows are materialised once so they can be counted and then
                            // scanned.
                            IList<XElement> totalOtherRows = feilv.Element(BIDDER.TOTAL).Element(BIDDER.TOTAL_TOTALOTHER).Elements(BIDDER.TOTAL_TOTALOTHERROW).ToList<XElement>();
                            if (totalOtherRows != null && totalOtherRows.Count > 0)
                            {
                                // The fee is reset to 0 only when at least one row exists. If no
                                // row is named 社会保险费, the value stays 0.
                                detailInfo.SheHuiBaoXianFei = 0;
                                foreach (var totalOtherRow in totalOtherRows)
                                {
                                    // Only the first row whose name is exactly 社会保险费 is used, and
                                    // the break means later rows with that name are ignored. A
                                    // matching row without a content element gives 0.0.
                                    if (totalOtherRow.Element(BIDDER.TOTAL_TOTALOTHERROW_NAME) != null &&
                                        totalOtherRow.Element(BIDDER.TOTAL_TOTALOTHERROW_NAME).Value == "社会保险费")
                                    {
                                        detailInfo.SheHuiBaoXianFei = (totalOtherRow.Element(BIDDER.TOTAL_TOTALOTHERROW_CONTENT) != null) ? Math.Round((Convert.ToDouble(totalOtherRow.Element(BIDDER.TOTAL_TOTALOTHERROW_CONTENT).Value) / 1.0), 2) : 0.0;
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
                    // Without BIDCOMPILEFEERATE nothing is read and the method returns false.
                    return false;
                }

                // 读取成功
                isSuccess = true;
            }
            catch (Exception)
            {
                // 读取失败
                isSuccess = false;
            }

            // This is reached only after every section was read or after the catch, because the
            // early returns inside the try skip it.
            return isSuccess;
        }


        /// <summary>
        /// 准备需要核对的清单数据列表
        /// </summary>
        /// <param name="prjFile">标书文档的目录树配置文件信息</param>
        /// <param name="bidCompanyName">投标单位名称</param>
        /// <returns>需要核对的清单数据列表</returns>
        public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(BidderFileInfo prjFile, string bidCompanyName)
        {
            // The method never returns null. When there is no configuration or no list of entries,
            // the result holds only the uppercase-total item added at the end.
            List<CheckBillFileDataInfo> list = new List<CheckBillFileDataInfo>();

            if (prjFile != null && prjFile.ProjectInfoList != null)
            {
                // Only entries with a non-empty CheckBillRelationName take part in the check, and
                // they keep the order of ProjectInfoList.
                List<ProjectNumberInfo> prjNumberList = prjFile.ProjectInfoList.Where(t => !string.IsNullOrEmpty(t.CheckBillRelationName)).ToList();
                if (prjNumberList != null && prjNumberList.Count > 0)
                {
                    foreach (ProjectNumberInfo prjNumber in prjNumberList)
                    {
                        // Each item starts unflagged and black. Content holds the configured
                        // value, and ContentInFxzb stays empty until GetBidderBillDataFromBillTbqd
                        // fills it from the bill file.
                        list.Add(
                            new CheckBillFileDataInfo()
                            {
                                Name = prjNumber.Name,
                                CheckBillRelationName = prjNumber.CheckBillRelationName,
                                IsCheckBillOfBeforeImporting = prjNumber.IsCheckBillOfBeforeImporting,
                                Content = prjNumber.Value,
                                ContentInFxzb = "",
                                IsMatch = "false",
                                ForeGroundColor = "#FF000000"
                            }
                        );
                    }
                }
            }

            // This item is always appended, even when prjFile is null. Its Content is the bid
            // document's uppercase total, or "" when the document has none.
            list.Add(
                new CheckBillFileDataInfo
                {
                    Name = "投标总报价大写",
                    CheckBillRelationName = "ALLMONEYDX",
                    IsCheckBillOfBeforeImporting = true,
                    Content = (prjFile != null && prjFile.ProjectInfoList != null && prjFile.ProjectInfoList.Any(p => p.IsTouBiaoZongBaoJiaDaXie)) ? prjFile.ProjectInfoList.First(p => p.IsTouBiaoZongBaoJiaDaXie).Value : "",
                    ContentInFxzb = "",
                    IsMatch = "false",
                    ForeGroundColor = "#FF000000"
                }
            );

            return list;
        }

        /// <summary>
        /// 更新投标书本项目对应数据
        /// </summary>
        /// <param name="prjFileInfo">标书文档的目录树配置文件中的工程量清单信息</param>
        /// <param name="detailInfo">投标清单明细信息</param>
        public static void UpdateDataFromTbqd(BidderFileInfo prjFileInfo, BillFileTbqdDetailInfo detailInfo, List<CheckBillFileDataInfo> notMathchInfos = null)
        {
            ProjectNumberInfo projectNumberInfo2 = null;
            // Each block below writes one total into the first ProjectNumberInfo carrying the
            // matching flag. Entries without that flag are left alone, and a null ProjectInfoList
            // skips all of these blocks. prjFileInfo and detailInfo are dereferenced without a
            // null check.
            projectNumberInfo2 = (prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsFenBuFenXiangTotal));
            if (projectNumberInfo2 != null)
            {
                // double.ToString uses the current culture and drops trailing zeros, so an amount
                // of 1234.50 is written as "1234.5".
                projectNumberInfo2.Value = detailInfo.FenBuFenXiangTotal.ToString();
            }
            projectNumberInfo2 = (prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsCuoShiTotal));
            if (projectNumberInfo2 != null)
            {
                projectNumberInfo2.Value = detailInfo.CuoShiTotal.ToString();
            }
            projectNumberInfo2 = (prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsQiTaTotal));
            if (projectNumberInfo2 != null)
            {
                projectNumberInfo2.Value = detailInfo.QiTaTotal.ToString();
            }
            projectNumberInfo2 = (prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsGuiFeiTotal));
            if (projectNumberInfo2 != null)
            {
                projectNumberInfo2.Value = detailInfo.GuiFeiTotal.ToString();
            }
            projectNumberInfo2 = (prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsZengZhiShuiTotal));
            if (projectNumberInfo2 != null)
            {
                projectNumberInfo2.Value = detailInfo.ZengZhiShuiTotal.ToString();
            }
            projectNumberInfo2 = (prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsTouBiaoZongBaoJia));
            if (projectNumberInfo2 != null)
            {
                projectNumberInfo2.Value = detailInfo.Total.ToString();
            }
            projectNumberInfo2 = (prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsTouBiaoZongBaoJiaDaXie));
            if (projectNumberInfo2 != null)
            {
                // The uppercase entry comes from the same rounded Total, passed as a string to
                // Helper.MoneyToChinese. Multiplying by 1.0 leaves the value unchanged.
                projectNumberInfo2.Value = FileVerification.Common.Helper.MoneyToChinese((detailInfo.Total * 1.0).ToString());
            }
            projectNumberInfo2 = (prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsFangHuWenMingCuoShiFei));
            if (projectNumberInfo2 != null)
            {
                projectNumberInfo2.Value = detailInfo.FangHuWenMingCuoShiTotal.ToString();
            }
            projectNumberInfo2 = (prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsSheHuiBaoXianFei));
            if (projectNumberInfo2 != null)
            {
                projectNumberInfo2.Value = detailInfo.SheHuiBaoXianFei.ToString();
            }

            // The names come from the ContentInFxzb of check items with these exact Name values,
            // whatever their IsMatch flag. The first item with each name wins, and a null or empty
            // name leaves its targets untouched.
            if (notMathchInfos != null && notMathchInfos.Count > 0)
            {
                string projectName = notMathchInfos.Where(x => x.Name == "项目名称").Select(x => x.ContentInFxzb).FirstOrDefault();
                string projectNameForBurden = notMathchInfos.Where(x => x.Name == "项目名称（费用计算方式）").Select(x => x.ContentInFxzb).FirstOrDefault();
                string projectNameForOther = notMathchInfos.Where(x => x.Name == "项目名称（表三）").Select(x => x.ContentInFxzb).FirstOrDefault();
                if (!string.IsNullOrEmpty(projectName))
                {
                    // Only the first entry with this exact name receives the value from the bill
                    // file.
                    var prNumberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "项目名称");
                    if (prNumberInfo != null)
                    {
                        prNumberInfo.Value = projectName;
                    }
                }

                if (!string.IsNullOrEmpty(projectNameForBurden))
                {
                    var prNumberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "项目名称（费用计算方式）");
                    if (prNumberInfo != null)
                    {
                        prNumberInfo.Value = projectNameForBurden;
                    }
                }

                if (!string.IsNullOrEmpty(projectNameForOther))
                {
                    var prNumberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "项目名称（表三）");
                    if (prNumberInfo != null)
                    {
                        prNumberInfo.Value = projectNameForOther;
                    }
                }


                // All the table updates below, including those to the two 附件1 tables, run only
                // when a table named 附件4：费用投标报价汇总表 exists.
                if (prjFileInfo.ProjectTableList.Any(x => x.Name == "附件4：费用投标报价汇总表"))
                {

                    // Every row of this table is scanned. A row whose cell "5" holds a
                    // project-name label gets its cell "6" set to the matching name. The 表三 name
                    // is not written into this table.
                    foreach (var tableRow in prjFileInfo.ProjectTableList.First(x => x.Name == "附件4：费用投标报价汇总表").TabRows)
                    {
                        if (!string.IsNullOrEmpty(projectName))
                        {
                            if (tableRow.TabRows.Values.Any(x => x.Name == "5" && x.Value == "项目名称"))
                            {
                                var projectSpecializedInfo = tableRow.TabRows.Values.FirstOrDefault(x => x.Name == "6");
                                // The cell is written only when its text differs. Appending ""
                                // does not change a non-empty name.
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != projectName + "")
                                {
                                    projectSpecializedInfo.Value = projectName + "";
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(projectNameForBurden))
                        {
                            if (tableRow.TabRows.Values.Any(x => x.Name == "5" && x.Value == "项目名称（费用计算方式）"))
                            {
                                var projectSpecializedInfo = tableRow.TabRows.Values.FirstOrDefault(x => x.Name == "6");
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != "" + projectNameForBurden)
                                {
                                    projectSpecializedInfo.Value = "" + projectNameForBurden;
                                }
                            }
                        }
                    }

                    var projectTable = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == "附件1：项目清单与报价费用表");
                    if (projectTable != null)
                    {
                        // Only the first row whose cell "1" holds "4" is updated. Its cell "2"
                        // gets the fee-calculation name and its cell "3" gets the 表三 name, each
                        // only when that name is non-empty.
                        var tableRow = projectTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "1" && y.Value == "4"));
                        if (tableRow != null)
                        {
                            if (!string.IsNullOrEmpty(projectNameForBurden))
                            {
                                var projectSpecializedInfo = tableRow.TabRows.Values.FirstOrDefault(y => y.Name == "2");
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != projectNameForBurden)
                                {
                                    projectSpecializedInfo.Value = projectNameForBurden;
                                }
                            }

                            if (!string.IsNullOrEmpty(projectNameForOther))
                            {
                                var projectSpecializedInfo = tableRow.TabRows.Values.FirstOrDefault(y => y.Name == "3");
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != projectNameForOther)
                                {
                                    projectSpecializedInfo.Value = projectNameForOther;
                                }
                            }
                        }
                    }

                    var projectTable2 = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == "附件1：工程量清单与报价表");
                    if (projectTable2 != null)
                    {
                        // This is the same update as for the item table above, but it targets the
                        // first row whose cell "1" holds "5".
                        var tableRow = projectTable2.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == "1" && y.Value == "5"));
                        if (tableRow != null)
                        {
                            if (!string.IsNullOrEmpty(projectNameForBurden))
                            {
                                var projectSpecializedInfo = tableRow.TabRows.Values.FirstOrDefault(y => y.Name == "2");
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != projectNameForBurden)
                                {
                                    projectSpecializedInfo.Value = projectNameForBurden;
                                }
                            }

                            if (!string.IsNullOrEmpty(projectNameForOther))
                            {
                                var projectSpecializedInfo = tableRow.TabRows.Values.FirstOrDefault(y => y.Name == "3");
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != projectNameForOther)
                                {
                                    projectSpecializedInfo.Value = projectNameForOther;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
