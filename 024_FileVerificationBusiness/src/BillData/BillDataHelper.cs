/*
 * Builds a fixed list of report-tree categories, copies the indicator-list XML into a working
 * folder, and pulls XML fragments for tree nodes out of that file. The top level of the tree comes
 * from treexml entries whose parenttext is null; GetLeafnodes flattens a built TreeNode hierarchy
 * back into treexml items, and GetLeafnodecontent turns a node's key into an XML fragment by XPath
 * queries against "指标清单.xml" in a given folder. WriteMainData copies one XmlTextReader node per
 * call to a writer, so callers loop over the reader. ReadBillData and WriteBillData store bill
 * text in GB2312 files named from three IDs.
 */
using System;
using System.Collections.Generic;
using FileVerification.Business.BillData.Model;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using FileVerification.Common;
using System.Xml;
using System.Text;
using System.Xml.XPath;

namespace FileVerification.Business.BillData
{
    public class BillDataHelper
    {
        /// <summary>
        /// Runs the copy before the load; the load reads "指标清单.xml" by relative path, not from the
        /// destination folder.
        /// </summary>
        public void SplitAndLoadTree()
        {
            //将指标清单XML复制到清单实现目录
            string srcName = "指标清单.xml";
            string dstPath = "Galverio";
            FileSplit(srcName, dstPath);

            //指标清单文件
            string indexdoc = "指标清单.xml";
            //获取指标清单‘清单实现’为查询词
            LoadTreeFromFile(indexdoc);
        }

        /// <summary>
        /// 获取指标清单清单实现第一级数据
        /// </summary>
        /// <param name="path">指标清单文件</param>
        /// <returns></returns>
        public List<TreeNode> LoadTreeFromFile(string path)
        {
            // Throws if the file is missing or not well-formed, even though the tree entries built
            // below come from a fixed list.
            XElement xdoc = XElement.Load(System.IO.Path.Combine(path));
            //添加清单实现字段
            var list = BuildTreeXmlList(xdoc);
            //根据清单实现构造树第一级数据
            return GetTreeByQdxm(list);
        }

