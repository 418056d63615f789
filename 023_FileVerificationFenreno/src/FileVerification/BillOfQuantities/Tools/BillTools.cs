/*
 * Static helpers that turn rows read from bill-of-quantities spreadsheets into a tree of
 * GlyhqdProjectTable records and answer questions about that tree. Sheet names are mapped to a
 * GlyhqdFileType either by exact name or by prefix, and rows of the unit-price analysis sheet are
 * classified by which of their columns are filled. ResetQdRelationship sets each row's Pid from
 * SubId patterns and then builds "@@"-joined SourcePath strings. ResetQdfxRelationship first ties
 * analysis rows to leaf bill items and detail rows to those analysis rows, then runs
 * ResetQdRelationship on the result. The remaining methods follow Pid links to test for children,
 * rebuild paths, or format codes and decimals.
 */
using Ciac.EbidFile;
using FileVerification.Common;
using FileVerification.Fenreno.Model;
using FileVerification.Model;
using FileVerification.Service;
using GalaSoft.MvvmLight;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.BillOfQuantities.Tools
{
    /// <summary>
    /// Holds no state; every method works only on its arguments, so the rows passed in must be
    /// linked through their Id and Pid values within the same list.
    /// </summary>
    public class BillTools
    {
        public const string TENDER_HISTORY_BASEINFO_GlQdConfig = "GlyhqdConfig.xml";  // 工程量清单
        public const string TENDER_HISTORY_BASEINFO_GlQdConfig_Sg = "GlsgqdConfig.xml";  // 工程量清单(施工)

        public static GlyhqdFileType GetEqdFileType(string codeName)
        {
            // Any name that is not listed below, including a prefixed or suffixed variant, falls
            // through and stays 无; use GetExcelRowType_Qd when a prefix match is wanted.
            GlyhqdFileType fileType = GlyhqdFileType.无;
            // Each table accepts two spellings, a sheet code name of the form SheetNNN or its
            // Chinese title, and both lead to the same enum value.
            switch (codeName)
            {
                case "Sheet001":
                case "工程量清单表-001":
                    fileType = GlyhqdFileType.工程量清单表_001;
                    break;
                case "Sheet002":
                case "工程量清单表-002":
                    fileType = GlyhqdFileType.工程量清单表_002;
                    break;
                case "Sheet003":
                case "工程量清单表-003":
                    fileType = GlyhqdFileType.工程量清单表_003;
                    break;
                case "Sheet004":
                case "工程量清单表-004":
                    fileType = GlyhqdFileType.工程量清单表_004;
                    break;
                case "Sheet005":
                case "工程量清单表-005":
                    fileType = GlyhqdFileType.工程量清单表_005;
                    break;
                case "Sheet006":
                case "工程量清单表-006":
                    fileType = GlyhqdFileType.工程量清单表_006;
                    break;
                case "Sheet007":
                case "工程量清单表-007":
                    fileType = GlyhqdFileType.工程量清单表_007;
                    break;
                case "Sheet008":
                case "计日工表(劳务)":
                    fileType = GlyhqdFileType.计日工表_劳务;
                    break;
                case "Sheet009":
                case "计日工表(材料)":
                    fileType = GlyhqdFileType.计日工表_材料;
                    break;
                case "Sheet010":
                case "计日工表(施工机械)":
                    fileType = GlyhqdFileType.计日工表_施工机械;
                    break;
                case "Sheet011":
                case "计日工汇总表":
                    fileType = GlyhqdFileType.计日工汇总表;
                    break;
                case "Sheet012":
                case "材料暂估价表":
                    fileType = GlyhqdFileType.材料暂估价表;
                    break;
                case "Sheet013":
                case "工程设备暂估价表":
                    fileType = GlyhqdFileType.工程设备暂估价表;
                    break;
                case "Sheet014":
                case "专业工程暂估价表":
                    fileType = GlyhqdFileType.专业工程暂估价表;
                    break;
                case "Sheet015":
                case "工程量清单单价分析表":
                    fileType = GlyhqdFileType.工程量清单单价分析表;
                    break;
                case "Sheet016":
                case "工程量清单单价分析表(人工费明细)":
                    fileType = GlyhqdFileType.工程量清单单价分析表_人工费明细;
                    break;
                case "Sheet017":
                case "工程量清单单价分析表(材料、主材费明细)":
                    fileType = GlyhqdFileType.工程量清单单价分析表_材料_主材费明细;
                    break;
            }
            return fileType;

        }


        /// <summary>
        ///  获取当前表格列的值
        /// </summary>
        /// <param name="colName">列名</param>
        public static PropertyObject GetQdTableColumnValue(string colName, GlyhqdProjectTable qdTable, EQdFileInfo eQdFileInfo)
        {
            PropertyObject propertyObject = new PropertyObject();
            // Properties come from the runtime type of qdTable, but the attribute is read from
            // GlyhqdProjectTable by the same property name.
            PropertyInfo[] propertyInfos = qdTable.GetType().GetProperties();
            foreach (var property in propertyInfos)
            {
                object objectValue = property.GetValue(qdTable, null);
                var modelInfo = typeof(GlyhqdProjectTable).GetProperty(property.Name).GetCustomAttribute<GlyhqdInfoAttribute>();
                // Only the first property whose GlyhqdInfoAttribute.ColName equals colName is
                // used; if none matches, the PropertyObject is returned as newly constructed.
                if (modelInfo != null && modelInfo.ColName == colName)
                {
                    string value = "";
                    // The "0" fallback is used only when the stored value is null, the column is
                    // decimal, the file has FileType 2, and no row in AllTabList names this row as
                    // its parent, so empty leaf amounts show as 0 while parent rows show "".
                    if (property.PropertyType == typeof(decimal) || property.PropertyType == typeof(decimal?))
                    {
                        if (eQdFileInfo.FileType == 2)
                        {
                            if (!eQdFileInfo.AllTabList.Any(x => x.Pid == qdTable.Id))
                            {
                                value = "0";
                            }
                        }
                    }
                    propertyObject.Value = objectValue == null ? value : objectValue.ToString(); ;
                    propertyObject.Name = property.Name;
                    break;
                }
            }
            return propertyObject;
        }

        /// <summary>
        ///  获取节或清单编码
        /// </summary>
        /// <param name="idx">在父id下面的顺序</param>
        public static string GetJGCode(int idx)
        {
            string jgCode = "";
            // Indices up to 9 get a leading zero and larger ones are written as they are, e.g. 7
            // becomes "07" and 123 becomes "123".
            if (idx <= 9)
            {
                jgCode += "0" + idx;
            }
            else if (idx > 9 && idx < 99)
            {
                jgCode += idx;
            }
            else
            {
                jgCode += idx;
            }
            return jgCode;
        }

        /// <summary>
        ///  获取节或清单编码
        /// </summary>
        /// <param name="idx">在父id下面的顺序</param>
        public static string GetColumnCode(string parentId, int idx)
        {
            string jgCode = "";
            // The child code is the parent's code followed by a two-digit index, e.g. parentId
            // "101" with idx 3 gives "10103"; when idx is 99 or more, nothing is appended and
            // parentId is returned alone.
            if (idx <= 9)
            {
                jgCode += "0" + idx;
            }
            else if (idx > 9 && idx < 99)
            {
                jgCode += idx;
            }
            return parentId + jgCode;
        }

        /// <summary>
        /// 获取清单列集合
        /// </summary>
        public static List<GlyhqdProjectTable> GetBaseQdList()
        {
            string filePath = AppDomain.CurrentDomain.BaseDirectory + QDConsts.GlQdConfigXmlPath;
            var list = new List<GlyhqdProjectTable>();
            // Every item element at any depth is read, in document order, so the list order
            // follows the XML.
            var nodes = XDocument.Load(filePath).XPathSelectElements("//item").ToList();
            foreach (var item in nodes)
            {
                var node = XmlHelper.GetXmlNode(item);
                // Json.NET wraps the serialized node in an object keyed by its element name, which
                // is why the fields are taken from newobj["item"].
                var newobj = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeXmlNode(node));
                var qdInfo = JsonHelper.Deserialize<GlyhqdProjectTable>(newobj["item"].ToString());
                list.Add(qdInfo);
            }
            return list;
        }

        /// <summary>
        /// 获取excell每行 id先关的 定额文件类型
        /// </summary>
        /// <param name="gname">表格名</param>
        public static GlyhqdFileType GetExcelRowType_Qd(string gname)
        {
            GlyhqdFileType gType = GlyhqdFileType.无;
            // Names are tested as prefixes, so a sheet called "Sheet003(2)" still maps to table
            // 003; only the seven bill tables are recognised here.
            if (gname.StartsWith("工程量清单表-001") || gname.StartsWith("Sheet001"))
            {
                gType = GlyhqdFileType.工程量清单表_001;
            }
            else if (gname.StartsWith("工程量清单表-002") || gname.StartsWith("Sheet002"))
            {
                gType = GlyhqdFileType.工程量清单表_002;
            }
            else if (gname.StartsWith("工程量清单表-003") || gname.StartsWith("Sheet003"))
            {
                gType = GlyhqdFileType.工程量清单表_003;
            }
            else if (gname.StartsWith("工程量清单表-004") || gname.StartsWith("Sheet004"))
            {
                gType = GlyhqdFileType.工程量清单表_004;
            }
            else if (gname.StartsWith("工程量清单表-005") || gname.StartsWith("Sheet005"))
            {
                gType = GlyhqdFileType.工程量清单表_005;
            }
            else if (gname.StartsWith("工程量清单表-006") || gname.StartsWith("Sheet006"))
            {
                gType = GlyhqdFileType.工程量清单表_006;
            }
            else if (gname.StartsWith("工程量清单表-007") || gname.StartsWith("Sheet007"))
            {
                gType = GlyhqdFileType.工程量清单表_007;
            }
            return gType;
        }

        /// <summary>
        /// 修正一级列表关系
        /// </summary>
        /// <param name="qdList">定额表集合</param>
        public static void ResetQdRelationship(List<GlyhqdProjectTable> qdList)
        {
            // Rows are processed per EqdFileType in their list order, and the trackers below reset
            // for each group, so a parent is only ever found among earlier rows of the same table.
            foreach (var group in qdList.GroupBy(x => x.EqdFileType).ToDictionary(x => x.Key, x => x.ToList()))
            {
                GlyhqdProjectTable last1qdLeve = null;
                GlyhqdProjectTable last2qdLeve = null;
                foreach (var item in group.Value)
                {
                    if (!item.IsTopNode)
                    {
                        // The first non-top row of a group, or any row whose SubId is a
                        // three-digit number such as "101", becomes a first-level item whose
                        // parent is the group's first top node, or null if the group has none.
                        if (last1qdLeve == null || Is1qdLevle(item))
                        {
                            item.Pid = group.Value.Where(x => x.EqdFileType == group.Key && x.IsTopNode).Select(x => x.Id).FirstOrDefault();
                            last1qdLeve = item;
                        }
                        else if (Is2qdLevle(last1qdLeve?.SubId, item))
                        {
                            item.Pid = last1qdLeve?.Id;
                            last2qdLeve = item;
                        }
                        else if (IsNotNormalleve(item))
                        {
                            item.Pid = last2qdLeve == null ? last1qdLeve?.Id : last2qdLeve?.Id;
                        }
                        else
                        {
                            // Other rows keep their existing Pid but are remembered as the current
                            // second-level item, so later rows without a code attach to them.
                            last2qdLeve = item;
                        }
                    }
                    
                }
            }

            // 给集合列的sourcePath
            foreach (var item in qdList)
            {
                var pItem = qdList.FirstOrDefault(x => x.Id == item.Pid);
                if (pItem == null || string.IsNullOrEmpty(pItem.SourcePath))
                {
                    item.SourcePath = item.SubId;
                }
                else
                {
                    item.SourcePath = pItem.SourcePath + "@@" + item.SubId;
                }
            }
        }

        /// <summary>
        /// 是否是父节点
        /// </summary>
        private static bool Is1qdLevle(GlyhqdProjectTable o)
        {
            // int.TryParse rules out codes such as "10A", so only three-character numeric codes
            // count as first level.
            return !string.IsNullOrEmpty(o.SubId) && o.SubId.Length == 3 && int.TryParse(o.SubId,out int d);
        }

        /// <summary>
        ///  是否是是子节点
        /// </summary>
        private static bool Is2qdLevle(string o, GlyhqdProjectTable p)
        {
            return !string.IsNullOrEmpty(p.SubId) && p.SubId.Length > 3 && p.SubId.StartsWith(o);
        }
        /// <summary>
        ///  是否是是子节点
        /// </summary>
        private static bool IsNotNormalleve(GlyhqdProjectTable o)
        {
            return string.IsNullOrEmpty(o.SubId) || o.SubId.StartsWith("@@") || !o.SubId.Contains("");
        }

        /// <summary>
        /// 获取excell每行 id先关的 定额文件类型
        /// </summary>
        /// <param name="row">数据行</param>
        public static GlyhqdFileType GetExcelRowType_Qdfx(DataRow row)
        {
            GlyhqdFileType gType = GlyhqdFileType.无;
            //人工费明细行
            if (row.ItemArray[3].ToString() != "" && row.ItemArray[4].ToString() != "" && row.ItemArray[6].ToString() != "" && row.ItemArray[19].ToString() == "")
            {
                return GlyhqdFileType.工程量清单单价分析表_人工费明细;
            }
            //单价费明细行：
            if (row.ItemArray[7].ToString() != "" && row.ItemArray[9].ToString() != "" && row.ItemArray[12].ToString() != "" && row.ItemArray[19].ToString() == "" && row.ItemArray[11].ToString() == "")
            {
                return GlyhqdFileType.工程量清单单价分析表_材料_主材费明细;
            }
            //单价分析行：
            if (row.ItemArray[19].ToString() != "")
            {
                //单价不是0：
                if (row.ItemArray[6].ToString() != "" || row.ItemArray[12].ToString() != "")
                {
                    return GlyhqdFileType.工程量清单单价分析表;
                }
            }
            //单价分析行清单项目（清单不为空：
            if (row.ItemArray[19].ToString() != "")
            {
                return GlyhqdFileType.工程量清单表_001;
            }
            return gType;
        }

        /// <summary>
        /// 重置 清单单价分析表的关系
        /// </summary>
        /// <param name="sourceList"></param>
        /// <param name="qdList"></param>
        public static List<GlyhqdProjectTable> ResetQdfxRelationship(List<GlyhqdProjectTable> sourceList, List<GlyhqdProjectTable> qdList)
        {
            var returnList = new List<GlyhqdProjectTable>();
            // getQdId holds the Id of the analysis row that currently collects detail rows; an
            // empty value means that detail rows found now are dropped.
            string getQdId = "";
            Dictionary<string, List<GlyhqdProjectTable>> dictTabel = new Dictionary<string, List<GlyhqdProjectTable>>();
            foreach (var item in sourceList)
            {
                // Only rows of these two types can open a group, and only when their SubId matches
                // a leaf bill item by code or by the end of its flattened path.
                if (item.EqdFileType == GlyhqdFileType.工程量清单单价分析表 || item.EqdFileType == GlyhqdFileType.工程量清单表_001)
                {
                    // The leaf test is applied to the candidate x against qdList, so a bill item
                    // whose Id is a Pid in qdList never matches.
                    var qdinfo = qdList.FirstOrDefault(x => IsLastLevelQd(x, qdList) && IsMatchedQd(x, item.SubId));
                    if (qdinfo != null)
                    {
                        getQdId = item.Id;
                        item.Qdid = qdinfo.Id;
                        returnList.Add(item);
                        // Each head row's own Id is the dictionary key, so two matching rows with
                        // the same Id would make Add throw.
                        dictTabel.Add(getQdId, new List<GlyhqdProjectTable>());
                        continue;
                    }
                }
                // An analysis row that matched no bill item closes the current group, so the
                // detail rows that follow it are not attached to the previous head.
                if (item.EqdFileType == GlyhqdFileType.工程量清单单价分析表)
                {
                    getQdId = "";
                }
                else if (dictTabel.ContainsKey(getQdId))
                {
                    dictTabel[getQdId].Add(item);
                }


            }

            // Detail rows are appended after all head rows, grouped per head, with Fxid pointing
            // at the head row's Id.
            foreach (var item in dictTabel)
            {
                foreach (var y in item.Value)
                {
                    y.Fxid = item.Key;
                    returnList.Add(y);
                }
            }
            // Pid and SourcePath are then recomputed on the combined list, grouped by each row's
            // own EqdFileType.
            ResetQdRelationship(returnList);
            return returnList;
        }

        /// <summary>
        /// 判断清单编码是否匹配
        /// </summary>
        private static bool IsMatchedQd(GlyhqdProjectTable o, string p)
        {
            // A code matches either the row's SubId exactly or the end of its SourcePath with the
            // "@@" separators removed, e.g. SourcePath "T@@101@@101-1" becomes "T101101-1", which
            // ends with "101-1".
            if (o.SubId == p)
            {
                return true;
            }
            if (!string.IsNullOrEmpty(o.SourcePath))
            {
                var nSourcePath = o.SourcePath.Replace("@@", "");
                if (nSourcePath == p || nSourcePath.EndsWith(p))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断值是否为最底层的清单
        /// </summary>
        public static bool IsLastLevelQd(GlyhqdProjectTable qdInfo, List<GlyhqdProjectTable> list)
        {
            // A row is a leaf when no row in the list names it as parent, so an empty list makes
            // every row a leaf.
            return !list.Any(x => x.Pid == qdInfo.Id);

        }




        /// <summary>
        /// 修正跟电子文件的修正 SourcePath
        /// </summary>
        public static void ResetQdSourcePath(GlyhqdProjectTable qdInfo, List<GlyhqdProjectTable> list)
        {
            // The path is built from the parent's current SourcePath, so it is correct only if the
            // parent has already been fixed; a parent that is missing or has no path makes the
            // row's own SubId the root.
            var pQd = list.FirstOrDefault(x => x.Id == qdInfo.Pid);
            if (pQd == null || string.IsNullOrEmpty(pQd.SourcePath))
            {
                qdInfo.SourcePath = qdInfo.SubId;
            }
            else
            {
                qdInfo.SourcePath = pQd.SourcePath + "@@" + qdInfo.SubId;
            }
            // After qdInfo is updated, its children are walked depth-first, so calling this on one
            // node refreshes the whole subtree below it.
            foreach (var item in list.Where(x=>x.Pid==qdInfo.Id))
            {
                ResetQdSourcePath(item, list);
            }

        }



        /// <summary>
        /// 获取当前清单的SubId路径
        /// </summary>
        public static string GetSubIdPath(GlyhqdProjectTable qdInfo, List<GlyhqdProjectTable> list)
        {
            // The path is rebuilt from the Pid links on every call rather than read from
            // SourcePath, so it holds even when SourcePath is stale.
            var pQd = list.FirstOrDefault(x => x.Id == qdInfo.Pid);
            if (pQd == null)
            {
                // At the root the top node contributes its SubName rather than its SubId, e.g. a
                // top node named "清单" with children "101" and then "101-1" gives "清单@@101@@101-1",
                // while a root that is not a top node contributes its SubId.
                if (!qdInfo.IsTopNode)
                {
                    return qdInfo.SubId;
                }
                else
                {
                    return qdInfo.SubName;
                }
            }
            return GetSubIdPath(pQd, list) + "@@" + qdInfo.SubId;

        }

        /// <summary>
        /// 是否有子级
        /// </summary>
        public static bool HasChild(GlyhqdProjectTable qdInfo, List<GlyhqdProjectTable> list)
        {
            // Gives the inverse of IsLastLevelQd for the same row and list.
            return list.Any(x => x.Pid == qdInfo.Id);
        }

        /// <summary>
        /// 获取小数的输出位数
        /// </summary>
        /// <param name="decimalV"></param>
        public static int GetNumberOfDecimalPlaces(decimal decimalV)
        {
            // decimal keeps trailing zeros in its text form, so the loop scans from the right for
            // the last non-zero digit: 12.3400 gives "3400", the last non-zero digit is at index
            // 1, and the result is 2.
            var numberArray = decimalV.ToString().Split('.');
            if (numberArray.Length == 2 && numberArray[1].Length > 0)
            {
                for (int i = numberArray[1].Length - 1; i >= 0; i--)
                {
                    if (numberArray[1][i] != '0')
                    {
                        return i + 1;
                    }
                }
            }
            // Whole numbers such as 5, and values whose fraction is all zeros such as 5.00, give
            // 0.
            return 0;
        }

    }
}
