/*
 * Parses a tender bill of quantities from spreadsheets and a configuration XML into
 * ZcbqdProjectTable rows, then links those rows into a tree. Sheet names and row cells are
 * classified into ZcbqdFileType values. ResetQdRelationship then assigns Pid from SubId patterns
 * within each type and rebuilds the dash-joined SourcePath. ResetQdfxRelationship attaches
 * unit-price analysis rows to leaf bill rows by SubId and relinks them, so the bill list's Pid and
 * SourcePath must already be set before it is called. The recursive path helpers and the
 * reflection-based column lookup read the same Id/Pid links.
 */
using FileVerification.Fenreno.Model.ZcbGclqd;
using FileVerification.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;
using Newtonsoft.Json;
using FileVerification.Fenreno.Model;
using Newtonsoft.Json.Linq;

namespace FileVerification.Quantities.Tools.Spreadsheets
{
    /// <summary>
    /// 招标清单工具类
    /// </summary>
    public class TenderBillTools
    {
        /// <summary>
        /// 招标清单配置xml
        /// </summary>
        public const string TENDER_HISTORY_BASEINFO_ZcbQdConfig = "GczcbqdConfig.xml";

        /// <summary>
        /// 根据工作表名称获取每个工作表的类型
        /// </summary>
        /// <param name="codeName"></param>
        /// <returns></returns>
        public static ZcbqdFileType GetEqdFileType(string codeName)
        {
            // Any sheet name not listed below, including null, falls back to the
            // bill-of-quantities type.
            var eType = ZcbqdFileType.工程量清单;
            switch (codeName)
            {
                case "工程量清单":
                    eType = ZcbqdFileType.工程量清单;
                    break;

                case "计日工表_劳务":
                    eType = ZcbqdFileType.计日工表_劳务;
                    break;

                case "计日工表_材料":
                    eType = ZcbqdFileType.计日工表_材料;
                    break;

                case "计日工表_施工机械":
                    eType = ZcbqdFileType.计日工表_施工机械;
                    break;

                case "计日工汇总表":
                    eType = ZcbqdFileType.计日工汇总表;
                    break;

                case "价格清单三材料暂估价表":
                    eType = ZcbqdFileType.价格清单三材料暂估价表;
                    break;

                case "价格清单三工程设备暂估价表":
                    eType = ZcbqdFileType.价格清单三工程设备暂估价表;
                    break;

                case "价格清单三专业工程暂估价表":
                    eType = ZcbqdFileType.价格清单三专业工程暂估价表;
                    break;

                case "工程量清单单价分析表":
                    eType = ZcbqdFileType.工程量清单单价分析表;
                    break;

                case "工程量清单单价分析表_人工费":
                    eType = ZcbqdFileType.工程量清单单价分析表_人工费;
                    break;

                case "工程量清单单价分析表_材料费_主材费":
                    eType = ZcbqdFileType.工程量清单单价分析表_材料费_主材费;
                    break;
            }
            return eType;
        }

        /// <summary>
        /// 根据列名获取表格对应值
        /// </summary>
        /// <param name="colName">表格列名</param>
        /// <param name="qdTable">招标清单节点对象</param>
        /// <param name="eQdFileInfo">招标清单对象</param>
        /// <returns></returns>
        public static PropertyObject GetQdTableColumnValue(string colName, ZcbqdProjectTable qdTable, EZcbFileInfo eQdFileInfo)
        {
            // Returned with Name and Value unset when no property carries an attribute whose
            // ColName equals colName.
            var tProperty = new PropertyObject();
            //通过对象遍历获取表格该列的值
            foreach (var tp in qdTable.GetType().GetProperties())
            {
                var objV = tp.GetValue(qdTable, null);
                // The attribute is read from ZcbqdProjectTable's own declaration of the property
                // with the same name, and the first matching property ends the scan.
                var qdInfo = typeof(ZcbqdProjectTable).GetProperty(tp.Name).GetCustomAttribute<ZcbqdInfoAttribute>();
                if (qdInfo != null)
                {
                    if (qdInfo.ColName == colName)
                    {
                        // Fallback used only when the property value is null: empty by default, or
                        // "0" for a decimal amount on a node with no children in a file whose
                        // FileType is 2.
                        string sPropertyValue = "";
                        //数值较验 只验证工程量清单表的金额部分数据
                        if (tp.PropertyType == typeof(decimal) || tp.PropertyType == typeof(decimal?))
                        {
                            if (eQdFileInfo.FileType == 2)
                            {
                                //获取该节点相关的合价数据
                                var anyV = eQdFileInfo.AllZcbTabList.Any(x => x.Pid == qdTable.Id);
                                if (!anyV)
                                {
                                    sPropertyValue = "0";
                                }
                            }
                        }
                        tProperty.Value = objV == null ? sPropertyValue : objV.ToString();
                        tProperty.Name = tp.Name;
                        break;
                    }
                }
            }
            return tProperty;
        }

