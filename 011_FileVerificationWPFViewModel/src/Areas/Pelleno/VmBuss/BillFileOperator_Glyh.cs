/*
 * Checks a tender bill XML file against expected project values and pulls summary data out of it.
 * PrepareCheckBillFileDataList is called first: it turns a bidder's project entries into check
 * rows that start out matching. GetTenderBillDataFromBillZbqd then loads the XML and reads two
 * QDWJ sections, TZJGFXB and GCZBRXX/GCZBR. It fills each row's ContentInFxzb from those sections
 * and flags differences in place. It also collects specialist works entries, material quantities
 * summed by name, and a provisional sum total into the out detail object.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel.Areas.Pelleno.VmBuss
{
    /// <summary>
    /// 清单文件请求类
    /// </summary>
    public class BillFileOperator_Glyh
    {
        /// <summary>
        /// 获取 定标申报上传的清单文件 中 需要用到的相关数据
        /// </summary>
        public static bool GetTenderBillDataFromBillZbqd(string zbqdFilePath,
            ref List<CheckBillFileDataInfo> checkBillFxzbDataList, out BillFileZbqdDetailInfo detailInfo)
        {
            //初始化    
            detailInfo = new BillFileZbqdDetailInfo();
            // The out object and its collections are created before the try, so the caller always
            // gets a usable, possibly partly filled, detail object, even when the method returns
            // false.
            detailInfo.ZhuanYeGongChengList = new List<ZygczgjInfo>();
            detailInfo.CaiLiaoList = new Dictionary<string, double>();
            detailInfo.ZanLieJinETotal = 0;
            //方法返回值 默认false
            bool boolResult = false;
            try
            {
                // A missing file or malformed XML throws here; the catch below turns that into a
                // false return.
                XElement xeBillZbqd = XElement.Load(zbqdFilePath);
                if (xeBillZbqd != null)
                {
                    XElement xeQdwj = xeBillZbqd.Element("QDWJ");
                    if (xeQdwj != null)
                    {
                        //提取报价文件中的数据到‘分析指标’位置
                        if (xeQdwj.Element("TZJGFXB") != null)
                        {
                            // Rows are looked up by CheckBillRelationName as a child element name.
                            // Rows whose name is absent keep their initial values. The list is
                            // changed in place and the ref variable itself is never reassigned.
                            XElement xeTzjgfxb = xeBillZbqd.Element("QDWJ").Element("TZJGFXB");
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                foreach (CheckBillFileDataInfo checkBillFxzbDataInfo in checkBillFxzbDataList)
                                {
                                    if (xeTzjgfxb.Element(checkBillFxzbDataInfo.CheckBillRelationName) != null)
                                    {
                                        checkBillFxzbDataInfo.ContentInFxzb = xeTzjgfxb.Element(checkBillFxzbDataInfo.CheckBillRelationName).Value;
                                        // A plain string comparison: any difference, including
                                        // whitespace or number formatting, marks the row as a
                                        // mismatch.
                                        if (checkBillFxzbDataInfo.Content != checkBillFxzbDataInfo.ContentInFxzb)
                                        {
                                            checkBillFxzbDataInfo.IsMatch = "false";
                                            checkBillFxzbDataInfo.ForeGroundColor = "Red";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The early returns leave earlier work in place, so rows already
                            // flagged in a previous section stay flagged.
                            return false;
                        }
                        //提取分析指标对应的数据
                        if (xeQdwj.Element("GCZBRXX") != null && xeQdwj.Element("GCZBRXX").Element("GCZBR") != null)
                        {
                            // Each row is looked up again in this second section. If its name
                            // appears in both sections, this value overwrites ContentInFxzb. A
                            // mismatch flagged in the first pass is never reset to "true".
                            XElement xeGczbr = xeQdwj.Element("GCZBRXX").Element("GCZBR");
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                foreach (CheckBillFileDataInfo checkBillFxzbDataInfo in checkBillFxzbDataList)
                                {
                                    if (xeGczbr.Element(checkBillFxzbDataInfo.CheckBillRelationName) != null)
                                    {
                                        checkBillFxzbDataInfo.ContentInFxzb = xeGczbr.Element(checkBillFxzbDataInfo.CheckBillRelationName).Value;
                                        if (checkBillFxzbDataInfo.CheckBillRelationName == "Tb3100627")  //对应的控件为多选控件
                                        {
                                            // For this row the expected Content may hold several
                                            // comma-separated values. It matches if the file value
                                            // equals any one of them. Example: with Content "A,B",
                                            // a file value of "B" matches; "C" is flagged.
                                            var arrContent = checkBillFxzbDataInfo.Content.Split(',');
                                            if (!arrContent.Contains(checkBillFxzbDataInfo.ContentInFxzb))
                                            {
                                                // A file value equal to the whole Content string,
                                                // for example "A,B" against "A,B", is also accepted
                                                // even though it is not one of the split parts.
                                                if (checkBillFxzbDataInfo.Content != checkBillFxzbDataInfo.ContentInFxzb)
                                                {
                                                    checkBillFxzbDataInfo.IsMatch = "false";
                                                    checkBillFxzbDataInfo.ForeGroundColor = "Red";
                                                }
                                            }
                                        }
                                        else if (checkBillFxzbDataInfo.Content != checkBillFxzbDataInfo.ContentInFxzb)
                                        {
                                            checkBillFxzbDataInfo.IsMatch = "false";
                                            checkBillFxzbDataInfo.ForeGroundColor = "Red";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }
                        if (xeQdwj.Element("QDLB") != null)
                        {
                            // Each QDFLB under QDLB is read for two kinds of rows, QDXXBJB entries
                            // and QDZGJJDMXBB entries.
                            var xeList = xeQdwj.XPathSelectElements("./QDLB/QDFLB");
                            if (xeList != null)  //for循环取数据----专业工程及暂估价
                            {
                                foreach (var xeFLB in xeList)
                                {
                                    // Elements returns an empty sequence rather than null, so the
                                    // actual checks here are whether QDXXBJ exists and the Count
                                    // check.
                                    if (xeFLB.Element("QDXXBJ") != null && xeFLB.Element("QDXXBJ").Elements("QDXXBJB") != null)
                                    {
                                        List<XElement> xes = xeFLB.Element("QDXXBJ").Elements("QDXXBJB").ToList();
                                        if (xes != null && xes.Count > 0)
                                        {
                                            foreach (var FLB in xes)
                                            {
                                                var sPddbh = XmlHelper.GetElementValue(FLB, "PDDBH");
                                                var sZhfs = XmlHelper.GetElementValue(FLB, "ZHFS");
                                                var entity = new ZygczgjInfo();
                                                entity.Idx = XmlHelper.GetElementValue(FLB, "XBH");
                                                entity.Name = XmlHelper.GetElementValue(FLB, "XMMC");
                                                entity.PrjType = "";
                                                // PDDBH and ZHFS codes are mapped to the label
                                                // strings written here. Any other code gives an
                                                // empty string.
                                                entity.FbType = sPddbh == "06" ? "工程总承包" : (sPddbh == "02" ? "工程勘察费" : "");
                                                entity.FbPerson = sZhfs == "A" ? "总包单位" : (sZhfs == "H" ? "其他单位" : (sZhfs == "I" ? "建设单位" : ""));
                                                // Every QDXXBJB row is added, with no deduplication
                                                // by XBH.
                                                entity.Total = XmlHelper.GetElementValue(FLB, "JE").ToDecimal();

                                                detailInfo.ZhuanYeGongChengList.Add(entity);
                                            }
                                        }
                                    }
                                    if (xeFLB.Element("QDZGJJDMXB") != null && xeFLB.Element("QDZGJJDMXB").Elements("QDZGJJDMXBB") != null)
                                    {
                                        List<XElement> xes = xeFLB.Element("QDZGJJDMXB").Elements("QDZGJJDMXBB").ToList();
                                        if (xes != null && xes.Count > 0)
                                        {
                                            foreach (var FLB in xes)
                                            {
                                                string BZMC = FLB.Element("BZMC") != null ? FLB.Element("BZMC").Value : string.Empty;  //暂估价材料名称
                                                // YGJSS is divided by 10000 and rounded to 4
                                                // decimals, so 25000 becomes 2.5. Non-numeric text
                                                // throws, and the catch then makes the whole call
                                                // return false.
                                                double YGJSS = FLB.Element("YGJSS") != null ? Math.Round(Convert.ToDouble(FLB.Element("YGJSS").Value) / 10000, 4) : 0;  //预估价数数量(吨)

                                                // Rows with the same BZMC are summed into a single
                                                // entry. Rows without BZMC all accumulate under the
                                                // empty-string key.
                                                if (!detailInfo.CaiLiaoList.ContainsKey(BZMC))
                                                    detailInfo.CaiLiaoList.Add(BZMC, YGJSS);
                                                else
                                                    detailInfo.CaiLiaoList[BZMC] = detailInfo.CaiLiaoList[BZMC] + YGJSS;
                                            }
                                        }
                                    }
                                }
                            }

                            // This second XPath query runs over every QDFLB again, independently
                            // of the loop above, collecting QDZLJEHZB summary elements.
                            var xeZanLiList = xeQdwj.XPathSelectElements("./QDLB/QDFLB/QDZLJEHZB");
                            if (xeZanLiList != null)  //for循环取数据----暂列及凭证
                            {
                                // Elements never returns null, so this filter keeps every element.
                                // Summaries without ZANLIB rows are skipped by the Count check
                                // below.
                                var xeQdzlbList = xeZanLiList.Where(x => x.Elements("ZANLIB") != null);
                                if (xeQdzlbList != null)
                                {
                                    foreach (var x in xeQdzlbList)
                                    {
                                        var xesZANLIB = x.Elements("ZANLIB").ToList();
                                        if (xesZANLIB != null && xesZANLIB.Count > 0)
                                        {
                                            foreach (var z in xesZANLIB)
                                            {
                                                // As with YGJSS, the value is scaled and rounded, so
                                                // 123456 becomes 12.3456. These rounded values are
                                                // added together, so the total is a sum of already
                                                // rounded parts.
                                                double ZLJE = z.Element("ZLJE") != null ? Math.Round(Convert.ToDouble(z.Element("ZLJE").Value) / 10000, 4) : 0;  //暂列金额;

                                                detailInfo.ZanLieJinETotal = detailInfo.ZanLieJinETotal + ZLJE;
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
                    }
                    else
                    {
                        return false;
                    }
                }

                // Reached only when QDWJ, TZJGFXB, GCZBRXX/GCZBR and QDLB are all present and no
                // parsing error occurred.
                boolResult = true;
            }
            catch (Exception)
            {
                // Any exception is swallowed. The caller sees only false, along with whatever rows
                // and details had been filled before the failure.
                boolResult = false;
            }

            return boolResult;
        }

        /// <summary>
        /// 创造清单文件校验数据列表
        /// </summary>
        public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(BidderFileInfo prjFile)
        {
            // An empty list is returned when the bidder file or its project list is null, so
            // callers never receive null.
            var list = new List<CheckBillFileDataInfo>();
            if (prjFile != null && prjFile.ProjectInfoList != null)
            {
                // Only entries with a non-empty CheckBillRelationName become check rows, because
                // that name is the element looked up in the bill XML.
                List<ProjectNumberInfo> prjInfolist = prjFile.ProjectInfoList.Where(t => !string.IsNullOrEmpty(t.CheckBillRelationName)).ToList();
                if (prjInfolist != null && prjInfolist.Count > 0)
                {
                    foreach (ProjectNumberInfo prjInfo in prjInfolist)
                    {
                        // Each row starts as a match in black with an empty ContentInFxzb. The
                        // comparison method only ever changes IsMatch to "false" and the colour to
                        // "Red", never back.
                        list.Add(new CheckBillFileDataInfo
                        {
                            Name = prjInfo.Name,
                            CheckBillRelationName = prjInfo.CheckBillRelationName,
                            Content = prjInfo.Value,
                            ContentInFxzb = "",
                            IsMatch = "true",
                            ForeGroundColor = "Black",
                        });
                    }
                }
            }

            return list;
        }
    }
}