        /// <summary>
        /// 根据清单实现构造树第一级数据
        /// </summary>
        /// <param name="treexmls"></param>
        /// <returns></returns>
        public List<TreeNode> GetTreeByQdxm(List<treexml> treexmls)
        {
            // Only entries with no parenttext become first-level nodes; with the list from
            // BuildTreeXmlList that is the first 13 entries, while the two entries under "年度计划"
            // are skipped.
            var data = treexmls.Where(a => a.parenttext == null);
            List<TreeNode> nodes = new List<TreeNode>();
            // Ids are 1-based and follow list order, so "指标编号" gets id 1 and "月度计划" gets id 13.
            int id = 1;
            //一级结点
            foreach (var item in data)
            {
                nodes.Add(new TreeNode()
                {
                    id = id,
                    nodevalue = item.text,
                    text = item.nodetxt,
                    path = item.path,
                });
                id++;
            }
            return nodes;
        }
        /// <summary>
        /// 获取叶子结点
        /// </summary>
        /// <param name="treeparent"></param>
        /// <returns></returns>
        public List<treexml> GetLeafnodes(TreeNode treeparent)
        {
            List<treexml> Leafnodes = new List<treexml>();
            // A parent whose nodes is null is itself a leaf, but the result here is an empty list,
            // not a list holding the parent.
            if (treeparent.nodes == null)
            {
                return Leafnodes;
            }

            foreach (var item in treeparent.nodes)
            {
                // Depth-first walk: a child with null nodes is a leaf and is copied, while a child
                // with an empty list adds nothing. Fields map back as nodevalue to text and text
                // to nodetxt.
                if (item.nodes == null)
                {
                    //叶子结点
                    treexml txml = new treexml();
                    txml.text = item.nodevalue;
                    txml.path = item.path;
                    txml.nodetxt = item.text;
                    Leafnodes.Add(txml);
                }
                else
                {
                    //子结点
                    Leafnodes.AddRange(GetLeafnodes(item));
                }
            }
            return Leafnodes;
        }
        /// <summary>
        /// 获取叶子结点内容
        /// </summary>
        /// <param name="subpath">文件地址</param>
        /// <param name="xh">节点编号</param>
        /// <returns></returns>
        public string GetLeafnodecontent(string subpath, string xh, string nodetreetext)
        {
            // A non-empty xh takes the responsible-department branch; otherwise nodetreetext picks
            // the fragment.
            if (!string.IsNullOrEmpty(xh))
            {
                XElement xdoc = XElement.Load(Path.Combine(subpath, "指标清单.xml"));
                // Selects the department cells (c named "法责主体及规划实现部门") in rows of the top-level
                // data block named "责任主体及规划实现部门".
                List<XElement> fzztjgbps = xdoc.XPathSelectElements("data[@name='责任主体及规划实现部门']/r/c[@name='法责主体及规划实现部门']").ToList();
                string allstr1 = "";
                foreach (XElement item in fzztjgbps)
                {
                    string sdsf = "";
                    foreach (var item2 in item.XPathSelectElements("component").ToList())
                    {
                        // A component matches when one of its data children has "主体序号" as its last
                        // attribute value and its text equals xh; all matching components are
                        // concatenated as raw XML.
                        var anyfzztjgbps = item2.XPathSelectElements("data").ToList().Any(a => a.LastAttribute.Value == "主体序号" && a.Value.ToString() == xh);
                        if (anyfzztjgbps)
                        {
                            sdsf += item2.ToString();
                        }
                    }
                    if (!string.IsNullOrEmpty(sdsf))
                    {
                        //规定责任主体及规划实现部门
                        var attributestr = item.Attribute("zOrder").Value;
                        // Each cell with matches adds a td holding the component XML, with the
                        // cell's zOrder written in an accessDepartmentCode tag both inside the td
                        // and after it.
                        allstr1 += "<td><accessDepartmentCode >" + attributestr + "</accessDepartmentCode>"  + sdsf + "</td>" + "<accessDepartmentCode >" + attributestr + "</accessDepartmentCode>";
                    }
                }
               
                if (!string.IsNullOrEmpty(allstr1))
                {
                    // The wrapper uses the fixed zOrder 15. If no cell matched, the caller gets
                    // the empty "<data></data>" placeholder instead.
                    return "<datas zOrder=\"15\" name=\"法责主体及规划实现部门\">" + allstr1 + "</datas>";
                }
                else
                {
                    return "<data></data>";
                }
            }
            else
            {
                XElement xdoc = XElement.Load(Path.Combine(subpath, "指标清单.xml"));
                // This is a substring test, so any tree text containing "指标编号" takes this branch.
                if (nodetreetext.Contains("指标编号"))
                {
                    //指标编号根显示
                    List<XElement> zbbh = xdoc.XPathSelectElements("//data[@name='指标编号']").ToList();
                    // Every data element named "指标编号" at any depth is joined in document order and
                    // wrapped in one datas element with i="*".
                    var strzbbh1 = string.Join("", zbbh);
                    return "<datas name=\"指标编号\" i=\"*\">" + strzbbh1 + "</datas>";
                }
                else
                {
                    // Takes the first data element whose name equals the tree text. Its parent is
                    // returned, so the caller gets the whole enclosing record rather than the
                    // single field.
                    XElement xelement = xdoc.XPathSelectElement("//data[@name=" + ToXPathLiteral(nodetreetext) + "]");
                    if (xelement != null)
                    {
                        xelement = xelement.Parent;
                    }
                    string str = string.Join("", xelement);
                    if (!string.IsNullOrEmpty(str))
                    {
                        return str;
                    }
                    else
                    {
                        return "<data></data>";
                    }
                }

            }

        }

