/*
 * Unpacks a zip archive into a temporary folder named after the SHA-1 of its contents, then serves
 * a file tree, HTML previews and keyword searches over the XML documents inside it. Open must run
 * first, because it sets the opened path and the project record whose temp folder every other
 * method reads; Close deletes that folder and clears the record. GetFileTree walks the folder into
 * TreeNode objects whose nodevalue is the UTF-8 Base64 of each path relative to the temp folder,
 * and the other public methods take that Base64 back, decode it and choose a helper class by the
 * XML root element name or its Type attribute. GetQdTree splits a bill document into files under a
 * filepath folder beside it and returns its tree as JSON; the preview and search methods then read
 * those split files and render them through XSLT stylesheets obtained from
 * CommonHelper.GetXsltStream. The search walks the same tree, renders each leaf through the
 * preview code and counts keyword matches per node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;
using FileVerification.Common;
using FileVerification.Business.BillData.Model;
using System.Xml.Linq;

namespace FileVerification.Business.BillData
{
    /// <summary>
    /// Holds one open project at a time: the path given to Open, and a BaseProject whose ProjectID
    /// is the file's SHA-1 and whose ProjectTempPath is the unzip folder. Instances keep their own
    /// project, but every caller that goes through Default works on the same instance and therefore
    /// the same open file.
    /// </summary>
    public class DzbwjReadBusiness
    {
        /// <summary>
        /// Path passed to Open; GetFileTree reads its extension, checkFileExists extracts it again
        /// on demand, and Close resets it to an empty string.
        /// </summary>
        private string _openFile;
        /// <summary>
        /// Backs Default; it is never reset, not even by Close.
        /// </summary>
        private static DzbwjReadBusiness _Instance;
        /// <summary>
        /// Current project. Close sets it to null, after which only Open rebuilds it, while every
        /// other method dereferences it, so Open must come before any further call.
        /// </summary>
        private Model.Project.BaseProject _Project;
        public DzbwjReadBusiness()
        {
            // Starts with an empty temp path rather than null, so Close and CombineTempPath can
            // run before Open: Directory.Exists on an empty string is false, and CombineTempPath
            // then resolves against the current directory.
            _Project = new Model.Project.BaseProject() { ProjectTempPath = string.Empty };
        }

        /// <summary>
        /// Lazily created on first read and returned unchanged afterwards, so opening a file
        /// through Default replaces the project seen by all other users of Default.
        /// </summary>
        public static DzbwjReadBusiness Default
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new DzbwjReadBusiness();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The hash decides reuse, not the path. Example: opening a renamed copy of an archive that
        /// is already open gives the same SHA-1, so while its folder exists the method returns at
        /// once and keeps the earlier ProjectName, updating only _openFile.
        /// </summary>
        public void Open(string fileName)
        {
            _openFile = fileName;
            // SHA-1 of the file bytes, used both as ProjectID and as the name of the temp folder.
            string fileHash = FileHelper.SHA1File(fileName);
            // Exits early only when the same contents are already open and their folder still
            // exists; a null project, as after Close, falls through and is rebuilt.
            if (_Project != null && fileHash == _Project.ProjectID && Directory.Exists(_Project.ProjectTempPath))
            {
                return;
            }
            // The folder is BaseDirectory/Temp/<hash>, so two files with identical contents map to
            // the same folder.
            _Project = new Model.Project.BaseProject()
            {
                ProjectID = fileHash,
                ProjectName = Path.GetFileNameWithoutExtension(_openFile),
                ProjectTempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp/", fileHash)
            };
            // A folder left by an earlier session with the same hash is reused as it is, without
            // extracting again; checkFileExists extracts again later if a requested file turns out
            // to be absent.
            if (Directory.Exists(_Project.ProjectTempPath))
            {
                return;
            }
            //文件解压
            Directory.CreateDirectory(_Project.ProjectTempPath);
            // Extracts the whole archive into the newly created folder.
            ZipHelper.UnZipFiles(_openFile, _Project.ProjectTempPath);
        }

        /// <summary>
        /// Deletes the temp folder with all of its contents and drops the project. Because the
        /// folder is named by hash, any other instance that opened identical contents loses its
        /// files too.
        /// </summary>
        public void Close()
        {
            _openFile = string.Empty;
            // The existence check lets Close run before anything was ever extracted, for example
            // straight after construction, where the path is empty.
            if (Directory.Exists(_Project.ProjectTempPath))
            {
                Directory.Delete(_Project.ProjectTempPath, true);
            }

            _Project = null;
        }

        /// <summary>
        /// Returns a one-element list: a root node with id 1, labelled by file kind, whose
        /// descendants are the temp folder's directories and files.
        /// </summary>
        public List<TreeNode> GetFileTree()
        {
            List<TreeNode> pathList = new List<TreeNode>();
            TreeNode _rootTree = new TreeNode
            {
                id = 1
            };
            // CheckFileType maps the upper-cased extension to a kind code; codes 1 to 4 each get
            // their own label, and any other code leaves the root's text and nodevalue unset.
            var fileType = CommonHelper.CheckFileType(Path.GetExtension(_openFile).ToUpper());
            switch (fileType)
            {
                case 1:
                    _rootTree.nodevalue = "电子标书文件";
                    _rootTree.text = "电子标书文件";
                    break;
                case 2:
                    _rootTree.nodevalue = "项目文件";
                    _rootTree.text = "项目文件";
                    break;
                case 3:
                    _rootTree.nodevalue = "归档文件";
                    _rootTree.text = "归档文件";
                    break;
                case 4:
                    _rootTree.nodevalue = "电子标书归档文件";
                    _rootTree.text = "电子标书归档文件";
                    break;
            }

            // Snapshot of the temp folder taken at this moment, so files written into it later,
            // such as the split output of GetQdTree, appear only on the next call.
            NornelixDirectory _rootDir = GetAllDirctories();
            if (_rootDir != null)
            {
                AddNornelixTreeList(_rootTree, _rootDir);
            }
            pathList.Add(_rootTree);
            return pathList;
        }

        /// <summary>
        /// Turns a tree nodevalue back into a file path inside the temp folder, extracting the
        /// archive again first if that file is absent.
        /// </summary>
        public string GetDzwjPdfTempPath(string path)
        {
            //路径base64解码
            string dzwjPath = Encoding.UTF8.GetString(Convert.FromBase64String(path));
            // Throws UnauthorizedAccessException when the decoded path resolves outside the temp
            // folder.
            string dzwjTempPath = CombineTempPath(dzwjPath);
            // The path is returned whether or not the file exists after the extraction attempt.
            checkFileExists(dzwjTempPath);
            return dzwjTempPath;
        }
        //获取谈几个文件的临时路径
        public string GetDzwjXmlTempPath(string path)
        {
            //路径base64解码
            string dzwjPath = Encoding.UTF8.GetString(Convert.FromBase64String(path));
            // Renders the XML file at the decoded path to a string through the 电子标书处理版式.xslt
            // stylesheet, after rewriting its header so the stylesheet sees a fixed HeadPath.
            string dzwjTempPath = CombineTempPath(dzwjPath);
            checkFileExists(dzwjTempPath);
            XmlDocument doc = new XmlDocument();
            doc.Load(dzwjTempPath);
            XPathNavigator navigator = doc.CreateNavigator();
            foreach (XPathNavigator item in navigator.Select("//Head//HeadPath"))
            {
                string value = item.Value;
                value = value.Replace("file:///", "");
                item.SetValue("file:///filepath");
                // This selection starts from the document root, so it yields the same
                // BillControlID nodes for every HeadPath.
                foreach (var item2 in navigator.Select("//Head//BillControlID"))
                {
                    (item2 as XPathNavigator).AppendChild(value);
                }
            }
            // The edits above change only the in-memory XmlDocument; the file on disk stays as it
            // was, and the transform reads the edited navigator.
            using (StringWriter myOP = new StringWriter())
            {
                XslTransform myXSLTran = new XslTransform();
                using (Stream myStream = CommonHelper.GetXsltStream("电子标书处理版式.xslt"))
                {
                    using (XmlReader myXSLreader1 = XmlReader.Create(myStream))
                    {
                        myXSLTran.Load(myXSLreader1);
                        // No XSLT arguments are passed; the result is everything written to the
                        // StringWriter.
                        myXSLTran.Transform(navigator, null, myOP);
                        return myOP.ToString();
                    }
                }
            }
        }
        //获取目录树
        public string GetQdTree(string path)
        {
            // Decoded bill path, as stored Base64-encoded in a tree node's nodevalue.
            string dzwjPath = Encoding.UTF8.GetString(Convert.FromBase64String(path));
            // Folder for the split output: the temp folder, then the bill's directory, then its
            // file name without extension, then filepath. Example: bill\ZBQD.xml gives
            // <temp>\bill\ZBQD\filepath. QdFilePreView, FbfxqDFilePreView and SearchWord rebuild
            // this path and read from it, and in this class only this method writes to it, so
            // GetQdTree has to run first for a given bill.
            string ffpath = Path.Combine(_Project.ProjectTempPath, Path.GetDirectoryName(dzwjPath), Path.GetFileNameWithoutExtension(dzwjPath), "filepath");

            // The bill XML itself is loaded from the decoded path as given, while ffpath is rooted
            // in the temp folder.
            XElement root = XDocument.Load(dzwjPath).Root;
            // The Type attribute decides the helper only when the root element name matches none
            // of the three names tested first.
            XAttribute xType = root?.Attribute("Type");

            // Each branch pairs a helper's FileSplit with the tree loader of the same helper, and
            // every branch starts its tree from 0.xml in ffpath.
            if (root.Name == "ZBqingdan2021" || root.Name == "ZBqd_Glyh2023")
            {
                BillDataTreeHelper2.FileSplit(dzwjPath, ffpath);
                BillDataTreeHelper2 helper = new BillDataTreeHelper2();
                string xmlPath = Path.Combine(ffpath, "0.xml");
                // These helpers return a list, which is serialized as it is.
                return JsonHelper.Serialize(helper.GetZbqdTree(xmlPath));
            }
            else if (root.Name == "ZBqd_Galverio2023") // 其他货源
            {
                BillDataHelper.FileSplit(dzwjPath, ffpath);
                BillDataHelper helper = new BillDataHelper();
                string xmlPath = Path.Combine(ffpath, "0.xml");
                return JsonHelper.Serialize(helper.LoadTreeFromFile(xmlPath));
            }
            else if (root.Name == "ZBqd_Pelterix2023") // 工程暂列金额限额以外材料设备暂估价/结算价表
            {
                BillDataTreeHelper.FileSplit(dzwjPath, ffpath);
                BillDataTreeHelper helper = new BillDataTreeHelper();
                string xmlPath = Path.Combine(ffpath, "0.xml");
                return JsonHelper.Serialize(helper.GetZbqdTree(xmlPath));
            }
            else
            {
                // The Type-based helpers return one root node, which is wrapped in a list so all
                // branches serialize a list.
                List<TreeNode> listTree = new List<TreeNode>();
                // A Type of QingdanV2021 or ZBqingdan2021 goes to BillDataXmlHelper; a document
                // whose root element is ZBqingdan2021 never reaches this test because the first
                // branch takes it.
                if (xType.Value == "QingdanV2021" || xType.Value == "ZBqingdan2021")
                {
                    BillDataXmlHelper.FileSplit(dzwjPath, ffpath);
                    BillDataXmlHelper helper = new BillDataXmlHelper();
                    string xmlPath = Path.Combine(ffpath, "0.xml");
                    TreeNode ttt = helper.LoadTree(xmlPath);
                    listTree.Add(ttt);
                }
                else if (xType.Value == "ZBqd_Galverio2023")
                {
                    BillTreeHelper.FileSplit(dzwjPath, ffpath);
                    BillTreeHelper helper = new BillTreeHelper();
                    string xmlPath = Path.Combine(ffpath, "0.xml");
                    TreeNode ttt = helper.LoadBillTreeFromFile(xmlPath);
                    listTree.Add(ttt);
                }
                else
                {
                    // Any other Type value goes to BillDataHelper2.
                    BillDataHelper2.FileSplit(dzwjPath, ffpath);
                    BillDataHelper2 helper = new BillDataHelper2();
                    string xmlPath = Path.Combine(ffpath, "0.xml");
                    TreeNode ttt = helper.GetZbqdTree(xmlPath);
                    listTree.Add(ttt);
                }

                return JsonHelper.Serialize(listTree);
            }
        }
        //文件预览
        public string QdFilePreView(string qdPath, string text,string path)
        {
            // Builds the HTML preview of one tree node of a bill: qdPath is the Base64 bill path,
            // path identifies the node for the helper, and text is the node's title, which also
            // selects the rendering at the end.
            string dzwjPath = Encoding.UTF8.GetString(Convert.FromBase64String(qdPath));
            // Same split-output folder that GetQdTree fills.
            string ffpath = Path.Combine(_Project.ProjectTempPath, Path.GetDirectoryName(dzwjPath), Path.GetFileNameWithoutExtension(dzwjPath), "filepath");
            XElement root = XDocument.Load(dzwjPath).Root;
            XAttribute xType = root?.Attribute("Type");
            string htmlStr = "";
            // Root names ZBqingdan2021 and ZBqd_Glyh2023 only fetch the content here and continue
            // to the title-based rendering below.
            if (root.Name == "ZBqingdan2021" || root.Name == "ZBqd_Glyh2023")
            {
                BillDataTreeHelper2 helper = new BillDataTreeHelper2();
                htmlStr = helper.GetLeafnodecontent(ffpath, path, text);
            }
            else if (root.Name == "ZBqd_Galverio2023") // 其他货源
            {
                // This root name and ZBqd_Pelterix2023 return at once through their own
                // stylesheets, so the title checks below never apply to them.
                BillDataHelper helper = new BillDataHelper();
                htmlStr = helper.GetLeafnodecontent(ffpath, path, text);
                XmlDocument doc = new XmlDocument();
                // The helper's output must be well-formed XML, since it is parsed before the
                // transform.
                doc.LoadXml(htmlStr);
                XPathNavigator navigator = doc.CreateNavigator();
                using (StringWriter myOP = new StringWriter())
                {
                    XslTransform myXSLTran = new XslTransform();
                    using (Stream myStream = CommonHelper.GetXsltStream("galverio/2023/galverioTree.xslt"))
                    {
                        using (XmlReader myXSLreader1 = XmlReader.Create(myStream))
                        {
                            myXSLTran.Load(myXSLreader1);
                            myXSLTran.Transform(navigator, null, myOP);
                            return myOP.ToString();
                        }
                    }
                }
            }
            else if (root.Name == "ZBqd_Pelterix2023") // 工程暂列金额限额以外材料设备暂估价/结算价表
            {
                // Same steps as the branch above, with the pelterix stylesheet.
                BillDataTreeHelper helper = new BillDataTreeHelper();
                htmlStr = helper.GetLeafnodecontent(ffpath, path, text);
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(htmlStr);
                XPathNavigator navigator = doc.CreateNavigator();
                using (StringWriter myOP = new StringWriter())
                {
                    XslTransform myXSLTran = new XslTransform();
                    using (Stream myStream = CommonHelper.GetXsltStream("pelterix/2023/pelterixTree.xslt"))
                    {
                        using (XmlReader myXSLreader1 = XmlReader.Create(myStream))
                        {
                            myXSLTran.Load(myXSLreader1);
                            myXSLTran.Transform(navigator, null, myOP);
                            return myOP.ToString();
                        }
                    }
                }
            }
            else if (xType.Value == "QingdanV2021" || xType.Value == "ZBqingdan2021")
            {
                BillDataXmlHelper helper = new BillDataXmlHelper();
                htmlStr = helper.GetLeafnodecontent(ffpath, path, text);
            }
            else if (xType.Value == "ZBqd_Galverio2023")
            {
                // A Type of ZBqd_Galverio2023 hands the whole preview, including the still-encoded
                // qdPath, to BillTreeHelper and skips the title logic.
                BillTreeHelper helper = new BillTreeHelper();
                return helper.QdFilePreView(ffpath, qdPath, text, path);
            }
            else
            {
                // Other Types use BillDataHelper2; like the BillDataXmlHelper branch, its output
                // goes through the title-based rendering.
                BillDataHelper2 helper = new BillDataHelper2();
                htmlStr = helper.GetLeafnodecontent(ffpath, path, text);
            }
            //常规406 文件处理
            if (text.Contains("概述") || text.Contains("编制依据") || text.Contains("质量目标") || text.Contains("工期目标") || text.Contains("安全文明目标") || text.Contains("可持续发展目标")
                || text.Contains("组织机构") || text.Contains("项目经理") || text.Contains("技术负责人") || text.Contains("安全员与专职质量员") || text.Contains("施工现场管理组织机构")
                || text.Contains("施工管理人员") || text.Contains("企业概况") || text.Contains("项目物资设备人员") || text.Contains("施工组织机构和岗位职责"))
            {
                // Reached when the title contains any of the listed section names; the helper
                // output is rendered whole through the 406 stylesheet. The tests are substring
                // matches, so a title such as 工程特点及施工条件概述 lands here because it contains 概述,
                // before the next test is ever tried.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(htmlStr);
                XPathNavigator navigator = doc.CreateNavigator();
                using (StringWriter strwriter = new StringWriter())
                {
                    XslTransform myXSLTran = new XslTransform();
                    using (Stream myStream = CommonHelper.GetXsltStream("一般施工组织设计/2025/一般施工组织设计(406).xslt"))
                    {
                        using (XmlReader myXSLreader1 = XmlReader.Create(myStream))
                        {
                            myXSLTran.Load(myXSLreader1);
                            myXSLTran.Transform(navigator, null, strwriter);
                            return strwriter.ToString();
                        }
                    }
                }
            }
            //缺陷修复，工程特点及施工条件  概述自动隐藏
            else if (text.Contains("工程特点及施工条件"))
            {
                // For 工程特点及施工条件 only one table is rendered: its inner XML is rewrapped in an
                // XcgcBbtfile root with version 2.0 and passed to the same 406 stylesheet.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(htmlStr);
                XPathNavigator navigator = doc.CreateNavigator();
                // //Table[1] returns the first Table element in document order that is the first
                // Table among its siblings; the two name-based lookups run only when it finds
                // nothing.
                navigator = doc.CreateNavigator().SelectSingleNode("//Table[1]");
                if (navigator == null)
                {
                    navigator = doc.CreateNavigator().SelectSingleNode("//Table[contains(@Name,'02概述')]");
                }
                if (navigator == null)
                {
                    navigator = doc.CreateNavigator().SelectSingleNode("//Table[contains(@Name,'02 概述')]");
                }
                XmlDocument doc2 = new XmlDocument();
                // InnerXml keeps the table's children but drops the Table element and its
                // attributes.
                doc2.LoadXml("<XcgcBbtfile version=\"2.0\">" + navigator.InnerXml + "</XcgcBbtfile>");
                navigator = doc2.CreateNavigator();
                using (StringWriter strwriter = new StringWriter())
                {
                    XslTransform myXSLTran = new XslTransform();
                    using (Stream myStream = CommonHelper.GetXsltStream("一般施工组织设计/2025/一般施工组织设计(406).xslt"))
                    {
                        using (XmlReader myXSLreader1 = XmlReader.Create(myStream))
                        {
                            myXSLTran.Load(myXSLreader1);
                            myXSLTran.Transform(navigator, null, strwriter);
                            return strwriter.ToString();
                        }
                    }
                }
            }
            else
            {
                // Every other title renders the whole document after removing one Prop element.
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(htmlStr);
                XPathNavigator navigator = doc.CreateNavigator();

                // Each lookup path starts with //, which in XPath restarts at the document root
                // even when called on a child navigator, so the element deleted is the first Prop
                // in the whole document; the two Header tests only decide whether a removal is
                // attempted.
                if (navigator.SelectSingleNode("//Table//Header") != null)
                {
                    navigator.SelectSingleNode("//Table//Header").SelectSingleNode("//Props").SelectSingleNode("//Prop").DeleteSelf();
                }
                else if (navigator.SelectSingleNode("//Header") != null)
                {
                    navigator.SelectSingleNode("//Header").SelectSingleNode("//Props").SelectSingleNode("//Prop").DeleteSelf();
                }
                // Same 406 stylesheet as the two title cases above.
                using (StringWriter strwriter = new StringWriter())
                {
                    XslTransform myXSLTran = new XslTransform();
                    using (Stream myStream = CommonHelper.GetXsltStream("一般施工组织设计/2025/一般施工组织设计(406).xslt"))
                    {
                        using (XmlReader myXSLreader1 = XmlReader.Create(myStream))
                        {
                            myXSLTran.Load(myXSLreader1);
                            myXSLTran.Transform(navigator, null, strwriter);
                            return strwriter.ToString();
                        }
                    }
                }
            }
        }
        //符合文件预览
        public string FbfxqDFilePreView(string qdPath, string xhStr, string path)
        {
            //String xhStr =  1.1.xml表号 _1.xml 序号
            string sign = xhStr;
            // Stays empty when xhStr has no underscore, which later selects the 2010 rendering.
            string sign1 = "";
            // xhStr is split at its last underscore into a table number and a sequence number.
            // Example: 1.1_1 gives sign 1.1 and sign1 1, and 2_3_4 gives sign 2_3 and sign1 4.
            if (xhStr.Contains("_"))
            {
                int index = xhStr.LastIndexOf('_');
                sign = xhStr.Substring(0, index);
                // Length minus index minus one is the number of characters after the underscore,
                // so a trailing underscore gives an empty sign1.
                sign1 = xhStr.Substring(index + 1, xhStr.Length - index - 1);

            }
            // Same decoding and split-output folder as QdFilePreView.
            string dzwjPath = Encoding.UTF8.GetString(Convert.FromBase64String(qdPath));
            string ffpath = Path.Combine(_Project.ProjectTempPath, Path.GetDirectoryName(dzwjPath), Path.GetFileNameWithoutExtension(dzwjPath), "filepath");
            XElement root = XDocument.Load(dzwjPath).Root;
            XAttribute xType = root?.Attribute("Type");
            string htmlStr = "";
            // The helper chosen here only supplies the XML to search; rendering happens after the
            // branches unless the Type is ZBqd_Galverio2023.
            if (root.Name == "ZBqingdan2021" || root.Name == "ZBqd_Glyh2023")
            {
                BillDataTreeHelper2 helper = new BillDataTreeHelper2();
                // This helper receives ffpath as its second argument, where the other branches
                // pass sign or path.
                htmlStr = helper.GetLeafnodecontent(ffpath, ffpath, "");
            }
            else if (root.Name == "ZBqd_Galverio2023")
            {
                BillDataHelper helper = new BillDataHelper();
                // For this root name and ZBqd_Pelterix2023, content is looked up by the table
                // number.
                htmlStr = helper.GetLeafnodecontent(ffpath, sign, "");
            }
            else if (root.Name == "ZBqd_Pelterix2023")
            {
                BillDataTreeHelper helper = new BillDataTreeHelper();
                htmlStr = helper.GetLeafnodecontent(ffpath, sign, "");
            }
            else if (xType.Value == "QingdanV2021" || xType.Value == "ZBqingdan2021")
            {
                BillDataXmlHelper helper = new BillDataXmlHelper();
                htmlStr = helper.GetLeafnodecontent(ffpath, path, "");
            }
            else if (xType.Value == "ZBqd_Galverio2023")
            {
                BillTreeHelper helper = new BillTreeHelper();
                // BillTreeHelper renders this case itself, receiving the root element and both
                // halves of xhStr.
                return helper.FbfxqDFilePreView(ffpath, path, root, sign, sign1);
            }
            else
            {
                BillDataHelper2 helper = new BillDataHelper2();
                htmlStr = helper.GetLeafnodecontent(ffpath, path, "");
            }
            // The helper's output is parsed as XML; Mb_select elements are used, and Mb_option
            // elements only when the document has no Mb_select.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(htmlStr);
            XPathNodeIterator xPathNode = doc.CreateNavigator().Select("//Mb_select");
            if (xPathNode.Count <= 0)
            {
                xPathNode = doc.CreateNavigator().Select("//Mb_option");
            }
            XPathNavigator navigator = null;
            // For these four root names the whole document is rendered through 清单范本_预览.xslt, and
            // the table and sequence numbers play no part beyond the content lookup above.
            if (root.Name == "ZBqd_Pelterix2023" || root.Name == "ZBqd_Galverio2023" || root.Name == "ZBqd_Glyh2023" || root.Name == "ZBqingdan2021")
            {
                navigator = doc.CreateNavigator();
                using (StringWriter strwriter = new StringWriter())
                {
                    XslTransform myXSLTran = new XslTransform();
                    using (Stream myStream = CommonHelper.GetXsltStream("清单范本_预览.xslt"))
                    {
                        using (XmlReader myXSLreader1 = XmlReader.Create(myStream))
                        {
                            myXSLTran.Load(myXSLreader1);
                            myXSLTran.Transform(navigator, null, strwriter);
                            return strwriter.ToString();
                        }
                    }
                }

            }
            else
            {
                // A sequence number selects one option inside a table: first the entry whose 表号
                // equals sign, then inside it the Mb_option whose 序号 equals sign1. When several
                // entries match, the last match wins, since navigator is overwritten each time.
                if (!string.IsNullOrEmpty(sign1))
                {
                    foreach (XPathNavigator mb_option in xPathNode)
                    {
                        if (mb_option.SelectSingleNode("@表号").Value == sign)
                        {
                            XmlDocument doc2 = new XmlDocument();
                            // Wrapping InnerXml in an XcgcBbtfile root gives the stylesheet a
                            // single root element, as in the 2010 path below.
                            doc2.LoadXml("<XcgcBbtfile version=\"2.0\">" + mb_option.InnerXml + "</XcgcBbtfile>");
                            navigator = doc2.CreateNavigator();
                            // The foreach iterates the nodes of the wrapped document as they were
                            // when the loop started; reassigning doc2 and navigator inside it does
                            // not change what is iterated.
                            foreach (XPathNavigator item in navigator.Select("//Mb_option"))
                            {
                                if (item.SelectSingleNode("@序号").Value == sign1)
                                {
                                    doc2 = new XmlDocument();
                                    // //Table is absolute, so this takes the first Table in
                                    // document order of the wrapped entry; the 序号 match only
                                    // decides whether the replacement happens.
                                    if (item.SelectSingleNode("//Table") != null)
                                    {
                                        doc2.LoadXml(item.SelectSingleNode("//Table").OuterXml);
                                        navigator = doc2.CreateNavigator();
                                    }
                                }
                            }
                        }
                    }
                    // When no 序号 matched, the whole wrapped entry is rendered rather than a single
                    // table.
                    using (StringWriter strwriter = new StringWriter())
                    {
                        XslTransform myXSLTran = new XslTransform();
                        using (Stream myStream = CommonHelper.GetXsltStream("MbVer2023_Preview.xslt"))
                        {
                            using (XmlReader myXSLreader1 = XmlReader.Create(myStream))
                            {
                                myXSLTran.Load(myXSLreader1);
                                myXSLTran.Transform(navigator, null, strwriter);
                                return strwriter.ToString();
                            }
                        }
                    }
                }
                // Without a sequence number, the last entry whose 表号 equals sign is wrapped and
                // rendered through MbVer2010_Preview.xslt.
                foreach (XPathNavigator mb_option in xPathNode)
                {
                    if (mb_option.SelectSingleNode("@表号").Value == sign)
                    {
                        XmlDocument doc2 = new XmlDocument();
                        doc2.LoadXml("<XcgcBbtfile version=\"2.0\">" + mb_option.InnerXml + "</XcgcBbtfile>");
                        navigator = doc2.CreateNavigator();
                    }
                }
                using (StringWriter strwriter = new StringWriter())
                {
                    XslTransform myXSLTran = new XslTransform();
                    using (Stream myStream = CommonHelper.GetXsltStream("MbVer2010_Preview.xslt"))
                    {
                        using (XmlReader myXSLreader1 = XmlReader.Create(myStream))
                        {
                            myXSLTran.Load(myXSLreader1);
                            myXSLTran.Transform(navigator, null, strwriter);
                            return strwriter.ToString();
                        }
                    }
                }
            }
        }

        #region Private Func

        /// <summary>
        /// Joins a relative path onto the temp folder and throws for results outside it. The base
        /// is the full temp path with exactly one trailing separator, so a sibling folder such as
        /// Temp\abc2 does not pass as Temp\abc. Example: with temp C:\app\Temp\abc, x\y.pdf
        /// resolves to C:\app\Temp\abc\x\y.pdf and passes, while ..\def\y.pdf resolves to
        /// C:\app\Temp\def\y.pdf and throws.
        /// </summary>
        private string CombineTempPath(string relativePath)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(_Project.ProjectTempPath) ? "." : _Project.ProjectTempPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Path.Combine returns relativePath unchanged when it is rooted, and that result is
            // checked like any other. The method returns this combined path, not the normalized
            // fullPath.
            string combined = Path.Combine(_Project.ProjectTempPath, relativePath);
            string fullPath = Path.GetFullPath(string.IsNullOrEmpty(combined) ? "." : combined);
            // The prefix comparison ignores case.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("路径不在临时目录内");
            }
            return combined;
        }

        /// <summary>
        /// Only attempts a restore: when the file is absent, the whole archive named by _openFile
        /// is extracted into the temp folder again, recreating the folder first if it was removed,
        /// and the file is not checked again afterwards.
        /// </summary>
        private void checkFileExists(string fileName)
        {
            if (File.Exists(fileName))
            {
                return;
            }
            if (!Directory.Exists(_Project.ProjectTempPath))
            {
                Directory.CreateDirectory(_Project.ProjectTempPath);
            }
            ZipHelper.UnZipFiles(_openFile, _Project.ProjectTempPath);
        }

        /// <summary>
        /// Always returns a non-null object; when the temp folder does not exist its lists stay
        /// null.
        /// </summary>
        private NornelixDirectory GetAllDirctories()
        {
            NornelixDirectory dir = null;
            dir = new NornelixDirectory();
            // storePath is the temp path with a trailing backslash, the prefix stripped from every
            // path found.
            DiGui(_Project.ProjectTempPath, _Project.ProjectTempPath + @"\", dir);
            return dir;
        }

        /// <summary>
        /// Recursively fills dbd with its subdirectories, each walked in turn, and then its files,
        /// storing paths relative to storePath. Example: with storePath C:\T\abc\, the directory
        /// C:\T\abc\sub is stored as sub and the file C:\T\abc\sub\a.xml as sub\a.xml.
        /// </summary>
        private void DiGui(string dirPath, string storePath, NornelixDirectory dbd)
        {
            if (Directory.Exists(dirPath))
            {
                NornelixDirectory curdir = null;
                dbd.directorys = new List<NornelixDirectory>();
                foreach (string dirItem in Directory.GetDirectories(dirPath))
                {
                    curdir = new NornelixDirectory();
                    // Replace removes the prefix wherever it occurs in the string, not only at the
                    // start.
                    curdir.filePath = dirItem.Replace(storePath, "");
                    DiGui(dirItem, storePath, curdir);
                    dbd.directorys.Add(curdir);
                }

                string[] childs = Directory.GetFiles(dirPath);
                dbd.filePaths = new List<string>();
                foreach (string fileitem in childs)
                {
                    dbd.filePaths.Add(fileitem.Replace(storePath, ""));
                }
            }
        }
        /// <summary>
        /// Turns the directory snapshot into TreeNode children of root, directories first and then
        /// files, each carrying its relative path as UTF-8 Base64 in nodevalue. Ids are positional:
        /// a child gets its parent's id times 10 plus its one-based position. Example: under root 1
        /// the first two children are 11 and 12, and the first child of 11 is 111.
        /// </summary>
        private void AddNornelixTreeList(TreeNode root, NornelixDirectory dic, TreeNode a2 = null)
        {
            // Every node passed in gets a non-null nodes list, so an empty directory node ends up
            // with an empty list plus the placeholder below.
            if (root.nodes == null)
            {
                root.nodes = new List<TreeNode>();
            }
            TreeNode t = null;
            int iDs = 0;
            // a2 is null in the call from GetFileTree and is passed on unchanged to each recursive
            // call, so the a2 branches only matter when a caller supplies one.
            if (dic.directorys != null)
            {
                foreach (var item in dic.directorys)
                {
                    t = new TreeNode();
                    if (a2 == null)
                    {
                        iDs = root.id * 10 + root.nodes.Count + 1;
                    }
                    else
                    {
                        iDs = a2.id * 10 + a2.nodes.Count + 1;
                    }
                    t.id = root.id * 10 + root.nodes.Count + 1;
                    // Directory nodes keep the full relative path in nodevalue; only the display
                    // text is shortened to the last segment.
                    t.nodevalue = Convert.ToBase64String(Encoding.UTF8.GetBytes(item.filePath));
                    t.text = Path.GetFileName(item.filePath);
                    AddNornelixTreeList(t, item, a2);
                    if (a2 == null)
                    {
                        root.nodes.Add(t);
                    }
                }
            }
            // A directory with neither files nor subdirectories gets a single placeholder child
            // shown as ——, and the method returns there.
            if (dic.filePaths == null || dic.filePaths.Count == 0)
            {
                if (dic.directorys == null || dic.directorys.Count == 0)
                {
                    if (a2 == null)
                    {
                        t = new TreeNode();
                        t.id = root.id * 10 + root.nodes.Count + 1;
                        t.nodevalue = "——";
                        t.text = "——";
                        root.nodes.Add(t);
                    }
                    return;
                }
            }
            // Each file gets a display name from a case-insensitive substring test against known
            // file names, tried in the order below, with the plain file name as the fallback.
            foreach (var item in dic.filePaths)
            {
                string s = null;
                string afterReName = null;
                t = new TreeNode();
                if (a2 == null)
                {
                    iDs = root.id * 10 + root.nodes.Count + 1;
                }
                else
                {
                    iDs = a2.id * 10 + a2.nodes.Count + 1;
                }
                t.id = iDs;
                s = Path.GetFileName(item);
                t.nodevalue = Convert.ToBase64String(Encoding.UTF8.GetBytes(item));
                // suffix holds the extension with its leading dot, as Path.GetExtension returns
                // it.
                t.suffix = Path.GetExtension(s);
                // Example: a file named dzwjgd.xml is shown as 电子标书归档文件, while a file matching
                // none of these names keeps its own name.
                if (s.ToUpper().Contains("DZWJGD.XML"))
                {
                    afterReName = "电子标书归档文件";
                }
                else if (s.ToUpper().Contains("ZBQD.XML"))
                {
                    afterReName = "封面清单文件";
                }
                else if (s.ToUpper().Contains("ZBMLWJ.XML"))
                {
                    afterReName = "目录文件";
                }
                else if (s.ToUpper().Contains("FBFXQ.XML"))
                {
                    afterReName = "符合性审查文件";
                }
                else if (s.ToUpper().Contains("ZBDA.XML"))
                {
                    afterReName = "兼容文档模式投标文件";
                }
                else if (dic.filePath != null && dic.filePath.Contains("部分投标文件"))
                {
                    afterReName = s;
                }
                if (string.IsNullOrEmpty(afterReName))
                {
                    afterReName = s;
                }
                t.text = afterReName;
                if (a2 == null)
                {
                    root.nodes.Add(t);
                }
                else
                {
                    a2.nodes.Add(t);
                }
            }
        }

        #endregion

        #region 检索
        /// <summary>
        /// Searches the bill's tree for keyWord and returns the matching nodes as JSON, each with
        /// searchcount and searchpath filled in. It reads 0.xml from the split-output folder, so
        /// GetQdTree must have run for this bill. keyWord is appended as it is to XPath expressions
        /// and also used as a regular expression pattern, so it has to be valid in both places.
        /// </summary>
        public string SearchWord(string qdPath, string keyWord)
        {
            List<TreeNode> aa = new List<TreeNode>();

            string dzwjPath = Encoding.UTF8.GetString(Convert.FromBase64String(qdPath));
            string ffpath = Path.Combine(_Project.ProjectTempPath, Path.GetDirectoryName(dzwjPath), Path.GetFileNameWithoutExtension(dzwjPath), "filepath");

            XElement root = XDocument.Load(dzwjPath).Root;
            XAttribute xType = root?.Attribute("Type");
            // Without a Type attribute the root name picks the helper, and a root name outside
            // these three adds nothing, giving an empty JSON list.
            if (xType == null)
            {
                if (root.Name == "ZBqingdan2021" || root.Name == "ZBqd_Glyh2023")
                {
                    BillDataTreeHelper2 helper = new BillDataTreeHelper2();
                    string xmlPath = Path.Combine(ffpath, "0.xml");
                    var data = helper.GetZbqdTree(xmlPath);
                    SearchWord(aa, qdPath, data, keyWord);
                }
                else if (root.Name == "ZBqd_Galverio2023")
                {
                    BillDataHelper helper = new BillDataHelper();
                    string xmlPath = Path.Combine(ffpath, "0.xml");
                    var data = helper.LoadTreeFromFile(xmlPath);
                    // The root name is passed on only for these two roots, where the 企业概况 picture
                    // lookup uses it to choose a helper.
                    SearchWord(aa, qdPath, data, keyWord, root.Name);
                }
                else if (root.Name == "ZBqd_Pelterix2023")
                {
                    BillDataTreeHelper helper = new BillDataTreeHelper();
                    string xmlPath = Path.Combine(ffpath, "0.xml");
                    var data = helper.GetZbqdTree(xmlPath);
                    SearchWord(aa, qdPath, data, keyWord, root.Name);
                }
            }
            else if (xType.Value == "QingdanV2021" || xType.Value == "ZBqingdan2021")
            {
                BillDataXmlHelper helper = new BillDataXmlHelper();
                string xmlPath = Path.Combine(ffpath, "0.xml");
                List<TreeNode> data = new List<TreeNode>();
                TreeNode ttt = helper.LoadTree(xmlPath);
                data.Add(ttt);
                SearchWord(aa, qdPath, data, keyWord);
            }
            else if (xType.Value == "ZBqd_Galverio2023")
            {
                BillTreeHelper helper = new BillTreeHelper();
                string xmlPath = Path.Combine(ffpath, "0.xml");
                List<TreeNode> data = new List<TreeNode>();
                TreeNode ttt = helper.LoadBillTreeFromFile(xmlPath);
                data.Add(ttt);
                // This Type uses BillTreeHelper's own search, which also receives the temp folder
                // path.
                helper.GetSearchFile(aa, _Project.ProjectTempPath, qdPath, data, keyWord);
            }
            else
            {
                // Any other Type loads its tree with BillTreeHelper and searches it here.
                BillTreeHelper helper = new BillTreeHelper();
                string xmlPath = Path.Combine(ffpath, "0.xml");
                List<TreeNode> data = new List<TreeNode>();
                TreeNode ttt = helper.LoadBillTreeFromFile(xmlPath);
                data.Add(ttt);
                SearchWord(aa, qdPath, data, keyWord);
            }
            // aa holds each matched node once, in the order in which it was first found.
            return JsonHelper.Serialize(aa.ToList());
        }

        /// <summary>
        /// Depth-first over treeData: each leaf and the root with id 1 is rendered through
        /// QdFilePreView and its text counted, then the node's children are searched recursively.
        /// Matches accumulate on the TreeNode objects themselves, and result collects those
        /// objects.
        /// </summary>
        private void SearchWord(List<TreeNode> result, string qdPath, List<TreeNode> treeData, string keyWord, XName type = null)
        {
            // The bill path and its split folder are derived again, and the bill XML reloaded, on
            // every call, including every recursive one.
            string dzwjPath = Encoding.UTF8.GetString(Convert.FromBase64String(qdPath));
            string ffpath = Path.Combine(_Project.ProjectTempPath, Path.GetDirectoryName(dzwjPath), Path.GetFileNameWithoutExtension(dzwjPath), "filepath");

            XElement root = XDocument.Load(dzwjPath).Root;
            XAttribute xType = root?.Attribute("Type");

            foreach (var treeNode in treeData)
            {
                //树节点表名
                Dictionary<string, int> dic = new Dictionary<string, int>();
                // dic is rebuilt for each node and maps a label to its match count; searchpath
                // joins its entries as label：count with no separator, and searchcount is their
                // sum. Example: 工程概况表 with 3 and 《T1》劳动力计划表 with 2 give searchpath
                // 工程概况表：3《T1》劳动力计划表：2 and searchcount 5.
                if (treeNode.nodes == null || treeNode.id == 1)
                {
                    XmlNodeList xml = null;
                    // Titles in this set get the table-text count plus a second pass over picture
                    // tables; every other title gets only the text count.
                    if (treeNode.nodevalue == "工程概况表"
                        || treeNode.nodevalue == "工程特点及施工条件"
                        || treeNode.nodevalue == "企业概况"
                        || treeNode.nodevalue == "项目概况表（406）"
                        || treeNode.nodevalue == "工程概况"
                        )
                    {
                        // 2021版
                        var qd = QdFilePreView(qdPath, treeNode.nodevalue, treeNode.path ?? "");
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(qd);
                        // Selects text nodes inside td cells of any Table, narrowed by whatever
                        // keyWord adds to the expression.
                        xml = doc.SelectNodes("//Table//td//text()" + keyWord + "");

                        // A node is recorded as soon as any text node is selected, even if the
                        // regex then finds nothing, so it can appear with a count of 0.
                        if (xml.Count > 0)
                        {
                            int sum = 0;
                            foreach (XmlNode xmlNode in xml)
                            {
                                // Text nodes have no child nodes, so this test passes every text
                                // node the XPath returned.
                                if (!xmlNode.ChildNodes.OfType<XmlNode>().Any(x => x.NodeType != XmlNodeType.Text))
                                {
                                    // Adds the number of non-overlapping regex matches in each
                                    // text node. Example: two selected cells with 2 and 1 matches
                                    // give sum 3.
                                    sum = sum + Regex.Matches(xmlNode.InnerText, keyWord).Count;
                                }
                            }
                            // Stored under the fixed label 工程概况表, whatever the node's title.
                            dic.Add("工程概况表", sum);

                            // Looking the node up in result keeps it from being added twice; both
                            // branches write the same two fields.
                            TreeNode te = result.FirstOrDefault(x => x == treeNode);
                            if (te == null)
                            {
                                treeNode.searchpath = string.Join("", dic.Select(x => x.Key + "：" + x.Value.ToString()).ToList());
                                treeNode.searchcount = dic.Values.Sum();
                                result.Add(treeNode);
                            }
                            else
                            {
                                te.searchpath = string.Join("", dic.Select(x => x.Key + "：" + x.Value.ToString()).ToList());
                                te.searchcount = dic.Values.Sum();
                            }
                        }

                        //图片搜索
                        xml = doc.SelectNodes("//Table[@Name=\"图片\"]//text()");
                        // Text inside tables named 图片 holds table identifiers; each one is looked
                        // up and its content searched for keyWord, with counts added to dic under
                        // labels of the form 《id》 followed by a table title.
                        if (xml.Count > 0)
                        {
                            // For 企业概况, each identifier's content comes from the helper for the
                            // root name passed in as type, and only the 扩展信息 elements under QdList
                            // are searched.
                            if (treeNode.nodevalue == "企业概况")
                            {
                                foreach (XmlNode xmlNode in xml)
                                {
                                    string sa = "";
                                    string mlwjID = xmlNode.InnerText.Trim();
                                    if (type == "ZBqd_Galverio2023")
                                    {
                                        BillDataHelper helper = new BillDataHelper();
                                        sa = helper.GetLeafnodecontent(ffpath, mlwjID, null);
                                    }
                                    if (type == "ZBqd_Pelterix2023")
                                    {
                                        BillDataTreeHelper helper = new BillDataTreeHelper();
                                        sa = helper.GetLeafnodecontent(ffpath, mlwjID, null);
                                    }

                                    XmlDocument xmlDocument = new XmlDocument();
                                    xmlDocument.LoadXml(sa);
                                    XPathNavigator navigator = xmlDocument.CreateNavigator();
                                    // Each 扩展信息 element is reparsed on its own, so the //td lookup
                                    // below sees only that element.
                                    foreach (XPathNavigator doc2 in navigator.Select("//QdList//扩展信息"))
                                    {
                                        XmlDocument xmlDocument2 = new XmlDocument();
                                        xmlDocument2.LoadXml(doc2.OuterXml);
                                        XmlNodeList xmlNodeList = xmlDocument2.SelectNodes("//td//text()" + keyWord + "");
                                        int num = 0;
                                        foreach (XmlNode xmlNode2 in xmlNodeList)
                                        {
                                            if (!xmlNode2.ChildNodes.OfType<XmlNode>().Any(x => x.NodeType != XmlNodeType.Text))
                                            {
                                                string searchName = "";
                                                // Only text inside the two named tables counts;
                                                // hasParentNode receives the text node's parent and
                                                // a Table step with a Name predicate, and text
                                                // anywhere else leaves dic untouched.
                                                if (CommonHelper.hasParentNode(xmlNode2.ParentNode, "Table[@Name='3施工企业甲级工程数量情况表']"))
                                                {
                                                    searchName = "《" + mlwjID + "》" + "3施工企业甲级工程数量情况表";
                                                }
                                                else if (CommonHelper.hasParentNode(xmlNode2.ParentNode, "Table[@Name='4施工企业全部级别工程数量情况表 ']"))
                                                {
                                                    searchName = "《" + mlwjID + "》" + "4施工企业全部级别工程数量情况表";
                                                }
                                                if (!string.IsNullOrEmpty(searchName))
                                                {
                                                    num = Regex.Matches(xmlNode2.InnerText, keyWord).Count;
                                                    // The same label can recur across text nodes and
                                                    // 扩展信息 elements, so counts are added to the running
                                                    // total rather than replacing it.
                                                    if (dic.ContainsKey(searchName))
                                                    {
                                                        dic[searchName] = dic[searchName] + num;
                                                    }
                                                    else
                                                    {
                                                        dic.Add(searchName, num);
                                                    }

                                                    // result and the node's fields are updated after
                                                    // every counted text node, so they always reflect
                                                    // the totals so far.
                                                    TreeNode te = result.FirstOrDefault(x => x == treeNode);
                                                    if (te == null)
                                                    {
                                                        treeNode.searchpath = string.Join("", dic.Select(x => x.Key + "：" + x.Value.ToString()).ToList());
                                                        treeNode.searchcount = dic.Values.Sum();
                                                        result.Add(treeNode);
                                                    }
                                                    else
                                                    {
                                                        te.searchpath = string.Join("", dic.Select(x => x.Key + "：" + x.Value.ToString()).ToList());
                                                        te.searchcount = dic.Values.Sum();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For the other titles in the set, this node's raw content comes
                                // from the helper for the bill's Type, and its Mb_select entries,
                                // or Mb_option entries when there are none, are matched by 表号
                                // against each picture identifier.
                                if (xType.Value == "ZBqingdan2021" || xType.Value == "QingdanV2021")
                                {
                                    BillDataXmlHelper hepler = new BillDataXmlHelper();
                                    string sc = hepler.GetLeafnodecontent(ffpath, treeNode.path, "");
                                    doc.LoadXml(sc);
                                }
                                else
                                {
                                    BillTreeHelper hepler = new BillTreeHelper();
                                    string sc = hepler.GetLeafnodecontent(ffpath, treeNode.path, "");
                                    doc = new XmlDocument();
                                    doc.LoadXml(sc);
                                }
                                XPathNodeIterator xPathNode = doc.CreateNavigator().Select("//Mb_select");
                                if (xPathNode.Count <= 0)
                                {
                                    xPathNode = doc.CreateNavigator().Select("//Mb_option");
                                }
                                // Every entry whose 表号 equals an identifier is wrapped in an
                                // XcgcBbtfile root and its td text searched, so one identifier
                                // matching several entries has each of them counted.
                                foreach (XmlNode xmlNode in xml)
                                {
                                    foreach (XPathNavigator mb_option in xPathNode)
                                    {
                                        string mlwjID = xmlNode.InnerText.Trim();
                                        if (mb_option.SelectSingleNode("@表号").Value == mlwjID)
                                        {
                                            XmlDocument doc2 = new XmlDocument();
                                            doc2.LoadXml("<XcgcBbtfile version=\"2.0\">" + mb_option.InnerXml + "</XcgcBbtfile>");
                                            XmlNodeList xml2 = doc2.SelectNodes("//td//text()" + keyWord + "");
                                            int sum = 0;
                                            foreach (XmlNode xmlNode2 in xml2)
                                            {
                                                if (!xmlNode2.ChildNodes.OfType<XmlNode>().Any(x => x.NodeType != XmlNodeType.Text))
                                                {
                                                    string searchName = "";
                                                    // The label depends on which of five named tables
                                                    // hasParentNode reports for the text node, tested in
                                                    // this order; text outside all five is skipped.
                                                    if (CommonHelper.hasParentNode(xmlNode2, "Table[@Name='安全管理模式明细表']"))
                                                    {
                                                        searchName = "《" + mlwjID + "》" + "3施工企业甲级工程数量情况表";
                                                    }
                                                    else if (CommonHelper.hasParentNode(xmlNode2, "Table[@Name='投入主要施工机械设备表']"))
                                                    {
                                                        searchName = "《" + mlwjID + "》" + "4施工企业全部级别工程数量情况表";
                                                    }
                                                    else if (CommonHelper.hasParentNode(xmlNode2, "Table[@Name='投入的试验和检测仪器设备表']"))
                                                    {
                                                        searchName = "《" + mlwjID + "》" + "投入的试验和检测仪器设备表";
                                                    }
                                                    else if (CommonHelper.hasParentNode(xmlNode2, "Table[@Name='劳动力计划表']"))
                                                    {
                                                        searchName = "《" + mlwjID + "》" + "劳动力计划表";
                                                    }
                                                    else if (CommonHelper.hasParentNode(xmlNode2, "Table[@Name='临时实施管理组织']"))
                                                    {
                                                        searchName = "《" + mlwjID + "》" + "临时实施管理组织";
                                                    }
                                                    if (!string.IsNullOrEmpty(searchName))
                                                    {
                                                        // sum here is this text node's count alone, added to
                                                        // the label's running total below.
                                                        sum = Regex.Matches(xmlNode2.InnerText, keyWord).Count;
                                                        if (dic.ContainsKey(searchName))
                                                        {
                                                            dic[searchName] = dic[searchName] + sum;
                                                        }
                                                        else
                                                        {
                                                            dic.Add(searchName, sum);
                                                        }

                                                        TreeNode te = result.FirstOrDefault(x => x == treeNode);
                                                        if (te == null)
                                                        {
                                                            treeNode.searchpath = string.Join("", dic.Select(x => x.Key + "：" + x.Value.ToString()).ToList());
                                                            treeNode.searchcount = dic.Values.Sum();
                                                            result.Add(treeNode);
                                                        }
                                                        else
                                                        {
                                                            te.searchpath = string.Join("", dic.Select(x => x.Key + "：" + x.Value.ToString()).ToList());
                                                            te.searchcount = dic.Values.Sum();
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
                    else
                    {
                        //其他标题不预览值 只检索
                        var qd = QdFilePreView(qdPath, treeNode.nodevalue, treeNode.path ?? "");
                        // Other titles are previewed the same way, but the preview may not be
                        // well-formed XML, so parsing falls back in two steps.
                        XmlDocument doc = new XmlDocument();
                        try
                        {
                            doc.LoadXml(qd);

                        }
                        catch (XmlException)
                        {
                            // 检查是否需要添加指定 DTD
                            bool flage = qd.TrimStart().StartsWith("<html");
                            // Second try: a preview starting with <html is wrapped in an
                            // XcgcBbtfile root; anything else gets a LayuiTable DOCTYPE in front
                            // and a closing XcgcBbtfile tag after it, so it parses only if the
                            // preview itself opens that element.
                            string util = "";
                            if (flage)
                            {
                                util += "<XcgcBbtfile version=\"2.0\">" + qd + "</XcgcBbtfile>";
                            }
                            else
                            {
                                util += $"<!DOCTYPE LayuiTable SYSTEM \"LayuiTable.dtd\">" + qd + "</XcgcBbtfile>";
                            }
                            try
                            {
                                doc.LoadXml(util);
                            }
                            catch (XmlException)
                            {
                                // Last try: the preview is XML-escaped with SecurityElement.Escape
                                // and parsed again with the DOCTYPE prefix; an exception here is
                                // not caught and reaches the caller.
                                qd = SecurityElement.Escape(qd);
                                doc.LoadXml($"<!DOCTYPE LayuiTable SYSTEM \"LayuiTable.dtd\">" + qd + "</XcgcBbtfile>");
                            }
                        }
                        // The test uses qd after any escaping, and an escaped preview never starts
                        // with <html, so it takes the second expression.
                        string flage1 = qd.TrimStart().StartsWith("<html") ? "//Table//td//text()" + keyWord + "" : "//td//Text()" + keyWord + "";
                        xml = doc.SelectNodes(flage1);
                        if (xml.Count > 0)
                        {
                            int sum = 0;
                            foreach (XmlNode xmlNode in xml)
                            {
                                if (!xmlNode.ChildNodes.OfType<XmlNode>().Any(x => x.NodeType != XmlNodeType.Text))
                                {
                                    sum = sum + Regex.Matches(xmlNode.InnerText, keyWord).Count;
                                }
                            }
                            // Same fixed label and same add-or-update step as in the case above.
                            dic.Add("工程概况表", sum);

                            TreeNode te = result.FirstOrDefault(x => x == treeNode);
                            if (te == null)
                            {
                                treeNode.searchpath = string.Join("", dic.Select(x => x.Key + "：" + x.Value.ToString()).ToList());
                                treeNode.searchcount = dic.Values.Sum();
                                result.Add(treeNode);
                            }
                            else
                            {
                                te.searchpath = string.Join("", dic.Select(x => x.Key + "：" + x.Value.ToString()).ToList());
                                te.searchcount = dic.Values.Sum();
                            }
                        }
                    }
                }

                // Children are searched after the node itself, with type left null, so the
                // root-name choice in the 企业概况 branch applies only at the top level.
                if (treeNode.nodes != null && treeNode.nodes.Count > 0)
                {
                    SearchWord(result, qdPath, treeNode.nodes, keyWord);
                }
            }
        }
        #endregion
    }
}
