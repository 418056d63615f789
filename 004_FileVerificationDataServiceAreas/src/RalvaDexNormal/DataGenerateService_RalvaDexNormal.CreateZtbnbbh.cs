/*
 * Fills bidder XML output from templates and project data. CreateZtbnbbh copies the ztbnbbh.xml
 * template into a per-project folder under the application base directory, fills each item from
 * the project's code/default-value list, and saves it. CommonTableWriteToDoc edits a
 * caller-supplied XmlDocument in place and does not save it. It maps each project table, through
 * the "Specialized" config entries, to a node in the document, then appends one row element per
 * table row, with column children formatted by each column's validation type. Row numbering and
 * or-relation counters are kept across tables, so the order of ProjectTableList shapes the output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService.Areas.RalvaDexNormal
{
    using Common;
    using IDataService;
    using Model;
    using System.Xml.Linq;

    /// <summary>
    /// 数据制作 文件生成服务
    /// </summary>
    public partial class DataGenerateService_RalvaDexNormal : IDataService.IDataGenerateService
    {
        /// <summary>
        /// 生成标书内部编号 ztbnbbh 文件
        /// </summary>
        /// <param name="bidderFileInfo">投标文件信息</param>
        /// <param name="templatePath">模版路径</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateZtbnbbh(BidderFileInfo bidderFileInfo, string templatePath)
        {
            // The path is built by plain concatenation with backslash separators, so there is one
            // ztbnbbh.xml per ProjectID.
            string destFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\UserDataFolder\\" + bidderFileInfo.ProjectID + "\\ztbnbbh.xml";
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(destFilePath));
            // Overwrite is true, so generating again replaces the previous file with a fresh
            // template copy before it is filled.
            File.Copy(templatePath + "\\ztbnbbh.xml", destFilePath, true);
            XmlDocument doc = new XmlDocument();
            doc.Load(destFilePath);
            // The XPath is evaluated from the document node, so it selects the item children of a
            // root element named Main.
            XmlNodeList nodeList = doc.SelectNodes("Main/item");
            foreach (XmlNode nodeInfo in nodeList)
            {
                // Items without a code attribute are left exactly as the template has them.
                var codeAttrib = nodeInfo.Attributes["code"];
                if (codeAttrib != null)
                {
                    // The first project info whose Code matches supplies the value; if none
                    // matches, FirstOrDefault passes null to WriteNodeValue.
                    XmlHelper.WriteNodeValue(nodeInfo, bidderFileInfo.ProjectInfoList.Where(p => p.Code == codeAttrib.Value).Select(p => p.DefaultValue).FirstOrDefault());
                }
            }
            doc.Save(destFilePath);
        }

        /// <summary>
        /// 通用表格写入xml文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CommonTableWriteToDoc(BidderFileInfo currentProjectInfo, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList, XmlDocument doc)
        {
            // Or-relation ordinal written into each row's Amount element; it is shared across all
            // tables and reset only when the parent id changes.
            int identityNum = 0; //主键 用于 数据中 或关系的序数定义
            string preId = ""; // 前一个Id
            string prePId = ""; // 前一个根Id
            List<string> UsedXmlName = new List<string> { }; // 当前表已使用过的xmlName
            // Row number within the current table, or within a run of consecutive or-relation
            // tables sharing one Code; it feeds the Num and sjbh attributes.
            var nodeMoveTo = 1; //或关系附加行的节点偏移量
            string preTableIsOrGroupCode = ""; // 表格组
            foreach (var tableInfo in currentProjectInfo.ProjectTableList)
            {
                // 通用表配置文件中添加的 XmlName 必须和 对应表格的配置文件中的 XMLName 一致
                var specializedTableConfigForInjection = xElementConfig.Elements("Specialized").Elements("Item").FirstOrDefault(p => p.Attribute("XmlName").Value == tableInfo.XmlName);
                // Tables with no matching Specialized Item, or with a missing or empty
                // XmlNodePath, are skipped, and their rows are not written.
                if (specializedTableConfigForInjection != null && specializedTableConfigForInjection.Attribute("XmlNodePath") != null && !string.IsNullOrEmpty(specializedTableConfigForInjection.Attribute("XmlNodePath").Value))
                {
                    var xmlNodePathForTable = specializedTableConfigForInjection.Attribute("XmlNodePath").Value; //通用表格的对应的表格节点路径，要求通用表格的=》 专业表格
                    // A path that does not resolve in the document also skips the table silently.
                    var xmlNodeForTable = doc.SelectSingleNode(xmlNodePathForTable);
                    if (xmlNodeForTable != null)
                    {
                        // The list holds node paths. A target node is cleared only the first time
                        // it is reached, so several tables mapped to the same path append their
                        // rows together instead of erasing each other's.
                        if (!UsedXmlName.Contains(xmlNodePathForTable))
                        {
                            xmlNodeForTable.InnerXml = "";
                            UsedXmlName.Add(xmlNodePathForTable);
                        }

                        // Example: two consecutive or-relation tables with the same Code, with two
                        // rows each, get Num 1, 2, 3, 4; a non-or table, or an or table with a new
                        // Code, starts again at 1.
                        if (!tableInfo.IsOr || preTableIsOrGroupCode != tableInfo.Code) //不是或关系行 或者 第一次遍历到或关系行
                        {
                            nodeMoveTo = 1;
                        }
                        preTableIsOrGroupCode = tableInfo.Code;
                        if (tableInfo.TabRows != null) //循环所有 tabrows，因为 通用表可能有多行在同一个专业表格里
                        {
                            foreach (ProjectSpecializedRowInfo rowInfo in tableInfo.TabRows)
                            {
                                // The row element name, the column code prefix and the attribute
                                // name all come from the TableValidate whose Code equals the
                                // table's XmlName.
                                var tabValidateInfo = validTableList.FirstOrDefault(p => p.Code == tableInfo.XmlName);
                                var node = doc.CreateElement(tabValidateInfo.XmlRowName);
                                XmlHelper.WriteAttribute(doc, nodeMoveTo.ToString(), node, "Num");
                                // The row's sjbh comes from the running row number, so it follows
                                // the same continuation rule as Num.
                                var sortCode = CheckAndGenerateUtil.GetJGCode(nodeMoveTo);
                                XmlHelper.WriteAttribute(doc, sortCode, node, "sjbh");
                                if (rowInfo.TabRows != null) // 数据是不为空的
                                {
                                    // This counts only the columns actually written, so hidden or
                                    // pathless columns leave no gaps. After the loop it is one
                                    // past the last column, which is the index the Amount element
                                    // receives.
                                    int indexOfXmlRow = 1; //表格行数
                                    foreach (KeyValuePair<string, ProjectSpecializedInfo> columnInfo in rowInfo.TabRows) //遍历 当前表格的列
                                    {
                                        var validateInfo = validInfoList.FirstOrDefault(e => e.Code == columnInfo.Key); //对应校验实体
                                        // Columns with no ValidateInfo, or marked hidden, are left
                                        // out of the row entirely.
                                        if (validateInfo != null && !validateInfo.IsHide) //非隐藏项
                                        {
                                            var xmlRowColumnName = validateInfo.XmlNodePath;  //列名
                                            if (!string.IsNullOrEmpty(xmlRowColumnName))
                                            {
                                                var nodeForColumn = doc.CreateElement(xmlRowColumnName); //写入每行的列
                                                // A checkbox column is always written: "√" only when
                                                // the value is "true" in any letter case, and "×"
                                                // otherwise, including null or empty.
                                                if (validateInfo.TypeInword == "复选框") //此处判断是否复选框是与专业赋码管理器中的项目名称做为判断依据的
                                                {
                                                    var IsChecked = (columnInfo.Value != null) && !string.IsNullOrEmpty(columnInfo.Value.Value) && columnInfo.Value.Value.ToLower() == "true";
                                                    XmlHelper.WriteNodeValue(nodeForColumn, IsChecked ? "√" : "×");
                                                }
                                                else if (tableInfo.IsOr && validateInfo.Identity == "true") //或关系表格的主键列
                                                {
                                                    // An identity column in an or-relation table ignores
                                                    // its own value and takes the running row number, so
                                                    // it matches the row's Num.
                                                    XmlHelper.WriteNodeValue(nodeForColumn, nodeMoveTo.ToString());
                                                }
                                                else if (columnInfo.Value != null && (!string.IsNullOrEmpty(columnInfo.Value.Value)))//正常列
                                                {
                                                    DateTime DateTimeValue;
                                                    // For each date type, text that fails
                                                    // DateTime.TryParse falls through to the final
                                                    // branch and is written unchanged.
                                                    if (validateInfo.Type == "时间型" && DateTime.TryParse(columnInfo.Value.Value, out DateTimeValue))
                                                    {
                                                        XmlHelper.WriteNodeValue(nodeForColumn, DateTimeValue.ToString("yyyy-MM-dd"));
                                                    }
                                                    else if (validateInfo.Type == "日期格式" && DateTime.TryParse(columnInfo.Value.Value, out DateTimeValue))
                                                    {
                                                        // A date-format column uses its own OutputFormat
                                                        // when one is set, and the Chinese year-month-day
                                                        // pattern otherwise.
                                                        if (!string.IsNullOrEmpty(validateInfo.OutputFormat))
                                                        {
                                                            XmlHelper.WriteNodeValue(nodeForColumn, DateTimeValue.ToString(validateInfo.OutputFormat));
                                                        }
                                                        else
                                                        {
                                                            XmlHelper.WriteNodeValue(nodeForColumn, DateTimeValue.ToString("yyyy年MM月dd日"));
                                                        }
                                                    }
                                                    else if (validateInfo.Type == "长日期格式" && DateTime.TryParse(columnInfo.Value.Value, out DateTimeValue))
                                                    {
                                                        XmlHelper.WriteNodeValue(nodeForColumn, DateTimeValue.ToString("yyyy年MM月dd日 HH:mm:ss"));
                                                    }
                                                    else
                                                    {
                                                        XmlHelper.WriteNodeValue(nodeForColumn, columnInfo.Value.Value);
                                                    }
                                                }
                                                else if (validateInfo.Type == "数值型" || (validateInfo.InputValid ?? "").Contains("Currency"))//空列 针对特定格式进行处理
                                                {
                                                    // An empty numeric or currency column gets "零圆整"
                                                    // only when its OutputFormat is "大写金额". Other empty
                                                    // columns are still appended, with their index and
                                                    // sjbh but no text.
                                                    if (validateInfo.OutputFormat == "大写金额")
                                                    {
                                                        XmlHelper.WriteNodeValue(nodeForColumn, "零圆整");
                                                    }
                                                }
                                                XmlHelper.WriteAttribute(doc, indexOfXmlRow.ToString(), nodeForColumn, "index");
                                                var sortCodeForColumn = CheckAndGenerateUtil.GetColumnCode(tabValidateInfo.Code, indexOfXmlRow);
                                                XmlHelper.WriteAttribute(doc, sortCodeForColumn, nodeForColumn, "sjbh");
                                                // When the cell object exists, its Name is also
                                                // written under the attribute name configured for
                                                // the table.
                                                if (columnInfo.Value != null)
                                                {
                                                    XmlHelper.WriteAttribute(doc, columnInfo.Value.Name, nodeForColumn, tabValidateInfo.AttributeNameInXml); //也需要写
                                                }
                                                node.AppendChild(nodeForColumn);
                                                indexOfXmlRow++;
                                            }
                                        }
                                    }
                                    // 写或关系的 标题行
                                    if (tabValidateInfo.IsOr == "true")
                                    {
                                        // Example: successive rows whose table entries have Id A,
                                        // A, B under one PId get Amount 1, 1, 2. A new PId
                                        // restarts the count, so the next distinct Id there gets
                                        // 1.
                                        if (prePId != tabValidateInfo.PId) //不是同一个父结点下的子节点
                                        {
                                            identityNum = 0;
                                        }
                                        prePId = tabValidateInfo.PId;
                                        if (preId != tabValidateInfo.Id) //不是重复写入
                                        {
                                            identityNum++;
                                        }
                                        preId = tabValidateInfo.Id;
                                        // The Amount title column follows all data columns and is
                                        // labelled with "序数" in the table's configured attribute.
                                        var nodeForTitleColumn = doc.CreateElement("Amount");//标题
                                        XmlHelper.WriteNodeValue(nodeForTitleColumn, identityNum.ToString());
                                        XmlHelper.WriteAttribute(doc, indexOfXmlRow.ToString(), nodeForTitleColumn, "index");
                                        var sortCodeForColumn = CheckAndGenerateUtil.GetColumnCode(tabValidateInfo.Code, indexOfXmlRow);
                                        XmlHelper.WriteAttribute(doc, sortCodeForColumn, nodeForTitleColumn, "sjbh");
                                        XmlHelper.WriteAttribute(doc, "序数", nodeForTitleColumn, tabValidateInfo.AttributeNameInXml);
                                        node.AppendChild(nodeForTitleColumn);
                                    }
                                }
                                // A row with null column data is still appended, carrying only its
                                // Num and sjbh attributes.
                                xmlNodeForTable.AppendChild(node);
                                // The counter advances for every appended row, so the next row, or
                                // the next table in the same or group, continues from here.
                                nodeMoveTo++;
                            }
                        }
                    }
                }
            }
        }
    }
}
