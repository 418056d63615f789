/*
 * Reads SpreadsheetML XML from a bill of quantities and turns parts of it into table rows and
 * money figures; two static helpers write amounts as Chinese capital numerals. InitializationData
 * loads BookSign entries from a JSON file. GetGCLFileXml then needs the Type 4 entry signed
 * "工程量清单" from that list to know which columns to read. GetFirstAttributeValue and GetQtPrice read
 * single amounts from the "单位工程费汇总" worksheet by matching row labels exactly. No state is kept
 * between calls, and the first three methods wrap any failure in a new Exception whose message
 * holds the original exception text.
 */
using Contract.Project;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.Business.Ht
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of calls.
    /// </summary>
    public class GclqdOperate
    {

        /// <summary>
        /// 初始化加载数据
        /// </summary>
        /// <param name="htversion">需要用到的工程类型</param>
        /// <returns>表头书签集合</returns>
        public List<BookSign> InitializationData(string htversion)
        {
            try
            {
                // The file is TempData\BookSign_<htversion>.json under the application base
                // directory, so htversion picks one file per project type; a missing file throws
                // and is wrapped below.
                string filepath = AppDomain.CurrentDomain.BaseDirectory + @"TempData\BookSign_" + htversion + ".json";
                using (StreamReader sr = File.OpenText(filepath))
                {
                    JToken Dy = JToken.ReadFrom(new JsonTextReader(sr));
                    // Only the array under the top-level "tjgj" property is used; if that property
                    // is absent the indexer yields null and ToString throws.
                    string jsonStr = Dy["tjgj"].ToString();
                    // Only Type 2, 3, 4 and 6 entries are kept; GetGCLFileXml later needs a Type 4
                    // entry, so one must be in the file.
                    var jsonList = JsonConvert.DeserializeObject<List<BookSign>>(jsonStr).Where(x => x.Type == 2 || x.Type == 3 || x.Type == 4 || x.Type == 6).ToList();
                    return jsonList;
                }

            }
            catch (Exception ex)
            {
                // The caught exception goes into the message text, not InnerException, so callers
                // only get the combined string.
                throw new Exception("表头书签错误" + ex.ToString());
            }
        }
        /// <summary>
        /// 整理输出工程量清单XML
        /// </summary>
        /// <param name="xmlContent">xml数组</param>
        /// <param name="jsonList">表空间结构</param>
        /// <returns></returns>
        public List<Table_Row> GetGCLFileXml(byte[] xmlContent, List<BookSign> jsonList)
        {
            try
            {
                //节点过滤 目前是截取这三个部分
                List<string> selectRowNodes = new List<string>();
                // Rows are read from these three worksheets in list order, which sets the order of
                // the returned rows.
                selectRowNodes.Add(@"//ss:Worksheet[@ss:Name='分部分项工程量清单']//ss:Table//ss:Row");
                selectRowNodes.Add(@"//ss:Worksheet[@ss:Name='措施项目工程量清单']//ss:Table//ss:Row");
                selectRowNodes.Add(@"//ss:Worksheet[@ss:Name='其他项目工程量清单']//ss:Table//ss:Row");
                //这个是获取书签中的 “工程量清单” 规则定义
                BookSign jsonOne = jsonList.Where(x => x.Type == 4 && x.Signature == "工程量清单").FirstOrDefault();
                XmlDocument doc = new XmlDocument();
                Stream xmlStream = new MemoryStream(xmlContent);
                doc.Load(xmlStream);
                var nsMager = new XmlNamespaceManager(doc.NameTable);
                nsMager.AddNamespace("ss", @"urn:schemas-microsoft-com:office:spreadsheet");
                //当前名称空间   is名称
                nsMager.AddNamespace("is", @"urn:schemas-microsoft-com:office:spreadsheet");
                List<Table_Row> rows = new List<Table_Row>();
                //开始循环遍历
                int xh = 1;
                // xh lives outside the worksheet loop, so a "序号" column keeps counting across all
                // three sheets: 12 rows in the first sheet make the second start at 13.
                foreach (string tempNode in selectRowNodes)
                {
                    var rowNodes = doc.SelectNodes(tempNode, nsMager);
                    foreach (XmlNode rowNode in rowNodes)
                    {
                        List<Table_Cell> cells = new List<Table_Cell>();
                        Table_Row row = new Table_Row();
                        // Each row gets one cell per TableStructure field, in that order, so every
                        // returned row has the same number of cells.
                        foreach (TableField tableFiled in jsonOne.TableStructure)
                        {
                            // coltite is evaluated as an XPath relative to the row; a field with
                            // no matching node gives an empty value.
                            XmlNode valueNode = rowNode.SelectSingleNode(tableFiled.coltite, nsMager);
                            string value = valueNode != null ? valueNode.InnerText : "";
                            // A field whose coltite is exactly "序号" ignores the XML text and takes
                            // the running number instead.
                            if (tableFiled.coltite == "序号")
                            {
                                value = xh.ToString(); xh++;
                            }
                            // The output cell is labelled with colmbtitle, not the XPath in
                            // coltite, and the other descriptive fields stay empty.
                            Table_Cell cell = new Table_Cell()
                            {
                                coltite = tableFiled.colmbtitle,
                                colcode = "",
                                colkey = "",
                                colbzdesc = "",
                                coltyper = "",
                                colvalue = value

                            };
                            cells.Add(cell);
                        }
                        row.Cells = cells;
                        rows.Add(row);
                    }
                }
                return rows;
            }
            catch (Exception ex)
            {
                throw new Exception("粤政易处理异常" + ex.ToString());
            }
        }
        /// <summary>
        /// 获取安全文明费金额
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <returns></returns>
        public string GetFirstAttributeValue(byte[] xmlContent)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                Stream xmlStream = new MemoryStream(xmlContent);
                doc.Load(xmlStream);
                var nsMager = new XmlNamespaceManager(doc.NameTable);
                nsMager.AddNamespace("ss", @"urn:schemas-microsoft-com:office:spreadsheet");
                //当前名称空间   is名称
                nsMager.AddNamespace("is", @"urn:schemas-microsoft-com:office:spreadsheet");

                // Matches rows of "单位工程费汇总" having a Data node whose whole text equals the safety
                // and civilized construction fee label; extra spaces or wording will not match.
                var rowNodes = doc.SelectNodes(@"//ss:Worksheet[@ss:Name='单位工程费汇总']//ss:Table//ss:Row[child::ss:Cell//ss:Data[text()='（一）、安全、文明施工费']]", nsMager);
                foreach (XmlNode rowNode in rowNodes)
                {
                    // The amount is the row's last cell; the first matching row with non-empty
                    // text wins.
                    XmlNode cellNode = rowNode.SelectSingleNode("ss:Cell[last()]", nsMager);
                    if (cellNode != null && !string.IsNullOrEmpty(cellNode.InnerText))
                    {
                        return cellNode.InnerText;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("粤政易处理异常" + ex.ToString());
            }
            // Reached when no row matches or every matching row's last cell is empty.
            return "";
        }
        /// <summary>
        /// 转换大写
        /// </summary>
        /// <param name="Num"></param>
        /// <returns></returns>
        public static string NumGetStr(double Num)
        {
            // oddornumber maps a digit to its capital; writting is indexed by a digit's place
            // counted from the right, so index 0 is 元 and index 4 is 万.
            string[] oddornumber = { "零", "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖", "拾" };
            string[] writting = { "元", "拾", "佰", "仟", "万", "拾", "佰", "仟", "亿", "拾", "佰", "仟", "万" };
            string[] fraction = { "角", "分" };
            // Zero returns just "零", with no 元 or 整.
            if (Num == 0)
            {
                return oddornumber[0];
            }
            bool notFlag = false;
            string intNum, fraNum;
            //先分离整数和小数部分
            string strNum = "";
            string strPro = "";
            intNum = Math.Round(Num, 2).ToString();
            fraNum = intNum;
            // Only a value whose text, once rounded to two places, has a decimal point gets the
            // jiao and fen part.
            if (fraNum.Contains("."))
            {
                //取两位小数
                intNum = Math.Round(Num, 2).ToString();
                // fraNum now holds the integer digits and strNum the digits after the point:
                // 1005.5 gives "1005" and "5".
                fraNum = intNum.Substring(0, intNum.IndexOf("."));
                strNum = intNum.Substring(intNum.IndexOf(".") + 1, intNum.Length - intNum.IndexOf(".") - 1);
                notFlag = true;
            }
            //用来计算后缀表示的基数(角或者百万)
            int inOrPro = 0;
            //没有超过基数之前,只要间隔一个非零就置为零,并且打印"零字符"
            bool flag = false;
            // For "1005" the loop gives 壹仟, two zeros that only set flag, then 零伍元, so the integer
            // part is 壹仟零伍元.
            for (int i = 0; i < fraNum.Length; i++)
            {
                int intTemp = int.Parse(fraNum.Substring(i, 1));
                if (intTemp != 0)//分离为单个字符处理
                {
                    strPro = strPro + (flag ? "零" : "") + oddornumber[intTemp] + writting[fraNum.Length - i - 1]; flag = false;
                }
                else if (intTemp == 0)
                {
                    // inOrPro counts zero digits, used after the loop to spot values such as 100
                    // whose digits after the first are all zero.
                    inOrPro++;
                    // flag makes a run of zeros print a single 零 before the next non-zero digit,
                    // and trailing zeros print none.
                    flag = true;
                    // 万 or 亿 is kept when its group of four digits has a non-zero digit.
                    if (fraNum.Length - i - 1 > 0 && (fraNum.Length - i - 1) % 4 == 0 && fraNum.Substring(Math.Max(0, i - 3), i - Math.Max(0, i - 3) + 1).Trim('0').Length > 0)
                    {
                        // For 100000 the zero at place 4 sits in group "10", which is not all
                        // zeros, so 万 is added and the result becomes 壹拾万元整.
                        strPro += writting[fraNum.Length - i - 1];
                    }
                    if (fraNum.Length == (i + 1))
                    {
                        // A trailing zero still gets 元 here: 100 gives 壹佰 and then 元.
                        strPro += writting[fraNum.Length - i - 1]; //最后一位字符输出
                    }
                }
            }
            //除首位外全为零时去掉多余的零
            if (fraNum.Length > 2 && (inOrPro == fraNum.Length - 1) && strPro.IndexOf('零') >= 0)
            {
                //过滤到只有一位含零及其以下的字符时只有一个零，不更改
                strPro = strPro.Remove(strPro.IndexOf('零'), 1);//过虑到含零壹，替换成壹不受连续零的影响
            }
            //没有小数部分时以“整”结尾
            if (!notFlag)
            {
                // Whole values end in 整: 100 returns 壹佰元整.
                return strPro + "整";
            }
            //小数部分
            for (int i = 0; i < strNum.Length; i++)
            {
                int intTemp = int.Parse(strNum.Substring(i, 1));
                // Each decimal digit takes 角 then 分 by position, and a zero digit still prints, so
                // 12.05 gives 壹拾贰元零角伍分.
                strPro = strPro + oddornumber[intTemp] + fraction[i];
            }
            return strPro;
        }
        /// <summary>
        /// 数字大写
        /// </summary>
        public static string ConvertToChinese(decimal number)
        {
            // The format string places a letter marker after each digit place. Leading zeros and
            // runs of zeros with their markers are then cut to one 零, and every character left picks
            // its capital or unit at index (char code - '-'): "." is 元, A 分, B 角, C 拾 and so on.
            return (Regex.Replace(Regex.Replace(number.ToString("#L#E#D#C#K#E#D#C#J#E#D#C#I#E#D#C#H#E#D#C#G#E#D#C#F#E#D#C#.0B0A"),
                @"((?<=-|^)[^1-9]*)|((?'z'0)[0A-E]*((?=[1-9])|(?'-z'(?=[F-L\.]|$))))|((?'b'[F-L])(?'z'0)[0A-L]*((?=[1-9])|(?'-z'(?=[\.]|$))))", "${b}${z}"),
                ".", m => "负元空零壹贰叁肆伍陆柒捌玖空空空空空空空分角拾佰仟万亿兆京垓秭穰"[m.Value[0] - '-'].ToString()));
        }
        /// <summary>
        /// 取得其他费用定额金额
        /// </summary>
        /// <param name="gclqdDoc"></param>
        /// <param name="jelb">1 其他费 5 规费 3税费</param>
        /// <returns></returns>
        public static string GetQtPrice(XElement gclqdDoc,int jelb)
        {
            // Each jelb value fills classPath with three queries on "单位工程费汇总", each selecting the
            // last cell of rows whose label matches exactly.
            List<string> classPath = new List<string>();
            // XPathSelectElements only needs the ss prefix resolved, so a fresh NameTable is
            // enough.
            XmlNamespaceManager nsMager = new XmlNamespaceManager(new NameTable());
            nsMager.AddNamespace("ss", @"urn:schemas-microsoft-com:office:spreadsheet");
            switch (jelb)
            {
                //其他费
                case 1:
                    classPath.Add(@"//ss:Worksheet[@ss:Name='单位工程费汇总']//ss:Table//ss:Row[child::ss:Cell//ss:Data[text()='二、费用合计'] or child::ss:Cell//ss:Data[text()='（二）税前技术措施费= ① + 3 + 4']]/ss:Cell[last()]");
                    classPath.Add(@"//ss:Worksheet[@ss:Name='单位工程费汇总']//ss:Table//ss:Row[child::ss:Cell//ss:Data[text()='4️⃣']]/ss:Cell[last()]");
                    classPath.Add(@"//ss:Worksheet[@ss:Name='单位工程费汇总']//ss:Table//ss:Row[child::ss:Cell//ss:Data[text()='（一）规费']]/ss:Cell[last()]");
                    decimal QTjine = 0;
                    // Every cell matched by any of the three queries goes through Helper.ToDecimal
                    // into one total; with no matches the result is "0".
                    foreach (string tempPath in classPath)
                    {
                        IEnumerable<XElement> rows = gclqdDoc.XPathSelectElements(tempPath, nsMager);
                        if (rows != null && rows.Count() > 0)
                        {
                            foreach (XElement row in rows)
                            {
                                QTjine += FileVerification.Common.Helper.ToDecimal(row.Value);
                            }
                        }
                    }
                    // The total is returned as decimal text formatted by the current culture.
                    return QTjine.ToString();
                //规费
                case 5:
                    // The first query here accepts any of three labels within one row predicate.
                    classPath.Add(@"//ss:Worksheet[@ss:Name='单位工程费汇总']//ss:Table//ss:Row[child::ss:Cell//ss:Data[text()='3️⃣'] or child::ss:Cell//ss:Data[text()='（一）安全、文明施工费'] or child::ss:Cell//ss:Data[text()='（二）税前措施费']]/ss:Cell[last()]");
                    classPath.Add(@"//ss:Worksheet[@ss:Name='单位工程费汇总']//ss:Table//ss:Row[child::ss:Cell//ss:Data[text()='4️⃣']]/ss:Cell[last()]");
                    classPath.Add(@"//ss:Worksheet[@ss:Name='单位工程费汇总']//ss:Table//ss:Row[child::ss:Cell//ss:Data[text()='2️⃣']]/ss:Cell[last()]");
                    decimal GFjine = 0;
                    foreach (string tempPath in classPath)
                    {
                        IEnumerable<XElement> rows = gclqdDoc.XPathSelectElements(tempPath, nsMager);
                        if (rows != null && rows.Count() > 0)
                        {
                            foreach (XElement row in rows)
                            {
                                GFjine += FileVerification.Common.Helper.ToDecimal(row.Value);
                            }
                        }
                    }
                    return GFjine.ToString();
                //税费
                case 3:
                    // Tax amounts are summed the same way as the other two cases.
                    classPath.Add(@"//ss:Worksheet[@ss:Name='单位工程费汇总']//ss:Table//ss:Row[child::ss:Cell//ss:Data[text()='四、税金']]/ss:Cell[last()]");
                    classPath.Add(@"//ss:Worksheet[@ss:Name='单位工程费汇总']//ss:Table//ss:Row[child::ss:Cell//ss:Data[text()='5️⃣']]/ss:Cell[last()]");
                    classPath.Add(@"//ss:Worksheet[@ss:Name='单位工程费汇总']//ss:Table//ss:Row[child::ss:Cell//ss:Data[text()='（一）税金']]/ss:Cell[last()]");
                    decimal SFjine = 0;
                    foreach (string tempPath in classPath)
                    {
                        IEnumerable<XElement> rows = gclqdDoc.XPathSelectElements(tempPath, nsMager);
                        if (rows != null && rows.Count() > 0)
                        {
                            foreach (XElement row in rows)
                            {
                                SFjine += FileVerification.Common.Helper.ToDecimal(row.Value);
                            }
                        }
                    }
                    return SFjine.ToString();
                // Any jelb other than 1, 5 or 3 returns an empty string rather than a number.
                default:
                    return "";
            }
        }
    }
}
