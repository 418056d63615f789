/*
 * Turns a bill-of-quantities XML file into report data, and adds a few text-control and network
 * helpers. GetSgGclqdReportInfo loads the file. For template types 7, 11 and 12 it walks the
 * cost-item lists and builds a flat, indexed list of SgPriceInfo rows with summed amounts. For
 * type 13 and one more type it only copies thirteen preset price strings, and any other type
 * yields null. Both filled branches return a list holding one SgGclqdReportInfo. SetInputPosition
 * and SetSelection place the caret or a selection in a ServerTextControl, and IsInGtNetwork asks a
 * remote account service whether a fixed user code has administrator status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using TXTextControl;
using FileVerification.Model;
using FileVerification.Common;
using Autofac;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace FileVerification.Business.TorreTec
{
    public partial class TorreTecManager
    {
        //根据工程量清单.xml文件获取关于造价信息的集合
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<SgGclqdReportInfo> GetSgGclqdReportInfo(string tbgclqdXmlPath, string templateType)
        {
            // Each template-type check compares the raw string exactly, so a value such as "07" or
            // " 7" falls through to the null return.
            if (templateType == "7" || templateType == "11" || templateType == "12")
            {
                var infoList = new List<SgGclqdReportInfo>();
                //给前面需要用到但却是通过计算所得的变量赋初值
                string bdh; //标段号
                // XDocument.Load throws on a missing file or malformed XML, and the exception
                // reaches the caller. XPathSelectElement returns null when nothing matches, so the
                // .Value reads below throw if a path is absent.
                XDocument doc = XDocument.Load(tbgclqdXmlPath);
                string proNameText = doc.XPathSelectElement("/Root/GclqdQdkz/XmxxgclList/XmxxgclInfo/XMMC").Value;
                bdh = doc.XPathSelectElement("/Root/GclqdQdkz/BdList/BdInfo/Bdh").Value;
                // A ZXSZBZ root attribute of 1 or 3 selects one variant: labour cost from
                // QDGRFList, the index prefix "二、", and a single name row at 9. Any other value
                // selects the other variant: QDCBFList, and two rows at 9 and 10.
                bool isJt = XmlHelper.GetXmlAttributeValue(doc.Root, "ZXSZBZ") == "1" || XmlHelper.GetXmlAttributeValue(doc.Root, "ZXSZBZ") == "3";
                string sumJtIndexStr = isJt ? "二、" : "一、";
                string sumPrice = doc.XPathSelectElement("/Root/GclqdQdkz/BdList/BdInfo/QdbgHjList/QdbghjInfo/BDZJ").Value;
                var priceList = new List<SgPriceInfo>();
                decimal resSum = 0m;
                // retSum1 adds the TGJDXS child of every DWGCList directly under each SGSSInfo of
                // every QDSSInfo, and retSum2 does the same for QDQTInfo entries.
                // Convert.ToDecimal throws on non-numeric text, and a DWGCList with no TGJDXS
                // throws on .Value.
                decimal retSum1 = doc.XPathSelectElements("//QDSSList/QDSSInfo").Sum((element) => element.XPathSelectElements("SGSSList/SGSSInfo").Select((ele) => ele.XPathSelectElements("DWGCList").Select((e) => e.Element("TGJDXS").Value)).Select((a1) => a1.Sum((a2) => Convert.ToDecimal(a2))).Sum((a3) => a3));
                decimal retSum2 = doc.XPathSelectElements("//QDQTList/QDQTInfo").Sum((element) => element.XPathSelectElements("SGSSList/SGSSInfo").Select((ele) => ele.XPathSelectElements("DWGCList").Select((e) => e.Element("TGJDXS").Value)).Select((a1) => a1.Sum((a2) => Convert.ToDecimal(a2))).Sum((a3) => a3));
                // The tolerance is 0.01% of the combined magnitudes. With retSum1 = 1000 and
                // retSum2 = 1000.05 it is about 0.2, the gap of 0.05 lies within it, and resSum
                // takes retSum2. With retSum1 = 500 and retSum2 = 0 it is 0.05, so retSum1 is
                // kept.
                decimal sumPriceKn = (decimal)0.0001 * (Math.Abs(retSum1) + Math.Abs(retSum2));
                if (Math.Abs(retSum1 - retSum2) <= sumPriceKn)
                {
                    resSum = retSum2;
                }
                else
                {
                    resSum = retSum1;
                }
                // Top row "一" takes Price from the BDZJ attribute of BdInfo and ZgjPrice from the
                // reconciled TGJDXS total. A zero amount is shown as an empty string here and in
                // every computed row below.
                var sumPriceInfoSg = new SgPriceInfo
                {
                    Idx = "一",
                    Name = "#单项工程造价",
                    Price = XmlHelper.GetXmlAttributeValue(doc.XPathSelectElement("/Root/GclqdQdkz/BdList/BdInfo"), "BDZJ"),
                    ZgjPrice = resSum == 0 ? "" : resSum.ToString()
                };
                // Kept for the ZgjSumPrice of the returned report, so it matches the top row.
                string bdzjValue = sumPriceInfoSg.ZgjPrice;
                priceList.Add(sumPriceInfoSg);
                int index = 1;
                // One group row per QDSSInfo, numbered from 1 in document order and joined to the
                // parent index with a full-width semicolon, e.g. "一；2".
                foreach (var itemPriceRoot in doc.XPathSelectElements("//QDSSList/QDSSInfo"))
                {
                    SgPriceInfo itemSgPriceInfo;
                    // Price and ZgjPrice start empty and are set after the inner loop, once all
                    // child rows are summed, so the group row sits before its children in
                    // priceList.
                    priceList.Add(itemSgPriceInfo = new SgPriceInfo
                    {
                        Idx = $"{sumPriceInfoSg.Idx}；{index++}",
                        Name = itemPriceRoot.Element("QDSS").Value,
                        Price = "",
                        ZgjPrice = "",
                    });
                    decimal sumCps = 0, sumCpJes = 0;
                    // Child numbering restarts at 1 for each group, giving indexes like "一；2；3".
                    int subIndex = 1;
                    // Unlike retSum1, this uses descendant paths (.//), so SGSSInfo and DWGCList
                    // elements nested at any depth are counted here.
                    foreach (var priceItem in itemPriceRoot.XPathSelectElements(".//SGSSList/SGSSInfo"))
                    {
                        var retDwgcns = priceItem.XPathSelectElements(".//DWGCList").ToList();
                        var resToCpes = retDwgcns.Select((ele) => ele.Element("SL").Value).ToList();
                        // A child row's Price is the sum of SL over its DWGCList elements and its
                        // ZgjPrice the sum of TGJDXS. Both totals also add into the group's
                        // running sums.
                        var cpjeSum = retDwgcns.Select((ele) => (Convert.ToDecimal(ele.Element("SL").Value))).Sum();
                        sumCps += cpjeSum;
                        var cpjeSum1 = priceItem.XPathSelectElements(".//DWGCList").Select((ele) => (Convert.ToDecimal(ele.Element("TGJDXS").Value))).Sum();
                        sumCpJes += cpjeSum1;
                        priceList.Add(new SgPriceInfo
                        {
                            Idx = $"{itemSgPriceInfo.Idx}；{subIndex++}",
                            Name = priceItem.Element("SGSS").Value,
                            Price = cpjeSum == 0 ? "" : cpjeSum.ToString(),
                            ZgjPrice = cpjeSum1 == 0 ? "" : cpjeSum1.ToString(),
                        });
                    }
                    // For example, children with SL sums of 100 and 50 give the group a Price of
                    // 150.
                    itemSgPriceInfo.Price = sumCps == 0 ? "" : sumCps.ToString();
                    itemSgPriceInfo.ZgjPrice = sumCpJes == 0 ? "" : sumCpJes.ToString();
                }
                // Row "二" carries the YBJ attribute of BdInfo as text, without parsing it.
                var sumPriceInfoNmg = new SgPriceInfo
                {
                    Idx = "二",
                    Name = "预备金",
                    Price = XmlHelper.GetXmlAttributeValue(doc.XPathSelectElement("/Root/GclqdQdkz/BdList/BdInfo"), "YBJ"),
                    ZgjPrice = ""
                };
                priceList.Add(sumPriceInfoNmg);
                // Labour cost sums SL from QDGRFList in the isJt variant and from QDCBFList
                // otherwise.
                var sumGrf = isJt ? doc.XPathSelectElements("//QDGRFList/QDGRFInfo").Sum((ele) => ele.Element("SL").Value.ToDecimal()) : doc.XPathSelectElements("//QDCBFList/QDCBFInfo").Sum((ele) => ele.Element("SL").Value.ToDecimal());
                var sumHj = doc.XPathSelectElements("//QDHJList/QDHJInfo").Sum((ele) => ele.Element("HJJE").Value.ToDecimal());
                // Contract total row 8 is the labour total plus the HJJE total. For example, 2000
                // and 8000 give 10000, and rows 8.1 and 8.2 show the two parts.
                var sumSg = sumGrf + sumHj;
                priceList.Add(new SgPriceInfo
                {
                    Idx = "8",
                    Name = "合同总价",
                    Price = (sumSg == 0 ? "" : sumSg.ToString()),
                    ZgjPrice = ""
                });
                priceList.Add(new SgPriceInfo
                {
                    Idx = "8.1",
                    Name = "其中人费(元)",
                    Price = (sumGrf == 0 ? "" : sumGrf.ToString()),
                    ZgjPrice = ""
                });
                priceList.Add(new SgPriceInfo
                {
                    Idx = "8.2",
                    Name = "限额（施工方报价元）",
                    Price = (sumHj == 0 ? "" : sumHj.ToString()),
                    ZgjPrice = ""
                });
                // Row 8.5 sums SL over the QDQTInfo entries and does not depend on the TGJDXS
                // totals used for the top row.
                var retNs = doc.XPathSelectElements("//QDQTList/QDQTInfo").Sum((ele) => ele.Element("SL").Value.ToDecimal());
                priceList.Add(new SgPriceInfo
                {
                    Idx = "8.5",
                    Name = "其他总价",
                    Price = (retNs == 0 ? "" : retNs.ToString()),
                    ZgjPrice = ""
                });
                priceList.Add(new SgPriceInfo
                {
                    Idx = "8.7",
                    Name = "编号",
                    Price = XmlHelper.GetXmlAttributeValue(doc.XPathSelectElement("/Root/GclqdQdkz/BdList/BdInfo"), "Zbbh"),
                    ZgjPrice = ""
                });

                // nmgIdx holds the index of the last row added. The report's NmgChildIdx appends a
                // dot to it, e.g. "10.".
                string nmgIdx = "";
                if (isJt)
                {
                    priceList.Add(new SgPriceInfo
                    {
                        Idx = "9",
                        Name = "工程名称",
                        Price = XmlHelper.GetXmlAttributeValue(doc.XPathSelectElement("/Root/GclqdQdkz/BdList/BdInfo"), "Bdmc"),
                        ZgjPrice = ""
                    });
                    nmgIdx = "9";
                }
                else
                {
                    priceList.Add(new SgPriceInfo
                    {
                        Idx = "9",
                        Name = "发包人名称",
                        Price = XmlHelper.GetXmlAttributeValue(doc.XPathSelectElement("/Root/GclqdQdkz/BdList/BdInfo"), "FBR"),
                        ZgjPrice = ""
                    });
                    priceList.Add(new SgPriceInfo
                    {
                        Idx = "10",
                        Name = "施工单位",
                        Price = XmlHelper.GetXmlAttributeValue(doc.XPathSelectElement("/Root/GclqdQdkz/BdList/BdInfo"), "SGDW"),
                        ZgjPrice = ""
                    });
                    nmgIdx = "10";
                }
                // This branch returns one report carrying both the BDZJ element text (SumPrice)
                // and the computed TGJDXS total (ZgjSumPrice).
                infoList.Add(new SgGclqdReportInfo
                {
                    ProjectName = proNameText,
                    Bdh = bdh,
                    SumIdx = sumJtIndexStr,
                    SumPrice = sumPrice,
                    ZgjSumPrice = bdzjValue,
                    NmgIdx = nmgIdx,
                    NmgChildIdx = nmgIdx + ".",
                    PriceList = priceList
                });
                return infoList;
            }
            else if (templateType == "13" || templateType == "TEMPLATE_TYPE_PLACEHOLDER")
            {
                // This branch does no arithmetic. It copies the text of the first match for each
                // path Price1 to Price13 under a MainShowPrice element into a single report
                // object.
                var sgGclqdReportInfoList = new List<SgGclqdReportInfo>();
                var sgGclqdReportInfo = new SgGclqdReportInfo();
                XDocument doc = XDocument.Load(tbgclqdXmlPath);
                sgGclqdReportInfo.Price1 = doc.XPathSelectElement("//MainShowPrice/Price1").Value;
                sgGclqdReportInfo.Price2 = doc.XPathSelectElement("//MainShowPrice/Price2").Value;
                sgGclqdReportInfo.Price3 = doc.XPathSelectElement("//MainShowPrice/Price3").Value;
                sgGclqdReportInfo.Price4 = doc.XPathSelectElement("//MainShowPrice/Price4").Value;
                sgGclqdReportInfo.Price5 = doc.XPathSelectElement("//MainShowPrice/Price5").Value;
                sgGclqdReportInfo.Price6 = doc.XPathSelectElement("//MainShowPrice/Price6").Value;
                sgGclqdReportInfo.Price7 = doc.XPathSelectElement("//MainShowPrice/Price7").Value;
                sgGclqdReportInfo.Price8 = doc.XPathSelectElement("//MainShowPrice/Price8").Value;
                sgGclqdReportInfo.Price9 = doc.XPathSelectElement("//MainShowPrice/Price9").Value;
                sgGclqdReportInfo.Price10 = doc.XPathSelectElement("//MainShowPrice/Price10").Value;
                sgGclqdReportInfo.Price11 = doc.XPathSelectElement("//MainShowPrice/Price11").Value;
                sgGclqdReportInfo.Price12 = doc.XPathSelectElement("//MainShowPrice/Price12").Value;
                sgGclqdReportInfo.Price13 = doc.XPathSelectElement("//MainShowPrice/Price13").Value;
                sgGclqdReportInfoList.Add(sgGclqdReportInfo);
                return sgGclqdReportInfoList;
            }

            //未匹配，或其他模板类型，则返回null
            return null;
        }


        //设置在某个位置插入文字
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetInputPosition(ServerTextControl formattedText, int textPosition)
        {
            // Wraps the character offset in an InputPosition, so later text input on formattedText
            // starts there.
            formattedText.InputPosition = new InputPosition(textPosition);
        }


        //设置某个范围的文字被选中
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetSelection(ServerTextControl formattedText, int start, int length)
        {
            // Selects length characters beginning at the offset start within formattedText.
            formattedText.Select(start, length);
        }

        /// <summary>
        /// Returns true only when the account service replies with retCode OK and a retX that is
        /// empty or contains the word for administrator. Any exception, including network errors or
        /// a reply that is not JSON, returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInGtNetwork()
        {
            try
            {
                // The request body is a one-field JSON object holding a fixed user code,
                // serialized without indentation.
                var postObj = JObject.Parse("{\"yhdm\": \"USER_CODE_PLACEHOLDER\"}");
                // The reply text must be JSON, or JObject.Parse throws and the catch below returns
                // false.
                var gtXgptResult = JObject.Parse(HttpHelper.PostData($"{GtXgptServerUrl}/api/Account/GetAdminStatus", postObj.ToString(Newtonsoft.Json.Formatting.None), 1000));
                var retXStr = gtXgptResult["retX"]?.ToString();
                // A missing retCode gives null, which is not "OK", so the result is false. A
                // missing or empty retX passes, so an OK reply without retX still counts as true.
                if (gtXgptResult["retCode"]?.ToString() != "OK" || (!string.IsNullOrEmpty(retXStr) && !retXStr.Contains("管理员")))
                {
                    return false;
                }
                return true;
            }
            catch
            {
                // The bare catch turns every exception into false, so a caller cannot tell a
                // failed request from a reply that denies admin status.
                return false;
            }
        }
    }
}