        /// <summary>
        /// XPath 1.0 string literals have no escape character, so the quote style is chosen to fit
        /// the value. Example: a'b"c holds both quote kinds and becomes concat('a',"'",'b"c').
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// 添加清单实现字段
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <returns></returns>
        public List<treexml> BuildTreeXmlList(XElement xmlElement)
        {
            // Fixed category list that does not depend on xmlElement. text is the key that
            // GetLeafnodecontent matches against data names, and nodetxt is the label shown.
            List<treexml> xelements = new List<treexml>()
            {
              new treexml()
                {
                    nodetxt = "指标编号",
                    text = "指标编号"
                },
              new treexml()
                {
                    nodetxt = "法定职责类别2",
                    text = "法定职责类别2"
                },
                new treexml()
                {
                    nodetxt = "法定职责类别3",
                    text = "法定职责类别3"
                },
                new treexml()
                {
                    nodetxt = "法定职责类别4",
                    text = "法定职责类别4"
                },
                new treexml()
                {
                    nodetxt = "行使依据类别",
                    text = "行使依据类别"
                },
                new treexml()
                {
                    nodetxt = "行使依据",
                    text = "行使依据"
                },
                new treexml()
                {
                    nodetxt = "主体依据编号",
                    text = "主体依据编号"
                },
                new treexml()
                {
                    nodetxt = "其他依据(标准)序号",
                    text = "其他依据(标准)序号"
                },
                new treexml()
                {
                    nodetxt = "与其他机关的关系_联系机制中",
                    text = "与其他机关的关系_联系机制中"
                },
                new treexml()
                {
                    nodetxt = "活动方式",
                    text = "活动方式"
                },
                new treexml()
                {
                    nodetxt = "责任主体及规划实现部门",
                    text = "责任主体及规划实现部门"
                },
                new treexml()
                {
                    nodetxt = "年度计划",
                    text = "年度计划"
                },
                new treexml()
                {
                    nodetxt = "月度计划",
                    text = "月度计划"
                },
                new treexml()
                {
                    nodetxt = "指标实施清单"
                    ,text = "指标实施清单",
                    parenttext = "年度计划"
                },
                 new treexml()
                {
                    nodetxt = "指标清单",
                    text = "指标清单",
                    parenttext = "年度计划"
                }
            };

            // The last two entries hang under "年度计划" through parenttext, so GetTreeByQdxm leaves
            // them out of the first level.
            return xelements;
        }
        /// <summary>
        /// 拆分清单实现
        /// </summary>
        /// <param name="srcName">指标清单文件地址</param>
        /// <param name="dstPath">清单实现文件夹</param>
        /// <returns></returns>
        public static bool FileSplit(string srcName, string dstPath)
        {

            // Any existing destination folder is deleted with all of its contents, so earlier
            // split output is removed before the copy.
            if (Directory.Exists(dstPath))
            {
                Directory.Delete(dstPath, true);
            }
            Directory.CreateDirectory(dstPath);
            // Builds the target path with a backslash separator and always names the copy
            // "指标清单.xml", whatever srcName is.
            FileHelper.FileCopy(srcName, dstPath + "\\指标清单.xml");
            // There is no false path: failures from the directory calls surface as exceptions
            // rather than as the return value.
            return true;
        }

        /// <summary>
        /// 写入主题数据
        /// </summary>
        /// <param name="srcReader"></param>
        /// <param name="dstWriter"></param>
        public static void WriteMainData(XmlTextReader srcReader, XmlTextWriter dstWriter)
        {

            // Handles only the node the reader is on now. Node types not listed, such as
            // whitespace or the XML declaration, produce no output.
            XmlNodeType Rtype = srcReader.NodeType;

            switch (Rtype)
            {
                case XmlNodeType.Element:
                    // Self-closing elements are written complete in one call, because no
                    // EndElement node will follow them to close them.
                    if (srcReader.IsEmptyElement)
                    {
                        dstWriter.WriteElementString(ConvertElement(srcReader.LocalName), srcReader.NamespaceURI, srcReader.Value);
                    }
                    else
                    {
                        string ns = srcReader.NamespaceURI;
                        string prefix = srcReader.Prefix;
                        string oname = srcReader.LocalName;
                        string tagname = ConvertElement(oname);
                        // The start element stays open here; the matching EndElement case below
                        // closes it. The caller must therefore pass every node in order.
                        dstWriter.WriteStartElement(prefix, tagname, ns);

                        if (srcReader.HasAttributes)
                        {
                            int attrCount = srcReader.AttributeCount;

                            for (int ix = 0; ix < attrCount; ++ix)
                            {
                                // This leaves the reader on its last attribute; the caller's next
                                // Read moves on from there.
                                srcReader.MoveToAttribute(ix);
                                string aname = srcReader.Name;
                                string avalue = srcReader.Value;
                                // Skips an attribute whose value equals the element's non-empty
                                // namespace, such as an xmlns declaration that WriteStartElement
                                // already emits.
                                if (ns == "" || ns != avalue)
                                {
                                    dstWriter.WriteAttributeString(aname, avalue);
                                }
                            }
                        }
                    }
                    break;

                case XmlNodeType.Text:
                    dstWriter.WriteString(srcReader.Value);
                    break;

                case XmlNodeType.CDATA:
                    dstWriter.WriteCData(srcReader.Value);
                    break;

                case XmlNodeType.ProcessingInstruction:
                    dstWriter.WriteProcessingInstruction(srcReader.Name, srcReader.Value);
                    break;

                case XmlNodeType.Comment:
                    dstWriter.WriteComment(srcReader.Value);
                    break;

                case XmlNodeType.EndElement:
                    dstWriter.WriteEndElement();
                    break;

            }
        }