        /// <summary>
        /// 获取列的编号
        /// </summary>
        /// <param name="idx">索引</param>
        /// <returns></returns>
        public static string GetJGCode(int idx)
        {
            // Worked values: 5 gives "05", 12 gives "012" because the middle branch also prefixes
            // a zero, and 99 or more gives the plain number, such as "150".
            var rCode = "";
            if (idx <= 9)
            {
                rCode += "0" + Convert.ToString(idx);
            }
            else if (idx > 9 && idx < 99)
            {
                rCode += "0" + Convert.ToString(idx);
            }
            else
            {
                rCode += Convert.ToString(idx);
            }
            return rCode;
        }

        /// <summary>
        /// 获取新增节点的编码
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="idx"></param>
        /// <returns></returns>
        public static string GetColumnCode(string parentId, int idx)
        {
            // Pads single digits to two characters and appends the result to parentId: parent
            // "203" with idx 3 gives "20303", and with idx 12 gives "20312"; idx 99 or above adds
            // nothing and returns parentId unchanged.
            var rCode = "";
            if (idx <= 9)
            {
                rCode += "0" + Convert.ToString(idx);
            }
            else if (idx > 9 && idx < 99)
            {
                rCode += Convert.ToString(idx);
            }
            return parentId + rCode;
        }

        /// <summary>
        /// 获取工程量清单中所有的层级节点
        /// </summary>
        public static List<ZcbqdProjectTable> GetBaseQdList()
        {
            // Uses the same file name as TENDER_HISTORY_BASEINFO_ZcbQdConfig, read from the
            // application base directory; XDocument.Load throws if the file is absent.
            var url = AppDomain.CurrentDomain.BaseDirectory + "GczcbqdConfig.xml";
            List<ZcbqdProjectTable> tabList = new List<ZcbqdProjectTable>();
            var lstSE = XDocument.Load(url).XPathSelectElements("/root/part").ToList();
            foreach (var item in lstSE)
            {
                var ex = new ZcbqdProjectTable();
                // Each part element is serialized to JSON whose root property is "part", and only
                // that inner object is deserialized, so the element's children must carry the
                // property names ZcbqdProjectTable expects.
                var jobject = JObject.Parse(JsonConvert.SerializeXmlNode(XmlHelper.GetXmlNode(item)))["part"];
                var sJson = jobject.ToString();
                ex = JsonHelper.Deserialize<ZcbqdProjectTable>(sJson);
                tabList.Add(ex);
            }
            return tabList;
        }

        /// <summary>
        /// 通过工作表名称获取对应的文档类型
        /// </summary>
        /// <param name="gname"></param>
        /// <returns></returns>
        public static ZcbqdFileType GetExcelRowType_Qd(string gname)
        {
            ZcbqdFileType fileType = 0;
            // Case-sensitive prefix test; any other name returns the enum's zero value, and a null
            // name throws.
            if (gname.StartsWith("Sheet"))
            {
                fileType = ZcbqdFileType.工程量清单;
            }
            return fileType;
        }

