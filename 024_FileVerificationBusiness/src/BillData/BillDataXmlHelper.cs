/*
 * Splits a bill XML file into a main copy plus one file per 分部分项清单_行 or 措施项目清单_行 row, then
 * describes the bill as a tree and reads XML back for any leaf. FileSplit streams the source, adds
 * the current 工程编码 and 单位工程编码 ahead of code elements, and writes each row to a file named from
 * those codes. BuildXmlEntries and its Add helpers build a flat list of treexml entries linked by
 * text and parenttext. GetTreeByQdxm and GetTreechildrens turn that list into Model.TreeNode
 * objects, and GetLeafnodecontent uses a leaf's path or text to fetch its XML. LoadTree sets the
 * HASPARENT field, which BuildXmlEntries reads.
 */
using FileVerification.Common;
using NPOI.HSSF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.Business.BillData
{
    /// <summary>
    /// 新标准暂估清单
    /// </summary>
    public class BillDataXmlHelper
    {

        /// <summary>
        /// Set to true by LoadTree when the loaded root is zbqdsplits; BuildXmlEntries reads it to
        /// decide whether to add the 单文件, 档案测算集_行 and 金属材料明细信息集 entries. The field belongs to the
        /// instance and nothing in this class sets it back to false.
        /// </summary>
        bool HASPARENT = false;
        /// <summary>
        /// 采购结算清单结构转换
        /// </summary>
        public void SplitAndLoadTree()
        {
            // Both paths come from the shared Screen.zstarget value, so that value must be set
            // before this runs.
            string path = Screen.zstarget;
            string path2 = $@"{Screen.zstarget}\jxcqd.xml";
            // The split has to run before LoadTree, because LoadTree reads the path that FileSplit
            // produces here.
            FileSplit(path, path2);
            var qdxmpath = Screen.zstarget + @"\jxcqd.xml";
            LoadTree(qdxmpath);

        }
        /// <summary>
        ///暂估清单转换树
        /// </summary>
        /// <param name="path">
        /// 暂估清单路径</param>
        /// <returns>清单树</returns>
        public Model.TreeNode LoadTree(string path)
        {
            //判断是否有分表节点
            var xml=XDocument.Load(path); 
            // XDocument.Element returns the root only when the root has that name, so this test
            // checks only the top-level element.
            if (xml.Element("zbqdsplits") != null) {
                HASPARENT = true;
            }

            // The file is parsed a second time as an XElement, because BuildXmlEntries works on
            // the root element rather than on the document.
            var xmlElement = XElement.Load(path);
            // The flat entry list is built first, and the tree is assembled from it in a separate
            // step.
            return GetTreeByQdxm(BuildXmlEntries(xmlElement));
        }

        /// <summary>
        /// Uses the first entry with a null parenttext as the root, which is the 工程造价 entry added
        /// first by BuildXmlEntries. If no entry qualifies, parentnode is null and reading its text
        /// throws. The root gets id 1, and all deeper levels are filled in recursively.
        /// </summary>
        public Model.TreeNode GetTreeByQdxm(List<treexml> treexmls)
        {
            var parentnode=treexmls.FirstOrDefault(v => v.parenttext == null);
            var tree = new Model.TreeNode()
            {
                id = 1,
                nodevalue = parentnode.text,
                text = parentnode.nodetxt,
                path=parentnode.path
            };
            // A null here means the root has no children.
            tree.nodes = GetTreechildrens(treexmls, tree);
            return tree;
        }

        /// <summary>
        /// 递归调用获取子节点
        /// </summary>
        /// <param name="treexmls"> 节点集合</param>
        /// <param name="treeparent">父节点</param>
        public List<Model.TreeNode> GetTreechildrens(List<treexml> treexmls, Model.TreeNode treeparent)
        {
            // Children are found by comparing each entry's parenttext with this node's nodevalue.
            // A childless node therefore gets null instead of an empty list, and GetLeafnodes
            // relies on that null to spot leaves.
            if (treexmls.Where(v => v.parenttext == treeparent.nodevalue).Count() <= 0)
                return null;

            var trees = new List<Model.TreeNode>();
            var id = 1;
            foreach (var treexml in treexmls.Where(v => v.parenttext == treeparent.nodevalue))
            {
                // Every child at one level gets the same id, parent id × 10 + 10. For example, the
                // root has id 1, its children 20, and their children 210.
                var tree = new Model.TreeNode()
                {
                    id = treeparent.id * 10 + 10,
                    nodevalue = treexml.text,
                    text = treexml.nodetxt,
                    path = treexml.path
                };
                // The recursion is depth-first. Entries that share a text value end up with the
                // same list of children, because the match is by text alone.
                tree.nodes = GetTreechildrens(treexmls, tree);
                id++;
                trees.Add(tree);
            }
            return trees;
        }
        /// <summary>
        /// 获取树节点的子类叶子节点
        /// </summary>
        /// <param name="treeparent"></param>
        public List<treexml> GetLeafnodes(Model.TreeNode treeparent)
        {
            // Returns an empty list when the given node itself has no children.
            var tests = new List<treexml>();
            if (treeparent.nodes == null)
                return tests;
            foreach (var tree in treeparent.nodes)
            {
                // A node with null children is a leaf, so it becomes an entry. The new entry keeps
                // text, path and label but leaves parenttext unset.
                if (tree.nodes == null)
                {
                    var test = new treexml
                    {
                        text = tree.nodevalue,
                        path=tree.path,
                        nodetxt=tree.text
                    };
                    tests.Add(test);
                }
                else
                {
                    // Leaves are collected depth-first, in tree order.
                    tests.AddRange(GetLeafnodes(tree));
                }
            }

            return tests;
        }

        /// <summary>
        /// 根据路径节点获取XML节点内容
        /// </summary>
        /// <param name="treexml"></param>
        public string GetLeafnodecontent(treexml treexml)
        {
            // Leaves that came from a split row carry a file name. Their content is that whole
            // split file, and the name is appended straight onto Screen.zstarget.
            if (treexml.path!=null)
            {
                var xml = new XmlDocument();
                xml.Load(Screen.zstarget+treexml.path);
                return xml.OuterXml;
            }
            // Entries without a path are looked up inside the main jxcqd.xml under
            // datatable/datatablerow.
            var xmlElement = XElement.Load(Screen.zstarget+ @"\jxcqd.xml");
            xmlElement = xmlElement.Element("datatable").Element("datatablerow");
            var nodename = "";
            var son = "";
            // Decodes the element names from the node text. With the 差异信息集_行 marker present, the
            // element name is the part before the first '-' joined by '_' to the whole text's
            // second '-' segment, and the child is the third '-' segment of the part before the
            // first '_'. Given a text shaped like A-B-C_…, this yields A_B and C.
            if (treexml.text.Contains("差异信息集_行"))
            {
                var fnodename = treexml.text.Split('_')[0];
                nodename = fnodename.Split('-')[0] + "_" + treexml.text.Split('-')[1];
                son = fnodename.Split('-')[2];
            }
            else
            {
                // Without the marker, the element name is everything before the first '_' and no
                // child element is used.
                nodename = treexml.text.Split('_')[0];
                son = "";
            }
            // The branches are tried in order, so a text holding several markers takes the first
            // one that matches.
            if (treexml.text.Contains("金属材料明细信息集"))
            {
                if (string.IsNullOrEmpty(son))
                {
                    return xmlElement.Element(nodename).ToString();
                }
                else
                {
                    return xmlElement.Element(nodename).Element(son).ToString();
                }
            }
            else if (treexml.text.Contains("差异信息集_行"))
            {
                // The segment after the first '_' is parsed as a zero-based position among the
                // 差异信息集_行 rows of datatablerow. A segment that is not a number makes
                // Convert.ToInt32 throw.
                var index = Convert.ToInt32(treexml.text.Split('_')[1].ToString());
                var currentxmlelement = xmlElement.Elements("差异信息集_行").ToList()[index];
                if (string.IsNullOrEmpty(son))
                {
                    return currentxmlelement.Element(nodename).ToString();
                }
                else
                {
                    return currentxmlelement.Element(nodename).Element(son).ToString();
                }
            }
            else if (treexml.text.Contains("Body_"))
            {
                // For Body_ texts, the second and third '_' segments are a row position and then a
                // position among all child elements of that row.
                var index1 = Convert.ToInt32(treexml.text.Split('_')[1]);
                var index2 = Convert.ToInt32(treexml.text.Split('_')[2]);
                var currentxmlelement = xmlElement.Elements("差异信息集_行").ToList()[index1].Elements().ToList()[index2];
                if (string.IsNullOrEmpty(son))
                {
                    return currentxmlelement.Element(nodename).ToString();
                }
                else
                {
                    return currentxmlelement.Element(nodename).Element(son).ToString();
                }
            }
            else
            {
                // A text with none of the known markers produces an empty string instead of an
                // error.
                return "";
            }
           
        }

        /// <summary>
        /// Does the same kind of lookup as the overload above, but takes the folder explicitly and
        /// combines paths with Path.Combine. It also handles texts that carry the 单文件- marker.
        /// </summary>
        public string GetLeafnodecontent(string subpath,string path,string nodetreetext)
        {
            if (!string.IsNullOrEmpty(path))
            {
                var xml = new XmlDocument();
                xml.Load(Path.Combine(subpath,path));
                return xml.OuterXml;
            }
            var xmlElement = XElement.Load(Path.Combine(subpath,"jxcqd.xml"));
            // If the text names none of these six sections, the caller gets the entire main file.
            if (!nodetreetext.Contains("项目特征注释信息集_行") && !nodetreetext.Contains("差异信息集_行") && !nodetreetext.Contains("业务子表集_行") && !nodetreetext.Contains("附件信息集_行") && !nodetreetext.Contains("档案测算集_行") && !nodetreetext.Contains("金属材料明细信息集"))
            {
                return xmlElement.ToString();
            }
            xmlElement = xmlElement.Element("datatable").Element("datatablerow");
            //20220323 增加单文件处理方式
            var xmlDdoc = new XmlDocument();
            // The row is copied into an XmlDocument whose root is datatablerow, so that the XPath
            // below can start from datatablerow.
            xmlDdoc.LoadXml(xmlElement.ToString());

            var nodename = "";
            var son = "";
            // The element and child names are split out of the text with the same rules as in the
            // first overload.
            if (nodetreetext.Contains("差异信息集_行"))
            {
                var fnodename = nodetreetext.Split('_')[0];
                nodename = fnodename.Split('-')[0] + "_" + nodetreetext.Split('-')[1];
                son = fnodename.Split('-')[2];
            }
            else
            {
                nodename = nodetreetext.Split('_')[0];
                son = "";
            }
            if (nodetreetext.Contains("金属材料明细信息集"))
            {
                // In 单文件- mode, the first 金属材料明细信息集 under datatablerow is returned whatever the
                // element name decoded above.
                if (nodetreetext.Contains("单文件-"))
                {
                    return xmlDdoc.SelectSingleNode("datatablerow/金属材料明细信息集").OuterXml.ToString();
                }
                if (string.IsNullOrEmpty(son))
                {
                    return xmlElement.Element(nodename).ToString();
                }
                else
                {
                    return xmlElement.Element(nodename).Element(son).ToString();
                }
            }
            else if (nodetreetext.Contains("差异信息集_行"))
            {
                if (nodetreetext.Contains("单文件-"))
                {
                    // Row lookups here are by element name: 差异信息集_行 followed by the text's first
                    // '_' segment, not by position.
                    var index1 = nodetreetext.Split('_')[1];
                    var index2 = nodetreetext.Split('_')[2];
                    return xmlElement.XPathSelectElement("差异信息集_行" + index1).XPathSelectElement("金属材料明细信息集").ToString();
                }
                var index = nodetreetext.Split('_')[1];
                // Only the row element's Parent, datatablerow itself, is used to find nodename, so
                // the row must exist even though its own children are not searched.
                var currentxmlelement = xmlElement.XPathSelectElement("差异信息集_行" + index);
                if (string.IsNullOrEmpty(son))
                {
                    return currentxmlelement.Parent.Element(nodename).ToString();
                }
                else
                {
                    return currentxmlelement.Parent.Element(nodename).Element(son).ToString();
                }
            }
            else if (nodetreetext.Contains("Body_"))
            {
                if (nodetreetext.Contains("单文件-"))
                {
                    var index1 = nodetreetext.Split('_')[1];
                    var index2 = nodetreetext.Split('_')[2];
                    // The element names are built by chaining: 差异信息集_行 plus index1, then Body_
                    // plus index2, then that Body's 金属材料明细信息集.
                    return xmlElement.XPathSelectElement("差异信息集_行" + index1).XPathSelectElement("Body_" + index2).XPathSelectElement("金属材料明细信息集").ToString();
                }
                var index3 = nodetreetext.Split('_')[1];
                var index4 = nodetreetext.Split('_')[2];
                // In this branch the Parent is the 差异信息集_行 row, so nodename is looked for among
                // that row's children.
                var currentxmlelement1 = xmlElement.XPathSelectElement("差异信息集_行" + index3).XPathSelectElement("Body_" + index4);
                if (string.IsNullOrEmpty(son))
                {
                    return currentxmlelement1.Parent.Element(nodename).ToString();
                }
                else
                {
                    return currentxmlelement1.Parent.Element(nodename).Element(son).ToString();
                }
            }
            else
            {
                return "";
            }

        }
        #region 新标准2023
        /// <summary>
        /// Returns the outer XML of a statistics or table element found in the context given by the
        /// three codes, or "" when nothing matches. For BillTZ_土建 with SnCode "01" and empty UnCode
        /// and PnCode, the tag becomes 单项工程统计表. It matches only while the current 工程编码 text is "01"
        /// and no 单位工程编码 or 专业编码 value is active.
        /// </summary>
        public static string GetChildNode(XmlDocument xlmdoc, string SnCode, string UnCode, string PnCode, string DataType)
        
        {
            string node = "";
            string CheckNodeName = "";
            string t_Sncode = "";
            string t_Suncode = "";
            string t_Pncode = "";

            string TagName = "";
            // TagName depends on DataType and on which codes are empty. Any other DataType leaves
            // it as "". A BillTZ_安装 call with an empty SnCode and a non-empty UnCode also leaves
            // it as "". Since no element has an empty name, such calls return "".
            if (DataType == "BillGC")
            {
                if (PnCode == "")
                {
                    TagName = "单项表格";
                }
                else
                {
                    TagName = "措施项目清单_行";
                }
            }
            // The 土建 checks can all run in turn, but their conditions do not overlap, so exactly
            // one assigns. An empty SnCode selects 建筑统计表 whatever UnCode holds.
            if (DataType == "BillTZ_土建")
            {
                if (SnCode == "")
                {
                    TagName = "建筑统计表";
                }
                if (SnCode != "" && UnCode == "")
                {
                    TagName = "单项工程统计表";
                }

                if (SnCode != "" && UnCode != "")
                {
                    TagName = "单位工程统计表";
                }
            }
            if (DataType == "BillTZ_安装")
            {
                if (SnCode == "" && UnCode == "")
                {
                    TagName = "安装统计表";
                }
                if (SnCode != "" && UnCode == "")
                {
                    TagName = "安装单项统计表";
                }

                if (SnCode != "" && UnCode != "")
                {
                    TagName = "安装单位统计表";
                }

            }



            // The document is turned back into text and read as a forward-only stream, so the code
            // context is worked out from document order. Setting XmlResolver to null keeps
            // external resources from being resolved.
            XmlTextReader r = new XmlTextReader(new StringReader(xlmdoc.OuterXml));
            r.XmlResolver = null;

            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    // The name of the last element opened is remembered, so that the text nodes
                    // that follow can be matched to their code element.
                    CheckNodeName = r.LocalName;

                }
                if ((r.NodeType == XmlNodeType.Text) && (CheckNodeName == "工程编码"))
                {
                    t_Sncode = r.Value;
                }
                if ((r.NodeType == XmlNodeType.Text) && (CheckNodeName == "单位工程编码"))
                {
                    t_Suncode = r.Value;
                }
                if ((r.NodeType == XmlNodeType.Text) && (CheckNodeName == "专业编码"))
                {
                    t_Pncode = r.Value;

                }

                // When a row or body closes, its code is cleared, so that later elements are not
                // matched against a context that has ended.
                if (r.NodeType == XmlNodeType.EndElement && r.LocalName == "差异信息集_行")
                {
                    t_Sncode = "";

                }
                if (r.NodeType == XmlNodeType.EndElement && (r.LocalName == "Body_"))
                {
                    t_Suncode = "";
                }
                if (r.NodeType == XmlNodeType.EndElement && (r.LocalName == "分部分项清单_行"))
                {
                    t_Pncode = "";
                }
                if (r.NodeType == XmlNodeType.EndElement && (r.LocalName == "措施项目清单_行"))
                {
                    t_Pncode = "";
                }
                // All three codes must equal the arguments exactly, and empty strings count as
                // values. An element inside a Body_ with a 单位工程编码 set therefore never matches an
                // empty UnCode.
                if ((t_Sncode == SnCode) && (t_Suncode == UnCode) && (t_Pncode == PnCode) && (r.NodeType == XmlNodeType.Element) && (CheckNodeName == TagName))
                {
                    // ReadOuterXml captures the whole subtree and moves the reader past it. Each
                    // later match overwrites node, so the last match in the document is returned.
                    node = r.ReadOuterXml();
                }

            }
            return node;

        }

        #endregion


        /// <summary>
        /// 添加清单项目
        /// </summary>
        /// <param name="xmlElement"></param>
        public List<treexml> BuildXmlEntries(XElement xmlElement)
        {
            // Root entry first: only this entry has a null parenttext, which is what GetTreeByQdxm
            // uses to find the root. Its label is the 工程造价 value from datatable/工程信息集.
            var treexmls = new List<treexml>();
            // One XmlDocument is reused, and each LoadXml call replaces its previous content.
            var xmldoc = new XmlDocument();
            //工程造价
            treexmls.Add(new treexml()
            {
                nodetxt = xmlElement.Element("datatable").Element("工程信息集").Element("工程造价").Value,
                text = "工程造价"
            });
            // These fixed entries form the skeleton of the tree. Each one is linked to its parent
            // by the parent's text, not by an object reference.
            treexmls.Add(new treexml()
            {
                nodetxt = "差异信息集_行",
                text = "差异信息集_行",
                parenttext = "工程造价"
            });

            treexmls.Add(new treexml()
            {
                nodetxt = "Body",
                text = "Body",
                parenttext = "差异信息集_行",
            });

            treexmls.Add(new treexml()
            {
                nodetxt = "单项表格",
                text = "分部分项清单",
                parenttext = "Body"
            });

            var dwgcfbfxs = new treexml()
            {
                nodetxt = "单位工程分部分项清单_行",
                text = "单位工程分部分项清单",
                parenttext = "Body",
            };
            treexmls.Add(dwgcfbfxs);
            // The top-level measure rows are read from datatablerow/Body. Their file names use the
            // prefix "_", so a measure row with 专业编码 03 maps to "__03措施项目费.xml", the name
            // FileSplit gives when no 工程编码 or 单位工程编码 is active.
            AddDjcs(treexmls, dwgcfbfxs, xmlElement.Element("datatable").Element("datatablerow"), "_", "Body");

            treexmls.Add(new treexml()
            {
                nodetxt = "项目特征注释信息集_行",
                text = "项目特征注释信息集_行",
                parenttext = "工程造价",
            });
            treexmls.Add(new treexml()
            {
                nodetxt = "附件信息集_行",
                text = "附件信息集_行",
                parenttext = "工程造价",
            });
            treexmls.Add(new treexml()
            {
                nodetxt = "Body",
                text = "建筑统计表",
                parenttext = "附件信息集_行",
            });
            treexmls.Add(new treexml()
            {
                nodetxt = "业务子表集_行",
                text = "业务子表集_行",
                parenttext = "工程造价",
            });
            treexmls.Add(new treexml()
            {
                nodetxt = "Body",
                text = "注释信息集_行",
                parenttext = "业务子表集_行",
            });

            // These optional entries appear only when LoadTree found a zbqdsplits root.
            if (HASPARENT)
            {
                //合并单文件 是否添加单文件节点
                xmldoc.LoadXml(xmlElement.ToString());
                // The XPath is evaluated against the document node, so it matches only if the
                // serialized element's root is named datatablerow.
                if (xmldoc.SelectSingleNode("datatablerow/单文件") != null)  
                {
                    treexmls.Add(new treexml()
                    {
                        nodetxt = "单文件-",
                        text = "文件",
                        parenttext = "附件信息集_行",
                    });
                }
            }
            if (HASPARENT)
            {
                treexmls.Add(new treexml()
                {
                    nodetxt = "档案测算集_行",
                    text = "档案测算集_行",
                    parenttext = "工程造价",
                });

                treexmls.Add(new treexml()
                {
                    nodetxt = "Body",
                    text = "安装统计表",
                    parenttext = "档案测算集_行",
                });
            }
            //单项工程
            foreach (var dwgcxn in xmlElement.Element("datatable").Element("datatablerow").Elements("差异信息集_行"))
            {
                // Each row's 工程编码 is added to the end of the entry texts. This keeps them unique
                // per row, so that children can be attached by text. A row with no 工程编码 element
                // throws here.
                var danxiangname = dwgcxn.Element("工程编码").Value;

                treexmls.Add(new treexml()
                {
                    nodetxt = dwgcxn.Element("单位工程名称").Value,
                    text = "差异信息集_行" + danxiangname,
                    parenttext = "差异信息集_行",
                });

                treexmls.Add(new treexml()
                {
                    nodetxt = "单项表格",
                    text = "Body" + danxiangname,
                    parenttext = "差异信息集_行" + danxiangname,
                });

                var dwgcfbfxss = new treexml()
                {
                    nodetxt = "单位工程分部分项清单_行",
                    text = "单位工程分部分项清单" + danxiangname,
                    parenttext = "差异信息集_行" + danxiangname,
                };
                treexmls.Add(dwgcfbfxss);
                // The measure rows of this row get the prefix "01_" for 工程编码 01, which gives names
                // like "01__03措施项目费.xml".
                AddDjcs(treexmls, dwgcfbfxss, dwgcxn, danxiangname + "_", "单位工程分部分项清单");


                treexmls.Add(new treexml()
                {
                    nodetxt = dwgcxn.Element("单位工程名称").Value,
                    text = "项目特征注释信息集_行" + danxiangname,
                    parenttext = "项目特征注释信息集_行",
                });
                treexmls.Add(new treexml()
                {
                    nodetxt = dwgcxn.Element("单位工程名称").Value,
                    text = "工程信息集" + danxiangname,
                    parenttext = "附件信息集_行",
                });
                treexmls.Add(new treexml()
                {
                    nodetxt = "项目特征注释信息集_行",
                    text = "注释信息集_行" + danxiangname,
                    parenttext = "工程信息集" + danxiangname,
                });
                if (HASPARENT) 
                {
                    // The row's XML is reloaded so that XPath can test it for a 单文件 child, with
                    // the row as the root.
                    xmldoc.LoadXml(dwgcxn.ToString());
                    if (xmldoc.SelectSingleNode("差异信息集_行/单文件") != null)
                    {
                        var dw = new treexml()
                        {
                            nodetxt = "单文件-",
                            text = "文件" + danxiangname,
                            parenttext = "注释信息集_行" + danxiangname + "_" + dwgcxn,
                        };
                        treexmls.Add(dw);
                    }
                }

                treexmls.Add(new treexml()
                {
                    nodetxt = dwgcxn.Element("单位工程名称").Value,
                    text = "业务子表集_行" + danxiangname,
                    parenttext = "业务子表集_行",
                });
                treexmls.Add(new treexml()
                {
                    nodetxt = "项目特征注释信息集_行",
                    text = "项目特征注释信息集_行" + danxiangname,
                    parenttext = "业务子表集_行" + danxiangname,
                });
                foreach (var jxgcxn in dwgcxn.Elements("Body_"))
                {
                    // Within a Body_, the 单位工程编码 is added to the texts. This gives keys like
                    // 差异信息集_行01_02 and makes every Body_ entry unique within its row.
                    var jx = jxgcxn.Element("单位工程编码").Value;
                    treexmls.Add(new treexml()
                    {
                        nodetxt = jxgcxn.Element("专业名称").Value,
                        text = "差异信息集_行" + danxiangname + "_" + jx,
                        parenttext = "差异信息集_行" + danxiangname,
                    });
                    treexmls.Add(new treexml()
                    {
                        nodetxt = "单项表格",
                        text = "Body_" + danxiangname + "_" + jx,
                        parenttext = "差异信息集_行" + danxiangname + "_" + jx,
                    });
                    var dwgcfbfxx = new treexml()
                    {
                        nodetxt = "单位工程分部分项清单_行",
                        text = "分部分项清单_行" + danxiangname + "_" + jx,
                        parenttext = "差异信息集_行" + danxiangname + "_" + jx,
                    };
                    treexmls.Add(dwgcfbfxx);
                    // For 工程编码 01 and 单位工程编码 02, the measure leaves under this Body_ point to
                    // files such as "01_02_03措施项目费.xml". These match the names FileSplit writes
                    // for that context.
                    AddDjcs(treexmls, dwgcfbfxx, jxgcxn, danxiangname + "_" + jx, "分部分项清单_行");
                    var swl = new treexml()
                    {
                        nodetxt = jxgcxn.Element("专业名称").Value,
                        text = "实物量工程量信息集_行" + danxiangname + "_" + jx,
                        parenttext = "项目特征注释信息集_行" + danxiangname,
                    };
                    treexmls.Add(swl);
                    // The 分部分项清单_行 rows under this Body_'s 项目特征注释信息集_行 become leaves with paths
                    // like "01_02_03.xml".
                    AddAttributeEntries(treexmls, swl, jxgcxn, danxiangname + "_" + jx, "项目特征注释信息集_行");
                    treexmls.Add(new treexml()
                    {
                        nodetxt = jxgcxn.Element("专业名称").Value,
                        text = "注释信息集_行" + danxiangname + "_" + jx,
                        parenttext = "工程信息集" + danxiangname,
                    });
                    treexmls.Add(new treexml()
                    {
                        nodetxt = jxgcxn.Element("专业名称").Value,
                        text = "实物量工程量信息集_行" + danxiangname + "_" + jx,
                        parenttext = "项目特征注释信息集_行" + danxiangname,
                    });
                    if (HASPARENT)
                    {
                         
                        xmldoc.LoadXml(jxgcxn.ToString());
                        // A 金属材料明细信息集 entry is added only when the Body_ has that child. Its
                        // nodetxt 单文件- is the marker the path-less content lookups check for.
                        if (xmldoc.SelectSingleNode("Body_/金属材料明细信息集") != null)
                        {
                            var jscl = new treexml()
                            {
                                nodetxt = "单文件-",
                                text = "金属材料明细信息集" + danxiangname + "_" + jx,
                                parenttext = "注释信息集_行" + danxiangname + "_" + jx,
                            };
                            treexmls.Add(jscl);
                        }
                    }
                }
            }

            return treexmls;

        }
        /// <summary>
        /// 添加工料机清单
        /// </summary>
        /// <param name="treexmls"></param>
        /// <param name="dwgcfbfxs"></param>
        /// <param name="xmlElement"></param>
        /// <param name="path"></param>
        /// <param name="text"></param>
        public void AddAttributeEntries(List<treexml> treexmls, treexml dwgcfbfxs, XElement xmlElement, string path, string text)
        {
            // Adds one leaf per 分部分项清单_行 under the named child. The leaf's path is the prefix,
            // "_", the row's 专业编码 and ".xml", which is the name FileSplit writes for non-measure
            // rows. If the named child is missing, Element returns null and the loop throws.
            foreach (var fbfxqdxs in xmlElement.Element(text).Elements("分部分项清单_行"))
            {
                treexmls.Add(new treexml()
                {
                    nodetxt = fbfxqdxs.Element("分部分项清单项目名称").Value,
                    text = "分部分项清单_行",
                    parenttext = dwgcfbfxs.text,
                    path = path + "_" + fbfxqdxs.Element("专业编码").Value + ".xml"
                });
            }
        }
        /// <summary>
        /// Adds one entry without a path for each 注释信息集_行 under the named child's 单文件- element,
        /// labelled by its 附件CODEID and attached to the given entry's text.
        /// </summary>
        public void AddDlbjs(List<treexml> treexmls, treexml dqcs, XElement xmlElement, string path, string text)
        {
            foreach (var fbfxqd in xmlElement.Element(text).Element("单文件-").Elements("注释信息集_行"))
            {
                treexmls.Add(new treexml()
                {
                    nodetxt = fbfxqd.Element("附件CODEID").Value,
                    text = "注释信息集_行",
                    parenttext = dqcs.text,
                });
            }
        }
        /// <summary>
        /// 添加单项措施
        /// </summary>
        /// <param name="treexmls"></param>
        /// <param name="dqcs"></param>
        /// <param name="xmlElement"></param>
        /// <param name="path"></param>
        /// <param name="text"></param>
        public void AddDjcs(List<treexml> treexmls, treexml dqcs, XElement xmlElement, string path, string text)
        {
            // Each measure row becomes a leaf whose path is the prefix, then "_", then its 专业编码,
            // then "措施项目费.xml", the name FileSplit writes it under.
            foreach (var dwg in xmlElement.Element(text).Element("单位工程分部分项清单_行").Elements("措施项目清单_行"))
            {
                treexmls.Add(new treexml()
                {
                    nodetxt = dwg.Element("分部分项清单项目名称").Value,
                    text = "措施项目清单_行",
                    parenttext = dqcs.text,
                    path = path + "_" + dwg.Element("专业编码").Value + "措施项目费.xml"
                });
            }
        }
        /// <summary>
        /// 分割文件
        /// </summary>
        /// <param name="srcName"></param>
        /// <param name="dstPath"></param>
        public static bool FileSplit(string srcName, string dstPath)
        {
            // Any existing output folder is removed with everything in it, so each run starts from
            // an empty folder.
            if (Directory.Exists(dstPath))
                Directory.Delete(dstPath, true);

            Directory.CreateDirectory(dstPath);


            string t_Sncode = "";
            string t_Suncode = "";
            string t_Pncode = "";
            string t_ern = "";
            string t_tag = "";
            string t_Node = "";

            // Input and output are both read and written as GB2312. The main copy goes to its own
            // jxcqd前.xml file, so the source is never written while it is being read.
            StreamReader sr = new StreamReader(srcName, Encoding.GetEncoding("gb2312"));
            //20220324 修复同时读写同一个文件出错
            StreamWriter mProf = new StreamWriter(dstPath + @"\jxcqd前.xml", false, Encoding.GetEncoding("gb2312"));
            XmlTextReader reader = new XmlTextReader(sr);
            // A null resolver stops external entities and DTDs in the source from being fetched.
            reader.XmlResolver = null;
            XmlTextWriter dstXmlWriter = new XmlTextWriter(mProf);

            try
            {

                dstXmlWriter.Formatting = Formatting.Indented;
                dstXmlWriter.Indentation = 2;
                dstXmlWriter.IndentChar = (char)' ';

                reader.ResetState();
                // ReadOuterXml already moves the reader to the node after the row. This flag makes
                // the next pass process that node without calling Read again, so it is not
                // skipped.
                bool t_atNext = false;

                while (t_atNext || reader.Read())
                {
                    t_atNext = false;
                  
                    //区分Element的不同节点名称
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // t_tag keeps the name of the last element started, so the text nodes that
                        // follow can be told apart.
                        t_tag = reader.LocalName;
                        // Before each 单位工程编码 element is copied, a 工程编码 element with the current
                        // row's code is written. Before each 专业编码, both codes are written. This
                        // way the copied structure carries its full code context.
                        if (t_tag == "单位工程编码")
                            dstXmlWriter.WriteElementString("工程编码", t_Sncode);
                        if (t_tag == "专业编码")
                        {
                            dstXmlWriter.WriteElementString("工程编码", t_Sncode);
                            dstXmlWriter.WriteElementString("单位工程编码", t_Suncode);
                        }
                    }
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        // These values stay in force until the closing 差异信息集_行 or Body_ clears
                        // them below.
                        if (t_tag == "工程编码")
                            t_Sncode = reader.Value;
                        if (t_tag == "单位工程编码")
                            t_Suncode = reader.Value;
                    }

                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        if (reader.LocalName == "差异信息集_行")
                            t_Sncode = "";
                        if (reader.LocalName == "Body_")
                            t_Suncode = "";

                    }

                    // Each 分部分项清单_行 or 措施项目清单_行 element is taken out as one string. It is copied
                    // into the main output node by node, and also saved whole to its own file.
                    if ((reader.NodeType == XmlNodeType.Element && t_tag == "分部分项清单_行") || (reader.NodeType == XmlNodeType.Element && t_tag == "措施项目清单_行"))
                    {
                        t_Node = reader.ReadOuterXml();
                        t_atNext = !reader.EOF;
                        // Create a document from that node  
                        XmlDocument oNewDoc = new XmlDocument();

                        // The captured row is re-read as a standalone document so that it can be
                        // copied into the main writer in the same streaming way.
                        XmlTextReader xmlReader = new XmlTextReader(t_Node, XmlNodeType.Document, null);
                        t_ern = "";

                        while (xmlReader.Read())
                        {
                            //区分Element的不同节点名称
                            if (xmlReader.NodeType == XmlNodeType.Element)
                            {
                                t_ern = xmlReader.LocalName;
                                if (t_ern == "专业编码")
                                {
                                    dstXmlWriter.WriteElementString("工程编码", t_Sncode);
                                    dstXmlWriter.WriteElementString("单位工程编码", t_Suncode);
                                }
                            }
                            // 金属材料明细信息集 subtrees are skipped, so they are left out of the main
                            // copy. They stay in the row file, because that file is written from
                            // the untouched t_Node.
                            if ((xmlReader.NodeType == XmlNodeType.Element) && (t_ern == "金属材料明细信息集"))
                            {
                                xmlReader.ReadOuterXml();

                            }
                            else
                            {
                                WriteMainData(xmlReader, dstXmlWriter);
                            }
                            if (xmlReader.NodeType == XmlNodeType.Text)
                            {
                                // t_Pncode is not cleared between rows, so a row without a 专业编码
                                // reuses the previous row's code in its file name.
                                if (t_ern == "专业编码")
                                    t_Pncode = xmlReader.Value;
                            }

                        }
                        // Measure rows get the 措施项目费 suffix, which keeps their files apart from
                        // the other rows' files that have the same codes.
                        var SnCode = "";
                        if (t_tag == "措施项目清单_行")
                        {
                            SnCode = @"措施项目费";
                        }
                        // The file name is 工程编码_单位工程编码_专业编码[suffix].xml. For example, 01, 02 and
                        // 03 on a measure row give "01_02_03措施项目费.xml". A later row with the same
                        // codes overwrites the earlier file.
                        WriteBillData(dstPath, t_Node, t_Sncode, t_Suncode, t_Pncode + SnCode);
                    }
                    else
                    {
                        // Nodes outside the rows are copied to the main file one by one.
                        WriteMainData(reader, dstXmlWriter);
                    }

                }
            }
            finally
            {
                // The XML writer is closed first so that its buffered output reaches the stream
                // before the underlying streams are closed.
                dstXmlWriter.Close();
                reader.Close();
                sr.Close();
                sr.Dispose();
                mProf.Close();
                mProf.Dispose();
                
            }

            return true;

        }

        /// <summary>
        /// 写XmlTextReader节点内容值XmlWriter
        /// </summary>
        /// <param name="srcReader"></param>
        /// <param name="dstWriter"></param>
        public static void WriteMainData(XmlTextReader srcReader, XmlTextWriter dstWriter)
        {

            // Copies one reader node to the writer, using the reader's current position.
            // Whitespace, declarations and any other node types are left out, and the writer's own
            // indentation takes their place.
            switch (srcReader.NodeType)
            {
                case XmlNodeType.Element:
                    if (srcReader.IsEmptyElement)
                    {
                        // An empty element is rewritten through WriteElementString with the
                        // element's value, which is empty. Its attributes are not copied.
                        dstWriter.WriteElementString(ConvertElement(srcReader.LocalName), srcReader.NamespaceURI, srcReader.Value);
                    }
                    else
                    {
                        // For other elements the prefix and namespace are kept, and the local name
                        // goes through ConvertElement.
                        String uri = srcReader.NamespaceURI;
                        dstWriter.WriteStartElement(srcReader.Prefix, ConvertElement(srcReader.LocalName), uri);
                        if (srcReader.HasAttributes)
                        {
                            for (int count = srcReader.AttributeCount, i = 0; i < count; i++)
                            {
                                srcReader.MoveToAttribute(i);
                                string aName = srcReader.Name;
                                string aValue = srcReader.Value;

                                // An attribute whose value equals the element's non-empty
                                // namespace URI is taken to be the namespace declaration, which
                                // WriteStartElement already emits. It is skipped so it is not
                                // written twice.
                                if (uri != "" && uri == aValue)
                                    continue;
                                dstWriter.WriteAttributeString(aName, aValue);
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

                // Each end tag closes the most recently opened element, so start and end elements
                // must arrive in pairs.
                case XmlNodeType.EndElement:
                    dstWriter.WriteEndElement();
                    break;
            }
        }
        /// <summary>
        /// 读取数据文件
        /// </summary>
        /// <param name="dstPath"></param>
        /// <param name="dtxmID"></param>
        /// <param name="billDataID"></param>
        /// <param name="billDataCode"></param>
        /// <param name="nameExt"></param>
        public static string ReadBillData(string dstPath, string dtxmID, string billDataID, string billDataCode, string nameExt="")
        {

            StringBuilder sbSubData = new StringBuilder();
            // The name follows the same pattern WriteBillData uses. For example, "01", "02", "03"
            // and an empty nameExt give "01_02_03.xml".
            string fName = dtxmID + "_" + billDataID + "_" + billDataCode + nameExt + ".xml";

            // A name that resolves outside dstPath, or a file that does not exist, gives ""
            // instead of an exception.
            if (!IsInsideFolder(dstPath, fName))
                return "";

            if (!File.Exists(dstPath + @"\" + fName))
                return "";

            StreamReader sr = new StreamReader(dstPath + @"\" + fName, Encoding.GetEncoding("gb2312"));
            try
            {

                string t_tLop;
                // The lines are joined with no separators, so line breaks from the file are
                // dropped in the returned text.
                t_tLop = sr.ReadLine();
                while (t_tLop != null)
                {
                    sbSubData.Append(t_tLop);
                    t_tLop = sr.ReadLine();
                }
            }
            finally
            {
                sr.Close();
                sr.Dispose();
                
            }

            return sbSubData.ToString();

        }
        /// <summary>
        /// 写数据文件
        /// </summary>
        /// <param name="dstPath"></param>
        /// <param name="billData"></param>
        /// <param name="dtxmID"></param>
        /// <param name="billDataID"></param>
        /// <param name="billDataCode"></param>
        /// <param name="nameExt"></param>
        public static void WriteBillData(string dstPath, string billData, string dtxmID, string billDataID, string billDataCode, string nameExt="")
        {
            //工程项目_单项工程_工程名称
            string fName = dtxmID + "_" + billDataID + "_" + billDataCode + nameExt + ".xml";
            // The name is built from codes read out of the data, so it is checked to resolve
            // inside dstPath. Otherwise an ArgumentException is thrown and nothing is written.
            if (!IsInsideFolder(dstPath, fName))
                throw new ArgumentException("Invalid bill data file name: " + fName);
            // Opened with append set to false, so an existing file with the same codes is
            // replaced. The file is written as GB2312, the encoding ReadBillData expects.
            StreamWriter sw = new StreamWriter(dstPath + @"\" + fName, false, Encoding.GetEncoding("gb2312"));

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
        /// Resolves both the folder and the combined path to full paths, then checks prefixes
        /// without regard to case. For example, folder C:\d with name ..\x.xml resolves to
        /// C:\x.xml, which does not start with C:\d\, so the result is false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string fileName)
        {
            // The trailing separator stops a sibling folder such as C:\dd from passing the prefix
            // test for C:\d.
            string basePath = Path.GetFullPath(folder + @"\");
            string fullPath = Path.GetFullPath(folder + @"\" + fileName);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 字符串格式处理
        /// </summary>
        /// <param name="strElementName"></param>
        public static string ConvertElement(string strElementName)
        {
            // elementName is always empty when it is tested, so the input name is returned
            // unchanged for every element WriteMainData writes.
            string elementName = "";

            if (elementName == "")
                elementName = strElementName;

            return elementName;

        }
        /// <summary>
        /// One flat tree entry. text is the key that children's parenttext points to, nodetxt is
        /// the label shown, parenttext is null only for the root, and path is a split file name or
        /// null when the content comes from the main file.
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
