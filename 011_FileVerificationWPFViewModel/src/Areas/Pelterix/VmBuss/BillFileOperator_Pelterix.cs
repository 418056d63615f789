/*
 * Reads a bid price-list XML file into a project-row list, a per-code material dictionary and a
 * provisional-sum total, and compares selected form values against a prepared list of check items.
 * Three root layouts are recognised: "zbqd" and "zb_fgcqd" only yield project rows, while any
 * other root must carry a "Sheet1" element with form, quote and summary sections.
 * PrepareCheckBillFileDataList builds the check-item list that GetTenderBillDataFromBillZbqd then
 * marks in place. UpdateDataFromZbqd writes the resulting project rows into the project's
 * "ZyGczgjTable" table, replacing its previous rows.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss
{
    /// <summary>
    /// Stateless static helpers; all data passes through parameters, and check items are changed in
    /// place through the ref list.
    /// </summary>
    public class BillFileOperator_Pelterix
    {
        /// <summary>
        /// 从报价清单获取数据
        /// </summary>
        /// <param name="checkBillFxzbDataList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetTenderBillDataFromBillZbqd(string zbqdFilePath, ref List<CheckBillFileDataInfo> checkBillFxzbDataList, out BillFileZbqdDetailInfo detailInfo)
        {
            // detailInfo is created and its collections set before any parsing, so callers get a
            // non-null object with empty collections and a zero total even when the method returns
            // false.
            detailInfo = new BillFileZbqdDetailInfo();

            detailInfo.ZhuanYeGongChengList = new List<ZygczgjInfo>();
            detailInfo.CaiLiaoList = new Dictionary<string, double>();
            detailInfo.ZanLieJinETotal = 0;

            try
            {
                // A missing file, malformed XML or a non-numeric amount further down throws and is
                // caught below, so the caller sees only false.
                XElement xmlDocument = XElement.Load(zbqdFilePath);
                // For this layout each "qd" element under sbb/qdlb becomes one project row; a
                // missing child element leaves that property null rather than failing.
                if (xmlDocument.Name == "zbqd")
                {
                    foreach (var xL in xmlDocument.XPathSelectElements("/zbqd/sbb/qdlb/qd"))
                    {
                        detailInfo.ZhuanYeGongChengList.Add(new ZygczgjInfo
                        {
                            Idx = xL.XPathSelectElement("hh")?.Value,
                            Name = xL.XPathSelectElement("gcmc")?.Value,
                            PrjType = xL.XPathSelectElement("gclslx")?.Value,
                            Total = Helper.ToDecimal(xL.XPathSelectElement("je")?.Value),
                            FbType = xL.XPathSelectElement("fbxmlx")?.Value,
                            FbPerson = xL.XPathSelectElement("fbr")?.Value
                        });
                    }
                    // Returns before FileVersion or Sheet1 are looked at, so check items stay
                    // exactly as prepared and the material and provisional-sum outputs stay empty.
                    return true;
                }

                // This layout keeps rows directly under the root, reads the name from
                // "gcmc_value", takes PrjType from "bqslfbxm" and sets no FbType.
                if (xmlDocument.Name == "zb_fgcqd")
                {
                    foreach (var xL in xmlDocument.XPathSelectElements("/zb_fgcqd/qd"))
                    {
                        detailInfo.ZhuanYeGongChengList.Add(new ZygczgjInfo
                        {
                            Idx = xL.XPathSelectElement("hh")?.Value,
                            Name = xL.XPathSelectElement("gcmc_value")?.Value,
                            PrjType = xL.XPathSelectElement("bqslfbxm")?.Value,
                            Total = Helper.ToDecimal(xL.XPathSelectElement("je")?.Value),
                            FbPerson = xL.XPathSelectElement("fbr")?.Value
                        });
                    }
                    return true;
                }

                // FileVersion decides how the summary-table rows are mapped further down. Any
                // value other than "Pelterix2022" takes the older column layout.
                string fileVersion = XmlHelper.GetXmlAttributeValue(xmlDocument, "FileVersion");

                if (xmlDocument != null)
                {
                    // Under Sheet1 the form section, the nested quote section and the price
                    // summary section must all exist; if any one is missing the method returns
                    // false, with whatever has already been filled in left on detailInfo.
                    if (xmlDocument.Element("Sheet1") != null)
                    {
                        if (xmlDocument.Element("Sheet1").Element("表单数据") != null)
                        {
                            XElement zbdc = xmlDocument.Element("Sheet1").Element("表单数据");

                            // Each check item's CheckBillRelationName is used as a child element
                            // name; items with no matching element are skipped and keep their
                            // previous ContentInFxzb.
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                foreach (CheckBillFileDataInfo checkBillFileData in checkBillFxzbDataList)
                                {
                                    if (zbdc.Element(checkBillFileData.CheckBillRelationName) != null)
                                    {
                                        checkBillFileData.ContentInFxzb = zbdc.Element(checkBillFileData.CheckBillRelationName).Value;

                                        // Only mismatches are marked; a matching item keeps its
                                        // prior IsMatch and colour, and a mismatch marked here is
                                        // never cleared later in the method.
                                        if (checkBillFileData.Content != checkBillFileData.ContentInFxzb)
                                        {
                                            checkBillFileData.IsMatch = "否";
                                            checkBillFileData.ForeGroundColor = "Red";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }
                        // The quote values sit one level deeper, in an element of the same name
                        // nested inside the outer quote element.
                        if (xmlDocument.Element("Sheet1").Element("报价表数据") != null && xmlDocument.Element("Sheet1").Element("报价表数据").Element("报价表数据") != null)
                        {
                            XElement bjbsj = xmlDocument.Element("Sheet1").Element("报价表数据").Element("报价表数据");

                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                foreach (CheckBillFileDataInfo checkBillFileData in checkBillFxzbDataList)
                                {
                                    if (bjbsj.Element(checkBillFileData.CheckBillRelationName) != null)
                                    {
                                        // An item whose relation name appears in both sections
                                        // ends up with the quote section's value in ContentInFxzb,
                                        // but a mismatch from the form section still stands.
                                        checkBillFileData.ContentInFxzb = bjbsj.Element(checkBillFileData.CheckBillRelationName).Value;

                                        if (checkBillFileData.CheckBillRelationName == "投标附标段名称")
                                        {
                                            // Content is split on commas and matches if any piece
                                            // equals the file value, e.g. Content "A,B" with file
                                            // value "B" is not marked; an exact whole-string match
                                            // is also accepted.
                                            if (!checkBillFileData.Content.Split(',').Contains(checkBillFileData.ContentInFxzb) && (checkBillFileData.Content != checkBillFileData.ContentInFxzb))
                                            {
                                                checkBillFileData.IsMatch = "否";
                                                checkBillFileData.ForeGroundColor = "Red";
                                            }
                                        }
                                        else
                                        {
                                            if (checkBillFileData.Content != checkBillFileData.ContentInFxzb)
                                            {
                                                checkBillFileData.IsMatch = "否";
                                                checkBillFileData.ForeGroundColor = "Red";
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

                        if (xmlDocument.Element("Sheet1").Element("标报价汇总表") != null)
                        {
                            // Every Sheet1 child named 标报价汇总表 is processed, so detail rows and
                            // material amounts from several such elements are combined into the
                            // same outputs.
                            IEnumerable<XElement> bjhzb = xmlDocument.Element("Sheet1").XPathSelectElements("标报价汇总表");
                            if (bjhzb != null)
                            {
                                foreach (XElement bjhzbItem in bjhzb)
                                {
                                    if (bjhzbItem.Element("数据明细表") != null && bjhzbItem.Element("数据明细表").Elements("Row") != null)
                                    {
                                        // Each "Row" under 数据明细表 becomes one project row, appended
                                        // after any rows already in the list.
                                        IList<XElement> dataRows = bjhzbItem.Element("数据明细表").Elements("Row").ToList();
                                        if (dataRows != null && dataRows.Count > 0)
                                        {
                                            foreach (XElement dataRow in dataRows)
                                            {
                                                // In the 2022 layout the row carries separate
                                                // pre-tax, tax and tax-inclusive prices plus a
                                                // remark, but Total and PrjType are not set.
                                                if (fileVersion == "Pelterix2022")
                                                {
                                                    // f2 and f3 are coded values: f2 "1" gives 施工发包, "2"
                                                    // gives 采购发包 and anything else 未知; f3 "1", "2" and
                                                    // "3" give 招标人, 总承包人 and 专业承包人, anything else an
                                                    // empty string.
                                                    string fbType = XmlHelper.GetElementValue(dataRow, "f2");
                                                    string fbPerson = XmlHelper.GetElementValue(dataRow, "f3");
                                                    detailInfo.ZhuanYeGongChengList.Add(new ZygczgjInfo
                                                    {
                                                        Idx = XmlHelper.GetElementValue(dataRow, "f1"),
                                                        Name = XmlHelper.GetElementValue(dataRow, "f4"),
                                                        BhsPrice = Helper.ToDecimal(XmlHelper.GetElementValue(dataRow, "f5")),
                                                        Zzs = Helper.ToDecimal(XmlHelper.GetElementValue(dataRow, "f6")),
                                                        HsPrice = Helper.ToDecimal(XmlHelper.GetElementValue(dataRow, "f7")),
                                                        Remark = XmlHelper.GetElementValue(dataRow, "f10"),
                                                        FbType = (fbType == "1" ? "施工发包" : (fbType == "2" ? "采购发包" : "未知")),
                                                        FbPerson = (fbPerson == "1" ? "招标人" : (fbPerson == "2" ? "总承包人" : (fbPerson == "3" ? "专业承包人" : "")))
                                                    });
                                                }
                                                else
                                                {
                                                    // The older layout takes the name from f10 and the
                                                    // single amount from f6 into Total, with PrjType set
                                                    // to an empty string and no separate price columns.
                                                    string fbType = XmlHelper.GetElementValue(dataRow, "f2");
                                                    string fbPerson = XmlHelper.GetElementValue(dataRow, "f3");
                                                    detailInfo.ZhuanYeGongChengList.Add(new ZygczgjInfo
                                                    {
                                                        Idx = XmlHelper.GetElementValue(dataRow, "f1"),
                                                        Name = XmlHelper.GetElementValue(dataRow, "f10"),
                                                        PrjType = "",
                                                        FbType = (fbType == "1" ? "施工发包" : (fbType == "2" ? "采购发包" : "未知")),
                                                        FbPerson = (fbPerson == "1" ? "招标人" : (fbPerson == "2" ? "总承包人" : (fbPerson == "3" ? "专业承包人" : ""))),
                                                        Total = Helper.ToDecimal(XmlHelper.GetElementValue(dataRow, "f6"))
                                                    });
                                                }
                                            }
                                        }
                                    }

                                    if (bjhzbItem.Element("材料汇总表") != null && bjhzbItem.Element("材料汇总表").Elements("Row") != null)
                                    {
                                        IList<XElement> dataRows = bjhzbItem.Element("材料汇总表").Elements("Row").ToList();
                                        if (dataRows != null && dataRows.Count > 0)
                                        {
                                            foreach (XElement dataRow in dataRows)
                                            {
                                                // A row with no f1 element is filed under an
                                                // empty-string code.
                                                string code = dataRow.Element("f1") != null ? dataRow.Element("f1").Value : string.Empty;
                                                // The amount is divided by 10000 and rounded to four
                                                // decimals, e.g. f4 "12345" gives 1.2345; a missing
                                                // f4 counts as 0.
                                                double je = dataRow.Element("f4") != null ? Math.Round(Convert.ToDouble(dataRow.Element("f4").Value) / 10000, 4) : 0;
                                                // Rows sharing a code are summed, e.g. 12345 and
                                                // 5000 under the same code give 1.2345 + 0.5 =
                                                // 1.7345.
                                                if (!detailInfo.CaiLiaoList.ContainsKey(code))
                                                {
                                                    detailInfo.CaiLiaoList.Add(code, je);
                                                }
                                                else
                                                {
                                                    detailInfo.CaiLiaoList[code] += je;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Unlike the other sections, the provisional-sum section is optional;
                            // with none present ZanLieJinETotal stays 0 and the method still
                            // returns true.
                            IEnumerable<XElement> zbxcb = xmlDocument.Element("Sheet1").XPathSelectElements("暂列金额汇总表");
                            if (zbxcb != null)
                            {
                                foreach (XElement zbxcbItem in zbxcb.Where(x => x.Elements("数据明细表") != null))
                                {
                                    // Here the 数据明细表 elements themselves are the rows, and their
                                    // f3 child holds the amount, rather than nested "Row"
                                    // elements.
                                    IList<XElement> dataRows = zbxcbItem.Elements("数据明细表").ToList();
                                    if (dataRows != null && dataRows.Count > 0)
                                    {
                                        foreach (XElement dataRow in dataRows)
                                        {
                                            // Same scaling as for materials: f3 "250000" adds 25
                                            // to the total, and rounding is applied per row before
                                            // summing.
                                            double je = dataRow.Element("f3") != null ? Math.Round(Convert.ToDouble(dataRow.Element("f3").Value) / 10000, 4) : 0;
                                            detailInfo.ZanLieJinETotal += je;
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
            }
            catch (Exception)
            {
                // Any partial results already added to detailInfo and the check items stay in
                // place; only the return value signals the failure.
                return false;
            }

            // Reached after all Sheet1 sections were processed.
            return true;
        }

        /// <summary>
        /// 获取当前Gczcb的审核指标
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(BidderFileInfo prjFile)
        {
            // Returns an empty list when prjFile or its ProjectInfoList is null, or when no entry
            // has a relation name.
            List<CheckBillFileDataInfo> checkDataList = new List<CheckBillFileDataInfo>();

            if (prjFile != null && prjFile.ProjectInfoList != null)
            {
                // Only project entries with a non-empty CheckBillRelationName can be looked up as
                // element names in the bill file, so the others are left out.
                List<ProjectNumberInfo> pelterixProjectNumberList = prjFile.ProjectInfoList.Where(t => !string.IsNullOrEmpty(t.CheckBillRelationName)).ToList();
                if (pelterixProjectNumberList != null && pelterixProjectNumberList.Count > 0)
                {
                    foreach (ProjectNumberInfo prjNumberItem in pelterixProjectNumberList)
                    {
                        // Each item starts as 未比对 with a grey colour and empty ContentInFxzb;
                        // GetTenderBillDataFromBillZbqd later changes only the items it finds
                        // differing.
                        checkDataList.Add(new CheckBillFileDataInfo
                        {
                            Name = prjNumberItem.Name,
                            CheckBillRelationName = prjNumberItem.CheckBillRelationName,
                            Content = prjNumberItem.Value,
                            ContentInFxzb = "",
                            IsMatch = "未比对",
                            ForeGroundColor = "#FF444444"
                        });
                    }
                }
            }

            return checkDataList;
        }

        /// <summary>
        /// Gczcb从报价表更新数据到工程量（对应项目配置表）
        /// </summary>
        /// <param name="currentProjectInfo"></param>
        /// <param name="billFileDetailInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateDataFromZbqd(ProjectEditInfo currentProjectInfo, BillFileZbqdDetailInfo billFileDetailInfo)
        {
            // A null detail object is replaced by a fresh one so the loop below has an object to
            // read from.
            if (billFileDetailInfo == null)
            {
                billFileDetailInfo = new BillFileZbqdDetailInfo();
            }

            // 更新专业工程预估价
            ProjectTable zyTable = currentProjectInfo.AllProjectTableList.FirstOrDefault(x => x.Code == "ZyGczgjTable");

            // If the project has no table with code "ZyGczgjTable" nothing is changed.
            if (zyTable != null)
            {
                if (zyTable.TabRows == null)
                {
                    zyTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                }
                else
                {
                    // Existing rows are removed, so each call replaces the table's rows with the
                    // rows from the bill file rather than merging them.
                    zyTable.TabRows.Clear();
                }

                foreach (ZygczgjInfo zyInfo in billFileDetailInfo.ZhuanYeGongChengList)
                {
                    ProjectSpecializedRowInfo specializedRowInfo = new ProjectSpecializedRowInfo();
                    // Each row gets a new GUID string as its id, so repeated imports of the same
                    // file produce different row ids.
                    specializedRowInfo.RowId = Guid.NewGuid().ToString();
                    ObservableDictionary<string, ProjectSpecializedInfo> zyGczgjRowDic = new ObservableDictionary<string, ProjectSpecializedInfo>();
                    // The table's own columns decide the cells: one cell per column, copying its
                    // name and WordShowIdx, with the value chosen by the column name.
                    foreach (ProjectSpecializedInfo colItem in zyTable.TabColumns)
                    {
                        ProjectSpecializedInfo specializedItem = new ProjectSpecializedInfo();
                        specializedItem.Name = colItem.Name;
                        specializedItem.WordShowIdx = colItem.WordShowIdx;

                        switch (colItem.Name)
                        {
                            case "序号":
                                specializedItem.Value = zyInfo.Idx;
                                break;
                            case "专业工程名称":
                            case "工程名称":
                                specializedItem.Value = zyInfo.Name;
                                break;
                            case "专业类别":
                            case "分包专业":
                                specializedItem.Value = zyInfo.PrjType;
                                break;
                            case "发包类型":
                                specializedItem.Value = zyInfo.FbType;
                                break;
                            case "发包人":
                                specializedItem.Value = zyInfo.FbPerson;
                                break;
                            case "金额":
                                specializedItem.Value = zyInfo.Total.ToString();
                                // 2022-layout rows leave Total at 0 and carry the amount in
                                // HsPrice, so a row with f7 "1500" shows 1500 here; older rows
                                // show Total.
                                if (zyInfo.Total == 0)
                                {
                                    specializedItem.Value = zyInfo.HsPrice.ToString();
                                }
                                break;
                            case "未税总价":
                                specializedItem.Value = zyInfo.BhsPrice.ToString();
                                break;
                            case "税金":
                                specializedItem.Value = zyInfo.Zzs.ToString();
                                break;
                            case "含税总价":
                                specializedItem.Value = zyInfo.HsPrice.ToString();
                                break;
                            case "备注":
                                specializedItem.Value = zyInfo.Remark;
                                break;
                            // Columns whose name is not recognised get an empty value but still
                            // get a cell, so every column stays present in the row.
                            default:
                                specializedItem.Value = "";
                                break;
                        }
                        specializedItem.Id = colItem.Id;
                        // Cells are keyed by column Id, not by column name.
                        zyGczgjRowDic.Add(colItem.Id, specializedItem);
                    }
                    specializedRowInfo.TabRows = zyGczgjRowDic;

                    // The change flag is set inside the loop, so when the bill yields no rows the
                    // table is still cleared but IsValueChange is not set here.
                    zyTable.IsValueChange = true;
                    zyTable.TabRows.Add(specializedRowInfo);
                }
            }
        }
    }
}
