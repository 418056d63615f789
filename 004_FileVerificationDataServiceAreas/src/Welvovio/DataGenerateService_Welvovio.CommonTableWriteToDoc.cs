/*
 * Writes a bidder project's tables into an XmlDocument, then copies XML files for later use.
 * CommonTableWriteToDoc finds each table's target node through the xpath of the matching Sec
 * element in the config. It builds one row element per table row. Each column child is named and
 * formatted from the matching ValidateInfo, and TableValidate supplies the row element name and
 * attribute names. The counters indexOr, index, tempID and tempPid carry over from table to table
 * within one call, so the order of ProjectTableList changes the numbering. The other two methods
 * copy an .xml file under the program's base directory, and one also refills its
 * BIDDERFILE/SEC/A/B values from the project info.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.Welvovio
{
    public partial class DataGenerateService_Welvovio : IDataGenerateService
    {
        /// <summary>
        /// The document must already contain the nodes the config xpaths select. Any table that has
        /// rows must have a TableValidate with the same Code, because its XmlRowName, Code and
        /// AttributeNameInXml are read without a null check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CommonTableWriteToDoc(BidderFileInfo currentProjectInfo, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList, XmlDocument doc)
        {
            // These drive the extra Num column of TableValidate Or tables. index goes back to 0
            // when PId changes and rises by one when Id changes. Tables (P1,A), (P1,A), (P1,B),
            // (P2,C) give Num 1, 1, 2, 1, and every row of one table gets the same Num.
            int index = 0;
            string tempID = "";
            string tempPid = "";
            // Holds the xpaths already cleared in this call, so tables that share a target node
            // add to it instead of wiping each other's rows.
            List<String> writeSecXmlNodeList = new List<String>();

            // Row number written to Row and rowCode. It goes back to 1 for each table unless the
            // table is IsOr with the same code as the previous written table. Two such IsOr tables
            // of 2 and 3 rows are numbered 1-2, then 3-5.
            int indexOr = 1;
            string prevTableCode = "";
            foreach (ProjectTable tableInfo in currentProjectInfo.ProjectTableList)
            {
                // Takes the first Sec, under any Area, whose code equals the table Code. A table
                // with no Sec, an empty xpath or no matching node is skipped completely and does
                // not update prevTableCode.
                var currentTableConfig = xElementConfig.Elements("Area").Elements("Sec").FirstOrDefault(item => item.Attribute("code") != null && tableInfo.Code == item.Attribute("code").Value);
                if (currentTableConfig != null && currentTableConfig.Attribute("xpath") != null && !string.IsNullOrEmpty(currentTableConfig.Attribute("xpath").Value))
                {
                    string valXmlPath = currentTableConfig.Attribute("xpath").Value;
                    XmlNode currentXmlNode = doc.SelectSingleNode(valXmlPath);
                    if (currentXmlNode != null)
                    {
                        if (!writeSecXmlNodeList.Contains(valXmlPath))
                        {
                            // Drops whatever the node held before, and only on the first use of
                            // this xpath.
                            currentXmlNode.InnerXml = "";
                            writeSecXmlNodeList.Add(valXmlPath);
                        }
                        if (!tableInfo.IsOr || prevTableCode != tableInfo.Code)
                        {
                            indexOr = 1;
                        }
                        prevTableCode = tableInfo.Code;
                        if (tableInfo.TabRows != null)
                        {
                            foreach (ProjectSpecializedRowInfo rowInfo in tableInfo.TabRows)
                            {
                                // Looked up again for every row, though the result is the same for
                                // the whole table.
                                TableValidate tableValidate = validTableList.FirstOrDefault(item => item.Code == tableInfo.Code);
                                XmlNode rowNode = doc.CreateElement(tableValidate.XmlRowName);
                                XmlHelper.WriteAttribute(doc, indexOr.ToString(), rowNode, "Row");
                                string jgCode = CheckAndGenerateUtil.GetJGCode(indexOr);
                                XmlHelper.WriteAttribute(doc, jgCode, rowNode, "rowCode");
                                if (rowInfo.TabRows != null)
                                {
                                    // Counts only the columns actually written, so skipped columns
                                    // leave no gap. The Num column takes the next number.
                                    int indexColumn = 1;
                                    foreach (KeyValuePair<string, ProjectSpecializedInfo> columnInfo in rowInfo.TabRows)
                                    {
                                        // A column with no ValidateInfo of the same Code, or with
                                        // an empty XmlNodePath, is left out of the row.
                                        ValidateInfo validInfo = validInfoList.FirstOrDefault(item => item.Code == columnInfo.Value.Code);
                                        if (validInfo != null)
                                        {
                                            // Used as the element name, not as a path to search
                                            // for.
                                            string xmlPath = validInfo.XmlNodePath;
                                            if (!string.IsNullOrEmpty(xmlPath))
                                            {
                                                XmlNode columnNode = doc.CreateElement(xmlPath);
                                                // The branches are tried in order. For type 是否, 是 is
                                                // written when the value is "true" in any case, and
                                                // 否 is written otherwise, including when the value
                                                // is null or empty.
                                                if (validInfo.TypeInword == "是否")
                                                {
                                                    bool checkedFlag = columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value) && columnInfo.Value.Value.ToLower() == "true";
                                                    XmlHelper.WriteNodeValue(columnNode, checkedFlag ? "是" : "否");
                                                }
                                                else if (tableInfo.IsOr && validInfo.Identity == "true")
                                                {
                                                    // The identity column of an IsOr table holds the row
                                                    // number in place of its stored value.
                                                    XmlHelper.WriteNodeValue(columnNode, indexOr.ToString());
                                                }
                                                else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
                                                {
                                                    // Date types are reformatted only when parsing
                                                    // works. 日期 gives yyyy-MM-dd, 日期时间 gives
                                                    // OutputFormat or yyyy-MM-dd HH:mm:ss, and 日历 gives
                                                    // yyyy/MM/dd. A value that fails to parse is written
                                                    // as it is.
                                                    DateTime datetimeValue;
                                                    if (validInfo.Type == "日期" && DateTime.TryParse(columnInfo.Value.Value, out datetimeValue))
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, datetimeValue.ToString("yyyy-MM-dd"));
                                                    }
                                                    else if (validInfo.Type == "日期时间" && DateTime.TryParse(columnInfo.Value.Value, out datetimeValue))
                                                    {
                                                        if (!string.IsNullOrEmpty(validInfo.OutputFormat))
                                                        {
                                                            XmlHelper.WriteNodeValue(columnNode, datetimeValue.ToString(validInfo.OutputFormat));
                                                        }
                                                        else
                                                        {
                                                            XmlHelper.WriteNodeValue(columnNode, datetimeValue.ToString("yyyy-MM-dd HH:mm:ss"));
                                                        }
                                                    }
                                                    else if (validInfo.Type == "日历" && DateTime.TryParse(columnInfo.Value.Value, out datetimeValue))
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, datetimeValue.ToString("yyyy/MM/dd"));
                                                    }
                                                    else
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, columnInfo.Value.Value);
                                                    }
                                                }
                                                else if (validInfo.Type == "浮点型" || (validInfo.InputValid ?? "").Contains("SmallNumeric"))
                                                {
                                                    if (validInfo.OutputFormat == "DecimalDigit_NoEmpty1")
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, "0.0");
                                                    }

                                                }

                                                // The column number and the derived jgColumnCode
                                                // depend on indexColumn. The column's Name goes
                                                // under the attribute name the table's TableValidate
                                                // sets.
                                                XmlHelper.WriteAttribute(doc, indexColumn.ToString(), columnNode, "column");
                                                string jgColumnCode = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, indexColumn);
                                                XmlHelper.WriteAttribute(doc, jgColumnCode, columnNode, "jgColumnCode");
                                                XmlHelper.WriteAttribute(doc, columnInfo.Value.Name, columnNode, tableValidate.AttributeNameInXml);
                                                rowNode.AppendChild(columnNode);
                                                indexColumn++;
                                            }
                                        }
                                    }
                                    // A string flag on TableValidate, separate from the bool IsOr
                                    // on the ProjectTable. It adds a trailing Num column to every
                                    // row.
                                    if (tableValidate.IsOr == "true")
                                    {
                                        if (tempPid != tableValidate.PId)
                                        {
                                            index = 0;
                                        }
                                        tempPid = tableValidate.PId;
                                        if (tempID != tableValidate.Id)
                                        {
                                            index = index + 1;
                                        }
                                        tempID = tableValidate.Id;
                                        XmlNode columnNode = doc.CreateElement("Num");
                                        XmlHelper.WriteNodeValue(columnNode, index.ToString());
                                        XmlHelper.WriteAttribute(doc, indexColumn.ToString(), columnNode, "column");
                                        string jgColumnCode = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, indexColumn);
                                        XmlHelper.WriteAttribute(doc, jgColumnCode, columnNode, "jgColumnCode");
                                        XmlHelper.WriteAttribute(doc, "Num", columnNode, tableValidate.AttributeNameInXml);
                                        rowNode.AppendChild(columnNode);
                                    }
                                }
                                // Rows are added in source order. indexOr still rises when a row
                                // has no columns, so that row still takes up a number.
                                currentXmlNode.AppendChild(rowNode);
                                indexOr++;
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Copies the bidder's .xml into the backup folder, replacing any earlier copy. In that
        /// copy, each BIDDERFILE/SEC/A/B element with a code attribute gets the value of the first
        /// ProjectInfoList item with that code, and the file is saved back in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CopyAndHandleSpecial_Pd_Project_Version4020_Bidder(BidderFileInfo currentProjectInfo, string bidderFilePath)
        {
            // The backup path is joined straight onto ProjectID. It therefore needs its own
            // trailing separator for the file to land inside that folder.
            string xmlBidderFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\" + CacheDataHelper.GetServerDataBackupPath_Bidder() + currentProjectInfo.ProjectID + ".xml";
            System.IO.File.Copy(bidderFilePath + ".xml", xmlBidderFilePath, true);

            XmlDocument doc = new XmlDocument();
            doc.Load(xmlBidderFilePath);
            foreach (XmlNode singleNode in doc.SelectNodes("BIDDERFILE/SEC/A/B"))
            {
                XmlAttribute codeAttrib = singleNode.Attributes["code"];
                if (codeAttrib != null)
                {
                    XmlHelper.WriteNodeValue(singleNode, currentProjectInfo.ProjectInfoList.Where(item => item.Code == codeAttrib.Value).Select(item => item.Value).FirstOrDefault());
                }
            }
            doc.Save(xmlBidderFilePath);
        }

        /// <summary>
        /// 在程序运行目录生成一份以工程ID命名的xml, 方便第三方读取
        /// </summary>
        private void HandlerVerificationFile(BidderFileInfo currentProjectInfo, string xmlPath)
        {
            // The target is BaseDirectory, a backslash and ProjectID.xml. It is overwritten on
            // every call, so it always matches the latest xmlPath.
            File.Copy(xmlPath, AppDomain.CurrentDomain.BaseDirectory + "\\" + currentProjectInfo.ProjectID + ".xml", true);
        }
    }
}
