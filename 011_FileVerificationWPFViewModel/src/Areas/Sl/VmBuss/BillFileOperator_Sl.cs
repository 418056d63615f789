/*
 * Checks a bill XML file against the project's own indicator values, and moves its
 * specialized-engineering rows into a project table. PrepareCheckBillFileDataList turns the
 * project's linked fields into check items that start out as matches.
 * GetTenderBillDataFromBillZbqd loads the XML and compares those items in place, flagging
 * differences. It also gathers engineering rows, material sums and a provisional-amount total into
 * a detail object. UpdateDataFromZbqd then replaces the rows of the "专业工程量清单表" table with that
 * object's engineering list, so the three are meant to run in this order.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    public class BillFileOperator_Sl
    {
        /// <summary>
        /// Fills the check items and detailInfo from one file and returns true only if every
        /// required section exists and nothing throws. Load errors, bad XML and non-numeric amounts
        /// are all caught and end in false. The items and detailInfo can already be partly changed
        /// when false comes back, because comparison and collection run section by section before a
        /// later missing section returns. The list is never reassigned; only its items are changed.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool GetTenderBillDataFromBillZbqd(string zbqdFilePath, ref List<CheckBillFileDataInfo> checkBillFxzbDataList, out BillFileZbqdDetailInfo detailInfo)
        {
            detailInfo = new BillFileZbqdDetailInfo();
            detailInfo.ZhuanYeGongChengList = new List<ZygczgjInfo>();
            detailInfo.CaiLiaoList = new Dictionary<string, double>();
            detailInfo.ZanLieJinETotal = 0;
            var flag = false;

            try
            {
                // 读取主XML文件  
                #region 转换分系统指标
                var fxzbXmlData = XElement.Load(zbqdFilePath);
                if (fxzbXmlData != null)
                {
                    var dataTable = fxzbXmlData.Element("文件行列表");
                    if (dataTable != null)
                    {
                        //-----------------------------经济特征指标(主表).主体行----------------------------
                        if (dataTable.Element("经济特征指标(主表).主体行") != null)
                        {
                            var jjtzZbZt = fxzbXmlData.Element("文件行列表").Element("经济特征指标(主表).主体行");

                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                foreach (var fxzbData in checkBillFxzbDataList)
                                {
                                    // Items whose linked name is absent from this row keep their
                                    // previous ContentInFxzb and flags. An item present in both
                                    // indicator sections ends with the second section's value, but
                                    // a "否" set by the first section is never reset.
                                    if (jjtzZbZt.Element(fxzbData.CheckBillRelationName) != null)
                                    {
                                        fxzbData.ContentInFxzb = jjtzZbZt.Element(fxzbData.CheckBillRelationName).Value;
                                        // The comparison is plain ordinal string equality with no
                                        // trimming, so "12" and "12.0" count as different.
                                        if (fxzbData.Content != fxzbData.ContentInFxzb)
                                        {
                                            fxzbData.IsMatch = "否";
                                            fxzbData.ForeGroundColor = "Red";
                                        }
                                    }
                                }
                            }
                        }
                        else { return false; }

                        //-----------------------------经济技术指标(分系统指标).主体行-------------------------------------
                        if (dataTable.Element("经济技术指标(分系统指标).主体行") != null && dataTable.Element("经济技术指标(分系统指标).主体行").Element("经济技术指标(分系统指标).主体行.1") != null)
                        {
                            var jjtzZbZt = fxzbXmlData.Element("文件行列表").Element("经济技术指标(分系统指标).主体行")
                                .Element("经济技术指标(分系统指标).主体行.1");
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                foreach (var fxzbData in checkBillFxzbDataList)
                                {
                                    if (jjtzZbZt.Element(fxzbData.CheckBillRelationName) != null)
                                    {
                                        fxzbData.ContentInFxzb = jjtzZbZt.Element(fxzbData.CheckBillRelationName).Value;
                                        if (fxzbData.CheckBillRelationName == "持续时间(月)") //需求：持续时间可以出现多个，多个的情况下，必须是弹出数据都在持续时间的结果中
                                        {
                                            // Duration may list several allowed values separated
                                            // by commas, so a match means the file value is one of
                                            // them. For example, "6,12" against "12" matches and
                                            // against "8" does not. The equality test still
                                            // matches when the file value itself holds a comma,
                                            // such as "6,12" against "6,12". A space after the
                                            // comma, as in "6, 12", leaves " 12" in the split, so
                                            // "12" fails.
                                            if (!fxzbData.Content.Split(',').Contains(fxzbData.ContentInFxzb) && fxzbData.Content != fxzbData.ContentInFxzb)
                                            {
                                                fxzbData.IsMatch = "否";
                                                fxzbData.ForeGroundColor = "Red";
                                            }
                                        }
                                        else
                                        {
                                            if (fxzbData.Content != fxzbData.ContentInFxzb)
                                            {
                                                fxzbData.IsMatch = "否";
                                                fxzbData.ForeGroundColor = "Red";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else { return false; }

                        //------------------------------主要工程工作内容(主表)----------------------------------------
                        if (dataTable.Element("主要工程工作内容(主表)") != null)
                        {
                            //专业工程清单
                            var tableRowList1 = dataTable.XPathSelectElements("//主要工程工作内容(主表)/主体行//分系统专业工程构成和工作内容(经济特征)");
                            if (tableRowList1 != null)
                            {
                                foreach (var tableRow in tableRowList1)
                                {
                                    if (tableRow.Element("数据表行列表") != null)
                                    {
                                        IList<XElement> tableRow1List = tableRow.Element("数据表行列表").Elements("数据表行列表.行列表").ToList();
                                        if (tableRow1List != null && tableRow1List.Count > 0)
                                        {
                                            foreach (var tableRow1 in tableRow1List)
                                            {
                                                // Contract type "0" and "1" get fixed labels, and
                                                // any other value, including a missing one, becomes
                                                // "租赁". Subcontractor codes "0" to "2" get labels,
                                                // and anything else becomes an empty string.
                                                var fbTypeOrg = XmlHelper.GetElementValue(tableRow1, "发包类型");

                                                var fbPersionOrg = XmlHelper.GetElementValue(tableRow1, "分包人");
                                                detailInfo.ZhuanYeGongChengList.Add(new ZygczgjInfo()
                                                {
                                                    Idx = XmlHelper.GetElementValue(tableRow1, "序号"),
                                                    Name = XmlHelper.GetElementValue(tableRow1, "专业工程(系统)名称"),
                                                    PrjType = "",
                                                    FbType = fbTypeOrg == "0" ? "自行完成工程量" : (fbTypeOrg == "1" ? "对外分包工程量" : "租赁"),
                                                    FbPerson = fbPersionOrg == "0" ? "承包人自行完成" : (fbPersionOrg == "1" ? "单独指定分包人" : fbPersionOrg == "2" ? "联合体协议成员" : ""),
                                                    Total = XmlHelper.GetElementValue(tableRow1, "合价").ToDecimal()
                                                });
                                            }
                                        }
                                    }

                                    //材料清单
                                    if (tableRow.Element("数据表行列表") != null)
                                    {
                                        // The same rows are read a second time, so each row adds
                                        // one engineering entry and also adds to one material
                                        // total.
                                        IList<XElement> tableRow2List = tableRow.Element("数据表行列表").Elements("数据表行列表.行列表").ToList();
                                        if (tableRow2List != null && tableRow2List.Count > 0)
                                        {
                                            foreach (var tableRow2 in tableRow2List)
                                            {
                                                // Rows without a material name all add to the entry
                                                // under the empty-string key.
                                                string caiLiaoMingCheng = tableRow2.Element("材料名称") != null ? tableRow2.Element("材料名称").Value : string.Empty;
                                                // The amount is divided by 10000 and rounded to four
                                                // decimals per row before it is added. For example,
                                                // "25000" gives 2.5. A missing element counts as 0,
                                                // and a non-numeric value throws, which makes the
                                                // whole call return false.
                                                double zhuYaoGong = tableRow2.Element("主要工程量(万元)") != null ? Math.Round(Convert.ToDouble(tableRow2.Element("主要工程量(万元)").Value) / 10000, 4) : 0;

                                                if (!detailInfo.CaiLiaoList.ContainsKey(caiLiaoMingCheng))
                                                {
                                                    detailInfo.CaiLiaoList.Add(caiLiaoMingCheng, zhuYaoGong);
                                                }
                                                else
                                                {
                                                    // Repeated names are summed, so "钢材" rows of 1.2 and
                                                    // 0.3 end as 1.5.
                                                    detailInfo.CaiLiaoList[caiLiaoMingCheng] = detailInfo.CaiLiaoList[caiLiaoMingCheng] + zhuYaoGong;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            //暂列金额表
                            var tableRowList2 = dataTable.XPathSelectElements("//主要工程工作内容(主表)/主体行//暂列金额表");
                            if (tableRowList2 != null)
                            {
                                foreach (var tableRow in tableRowList2.Where(x => x.Elements("数据表行列表.行列表") != null))
                                {
                                    // Here the rows are direct children of 暂列金额表, with no 数据表行列表
                                    // wrapper as in the engineering list.
                                    IList<XElement> tableRowList = tableRow.Elements("数据表行列表.行列表").ToList();
                                    if (tableRowList != null && tableRowList.Count > 0)
                                    {
                                        foreach (var tableRow3 in tableRowList)
                                        {
                                            // Each row's total is scaled like the material amounts
                                            // and added to the running total. For example, "15000"
                                            // and "5000" give 1.5 + 0.5 = 2.0.
                                            var total = tableRow3.Element("合计(万元)") != null ? Math.Round(Convert.ToDouble(tableRow3.Element("合计(万元)").Value) / 10000, 4) : 0;
                                            detailInfo.ZanLieJinETotal = detailInfo.ZanLieJinETotal + total;
                                        }
                                    }
                                }
                            }
                        }
                        else { return false; }

                    }
                    else { return false; }
                }
                #endregion

                // This is reached only after all the required sections have been found and
                // processed.
                flag = true;
            }
            catch (Exception)
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// Builds one check item for each project entry that has a non-empty linked name. A null
        /// file or a null list gives an empty result, and the later comparison then just skips.
        /// Every item starts as "是" with black text, so only the later comparison can mark it as a
        /// mismatch.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(BidderFileInfo prjFile)
        {
            var checkBillFileDataList = new List<CheckBillFileDataInfo>();

            if (prjFile != null && prjFile.ProjectInfoList != null)
            {

                var prjNumberList = prjFile.ProjectInfoList.Where(t => !string.IsNullOrEmpty(t.CheckBillRelationName)).ToList();
                if (prjNumberList != null && prjNumberList.Count > 0)
                {
                    foreach (var prjNum in prjNumberList)
                    {
                        checkBillFileDataList.Add(new CheckBillFileDataInfo()
                        {
                            Name = prjNum.Name,
                            CheckBillRelationName = prjNum.CheckBillRelationName,
                            Content = prjNum.Value, ContentInFxzb = "", IsMatch = "是", ForeGroundColor = "Black"
                        });
                    }
                }
            }
            return checkBillFileDataList;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void UpdateDataFromZbqd(ProjectEditInfo currentProjectInfo,
            BillFileZbqdDetailInfo billFileDetailInfo)
        {
            // A null detail object is treated as empty, which still clears the table below and
            // adds no rows.
            if (billFileDetailInfo == null)
            {
                billFileDetailInfo = new BillFileZbqdDetailInfo();
            }

            // currentProjectInfo and its table list must not be null. If no table has this code,
            // the method changes nothing.
            var scTableTemplate = currentProjectInfo.AllProjectTableList.FirstOrDefault(x => x.Code == "专业工程量清单表");
            if (scTableTemplate != null)
            {
                //填充专业工程量数据
                if (scTableTemplate.TabRows == null)
                {
                    scTableTemplate.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                }
                else
                {
                    // Existing rows are removed, so the table ends up holding only the file's
                    // entries rather than a merge with them.
                    scTableTemplate.TabRows.Clear();
                }
                foreach (var zyggckInfo in billFileDetailInfo.ZhuanYeGongChengList)
                {
                    var rowInfo = new ProjectSpecializedRowInfo();
                    rowInfo.RowId = Guid.NewGuid().ToString();
                    var dictItemDict = new ObservableDictionary<string, ProjectSpecializedInfo>();
                    // Each cell takes the entry field chosen by its column's name, and columns
                    // with any other name get an empty string.
                    foreach (var item in scTableTemplate.TabColumns)
                    {
                        var dictItem = new ProjectSpecializedInfo();
                        dictItem.Name = item.Name;
                        dictItem.WordShowIdx = item.WordShowIdx;
                        dictItem.Value = item.Name == "序号" ? zyggckInfo.Idx
                            : (item.Name == "专业工程名称" ? zyggckInfo.Name
                            : (item.Name == "子目特征描述" ? zyggckInfo.PrjType
                            : (item.Name == "专业工程发包和承包方式" ? zyggckInfo.FbType
                            : (item.Name == "专业工程分包人及预估合价(万元)" ? zyggckInfo.FbPerson
                            : (item.Name == "备注(评标)" ? zyggckInfo.Total.ToString() : "")))));

                        dictItem.Id = item.Id;
                        // Cells are keyed by column Id, so Ids must be unique in TabColumns,
                        // because Add throws on a repeated key.
                        dictItemDict.Add(item.Id, dictItem);
                    }
                    rowInfo.TabRows = dictItemDict;
                    // The change flag is set only when at least one row is added. An empty list
                    // clears the rows but leaves the flag as it was.
                    scTableTemplate.IsValueChange = true;
                    scTableTemplate.TabRows.Add(rowInfo);
                }

            }
        }
    }
}
