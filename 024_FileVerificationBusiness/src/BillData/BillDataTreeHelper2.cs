/*
 * Splits a large bill XML file into a main data.xml and one file per bill fragment, then serves
 * parts of those files and a fixed category list to a tree view. FileSplit streams the source node
 * by node and copies it into data.xml through WriteMainData. While it reads, it tracks the current
 * section code and name, and it injects them before certain elements. It also writes each 单据 or
 * 量测数据 element whole to its own file through WriteBillData, named from that context. GetZbqdTree
 * builds top-level TreeNodes from BuildTreeXmlList, and GetLeafnodecontent returns XML from
 * data.xml or from a named file for a chosen node.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using FileVerification.Business.BillData.Model;
using System.Collections.Generic;
using System.Xml.XPath;

namespace FileVerification.Business.BillData {
	public class BillDataTreeHelper2 {

		/// <summary>
		/// Flat tree entry: Text is the node value, nodetxt the displayed text, and parenttext is
		/// null for a top-level entry or holds the nodetxt of its parent.
		/// </summary>
		public class treexml {
            public string Text { get; set; }
            public string nodetxt { get; set; }
            public string parenttext { get; set; }
            public string Path { get; set; }
        }

        /// <summary>
        /// Runs the split first, which deletes and recreates the Cwjs folder, and then builds the
        /// tree from QdxmByAccount.xml; the tree list it gets back is not returned.
        /// </summary>
        public void GetZbqdTree() {
            var xmlPath = "Bills";
            var path = "Cwjs";
            FileSplit(xmlPath, path);
            var xmlPathQd = "QdxmByAccount.xml";
            GetZbqdTree(xmlPathQd);
        }

        /// <summary>
        /// XElement.Load must succeed, but the entries come from BuildTreeXmlList, which returns
        /// the same fixed list whatever element it is given.
        /// </summary>
        public List<TreeNode> GetZbqdTree(string path) {
            var treexmls = XElement.Load(path);
            var xmlsQdAndxm = BuildTreeXmlList(treexmls);
            return GetTreeByQdxm(xmlsQdAndxm);
        }

        /// <summary>
        /// Only entries with a null parenttext become nodes, and ids run from 1 in list order;
        /// duplicate entries each get their own node. With the fixed list, the 16 parentless
        /// entries give ids 1 to 16, and the two child entries are dropped.
        /// </summary>
        public List<TreeNode> GetTreeByQdxm(List<treexml> treexmls)
        {
            var parents = treexmls.Where(a => a.parenttext == null);
            List<TreeNode> treelist = new List<TreeNode>();

            var id = 1;
            foreach (var item in parents)
            {
                treelist.Add(new TreeNode()
                {
                    id = id,
                    nodevalue = item.Text,
                    text = item.nodetxt,
                    path = item.Path
                });
                id++;
            }
            return treelist;
        }

        /// <summary>
        /// Collects leaves depth-first: a child whose nodes list is null counts as a leaf, and a
        /// child with a non-null but empty list adds nothing. The parent itself is never returned,
        /// so a parent with no nodes gives an empty list.
        /// </summary>
        public List<treexml> GetLeafnodes(TreeNode treeparent)
        {
            var result = new List<treexml>();
            if(treeparent.nodes == null)
            {
                return result;
            }
            foreach (var item in treeparent.nodes)
            {
              if(item.nodes == null)
              {
                  result.Add(new treexml() { Text= item.nodevalue, Path= item.path, nodetxt= item.text });
              }else
              {
                      result.AddRange(GetLeafnodes(item));
              }
            }
            return result;
        }

        public string GetLeafnodecontent(string subpath,string xh,string nodetreetext)
        {
            // With a serial number, returns every measurement row in data.xml whose 量测.序号 element
            // has a last attribute equal to "序号" and a text equal to xh.
            if (!string.IsNullOrEmpty(xh))
            {
                var Xh = xh;
                //查询 序号一样的
                var xmlElement = XElement.Load(Path.Combine(subpath, "data.xml"));
                var xmlElementList = xmlElement.XPathSelectElements("//单据内容/行").ToList();
                var str = "";
                foreach (var item in xmlElementList)
                {
                    var valuestr = "";
                    // Matching rows from one 单据内容/行 are concatenated and wrapped in an element
                    // named after that row's 序号 attribute; rows with no match add nothing.
                    foreach (var items in item.XPathSelectElements(".//量测数据/数据/行").ToList())
                    {
                        if (items.XPathSelectElements(".//量测.序号").Any(x => x.LastAttribute.Value == "序号" && x.Value == Xh))
                        {
                            valuestr += items.ToString();
                        }
                    }
                    if (!string.IsNullOrEmpty(valuestr))
                    {
                        var entname = item.Attribute("序号").Value;
                        str += "<" + entname + ">" + valuestr + "</" + entname + ">";
                    }
                }
                if (!string.IsNullOrEmpty(str))
                {
                    return "<单据内容>" + str + "</单据内容>";
                }
                else
                {
                    // When no row matched, xh is used as a file name inside subpath, and that
                    // whole document is returned.
                    XmlDocument doc = new XmlDocument();
                    doc.Load(Path.Combine(subpath, xh));
                    return doc.OuterXml;
                }
            }
            else
            {
                var xmlElement = XElement.Load(Path.Combine(subpath, "data.xml"));
                // Names without any of these substrings get the whole data.xml back. Because
                // "化验成果检查" is itself on the list, a name like 桥隧工程施工原材化验成果检查 also goes on to the
                // branches below.
                if (!(nodetreetext.Contains("竣工化验成果检查")|| nodetreetext.Contains("化验成果检查")
                    || nodetreetext.Contains("桩混化验成果检查")|| nodetreetext.Contains("原材化验成果检查")
                    || nodetreetext.Contains("岩土物理力学试验")|| nodetreetext.Contains("主要地质材料试验")))
                {
                    return xmlElement.ToString();
                }

                if (nodetreetext.Contains("竣工化验成果检查"))
                {
                    // The 量测数据 children of 竣工化验成果检查 are joined and wrapped in one 竣工化验成果检查 root,
                    // so the result stays a single XML element.
                    var XmlElements = xmlElement.XPathSelectElements("//竣工化验成果检查/量测数据").ToList();
                    var strtree = string.Join("",XmlElements);
                    return "<竣工化验成果检查>" + strtree + "</竣工化验成果检查>";
                }
                else
                {
                    // Finds the first 单据内容 under a 土石天然建筑材料竣工化验技术指标检测/单据 below an element named
                    // nodetreetext, then steps up to its 单据 parent.
                    var xmlElementTree = xmlElement.XPathSelectElement("//" + nodetreetext+ "//土石天然建筑材料竣工化验技术指标检测/单据/单据内容");
                    if (xmlElementTree != null)
                    {
                        xmlElementTree = xmlElementTree.Parent;
                    } 
                    // When nothing was found, the null element joins to an empty string, so "" is
                    // returned.
                    var strtree= string.Join("", xmlElementTree);
                    if (!string.IsNullOrEmpty(strtree))
                    {
                        return strtree;
                    }
                    return "";
                }

            }
        }

        /// <summary>
        /// The xmlElement argument is not read. The list repeats 原材化验成果检查 and 主要地质材料试验, and it
        /// holds two identical child entries under 主要地质材料试验.
        /// </summary>
        public List<treexml> BuildTreeXmlList(XElement xmlElement)
        {
            return new List<treexml>() {
                     new treexml(){nodetxt="竣工化验成果检查",Text="竣工化验成果检查"},
                       new treexml(){nodetxt="岩土物理力学试验",Text="岩土物理力学试验"} ,
                       new treexml(){nodetxt="主要地质材料试验",Text="主要地质材料试验"},
                        new treexml(){nodetxt="主要建材复试",Text="主要建材复试"},
                          new treexml(){nodetxt="桩基复试检测",Text="桩基复试检测"},
                            new treexml(){nodetxt="桩混化验成果检查",Text="桩混化验成果检查"},
                              new treexml(){nodetxt="桥隧工程施工原材化验成果检查",Text="桥隧工程施工原材化验成果检查"},
                                new treexml(){nodetxt="原材化验成果检查",Text="原材化验成果检查"},
                                  new treexml(){nodetxt="路桥原材料检测",Text="路桥原材料检测"},
                                     new treexml(){nodetxt="化验成果检查",Text="化验成果检查"},
                                     new treexml(){nodetxt="铁路工程试桩化验成果检查",Text="铁路工程试桩化验成果检查"},
                                     new treexml(){nodetxt="原材化验成果检查",Text="原材化验成果检查"},
                                       new treexml(){nodetxt="隧道局回填混凝土化验成果检查",Text="隧道局回填混凝土化验成果检查"},
                                       new treexml(){nodetxt="隧道局隧道内喷射混凝土化验成果检查",Text="隧道局隧道内喷射混凝土化验成果检查"},
                                       new treexml(){nodetxt="路桥工程施工原材化验成果检查",Text="路桥工程施工原材化验成果检查"},
                                       new treexml(){nodetxt="主要地质材料试验",Text="主要地质材料试验"},
                                       new treexml(){nodetxt="土石天然建筑材料竣工化验技术指标检测",Text="土石天然建筑材料竣工化验技术指标检测",parenttext="主要地质材料试验"},
                                        new treexml(){nodetxt="土石天然建筑材料竣工化验技术指标检测",Text="土石天然建筑材料竣工化验技术指标检测",parenttext="主要地质材料试验"}
                };

		}

		public static bool FileSplit(string srcName, string dstPath)
		{
			// The output folder is wiped on every run, so files split earlier are lost.
			if (System.IO.Directory.Exists(dstPath))
				System.IO.Directory.Delete(dstPath, true);

			System.IO.Directory.CreateDirectory(dstPath);

			string currentCode = "";
			string currentCodeName = "";
			string currentDtxmID = "";

			string element = "";
			string nodeType = "";
			string qdxm = "";
			System.IO.StreamReader srcStream = new System.IO.StreamReader(srcName, Encoding.GetEncoding("UTF-8"));
			System.IO.StreamWriter dstStream = new System.IO.StreamWriter(dstPath + "//data.xml", false, Encoding.GetEncoding("UTF-8"));

			XmlTextReader srcReader = new XmlTextReader(srcStream);
			srcReader.XmlResolver = null;
			XmlTextWriter dstWriter = new XmlTextWriter(dstStream);

			try
			{
				dstWriter.Formatting = Formatting.Indented;
				dstWriter.Indentation = 2;
				dstWriter.IndentChar = ' ';

				// 读取第一个XML
				srcReader.ResetState();
				bool advanced = false;
				// ReadOuterXml already moves the reader past the fragment, so advanced skips the
				// next Read; without it, the node right after each fragment would be lost.
				while (advanced || srcReader.Read())
				{
					advanced = false;
					// 寻找元素
					if (srcReader.NodeType == XmlNodeType.Element)
					{
						// element keeps the most recent start-tag name, so the text checks below
						// attach each text node to the last opened element.
						element = srcReader.LocalName;

						// The injected elements are written before WriteMainData copies this start
						// tag, so in data.xml they come just before 标名 or 编号 as siblings.
						if (element == "标名")
						{
							dstWriter.WriteElementString("标段号", currentCode);
						}

						if (element == "编号")
						{
							dstWriter.WriteElementString("标段号", currentCode);
							dstWriter.WriteElementString("标名", currentCodeName);
						}

					}
					if (srcReader.NodeType == XmlNodeType.Text)
					{
						if (element == "标段号")
						{
							currentCode = srcReader.Value;
						}

						if (element == "标名")
						{
							currentCodeName = srcReader.Value;
						}
					}
					// Leaving 编号 clears the code and leaving 监理标名 clears the name, so the next
					// section starts with empty context until its own values are read.
					if (srcReader.NodeType == XmlNodeType.EndElement)
					{
						if (srcReader.LocalName == "编号")
						{
							currentCode = "";
						}
						if (srcReader.LocalName == "监理标名")
						{
							currentCodeName = "";
						}
					}

					// 拆分子XML
					if (((srcReader.NodeType == XmlNodeType.Element) && (element == "单据")) || ((srcReader.NodeType == XmlNodeType.Element) && (element == "量测数据")))
					{
						qdxm = srcReader.ReadOuterXml();
						advanced = true;

						// Reparses the fragment so that it is also copied into data.xml through
						// the same writer, with the section context injected before each 编号.
						XmlTextReader srcReaderTemp = new XmlTextReader(qdxm, XmlNodeType.Document, null);
						nodeType = "";
						bool tempAdvanced = false;
						while (tempAdvanced || srcReaderTemp.Read())
						{
							tempAdvanced = false;
							if (srcReaderTemp.NodeType == XmlNodeType.Element)
							{
								nodeType = srcReaderTemp.LocalName;

								if (nodeType == "编号")
								{
									dstWriter.WriteElementString("标段号", currentCode);
									dstWriter.WriteElementString("标名", currentCodeName);
								}
							}
							// 拆分子XML
							if ((srcReaderTemp.NodeType == XmlNodeType.Element) && (nodeType == "实体"))
							{
								// 跳出
								srcReaderTemp.ReadOuterXml();
								tempAdvanced = true;
							}
							else
							{
								WriteMainData(srcReaderTemp, dstWriter);
							}

							if (srcReaderTemp.NodeType == XmlNodeType.Text)
							{
								// The last 编号 text in the fragment becomes the third part of the
								// split file name.
								if (nodeType == "编号")
									currentDtxmID = srcReaderTemp.Value;
							}
						}
						string ext = "";
						if (element == "量测数据")
							ext = "_Cos";
						// The file name is built as code_name_id plus ext, for example
						// "A1_B2_C3_Cos.xml" for a 量测数据 fragment.
						WriteBillData(dstPath, qdxm, currentCode, currentCodeName, currentDtxmID, ext);
					}
					else
					{
						WriteMainData(srcReader, dstWriter);
					}
				}
			}
			finally
			{
				//关闭文件
				dstWriter.Close();
				srcReader.Close();
				srcStream.Close();
				srcStream.Dispose();
				dstStream.Close();
				dstStream.Dispose();
			}

			return true;
		}
		public static void WriteMainData(XmlTextReader srcReader, XmlTextWriter dstWriter)
		{
			// Node types not listed here, such as whitespace or the XML declaration, are not
			// copied; the writer's indentation lays out the output instead.
			switch (srcReader.NodeType)
			{
				case XmlNodeType.Element:
					// An empty element has no EndElement node that follows it, so it is opened and
					// closed here, and MoveToElement puts the reader back on the element.
					if (srcReader.IsEmptyElement)
					{
						string emptyNs = srcReader.NamespaceURI;
						dstWriter.WriteStartElement(srcReader.Prefix, ConvertElement(srcReader.LocalName), emptyNs);
						for (int i = 0; i < srcReader.AttributeCount; i++)
						{
							srcReader.MoveToAttribute(i);
							// Skips an attribute whose value equals the element's non-empty
							// namespace URI, because WriteStartElement already emits that
							// namespace.
							if (!((emptyNs != "") && (emptyNs == srcReader.Value)))
								dstWriter.WriteAttributeString(srcReader.Name, srcReader.Value);
						}
						srcReader.MoveToElement();
						dstWriter.WriteEndElement();
					}
					else
					{
						// Only the start tag is written here; the matching EndElement node closes
						// it later.
						string ns = srcReader.NamespaceURI;

						dstWriter.WriteStartElement(srcReader.Prefix, ConvertElement(srcReader.LocalName), ns);
						if (srcReader.HasAttributes == true)
						{
							int n = srcReader.AttributeCount;
							for (int i = 0; i < n; i++)
							{
								srcReader.MoveToAttribute(i);
								string attributeName = srcReader.Name;
								string attributeValue = srcReader.Value;
								if (!((ns != "") && (ns == attributeValue)))
								{
									dstWriter.WriteAttributeString(attributeName, attributeValue);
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

		public static string ReadBillData(string dstPath, string dtxmID, string billDataID, string billDataCode, string nameExt = "")
		{
			StringBuilder lpsbver = new StringBuilder();
			var xmlsub = $"{dtxmID}_{billDataID}_{billDataCode}{nameExt}.xml";
			// Returns "" if the resolved path leaves dstPath or the file does not exist.
			if (!IsInsideFolder(dstPath, dstPath + "//" + xmlsub) || !File.Exists(dstPath + "//" + xmlsub)) {
				return "";
            }
			// Reads the file as GB2312 and appends the lines with no line breaks between them.
			System.IO.StreamReader srcStream = new System.IO.StreamReader(dstPath + "//" + xmlsub, Encoding.GetEncoding("GB2312"));
			try
			{
				string line = srcStream.ReadLine();
				while (line != null)
				{
					lpsbver.Append(line);
					line = srcStream.ReadLine();
				}
			}
			finally
			{
				srcStream.Close();
				srcStream.Dispose();
			}
			return lpsbver.ToString();
		}

		public static void WriteBillData(string dstPath, string billData, string dtxmID, string billDataID, string billDataCode, string nameExt = "")
		{
			var xmlName = $"{dtxmID}_{billDataID}_{billDataCode}{nameExt}.xml";
			// Throws instead of writing when the built name resolves to a path outside dstPath.
			if (!IsInsideFolder(dstPath, dstPath + "//" + xmlName))
				throw new ArgumentException("Invalid bill data file name: " + xmlName);
			System.IO.StreamWriter dstStream = new System.IO.StreamWriter(dstPath + "//"+ xmlName, false, Encoding.GetEncoding("UTF-8"));

			try
			{
				dstStream.Write(billData);
			}
			finally
			{
				dstStream.Close();
				dstStream.Dispose();
			}
		}

		private static bool IsInsideFolder(string folder, string filePath)
		{
			// A trailing separator is added so that a sibling such as "Cwjs2" doesn't count as
			// inside "Cwjs". Both paths are made absolute first, so "Cwjs//../x.xml" resolves
			// outside and gives false; the compare ignores case.
			var baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			var fullPath = Path.GetFullPath(filePath);
			return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
		}

		public static string ConvertElement(string strElementName)
		{
			// The local starts empty, so the element name is always returned unchanged.
			string ConvertElement = "";
			if (ConvertElement == "")
				ConvertElement = strElementName;

			return ConvertElement;
		}
	}

   
}