        /// <summary>
        ///  从文件读取票据数据
        /// </summary>
        /// <param name="dstPath"></param>
        /// <param name="dtxmID"></param>
        /// <param name="billDataID"></param>
        /// <param name="billDataCode"></param>
        /// <param name="nameExt"></param>
        /// <returns></returns>
        public static string ReadBillData(string dstPath, string dtxmID, string billDataID, string billDataCode, string nameExt = "")
        {
            StringBuilder rStr = new StringBuilder();
            // Example: dtxmID "A1", billDataID "7", billDataCode "X" and nameExt "_b" give
            // "A1_7_X_b.txt". A missing file returns an empty string rather than throwing.
            string fileName = dtxmID + "_" + billDataID + "_" + billDataCode + nameExt + ".txt";
            if (!File.Exists(dstPath + "\\" + fileName))
            {
                return "";
            }
            StreamReader SReader = new StreamReader(dstPath + "\\" + fileName, System.Text.Encoding.GetEncoding("gb2312"));
            try
            {
                string nextLine;
                // Lines are appended with no separator, so line breaks in the file are lost in the
                // returned text.
                for (; (nextLine = SReader.ReadLine()) != null; rStr.Append(nextLine)) ;
            }
            finally
            {
                SReader.Close();
                SReader.Dispose();
            }

            return rStr.ToString();
        }
        /// <summary>
        /// 写入票据数据到文件
        /// </summary>
        /// <param name="dstPath"></param>
        /// <param name="billData"></param>
        /// <param name="dtxmID"></param>
        /// <param name="billDataID"></param>
        /// <param name="billDataCode"></param>
        /// <param name="nameExt"></param>
        public static void WriteBillData(string dstPath, string billData, string dtxmID, string billDataID, string billDataCode, string nameExt = "")
        {
            string fileName = dtxmID + "_" + billDataID + "_" + billDataCode + nameExt + ".txt";
            // Passing false overwrites any existing file. The name and encoding match
            // ReadBillData, so the data can be read back apart from its line breaks.
            StreamWriter SWriter = new StreamWriter(dstPath + "\\" + fileName, false, System.Text.Encoding.GetEncoding("gb2312"));

            try
            {
                SWriter.Write(billData);
            }
            finally
            {
                SWriter.Close();
                SWriter.Dispose();
            }

        }

        /// <summary>
        /// 节点转换
        /// </summary>
        /// <param name="strElementName"></param>
        /// <returns></returns>
        public static string ConvertElement(string strElementName)
        {
            // sRslt is always empty at the test, so the element name is returned unchanged;
            // WriteMainData passes every element name through here.
            string sRslt = "";
            if (sRslt == "")
            {
                sRslt = strElementName;
            }
            return sRslt;
        }

        /// <summary>
        /// Flat tree entry: text is the key used for lookups, nodetxt is the display label, a null
        /// parenttext marks a first-level entry, and path is copied into TreeNode.path.
        /// </summary>
        public class treexml
        {
            public string text { get; set; }
            public string nodetxt { get; set; }
            public string parenttext { get; set; }
            public string path { get; set; }

        }
    }
}
