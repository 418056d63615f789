/*
 * Builds a fixed list of bill-section entries as tree roots, pulls XML fragments for a chosen
 * section out of an unpacked content file, and moves per-item bill data between XML Data elements
 * and small GB2312 text files. GetZbqdTree with no arguments first rebuilds the working folder
 * with FileSplit, then loads the content file and turns AddQdxm's fixed list into roots with
 * GetTreeByQdxm. WriteMainData copies a reader to a writer one node per call. WriteNodeData,
 * InsertNodeData, ReadBillData and WriteBillData name each item's file from three IDs, and resolve
 * it under dstPath\temp with ResolveUnderBase, which throws on names that escape that folder.
 */
using FileVerification.Business.BillData.Model;
using FileVerification.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.Business.BillData
{

    public class BillDataTreeHelper
    {
       
        /// <summary>
        /// 生成编码树
        /// </summary>
        public void GetZbqdTree()
        {
           
            // These paths are relative, so they resolve against the process's current working
            // directory.
            string path = "file\\temp" + ".tmp";
            string outpath = "file\\temp";
            // FileSplit deletes and recreates the file\temp folder, so anything already in it is
            // lost before the content file is loaded.
            FileSplit(path, outpath);
            string copath = "file\\temp\\fileContent.bin";

            GetZbqdTree(copath);
        }


        public List<TreeNode> GetZbqdTree(string path)
        {
          
            XElement hbqdtemplate = XElement.Load(path);
            return GetTreeByQdxm(AddQdxm(hbqdtemplate));
        }

        public List<TreeNode> GetTreeByQdxm(List<treexml> treexmls)
        {

           
            // Only entries with a null parenttext become roots; the AddQdxm entries never set it,
            // so all twelve become roots.
            var treexml_txts = treexmls.Where(p => p.parenttext == null);

            List<TreeNode> trees = new List<TreeNode>();
            // Ids start at 1 and follow list order; for example, the third root (编制说明) gets id 3.
            // The nodes property is never set here, so every root returned has no children.
            int i = 1;
            foreach (var treexml_txt in treexml_txts)
            {
                trees.Add(new TreeNode() { id = i, nodevalue = treexml_txt.Value, text = treexml_txt.nodetxt, path = treexml_txt.Path });
                i++;
            }


            return trees;
        }

        /// <summary>
        /// Walks the subtree depth first and returns leaves in visit order. A node with null nodes
        /// yields an empty list, and a child whose nodes list is empty (not null) is treated as a
        /// branch and contributes nothing.
        /// </summary>
        public List<treexml> GetLeafnodes(TreeNode treeparent)
        {
            List<treexml> treexmls = new List<treexml>();
            if (treeparent.nodes == null)
            {
                return treexmls;
            }
            foreach (var tree in treeparent.nodes)
            {
                if (tree.nodes == null)
                {
                    treexml xml = new treexml();
                    xml.Value = tree.nodevalue;
                    xml.Path = tree.path;
                    xml.nodetxt = tree.text;
                    treexmls.Add(xml);
                }
                else
                {
                    treexmls.AddRange(GetLeafnodes(tree));
                }
            }
            return treexmls;
        }

        public string GetLeafnodecontent(string subpath,string path, string nodetreetext)
        {
            // When a file path is given, nodetreetext is ignored and the whole document is
            // returned. Otherwise the fixed content file under subpath is searched.
            if (!string.IsNullOrEmpty(path))
            {
                XmlDocument xml = new XmlDocument();
                
                xml.Load(ResolveUnderBase(subpath, path));
                return xml.OuterXml;
            }

            // The second argument is relative, so Path.Combine keeps subpath as its base.
            XElement hbqdtemplate = XElement.Load(Path.Combine(subpath, "temp\\fileContent.bin"));
            // This is a substring test, so any section text containing 清单项目 takes this branch.
            if (nodetreetext.Contains("清单项目"))
            {
                // Item[last()] picks the last Item among each parent's Item children, and
                // parent::Tr keeps only parents that are Tr. The result is each Tr row holding
                // Items, once each, in document order. With no match the result is an empty table.
                List < XElement > xElements = hbqdtemplate.XPathSelectElements("//Item[last()]/parent::Tr").ToList();
                string content = string.Join("", xElements);
                return "<table>" + content+"</table>";
            }
            else
            {
                // This matches the first element, in document order, whose full string value
                // contains the text while no child element's value does, so the innermost holder
                // is chosen rather than an outer one.
                string literal = ToXPathLiteral(nodetreetext);
                XElement xElement = hbqdtemplate.XPathSelectElement("//*[contains(string()," + literal + ") and not(*[contains(string()," + literal + ")])]");
                if (xElement != null)
                {
                    // The parent is returned so the caller gets the enclosing container of the
                    // matched text. If the match is the root, Parent is null and the empty table
                    // is returned.
                    xElement = xElement.Parent;
                }
                // When no element is found, the join yields an empty string, which selects the
                // empty-table fallback below.
                string xml = string.Join("", xElement);
                if (!string.IsNullOrEmpty(xml))
                {
                    
                    return xml;
                }
                return "<table></table>";
            }
        }

        /// <summary>
        /// 将文本转换为XPath字符串字面量
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string ToXPathLiteral(string value)
        {
            // Text with no single quote is wrapped in single quotes, and text with single but no
            // double quotes is wrapped in double quotes.
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }
            // Text with both quote kinds is split at each single quote. For example, a'b"c becomes
            // concat('a',"'",'b"c').
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// 将相对路径合并到基础目录下，并确保结果不超出基础目录
        /// </summary>
        private static string ResolveUnderBase(string baseDir, string relative)
        {
            // An empty base means the current directory.
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            // If relative is absolute, Path.Combine returns it unchanged, and the check below then
            // rejects it unless it lies inside root.
            string full = Path.GetFullPath(Path.Combine(root, relative));
            // A trailing separator is needed so that a sibling such as C:\base2 does not pass as
            // being under C:\base.
            string prefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
            // The comparison ignores case.
            if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("The path is outside the base folder: " + relative);
            }
            return full;
        }


        /// <summary>
        ///  获取清单项目第一层
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <returns></returns>
        public List<treexml> AddQdxm(XElement xmlElement)
        {
           
            // Each of the twelve entries uses the same text for nodetxt and Value, and leaves
            // parenttext and Path null.
            List < treexml > tr_treexmls = new List<treexml>(){
                new treexml{nodetxt="清单项目",Value="清单项目"},
                new treexml{nodetxt="费用汇总表",Value="费用汇总表"},
                new treexml{nodetxt="编制说明",Value="编制说明"},
                new treexml{nodetxt="设计工程量",Value="设计工程量"},
                new treexml{nodetxt="建筑安装工程费用项目组成表（一）",Value="建筑安装工程费用项目组成表（一）"},
                new treexml{nodetxt="建筑安装工程费用项目组成表（二）",Value="建筑安装工程费用项目组成表（二）"},
                new treexml{nodetxt="建筑安装工工料单价汇总表",Value="建筑安装工工料单价汇总表"},
                new treexml{nodetxt="单项工程量计算表（清单）",Value="单项工程量计算表（清单）"},
                new treexml{nodetxt="单项工程量计算表（定额）",Value="单项工程量计算表（定额）"},
                new treexml{nodetxt="分部分项工程和措施项目清单与计价表（不含税价）",Value="分部分项工程和措施项目清单与计价表（不含税价）"},
                new treexml{nodetxt="分部分项工程和措施项目清单与计价表（含税下浮）",Value="分部分项工程和措施项目清单与计价表（含税下浮）"},
                new treexml{nodetxt="措施项目",Value="措施项目"}
            };
            return tr_treexmls;
        }
        /// <summary>
        /// Returns true whenever it completes; failures from deleting, creating or copying
        /// propagate as exceptions.
        /// </summary>
        public static bool FileSplit(string srcName, string dstPath)
        {
          
            //如果文件夹已存在则先删除，再创建
            if (Directory.Exists(dstPath))
            {
                Directory.Delete(dstPath,true);
            }
            Directory.CreateDirectory(dstPath);

            // The source is copied into the new folder as temp.tmp.
            FileHelper.FileCopy(srcName,  dstPath + "\\temp.tmp");
           
            return true;
        }
        /// <summary>
        /// 复制主机数据xml
        /// </summary>
        /// <param name="srcReader">xml源文件</param>
        /// <param name="dstWriter">xml输出文件</param>
        public static void WriteMainData(XmlTextReader srcReader, XmlTextWriter dstWriter)
        {

            // Handles only the reader's current node, so the caller must advance the reader and
            // call this once per node, in order, for start and end tags to pair up.
            XmlNodeType xmlType = srcReader.NodeType;
            switch (xmlType)
            {
                //元素
                case XmlNodeType.Element:
                    //带名空间
                    if (srcReader.IsEmptyElement)
                    {
                        // For an empty element an element with no content is written, and its
                        // attributes are copied before it is closed.
                        dstWriter.WriteStartElement(
                            srcReader.Prefix,
                            ConvertElement(srcReader.LocalName),
                            srcReader.NamespaceURI
                        );
                        // Passing true also copies attributes that come from schema or DTD
                        // defaults.
                        dstWriter.WriteAttributes(srcReader, true);
                        dstWriter.WriteEndElement();
                    }
                    else
                    {
                        // A non-empty element's end tag is written only when its EndElement node
                        // is passed in later.
                        string strNamespaceURI = srcReader.NamespaceURI;
                        dstWriter.WriteStartElement(
                            srcReader.Prefix,
                            ConvertElement(srcReader.LocalName),
                            strNamespaceURI
                        );

                        //元素的属性
                        if (srcReader.HasAttributes)
                        {
                            int attrCount = srcReader.AttributeCount;
                            for (int i = 0; i < attrCount; i++)
                            {
                                // MoveToAttribute leaves the reader on an attribute; the caller's
                                // next Read still moves on to the following node.
                                srcReader.MoveToAttribute(i);
                                string strName = srcReader.Name;
                                string strValue = srcReader.Value;

                                // Skips any attribute whose value equals the element's namespace
                                // URI, such as the xmlns declaration already emitted by
                                // WriteStartElement. This avoids writing it twice.
                                if (strNamespaceURI != "" && strNamespaceURI == strValue)
                                {
                                    continue;
                                }
                                dstWriter.WriteAttributeString(strName, strValue);
                            }
                        }

                    }

                    break;
                //文本
                case XmlNodeType.Text:
                    dstWriter.WriteString(srcReader.Value);
                    break;
                //CDATA
                case XmlNodeType.CDATA:
                    dstWriter.WriteCData(srcReader.Value);
                    break;
                //引用指示
                case XmlNodeType.ProcessingInstruction:
                    dstWriter.WriteProcessingInstruction(srcReader.Name, srcReader.Value);
                    break;
                //注释
                case XmlNodeType.Comment:
                    dstWriter.WriteComment(srcReader.Value);
                    break;
                case XmlNodeType.EndElement:
                    dstWriter.WriteEndElement();
                    break;
                // Whitespace, the XML declaration, document types and entity references are
                // dropped from the copy.
                default:
                    break;
            }
        }


        /// <summary>
        /// 复制数据
        /// </summary>
        /// <param name="dstPath"></param>
        /// <param name="srcReader">xml源文件</param>
        /// <param name="flag">true:写入数据</param>
        private static void WriteNodeData(string dstPath, XmlTextReader srcReader, string dtxmID, string billDataID, string billDataCode, bool flag)
        {
            // Consumes nodes up to the end of the Data element, leaving the reader on that end
            // tag.
            while (srcReader.Read())
            {
                switch (srcReader.NodeType)
                {
                    //数据
                    case XmlNodeType.Text:
                        if (flag)
                        {
                            // Each call overwrites the file, so if Data holds several text nodes,
                            // only the last one is kept. For example, text A, a comment and then
                            // text B leaves B in the file.
                            WriteBillData(dstPath, srcReader.Value, dtxmID, billDataID, billDataCode);
                        }
                        break;
                    //结束标志
                    case XmlNodeType.EndElement:
                        // Only the local name is checked, so the end of any element named Data
                        // stops the loop. Without such an end tag, the loop runs to the end of the
                        // input.
                        if (srcReader.LocalName == "Data")
                        {
                            return;
                        }
                        break;
                    //元素
                    case XmlNodeType.Element:
                        break;
                }
            }
        }



        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="dstPath"></param>
        /// <param name="dstWriter"></param>
        private static void InsertNodeData(string dstPath, XmlTextWriter dstWriter, string dtxmID, string billDataID, string billDataCode)
        {
            dstWriter.WriteStartElement("Data");
            // The file content is written as escaped text, not markup. A missing file gives an
            // empty Data element.
            dstWriter.WriteString(ReadBillData(dstPath, dtxmID, billDataID, billDataCode));
            dstWriter.WriteEndElement();
        }



        /// <summary>
        /// 读取每个清单项数据
        /// </summary>
        /// <param name="dstPath">目标路径</param>
        /// <param name="dtxmID"></param>
        /// <param name="billDataID"></param>
        /// <param name="billDataCode"></param>
        /// <param name="nameExt"></param>
        /// <returns></returns>
        public static string ReadBillData(string dstPath, string dtxmID, string billDataID, string billDataCode, string nameExt = "")
        {
            StringBuilder strContent = new StringBuilder();

            // For example, IDs 12, 5 and A01 with no nameExt give 12#5#A01.cqc under dstPath\temp.
            string fileBillData = dtxmID + "#" + billDataID + "#" + billDataCode + nameExt + ".cqc";

            // Throws UnauthorizedAccessException if the IDs would move the name outside the temp
            // folder.
            string billDataFile = ResolveUnderBase(dstPath + "\\temp", fileBillData);
            if (!File.Exists(billDataFile))
            {
                return "";
            }
            StreamReader sr = new StreamReader(billDataFile, Encoding.GetEncoding("gb2312"));
            try
            {
                // ReadLine strips line breaks, so lines are joined with nothing between them; for
                // example, a, a line break and b read back as ab.
                string strLine = sr.ReadLine();
                while (strLine != null)
                {
                    strContent.Append(strLine);
                    strLine = sr.ReadLine();
                }

            }
            finally
            {
                sr.Close();
                sr.Dispose();
            }
            return strContent.ToString();
        }
        /// <summary>
        /// 写入每个清单项数据
        /// </summary>
        /// <param name="dstPath"></param>
        /// <param name="billData"></param>
        /// <param name="dtxmID"></param>
        /// <param name="billDataID"></param>
        /// <param name="billDataCode"></param>
        /// <param name="nameExt"></param>
        public static void WriteBillData(string dstPath, string billData, string dtxmID, string billDataID, string billDataCode, string nameExt = "")
        {
            string fileBillData = dtxmID + "#" + billDataID + "#" + billDataCode + nameExt + ".cqc";
            // Opened with append set to false, so an existing file is replaced. The temp folder
            // must already exist.
            StreamWriter sw = new StreamWriter(ResolveUnderBase(dstPath + "\\temp", fileBillData), false, Encoding.GetEncoding("gb2312"));
            try
            {
                sw.Write(billData);
            }
            finally
            {
                sw.Close();
                sw.Dispose();
            }
        }

        

        /// <summary>
        /// XML文件的元素转换
        /// </summary>
        /// <param name="strElementName"></param>
        public static string ConvertElement(string strElementName)
        {
            // The name is returned unchanged (an empty input gives an empty string), so element
            // names are copied as they are.
            string strName = "";

            if (strName == "")
            {
                strName = strElementName;
            }

            return strName;
        }

        /// <summary>
        /// One tree entry: displayed text, value, optional parent text and a source path. A null
        /// parenttext marks a root in GetTreeByQdxm.
        /// </summary>
        public class treexml
        {
            public string Value { get; set; }
            public string nodetxt { get; set; }
            public string parenttext { get; set; }
            public string Path { get; set; }
        }
    }
}
