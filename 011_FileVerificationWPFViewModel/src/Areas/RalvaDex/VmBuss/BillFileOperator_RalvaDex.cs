/*
 * Reads a tender bill-of-quantities XML file, checks selected project fields against it and copies
 * its specialised-works items into an editable project table. PrepareCheckBillFileDataList turns
 * project entries that have a CheckBillRelationName into check records that start as matched.
 * GetTenderBillDataFromBillZbqd then loads the XML and fills ContentInFxzb on those same record
 * objects, only ever marking them unmatched. It also collects specialised-works items, per-name
 * quantities and a scaled sum total into a BillFileZbqdDetailInfo. UpdateDataFromZbqd rebuilds one
 * project table's rows from that detail object, so the three calls are meant to run in that order.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    /// <summary>
    /// Stateless helper: all three methods are static and share only the objects the caller passes
    /// between them.
    /// </summary>
    public class BillFileOperator_RalvaDex
    {
        /// <summary>
        /// Returns true only when the file loads and the XMLConst._gcgaikuang element holds all
        /// three required children: the _2LJLNUVWJukG0qTL element, the nested
        /// _30796E5054CL/_KL3QH8K527NJKZQ element and the _2Q5KXUY0TLYAR0S element. A missing one
        /// returns false at that point. When false comes back, detailInfo and the check records may
        /// already be partly filled. Any exception, such as an unreadable file or a non-numeric
        /// quantity, is caught and also gives false.
        /// </summary>
        public static bool GetTenderBillDataFromBillZbqd(string zbqdFilePath, ref List<CheckBillFileDataInfo> checkBillFxzbDataList, out BillFileZbqdDetailInfo detailInfo)
        {
            // Created before the try so the out parameter is assigned on every path, including the
            // catch.
            detailInfo = new BillFileZbqdDetailInfo();
            detailInfo.ZhuanYeGongChengList = new List<ZygczgjInfo>();
            detailInfo.CaiLiaoList = new Dictionary<string, double>();
            detailInfo.ZanLieJinETotal = 0;
            bool result = false;
            try
            {
                //加载招标清单文件
                XElement xRoot = XElement.Load(zbqdFilePath);

                //PCGXP01-bid 招标清单 PCGXP03-binfo 投标单位基本信息
                string fileRelType = XmlHelper.GetXmlAttributeValue(xRoot, XMLConst.Coo5_work___file_rel_type__undefined__);
                if (xRoot != null)
                {
                    // Every later lookup is relative to this element; without it the method
                    // returns false.
                    XElement xGCGaiKuangElement = xRoot.Element(XMLConst._gcgaikuang);
                    if (xGCGaiKuangElement != null)
                    {
                        //工程概况列表
                        if (xRoot.Element(XMLConst._gcgaikuang).Element(XMLConst._2LJLNUVWJukG0qTL) != null)
                        {
                            XElement xGongChengGaiKuangElment = xRoot.Element(XMLConst._gcgaikuang).Element(XMLConst._2LJLNUVWJukG0qTL);

                            //对比--招标清单工号
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                foreach (var item in checkBillFxzbDataList)
                                {
                                    // Records whose CheckBillRelationName has no matching child
                                    // are left untouched, so they keep IsMatch "1" and the empty
                                    // ContentInFxzb set by PrepareCheckBillFileDataList.
                                    if (xGongChengGaiKuangElment.Element(item.CheckBillRelationName) != null)
                                    {
                                        item.ContentInFxzb = xGongChengGaiKuangElment.Element(item.CheckBillRelationName).Value;

                                        // This is a plain ordinal string comparison, so a
                                        // difference in case or whitespace counts as a mismatch.
                                        // IsMatch is only ever lowered to "0" and never reset, so
                                        // a flagged record stays unmatched.
                                        if (item.Content != item.ContentInFxzb)
                                        {
                                            item.IsMatch = "0";
                                            item.ForeGroundColor = "#FFF7321C";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }

                        //投标人比较--物价波动
                        if (xRoot.Element(XMLConst._gcgaikuang).Element(XMLConst._30796E5054CL) != null &&
                            xRoot.Element(XMLConst._gcgaikuang).Element(XMLConst._30796E5054CL).Element(XMLConst._KL3QH8K527NJKZQ) != null)
                        {
                            var xWuJiaBoDongElement = xRoot.Element(XMLConst._gcgaikuang).Element(XMLConst._30796E5054CL).Element(XMLConst._KL3QH8K527NJKZQ);
                            //01-约定风险(无调整)
                            //比对 "...是否实行物价波动调整"
                            //是否实行物价波动调整 
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                foreach (var item in checkBillFxzbDataList)
                                {
                                    if (xWuJiaBoDongElement.Element(item.CheckBillRelationName) != null)
                                    {
                                        // If a record's name also appears under the first element,
                                        // its ContentInFxzb is overwritten here, while any IsMatch
                                        // "0" set earlier stays.
                                        item.ContentInFxzb = xWuJiaBoDongElement.Element(item.CheckBillRelationName).Value;

                                        if (item.CheckBillRelationName == XMLConst._1c00000030801)
                                        {
                                            // For this one field, Content may list several
                                            // accepted values separated by commas. The record
                                            // fails only when the file value equals neither one of
                                            // the parts nor the whole string. Example: Content
                                            // "01,02" with file value "02" stays matched, while
                                            // file value "03" is flagged.
                                            if (!item.Content.Split(',').Contains(item.ContentInFxzb) && item.Content != item.ContentInFxzb)
                                            {
                                                item.IsMatch = "0";
                                                item.ForeGroundColor = "#FFF7321C";
                                            }
                                        }
                                        else
                                        {
                                            if (item.Content != item.ContentInFxzb)
                                            {
                                                item.IsMatch = "0";
                                                item.ForeGroundColor = "#FFF7321C";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }


                        //专业工程暂估价

                        if (xRoot.Element(XMLConst._gcgaikuang).Element(XMLConst._2Q5KXUY0TLYAR0S) != null)
                        {
                            // Items are selected from the overview element through the XPath in
                            // _030788M9NWXQI5AdsxWVv. The _2Q5KXUY0TLYAR0S element tested above
                            // only decides whether this block runs at all.
                            var zyGcList = xGCGaiKuangElement.XPathSelectElements(XMLConst._030788M9NWXQI5AdsxWVv);
                            if (zyGcList != null)
                            {
                                foreach (var item in zyGcList)
                                {
                                    if (item.Element(XMLConst._3QHGXLT31L757) != null &&
                                        item.Element(XMLConst._3QHGXLT31L757).Elements(XMLConst._CV31YP8Z22CPPRTMLYVS) != null)
                                    {
                                        // The list is materialised so the count test can skip
                                        // groups with no rows.
                                        IList<XElement> list = item.Element(XMLConst._3QHGXLT31L757).Elements(XMLConst._CV31YP8Z22CPPRTMLYVS).ToList();
                                        if (list != null && list.Count > 0)
                                        {
                                            //处理数据
                                            foreach (var subItem in list)
                                            {
                                                // PCGXP01 files keep the price fields BhsPrice, Zzs,
                                                // HsPrice and Remark. Any other relation type keeps
                                                // only Total and an empty PrjType, so
                                                // UpdateDataFromZbqd fills different columns
                                                // depending on the file type.
                                                if (fileRelType == "PCGXP01")
                                                {
                                                    var packageGuid = XmlHelper.GetElementValue(subItem, XMLConst.UMCnsWJPjLlwpcu8);
                                                    var flag = XmlHelper.GetElementValue(subItem, XMLConst.Y_UxonsKUU7YyEmMlElq);//发包方

                                                    // FbType maps the package value to one of two
                                                    // labels, and FbPerson maps the flag to one of three
                                                    // GLOBAL_CONST labels. Any other value becomes an
                                                    // empty string.
                                                    detailInfo.ZhuanYeGongChengList.Add(new ZygczgjInfo
                                                    {
                                                        Idx = XmlHelper.GetElementValue(subItem, XMLConst.Uzpjq2_repem_orde2htt),
                                                        Name = XmlHelper.GetElementValue(subItem, XMLConst.Uzpjq_repem___em1gyp__c),
                                                        BhsPrice = Helper.ToDecimal(XmlHelper.GetElementValue(subItem, XMLConst.Ie7agpqvw)),
                                                        Zzs = Helper.ToDecimal(XmlHelper.GetElementValue(subItem, XMLConst.No108vqvw)),
                                                        HsPrice = Helper.ToDecimal(XmlHelper.GetElementValue(subItem, XMLConst.Qucr3rfidojuChYPMgdBKP)),
                                                        Remark = XmlHelper.GetElementValue(subItem, XMLConst.Px_leb_lp_ep9e),
                                                        FbType = packageGuid == XMLConst._KOC16570F217YJ
                                                       ? "总承包" : (packageGuid == XMLConst._VYMYEV5FLVYJTDwy2GKVZ) ? "非总承包" : "",
                                                        FbPerson = flag == GLOBAL_CONST.FBPERSON_SUPPLIER ? GLOBAL_CONST.Supplier : (flag == GLOBAL_CONST.FBPERSON_CLIENT) ? GLOBAL_CONST.CLIENT : (flag == GLOBAL_CONST.FBPERSON_FREE) ? GLOBAL_CONST.FREE : ""
                                                    });
                                                }
                                                else
                                                {
                                                    var packageGuid = XmlHelper.GetElementValue(subItem, XMLConst.UMCnsWJPjLlwpcu8);
                                                    var flag = XmlHelper.GetElementValue(subItem, XMLConst.Y_UxonsKUU7YyEmMlElq);//发包方
                                                    detailInfo.ZhuanYeGongChengList.Add(new ZygczgjInfo
                                                    {
                                                        Idx = XmlHelper.GetElementValue(subItem, XMLConst.Uzpjq2_repem_orde2htt),
                                                        Name = XmlHelper.GetElementValue(subItem, XMLConst.Uzpjq_repem___em1gyp__c),
                                                        PrjType = "",
                                                        FbType = packageGuid == XMLConst._KOC16570F217YJ
                                                          ? "总承包" : (packageGuid == XMLConst._VYMYEV5FLVYJTDwy2GKVZ) ? "非总承包" : "",
                                                        FbPerson = flag == GLOBAL_CONST.FBPERSON_SUPPLIER ? GLOBAL_CONST.Supplier : (flag == GLOBAL_CONST.FBPERSON_CLIENT) ? GLOBAL_CONST.CLIENT : (flag == GLOBAL_CONST.FBPERSON_FREE) ? GLOBAL_CONST.FREE : "",
                                                        Total = Helper.ToDecimal(XmlHelper.GetElementValue(subItem, XMLConst.Uzpjq205al))
                                                    });
                                                }
                                            }
                                        }
                                    }

                                    //550零星
                                    if (item.Element(XMLConst.NI1_ameu) != null &&
                                        item.Element(XMLConst.NI1_ameu).Elements(XMLConst.NI1_am) != null)
                                    {
                                        // Rows in this group are merged by name into CaiLiaoList,
                                        // across every item selected above.
                                        IList<XElement> list = item.Element(XMLConst.NI1_ameu).Elements(XMLConst.NI1_am).ToList();
                                        if (list != null && list.Count > 0)
                                        {
                                            //处理数据
                                            foreach (var subItem in list)
                                            {
                                                string caiLiaoName = subItem.Element(XMLConst.NI1_name) != null ? subItem.Element(XMLConst.NI1_name).Value : string.Empty;
                                                // Quantities are divided by 10000 and rounded to
                                                // four decimals with Math.Round's default to-even
                                                // midpoint rule. For example, "123456" gives 12.3456
                                                // and "12345.67" gives 1.2346. A missing element
                                                // counts as 0, but a non-numeric value throws and
                                                // ends the method with false.
                                                double caiLiaoCount = subItem.Element(XMLConst.NI1_e) != null ? Math.Round(Convert.ToDouble(subItem.Element(XMLConst.NI1_e).Value) / 10000, 4) : 0;

                                                // Entries with the same name are summed: two rows of
                                                // 2.5 and 1.25 under one name leave 3.75. Rows
                                                // without a name element all share one key.
                                                if (!detailInfo.CaiLiaoList.ContainsKey(caiLiaoName))
                                                {
                                                    detailInfo.CaiLiaoList.Add(caiLiaoName, caiLiaoCount);
                                                }
                                                else
                                                {
                                                    detailInfo.CaiLiaoList[caiLiaoName] = detailInfo.CaiLiaoList[caiLiaoName] + caiLiaoCount;
                                                }
                                            }
                                        }
                                    }
                                }
                            }


                            //暂列金额
                            var ls01 = xGCGaiKuangElement.XPathSelectElements(XMLConst._30796E5071MA);
                            if (ls01 != null)
                            {
                                // Every row under every element matched by the _30796E5071MA XPath
                                // is added into ZanLieJinETotal, which starts at 0.
                                foreach (var item in ls01.Where(x => x.Elements(XMLConst._CV31YP8Z22CPPRTMLYVS) != null))
                                {
                                    var list = item.Elements(XMLConst._CV31YP8Z22CPPRTMLYVS).ToList();
                                    if (list != null && list.Count > 0)
                                    {
                                        //处理数据
                                        foreach (var subItem in list)
                                        {
                                            // This uses the same element read as HsPrice above,
                                            // scaled and rounded before it is added, so the total
                                            // is a sum of rounded values. For example, 15000 and
                                            // 25000 add 1.5 and 2.5 for 4.0.
                                            double elementValue = subItem.Element(XMLConst.Qucr3rfidojuChYPMgdBKP) != null ? Math.Round(Convert.ToDouble(subItem.Element(XMLConst.Qucr3rfidojuChYPMgdBKP).Value) / 10000, 4) : 0;

                                            detailInfo.ZanLieJinETotal += elementValue;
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

                // This is reached only when every required element was present and nothing threw.
                result = true;
            }
            catch (Exception ex)
            {
                // The exception is discarded: callers see only false, together with whatever was
                // filled in before the failure.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Builds the check records read by GetTenderBillDataFromBillZbqd, one per ProjectInfoList
        /// entry with a non-empty CheckBillRelationName, in list order. Each record starts matched,
        /// with the default foreground color and an empty ContentInFxzb. A null file, a null list
        /// or no qualifying entries gives an empty list rather than null.
        /// </summary>
        public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(BidderFileInfo prjFile)
        {
            List<CheckBillFileDataInfo> result = new List<CheckBillFileDataInfo>();

            if (prjFile != null && prjFile.ProjectInfoList != null)
            {
                // Entries without a relation name are dropped because the XML check uses that name
                // as the child element name.
                List<ProjectNumberInfo> projectNumberList = prjFile.ProjectInfoList.Where(t => !string.IsNullOrEmpty(t.CheckBillRelationName)).ToList();
                if (projectNumberList != null && projectNumberList.Count > 0)
                {
                    foreach (var item in projectNumberList)
                    {
                        result.Add(new CheckBillFileDataInfo
                        {
                            Name = item.Name,
                            CheckBillRelationName = item.CheckBillRelationName,
                            Content = item.Value,
                            ContentInFxzb = "",
                            IsMatch = "1",
                            ForeGroundColor = "#FF23272C"
                        });
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Replaces the rows of the first table whose Code equals
        /// GLOBAL_CONST.PROJECT_TABLE_ZYGCZGJ with one row per ZhuanYeGongChengList item, in list
        /// order. currentProjectInfo and its AllProjectTableList must be non-null. If no table
        /// matches, nothing changes.
        /// </summary>
        public static void UpdateDataFromZbqd(ProjectEditInfo currentProjectInfo, BillFileZbqdDetailInfo billFileDetailInfo)
        {
            if (billFileDetailInfo == null)
            {
                // A null detail is treated as empty, so the existing rows are still cleared and no
                // new ones are added.
                billFileDetailInfo = new BillFileZbqdDetailInfo();
            }

            var targetProject = currentProjectInfo.AllProjectTableList.FirstOrDefault(x => x.Code == GLOBAL_CONST.PROJECT_TABLE_ZYGCZGJ);
            if (targetProject != null)
            {
                if (targetProject.TabRows == null)
                {
                    targetProject.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                }
                else
                {
                    // The collection is cleared rather than replaced, so the same instance is kept
                    // and no earlier row survives.
                    targetProject.TabRows.Clear();
                }

                foreach (var item in billFileDetailInfo.ZhuanYeGongChengList)
                {
                    ProjectSpecializedRowInfo rowInfo = new ProjectSpecializedRowInfo();
                    // Each row gets a fresh GUID, so rebuilding from the same file produces rows
                    // with new ids every time.
                    rowInfo.RowId = Guid.NewGuid().ToString();
                    // Each row gets its own dictionary so its cells stay separate from those of
                    // the rows added before it.
                    var newRow = new ObservableDictionary<string, ProjectSpecializedInfo>();//必须内部声明新的
                    foreach (var columns in targetProject.TabColumns)
                    {
                        ProjectSpecializedInfo cell = new ProjectSpecializedInfo();
                        cell.Name = columns.Name;
                        cell.WordShowIdx = columns.WordShowIdx;

                        // The column Name picks the item field. Price columns are filled only by
                        // items read from PCGXP01 files, and zhanguji only by the others, so the
                        // remaining columns show whatever the item holds by default. Names outside
                        // this list get an empty value.
                        switch (columns.Name)
                        {
                            case "projIdx":
                                cell.Value = item.Idx;
                                break;
                            case "projName":
                                cell.Value = item.Name;
                                break;
                            case "projType":
                                cell.Value = item.PrjType;
                                break;
                            case "fbType":
                                cell.Value = item.FbType;
                                break;
                            case "fbPerson":
                                cell.Value = item.FbPerson;
                                break;
                            case "zhanguji":
                                cell.Value = item.Total.ToString();
                                break;
                            case "totalPrice":
                                cell.Value = item.BhsPrice.ToString();
                                break;
                            case "taxation":
                                cell.Value = item.Zzs.ToString();
                                break;
                            case "totalPriceTax":
                                cell.Value = item.HsPrice.ToString();
                                break;
                            case "descp":
                                cell.Value = item.Remark;
                                break;
                            default:
                                cell.Value = "";
                                break;
                        }

                        cell.Id = columns.Id;

                        // Cells are keyed by column Id; the Name was used above only to choose the
                        // value.
                        newRow.Add(columns.Id, cell);
                    }

                    rowInfo.TabRows = newRow;

                    // This flag is set once per added row, so with an empty item list the rows are
                    // cleared but the flag is not set.
                    targetProject.IsValueChange = true;//每次添加，都可以生效

                    targetProject.TabRows.Add(rowInfo);
                }
            }
        }
    }
}
