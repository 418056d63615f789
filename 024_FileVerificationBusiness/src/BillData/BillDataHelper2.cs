/*
 * Splits a bill schema XML into a main copy plus one fragment file per column or variableDescribe
 * element, and builds a navigation tree over the same schema. FileSplit streams the source once,
 * echoing nodes into temp.xml through WriteMainData and saving each fragment through WriteBillData
 * under a name made from the enclosing strSNCode, strUNCode and strPNCode values. AddQdxm flattens
 * the schema into treexml records linked by parenttext keys; GetTreeByQdxm and GetTreechildrens
 * nest them into TreeNode objects, and GetLeafnodes flattens the leaves back out.
 * GetLeafnodecontent then returns a leaf's XML, either from its fragment file or from the matching
 * schema element. The isYdjt field is set by GetZbqdTree(path) and read by AddQdxm, so it must be
 * set before the records are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using FileVerification.Business.BillData.Model;
using FileVerification.Business.BillData;
using FileVerification.Common;
namespace FileVerification.Business.BillData
{
    /// <summary>
    /// The only per-instance state is isYdjt; every other member works only on its arguments or on
    /// fixed file names.
    /// </summary>
    public class BillDataHelper2
    {
        /// <summary>
        /// Set to true when the loaded document's root is bodyDefinition. Nothing in this class
        /// sets it back to false, so an instance reused for a second file keeps true from the
        /// first.
        /// </summary>
        private bool isYdjt = false;
        /// <summary>
        /// Works on fixed relative file names, which resolve against the process working directory.
        /// </summary>
        public void GetZbqdTree()
        {
            //首先给请单分析分包
            var wjm = @"广发工程质量备案无纸化-装修工程_V1.0xsd.XML";
            var qdpath = @"广发工程质量备案无纸化-装修工程_V1.0";

            // FileSplit deletes the qdpath folder and everything in it before writing the new
            // fragments.
            FileSplit(wjm, qdpath);
            var path_xsd = @"广发工程质量备案无纸化-装修工程_V1.0xsd.XML";
            // The tree built here is not returned or stored; the call only repeats the loading and
            // parsing.
            GetZbqdTree(path_xsd);
        }

        /// <summary>
        /// Loads the file twice: as an XDocument to test the root name, and as an XElement for
        /// AddQdxm. The root test has to come first because AddQdxm adds the wenshuxx records only
        /// when isYdjt is true.
        /// </summary>
        public TreeNode GetZbqdTree(string path)
        {
            var xdoc2 = XDocument.Load(path);
            // XDocument.Element looks only at the document's direct child, the root, so this is
            // true only when the root itself is named bodyDefinition.
            if (xdoc2.Element("bodyDefinition") != null)
            {
                this.isYdjt = true;
            }
            var xmldoc = XElement.Load(path);
            return GetTreeByQdxm(AddQdxm(xmldoc));
        }

        /// <summary>
        /// The root is the first record with a null parenttext. In AddQdxm's output that is the
        /// "name" record. If no record qualifies, root is null and reading root.text throws
        /// NullReferenceException.
        /// </summary>
        public TreeNode GetTreeByQdxm(List<treexml> treexmls)
        {
            var root = treexmls.FirstOrDefault(p => p.parenttext == null);
            var treeroot = new TreeNode();
            treeroot.id = 1;
            treeroot.nodevalue = root.text;
            treeroot.text = root.nodetxt;
            treeroot.path = root.path;
            // Builds the whole tree below the root recursively. Its depth equals the longest
            // parenttext chain.
            treeroot.nodes = GetTreechildrens(treexmls, treeroot);
            return treeroot;
        }

        /// <summary>
        /// Children are the records whose parenttext equals this node's nodevalue, compared as
        /// ordinal strings. A text value shared by several records therefore gets the same children
        /// under each of them. Returns null rather than an empty list when there are no children,
        /// and GetLeafnodes depends on that null to recognise a leaf.
        /// </summary>
        public List<TreeNode> GetTreechildrens(List<treexml> treexmls, TreeNode treeparent)
        {
            if (treexmls.Where(p => p.parenttext == treeparent.nodevalue).Count() <= 0)
            {
                return null;
            }
            var treeChildlist = new List<TreeNode>();
            int id = 1;
            foreach (var n in treexmls.Where(p => p.parenttext == treeparent.nodevalue))
            {
                TreeNode childtree = new TreeNode();
                // The id depends only on the parent's id, so all siblings get the same value. From
                // root id 1, children get 1*10+10 = 20 and grandchildren get 20*10+10 = 210.
                childtree.id = treeparent.id * 10 + 10;
                childtree.nodevalue = n.text;
                childtree.text = n.nodetxt;
                childtree.path = n.path;
                // Recursing before Add means each child list is complete when its parent is added.
                // A parenttext chain that loops back on itself would recurse without end.
                childtree.nodes = GetTreechildrens(treexmls, childtree);
                id++;
                treeChildlist.Add(childtree);
            }
            return treeChildlist;
        }

        //都应该是节点类型没有孩子
        public List<treexml> GetLeafnodes(TreeNode treeparent)
        {
            // Walks the tree depth-first and collects every descendant whose nodes is null, in
            // child order. The node passed in is never included, so passing a leaf returns an
            // empty list. Each TreeNode maps back onto a treexml: nodevalue goes to text and text
            // goes to nodetxt, and parenttext is left null.
            var txxmls = new List<treexml>();
            if (treeparent.nodes == null)
            {
                return txxmls;
            }
            foreach (var nodetree in treeparent.nodes)
            {
                if (nodetree.nodes == null)
                {
                    var txxml = new treexml();
                    txxml.text = nodetree.nodevalue;
                    txxml.path = nodetree.path;
                    txxml.nodetxt = nodetree.text;
                    txxmls.Add(txxml);
                }
                else
                {
                    // Inner nodes add nothing themselves; only their leaf descendants are added,
                    // flattened into the same list.
                    txxmls.AddRange(GetLeafnodes(nodetree));
                }
            }
            return txxmls;
        }

        /// <summary>
        /// With a path, loads the fragment file from PathUtil.HttpFilePath plus the path, joined as
        /// plain strings with no separator added. Without a path, reloads the fixed schema file and
        /// picks an element under extendElements/propertyDefinitionList according to the key in
        /// text.
        /// </summary>
        public string GetLeafnodecontent(treexml treexml)
        {
            if (treexml.path != null)
            {
                var xxml = new XmlDocument();
                xxml.Load(PathUtil.HttpFilePath + treexml.path);
                return xxml.OuterXml;
            }
            else
            {
                var xmldoc = XElement.Load(@"广发工程质量备案无纸化-装修工程_V1.0xsd.XML");
                xmldoc = xmldoc.Element("extendElements").Element("propertyDefinitionList");
                var sncode = "";
                var uncode = "";
                // Example: for text "a-b-c_1", the part before the first '_' is "a-b-c", so sncode
                // is "a-b" and uncode is "c". The text needs at least three '-' parts before its
                // first '_'; with fewer, the array index throws.
                if (treexml.text.Contains("装修工程"))
                {
                    var text = treexml.text.Split('_')[0];
                    sncode = text.Split('-')[0] + "-" + treexml.text.Split('-')[1];
                    uncode = text.Split('-')[2];
                }
                else
                {
                    // With no '_' in text, Split returns the whole string, so sncode is the entire
                    // key.
                    sncode = treexml.text.Split('_')[0];
                    uncode = "";
                }
                // Keys containing "标准名称" are looked up directly under propertyDefinitionList. If
                // no element has that name, Element returns null and ToString throws.
                if (treexml.text.Contains("标准名称"))
                {
                    if (string.IsNullOrEmpty(uncode))
                    {
                        return xmldoc.Element(sncode).ToString();
                    }
                    return xmldoc.Element(sncode).Element(uncode).ToString();
                }
                else if (treexml.text.Contains("singleTable"))
                {
                    // The second '_' part is a zero-based index into the singleTable elements. For
                    // "x_2" the third singleTable is used. A non-numeric part makes
                    // Convert.ToInt32 throw FormatException, and an index past the end throws
                    // ArgumentOutOfRangeException.
                    var dwgccode = Convert.ToInt32(treexml.text.Split('_')[1]);
                    var xmldocdwgcdm = xmldoc.Elements("singleTable").ToList()[dwgccode];
                    if (string.IsNullOrEmpty(uncode))
                    {
                        return xmldocdwgcdm.Element(sncode).ToString();
                    }
                    return xmldocdwgcdm.Element(sncode).Element(uncode).ToString();
                }
                else if (treexml.text.Contains("wFBSTable"))
                {
                    var dwgccode = Convert.ToInt32(treexml.text.Split('_')[1]);
                    var dqcscode = Convert.ToInt32(treexml.text.Split('_')[2]);
                    // The third '_' part indexes all child elements of that singleTable, of any
                    // name, again starting at zero.
                    var xmldocdwgcdm = xmldoc.Elements("singleTable").ToList()[dwgccode].Elements().ToList()[dqcscode];
                    if (string.IsNullOrEmpty(uncode))
                    {
                        return xmldocdwgcdm.Element(sncode).ToString();
                    }
                    return xmldocdwgcdm.Element(sncode).Element(uncode).ToString();
                }
                // Returns an empty string when the key matches none of the three forms.
                return "";
            }
        }

        /// <summary>
        /// Same lookup, rooted at subpath. If path is absolute, Path.Combine returns path alone and
        /// subpath is ignored.
        /// </summary>
        public string GetLeafnodecontent(string subpath, string path, string nodetreetext)
        {
            //都是节点类型没有孩子
            if (!string.IsNullOrEmpty(path))
            {
                var xxml = new XmlDocument();
                xxml.Load(Path.Combine(subpath, @path));
                return xxml.OuterXml;
            }
            else
            {
                var xmldoc = XElement.Load(Path.Combine(subpath, @"广发工程质量备案无纸化-装修工程_V1.0xsd.XML"));
                // A key containing none of these markers gets the whole schema document back as
                // text.
                if (!nodetreetext.Contains("单位工程")
                    && !nodetreetext.Contains("施工")
                    && !nodetreetext.Contains("建设")
                    && !nodetreetext.Contains("装修工程")
                    && !nodetreetext.Contains("单层库")
                    && !nodetreetext.Contains("wenshuxx")
                    && !nodetreetext.Contains("标准名称"))
                {
                    return xmldoc.ToString();
                }
                xmldoc = xmldoc.Element("extendElements").Element("propertyDefinitionList");
                var xdocdoc = new XmlDocument();
                // Copies the list into an XmlDocument so an absolute XPath can be used in the
                // "标准名称" plus wenshuxx case below.
                xdocdoc.LoadXml(xmldoc.ToString());
                var xmlpath = "";
                var sncode = "";
                var uncode = "";
                if (nodetreetext.Contains("装修工程"))
                {
                    var text = nodetreetext.Split('_')[0];
                    sncode = text.Split('-')[0] + "-" + nodetreetext.Split('-')[1];
                    uncode = text.Split('-')[2];
                }
                else
                {
                    sncode = nodetreetext.Split('_')[0];
                    uncode = "";
                }
                if (nodetreetext.Contains("标准名称"))
                {
                    if (nodetreetext.Contains("wenshuxx"))
                    {
                        // XPath positions start at 1, so wFBSTable[1] is the first wFBSTable child
                        // of propertyDefinitionList. The overload above uses zero-based list
                        // indexes instead.
                        return xdocdoc.SelectSingleNode(@"/propertyDefinitionList/wFBSTable[1]").OuterXml.ToString();
                    }
                    if (string.IsNullOrEmpty(uncode))
                    {
                        return xmldoc.Element(sncode).ToString();
                    }
                    return xmldoc.Element(sncode).Element(uncode).ToString();
                }
                else if (nodetreetext.Contains("singleTable"))
                {
                    if (nodetreetext.Contains("wenshuxx"))
                    {
                        xmlpath = nodetreetext.Split('_')[1];
                        var xmlpath2 = nodetreetext.Split('_')[2];
                        // The second '_' part is used as a 1-based XPath position. For "k_3_1"
                        // this returns the first wFBSTable nested inside the third top-level
                        // wFBSTable. The key must contain at least two '_' here, because
                        // Split('_')[2] is read.
                        return xmldoc.XPathSelectElement(@"wFBSTable[" + xmlpath + "]").XPathSelectElement(@"wFBSTable").ToString();
                    }

                    xmlpath = nodetreetext.Split('_')[1];
                    // The wFBSTable found here only serves as an anchor. sncode is then looked up
                    // on its parent, propertyDefinitionList. If the position matches nothing,
                    // XPathSelectElement returns null and .Parent throws.
                    var xelement = xmldoc.XPathSelectElement(@"wFBSTable[" + xmlpath + "]");
                    if (string.IsNullOrEmpty(uncode))
                    {
                        return xelement.Parent.Element(sncode).ToString();
                    }
                    return xelement.Parent.Element(sncode).Element(uncode).ToString();
                }
                else if (nodetreetext.Contains("wFBSTable"))
                {
                    if (nodetreetext.Contains("wenshuxx"))
                    {
                        xmlpath = nodetreetext.Split('_')[1];
                        var xmlpath2 = nodetreetext.Split('_')[2];
                        // Three levels down: the first wFBSTable inside wFBSTable[xmlpath2], which
                        // sits inside top-level wFBSTable[xmlpath].
                        return xmldoc.XPathSelectElement(@"wFBSTable[" + xmlpath + "]").XPathSelectElement(@"wFBSTable[" + xmlpath2 + "]").XPathSelectElement(@"wFBSTable").ToString();
                    }
                    xmlpath = nodetreetext.Split('_')[1];
                    var xmlpath2s = nodetreetext.Split('_')[2];
                    // Parent here is the outer wFBSTable at position xmlpath, so sncode and uncode
                    // are resolved inside that table.
                    var xelement = xmldoc.XPathSelectElement(@"wFBSTable[" + xmlpath + "]").XPathSelectElement(@"wFBSTable[" + xmlpath2s + "]");
                    if (string.IsNullOrEmpty(uncode))
                    {
                        return xelement.Parent.Element(sncode).ToString();
                    }
                    return xelement.Parent.Element(sncode).Element(uncode).ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// Picks a target element name from DataType and from which codes are empty, then streams
        /// the document while tracking the current SN, UN and PN code texts. It returns the outer
        /// XML of the last target element found where all three codes match. Example: DataType
        /// "gx", SnCode "A", UnCode "" selects itemCheckInput. "wz" with an empty SnCode gives
        /// textInput whatever UnCode is, and "jh" looks only at PnCode. Any other DataType, and gx,
        /// sz or dt with an empty SnCode but a non-empty UnCode, leave strDBNode empty, so nothing
        /// matches and "" is returned.
        /// </summary>
        public static string GetChildNode(XmlDocument xlmdoc, string SnCode, string UnCode, string PnCode, string DataType)
        {
            string ChildNode = "";
            string CurElementName = "";
            string CurSNCodeText = "", CurUNCodeText = "", CurPNCodeText = "";
            string strDBNode = "";
            if (DataType == "jh")
            {
                if (PnCode == "")
                {
                    strDBNode = "row";
                }
                else
                {
                    strDBNode = "column";
                }
            }
            if (DataType == "wz")
            {
                if (SnCode == "")
                {
                    strDBNode = "textInput";
                }
                if (SnCode != "" && UnCode == "")
                {
                    strDBNode = "itemInput";
                }
                if (SnCode != "" && UnCode != "")
                {
                    strDBNode = "valueDrop";
                }
            }
            if (DataType == "gx")
            {
                if (SnCode == "" && UnCode == "")
                {
                    strDBNode = "checkInput";
                }
                if (SnCode != "" && UnCode == "")
                {
                    strDBNode = "itemCheckInput";
                }
                if (SnCode != "" && UnCode != "")
                {
                    strDBNode = "itemRadioInput";
                }
            }
            if (DataType == "sz")
            {
                if (SnCode == "" && UnCode == "")
                {
                    strDBNode = "numberInput";
                }
                if (SnCode != "" && UnCode == "")
                {
                    strDBNode = "itemNumberInput";
                }
                if (SnCode != "" && UnCode != "")
                {
                    strDBNode = "itemNumbersInput";
                }
            }
            if (DataType == "dt")
            {
                if (SnCode == "" && UnCode == "")
                {
                    strDBNode = "calendarInput";
                }
                if (SnCode != "" && UnCode == "")
                {
                    strDBNode = "itemCalendarInput";
                }
                if (SnCode != "" && UnCode != "")
                {
                    strDBNode = "itemCalendarsInput";
                }
            }
            // Re-reads the document from its serialized text. With XmlResolver null, external DTDs
            // and entities are not fetched.
            XmlTextReader xmlreader = new XmlTextReader(new StringReader(xlmdoc.OuterXml));
            xmlreader.XmlResolver = null;
            while (xmlreader.Read())
            {
                // CurElementName keeps the last opened element's name even after that element
                // closes, so a text node is credited to the element that opened most recently.
                if (xmlreader.NodeType == XmlNodeType.Element)
                    CurElementName = xmlreader.LocalName;
                if ((xmlreader.NodeType == XmlNodeType.Text) && (CurElementName == "strSNCode"))
                    CurSNCodeText = xmlreader.Value;
                if ((xmlreader.NodeType == XmlNodeType.Text) && (CurElementName == "strUNCode"))
                    CurUNCodeText = xmlreader.Value;
                if ((xmlreader.NodeType == XmlNodeType.Text) && (CurElementName == "strPNCode"))
                    CurPNCodeText = xmlreader.Value;

                // Each code is cleared when its scope closes: SN at the end of singleTable, UN at
                // the end of wFBSTable, and PN at the end of variableDescribe or column. This way
                // codes from one block are not carried into the next.
                if ((xmlreader.NodeType == XmlNodeType.EndElement) && (xmlreader.LocalName == "singleTable"))
                    CurSNCodeText = "";
                if ((xmlreader.NodeType == XmlNodeType.EndElement) && (xmlreader.LocalName == "wFBSTable"))
                    CurUNCodeText = "";
                if ((xmlreader.NodeType == XmlNodeType.EndElement) && (xmlreader.LocalName == "variableDescribe"))
                    CurPNCodeText = "";
                if ((xmlreader.NodeType == XmlNodeType.EndElement) && (xmlreader.LocalName == "column"))
                    CurPNCodeText = "";

                // ReadOuterXml consumes the matched subtree, so matches nested inside it are never
                // tested. A later match overwrites ChildNode, so the last one in document order
                // wins.
                if ((CurSNCodeText == SnCode) && (CurUNCodeText == UnCode) && (CurPNCodeText == PnCode)
                    && (xmlreader.NodeType == XmlNodeType.Element) && (CurElementName == strDBNode))
                    ChildNode = xmlreader.ReadOuterXml();

            }
            return ChildNode;
        }

        /// <summary>
        /// Builds the flat record list. It starts with fixed top-level categories under the "name"
        /// root, then adds records for each singleTable and for each wFBSTable inside it. Keys are
        /// built as category + "-" + SN code, extended with "_" + UN code for nested tables.
        /// Children find their parent only through matching parenttext, so a key typed differently
        /// in two places leaves the child unattached.
        /// </summary>
        public List<treexml> AddQdxm(XElement xmlElement)
        {
            var treexmls = new List<treexml>();
            var xmlDocXml = new XmlDocument();
            // Root record. Its label comes from extendElements/buildInfoDefineds/name, and a
            // missing element there throws NullReferenceException. Because its parenttext is null,
            // GetTreeByQdxm selects it as the root.
            treexmls.Add(new treexml()
            {
                nodetxt = xmlElement.Element("extendElements").Element("buildInfoDefineds").Element("name").Value,
                text = "name"

            });
            treexmls.Add(new treexml()
            {
                nodetxt = "装修工程",
                text = "装修工程",
                parenttext = "name"

            });
            treexmls.Add(new treexml()
            {
                nodetxt = "基本信息",
                text = "施工单位",
                parenttext = "装修工程"

            });
            treexmls.Add(new treexml()
            {
                nodetxt = "row",
                text = "基本信息",
                parenttext = "施工单位"

            });

            // Kept in a variable because AddDjcs uses its text as the parenttext of the column
            // leaves it adds.
            var djcsfull = new treexml()
            {
                nodetxt = "多层库",
                text = "多层库",
                parenttext = "施工单位"

            };
            treexmls.Add(djcsfull);
            // Reads propertyDefinitionList/施工单位/多层库/column. With the "_" prefix, a column with
            // strPNCode "P1" gets the path "__P1.xml.BillData.xml".
            this.AddDjcs(treexmls, djcsfull, xmlElement.Element("extendElements").Element("propertyDefinitionList"), "_", "施工单位");
            treexmls.Add(new treexml()
            {
                nodetxt = "建设",
                text = "建设",
                parenttext = "name"

            });
            treexmls.Add(new treexml()
            {
                nodetxt = "单层库",
                text = "单层库",
                parenttext = "name"

            });

            treexmls.Add(new treexml()
            {
                nodetxt = "基本信息",
                text = "textInput",
                parenttext = "单层库"

            });
            // This branch runs only when the root is bodyDefinition, so the absolute XPath tests
            // for a wFBSTable directly under that root.
            if (this.isYdjt)
            {
                xmlDocXml.LoadXml(xmlElement.ToString());
                if (xmlDocXml.SelectSingleNode(@"/bodyDefinition/wFBSTable") != null)
                {
                    treexmls.Add(new treexml()
                    {
                        nodetxt = "wenshuxx",
                        text = "文书信息",
                        parenttext = "单层库"
                    });
                }
            }

            treexmls.Add(new treexml()
            {
                nodetxt = "施工",
                text = "施工",
                parenttext = "name"

            });

            treexmls.Add(new treexml()
            {
                nodetxt = "基本信息",
                text = "checkInput",
                parenttext = "施工"

            });

            treexmls.Add(new treexml()
            {
                nodetxt = "单位工程",
                text = "单位工程",
                parenttext = "name"

            });

            treexmls.Add(new treexml()
            {
                nodetxt = "基本信息",
                text = "numberInput",
                parenttext = "单位工程"

            });

            // The wenshuxx branch and its calendarInput child exist only for bodyDefinition
            // documents.
            if (this.isYdjt)
            {
                treexmls.Add(new treexml()
                {
                    nodetxt = "wenshuxx",
                    text = "wenshuxx",
                    parenttext = "name"

                });
                treexmls.Add(new treexml()
                {
                    nodetxt = "基本信息",
                    text = "calendarInput",
                    parenttext = "wenshuxx"

                });
            }


            // One block of records per singleTable. For strSNCode "S1" the keys are "工程-S1",
            // "单位工程-S1", "施工单位-S1" and so on, hung under the fixed categories added above.
            foreach (var ssg in xmlElement.Element("extendElements").Element("propertyDefinitionList").Elements("singleTable"))
            {
                var code = ssg.Element("strSNCode").Value;
                treexmls.Add(new treexml()
                {
                    nodetxt = ssg.Element("strName").Value,
                    text = "工程" + "-" + code,
                    parenttext = "装修工程"

                });

                treexmls.Add(new treexml()
                {
                    nodetxt = "row",
                    text = "单位工程" + "-" + code,
                    parenttext = "工程" + "-" + code

                });

                var dwgcfull = new treexml()
                {
                    nodetxt = "多层库",
                    text = "施工单位" + "-" + code,
                    parenttext = "工程" + "-" + code

                };
                treexmls.Add(dwgcfull);

                // Reads ssg/多层库/多层库/column, because AddDjcs adds its own 多层库 step below the
                // element named by text. For code "S1" and PN "P2" the path is
                // "S1__P2.xml.BillData.xml".
                AddDjcs(treexmls, dwgcfull, ssg, code + "_", "多层库");

                treexmls.Add(new treexml()
                {
                    nodetxt = ssg.Element("strName").Value,
                    text = "建设单位" + "-" + code,
                    parenttext = "建设"

                });

                treexmls.Add(new treexml()
                {
                    nodetxt = ssg.Element("strName").Value,
                    text = "单层库" + "-" + code,
                    parenttext = "单层库"

                });

                treexmls.Add(new treexml()
                {
                    nodetxt = "基本信息",
                    text = "基本信息" + "-" + code,
                    parenttext = "单层库" + "-" + code

                });

                if (this.isYdjt)
                {
                    xmlDocXml.LoadXml(ssg.ToString());
                    if (xmlDocXml.SelectSingleNode("wFBSTable") != null)
                    {
                        treexmls.Add(new treexml()
                        {
                            nodetxt = "wenshuxx",
                            text = "wenshuxx" + "-" + code,
                            parenttext = "基本信息" + "-" + code + "_" + ssg

                        });
                    }
                }

                treexmls.Add(new treexml()
                {
                    nodetxt = ssg.Element("strName").Value,
                    text = "施工" + "-" + code,
                    parenttext = "施工"

                });

                treexmls.Add(new treexml()
                {
                    nodetxt = "基本信息",
                    text = "基本信息" + "-" + code,
                    parenttext = "施工" + "-" + code

                });

                treexmls.Add(new treexml()
                {
                    nodetxt = ssg.Element("strName").Value,
                    text = "单位" + "-" + code,
                    parenttext = "单位工程"

                });

                treexmls.Add(new treexml()
                {
                    nodetxt = "基本信息",
                    text = "基本信息" + "-" + code,
                    parenttext = "单位" + "-" + code

                });

                // Nested tables extend the key with the strUNCode value. For SN "S1" and UN "U3"
                // the keys look like "单位工程-S1_U3".
                foreach (var dwgc in ssg.Elements("wFBSTable"))
                {
                    var dwgccode = dwgc.Element("strUNCode").Value;
                    treexmls.Add(new treexml()
                    {
                        nodetxt = dwgc.Element("strName").Value,
                        text = "单位工程" + "-" + code + "_" + dwgccode,
                        parenttext = "工程" + "-" + code

                    });
                    treexmls.Add(new treexml()
                    {
                        nodetxt = "row",
                        text = "施工单位" + "-" + code + "_" + dwgccode,
                        parenttext = "单位工程" + "-" + code + "_" + dwgccode

                    });
                    var dwgcfulls = new treexml()
                    {
                        nodetxt = "多层库",
                        text = "多层库" + "-" + code + "_" + dwgccode,
                        parenttext = "单位工程" + "-" + code + "_" + dwgccode

                    };
                    treexmls.Add(dwgcfulls);

                    // Reads dwgc/wFBSTable/多层库/column. For S1, U3 and PN P2 the path is
                    // "S1_U3_P2.xml.BillData.xml".
                    AddDjcs(treexmls, dwgcfulls, dwgc, code + "_" + dwgccode, "wFBSTable");

                    var fbfxsfull = new treexml()
                    {
                        nodetxt = dwgc.Element("strName").Value,
                        text = "建设单位" + "-" + code + "_" + dwgccode,
                        parenttext = "建设单位" + "-" + code
                    };
                    treexmls.Add(fbfxsfull);

                    // Reads dwgc/建设/variableDescribe. For S1, U3 and PN P5 the path is
                    // "S1_U3_P5.xml", the same pattern FileSplit uses when it writes a
                    // variableDescribe fragment found inside that table.
                    AddFbfxs(treexmls, fbfxsfull, dwgc, code + "_" + dwgccode, "建设");

                    treexmls.Add(new treexml()
                    {
                        nodetxt = dwgc.Element("strName").Value,
                        text = "单层库" + "-" + code + "_" + dwgccode,
                        parenttext = "单层库" + "-" + code
                    });

                    if (this.isYdjt)
                    {
                        xmlDocXml.LoadXml(dwgc.ToString());
                        if (xmlDocXml.SelectSingleNode("wFBSTable") != null)
                        {
                            treexmls.Add(new treexml()
                            {
                                nodetxt = "wenshuxx",
                                text = "wenshuxx" + "-" + code + "_" + dwgccode,
                                parenttext = "单层库" + "-" + code + "_" + dwgccode

                            });
                        }
                    }
                    treexmls.Add(new treexml()
                    {
                        nodetxt = dwgc.Element("strName").Value,
                        text = "施工" + "-" + code + "_" + dwgccode,
                        parenttext = "施工" + "-" + code

                    });
                    treexmls.Add(new treexml()
                    {
                        nodetxt = dwgc.Element("strName").Value,
                        text = "单位" + "-" + code + "_" + dwgccode,
                        parenttext = "单位" + "-" + code

                    });
                }
            }
            return treexmls;
        }

        /// <summary>
        /// Adds one leaf per variableDescribe under the child element named by text, each pointing
        /// to a file named path + "_" + strPNCode + ".xml". A missing text element or strPNCode
        /// throws NullReferenceException.
        /// </summary>
        public void AddFbfxs(List<treexml> treexmls, treexml dwgcfbfxs, XElement xmlElement, string path, string text)
        {
            foreach (var lc in xmlElement.Element(text).Elements("variableDescribe"))
            {
                treexmls.Add(new treexml()
                {
                    nodetxt = lc.Element("strName").Value,
                    text = "variableDescribe",
                    parenttext = dwgcfbfxs.text,
                    path = path + "_" + lc.Element("strPNCode").Value + ".xml"
                });
            }
        }

        /// <summary>
        /// Adds one record per doElement found under text/wenshuxx, labelled by its strNodeID.
        /// These records carry no path, so GetLeafnodecontent resolves them through the schema
        /// lookup rather than a file.
        /// </summary>
        public void AddDlbjs(List<treexml> treexmls, treexml dqcs, XElement xmlElement, string path, string text)
        {
            foreach (var do_element in xmlElement.Element(text).Element("wenshuxx").Elements("doElement"))
            {
                treexmls.Add(new treexml()
                {
                    nodetxt = do_element.Element("strNodeID").Value,
                    text = "doElement",
                    parenttext = dqcs.text
                });
            }
        }

        /// <summary>
        /// Adds one leaf per column under text/多层库 of the given element, each parented to dqcs by
        /// its text. The path suffix is ".xml.BillData.xml".
        /// </summary>
        public void AddDjcs(List<treexml> treexmls, treexml dqcs, XElement xmlElement, string path, string text)
        {
            foreach (var lc in xmlElement.Element(text).Element("多层库").Elements("column"))
            {
                treexmls.Add(new treexml()
                {
                    nodetxt = lc.Element("strName").Value,
                    text = "column",
                    parenttext = dqcs.text,
                    path = path + "_" + lc.Element("strPNCode").Value + ".xml.BillData.xml"
                });
            }
        }
        /// <summary>
        /// Flat tree record. text is the key, parenttext holds the parent's key (null for the
        /// root), nodetxt is the display label, and path is the relative fragment file name or
        /// null. When converted, text becomes TreeNode.nodevalue and nodetxt becomes TreeNode.text.
        /// </summary>
        public class treexml
        {
            public string text { get; set; }
            public string nodetxt { get; set; }
            public string parenttext { get; set; }
            public string path { get; set; }
        }

        /// <summary>
        /// Deletes dstPath recursively if it exists, then streams srcName into dstPath\temp.xml.
        /// Each column or variableDescribe subtree is also saved to its own file. The return value
        /// is always true once the loop finishes; any exception propagates after the finally block
        /// has closed the streams.
        /// </summary>
        public static bool FileSplit(string srcName, string dstPath)
        {
            if (Directory.Exists(dstPath))
            {
                Directory.Delete(dstPath, true);
            }
            Directory.CreateDirectory(dstPath);

            string sNodeValue = "";
            string sNodeValue_TableName = "";
            string sNodeValue_DBCode = "";
            string sCurEleName = "";
            string sChildEleName = "";
            string sNode = "";
            bool bSkipRead = false;

            // Both the source and temp.xml use UTF-8.
            StreamReader sr = new StreamReader(srcName, Encoding.GetEncoding("utf-8"));
            StreamWriter sw = new StreamWriter(dstPath + @"\temp.xml", false, Encoding.GetEncoding("utf-8"));
            XmlTextReader reader = new XmlTextReader(sr);
            reader.XmlResolver = null;
            XmlTextWriter writer = new XmlTextWriter(sw);
            try
            {
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 2;
                writer.IndentChar = ' ';

                //主Xml
                reader.ResetState();
                // While bSkipRead is true, the short-circuit skips Read, because ReadOuterXml has
                // already moved the reader onto the next node. The loop ends at EOF.
                while ((bSkipRead && !reader.EOF) || reader.Read())
                {
                    bSkipRead = false;
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        sCurEleName = reader.LocalName;
                        // Each strUNCode in the main copy is preceded by a strSNCode holding the
                        // enclosing singleTable's code. It is written before WriteMainData echoes
                        // the strUNCode start tag at the end of this pass.
                        if (sCurEleName == "strUNCode")
                        {
                            writer.WriteElementString("strSNCode", sNodeValue);
                        }
                        // strPNCode gets both the SN and UN context written in front of it. UN is
                        // empty when the element is not inside a wFBSTable.
                        if (sCurEleName == "strPNCode")
                        {
                            writer.WriteElementString("strSNCode", sNodeValue);
                            writer.WriteElementString("strUNCode", sNodeValue_TableName);
                        }
                    }

                    // Captures code texts as context for later elements and file names.
                    // sCurEleName still names the element just opened, so its text is credited to
                    // it.
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        if (sCurEleName == "strSNCode")
                            sNodeValue = reader.Value;
                        if (sCurEleName == "strUNCode")
                            sNodeValue_TableName = reader.Value;
                    }


                    // Clears the context when its block closes, matching the resets in
                    // GetChildNode.
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        if (reader.LocalName == "singleTable")
                            sNodeValue = "";
                        if (reader.LocalName == "wFBSTable")
                            sNodeValue_TableName = "";
                    }

                    //子Xml
                    if ((reader.NodeType == XmlNodeType.Element && sCurEleName == "variableDescribe")
                        || (reader.NodeType == XmlNodeType.Element && sCurEleName == "column"))
                    {
                        // ReadOuterXml consumes the whole subtree and leaves the reader on the
                        // node after it. That node is not seen by the earlier checks in this pass.
                        // The outer loop then handles that node without a further Read, so a
                        // sibling that follows directly is still processed.
                        sNode = reader.ReadOuterXml();
                        bSkipRead = true;
                        // Re-parses the captured subtree as a standalone document and echoes it
                        // into the main writer too. The main copy therefore still contains the
                        // fragment, with SN and UN injected before strPNCode.
                        XmlTextReader reader2 = new XmlTextReader(sNode, XmlNodeType.Document, null);
                        sChildEleName = "";
                        while (reader2.Read())
                        {
                            if (reader2.NodeType == XmlNodeType.Element)
                            {
                                sChildEleName = reader2.LocalName;
                                if (sChildEleName == "strPNCode")
                                {
                                    writer.WriteElementString("strSNCode", sNodeValue);
                                    writer.WriteElementString("strUNCode", sNodeValue_TableName);
                                }
                            }
                            // NamespaceAndVersion is left out of the main copy only. The fragment
                            // file gets the raw sNode text, which still contains it.
                            if (reader2.NodeType == XmlNodeType.Element && sChildEleName == "NamespaceAndVersion")
                            {
                                reader2.ReadOuterXml();
                            }
                            else
                            {
                                WriteMainData(reader2, writer);
                            }
                            // Keeps the fragment's PN code for its file name. The text node has
                            // already been echoed by WriteMainData.
                            if (reader2.NodeType == XmlNodeType.Text && sChildEleName == "strPNCode")
                            {
                                sNodeValue_DBCode = reader2.Value;
                            }
                        }

                        // Column fragments get a "_Feature" suffix. For SN "S1", UN "U3" and PN
                        // "P2", a column becomes "S1_U3_P2_Feature.xml" and a variableDescribe
                        // becomes "S1_U3_P2.xml". Outside a wFBSTable the UN part is empty, giving
                        // "S1__P2_Feature.xml".
                        string sNodeValue_ = "";
                        if (sCurEleName == "column")
                        {
                            sNodeValue_ = "_Feature";
                        }

                        // Writes the raw outer XML as captured, not the rewritten form that went
                        // to the main copy.
                        WriteBillData(dstPath, sNode, sNodeValue, sNodeValue_TableName, sNodeValue_DBCode + sNodeValue_); //子Xml写在文件中
                    }
                    else
                    {
                        // Nodes outside fragments are copied one by one, except where the element
                        // checks above have already inserted codes in front of them.
                        WriteMainData(reader, writer);
                    }
                }
            }
            finally
            {
                // Runs on both success and failure, so the file handles are released even when
                // parsing throws partway through.
                writer.Close(); reader.Close();
                sr.Close(); sr.Dispose();
                sw.Close(); sw.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Copies the reader's current node to the writer, one node per call. Elements are opened
        /// here and closed when their EndElement node arrives. Node types not listed, such as
        /// whitespace, the XML declaration and a document type, are not written; the indentation
        /// set in FileSplit supplies the layout instead.
        /// </summary>
        public static void WriteMainData(XmlTextReader srcReader, XmlTextWriter dstWriter)
        {
            switch (srcReader.NodeType)
            {
                case XmlNodeType.Element:
                    // An empty element produces no EndElement node, so it is written whole here.
                    // Its attributes are not copied, and srcReader.Value is empty for an element
                    // node.
                    if (srcReader.IsEmptyElement)
                    {
                        dstWriter.WriteElementString(ConvertElement(srcReader.LocalName), srcReader.NamespaceURI, srcReader.Value);
                    }
                    else
                    {
                        var ns = srcReader.NamespaceURI;
                        // Left open until the matching EndElement case calls WriteEndElement, so
                        // the writer's nesting follows the reader's.
                        dstWriter.WriteStartElement(srcReader.Prefix, ConvertElement(srcReader.LocalName), ns);

                        if (srcReader.HasAttributes)
                        {
                            int i = srcReader.AttributeCount;
                            for (int j = 0; j < i; j++)
                            {
                                srcReader.MoveToAttribute(j);
                                var attr_name = srcReader.Name;
                                var attr_val = srcReader.Value;
                                // Skips an attribute whose value equals the element's non-empty
                                // namespace URI, since WriteStartElement has already declared that
                                // namespace.
                                if (!(ns != "" && ns == attr_val))
                                    dstWriter.WriteAttributeString(attr_name, attr_val);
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

        private static void WriteChildData(string dstPath, XmlTextReader srcReader, string sNodeValue,
            string sNodeValue_TableName, string sNodeValue_DBCode, bool bWriteBillData)
        {
            while (srcReader.Read())
            {
                switch (srcReader.NodeType)
                {
                    case XmlNodeType.Text:
                        if (bWriteBillData)
                            WriteBillData(dstPath, srcReader.Value, sNodeValue, sNodeValue_TableName, sNodeValue_DBCode);
                        break;
                    case XmlNodeType.EndElement:
                        if (srcReader.LocalName == "cellValue")
                            return;
                        break;
                }
            }
        }

        private static void WriteChildData(string dstPath, XmlTextWriter writer, string sNodeValue,
            string sNodeValue_TableName, string sNodeValue_DBCode)
        {
            writer.WriteStartElement("cellValue");
            writer.WriteString(ReadBillData(dstPath, sNodeValue, sNodeValue_TableName, sNodeValue_DBCode));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds the same file name as WriteBillData and reads the file line by line. A name that
        /// resolves outside dstPath, or a file that does not exist, gives "".
        /// </summary>
        public static string ReadBillData(string dstPath, string dtxmID, string billDataID, string billDataCode, string nameExt = "")
        {
            StringBuilder sb = new StringBuilder();
            string fileName = dtxmID + "_" + billDataID + "_" + billDataCode + nameExt + ".xml";
            string filePath = GetBillDataPath(dstPath, fileName);
            if (filePath == null || !File.Exists(filePath))
                return "";
            StreamReader sr = new StreamReader(filePath, Encoding.GetEncoding("GB2312"));
            try
            {
                string line = sr.ReadLine();
                while (line != null)
                {
                    // Lines are joined with no separator, so a file holding "a", a newline and "b"
                    // returns "ab".
                    sb.Append(line);
                    line = sr.ReadLine();
                }
            }
            finally
            {
                sr.Close(); sr.Dispose();
            }
            return sb.ToString();
        }

        /// <summary>
        /// File name is dtxmID_billDataID_billDataCode plus nameExt and ".xml". An existing file is
        /// overwritten rather than appended to.
        /// </summary>
        public static void WriteBillData(string dstPath, string billData,
            string dtxmID, string billDataID, string billDataCode, string nameExt = "")
        {
            string fileName = dtxmID + "_" + billDataID + "_" + billDataCode + nameExt + ".xml";
            string filePath = GetBillDataPath(dstPath, fileName);
            // Throws instead of writing when the name would leave dstPath or name the folder
            // itself, so nothing is written outside the target folder.
            if (filePath == null)
                throw new InvalidOperationException("Bill data file name resolves outside the target folder: " + fileName);
            StreamWriter sw = new StreamWriter(filePath, false, Encoding.GetEncoding("utf-8"));
            try
            {
                sw.Write(billData);
            }
            finally
            {
                sw.Close(); sw.Dispose();
            }
        }

        /// <summary>
        /// Normalizes dstPath with a trailing separator, appends the file name and normalizes
        /// again. It returns null when the result does not start with that base or equals it.
        /// Example: "..\x.xml" resolves into the parent folder and is rejected, and an empty name
        /// resolves to the base itself and is rejected. The prefix comparison ignores case.
        /// </summary>
        private static string GetBillDataPath(string dstPath, string fileName)
        {
            string basePath = Path.GetFullPath(dstPath + @"\");
            string fullPath = Path.GetFullPath(basePath + fileName);
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) || fullPath.Length == basePath.Length)
                return null;
            return fullPath;
        }

        /// <summary>
        /// Returns the element name unchanged: strReturn is always empty when tested, so it is
        /// always replaced by strElementName.
        /// </summary>
        public static string ConvertElement(string strElementName)
        {
            string strReturn = "";
            if(strReturn=="")
                strReturn = strElementName;
            return strReturn;
        }
    }
}
