/*
 * Reads a tender-control bill XML file, checks expected project values against it, and gathers a
 * summary of professional-project provisional prices, main materials and the provisional amount.
 * PrepareCheckBillFileDataList builds the check list from a BidderFileInfo's project entries, and
 * that same list must then be passed to GetTenderBillDataFromBillZbqd, which updates its items in
 * place. The parser walks gcjsMainInfo in a fixed order: prjNumberInfo, then
 * gongcLiangRqdInfo/gongcLiangRqd1, then the fbfxInfo-gated tables. It returns false as soon as
 * one of these sections is missing or any exception occurs.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel.Areas.Jalnolix.VmBuss
{
    /// <summary>
    /// 文字清单解析类
    /// </summary>
    public class BillFileOperator_Jalnolix
    {
        //用于解析非污工程支持招标控制额度清单
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetTenderBillDataFromBillZbqd(string zbqdFilePath, ref List<CheckBillFileDataInfo> checkBillFxzbDataList,
            out BillFileZbqdDetailInfo detailInfo)
        {
            // The detail object is created before the try block, so the caller always gets a
            // non-null instance, even when the method returns false; on failure it may hold
            // partially collected data.
            detailInfo = new BillFileZbqdDetailInfo();
            detailInfo.ZhuanYeGongChengList = new List<ZygczgjInfo>();
            detailInfo.CaiLiaoList = new Dictionary<string, double>();
            detailInfo.ZanLieJinETotal = 0;

            bool returnVal = false;

            try
            {
                // A missing file or malformed XML makes Load throw; the catch below turns that
                // into a false return.
                XDocument document = XDocument.Load(zbqdFilePath);
                if (document != null)
                {
                    XElement bindingsDataElement = document.Root.Element("gcjsMainInfo");
                    if (bindingsDataElement != null)
                    {
                        XElement bindingsDataElement2 = bindingsDataElement.Element("prjNumberInfo");
                        if (bindingsDataElement2 != null)
                        {
                            //解析文本格式设置信息 根据文本格式设置信息校验
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                // Only items whose relation name exists as a child of
                                // prjNumberInfo are compared; the rest keep their prepared state.
                                foreach (CheckBillFileDataInfo t1 in checkBillFxzbDataList)
                                {
                                    //取出规范标识对应文本格式行中的数据
                                    if (bindingsDataElement2.Element(t1.CheckBillRelationName) != null)
                                    {
                                        // Comparison is an exact, case-sensitive string equality,
                                        // so extra whitespace in the bill counts as a mismatch.
                                        t1.ContentInFxzb = bindingsDataElement2.Element(t1.CheckBillRelationName).Value;
                                        if (t1.Content != t1.ContentInFxzb)
                                        {
                                            // Items are only ever switched to the mismatch state,
                                            // never back, so a mismatch found here survives the
                                            // second section below.
                                            t1.IsMatch = "不匹配";
                                            t1.ForeGroundColor = Common.ColorHelper.RedForeGroundColor;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Returning directly from inside the try skips the later sections and
                            // leaves the check list as updated so far.
                            return false;
                        }

                        // The conditional avoids a NullReferenceException when gongcLiangRqdInfo
                        // is absent; either missing level yields null and a false return.
                        XElement bindingsDataElement4 = bindingsDataElement
                        .Element("gongcLiangRqdInfo") == null ? null : bindingsDataElement.Element("gongcLiangRqdInfo")
                        .Element("gongcLiangRqd1");
                        //工程量清单费用部分元素设置
                        if (bindingsDataElement4 != null)
                        {
                            if (checkBillFxzbDataList != null && checkBillFxzbDataList.Count > 0)
                            {
                                foreach (CheckBillFileDataInfo t1 in checkBillFxzbDataList)
                                {
                                    //取出规范标识对应文本格式行中的数据
                                    if (bindingsDataElement4.Element(t1.CheckBillRelationName) != null)
                                    {
                                        // An item also present in prjNumberInfo has its
                                        // ContentInFxzb overwritten here with this section's
                                        // value.
                                        t1.ContentInFxzb = bindingsDataElement4.Element(t1.CheckBillRelationName).Value;
                                        //添加不同招标计价类型
                                        if (t1.CheckBillRelationName == Common.DixiangInfoConfig.ConstText.ZhaobiaoLeixing)
                                        {
                                            // The expected content may list several accepted
                                            // tender types separated by commas. For example,
                                            // Content "A,B" accepts a bill value of "B" (found by
                                            // split) or "A,B" (equal). A null Content throws here,
                                            // making the whole method return false.
                                            if (!t1.Content.Split(new char[] { ',' }).Contains(t1.ContentInFxzb) && t1.Content != t1.ContentInFxzb)
                                            {
                                                t1.IsMatch = "不匹配";
                                                t1.ForeGroundColor = Common.ColorHelper.RedForeGroundColor;
                                            }
                                        }
                                        //其他计价项目当作为文本类型处理
                                        else if (t1.Content != t1.ContentInFxzb)
                                        {
                                            t1.IsMatch = "不匹配";
                                            t1.ForeGroundColor = Common.ColorHelper.RedForeGroundColor;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }

                        //获取专业工程暂估价信息
                        if (bindingsDataElement.Element("fbfxInfo") != null)
                        {
                            // Selects every tableCont2 at any depth under the pageDetail1 child of
                            // gcjsMainInfo.
                            var expression = bindingsDataElement.XPathSelectElements("pageDetail1//tableCont2");
                            if (expression != null)
                            {
                                foreach (XElement t1 in expression)
                                {
                                    {
                                        //取出规范标识对应文本格式行中的数据以及具体参数
                                        if (t1.Element("dataList") != null && t1.Element("dataList").Elements("data") != null)
                                        {
                                            IList<XElement> expression2 = t1.Element("dataList").Elements("data").ToList();
                                            if (expression2 != null && expression2.Count > 0)
                                            {
                                                foreach (XElement t2 in expression2)
                                                {
                                                    // The "idx" element selects the contract type and
                                                    // the "type" element selects the responsible party.
                                                    // The entry's Idx comes from "name" and its Name
                                                    // from "Ctxt", exactly as read.
                                                    string strKey = XmlHelper.GetElementValue(t2, "idx");
                                                    string strIdx = XmlHelper.GetElementValue(t2, "type");
                                                    // For example, idx "2" gives the second
                                                    // contract-type label, and any other value,
                                                    // including a missing element, falls to the third. A
                                                    // type outside "1" to "3" leaves FbPerson empty.
                                                    detailInfo.ZhuanYeGongChengList.Add(new ZygczgjInfo()
                                                    {
                                                        Idx =
                                                            XmlHelper.GetElementValue(t2, "name"),
                                                        Name =
                                                            XmlHelper.GetElementValue(t2, "Ctxt"),
                                                        PrjType = "",
                                                        FbType =
                                                            strKey == "1" ? "甲方发包" : strKey == "2" ? "甲指乙发" : "暂定金额",
                                                        FbPerson = strIdx == "1" ? "水利主体" :
                                                            strIdx == "2" ? "市政主体" : strIdx == "3" ? "电力主体" : "",
                                                        Total =
                                                           FileVerification.Common.Helper.ToDecimal(XmlHelper.GetElementValue(t2, "value"))
                                                    });
                                                }
                                            }
                                        }
                                        //获取到主要材料清单信息
                                        if (t1.Element("textCont2") != null && t1.Element("textCont2").Elements("textData") != null)
                                        {
                                            IList<XElement> expression21 = t1.Element("textCont2").Elements("textData").ToList();
                                            if (expression21 != null && expression21.Count > 0)
                                            {
                                                foreach (XElement t2 in expression21)
                                                {
                                                    {
                                                        // A textData without a name element is stored under
                                                        // an empty-string key, so all such rows merge into
                                                        // one entry.
                                                        string strName = t2.Element("name") != null ? t2.Element("name").Value : string.Empty;//参数名
                                                        double dblValue = t2.Element("value") != null ? Math.Round(Convert.ToDouble(t2.Element("value").Value) / 10000, 4) : 0;//参数值
                                                        //存储材料信息列表
                                                        if (!detailInfo.CaiLiaoList.ContainsKey(strName))
                                                        {
                                                            detailInfo.CaiLiaoList.Add(strName, dblValue);
                                                        }
                                                        else
                                                        {
                                                            // Repeated material names are summed rather than
                                                            // replaced. For example, values 10000 and 20000
                                                            // under one name give 1 + 2 = 3. Each part is
                                                            // rounded before adding, and the sum is not rounded
                                                            // again.
                                                            detailInfo.CaiLiaoList[strName] = detailInfo.CaiLiaoList[strName] + dblValue;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            //计算暂列金额
                            var expression3 = bindingsDataElement.XPathSelectElements("pageDetail1//table_lb1");
                            // All tableDataL1 rows of every table_lb1 under pageDetail1 contribute
                            // to one running total.
                            if (expression3 != null)
                            {
                                foreach (XElement t1 in expression3.Where(x => x.Elements("tableDataL1") != null))
                                {
                                    //取出规范标识对应文本格式行中的数据以及具体参数
                                    IList<XElement> expression4 = t1.Elements("tableDataL1").ToList();
                                    if (expression4 != null && expression4.Count > 0)
                                    {
                                        foreach (XElement t2 in expression4)
                                        {
                                            // Same scaling as the materials: fees of 50000 and
                                            // 25000 add 5 and 2.5, giving 7.5. A row without
                                            // xmFee1 adds 0.
                                            double dblValue = t2.Element("xmFee1") != null ? Math.Round(Convert.ToDouble(t2.Element("xmFee1").Value) / 10000, 4) : 0;
                                            // The total starts at 0 in the fresh detail object
                                            // above, so it covers only this file.
                                            detailInfo.ZanLieJinETotal += dblValue;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // By this point the check list has already been updated from both
                            // earlier sections, even though the result is false.
                            return false;
                        }
                    }
                    else
                        return false;
                }
                // Reached only when all three sections were present and every numeric value
                // parsed.
                returnVal = true;
            }
            catch (Exception)
            {
                // The exception is swallowed, so the caller sees only false, with no detail about
                // the cause.
                returnVal = false;
            }

            return returnVal;


        }
        /// <summary>
        /// 准备校验数据列表
        /// </summary>
        /// <param name="prjFile"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(BidderFileInfo prjFile)
        {
            // Always returns a non-null list, which is empty when prjFile or its ProjectInfoList
            // is null.
            List<CheckBillFileDataInfo> checkBillFileDataList = new List<CheckBillFileDataInfo>();
            //报表文件
            if (prjFile != null && prjFile.ProjectInfoList != null)
            {
                //排除其他的正常项目
                var expression = prjFile.ProjectInfoList.Where(x => 
                !string.IsNullOrEmpty(x.CheckBillRelationName)).ToList();
                // Project entries without a relation name are excluded, so every item passed to
                // the parser has a name to look up in the XML.
                if (expression != null && expression.Count() > 0)
                {
                    foreach (ProjectNumberInfo item in expression)
                    {
                        // Each item starts in the matched state with black text and an empty bill
                        // value. The parser can only downgrade it to mismatched, so an item whose
                        // element is never found stays matched.
                        checkBillFileDataList.Add(new CheckBillFileDataInfo()
                        {
                            Name = item.Name,
                            CheckBillRelationName = item.CheckBillRelationName,
                            Content = item.Value,
                            ContentInFxzb = "",
                            IsMatch = "匹配",
                            ForeGroundColor = Common.ColorHelper.BlackForeGroundColor
                        });
                    }
                }

            }


            // The returned list is the mutable list the parser updates in place. Reuse it for
            // display after parsing, rather than preparing a new one.
            return checkBillFileDataList;

        }
    }



}