        /// <summary>
        /// 重新刷新文件的节点关系
        /// </summary>
        /// <param name="qdList">招标清单数据源</param>
        public static void ResetQdRelationship(List<ZcbqdProjectTable> qdList)
        {
            // Rows are linked only to rows of the same EqdFileType, and within a group the list
            // order decides parentage, so the input must be in sheet order.
            foreach (var group in qdList.GroupBy(x => x.EqdFileType).ToDictionary(y => y.Key, y => y.ToList()))
            {
                // lastItem holds the current first-level row (three-digit SubId) and lastItem2 the
                // current second-level row below it; both carry over from row to row within the
                // group.
                ZcbqdProjectTable lastItem = null;
                ZcbqdProjectTable lastItem2 = null;

                var groupItems = group.Value;
                foreach (var item in groupItems)
                {
                    if (item.IsTopNode == false)
                    {
                        // The first non-top row, or any purely numeric three-digit SubId, starts a
                        // new first-level branch under the group's first top node; Pid becomes
                        // null if the group has no top node. lastItem2 is not cleared here.
                        if (lastItem == null || IsThreeDigitSubId(item))
                        {
                            item.Pid = groupItems.Where(x => x.EqdFileType == group.Key && x.IsTopNode).Select(x => x.Id).FirstOrDefault();
                            lastItem = item;
                        }
                        else if (IsChildSubId(lastItem?.SubId, item))
                        {
                            item.Pid = lastItem?.Id;
                            lastItem2 = item;
                        }
                        else if (IsTopLevelSubId(item))   //通过是否包含"0"判断为顶层父级
                        {
                            item.Pid = (lastItem2 == null ? lastItem?.Id : lastItem2?.Id);
                        }
                        else
                        {
                            lastItem2 = item;
                        }
                    }
                }
            }

            #region 重置主节点名称

            // Paths are built in list order from the parent's current SourcePath, so a parent that
            // appears later in the list contributes its old path. Example: "203" under a top node
            // with an empty path gets "203", and "20301" then gets "203-20301".
            foreach (var item in qdList)
            {
                var qd = qdList.FirstOrDefault(x => x.Id == item.Pid);
                if (qd == null || string.IsNullOrEmpty(qd.SourcePath))
                {
                    item.SourcePath = item.SubId;
                }
                else
                {
                    item.SourcePath = qd.SourcePath + "-" + item.SubId;
                }
            }

            #endregion 重置主节点名称
        }

        /// <summary>
        /// 子目编号是否为3位数字
        /// </summary>
        /// <param name="qdInfo"></param>
        /// <returns></returns>
        private static bool IsThreeDigitSubId(ZcbqdProjectTable qdInfo)
        {
            // Requires exactly three characters that int.TryParse accepts: "203" passes, while
            // "20a" and "2030" do not.
            return !string.IsNullOrEmpty(qdInfo.SubId) && qdInfo.SubId.Length == 3 && int.TryParse(qdInfo.SubId, out int number);
        }

        /// <summary>
        /// 子目编号是否以父级子目编号开头
        /// </summary>
        /// <param name="parentSubId"></param>
        /// <param name="qdInfo"></param>
        /// <returns></returns>
        private static bool IsChildSubId(string parentSubId, ZcbqdProjectTable qdInfo)
        {
            // Requiring more than three characters keeps a sibling three-digit SubId from being
            // treated as a child.
            return !string.IsNullOrEmpty(qdInfo.SubId) && qdInfo.SubId.Length > 3 && qdInfo.SubId.StartsWith(parentSubId);
        }

        /// <summary>
        /// 子目编号是否归属到顶层父级
        /// </summary>
        /// <param name="qdInfo"></param>
        /// <returns></returns>
        private static bool IsTopLevelSubId(ZcbqdProjectTable qdInfo)
        {
            // True for an empty SubId, one starting with "0", or one with no "0" anywhere; for
            // example, "05" and "a1" pass, and "2030x" does not.
            return string.IsNullOrEmpty(qdInfo.SubId) || qdInfo.SubId.StartsWith("0") || qdInfo.SubId.Contains("0") == false;
        }

