/*
 * Builds a project-summary XML for one bidder: a fixed template file is copied to the output path
 * and loaded, and the projSymmary element whose projName equals the bidder's ProjName2 value is
 * moved into a new document. Project values flagged for evaluation are written into nodes found by
 * XPaths from the validation collection. For two specific project names, evaluation and
 * technical-article lists are then rebuilt from the bidder's lists, with entry shape set by a
 * version comparison. The result overwrites the copied template and its XML text is returned, so
 * copy, load, select, import, fill and save must run in that order.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.Sl
{
    public partial class DataGenerateService_Glyh : IDataGenerateService
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this method into its callers. The method returns
        /// the saved XML text of the extracted summary, or an empty string when the template has no
        /// matching projSymmary. The xel parameter is not read anywhere in the body. The collection
        /// must hold ValidateInfo entries whose ColumnName values match the keys in
        /// ProjectInfoList, or no project values are written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ExportSymmaryXmlByProj(BidderFileInfo bidderFileInfo, string outlinefilepath,
           ThreadSafeObservableCollection<ValidateInfo> collection, XElement xel, string fulltemplatefilepath)
        {
            // 每次都必须从标准包重新复制，避免在自定义包基础上修改
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(outlinefilepath));
            // The template path is built by appending a fixed relative path to
            // fulltemplatefilepath with a Windows backslash. The true argument lets the copy
            // overwrite an earlier output at outlinefilepath. When a projSymmary matches, the
            // later Save replaces this full copy with the extracted summary. When none matches,
            // the full template copy stays on disk.
            File.Copy(fulltemplatefilepath + "\\TemplateFiles\\浙江绍兴单项工程\\管理系统评审客观分表.xml", outlinefilepath, true);
            // An empty string is the return value whenever no projSymmary matches. Callers can
            // test for it to tell that nothing was built.
            var currXml = "";
            var doc = new XmlDocument();
            // The copied template is loaded from the output path, not from the template folder, so
            // the standard template itself is never opened for writing.
            doc.Load(outlinefilepath);
            // If ProjectInfoList has no ProjName2 key, projname is null. Concatenating null in the
            // XPath gives an empty projName test, and the switch further down then matches neither
            // case.
            var projname = bidderFileInfo.ProjectInfoList.Where(a => a.Key == "ProjName2")
                .Select(a => a.Value).FirstOrDefault();
            // Only the first projSymmary whose projName attribute matches the ProjName2 value is
            // used. The value is written into the XPath predicate between single quotes.
            // If nothing matches, nothing is built or saved and the method
            // returns an empty string.
            var xnod = doc.SelectSingleNode("//Document/projSymmary[@projName='" + projname + "']");
            // Everything below runs only when the template holds a projSymmary for this project.
            // Otherwise no summary is written and the template copy is left as it is.
            if (xnod != null)
            {
                // A separate document is used so that the saved file holds only the selected
                // project's summary and none of the template's other projects.
                var symmaryImportDoc = new XmlDocument();
                // The empty third argument means the declaration is written without a standalone
                // attribute. The declaration must be added before the root element so it comes
                // first in the saved file.
                symmaryImportDoc.AppendChild(symmaryImportDoc.CreateXmlDeclaration("1.0", "UTF-8", ""));

                // ImportNode with deep set to true copies the node and all its descendants into
                // the new document. This step is needed because a node that belongs to one
                // XmlDocument cannot be appended to another.
                XmlNode xnodclone = symmaryImportDoc.ImportNode(xnod, true);
                // Removing all attributes drops projName and any other attribute from the copied
                // root. Only its children carry over into the saved summary.
                xnodclone.Attributes.RemoveAll();
                // The imported node becomes the document element, so XPaths used below that start
                // with //projSymmary resolve against it.
                symmaryImportDoc.AppendChild(xnodclone);

                // Each project key/value pair from the bidder is matched against the validation
                // collection by column name. Only the first ValidateInfo whose ColumnName equals
                // the key is considered. If ProjectInfoList holds the same key twice, both values
                // are written to the same node, one after the other.
                foreach (var projinfo in bidderFileInfo.ProjectInfoList)
                {
                    var currvalidateInfo = collection.FirstOrDefault((ValidateInfo d) => d.ColumnName == projinfo.Key);
                    // Only entries whose IsEvaluate is the fixed flag string "是" are copied into
                    // the summary. Entries that are missing or unflagged leave the template's
                    // value for that node untouched.
                    if (currvalidateInfo != null && currvalidateInfo.IsEvaluate == "是")
                    {
                        // XmlNodePath is used as an XPath over the new document. A path only takes
                        // effect if it addresses a node that sits inside the copied projSymmary.
                        var projouterxml = currvalidateInfo.XmlNodePath;

                        if (!string.IsNullOrEmpty(projouterxml))
                        {
                            // SelectSingleNode returns the first match only, so if a path matches
                            // several nodes, just the first one gets the value.
                            var xnode = symmaryImportDoc.SelectSingleNode(projouterxml);
                            if (xnode != null)
                            {
                                // The value is written as-is through XmlHelper. A path that finds
                                // no node is skipped silently instead of failing the export.
                                XmlHelper.WriteNodeValue(xnode, projinfo.Value);
                            }
                        }
                    }
                }

                // isnewsupply holds the result of FormatHelper.SortIdxCompare on the bidder's
                // current update version and a fixed version key, with false as the third
                // argument. When it is true, primary-evaluation entries get six titleNum children;
                // when false, they get only the first three (serial number, factor and standard).
                var isnewsupply = FormatHelper.SortIdxCompare(bidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "309067-2016-04-14#00", false);
                // Only two exact project names rebuild lists. Any other project name skips the
                // switch, and those lists keep whatever the template held.
                switch (projname)
                {
                    // The first project fills three lists: xmXmbsEvluatefResultList from
                    // PrimaryEvaluateInfoList, xmTechArticlesList from TechArticlesList, and
                    // swbxmXmbsEvluatefResultList from SwbPrimaryEvaluateInfoList.
                    case "杭州地铁3号线二期工程TJ3-2-1（西二次通风机房3331)通风、空调及供暖系统":
                        // Each list node is filled only if the template's projSymmary contains it.
                        // A list missing from the template is skipped without error.
                        var xnoderw1 = symmaryImportDoc.SelectSingleNode("//projSymmary/xmXmbsEvluatefResultList");
                        if (xnoderw1 != null)
                        {
                            // Clearing InnerXml removes the template's placeholder children before
                            // appending, so the list ends up holding only the entries built here.
                            xnoderw1.InnerXml = string.Empty;
                            // idx1 starts at 1 for each list and rises once per appended entry.
                            // Numbering therefore restarts in every list.
                            var idx1 = 1;
                            foreach (var pfdetailinfofi in bidderFileInfo.PrimaryEvaluateInfoList)
                            {
                                #region
                                // The version check is made for every entry, but it gives the same
                                // answer for the whole list because isnewsupply is computed once
                                // before the switch.
                                if (isnewsupply)
                                {
                                    // Each entry is an xmXmbsEvluatefResult element with id and
                                    // sortid attributes, followed by titleNum children. Each
                                    // child's type, len and scoreName attributes describe the
                                    // field it holds.
                                    var findfinew = symmaryImportDoc.CreateElement("xmXmbsEvluatefResult");

                                    // id is the plain counter, such as "1", "2" or "12".
                                    XmlHelper.WriteAttribute(symmaryImportDoc, idx1.ToString(), findfinew, "id");
                                    // sortid is the counter left-padded with zeros to at least
                                    // three characters. For example, 1 becomes "001" and 12
                                    // becomes "012", while 1000 stays "1000" because PadLeft never
                                    // truncates.
                                    XmlHelper.WriteAttribute(symmaryImportDoc, idx1.ToString().PadLeft(3, '0'), findfinew, "sortid");
                                    idx1++;
                                    //序号
                                    var titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "序号", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.TitleNum);
                                    findfinew.AppendChild(titlenumnode);

                                    //评审因素
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "PSYS", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "评审因素", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSYS);
                                    findfinew.AppendChild(titlenumnode);

                                    //评审标准
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "PSBZ", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "评审标准(包括评分标准)", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSBZ);
                                    findfinew.AppendChild(titlenumnode);

                                    // The Content value goes into a titleNum with len 40000, the
                                    // widest field in this entry.
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "40000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "备注", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.Content);
                                    findfinew.AppendChild(titlenumnode);

                                    //响应条文号
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "4000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "文件细目(包括目录名称)", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.FileNodeNew);
                                    findfinew.AppendChild(titlenumnode);

                                    // The PSFF value is the sixth and last child, and it is
                                    // written only in the isnewsupply branch.
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "YJKCS", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "200", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "原件考察是否参与评标", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSFF);
                                    findfinew.AppendChild(titlenumnode);


                                    // The entry is appended only after all its children are
                                    // attached, so it is never left half-built in the list.
                                    xnoderw1.AppendChild(findfinew);
                                }
                                else
                                {
                                    // The older layout repeats the first three children of the
                                    // newer one with the same attributes. It leaves out Content,
                                    // FileNodeNew and PSFF.
                                    var findfi = symmaryImportDoc.CreateElement("xmXmbsEvluatefResult");

                                    XmlHelper.WriteAttribute(symmaryImportDoc, idx1.ToString(), findfi, "id");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, idx1.ToString().PadLeft(3, '0'), findfi, "sortid");
                                    idx1++;
                                    //序号
                                    var titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "序号", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.TitleNum);
                                    findfi.AppendChild(titlenumnode);

                                    //评审因素
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "PSYS", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "评审因素", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSYS);
                                    findfi.AppendChild(titlenumnode);

                                    //评审标准
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "PSBZ", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "评审标准(包括评分标准)", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSBZ);
                                    findfi.AppendChild(titlenumnode);


                                    xnoderw1.AppendChild(findfi);
                                }
                                #endregion



                            }
                        }

                        // The technical-article list has a single layout regardless of
                        // isnewsupply. Its entries use the same xmXmbsEvluatefResult element name
                        // as the evaluation lists.
                        var xnoderx = symmaryImportDoc.SelectSingleNode("//projSymmary/xmTechArticlesList");
                        if (xnoderx != null)
                        {
                            // Cleared for the same reason as the evaluation list, so template
                            // placeholders do not mix with generated entries.
                            xnoderx.InnerXml = string.Empty;
                            var idx1 = 1;
                            // Each TechArticlesList item produces one entry with eight titleNum
                            // children. Their values come, in order, from TitleNum, Title,
                            // PsysMinScore, PsysMaxScore, PfName, PfysMinSocre, PfysMaxSocre and
                            // PfbzName.
                            foreach (var pfdetailinfofi in bidderFileInfo.TechArticlesList)
                            {
                                // A new idx1 is declared in this block scope, so numbering here
                                // starts again at 1, independent of the evaluation list above.
                                var findfiw = symmaryImportDoc.CreateElement("xmXmbsEvluatefResult");
                                XmlHelper.WriteAttribute(symmaryImportDoc, idx1.ToString(), findfiw, "id");
                                XmlHelper.WriteAttribute(symmaryImportDoc, idx1.ToString().PadLeft(3, '0'), findfiw, "sortid");
                                idx1++;
                                //序号
                                var titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "序号", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.TitleNum);
                                findfiw.AppendChild(titlenumnode);

                                //评审因素
                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "PSYS", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "评审因素", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.Title);
                                findfiw.AppendChild(titlenumnode);

                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "PSBZ", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "3000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "实质性条款分值下限(1分=2分)", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PsysMinScore);
                                findfiw.AppendChild(titlenumnode);

                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                // In this case the PsysMaxScore and PfysMinSocre children have len
                                // 10000. The second project case writes them with len 3000.
                                XmlHelper.WriteAttribute(symmaryImportDoc, "10000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "实质性条款分值上限(1分=2分)", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PsysMaxScore);
                                findfiw.AppendChild(titlenumnode);

                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "3000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "非实质性条款分值下限(1分=2分)", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PfName);
                                findfiw.AppendChild(titlenumnode);

                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "YJKCS", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "10000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "非实质性条款分值上限(1分=2分)", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PfysMinSocre);
                                findfiw.AppendChild(titlenumnode);

                                // The last two children are typed Decimal, while the others are
                                // typed String or use the PSYS, PSBZ and YJKCS type markers.
                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "Decimal", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "3000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "非实质性条款分值上限(1分=2分)", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PfysMaxSocre);
                                findfiw.AppendChild(titlenumnode);

                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "Decimal", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "3000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "非实质性条款分值上限(1分=2分)", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PfbzName);
                                findfiw.AppendChild(titlenumnode);


                                // An empty TechArticlesList leaves the cleared list node with no
                                // children, and it is still saved that way.
                                xnoderx.AppendChild(findfiw);
                            }
                        }

                        // This list exists only in the first project's branch. It is filled from
                        // SwbPrimaryEvaluateInfoList with the same two layouts used for the
                        // primary evaluation list.
                        var xnoderswb = symmaryImportDoc.SelectSingleNode("//projSymmary/swbxmXmbsEvluatefResultList");
                        if (xnoderswb != null)
                        {
                            // Clearing happens even when SwbPrimaryEvaluateInfoList is empty, so
                            // the saved list node is then empty.
                            xnoderswb.InnerXml = string.Empty;
                            var idx1 = 1;
                            foreach (var pfdetailinfofi in bidderFileInfo.SwbPrimaryEvaluateInfoList)
                            {
                                #region
                                // The same isnewsupply flag picks between the six-child and
                                // three-child layouts, so both evaluation lists in this case
                                // always share one layout.
                                if (isnewsupply)
                                {
                                    var findfinew = symmaryImportDoc.CreateElement("xmXmbsEvluatefResult");

                                    XmlHelper.WriteAttribute(symmaryImportDoc, idx1.ToString(), findfinew, "id");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, idx1.ToString().PadLeft(3, '0'), findfinew, "sortid");
                                    idx1++;
                                    //序号
                                    var titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "序号", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.TitleNum);
                                    findfinew.AppendChild(titlenumnode);

                                    //评审因素
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "PSYS", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "评审因素", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSYS);
                                    findfinew.AppendChild(titlenumnode);

                                    //评审标准
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "PSBZ", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "评审标准(包括评分标准)", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSBZ);
                                    findfinew.AppendChild(titlenumnode);

                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "40000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "备注", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.Content);
                                    findfinew.AppendChild(titlenumnode);

                                    //响应条文号
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "4000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "文件细目(包括目录名称)", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.FileNodeNew);
                                    findfinew.AppendChild(titlenumnode);

                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "YJKCS", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "200", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "原件考察是否参与评标", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSFF);
                                    findfinew.AppendChild(titlenumnode);


                                    // Appended into the swb list node, not the primary list, even
                                    // though the element name is the same.
                                    xnoderswb.AppendChild(findfinew);
                                }
                                else
                                {
                                    // The older three-child layout, the same as in the primary
                                    // list.
                                    var findfi = symmaryImportDoc.CreateElement("xmXmbsEvluatefResult");

                                    XmlHelper.WriteAttribute(symmaryImportDoc, idx1.ToString(), findfi, "id");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, idx1.ToString().PadLeft(3, '0'), findfi, "sortid");
                                    idx1++;
                                    //序号
                                    var titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "序号", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.TitleNum);
                                    findfi.AppendChild(titlenumnode);

                                    //评审因素
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "PSYS", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "评审因素", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSYS);
                                    findfi.AppendChild(titlenumnode);

                                    //评审标准
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "PSBZ", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "评审标准(包括评分标准)", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSBZ);
                                    findfi.AppendChild(titlenumnode);


                                    // Each entry gets the next sortid in this list's own sequence,
                                    // starting from "001".
                                    xnoderswb.AppendChild(findfi);
                                }
                                #endregion



                            }
                        }




                        // After break, control goes straight to saving. Lists not handled by this
                        // case keep their template contents.
                        break;
                    // The second project writes its primary evaluation entries into
                    // norXmXmbsEvluatefResultList instead of xmXmbsEvluatefResultList. It has no
                    // swb list step.
                    case "杭州地铁3号线二期工程TJ3-2-2（东二次通风机房3332)通风、空调及供暖系统":

                        // If the template's projSymmary has no norXmXmbsEvluatefResultList, the
                        // primary evaluation entries are not written at all for this project.
                        var xnoderw = symmaryImportDoc.SelectSingleNode("//projSymmary/norXmXmbsEvluatefResultList");
                        if (xnoderw != null)
                        {
                            // Template placeholders are removed so that only generated entries
                            // remain under this node.
                            xnoderw.InnerXml = string.Empty;
                            // idx is local to this case block and starts at 1, which gives ids
                            // "1", "2" and so on, and sortids "001", "002" and so on.
                            var idx = 1;
                            foreach (var pfdetailinfofi in bidderFileInfo.PrimaryEvaluateInfoList)
                            {
                                #region
                                // As in the first case, isnewsupply picks the six-child or
                                // three-child layout for every entry in the list.
                                if (isnewsupply)
                                {
                                    var findfinew = symmaryImportDoc.CreateElement("xmXmbsEvluatefResult");

                                    XmlHelper.WriteAttribute(symmaryImportDoc, idx.ToString(), findfinew, "id");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, idx.ToString().PadLeft(3, '0'), findfinew, "sortid");
                                    idx++;
                                    //序号
                                    var titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "序号", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.TitleNum);
                                    findfinew.AppendChild(titlenumnode);

                                    //评审因素
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "PSYS", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "评审因素", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSYS);
                                    findfinew.AppendChild(titlenumnode);

                                    //评审标准
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "PSBZ", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "评审标准(包括评分标准)", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSBZ);
                                    findfinew.AppendChild(titlenumnode);

                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "40000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "备注", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.Content);
                                    findfinew.AppendChild(titlenumnode);

                                    //响应条文号
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "4000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "文件细目(包括目录名称)", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.FileNodeNew);
                                    findfinew.AppendChild(titlenumnode);

                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "YJKCS", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "200", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "原件考察是否参与评标", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSFF);
                                    findfinew.AppendChild(titlenumnode);


                                    // Entries are appended in PrimaryEvaluateInfoList order, so id
                                    // and sortid follow that order.
                                    xnoderw.AppendChild(findfinew);
                                }
                                else
                                {
                                    // The older three-child layout leaves out Content, FileNodeNew
                                    // and PSFF.
                                    var findfi = symmaryImportDoc.CreateElement("xmXmbsEvluatefResult");

                                    XmlHelper.WriteAttribute(symmaryImportDoc, idx.ToString(), findfi, "id");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, idx.ToString().PadLeft(3, '0'), findfi, "sortid");
                                    idx++;
                                    //序号
                                    var titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "序号", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.TitleNum);
                                    findfi.AppendChild(titlenumnode);

                                    //评审因素
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "PSYS", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "评审因素", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSYS);
                                    findfi.AppendChild(titlenumnode);

                                    //评审标准
                                    titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "PSBZ", titlenumnode, "type");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                    XmlHelper.WriteAttribute(symmaryImportDoc, "评审标准(包括评分标准)", titlenumnode, "scoreName");
                                    XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PSBZ);
                                    findfi.AppendChild(titlenumnode);


                                    xnoderw.AppendChild(findfi);
                                }
                                #endregion



                            }
                        }

                        // The technical-article list is filled the same way as in the first case,
                        // into the same xmTechArticlesList node.
                        var xnoderx1 = symmaryImportDoc.SelectSingleNode("//projSymmary/xmTechArticlesList");
                        if (xnoderx1 != null)
                        {
                            // Cleared before filling so template entries are not kept next to
                            // generated ones.
                            xnoderx1.InnerXml = string.Empty;
                            var idx = 1;
                            // Each article again yields eight titleNum children, taken from the
                            // same eight properties in the same order as in the first case.
                            foreach (var pfdetailinfofi in bidderFileInfo.TechArticlesList)
                            {
                                var findfiw = symmaryImportDoc.CreateElement("xmXmbsEvluatefResult");
                                XmlHelper.WriteAttribute(symmaryImportDoc, idx.ToString(), findfiw, "id");
                                XmlHelper.WriteAttribute(symmaryImportDoc, idx.ToString().PadLeft(3, '0'), findfiw, "sortid");
                                idx++;
                                //序号
                                var titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "序号", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.TitleNum);
                                findfiw.AppendChild(titlenumnode);

                                //评审因素
                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "PSYS", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "2000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "评审因素", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.Title);
                                findfiw.AppendChild(titlenumnode);

                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "PSBZ", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "3000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "实质性条款分值下限(1分=2分)", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PsysMinScore);
                                findfiw.AppendChild(titlenumnode);

                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                // Here the PsysMaxScore child has len 3000.
                                XmlHelper.WriteAttribute(symmaryImportDoc, "3000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "实质性条款分值上限(1分=2分)", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PsysMaxScore);
                                findfiw.AppendChild(titlenumnode);

                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "String", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "3000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "非实质性条款分值下限(1分=2分)", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PfName);
                                findfiw.AppendChild(titlenumnode);

                                // Here the PfysMinSocre child has len 3000, where the first case
                                // uses 10000.
                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "YJKCS", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "3000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "非实质性条款分值上限(1分=2分)", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PfysMinSocre);
                                findfiw.AppendChild(titlenumnode);

                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "Decimal", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "3000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "非实质性条款分值上限(1分=2分)", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PfysMaxSocre);
                                findfiw.AppendChild(titlenumnode);

                                titlenumnode = symmaryImportDoc.CreateElement("titleNum");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "Decimal", titlenumnode, "type");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "3000", titlenumnode, "len");
                                XmlHelper.WriteAttribute(symmaryImportDoc, "非实质性条款分值上限(1分=2分)", titlenumnode, "scoreName");
                                XmlHelper.WriteNodeValue(titlenumnode, pfdetailinfofi.PfbzName);
                                findfiw.AppendChild(titlenumnode);


                                // Entries are appended in TechArticlesList order, with numbering
                                // restarting at 1 for this list.
                                xnoderx1.AppendChild(findfiw);
                            }
                        }


                        break;
                }




                // Saving to outlinefilepath replaces the full template copied at the start. Only
                // the extracted and filled projSymmary, with its declaration, is left in the file.
                symmaryImportDoc.Save(outlinefilepath);
                // The returned text is read from the in-memory document after saving, so it holds
                // the same content that was written to disk.
                currXml = symmaryImportDoc.InnerXml;
            }

            // Returns the summary XML text, or the empty string set at the start when no
            // projSymmary matched the project name.
            return currXml;
        }


    }
}
