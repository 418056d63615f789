/*
 * Checks a tender bill XML file against project values and copies its bill data into a project
 * table. PrepareCheckBillFileDataList builds the comparison items, and every item starts out
 * marked as matching. GetTenderBillDataFromBillZbqd then loads the file and marks the items whose
 * file value differs. It also collects bill entries, material estimate totals and a provisional
 * sum into a BillFileZbqdDetailInfo. UpdateDataFromZbqd turns that detail's entries into rows of
 * the "bidder_fill3" table. The check only ever marks items as mismatched, so a fresh list from
 * PrepareCheckBillFileDataList is needed before each comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    /// <summary>
    /// Holds no state; all three methods are static and share data only through the lists and
    /// detail objects passed between them.
    /// </summary>
    public class BillFileOperator_QuavoVel
    {
        /// <summary>
        /// 根据报表获取招标清单文件内容
        /// </summary>
        /// <param name="zbqdFilePath">招标清单文件路径</param>
        /// <param name="checkBillFxzbDataList">校核项目信息</param>
        public static bool GetTenderBillDataFromBillZbqd(string zbqdFilePath, ref List<CheckBillFileDataInfo> checkBillFxzbDataList, out BillFileZbqdDetailInfo detailInfo)
        {
            // The detail object is created before any parsing, so callers always get non-null
            // collections, even when the method returns false partway through or an exception is
            // caught.
            detailInfo = new BillFileZbqdDetailInfo();
            detailInfo.ZhuanYeGongChengList = new List<ZygczgjInfo>();
            detailInfo.CaiLiaoList = new Dictionary<string, double>();
            detailInfo.ZanLieJinETotal = 0;
            bool flag = false;
            try
            {
                // Load throws on a missing or malformed file; the catch below turns that into a
                // false result instead of letting the exception escape.
                XElement doc = XElement.Load(zbqdFilePath);
                // The version attribute is read from the root element and later decides which
                // field layout the bill entries are read with.
                string xmlVersion = XmlHelper.GetXmlAttributeValue(doc, "ver");

                if (doc != null)
                {
                    XElement root = doc.Element("project");
                    if (root != null)
                    {
                        // Without project_params the method returns false before touching the
                        // check list; the other early returns below can leave items already marked
                        // from this section.
                        if (root.Element("project_params") != null)
                        {
                            XElement element = doc.Element("project").Element("project_params");

                            //分析报表信息
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                // Each item is looked up by its CheckBillRelationName as a direct
                                // child element; an item with no such element keeps its empty
                                // ContentInFxzb and its matching state.
                                foreach (CheckBillFileDataInfo fxzb in checkBillFxzbDataList)
                                {
                                    if (element.Element(fxzb.CheckBillRelationName) != null)
                                    {
                                        fxzb.ContentInFxzb = element.Element(fxzb.CheckBillRelationName).Value;
                                        // The comparison is an exact, case-sensitive string check.
                                        // A mismatch is never reset here, so an item that fails in
                                        // this section stays mismatched even if it matches in
                                        // other_params.
                                        if (fxzb.Content != fxzb.ContentInFxzb)
                                        {
                                            fxzb.IsMatch = "不一致";
                                            fxzb.ForeGroundColor = "Red";
                                        }
                                    }
                                }

                            }
                        }
                        else
                        {
                            return false;
                        }                        

                        //Fill the SpecType
                        if (root.Element("project_other_params") != null && root.Element("project_other_params").Element("other_params") != null)
                        {
                            XElement element = root.Element("project_other_params").Element("other_params");

                            //分析报表信息
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                foreach (CheckBillFileDataInfo fxzb in checkBillFxzbDataList)
                                {
                                    if (element.Element(fxzb.CheckBillRelationName) != null)
                                    {
                                        // An item whose element appears in both sections ends up
                                        // holding the other_params value, because this assignment
                                        // overwrites the earlier one.
                                        fxzb.ContentInFxzb = element.Element(fxzb.CheckBillRelationName).Value;
                                        if (fxzb.CheckBillRelationName == "spec_type")
                                        {
                                            // For spec_type the expected content may hold several
                                            // comma-separated codes, and any one of them counts as
                                            // a match. For example, expected "1,3" and file value
                                            // "3" give Split → ["1","3"], which contains "3", so
                                            // the item is not marked.
                                            if ((!fxzb.Content.Split(',').Contains(fxzb.ContentInFxzb))
                                                 && fxzb.Content != fxzb.ContentInFxzb)
                                            {
                                                fxzb.IsMatch = "不一致";
                                                fxzb.ForeGroundColor = "Red";
                                            }
                                        }
                                        else
                                        {
                                            if (fxzb.Content != fxzb.ContentInFxzb)
                                            {
                                                fxzb.IsMatch = "不一致";
                                                fxzb.ForeGroundColor = "Red";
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

                        // Bill entries, material estimates and the provisional sum are all read
                        // only when bill_list exists; without it the method returns false.
                        if (root.Element("bill_list") != null)
                        {
                            // The XPath is relative to the project element, so it selects only
                            // bill_list_item elements directly under project/bill_list.
                            var zhuanyegongchengs = root.XPathSelectElements("bill_list/bill_list_item");
                            if (zhuanyegongchengs != null)
                            {
                                foreach (var item in zhuanyegongchengs)
                                {
                                    if (item.Element("item_entry") != null && item.Element("item_entry").Elements("entry") != null)
                                    {
                                        var items = item.Element("item_entry").Elements("entry").ToList();
                                        if (items != null && items.Count > 0)
                                        {
                                            foreach (var data in items)
                                            {
                                                // With this exact version, an entry fills the unit
                                                // price, tax rate, tax-inclusive price and remark
                                                // fields. Any other version string, including a
                                                // missing attribute, takes the else branch, which
                                                // reads Price into Total instead.
                                                if (xmlVersion == "2.2.6")
                                                {
                                                    string prjType = XmlHelper.GetElementValue(data, "SpecType");
                                                    string fbPerson = XmlHelper.GetElementValue(data, "Bidder");
                                                    detailInfo.ZhuanYeGongChengList.Add(new ZygczgjInfo()
                                                    {
                                                        Idx = XmlHelper.GetElementValue(data, "No"),
                                                        Name = XmlHelper.GetElementValue(data, "Name"),
                                                        BhsPrice = Helper.ToDecimal(XmlHelper.GetElementValue(data, "Price")),
                                                        Zzs = Helper.ToDecimal(XmlHelper.GetElementValue(data, "TaxRate")),
                                                        HsPrice = Helper.ToDecimal(XmlHelper.GetElementValue(data, "TaxPrice")),
                                                        Remark = XmlHelper.GetElementValue(data, "Remark"),
                                                        FbType = prjType == "1" ? "甲供材料" : prjType == "2" ? "暂估价材料" : "工料机",
                                                        FbPerson = fbPerson == "3" ? "投标前完成绝对价锁定设计及造价变更范围内的全部设计文件和甲方供应品清单、数量及技术参数，授权甲方采购和安装" : fbPerson == "2" ? "发包人" : fbPerson == "1" ? "乙方" : ""
                                                    });
                                                }
                                                else
                                                {
                                                    string prjType = XmlHelper.GetElementValue(data, "SpecType");
                                                    string fbPerson = XmlHelper.GetElementValue(data, "Bidder");
                                                    detailInfo.ZhuanYeGongChengList.Add(new ZygczgjInfo()
                                                    {
                                                        Idx = XmlHelper.GetElementValue(data, "No"),
                                                        Name = XmlHelper.GetElementValue(data, "Name"),
                                                        PrjType = "", //工程设备 需要从工程量清单导入
                                                        FbType = prjType == "1" ? "甲供材料" : prjType == "2" ? "暂估价材料" : "工料机",
                                                        FbPerson = fbPerson == "3" ? "投标前完成绝对价锁定设计及造价变更范围内的全部设计文件和甲方供应品清单、数量及技术参数，授权甲方采购和安装" : fbPerson == "2" ? "发包人" : fbPerson == "1" ? "乙方" : "",
                                                        Total = Helper.ToDecimal(XmlHelper.GetElementValue(data, "Price")) // 总价
                                                    });
                                                }
                                            }
                                        }
                                    }

                                    //2019-10-28，增加 材料暂估价表
                                    if(item.Element("material_est_price_table") != null && item.Element("material_est_price_table").Elements("entry") != null)
                                    {
                                        var items1 = item.Element("material_est_price_table").Elements("entry").ToList();
                                        if (items1 != null && items1.Count > 0)
                                        {
                                            foreach (var data in items1)
                                            {
                                                string costName = data.Element("Name") != null ? data.Element("Name").Value : string.Empty;//材料名称
                                                // Amounts are divided by 10000 and rounded to four
                                                // decimals per entry, before summing. For example,
                                                // "123456" becomes 12.3456. A missing Amount counts
                                                // as 0, and a non-numeric value throws, which makes
                                                // the whole method return false.
                                                double amount = data.Element("Amount") != null ? Math.Round(Convert.ToDouble(data.Element("Amount").Value) / 10000, 4) : 0;//工程量，单位：万元
                                                // Entries with the same name are summed under one
                                                // key; an entry without a Name element is added
                                                // under the empty-string key.
                                                if (!detailInfo.CaiLiaoList.ContainsKey(costName))
                                                {
                                                    detailInfo.CaiLiaoList.Add(costName, amount);
                                                }
                                                else
                                                {
                                                    // Two entries named alike with amounts 50000 and
                                                    // 25000 give 5.0 + 2.5 = 7.5 under that name.
                                                    detailInfo.CaiLiaoList[costName] = detailInfo.CaiLiaoList[costName] + amount;
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                            //暂列金额清单
                            var tingeCostBills = root.XPathSelectElements("temporary_price_bills");
                            if (tingeCostBills != null)
                            {
                                foreach (XElement costBill in tingeCostBills.Where(x => x.Elements("entry") != null))
                                {
                                    var items = costBill.Elements("entry").ToList();
                                    if (items != null && items.Count > 0)
                                    {
                                        foreach (var data in items)
                                        {
                                            // Each entry uses the same conversion as the material
                                            // amounts: divide by 10000, then round to four places.
                                            // So 8000 and 2000 add 0.8 + 0.2 = 1.0 to
                                            // ZanLieJinETotal.
                                            double amount = data.Element("Amount") != null ? Math.Round(Convert.ToDouble(data.Element("Amount").Value) / 10000, 4) : 0;//工程量，单位：万元
                                            detailInfo.ZanLieJinETotal = detailInfo.ZanLieJinETotal + amount;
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

                // Reached only when every required section was present and no exception was
                // thrown.
                flag = true;
            }
            catch (Exception)
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Builds one comparison item for each project info entry that has a non-empty
        /// CheckBillRelationName, in list order. A null file or a null info list gives an empty
        /// list.
        /// </summary>
        public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(BidderFileInfo prjFile)
        {
            List<CheckBillFileDataInfo> list = new List<CheckBillFileDataInfo>();
            if (prjFile != null && prjFile.ProjectInfoList != null)
            {
                var prjNumbers = prjFile.ProjectInfoList.Where(t => !String.IsNullOrEmpty(t.CheckBillRelationName)).ToList();
                if (prjNumbers != null && prjNumbers.Count > 0)
                {
                    foreach (var prjNumber in prjNumbers)
                    {
                        // Every item starts with the matching text, black color and an empty file
                        // value. GetTenderBillDataFromBillZbqd only switches items to the mismatch
                        // text and red, so these defaults stand for any item it does not mark.
                        list.Add(new CheckBillFileDataInfo
                        {
                            Name = prjNumber.Name,
                            CheckBillRelationName = prjNumber.CheckBillRelationName,
                            Content = prjNumber.Value,
                            ContentInFxzb = "",
                            IsMatch = "一致",
                            ForeGroundColor = "Black"
                        });
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 根据模板目标清单，来源清单数据，找到自己录入的数据，并进行对应复制
        /// </summary>
        /// <param name="currentProjectInfo"></param>
        /// <param name="billFileDetailInfo"></param>
        public static void UpdateDataFromZbqd(ProjectEditInfo currentProjectInfo, BillFileZbqdDetailInfo billFileDetailInfo)
        {
            // A null detail is replaced by an empty one, so the table is still emptied but no rows
            // are added.
            if (billFileDetailInfo == null)
                billFileDetailInfo = new BillFileZbqdDetailInfo();
            ProjectTable table = currentProjectInfo.AllProjectTableList.FirstOrDefault(x => x.Code == "bidder_fill3");
            if (table != null)
            {
                if (table.TabRows == null)
                {
                    table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                }
                else
                {
                    // Existing rows are cleared before new ones are added, so calling this twice
                    // does not duplicate entries.
                    table.TabRows.Clear();
                }
                foreach (ZygczgjInfo zygczgj in billFileDetailInfo.ZhuanYeGongChengList)
                {
                    ProjectSpecializedRowInfo tableRow = new ProjectSpecializedRowInfo();
                    // Each row gets a fresh GUID, so row ids differ on every import even for
                    // identical data.
                    tableRow.RowId = Guid.NewGuid().ToString();
                    ObservableDictionary<string, ProjectSpecializedInfo> tab_rows = new ObservableDictionary<string, ProjectSpecializedInfo>();
                    // A row holds one cell per table column, keyed by the column's Id and carrying
                    // its Name and WordShowIdx. Only the cell value is picked by the column name.
                    foreach (ProjectSpecializedInfo column in table.TabColumns)
                    {
                        ProjectSpecializedInfo info = new ProjectSpecializedInfo();
                        info.Name = column.Name;
                        info.WordShowIdx = column.WordShowIdx;
                        // Columns are matched by their display name; a column whose name is not
                        // listed below gets an empty value rather than being skipped.
                        switch (column.Name)
                        {
                            case "序号":
                                info.Value = zygczgj.Idx;
                                break;
                            case "名称":
                                info.Value = zygczgj.Name;
                                break;
                            case "工程设备":
                                info.Value = zygczgj.PrjType;
                                break;
                            case "发包类型":
                                info.Value = zygczgj.FbType;
                                break;
                            case "发包方/承包方":
                                info.Value = zygczgj.FbPerson;
                                break;
                            case "合计金额（元）":
                                // Decimal fields are written with ToString, so a value never read
                                // from the file, such as Total under the versioned layout, shows
                                // as "0".
                                info.Value = zygczgj.Total.ToString();
                                break;
                            case "不含税单价":
                                info.Value = zygczgj.BhsPrice.ToString();
                                break;
                            case "增值税":
                                info.Value = zygczgj.Zzs.ToString();
                                break;
                            case "含税单价":
                                info.Value = zygczgj.HsPrice.ToString();
                                break;
                            case "备注":
                                info.Value = zygczgj.Remark;
                                break;
                            default:
                                info.Value = "";
                                break;
                        }
                        info.Id = column.Id;
                        tab_rows.Add(column.Id, info);
                    }
                    tableRow.TabRows = tab_rows;
                    // The change flag is set only when at least one entry is added. Clearing the
                    // rows with an empty entry list does not set it here.
                    table.IsValueChange = true;
                    table.TabRows.Add(tableRow);
                }
            }
        }
    }
}