        /// <summary>
        /// 根据行数据获取单价分析表的行类型
        /// </summary>
        public static ZcbqdFileType GetExcelRowType_Qdfx(DataRow row)
        {
            // Cells are read by position and DBNull converts to an empty string; the row needs at
            // least 20 columns, or the indexing throws.
            ZcbqdFileType fileType = 0;
            //人工费
            if (row.ItemArray[3].ToString() != "" && row.ItemArray[4].ToString() != "" && row.ItemArray[6].ToString() != "" && row.ItemArray[19].ToString() == "")
            {
                return ZcbqdFileType.工程量清单单价分析表_人工费;
            }
            //材料费、主材费
            if (row.ItemArray[7].ToString() != "" && row.ItemArray[9].ToString() != "" && row.ItemArray[12].ToString() != "" && row.ItemArray[19].ToString() == "" && row.ItemArray[11].ToString() == "")
            {
                return ZcbqdFileType.工程量清单单价分析表_材料费_主材费;
            }
            // A filled column 19 with column 6 or 12 also filled marks an analysis header. A
            // filled column 19 alone marks a bill line, and anything else returns the enum's zero
            // value.
            if (row.ItemArray[19].ToString() != "")
            {
                //单价分析
                if (row.ItemArray[6].ToString() != "" || row.ItemArray[12].ToString() != "")
                {
                    return ZcbqdFileType.工程量清单单价分析表;
                }
            }
            //清单行
            if (row.ItemArray[19].ToString() != "")
            {
                return ZcbqdFileType.工程量清单;
            }
            return fileType;
        }

        /// <summary>
        /// 重新对单价分析清单进行关联
        /// </summary>
        /// <param name="sourceList">原始数据源</param>
        /// <param name="qdList">清单</param>
        /// <returns></returns>
        public static List<ZcbqdProjectTable> ResetQdfxRelationship(List<ZcbqdProjectTable> sourceList, List<ZcbqdProjectTable> qdList)
        {
            List<ZcbqdProjectTable> newQdList = new List<ZcbqdProjectTable>();
            // tikey is the Id of the analysis row currently collecting detail rows; after it is
            // set to "", the rows that follow are not collected until the next matched analysis
            // row.
            string tikey = "";
            Dictionary<string, List<ZcbqdProjectTable>> dicValue = new Dictionary<string, List<ZcbqdProjectTable>>();
            //先筛选将单价分析归属到清单中
            foreach (var item in sourceList)
            {
                if (item.EqdFileType == ZcbqdFileType.工程量清单单价分析表)
                {
                    // Takes the first childless bill row whose SubId equals the analysis SubId, or
                    // whose dash-free SourcePath ends with it; IsLastLevelQd scans the whole
                    // qdList for each candidate.
                    var ex = qdList.FirstOrDefault(x => IsLastLevelQd(x, qdList) && IsSubIdMatch(x, item.SubId));
                    if (ex != null)
                    {
                        tikey = item.Id;
                        item.BillItemId = ex.Id;
                        newQdList.Add(item);
                        // Dictionary.Add throws if two matched analysis rows share an Id.
                        dicValue.Add(tikey, new List<ZcbqdProjectTable>());
                        continue;
                    }
                }
                if (item.EqdFileType == ZcbqdFileType.工程量清单单价分析表)
                {
                    //遇到单价分析类需要重置父级清单key
                    tikey = "";
                    continue;
                }

                // Every non-analysis row, whatever its type, joins the bucket of the most recent
                // matched analysis row.
                if (dicValue.ContainsKey(tikey))
                {
                    dicValue[tikey].Add(item);
                }
            }
            //再塞入归属到单价分析的数据
            foreach (var item in dicValue)
            {
                foreach (var itemss in item.Value)
                {
                    itemss.Fxid = item.Key;
                    newQdList.Add(itemss);
                }
            }
            // Relinking groups the analysis rows and each detail type separately, so detail rows
            // take their Pid from their own type group, not from the analysis row.
            ResetQdRelationship(newQdList);
            return newQdList;
        }

