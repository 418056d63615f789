/*
 * Splits a source XML export into a working folder, builds a navigation tree of bill items from
 * it, pulls out the XML fragment behind a chosen tree node, renders that fragment through an
 * embedded XSLT template, and counts keyword hits across the tree. LoadBillTree first runs
 * FileSplit, which copies the export into chapterTwo/tyqd.xml and writes each children or object
 * subtree as its own file under ts/. It then parses tyqd.xml, where AddTreeXmlNodes flattens the
 * document into treexml rows linked by parenttext, and GetTreeByQdxm and GetTreechildrens nest
 * those rows into TreeNode objects. The isSpecialFormat flag is set while a file loads and is read
 * by AddTreeXmlNodes, so LoadBillTreeFromFile has to run before the rows are built. The preview
 * methods fetch content through the three-argument GetLeafnodecontent and reshape it before the
 * transform, and GetSearchFile recurses over the tree, calling those previews and storing counts
 * on each node.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;
using System.Security;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using FileVerification.Business.BillData.Model;
using FileVerification.Common;
using StringResources;

namespace FileVerification.Business.BillData
{
    /// <summary>
    /// Holds one piece of instance state, isSpecialFormat; the splitting, file-naming and copying
    /// helpers are static and need no instance.
    /// </summary>
    public class BillTreeHelper
    {

        /// <summary>
        /// Set to true when the loaded document's root element is GLZRZ, and nothing on this
        /// instance sets it back to false, so later loads on the same instance keep the extra rows
        /// that AddTreeXmlNodes adds in that mode.
        /// </summary>
        private bool isSpecialFormat = false;

        /// <summary>
        /// 获取清单树
        /// </summary>
        public void LoadBillTree()
        {
            // Both paths come from Reflection: the export file to split and the QD directory that
            // receives the chapterTwo working folder.
            string srcName = Reflection.GetXmlPath();
            string dstPath = Reflection.GetQdDirPath();
            // FileSplit deletes chapterTwo and recreates it before writing, so files split on an
            // earlier run are lost on each call.
            FileSplit(srcName, dstPath + @"\chapterTwo");
            // This path has to match the tyqd.xml that FileSplit writes into its destination
            // folder, which is the QD directory plus chapterTwo.
            string path = Reflection.GetQdDirPath()+@"\chapterTwo\tyqd.xml";
            LoadBillTreeFromFile(path);
        }
        /// <summary>
        /// 解析Xml文件获取清单树
        /// </summary>
        /// <param name="path"></param>
        public Model.TreeNode LoadBillTreeFromFile(string path)
        {
            // The document is loaded first only to check its root name, because XDocument.Element
            // returns the root element only when its name matches.
            var doc = XDocument.Load(path);
            // A GLZRZ root switches on the extra special-format rows in AddTreeXmlNodes.
            if (doc.Element("GLZRZ") != null)
            {
                isSpecialFormat = true;
            }
            //获得该节点的对象
            XElement xml = XElement.Load(path);
            // The flag has to be set before this call because AddTreeXmlNodes reads it while it
            // builds the flat row list that GetTreeByQdxm then nests.
            return GetTreeByQdxm(AddTreeXmlNodes(xml));
        }

        /// <summary>
        /// 通过清单项目获取清单树型结构
        /// </summary>
        /// <param name="treexmls"></param>
        /// <returns></returns>
        public Model.TreeNode GetTreeByQdxm(List<treexml> treexmls)
        {
             // The root row is the first one with no parenttext, and AddTreeXmlNodes gives that
             // only to the 封面 row. If a list has no such row, treesitem is null and the next
             // assignments throw NullReferenceException.
             var treesitem = treexmls.FirstOrDefault(p => p.parenttext == null);
            TreeNode tree = new TreeNode();
            // An id of 1 marks the root. GetSearchFile checks for it so that the root is searched
            // even though it has children.
            tree.id = 1;
            tree.nodevalue = treesitem.text;
            tree.text = treesitem.nodetxt;
            tree.path = treesitem.path;
            // The whole tree is built by recursion from the root, matching each row's parenttext
            // against a node's nodevalue, which holds the row's text.
            tree.nodes = GetTreechildrens(treexmls, tree);
            return tree;
        }

        /// <summary>
        ///    通过清单的父节点自动解析子节点
        /// </summary>
        /// <param name="treexmls"></param>
        /// <param name="treeparent"></param>
        /// <returns></returns>
        public List<Model.TreeNode> GetTreechildrens(List<treexml> treexmls, Model.TreeNode treeparent)
        {
            // Children are found by value: every row whose parenttext equals this node's
            // nodevalue. Rows that share a text value therefore receive the same children.
            if (treexmls.Where(a => a.parenttext == treeparent.nodevalue).Count() <= 0)
            {
                // A leaf gets null rather than an empty list. GetLeafnodes, GetSearchFile and the
                // nested calls all test nodes == null to detect a leaf.
                return null;
            }
            else
            {
                List<Model.TreeNode> treenodes = new List<Model.TreeNode>();
                int i = 1;
                foreach (var item in treexmls.Where(a => a.parenttext == treeparent.nodevalue))
                {
                    Model.TreeNode treechild = new Model.TreeNode();
                    // Siblings share the same id, which is derived from the parent: root 1 gives
                    // children 20, grandchildren 210, then 2110. The id is a depth marker, not a
                    // unique key.
                    treechild.id = treeparent.id * 10 + 10;
                    treechild.nodevalue = item.text;
                    treechild.text = item.nodetxt;
                    treechild.path = item.path;
                    // Recursion goes depth-first in list order, so sibling order in the tree
                    // follows the order in which AddTreeXmlNodes appended the rows.
                    treechild.nodes = GetTreechildrens(treexmls, treechild);

                    i++;
                    treenodes.Add(treechild);
                }
                return treenodes;
            }
        }

        //获取最后一层节点
        public List<treexml> GetLeafnodes(Model.TreeNode treeparent)
        {
            // Collects every leaf below the given node depth-first and turns each TreeNode back
            // into a treexml (nodevalue to text, text to nodetxt, path kept). The starting node is
            // never included.
            List<treexml> txexmls = new List<treexml>();
            // A node with no children yields an empty list, not a list holding the node itself.
            if (treeparent.nodes == null)
            {
                return txexmls;
            }
            else
            {
                foreach (var item in treeparent.nodes)
                {
                    // Leaves are copied out; inner nodes are walked so that their own leaves are
                    // appended in place, which keeps document order.
                    if (item.nodes == null)
                    {
                        treexml txexml = new treexml();
                        txexml.text = item.nodevalue;
                        txexml.path = item.path;
                        txexml.nodetxt = item.text;
                        txexmls.Add(txexml);
                    }
                    else
                    {
                        txexmls.AddRange(GetLeafnodes(item));
                    }
                }
                return txexmls;
            }
        }

        /// <summary>
        /// 获取文件内容
        /// </summary>
        /// <param name="treexml"></param>
        public string GetLeafnodecontent(treexml treexml)
        {
            // Returns the XML text behind a tree row. A row with a path is read from that file
            // under the QD directory; otherwise the element is located inside tyqd.xml from the
            // row's text.
            string qdDirPath = Reflection.GetQdDirPath();
            // A path takes priority, and text is not examined in that case. Paths come from
            // AddFbfxNodes, for example "1_2_3.xml".
            if (treexml.path != null)
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(qdDirPath + @"\"+treexml.path);
                return xmlDoc.OuterXml;
            }
            // The fallback always reads the split copy, then narrows to GCSJ/GF2005, the parent of
            // every element this method resolves.
            var xml = XElement.Load(Reflection.GetQdDirPath() + @"\chapterTwo\tyqd.xml");
            xml = xml.Element("GCSJ").Element("GF2005");//找到父节点
            string nodeval = "";
            string nodeChildval = "";
            // A dashed text carries an element name plus a child name. For "A-B-C_1", nodes is
            // "A-B-C", nodeval is "A-" plus the second dash segment of the whole text, "B", which
            // gives "A-B", and nodeChildval is "C". Fewer than three dash segments before the
            // underscore throw IndexOutOfRangeException.
            if (treexml.text.Contains("-"))
            {
                var nodes = treexml.text.Split('_')[0];
                nodeval = nodes.Split('-')[0] + "-" + treexml.text.Split('-')[1];
                nodeChildval = nodes.Split('-')[2];
            }
            else
            {
                // Without a dash, the element name is the text before the first underscore, so
                // "GDZYJS_3" resolves to the element GDZYJS and there is no child step.
                nodeval = treexml.text.Split('_')[0];
                nodeChildval = "";
            }
            // The branches are tested in order GLZRZ, GDZYJS, FBFX, so a text holding more than
            // one of these takes the first. A missing element makes Element return null and
            // ToString throw NullReferenceException.
            if (treexml.text.Contains(@"GLZRZ")){
                if (string.IsNullOrEmpty(nodeChildval))
                {
                    return xml.Element(nodeval).ToString();
                }
                else
                {
                    return xml.Element(nodeval).Element(nodeChildval).ToString();
                }
            }
            else if (treexml.text.Contains("GDZYJS"))
            {
                // The second underscore segment is a zero-based position in the list of GDZYJS
                // elements, not a match on their XH value: "GDZYJS_2" picks the third GDZYJS.
                int index = Convert.ToInt32(treexml.text.Split('_')[1]);
                var xmlChild = xml.Elements("GDZYJS").ToList()[index];
                if (string.IsNullOrEmpty(nodeChildval))
                {
                    return xmlChild.Element(nodeval).ToString();
                }
                else
                {
                    return xmlChild.Element(nodeval).Element(nodeChildval).ToString();
                }
            }
            else if (treexml.text.Contains("FBFX"))
            {
                // FBFX texts carry two positions, the GDZYJS index and the DYSYJS index below it,
                // both zero-based. "FBFX_0_1" reaches the second DYSYJS of the first GDZYJS.
                int index = Convert.ToInt32(treexml.text.Split('_')[1]); var indexdanyuan = Convert.ToInt32(treexml.text.Split('_')[2]);
                var danyuanjsgl = xml.Elements("GDZYJS").ToList()[index].Elements("DYSYJS").ToList()[indexdanyuan];
                if (string.IsNullOrEmpty(nodeChildval))
                {
                    return danyuanjsgl.Element(nodeval).ToString();
                }
                else
                {
                    return danyuanjsgl.Element(nodeval).Element(nodeChildval).ToString();
                }

            }
            else
            {
                // Texts matching none of the three keywords produce an empty string, which callers
                // that parse the result with LoadXml reject.
                return "";
            }
        }

        /// <summary>
        /// Resolves preview content relative to subpath. A non-empty path names a file to load
        /// whole; otherwise nodetreetext picks an element in chapterTwo/tyqd.xml below
        /// SGZZDWZLB/SGZZDW, using 1-based XPath positions taken from its underscore segments.
        /// </summary>
        public string GetLeafnodecontent(string subpath, string path, string nodetreetext)
        {
            // An empty or null path falls through to the tyqd.xml lookup. FbfxqDFilePreView and
            // GetSearchFile pass "" as text together with a path.
            if (!string.IsNullOrEmpty(path))
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(System.IO.Path.Combine(subpath, path));
                return xmlDoc.OuterXml;
            }
            // Path.Combine adds chapterTwo/tyqd.xml to whatever folder the caller supplies as
            // subpath.
            var xml = XElement.Load(System.IO.Path.Combine(subpath, "chapterTwo/tyqd.xml"));
            // Text carrying none of the six markers returns the entire split document. An empty
            // text, for example, yields all of tyqd.xml.
            if (!nodetreetext.Contains("SGZZDWZLB") && !nodetreetext.Contains("-") && !nodetreetext.Contains("GDZYJS") && !nodetreetext.Contains("DGCFBFXS") && !nodetreetext.Contains("FBFX") && !nodetreetext.Contains("GLZRZ"))
            {
                return xml.ToString();
            }
            // The remaining lookups start from SGZZDWZLB/SGZZDW. If either element is missing,
            // Element returns null and the call chain throws.
            xml = xml.Element("SGZZDWZLB").Element("SGZZDW"); //找到父节点
            // An XmlDocument copy is made so that the GLZRZ branch can use SelectSingleNode paths
            // rooted at SGZZDW.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml.ToString());
            string nodeval = "";
            string nodeChildval = "";
            // The element name is the part before the first underscore: "FBFX_2_1" gives "FBFX",
            // and "GDZYJS_3" gives "GDZYJS".
            nodeval = nodetreetext.Split('_')[0];
            nodeChildval = "";
            // Order of the tests decides the branch: GLZRZ first, then GDZYJS, then FBFX. A text
            // that also contains SGZZDW takes the inner SGZZDW path in each branch.
            if (nodetreetext.Contains("GLZRZ"))
            {

                if (nodetreetext.Contains("SGZZDW"))
                {
                    // Returns the SGZDZYS child of SGZZDW as an XML string. SelectSingleNode
                    // returns null when it is absent, and reading OuterXml then throws.
                    return doc.SelectSingleNode("SGZZDW/SGZDZYS").OuterXml.ToString();
                }
                else
                {
                    if (string.IsNullOrEmpty(nodeChildval))
                    {
                        return xml.Element(nodeval).ToString();
                    }
                    else
                    {
                        return xml.Element(nodeval).Element(nodeChildval).ToString();
                    }
                }
            }
            else if (nodetreetext.Contains("GDZYJS"))
            {
                if (nodetreetext.Contains("SGZZDW"))
                {
                    // The second underscore segment is placed inside an XPath predicate, so a
                    // numeric value selects by 1-based position. "x_2_1" selects the second
                    // GDZYJS, unlike the zero-based list indexing in the other overload.
                    var xh = nodetreetext.Split('_')[1];
                    var indexdanyuan = nodetreetext.Split('_')[2];
                    // A missing GDZYJS at that position makes XPathSelectElement return null, and
                    // the chained call then throws NullReferenceException.
                    var danyuanjs = xml.XPathSelectElement("./GDZYJS[" + xh + "]").XPathSelectElement(StringTable.qXxbNQTWdV(266200)).ToString();
                    return danyuanjs;
                }
                else
                {
                    var xh = nodetreetext.Split('_')[1];
                    // xmlChild is a GDZYJS directly under SGZZDW, so its Parent is SGZZDW. The
                    // positional lookup therefore only confirms that the GDZYJS exists; an
                    // out-of-range position throws on Parent.
                    var xmlChild = xml.XPathSelectElement("./GDZYJS[" + xh + "]");
                    if (string.IsNullOrEmpty(nodeChildval))
                    {
                        // The element named by the text prefix is taken from SGZZDW, the same
                        // level as the GDZYJS elements.
                        return xmlChild.Parent.Element(nodeval).ToString();
                    }
                    else
                    {
                        return xmlChild.Parent.Element(nodeval).Element(nodeChildval).ToString();
                    }
                }
            }
            else if (nodetreetext.Contains("FBFX"))
            {
                if (nodetreetext.Contains("SGZZDW"))
                {
                    var xh = nodetreetext.Split('_')[1];
                    var indexdanyuan = nodetreetext.Split('_')[2];
                    // Walks GDZYJS[xh], then DYSYJS[indexdanyuan], then its FBFX child, all
                    // 1-based. For "FBFX_SGZZDW_1_2"-style texts the segments are read by
                    // position, so the number of underscores before the indexes matters.
                    var danyuanjsgl = xml.XPathSelectElement("./GDZYJS[" + xh + "]").XPathSelectElement("./DYSYJS[" + indexdanyuan + "]").XPathSelectElement("./FBFX").ToString();
                    return danyuanjsgl;
                }
                else
                {
                    var xh = nodetreetext.Split('_')[1];
                    var indexdanyuan = nodetreetext.Split('_')[2];
                    // Here xmlChild is the DYSYJS, so xmlChild.Parent is the enclosing GDZYJS, and
                    // the named element is looked up there.
                    var xmlChild = xml.XPathSelectElement("./GDZYJS[" + xh + "]").XPathSelectElement("./DYSYJS[" + indexdanyuan + "]");
                    if (string.IsNullOrEmpty(nodeChildval))
                    {
                        return xmlChild.Parent.Element(nodeval).ToString();
                    }
                    else
                    {
                        return xmlChild.Parent.Element(nodeval).Element(nodeChildval).ToString();
                    }
                }

            }
            else
            {
                // Texts with a marker but none of GLZRZ, GDZYJS or FBFX end here, for example text
                // that only contains a dash.
                return "";
            }
        }
        /// <summary>
        /// Returns the outer XML of the last element of a chosen name whose most recently seen
        /// SNCODE, UNCODE and PNCODE text values equal the given codes. DataType and which codes
        /// are empty decide the element name; any other DataType leaves the name empty, so nothing
        /// matches and "" is returned.
        /// </summary>
        public static string GetChildNode(XmlDocument xlmdoc, string SnCode, string UnCode, string PnCode, string DataType)
        {
            string result = "";
            string nodeName = "";
            string SnCodeValue = "";
            string UnCodeValue = "";
            string PnCodeValue = "";
            string sPathChildNodes = "";
            //数据类型：1表示分部分项及重大工程，2表示单价措施，3表示其他。
            if (DataType == "1")
            {
                if (PnCode == "")
                {
                    sPathChildNodes = "FBFX";
                }
                else
                {
                    sPathChildNodes = "DGCFBFXS";
                }
            }
            // Type "2" depends on SnCode and UnCode: empty SnCode gives DJCS, SnCode without
            // UnCode gives SBWZLB, and both gives JYFWSBWZLB. An empty SnCode with a non-empty
            // UnCode also gives DJCS.
            if (DataType == "2")
            {
                if (SnCode == "")
                {
                    sPathChildNodes = "DJCS";
                }
                if (SnCode != "" && UnCode == "")
                {
                    sPathChildNodes = "SBWZLB";
                }
                if (SnCode != "" && UnCode != "")
                {
                    sPathChildNodes = "JYFWSBWZLB";
                }
            }
            // Type "3" looks for GCJWZLB in three of the four combinations. An empty SnCode with a
            // non-empty UnCode matches no test, so the name stays "" and the result is "".
            if (DataType == "3")
            {
                if (SnCode == "" && UnCode == "")
                {
                    sPathChildNodes = "GCJWZLB";
                }
                if (SnCode != "" && UnCode == "")
                {
                    sPathChildNodes = "GCJWZLB";
                }
                if (SnCode != "" && UnCode != "")
                {
                    sPathChildNodes = "GCJWZLB";
                }
            }

            // The document is serialized and read again as a forward-only stream so that the code
            // values can be tracked in document order. Setting XmlResolver to null stops external
            // DTDs and entities from being fetched.
            XmlTextReader reader = new XmlTextReader(new StringReader(xlmdoc.OuterXml));
            reader.XmlResolver = null;

            while (reader.Read())
            {
                // nodeName keeps the name of the last element start seen, so each text node is
                // credited to that element.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    nodeName = reader.LocalName;
                }

                // The tracked values hold the latest code text. Matching compares them with exact,
                // case-sensitive string equality.
                if (reader.NodeType == XmlNodeType.Text && nodeName == "SNCODE")
                {
                    SnCodeValue = reader.Value;
                }

                if (reader.NodeType == XmlNodeType.Text && nodeName == "UNCODE")
                {
                    UnCodeValue = reader.Value;
                }

                if (reader.NodeType == XmlNodeType.Text && nodeName == "PNCODE")
                {
                    PnCodeValue = reader.Value;
                }

                //遇到下一个元素时停止当前判断
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "DYSYJS")
                {
                    // Closing tags reset codes to "": DYSYJS clears SnCode, DGCFBFXS clears UnCode
                    // and PnCode, and FBFX clears PnCode. Codes therefore match only while the
                    // reader is still inside the element that set them.
                    SnCodeValue = "";
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "DGCFBFXS")
                {
                    UnCodeValue = "";
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "FBFX")
                {
                    PnCodeValue = "";
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "DGCFBFXS")
                {
                    PnCodeValue = "";
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "FBFX")
                {
                    PnCodeValue = "";
                }

                // The tracked codes start as "", so a call with all-empty codes can match target
                // elements that appear before any code element.
                if (SnCodeValue == SnCode && UnCodeValue == UnCode && PnCodeValue == PnCode && reader.NodeType == XmlNodeType.Element && nodeName == sPathChildNodes)
                {
                    // ReadOuterXml consumes the whole matched element, so matches nested inside it
                    // are not visited. A later match overwrites result, which means the last match
                    // wins.
                    result = reader.ReadOuterXml();
                }
            }
            return result;
        }

        /// <summary>
        /// 添加清单项目
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <returns></returns>
        public List<treexml> AddTreeXmlNodes(XElement xmlElement)
        {
            // Builds the flat row list the tree is made from. text is the lookup key, parenttext
            // points at a parent's text, and nodetxt is the label shown. The rows depend on
            // GCSJ/GF2005 and on the XH, GDZYMC and DYGCMC values below it.
            var treexmls = new List<treexml>();
            XmlDocument doc = new XmlDocument();
            // The root row is the only one without parenttext, and GetTreeByQdxm finds it by that.
            // A missing DWGCMC makes Element return null and the whole build throw.
            treexmls.Add(new treexml() { nodetxt = xmlElement.Element("GCSJ").Element("GF2005").Element("DWGCMC").Value, text = "封面" });
            // Fixed scaffold rows under the root. 签认单 is used as the text of two rows with
            // different parents, GLZRZ and GDZYJS.
            treexmls.Add(new treexml() { nodetxt = "项目目录", text = "项目目录", parenttext = "封面" });
            treexmls.Add(new treexml() { nodetxt = "工程简介及主要做法", text = "简介", parenttext = "项目目录" });
            treexmls.Add(new treexml() { nodetxt = "编制说明", text = "说明", parenttext = "封面" });
            treexmls.Add(new treexml() { nodetxt = "GLZRZ", text = "GLZRZ", parenttext = "封面" });
            treexmls.Add(new treexml() { nodetxt = "项目目录", text = "签认单", parenttext = "GLZRZ" });
            treexmls.Add(new treexml() { nodetxt = "GDZYJS", text = "GDZYJS", parenttext = "封面" });
            treexmls.Add(new treexml() { nodetxt = "项目目录", text = "签认单", parenttext = "GDZYJS" });
            treexmls.Add(new treexml() { nodetxt = "GCJWZLB", text = "GCJWZLB", parenttext = "封面" });
            // Special-format rows are added only after a GLZRZ root was detected by
            // LoadBillTreeFromFile on this instance.
            if (isSpecialFormat)
            {
                doc.LoadXml(xmlElement.ToString());
                // A relative XPath on an XmlDocument is evaluated from the document node, so this
                // test looks at the root element's own name.
                if (doc.SelectSingleNode("GCJWZLB") != null)
                {
                    treexmls.Add(new treexml() { nodetxt = "GCJWZLB", text = "工程技术文件封面", parenttext = "GLZRZ" });
                }
            }
            // The special format also gets an FBFX group under the root, with a single total-table
            // row under it.
            if (isSpecialFormat)
            {
                treexmls.Add(new treexml() { nodetxt = "FBFX", text = "FBFX", parenttext = "封面" });
                treexmls.Add(new treexml() { nodetxt = "项目目录", text = "分部分项工程量清单总价表", parenttext = "FBFX" });
            }
            // Each GDZYJS adds one row to each top-level group, keyed by its XH text. XH "1"
            // yields GDZYJS_1, DYJS_1, GLZRZ_1, guize_1, DLDZ_1 and FBFX_1.
            foreach (var xml in xmlElement.Element("GCSJ").Element("GF2005").Elements("GDZYJS"))
            {
                // XH is used as text, not parsed, so a duplicated XH gives duplicate keys, and
                // those rows then share children.
                var indexXh = xml.Element("XH").Value;

                treexmls.Add(new treexml() { nodetxt = xml.Element("GDZYMC").Value, text = "GDZYJS_" + indexXh, parenttext = "项目目录" });
                treexmls.Add(new treexml() { nodetxt = xml.Element("GDZYMC").Value, text = "DYJS_" + indexXh, parenttext = "说明" });
                treexmls.Add(new treexml() { nodetxt = xml.Element("GDZYMC").Value, text = "GLZRZ_" + indexXh, parenttext = "GLZRZ" });
                // guize_x hangs under GLZRZ_x, which in turn hangs under the fixed GLZRZ row.
                treexmls.Add(new treexml() { nodetxt = "分部分项工程量清单总价表", text = "guize_" + indexXh, parenttext = "GLZRZ_" + indexXh });
                if (isSpecialFormat)
                {
                    doc.LoadXml(xml.ToString());
                    if (doc.SelectSingleNode("FBFX") != null)
                    {
                        treexml dwgcfbfxsitem = new treexml() { nodetxt = "GCJWZLB", text = "DWGCFBFXS_" + indexXh, parenttext = "guize_" + indexXh + "_" + xml };
                        treexmls.Add(dwgcfbfxsitem);
                    }
                }
                // The DLDZ_x row and its FBFX_x child give the GDZYJS group its second level.
                treexmls.Add(new treexml() { nodetxt = xml.Element("GDZYMC").Value, text = "DLDZ_" + indexXh, parenttext = "GDZYJS" });
                treexmls.Add(new treexml() { nodetxt = "分部分项工程量清单总价表", text = "FBFX_" + indexXh, parenttext = "DLDZ_" + indexXh });

                // Each DYSYJS inside a GDZYJS adds rows keyed by both indexes. GDZYJS XH "1" with
                // DYSYJS XH "2" yields DYSYJS_1_2, FBFX_1_2 and DGCYSB_1_2.
                foreach (var item in xml.Elements("DYSYJS"))
                {
                    var indexdanyuan = item.Element("XH").Value;
                    treexmls.Add(new treexml() { nodetxt = item.Element("DYGCMC").Value, text = "DYSYJS_" + indexXh + "_" + indexdanyuan, parenttext = "GDZYJS_" + indexXh });
                    // fbfxitem is kept in a variable because AddFbfxNodes links its file rows to
                    // this row's text.
                    treexml fbfxitem = new treexml() { nodetxt = item.Element("DYGCMC").Value, text = "FBFX_" + indexXh + "_" + indexdanyuan, parenttext = "DYJS_" + indexXh };
                    treexmls.Add(fbfxitem);
                    // File rows are taken from the DYSYJS element's 说明 child, with path prefix
                    // "1_2" for the example above. A DYSYJS without that child throws inside
                    // AddFbfxNodes.
                    AddFbfxNodes(treexmls, fbfxitem, item, indexXh + "_" + indexdanyuan, "说明");
                    treexmls.Add(new treexml() { nodetxt = item.Element("DYGCMC").Value, text = "DGCYSB_" + indexXh + "_" + indexdanyuan, parenttext = "GLZRZ_" + indexXh });
                    treexmls.Add(new treexml() { nodetxt = item.Element("DYGCMC").Value, text = StringTable.qXxbNQTWdV(266884) + indexXh + "_" + indexdanyuan, parenttext = "FBFX_" + indexXh });

                    // Same root-name test as above, this time on a copy of the DYSYJS element, so
                    // it checks whether that element itself is named DGCFBFXS.
                    if (isSpecialFormat)
                    {
                        doc.LoadXml(item.ToString());
                        if (doc.SelectSingleNode("DGCFBFXS") != null)
                        {
                            treexml dgcfbfxsitem = new treexml() { nodetxt = "GCJWZLB", text = "DGCFBFXS_" + indexXh + "_" + indexdanyuan, parenttext = "DGCYSB_" + indexXh + "_" + indexdanyuan };
                            treexmls.Add(dgcfbfxsitem);
                        }
                    }
                }
            }
            // Row order here becomes sibling order in the tree, because GetTreechildrens walks the
            // list in sequence.
            return treexmls;
        }

        //分部分项
        public void AddFbfxNodes(List<treexml> treexmls, treexml dwgcfbfxs, XElement xmlElement, string path, string text)
        {

            // Adds one leaf row per FBFX under the given child of xmlElement. Every row gets the
            // text FBFX and the display name FBFXMC, so these rows differ only in their path.
            foreach (var xml in xmlElement.Element(text).Elements("FBFX"))
            {
                // The path is the prefix plus the FBFX XH: prefix "1_2" with XH "3" gives
                // "1_2_3.xml". GetLeafnodecontent later loads that file name relative to its
                // folder.
                treexmls.Add(new treexml() { nodetxt = xml.Element("FBFXMC").Value, text = "FBFX", parenttext = dwgcfbfxs.text, path = path + "_" + xml.Element("XH").Value + ".xml" });
            }
        }

        //单位及建筑
        public void AddDlbjs(List<treexml> treexmls, treexml dqcs, XElement xmlElement, string path, string text)
        {
            // Adds one row per DWJZGC found under the named child, then DWJZGCS, labelled with
            // DWJZGCMC and linked to dqcs.text. A missing intermediate element throws
            // NullReferenceException.
            foreach (var xml in xmlElement.Element(text).Element("DWJZGCS").Elements("DWJZGC"))
            {
                treexmls.Add(new treexml() { nodetxt = xml.Element("DWJZGCMC").Value, text = "DWJZGC", parenttext = dqcs.text });
            }
        }

        //单价措施
        public void AddDjcs(List<treexml> treexmls, treexml dqcs, XElement xmlElement, string path, string text)
        {
        }

        /// <summary>
        /// 文件拆分
        /// </summary>
        /// <param name="srcName"></param>
        /// <param name="dstPath"></param>
        /// <returns></returns>
        public static bool FileSplit(string srcName, string dstPath)
        {
            // Produces dstPath/tyqd.xml, a copy of the source with list elements dropped, and
            // writes each children or object subtree, list elements included, to its own file
            // under dstPath/ts/. Any existing dstPath is deleted recursively first.
            if (Directory.Exists(dstPath))
            {
                Directory.Delete(dstPath, true);
            }
            // ts/ is created up front because WriteBillData and GetBillDataFilePath resolve every
            // bill file inside it.
            Directory.CreateDirectory(dstPath);
            Directory.CreateDirectory(dstPath + @"/ts/");

            // mainElement is the name of the last element start read by the outer loop, and text
            // nodes are credited to it.
            string mainElement = "";
            // type_id holds the text of a KJLBZ element, billid holds the text of a type_id
            // element, and billCode holds the text of a children element inside the current
            // subtree. The names are used as they stand.
            string type_id = "";
            string billid = "";
            string billCode = "";
            string subElement = "";
            string xmlstr = "";
            //XML 文档读取器
            StreamReader sr = new StreamReader(srcName, Encoding.GetEncoding("UTF-8"));
            //XMLTextWriter:一个快速，非缓存仅向前访问的类，该类生成符合W3C可扩展标记语言（XML）1.0规范的流或XML数据文件。
            StreamWriter sm = new StreamWriter(dstPath + @"\tyqd.xml", false, Encoding.GetEncoding("UTF-8"));
            // The reader streams the source and the writer produces tyqd.xml node by node through
            // WriteMainData.
            XmlTextReader reader = new XmlTextReader(sr);
            XmlTextWriter writer = new XmlTextWriter(sm);
            // External DTDs and entities in the source are not resolved.
            reader.XmlResolver = null;
            try
            {
                // Output is indented with two spaces.
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 2;
                writer.IndentChar = ' ';
                reader.ResetState();
                while (reader.Read())
                {
                    // Element starts get extra elements written before them: a KJLBZ before each
                    // type_id, and a KJLBZ plus a type_id before each children, filled with the
                    // values captured so far.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        mainElement = reader.LocalName;
                        if (mainElement == "type_id")
                        {
                            writer.WriteElementString("KJLBZ", type_id);
                        }
                        if (mainElement == "children")
                        {
                            writer.WriteElementString("KJLBZ", type_id);
                            writer.WriteElementString("type_id", billid);
                        }
                    }
                    // Text is captured only for the element that started last, so a KJLBZ value is
                    // recorded only when its text follows the start tag with no other element in
                    // between.
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        if (mainElement == "KJLBZ")
                        {
                            type_id = reader.Value;
                        }
                        if (mainElement == "type_id")
                        {
                            billid = reader.Value;
                        }
                    }

                    //遇到下一个元素时停止当前判断
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        // Values are cleared at their closing tag. A type_id or children element
                        // therefore sees a KJLBZ value only if it starts before that KJLBZ closes.
                        if (reader.LocalName == "KJLBZ")
                        {
                            type_id = "";
                        }
                        if (reader.LocalName == "type_id")
                        {
                            billid = "";
                        }

                    }

                    // A children or object element is taken whole. ReadOuterXml moves the outer
                    // reader past it, so its inner nodes are never copied by the else branch
                    // below.
                    if ((reader.NodeType == XmlNodeType.Element && mainElement == "children") || (reader.NodeType == XmlNodeType.Element && mainElement == "object"))
                    {
                        // xmlstr keeps the complete subtree text. It is copied into tyqd.xml by
                        // the inner loop and written unchanged to the bill file.
                        xmlstr = reader.ReadOuterXml();
                        var doc = new XmlDocument();
                        // 创建一个 XmlTextReader 实例来从字符串中读取 XML 数据  
                        XmlTextReader textReader = new XmlTextReader(xmlstr, XmlNodeType.Document, null);
                        // subElement is reset so that a name left from the previous subtree does
                        // not carry into this one.
                        subElement = "";
                        while (textReader.Read())
                        {
                            if (textReader.NodeType == XmlNodeType.Element)
                            {
                                subElement = textReader.LocalName;
                                // A nested children element gets the same KJLBZ and type_id pair
                                // written before it, using the outer values, because the inner
                                // loop does not update type_id or billid.
                                if (subElement == "children")
                                {
                                    writer.WriteElementString("KJLBZ", type_id);
                                    writer.WriteElementString("type_id", billid);
                                }
                            }
                            // list elements are skipped in tyqd.xml. ReadOuterXml on the inner
                            // reader consumes the whole list subtree, so none of its content is
                            // copied here.
                            if (textReader.NodeType== XmlNodeType.Element && subElement=="list")
                            {
                                textReader.ReadOuterXml();
                            }
                            else
                            {
                                // Every other node of the subtree is copied to tyqd.xml.
                                WriteMainData(textReader, writer);
                            }
                           
                            // billCode takes the text of the last children element in the subtree,
                            // and that value names the bill file.
                            if (textReader.NodeType == XmlNodeType.Text)
                            {
                                if (subElement == "children")
                                {
                                    billCode = textReader.Value;
                                }
                            }
                        }
                        // children subtrees get no suffix. WriteBillData then builds names such as
                        // "10_7_3.xml" from type_id "10", billid "7" and billCode "3".
                        string pathprefix = "";
                        if (mainElement == "object")
                        {
                            pathprefix = "chapterTwo/";
                        }
                        // The bill file is overwritten if one with the same name already exists. A
                        // name that resolves outside ts/ makes WriteBillData throw
                        // ArgumentException.
                        WriteBillData(dstPath, xmlstr, type_id, billid, billCode + pathprefix);
                    }
                    else
                    {
                        // Nodes outside children and object elements are copied straight to
                        // tyqd.xml.
                        WriteMainData(reader, writer);
                    }
                }



            }

            finally
            {
                // The finally block closes all readers and writers even when parsing throws, and
                // tyqd.xml is left with whatever had been written up to that point.
                writer.Close();
                reader.Close();

                sr.Close();
                sr.Dispose();

                sm.Close();
                sm.Dispose();
            }
            // The method returns true on every path that finishes; failures surface only as
            // exceptions.
            return true;
        }
        /// <summary>
        /// Copies the reader's current node to the writer. The caller drives Read, so each call
        /// handles exactly one node and leaves the reader positioned for the next Read.
        /// </summary>
        public static void WriteMainData(XmlTextReader srcReader, XmlTextWriter dstWriter)
        {
            // Node types not listed here, such as whitespace, the XML declaration, DOCTYPE and
            // entity references, are not copied.
            switch (srcReader.NodeType)
            {
                // 如果是标记，则转换一下节位名称
                case XmlNodeType.Element:
                    // 如果即将转换的标记是空的,则写入标记后立即关闭
                    if (srcReader.IsEmptyElement)
                    {
                        // An empty element is written as a complete element in one call, because
                        // no EndElement node follows it in the source.
                        dstWriter.WriteElementString(ConvertElement(srcReader.LocalName), srcReader.NamespaceURI, srcReader.Value);
                        break;
                    }

                    string strNameSpaceURI = srcReader.NamespaceURI;
                    // The prefix and namespace are kept, and the element name goes through
                    // ConvertElement. The matching end tag comes later from the EndElement case.
                    dstWriter.WriteStartElement(srcReader.Prefix, ConvertElement(srcReader.LocalName), strNameSpaceURI);

                    // 遍历标记的属性
                    if (srcReader.HasAttributes)
                        for (int attrCounter = srcReader.AttributeCount, attrIndex = 0; attrIndex < attrCounter; attrIndex++)
                        {
                            // 切换即将标记到对应的第attrIndex属性
                            srcReader.MoveToAttribute(attrIndex);

                            // The attribute loop leaves the reader on the last attribute, and the
                            // caller's next Read continues normally from there.
                            string strAttrName = srcReader.Name;
                            string strAttrValue = srcReader.Value;
                            // An attribute whose value equals the element's namespace URI is
                            // skipped, because WriteStartElement already emits that namespace
                            // declaration and writing it again would duplicate it.
                            if (strNameSpaceURI != "" && strNameSpaceURI == strAttrValue)
                                continue;
                            dstWriter.WriteAttributeString(strAttrName, strAttrValue);
                        }

                    break;
                // WriteEndElement closes the most recently opened element, so starts and ends have
                // to stay balanced between calls.
                case XmlNodeType.EndElement:
                    dstWriter.WriteEndElement();
                    break;
                // Text is written with WriteString, which escapes markup characters, while CDATA
                // sections are kept as CDATA.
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
            }
        }

        /// <summary>
        /// Reads forward until the closing list tag, which it consumes before returning. When
        /// isWrite is set, each text node is passed to WriteBillData with the same name arguments,
        /// so each one overwrites the previous file and only the last text remains.
        /// </summary>
        private static void test(string dstPath, XmlTextReader srcReader, string type_id, string billid, string billCode1, bool isWrite)
        {
            // If no closing list tag follows, the loop runs to the end of the reader.
            while (srcReader.Read())
            {
                switch (srcReader.NodeType)
                {
                    case XmlNodeType.Text:
                        if (isWrite)
                        {
                            //写入实际数据
                            WriteBillData(dstPath, srcReader.Value, type_id, billid, billCode1);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (srcReader.LocalName == "list")
                        {
                            return;
                        }
                        break;
                    case XmlNodeType.Element:
                        break;
                }

            }
        }
        /// <summary>
        /// 获取文件内容的清单提取的部分
        /// </summary>
        /// <param name="dstPath"></param>
        /// <param name="dstWriter"></param>
        private static void WriteListData(string dstPath, XmlTextWriter dstWriter, string type_id, string billid, string billCode1)
        {
            // Wraps a bill file's content in a list element. WriteString escapes the content, so
            // any XML stored in the file becomes escaped text rather than child elements.
            dstWriter.WriteStartElement("list");
            // A missing bill file yields "", which writes an empty list element.
            dstWriter.WriteString(ReadBillData(dstPath, type_id, billid, billCode1));
            dstWriter.WriteEndElement();

        }

        /// <summary>
        /// 读取工程量
        /// </summary>
        /// <param name="dstPath"></param>
        /// <param name="dtxmID"></param>
        /// <param name="billDataID"></param>
        /// <param name="billDataCode"></param>
        /// <param name="nameExt"></param>
        /// <returns></returns>
        public static string ReadBillData(string dstPath, string dtxmID, string billDataID, string billDataCode, string nameExt = "")
        {
            // Reads the bill file whose name is built the same way as in WriteBillData and returns
            // its content with the line breaks removed.
            System.Text.StringBuilder strb = new System.Text.StringBuilder();

            // The name is id, id, code plus nameExt and ".xml": "10", "7", "3" with nameExt "_a"
            // gives "10_7_3_a.xml".
            string text = dtxmID + "_" + billDataID + "_" + billDataCode + nameExt + ".xml";
            // A name that resolves outside dstPath/ts/ gives null and is treated like a missing
            // file.
            string filePath = GetBillDataFilePath(dstPath, text);

            //判断该文件是否存在
            if (filePath == null || !File.Exists(filePath))
            {
                // Callers get "" both for missing files and for names that fall outside ts/.
                return "";
            }

            StreamReader sm = new StreamReader(filePath, Encoding.GetEncoding("utf-8"));
            try
            {
                // ReadLine strips line terminators, so lines "a" and "b" come back as "ab".
                string str_Next_Line = sm.ReadLine();
                while (str_Next_Line != null)
                {
                    strb.Append(str_Next_Line);

                    str_Next_Line = sm.ReadLine();
                }

            }
            finally
            {
                sm.Close();
                sm.Dispose();
            }

            return strb.ToString();

        }

        /// <summary>
        /// 写入工程量
        /// </summary>
        /// <param name="dstPath"></param>
        /// <param name="billData"></param>
        /// <param name="dtxmID"></param>
        /// <param name="billDataID"></param>
        /// <param name="billDataCode"></param>
        /// <param name="nameExt"></param>
        public static void WriteBillData(string dstPath, string billData, string dtxmID, string billDataID, string billDataCode, string nameExt = "")
        {
            // Writes billData into dstPath/ts/ under a name built from the three ids and nameExt,
            // replacing any existing file with that name.
            string text = dtxmID + "_" + billDataID + "_" + billDataCode + nameExt + ".xml";
            // For a billDataCode containing a directory part, the path resolves into a subfolder
            // of ts/, which has to already exist for the StreamWriter to open it.
            string filePath = GetBillDataFilePath(dstPath, text);
            // A name that escapes ts/, for example one containing "..\", produces an exception
            // instead of writing elsewhere.
            if (filePath == null)
            {
                throw new ArgumentException("Bill data file name resolves outside the output folder: " + text);
            }

            // append is false, so an existing file is truncated, and the content is written as
            // UTF-8.
            StreamWriter sm = new StreamWriter(filePath, false, Encoding.GetEncoding("utf-8"));
            try
            {
                sm.Write(billData);
            }
            finally
            {
                sm.Close();
                sm.Dispose();
            }

        }

        /// <summary>
        /// Resolves fileName inside dstPath/ts/ and returns null if the normalized result does not
        /// start with that folder.
        /// </summary>
        private static string GetBillDataFilePath(string dstPath, string fileName)
        {
            // GetFullPath keeps the trailing separator, so a sibling folder such as "ts2" cannot
            // pass the prefix test.
            string baseDir = Path.GetFullPath(dstPath + @"/ts/");
            // Normalizing resolves "." and ".." segments: "..\x.xml" becomes dstPath\x.xml, which
            // then fails the check.
            string fullPath = Path.GetFullPath(baseDir + fileName);
            // The comparison ignores case.
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return fullPath;
        }

        /// <summary>
        /// Turns value into an XPath 1.0 string literal for direct insertion into an expression,
        /// choosing quotes according to which quote characters the value contains.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            // With no apostrophe, single quotes are used: "ab" becomes 'ab'.
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }
            // With an apostrophe but no double quote, double quotes are used: a'b becomes "a'b".
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }
            // With both kinds, the value is split at each apostrophe and rejoined with concat:
            // a'b"c becomes concat('a',"'",'b"c').
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// 清单指标转换
        /// </summary>
        /// <param name="strElementName"></param>
        /// <returns></returns>
        public static string ConvertElement(string strElementName)
        {
            // Returns the element name unchanged, including an empty name. WriteMainData passes
            // every copied element name through this method.
            string strRetValue = "";

            if (strRetValue == "")
                strRetValue = strElementName;

            return strRetValue;
        }

        /// <summary>
        /// Fetches a node's content from the split folder and renders it through the embedded
        /// Xsl.Template_13_2.xslt. Substrings in text pick how the XML is reshaped first, and the
        /// tests run in order, so the first matching marker wins.
        /// </summary>
        public string QdFilePreView(string dstPath, string qdPath, string text, string path)
        {

            // GetLeafnodecontent returns "" for some texts, and LoadXml then throws XmlException.
            // GetSearchFile catches that exception only in its last branch.
            var str = GetLeafnodecontent(dstPath, path, text);
            // These markers send the fragment to the template unchanged. Because "ZYJS" is also a
            // substring of "GDZYJS" and "GDZYJSGL", any text containing those takes this branch
            // too.
            if (text.Contains("GLZRZ") || text.Contains("GDZYJS") || text.Contains("ZYJS") || text.Contains("DWYCSM") || text.Contains("DWJZGC") || text.Contains("SGZDZYS") || text.Contains("DLDZDZYS") || text.Contains("GDZYJSGL") || text.Contains("DWJZGCGL") || text.Contains("JXYBZ") || text.Contains("XXBYZ") || text.Contains("GCJWZLB"))
            {
                XmlDocument docsf = new XmlDocument();
                docsf.LoadXml(str);
                XPathNavigator navigatorsf = docsf.CreateNavigator();
                using (StringWriter w = new StringWriter())
                {
                    // The template is loaded from its stream on every call, and the result is
                    // returned as a string.
                    XslTransform xt = new XslTransform();
                    using (Stream stream = CommonHelper.GetXsltStream("Xsl.Template_13_2.xslt"))
                    {
                        using (XmlReader xr = XmlReader.Create(stream))
                        {
                            xt.Load(xr);
                            xt.Transform(navigatorsf, null, w);
                            return w.ToString();
                        }
                    }
                }
            }
            else if (text.Contains("GDZZGC"))
            {
                // GDZZGC content is parsed and then searched for one of three root names.
                XmlDocument docsf = new XmlDocument();
                docsf.LoadXml(str);
                XPathNavigator navigatorsf = docsf.CreateNavigator();
                // The root is looked for in the order DLDZJSD, DWGCJSD, JSD. If none exists,
                // navigatorsf stays null and reading InnerXml throws.
                navigatorsf = docsf.CreateNavigator().SelectSingleNode("DLDZJSD");
                if (navigatorsf == null)
                {
                    navigatorsf = docsf.CreateNavigator().SelectSingleNode("DWGCJSD");
                }
                if (navigatorsf == null)
                {
                    navigatorsf = docsf.CreateNavigator().SelectSingleNode("JSD");
                }
                XmlDocument xmldoc = new XmlDocument();
                // The chosen root's children are re-wrapped in an LDXXCX root, which is the
                // element the template is then applied to.
                xmldoc.LoadXml("<LDXXCX>" + navigatorsf.InnerXml + "</LDXXCX>");
                // Each SGGC found two levels down is lifted one level, into LDXXCX, right after
                // its former parent. For example, LDXXCX/MX with SGGC a and b becomes MX followed
                // by a and then b as children of LDXXCX.
                XmlNode node = xmldoc.SelectSingleNode("LDXXCX/*/SGGC");
                XmlNode retnode = null;
                while (node != null)
                {
                    var parent = node.ParentNode;
                    var grandpa = node.ParentNode.ParentNode;
                    parent.RemoveChild(node);
                    // retnode keeps lifted nodes in their original order: the first one goes after
                    // its old parent and each later one goes after the node lifted before it, as
                    // long as they share the same new parent.
                    if (retnode == null || retnode.ParentNode != grandpa)
                    {
                        retnode = parent;
                    }
                    // The loop ends because each pass removes one grandchild SGGC and the lifted
                    // nodes sit directly under LDXXCX, where the path no longer matches them.
                    grandpa.InsertAfter(node, retnode);
                    retnode = node;
                    node = xmldoc.SelectSingleNode("LDXXCX/*/SGGC");
                }
                // ZJDJF grandchildren are lifted the same way but replaced by new SGGC elements,
                // so the template sees them as SGGC. Only the inner XML carries over.
                node = xmldoc.SelectSingleNode("LDXXCX/*/ZJDJF");
                retnode = null;
                while (node != null)
                {
                    var parent = node.ParentNode;
                    var grandpa = node.ParentNode.ParentNode;
                    parent.RemoveChild(node);
                    if (retnode == null || retnode.ParentNode != grandpa)
                    {
                        retnode = parent;
                    }
                    // The new node takes the name SGGC in the same namespace, and its content is
                    // copied through InnerXml.
                    XmlNode nodene = xmldoc.CreateNode(node.NodeType, "SGGC", node.NamespaceURI);
                    nodene.InnerXml = node.InnerXml;
                    grandpa.InsertAfter(nodene, retnode);
                    retnode = nodene;
                    node = xmldoc.SelectSingleNode("LDXXCX/*/ZJDJF");
                }
                // The transform runs on the reshaped LDXXCX document, not on the original content.
                navigatorsf = xmldoc.CreateNavigator();
                using (StringWriter w = new StringWriter())
                {
                    XslTransform xt = new XslTransform();
                    using (Stream stream = CommonHelper.GetXsltStream("Xsl.Template_13_2.xslt"))
                    {
                        using (XmlReader xr = XmlReader.Create(stream))
                        {
                            xt.Load(xr);
                            xt.Transform(navigatorsf, null, w);
                            return w.ToString();
                        }
                    }
                }
            }
            else if (text.Contains("DWGCGL"))
            {
                XmlDocument docsf = new XmlDocument();
                docsf.LoadXml(str);
                XPathNavigator navigatorsf = docsf.CreateNavigator();
                docsf.CreateNavigator().SelectSingleNode("SBXHCL");
                // DWGCGL content needs an SBXHCL root element; without one, navigatorsf is null
                // and reading InnerXml throws.
                navigatorsf = docsf.CreateNavigator().SelectSingleNode("SBXHCL");
                XmlDocument xmldoc = new XmlDocument();
                // The content of SBXHCL is re-wrapped as DWGCGQD before the transform.
                xmldoc.LoadXml("<DWGCGQD>" + navigatorsf.InnerXml + "</DWGCGQD>");
                navigatorsf = xmldoc.CreateNavigator();
                using (StringWriter w = new StringWriter())
                {
                    XslTransform xt = new XslTransform();
                    using (Stream stream = CommonHelper.GetXsltStream("Xsl.Template_13_2.xslt"))
                    {
                        using (XmlReader xr = XmlReader.Create(stream))
                        {
                            xt.Load(xr);
                            xt.Transform(navigatorsf, null, w);
                            return w.ToString();
                        }
                    }
                }
            }
            else if (text.Contains("JY"))
            {
                XmlDocument docsf = new XmlDocument();
                docsf.LoadXml(str);
                XPathNavigator navigatorsf = docsf.CreateNavigator();
                // The root is tried in the order YDPF, ZYYSJL, GGFYQQD, and whichever is found
                // first is re-wrapped as JYCX. The branch is reached by any text containing "JY"
                // that matched none of the earlier markers.
                navigatorsf = docsf.CreateNavigator().SelectSingleNode("YDPF");
                if (navigatorsf == null)
                {
                    navigatorsf = docsf.CreateNavigator().SelectSingleNode("ZYYSJL");
                }
                if (navigatorsf == null)
                {
                    navigatorsf = docsf.CreateNavigator().SelectSingleNode("GGFYQQD");
                }
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml("<JYCX>" + navigatorsf.InnerXml + "</JYCX>");
                navigatorsf = xmldoc.CreateNavigator();
                using (StringWriter w = new StringWriter())
                {
                    XslTransform xt = new XslTransform();
                    using (Stream stream = CommonHelper.GetXsltStream("Xsl.Template_13_2.xslt"))
                    {
                        using (XmlReader xr = XmlReader.Create(stream))
                        {
                            xt.Load(xr);
                            xt.Transform(navigatorsf, null, w);
                            return w.ToString();
                        }
                    }
                }
            }
            else
            {
                // The default path transforms the content as loaded, apart from removing one SJ
                // element.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(str);
                XPathNavigator navigator = doc.CreateNavigator();
                // If the root is JSD, the first SJ under JSD/MX is deleted; otherwise the same is
                // done under a DWGCJSD root. A missing MX or SJ makes SelectSingleNode return null
                // and the chained call throw.
                if (navigator.SelectSingleNode("JSD") != null)
                {
                    // DeleteSelf on a navigator created from an XmlDocument edits that document,
                    // and the transform below runs on the edited document.
                    navigator.SelectSingleNode("JSD").SelectSingleNode("MX").SelectSingleNode("SJ").DeleteSelf();
                }
                else if (navigator.SelectSingleNode("DWGCJSD") != null)
                {
                    navigator.SelectSingleNode("DWGCJSD").SelectSingleNode("MX").SelectSingleNode("SJ").DeleteSelf();
                }

                using (StringWriter w = new StringWriter())
                {
                    XslTransform xt = new XslTransform();
                    using (Stream stream = CommonHelper.GetXsltStream("Xsl.Template_13_2.xslt"))
                    {
                        using (XmlReader xr = XmlReader.Create(stream))
                        {
                            xt.Load(xr);
                            xt.Transform(navigator, null, w);
                            return w.ToString();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Renders the single CS entry whose GUID child equals csmxGuid, taken from node content
        /// whose root is JSD, DLDZJSD or DWGCJSD. If no entry matches, the whole re-wrapped content
        /// is rendered instead.
        /// </summary>
        public string GetCsMXFilePreView(string dstPath, string path, string text,string csmxGuid)
        {

            // The content comes from path when it is non-empty, otherwise from text, as resolved
            // by the three-argument GetLeafnodecontent.
            var str = GetLeafnodecontent(dstPath, path, text);
            XmlDocument docsf = new XmlDocument();
            docsf.LoadXml(str);
            XPathNavigator navigatorsf = docsf.CreateNavigator();
            // The root is tried in the order JSD, DLDZJSD, DWGCJSD. If none is found, navigatorsf
            // is null and reading InnerXml throws.
            navigatorsf = docsf.CreateNavigator().SelectSingleNode("JSD");
            if (navigatorsf == null)
            {
                navigatorsf = docsf.CreateNavigator().SelectSingleNode("DLDZJSD");
            }
            if (navigatorsf == null)
            {
                navigatorsf = docsf.CreateNavigator().SelectSingleNode("DWGCJSD");
            }
            XmlDocument xmldoc = new XmlDocument();
            // The root's children are re-wrapped in LDXXCX so the CS entries are reachable at
            // LDXXCX/MX/CS.
            xmldoc.LoadXml("<LDXXCX>" + navigatorsf.InnerXml + "</LDXXCX>");
            XmlNode node = xmldoc.SelectSingleNode("LDXXCX/SGGC");
            XmlNode retnode = null;
            while (node != null)
            {
                var parent = node.ParentNode;
                var grandpa = node.ParentNode.ParentNode;
                parent.RemoveChild(node);
                if (retnode == null || retnode.ParentNode != grandpa)
                {
                    retnode = parent;
                }
                grandpa.InsertAfter(node, retnode);
                retnode = node;
                node = xmldoc.SelectSingleNode("LDXXCX/SGGC");
            }
            node = xmldoc.SelectSingleNode("LDXXCX/ZJDJF");
            retnode = null;
            while (node != null)
            {
                var parent = node.ParentNode;
                var grandpa = node.ParentNode.ParentNode;
                parent.RemoveChild(node);
                if (retnode == null || retnode.ParentNode != grandpa)
                {
                    retnode = parent;
                }
                XmlNode nodene = xmldoc.CreateNode(node.NodeType, "SGGC", node.NamespaceURI);
                nodene.InnerXml = node.InnerXml;
                grandpa.InsertAfter(nodene, retnode);
                retnode = nodene;
                node = xmldoc.SelectSingleNode("LDXXCX/ZJDJF");
            }

            navigatorsf = xmldoc.CreateNavigator();
            // Only direct MX/CS children of the wrapped root are checked, and entries without a
            // GUID child are skipped.
            XPathNodeIterator xPathIterators = navigatorsf.Select("LDXXCX/MX/CS");
            foreach (XPathNavigator xPathIterator in xPathIterators)
            {
                var qdxmguid = xPathIterator.SelectSingleNode("GUID");
                // The GUID comparison is exact and case-sensitive, and the loop stops at the first
                // match.
                if (qdxmguid != null && qdxmguid.Value== csmxGuid)
                {
                    xmldoc = new XmlDocument();
                    // The matching CS element's own children become the content of a new LDXXCX
                    // root, and that document is what gets rendered.
                    xmldoc.LoadXml("<LDXXCX>" + xPathIterator.InnerXml + "</LDXXCX>");
                    navigatorsf = xmldoc.CreateNavigator();
                    break;

                }
            }
            using (StringWriter w = new StringWriter())
            {
                XslTransform xt = new XslTransform();
                using (Stream stream = CommonHelper.GetXsltStream("Xsl.Template_13_2.xslt"))
                {
                    using (XmlReader xr = XmlReader.Create(stream))
                    {
                        xt.Load(xr);
                        xt.Transform(navigatorsf, null, w);
                        return w.ToString();
                    }
                }
            }

        }

        /// <summary>
        /// Renders one bill row, or one of its measure entries, selected by XH and optionally by a
        /// GUID. An xh containing a dash goes to GetCsMXFilePreView, with xh passed as the node
        /// text.
        /// </summary>
        public string FbfxqDFilePreView(string dstPath, string path,XElement rootNode, string xh,string qdmxGuid)
        {
            // The dash test comes first, so for dashed values both path and qdmxGuid are passed on
            // to GetCsMXFilePreView.
            if (xh.Contains("-"))
            {
                return GetCsMXFilePreView(dstPath, path, xh,qdmxGuid);

            }
            // With an empty text, content comes from path; if path is empty as well, the whole
            // split tyqd.xml is returned.
            var str = GetLeafnodecontent(dstPath, path, "");
            XmlDocument docsf = new XmlDocument();
            docsf.LoadXml(str);
            // Rows are taken from fbfxs/gcl, or from fbfxs/fbfx when there are no gcl rows.
            XPathNodeIterator xPathIterator = docsf.CreateNavigator().Select("fbfxs/gcl");
            if(xPathIterator.Count<=0)
                xPathIterator = docsf.CreateNavigator().Select("fbfxs/fbfx");
            XPathNavigator pathIterator = null;
            // With a GUID, the row whose XH equals xh is looked up, and then the ms entry inside
            // it whose GUID equals qdmxGuid. That entry's ldxxcx child becomes the rendered
            // document.
            if (!string.IsNullOrEmpty(qdmxGuid))
            {
                foreach (XPathNavigator xPath in xPathIterator)
                {
                    // Rows are compared with exact string equality on XH. The loop does not stop
                    // early, so the last matching row wins, and a row without an XH child throws.
                    if (xPath.SelectSingleNode("XH").Value == xh)
                    {
                        XmlDocument msdoc = new XmlDocument();
                        msdoc.LoadXml("<msdoc>" + xPath.InnerXml + "</msdoc>");
                        pathIterator = msdoc.CreateNavigator();
                        XPathNodeIterator xPathIteratorms = pathIterator.Select("ms");
                        foreach (XPathNavigator pathNavigatoms in xPathIteratorms)
                        {
                        
                            // If the row matches but no ms GUID does, or the matching ms has no
                            // ldxxcx, the rendered document is the row's children wrapped in
                            // msdoc.
                            if (pathNavigatoms.SelectSingleNode("GUID").Value == qdmxGuid)
                            {
                                msdoc = new XmlDocument();

                                // Each matching GUID replaces msdoc with a new empty document
                                // first, and it is filled only when ldxxcx is present.
                                if (pathNavigatoms.SelectSingleNode("ldxxcx") != null)
                                {
                                    msdoc.LoadXml(pathNavigatoms.SelectSingleNode("ldxxcx").OuterXml);
                                    pathIterator = msdoc.CreateNavigator();
                                }
                            }
                        }

                    }
                }

            
                using (StringWriter w = new StringWriter())
                {
                    XslTransform xt = new XslTransform();
                    using (Stream stream = CommonHelper.GetXsltStream("Xsl.Template_13_2.xslt"))
                    {
                        using (XmlReader xr = XmlReader.Create(stream))
                        {
                            xt.Load(xr);
                            xt.Transform(pathIterator, null, w);
                            return w.ToString();
                        }
                    }
                }
            }

            // Without a GUID, the last row whose XH equals xh is rendered with its children
            // wrapped in a CS root.
            foreach (XPathNavigator xPath in xPathIterator)
            {
                if (xPath.SelectSingleNode("XH").Value== xh)
                {
                    XmlDocument msdoc = new XmlDocument();
                    msdoc.LoadXml("<CS>" + xPath.InnerXml+"</CS>");
                    pathIterator = msdoc.CreateNavigator();
                }
            }

            using (StringWriter w = new StringWriter())
            {
                XslTransform xt = new XslTransform();
                using (Stream stream = CommonHelper.GetXsltStream("Xsl.Template_13_2.xslt"))
                {
                    using (XmlReader xr = XmlReader.Create(stream))
                    {
                        xt.Load(xr);
                        xt.Transform(pathIterator, null, w);
                        return w.ToString();
                    }
                }
            }
        }
        /// <summary>
        /// 在清单树中搜索关键词并统计结果
        /// </summary>
        public void GetSearchFile(List<Model.TreeNode> searchFileList, string projectTempPath, string qdPath, List<TreeNode> tree, string keyWord,XName projectName=null)
        {

            // qdPath is a Base64 string of the UTF-8 export file path. It is decoded here, and the
            // original encoded value is still what gets passed to QdFilePreView.
            var qdxmlpath = Encoding.UTF8.GetString(Convert.FromBase64String(qdPath));
            // The split folder is rebuilt from the export path: for an export path "a/b/c.xml" it
            // becomes projectTempPath/a/b/c/chapterTwo.
            var dstPath = System.IO.Path.Combine(projectTempPath, System.IO.Path.GetDirectoryName(qdxmlpath), System.IO.Path.GetFileNameWithoutExtension(qdxmlpath), "chapterTwo");
            // qdbj on the export root decides below which helper reads item files; if the
            // attribute is missing this class reads them.
            XAttribute qdbjXml = XDocument.Load(qdxmlpath).Root?.Attribute("qdbj");
            // Nodes at this level are handled in order, and each one's children are searched by
            // the recursive call at the end of the loop.
            foreach (var item in tree)
            {
                var treeNode = item;
                // Each node starts with an empty tally. Its searchpath and searchcount show only
                // counts collected while this node was processed.
                var dsearch = new Dictionary<string, int>();

                // Only leaves and the root, which alone has id 1, are searched; inner nodes are
                // only descended into.
                if (treeNode.nodes == null || treeNode.id==1)
                {
                    XmlNodeList searchrsnodes = null;
                    // These three node values are searched in their rendered preview output,
                    // matching the keyword inside JSD/MX/SJ.
                    if (treeNode.nodevalue == "GDZYJSGL" || treeNode.nodevalue == "ZYJS" || treeNode.nodevalue == "JSD")
                    {
                        // A null path is passed as "", which makes GetLeafnodecontent resolve the
                        // content from the node value.
                        var str = QdFilePreView(dstPath, qdPath, treeNode.nodevalue, treeNode.path == null ? "" : treeNode.path);

                        var doc = new XmlDocument();

                        doc.LoadXml(str);

                        //搜索节点内容包含关键词的节点
                        searchrsnodes = doc.SelectNodes("JSD/MX/SJ/*[contains(text(), " + ToXPathLiteral(keyWord) + ")]");
                        if (searchrsnodes.Count > 0)
                        {
                            var grsum = 0;
                            foreach (XmlNode node in searchrsnodes)
                            {
                                // Only elements whose children are all text nodes are counted,
                                // which leaves out elements that mix text with child elements.
                                if (!node.OfType<XmlNode>().Any(x => x.NodeType != XmlNodeType.Text))
                                {
                                    // Regex.Escape makes the keyword match literally, and Matches
                                    // counts non-overlapping hits: "ab" in "abcab" counts 2.
                                    grsum += Regex.Matches(node.InnerText, Regex.Escape(keyWord)).Count;
                                }
                            }
                            // The total for this node is stored under the 搜索结果 key. The tally is
                            // fresh here, so Add cannot meet an existing key.
                            dsearch.Add("搜索结果", grsum);
                            // searchFileList is checked by reference. A node already in the list
                            // is updated in place; otherwise its fields are set and it is
                            // appended.
                            var sits = searchFileList.FirstOrDefault(p => p == treeNode);
                            if (sits == null)
                            {
                                // Entries are joined as key, a full-width colon and the value,
                                // with no separator between entries: {搜索结果: 2, X: 1} gives
                                // "搜索结果：2X：1" and a searchcount of 3.
                                treeNode.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                treeNode.searchcount = dsearch.Values.Sum();
                                searchFileList.Add(treeNode);
                            }
                            else
                            {
                                sits.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                sits.searchcount = dsearch.Values.Sum();
                            }
                        }

                        //搜索工程量节点
                        var gclnodes = doc.SelectNodes(StringTable.qXxbNQTWdV(263998));
                        // For JSD, each matched node's trimmed text is treated as a path to a gcl
                        // file; for the other two values it is treated as an XH inside the node's
                        // own bill file.
                        if (gclnodes.Count > 0)
                        {
                            //自定义清单
                            if (treeNode.nodevalue == "JSD")
                            {
                                // The reader used depends on projectName. XName compares with
                                // these strings by implicit conversion, so a null or different
                                // name selects neither reader.
                                foreach (XmlNode node in gclnodes)
                                {
                                    var gclGuid = "";
                                    var txt =node.InnerText.Trim();
                                    // With neither name, gclGuid stays "", and LoadXml below then
                                    // throws XmlException.
                                    if (projectName == "SourceLastXm")
                                    {
                                        var param3 = new BillDataHelper();
                                        gclGuid = param3.GetLeafnodecontent(dstPath, txt, null);
                                    }
                                    if (projectName == "SourceLastPelterix")
                                    {
                                        var zcb = new BillDataTreeHelper();
                                        gclGuid = zcb.GetLeafnodecontent(dstPath, txt, null);
                                    }
                                    var doc2 = new XmlDocument();
                                    doc2.LoadXml(gclGuid);
                                    foreach (XPathNavigator gclnode in doc2.CreateNavigator().Select("fbfxs/gcl"))
                                    {
                                        var result = new XmlDocument();
                                        result.LoadXml(gclnode.OuterXml);
                                        // Only gs formulas under gcl/ms/jsxmgs are searched, and
                                        // each one is counted under a key that names the gcl path
                                        // and the formula kind.
                                        XmlNodeList gsfxs = result.SelectNodes("/gcl/ms/jsxmgs/gs[contains(text(), '" + keyWord + "')]");
                                        int jsgsNum = 0;
                                        foreach (XmlNode gsfx in gsfxs)
                                        {
                                            if (!gsfx.OfType<XmlNode>().Any(x => x.NodeType != XmlNodeType.Text))
                                            {
                                                var xh = "";
                                                // CommonHelper.hasParentNode decides the kind, and
                                                // the first check that succeeds wins: 简化公式 first,
                                                // then 细分公式. Formulas matching neither check are not
                                                // counted.
                                                if (CommonHelper.hasParentNode(gsfx.ParentNode, "ms"))
                                                {
                                                    xh = "工程量GUID_" + txt + "_简化公式";
                                                }
                                                else if (CommonHelper.hasParentNode(gsfx.ParentNode, "jsxmgs"))
                                                {
                                                    xh = "工程量GUID_" + txt + "_细分公式";
                                                }
                                                if (!string.IsNullOrEmpty(xh))
                                                {
                                                    // Counts are added per key, so the same formula kind
                                                    // found in several gs nodes or files accumulates
                                                    // under one entry.
                                                    jsgsNum = Regex.Matches(gsfx.InnerText, keyWord).Count;
                                                    if(dsearch.ContainsKey(xh))
                                                        dsearch[xh]+=jsgsNum;
                                                    else
                                                        dsearch.Add(xh, jsgsNum);
                                                    // The node's summary is rebuilt after every counted
                                                    // formula, so it always reflects the running totals.
                                                    var sits = searchFileList.FirstOrDefault(p => p == treeNode);
                                                    if (sits == null)
                                                    {
                                                        treeNode.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                                        treeNode.searchcount = dsearch.Values.Sum();
                                                        searchFileList.Add(treeNode);
                                                    }
                                                    else
                                                    {
                                                        sits.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                                        sits.searchcount = dsearch.Values.Sum();
                                                    }
                                                }

                                            }
                                        }

                                    }

                                }
                            }
                            else
                            {
                                // A qdbj value of "32" or "319" on the export root selects
                                // BillDataXmlHelper for reading the node's file; any other value,
                                // or a missing attribute, uses a new BillTreeHelper.
                                if (qdbjXml?.Value == "32" || qdbjXml?.Value == "319")
                                {
                                    var res = new BillDataXmlHelper();
                                    var qdmx1 = res.GetLeafnodecontent(dstPath, treeNode.path, "");
                                    doc.LoadXml(qdmx1);
                                }
                                else
                                {
                                    // A new helper is created here, so this instance's
                                    // isSpecialFormat does not affect the read.
                                    var res = new BillTreeHelper();
                                    var qdmx1 = res.GetLeafnodecontent(dstPath, treeNode.path, "");
                                    doc = new XmlDocument();
                                    doc.LoadXml(qdmx1);
                                }
                                var navigator = doc.CreateNavigator();
                                // Rows come from fbfxs/gcl, or from fbfxs/fbfx when there are
                                // none, as in FbfxqDFilePreView.
                                XPathNodeIterator xPathIterator = navigator.Select("fbfxs/gcl");
                                if (xPathIterator.Count <= 0)
                                    xPathIterator = navigator.Select("fbfxs/fbfx");
                                // Each quantity node from the preview is matched against every
                                // row's XH using its trimmed text, so all rows with that XH are
                                // searched.
                                foreach (XmlNode node in gclnodes)
                                {
                                    //查找工程量清单的guid
                                    foreach (XPathNavigator xPath in xPathIterator)
                                    {
                                        var txt = node.InnerText.Trim();
                                        if (xPath.SelectSingleNode("XH").Value == txt)
                                        {
                                            var result = new XmlDocument();
                                            // The row's children are wrapped in msdoc so the
                                            // formula path can start at /msdoc/ms.
                                            result.LoadXml("<msdoc>" + xPath.InnerXml + "</msdoc>");
                                            XmlNodeList  gsfxs = result.SelectNodes("/msdoc/ms/jsxmgs/gs[contains(text(), '" + keyWord + "')]");
                                            int jsgsNum=0;
                                            foreach (XmlNode gsfx in gsfxs)
                                            {
                                                if(!gsfx.OfType<XmlNode>().Any(x => x.NodeType != XmlNodeType.Text))
                                                {
                                                    var xh = "";
                                                    // Kinds are tested in a fixed order, and only the
                                                    // first matching one sets the key. The first kind's
                                                    // key also includes the GUID read three levels above
                                                    // the gs node.
                                                    if (CommonHelper.hasParentNode(gsfx, StringTable.qXxbNQTWdV(264326)))
                                                    {
                                                        xh = "工程量GUID_" + txt + StringTable.qXxbNQTWdV(267740) + gsfx.ParentNode.ParentNode.ParentNode.SelectSingleNode("GUID").InnerText;
                                                    }
                                                    else if (CommonHelper.hasParentNode(gsfx, "ms"))
                                                    {
                                                        xh = "工程量GUID_" + txt + "_简化公式";
                                                    }
                                                    else if (CommonHelper.hasParentNode(gsfx, "jsxmgs"))
                                                    {
                                                        xh = "工程量GUID_" + txt + "_细分公式";
                                                    }
                                                    else if (CommonHelper.hasParentNode(gsfx, StringTable.qXxbNQTWdV(264254)))
                                                    {
                                                        xh = "工程量GUID_" + txt + StringTable.qXxbNQTWdV(264282);
                                                    }
                                                    else if (CommonHelper.hasParentNode(gsfx, StringTable.qXxbNQTWdV(264290)))
                                                    {
                                                        xh = "工程量GUID_" + txt + StringTable.qXxbNQTWdV(264318);
                                                    }
                                                    // An empty key means the formula matched no kind,
                                                    // and it is not counted.
                                                    if (!string.IsNullOrEmpty(xh))
                                                    {
                                                        jsgsNum = Regex.Matches(gsfx.InnerText, keyWord).Count;
                                                        if (dsearch.ContainsKey(xh))
                                                            dsearch[xh] += jsgsNum;
                                                        else
                                                            dsearch.Add(xh, jsgsNum);
                                                        var sits = searchFileList.FirstOrDefault(p => p == treeNode);
                                                        if (sits == null)
                                                        {
                                                            treeNode.searchpath = string.Join("",dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                                            treeNode.searchcount = dsearch.Values.Sum();
                                                            searchFileList.Add(treeNode);
                                                        }
                                                        else
                                                        {
                                                            sits.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                                            sits.searchcount = dsearch.Values.Sum();
                                                        }
                                                    }
                                                }
                                            }


                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(treeNode.nodevalue) && (treeNode.nodevalue.Contains("-")))
                    {
                        //加载树形结构

                        var qdList = QdFilePreView(dstPath, qdPath, treeNode.nodevalue, treeNode.path == null ? "" : treeNode.path);

                        var doc = new XmlDocument();

                        doc.LoadXml(qdList);

                        // Dashed node values are searched in the rendered preview the same way as
                        // the first branch, and the matches are totalled under 搜索结果.
                        searchrsnodes = doc.SelectNodes("JSD/MX/SJ/*[contains(text(), '" + keyWord + "')]");
                        if (searchrsnodes.Count > 0)
                        {
                            int scqNum = 0;
                            foreach (XmlNode node in searchrsnodes)
                            {
                                if (!node.OfType<XmlNode>().Any(x => x.NodeType != XmlNodeType.Text))
                                {
                                    scqNum += Regex.Matches(node.InnerText, keyWord).Count;
                                }

                            }
                            dsearch.Add("搜索结果", scqNum);
                            var sits = searchFileList.FirstOrDefault(p => p == treeNode);
                            if (sits == null)
                            {
                                treeNode.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                treeNode.searchcount = dsearch.Values.Sum();
                                searchFileList.Add(treeNode);
                            }
                            else
                            {
                                sits.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                sits.searchcount = dsearch.Values.Sum();
                            }
                        }

                        // If the preview holds the selected nodes, their formulas are then
                        // searched in the raw node content rather than in the rendered output.
                        var csnodes = doc.SelectNodes(StringTable.qXxbNQTWdV(267750));
                        if (csnodes.Count > 0)
                        {
                            // The raw content is resolved from the node value alone, because the
                            // path is passed as "".
                            string qdmx = GetLeafnodecontent(dstPath, "", treeNode.nodevalue);
                            doc = new XmlDocument();
                            doc.LoadXml(qdmx);
                            XPathNavigator navigatorsf = doc.CreateNavigator();
                            // The root is tried in the order JSD, DLDZJSD, DWGCJSD, matching
                            // GetCsMXFilePreView, and is then re-wrapped in LDXXCX.
                            navigatorsf = doc.CreateNavigator().SelectSingleNode("JSD");
                            if (navigatorsf == null)
                            {
                                navigatorsf = doc.CreateNavigator().SelectSingleNode("DLDZJSD");
                            }
                            if (navigatorsf == null)
                            {
                                navigatorsf = doc.CreateNavigator().SelectSingleNode("DWGCJSD");
                            }
                            XmlDocument xmldoc = new XmlDocument();
                            xmldoc.LoadXml("<LDXXCX>" + navigatorsf.InnerXml + "</LDXXCX>");
                            XmlNode node = xmldoc.SelectSingleNode("LDXXCX/SGGC");
                            XmlNode retnode = null;
                            while (node != null)
                            {
                                var parent = node.ParentNode;
                                var grandpa = node.ParentNode.ParentNode;
                                parent.RemoveChild(node);
                                if (retnode == null || retnode.ParentNode != grandpa)
                                {
                                    retnode = parent;
                                }
                                grandpa.InsertAfter(node, retnode);
                                retnode = node;
                                node = xmldoc.SelectSingleNode("LDXXCX/SGGC");
                            }
                            node = xmldoc.SelectSingleNode("LDXXCX/ZJDJF");
                            retnode = null;
                            while (node != null)
                            {
                                var parent = node.ParentNode;
                                var grandpa = node.ParentNode.ParentNode;
                                parent.RemoveChild(node);
                                if (retnode == null || retnode.ParentNode != grandpa)
                                {
                                    retnode = parent;
                                }
                                XmlNode nodene = xmldoc.CreateNode(node.NodeType, "SGGC", node.NamespaceURI);
                                nodene.InnerXml = node.InnerXml;
                                grandpa.InsertAfter(nodene, retnode);
                                retnode = nodene;
                                node = xmldoc.SelectSingleNode("LDXXCX/ZJDJF");
                            }
                            navigatorsf = xmldoc.CreateNavigator();
                            foreach (XmlNode csnode in csnodes)
                            {
                                // Each selected node carries an attribute whose value is matched
                                // against the GUID child of each LDXXCX/MX/CS entry.
                                string csGuid = XmlHelper.GetXmlAttributeValue(csnode, StringTable.qXxbNQTWdV(267810));
                                foreach (XPathNavigator csItem in navigatorsf.Select("LDXXCX/MX/CS"))
                                {
                                    var qdxmguid = csItem.SelectSingleNode("GUID");
                                    if (qdxmguid != null && qdxmguid.Value == csGuid)
                                    {
                                        xmldoc = new XmlDocument();
                                        xmldoc.LoadXml("<LDXXCX>" + csItem.InnerXml + "</LDXXCX>");
                                        // Only formulas inside the matched CS entry are searched.
                                        // The keys combine fixed text with the CS GUID, so each
                                        // entry gets its own tally.
                                        XmlNodeList gsfxs = xmldoc.SelectNodes("/LDXXCX/ms/jsxmgs/gs[contains(text(), '" + keyWord + "')]");
                                        int csNum = 0;
                                        foreach (XmlNode gsfx in gsfxs)
                                        {
                                            if (!gsfx.OfType<XmlNode>().Any(x => x.NodeType != XmlNodeType.Text))
                                            {
                                                var xh = "";
                                                if (CommonHelper.hasParentNode(gsfx, StringTable.qXxbNQTWdV(267832)))
                                                {
                                                    xh = StringTable.qXxbNQTWdV(267852) + csGuid + StringTable.qXxbNQTWdV(267874);
                                                }
                                                else if (CommonHelper.hasParentNode(gsfx, StringTable.qXxbNQTWdV(267890)))
                                                {
                                                    xh = StringTable.qXxbNQTWdV(267852) + csGuid + StringTable.qXxbNQTWdV(267926);
                                                }
                                                if (!string.IsNullOrEmpty(xh))
                                                {
                                                    csNum = Regex.Matches(gsfx.InnerText, keyWord).Count;
                                                    if (dsearch.ContainsKey(xh))
                                                        dsearch[xh] += csNum;
                                                    else
                                                        dsearch.Add(xh, csNum);
                                                    var sits = searchFileList.FirstOrDefault(p => p == treeNode);
                                                    if (sits == null)
                                                    {
                                                        treeNode.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                                        treeNode.searchcount = dsearch.Values.Sum();
                                                        searchFileList.Add(treeNode);
                                                    }
                                                    else
                                                    {
                                                        sits.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                                        sits.searchcount = dsearch.Values.Sum();
                                                    }
                                                }
                                            }
                                        }
                                        // Only the first CS entry with a matching GUID is searched
                                        // for each selected node.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(treeNode.nodevalue) && (treeNode.nodevalue.Contains("QYD")))
                    {
                        //打开签认单
                        //获取该节点的内容
                        var str = GetLeafnodecontent(dstPath, treeNode.path, treeNode.nodevalue);

                        // QYD nodes are searched in their raw content, resolved from path when it
                        // is set and otherwise from the node value, with no preview step.
                        var doc = new XmlDocument();

                        doc.LoadXml(str);

                        // The content has to have a gcl root for this absolute path to find any
                        // formulas.
                        XmlNodeList gsfxs = doc.SelectNodes("/gcl/ms/jsxmgs/gs[contains(text(), '" + keyWord + "')]");
                        int qydNum = 0;
                        foreach (XmlNode node in gsfxs)
                        {
                            if (!node.OfType<XmlNode>().Any(x => x.NodeType != XmlNodeType.Text))
                            {
                                var xh = "";
                                // The tests run in a fixed order and the first one that succeeds
                                // picks the key. The keys are fixed strings, so counts add up per
                                // kind across formulas.
                                if (CommonHelper.hasParentNode(node, StringTable.qXxbNQTWdV(267956)))
                                {
                                    xh = StringTable.qXxbNQTWdV(267980);
                                }
                                else if (CommonHelper.hasParentNode(node, StringTable.qXxbNQTWdV(268016)))
                                {
                                    xh = StringTable.qXxbNQTWdV(268038);
                                }
                                else if (CommonHelper.hasParentNode(node, StringTable.qXxbNQTWdV(268074)))
                                {
                                    xh = StringTable.qXxbNQTWdV(268096);
                                }
                                else if (CommonHelper.hasParentNode(node, StringTable.qXxbNQTWdV(268132)))
                                {
                                    xh = StringTable.qXxbNQTWdV(268154);
                                }
                                else if (CommonHelper.hasParentNode(node, StringTable.qXxbNQTWdV(268190)))
                                {
                                    xh = StringTable.qXxbNQTWdV(268204);
                                }
                                else if (CommonHelper.hasParentNode(node, StringTable.qXxbNQTWdV(268242)))
                                {
                                    xh = StringTable.qXxbNQTWdV(268260);
                                }
                                else if (CommonHelper.hasParentNode(node, StringTable.qXxbNQTWdV(268298)))
                                {
                                    xh = StringTable.qXxbNQTWdV(268308);
                                }
                                else if (CommonHelper.hasParentNode(node, StringTable.qXxbNQTWdV(268338)))
                                {
                                    xh = StringTable.qXxbNQTWdV(268358);
                                }
                                else if (CommonHelper.hasParentNode(node, StringTable.qXxbNQTWdV(268398)))
                                {
                                    xh = StringTable.qXxbNQTWdV(268414);
                                }
                                if (!string.IsNullOrEmpty(xh))
                                {
                                    qydNum = Regex.Matches(node.InnerText, keyWord).Count;
                                    if (dsearch.ContainsKey(xh))
                                        dsearch[xh] += qydNum;
                                    else
                                        dsearch.Add(xh, qydNum);
                                    var sits = searchFileList.FirstOrDefault(p => p == treeNode);
                                    if (sits == null)
                                    {
                                        treeNode.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                        treeNode.searchcount = dsearch.Values.Sum();
                                        searchFileList.Add(treeNode);
                                    }
                                    else
                                    {
                                        sits.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                        sits.searchcount = dsearch.Values.Sum();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Every other searched node is rendered first, and its output is searched.
                        var str = QdFilePreView(dstPath, qdPath, treeNode.nodevalue, treeNode.path == null ? "" : treeNode.path);
                        var doc = new XmlDocument();
                        // The rendered output may not be a single well-formed element, so parsing
                        // falls back to wrapping it.
                        try
                        {
                            doc.LoadXml(str);
                        }
                        catch (XmlException)
                        {
                            string wrapped;
                            // The choice of wrapper depends on how the trimmed output starts. The
                            // matching closing text is appended in both cases.
                            if (str.TrimStart().StartsWith(StringTable.qXxbNQTWdV(264356)))
                            {
                                wrapped = StringTable.qXxbNQTWdV(264370) + str + StringTable.qXxbNQTWdV(264386);
                            }
                            else
                            {
                                wrapped = StringTable.qXxbNQTWdV(264404) + str + StringTable.qXxbNQTWdV(264386);
                            }
                            // If the wrapped output still fails to parse, it is escaped with
                            // SecurityElement.Escape so that it loads as plain text inside the
                            // wrapper.
                            try
                            {
                                doc.LoadXml(wrapped);
                            }
                            catch (XmlException)
                            {
                                // str is replaced by its escaped form, so the prefix test below
                                // runs on the escaped text.
                                str = SecurityElement.Escape(str);
                                wrapped = StringTable.qXxbNQTWdV(264404) + str + StringTable.qXxbNQTWdV(264386);
                                doc.LoadXml(wrapped);
                            }
                        }
                        string searchXPath = str.TrimStart().StartsWith(StringTable.qXxbNQTWdV(264356)) ? "JSD/MX/SJ/*[contains(text(), '" + keyWord + "')]" : "*//.[contains(text(), '" + keyWord + "')]";
                        searchrsnodes = doc.SelectNodes(searchXPath);
                        if (searchrsnodes.Count > 0)
                        {
                            int fbfxNum = 0;
                            foreach (XmlNode node in searchrsnodes)
                            {
                                // As in the other branches, only nodes whose children are all text
                                // are counted.
                                if (!node.OfType<XmlNode>().Any(x => x.NodeType != XmlNodeType.Text))
                                {
                                    fbfxNum += Regex.Matches(node.InnerText, keyWord).Count;
                                }
                            }
                            // dsearch is fresh for this node, so adding 搜索结果 cannot collide with
                            // an earlier key.
                            dsearch.Add("搜索结果", fbfxNum);
                            var sits = searchFileList.FirstOrDefault(p => p == treeNode);
                            if (sits == null)
                            {
                                treeNode.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                treeNode.searchcount = dsearch.Values.Sum();
                                searchFileList.Add(treeNode);
                            }
                            else
                            {
                                sits.searchpath = string.Join("", dsearch.Select(x => { return x.Key + "：" + x.Value.ToString(); }).ToList());
                                sits.searchcount = dsearch.Values.Sum();
                            }
                        }
                    }
                }
                    // Children are searched even when this node was searched itself, which happens
                    // only for the root, and each child keeps its own separate tally.
                    if (treeNode.nodes != null && treeNode.nodes.Count >0)
                {
                    GetSearchFile(searchFileList, projectTempPath, qdPath, treeNode.nodes, keyWord, projectName);
                }
            }

        }

        /// <summary>
        /// One flat row of the tree, as built by AddTreeXmlNodes and read back by GetLeafnodes.
        /// </summary>
        public class treexml
        {
            /// <summary>
            /// Key that children refer to through parenttext, copied into TreeNode.nodevalue. It
            /// also drives the lookup in GetLeafnodecontent.
            /// </summary>
            public string text { get; set; }

            /// <summary>
            /// Label shown for the row, copied into TreeNode.text.
            /// </summary>
            public string nodetxt { get; set; }

            /// <summary>
            /// Text of the parent row. It is null only for the root row.
            /// </summary>
            public string parenttext { get; set; }

            /// <summary>
            /// File name relative to the split folder, set only on rows added by AddFbfxNodes. When
            /// present, it takes priority over text for content lookup.
            /// </summary>
            public string path { get; set; }
        }
    }
}