        /// <summary>
        /// 检查是否满足子目的条件
        /// </summary>
        /// <param name="qdInfo"></param>
        /// <param name="subId"></param>
        /// <returns></returns>
        private static bool IsSubIdMatch(ZcbqdProjectTable qdInfo, string subId)
        {
            // Example: SourcePath "203-20301" becomes "20320301", which matches subId "20301" and
            // also any shorter tail, such as "301".
            if (qdInfo.SubId == subId)
            {
                return true;
            }
            if (string.IsNullOrEmpty(qdInfo.SourcePath) == false)
            {
                var s = qdInfo.SourcePath.Replace("-", "");
                if (s == subId || s.EndsWith(subId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 【临时需求】识别是否可以归属于单价分析表的清单
        /// </summary>
        /// <param name="qdInfo"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool IsLastLevelQd(ZcbqdProjectTable qdInfo, List<ZcbqdProjectTable> list)
        {
            // A row is a leaf when no row in the list names it as Pid; this is the negation of
            // HasChild.
            return list.Any(x => x.Pid == qdInfo.Id) == false;
        }

        /// <summary>
        /// 重置虚拟节点中的归属关系
        /// </summary>
        /// <param name="qdInfo"></param>
        /// <param name="list"></param>
        public static void ResetQdSourcePath(ZcbqdProjectTable qdInfo, List<ZcbqdProjectTable> list)
        {
            // Sets the path from the parent's current SourcePath, then recurses into every row
            // whose Pid is this row's Id, so a whole subtree is rewritten top-down after its root
            // changes.
            var ex = list.FirstOrDefault(x => x.Id == qdInfo.Pid);
            if (ex == null || string.IsNullOrEmpty(ex.SourcePath))
            {
                qdInfo.SourcePath = qdInfo.SubId;
            }
            else
            {
                qdInfo.SourcePath = ex.SourcePath + "-" + qdInfo.SubId;
            }
            foreach (var item in list.Where(x => x.Pid == qdInfo.Id))
            {
                ResetQdSourcePath(item, list);
            }
        }

        /// <summary>
        /// 获取子目编号
        /// </summary>
        /// <param name="qdInfo"></param>
        /// <param name="list"></param>
        public static string GetSubIdPath(ZcbqdProjectTable qdInfo, List<ZcbqdProjectTable> list)
        {
            // Walks up through Pid links recursively; the root contributes its SubName if it is a
            // top node, otherwise its SubId. Example: a top node named T, then "203", then "20301"
            // gives "T-203-20301".
            var ex = list.FirstOrDefault(x => x.Id == qdInfo.Pid);
            if (ex == null)
            {
                if (qdInfo.IsTopNode == false)
                {
                    return qdInfo.SubId;
                }
                else
                {
                    return qdInfo.SubName;
                }
                    
            }
            return GetSubIdPath(ex, list) + "-" + qdInfo.SubId;
        }

        /// <summary>
        /// 获取 某个对象 节点下是否有对象
        /// </summary>
        /// <param name="qdInfo"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool HasChild(ZcbqdProjectTable qdInfo, List<ZcbqdProjectTable> list)
        {
            return list.Any(x => x.Pid == qdInfo.Id);
        }

        /// <summary>
        /// 获取小数位数（忽略末尾的0）
        /// </summary>
        /// <param name="decimalV"></param>
        public static int GetNumberOfDecimalPlaces(decimal decimalV)
        {
            // decimal keeps trailing zeros in its scale, so 1.2500 prints as "1.2500". The split
            // on '.' finds a fraction only when the current culture's ToString uses a period;
            // otherwise the method returns 0.
            var valTemp = decimalV.ToString().Split(new char[] { '.' });//get number after .
            if (valTemp.Count() == 2 && valTemp[1].Count() > 0)
            {
                // Scans the fraction from its last digit back to the first non-zero one: for
                // "2500" it stops at index 1 and returns 2, and for "000" i reaches -1 and the
                // result is 0.
                int i = valTemp[1].Count() - 1;
                //get string cout which is not '0' after .
                do
                {
                    if (valTemp[1][i] != '0')
                    {
                        break;
                    }

                    i--;
                } while (i >= 0);

                var count = i + 1;
                return count;
            }

            return 0;
        }
    }
}
