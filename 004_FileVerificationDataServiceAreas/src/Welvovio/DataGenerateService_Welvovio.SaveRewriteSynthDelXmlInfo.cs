/*
 * Copies a template XML to the output path, cuts one element subtree out of it into a fresh
 * document declared as gb2312, fills that document from the bidder's data, and saves it back over
 * the copy. SaveRewriteSynthDelXmlInfo first writes single values from ProjectInfoList through
 * XPaths held in validateInfoList, then passes the document to CommonTableWriteToDoc, then clears
 * and rebuilds ten list nodes, each as numbered record elements holding cell elements. A version
 * comparison against "2021.3.0" and three project values are computed once and shared by several
 * of those sections, and both evaluation sections write into the same PrimaryEvaluateInfoList
 * items. The finished document's XML text is returned; when the subtree root is not found, the
 * copied template is left as it is and an empty string is returned.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Welvovio;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.Welvovio
{
    public partial class DataGenerateService_Welvovio : IDataGenerateService
    {
        /// <summary>
        /// Returns newDoc.InnerXml after saving it to bidderTagXmlPath, or "" when the
        /// qualification element is missing. ccsbFieldMappingX and tableValidateList are only
        /// handed on to CommonTableWriteToDoc, while validateInfoList is also read here for the
        /// single-value pass. Each list section clears and rebuilds its own node, so the sections
        /// do not depend on one another's output. Order matters only for the values computed before
        /// the JS section and for the PSBZ changes written onto the shared PrimaryEvaluateInfoList
        /// items.
        /// </summary>
        private string SaveRewriteSynthDelXmlInfo(BidderFileInfo bidderFileInfo, string bidderTagXml, string bidderTagXmlPath, ThreadSafeObservableCollection<ValidateInfo> validateInfoList, ThreadSafeObservableCollection<TableValidate> tableValidateList, XElement ccsbFieldMappingX, string tempSaveFullPath)
        {
            // Creates the output folder before the copy. CreateDirectory does nothing when the
            // folder already exists, so repeated runs are harmless here.
            Directory.CreateDirectory(Path.GetDirectoryName(bidderTagXmlPath));
            // The source path is built by plain string concatenation, not Path.Combine, so the
            // separator has to come from tempSaveFullPath or from the constant. Overwrite is true,
            // so a file left at bidderTagXmlPath by an earlier run is replaced. The copy happens
            // before any check, so the output path holds the template even when the qualification
            // element is later not found.
            File.Copy(tempSaveFullPath + Gv.CcsbConstAttr.专业工程.EfmesmXml路径, bidderTagXmlPath, true);
            // Stays empty unless the qualification element is found and the new document is built
            // and saved.
            string result = "";
            var myDataDoc = new XmlDocument();
            // The copy is loaded, not the template, so the template file under tempSaveFullPath is
            // only ever read.
            myDataDoc.Load(bidderTagXmlPath);

            // Selects the first element in document order that is named by the qualification
            // constant and is a direct child of any element named bidderTagXml, at any depth.
            // bidderTagXml is pasted into the XPath as it is, so it must be a plain element name
            // for the expression to parse.
            var myNode = myDataDoc.SelectSingleNode("//" + bidderTagXml + "/" + Gv.CcsbConstAttr.专业工程.Specialized_EngineeringQualification);
            if(myNode != null)
            {
                // The new document receives only the qualification subtree. Everything else in the
                // template, including the wrapping bidderTagXml element, is left out of the
                // result.
                var newDoc = new XmlDocument();
                //加入XML的声明段落,<?xml version="1.0" encoding="gb2312"?>
                newDoc.AppendChild(newDoc.CreateXmlDeclaration("1.0", "gb2312", ""));
                // ImportNode with deep=true copies the element and all of its descendants into
                // newDoc. AppendChild needs this because it rejects a node owned by another
                // document, so myNode itself could not be appended.
                var newNode = newDoc.ImportNode(myNode, true);
                // Clears the attributes of the copied root element only. Attributes on its
                // descendant elements are kept.
                newNode.Attributes.RemoveAll();
                // The imported element becomes the document element, so every XPath looked up
                // later in newDoc can only match nodes inside this subtree.
                newDoc.AppendChild(newNode);

                #region 专业资质下的项目名称等写入
                // A project value is written only when a validate entry with the same XmlFlag
                // exists and its IsEvaluate is exactly "true", compared case-sensitively.
                // FirstOrDefault takes the first matching entry, so later entries that share the
                // XmlFlag have no effect.
                foreach (var projectInfo in bidderFileInfo.ProjectInfoList)
                {
                    var singleCheckInfo = validateInfoList.FirstOrDefault(v => v.XmlFlag == projectInfo.MarkName);
                    //解析
                    if (singleCheckInfo != null && singleCheckInfo.IsEvaluate == "true")
                    {
                        // && binds tighter than ||, so this reads as: LinkID is empty, or the
                        // project is not hidden, or (Type is "toggle" and XmlSaveType is not
                        // "PlusMinusGroup" and WordFieldName is not in
                        // Env_Welvovio.HideNotOutputCodes). For example, a hidden project whose
                        // entry has a LinkID and Type "text" is not written. The same entry with
                        // Type "toggle" and a WordFieldName missing from that list is written.
                        if (string.IsNullOrEmpty(singleCheckInfo.LinkID) || !projectInfo.IsHide || singleCheckInfo.Type == "toggle" && singleCheckInfo.XmlSaveType != "PlusMinusGroup" && !Env_Welvovio.HideNotOutputCodes.Contains( singleCheckInfo.WordFieldName))
                        {
                            // The path is evaluated against newDoc, so a path that only matches
                            // outside the copied subtree finds nothing. Entries with an empty path
                            // and paths that select no node are both skipped without error.
                            string xpath = singleCheckInfo.XmlNodePath;
                            if (!string.IsNullOrEmpty(xpath))
                            {
                                var node = newDoc.SelectSingleNode(xpath);
                                if (node != null)
                                {
                                    // The raw projectInfo.Value is passed straight to
                                    // XmlHelper.WriteNodeValue; nothing here formats or trims it.
                                    XmlHelper.WriteNodeValue(node, projectInfo.Value);
                                }
                            }
                        }
                    }
                }
                #endregion

                //公路业绩
                CommonTableWriteToDoc(bidderFileInfo, ccsbFieldMappingX, validateInfoList, tableValidateList, newDoc);

                #region 施工决算造价

                // Cost list built from the project table named "I5". Setting InnerXml to empty
                // removes every child the template had under this node and keeps the node's own
                // attributes, so only generated records end up inside. The node is cleared even
                // when no I5 table exists, and in that case it stays empty.
                var nodeMoney = newDoc.SelectSingleNode(Gv.CcsbConstAttr.专业工程.MoneyFormXml);
                if (nodeMoney != null)
                {
                    //先清空列表下的节点
                    nodeMoney.InnerXml = string.Empty;
                    // Only the first table whose TableName_En is "I5" is used; any later table
                    // with that name is ignored.
                    var moneyTable = bidderFileInfo.ProjectTableList.FirstOrDefault(table => table.TableName_En == "I5");
                    if (moneyTable != null)
                    {
                        // Row numbers start at 1 and go up by one per written record. ListId gets
                        // the plain number and ListNo gets it left-padded with zeros to three
                        // characters. Row 7 gives "7" and "007", row 12 gives "12" and "012", and
                        // row 1000 gives "1000" for both, because PadLeft never shortens a string.
                        var rowIdx = 1;
                        foreach (var moneyRow in moneyTable.TabRows)
                        {
                            // Each record gets three cells. Every cell carries a name attribute,
                            // an identify define code attribute and a file-node attribute,
                            // followed by its value, in that order.
                            var moneyRecord = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.RecordTag);
                            //写List_ID属性
                            XmlHelper.WriteAttribute(newDoc, rowIdx.ToString(), moneyRecord, Gv.CcsbConstAttr.专业工程.ListIdAttr);
                            //写List_No
                            XmlHelper.WriteAttribute(newDoc, rowIdx.ToString().PadLeft(3, '0'), moneyRecord, Gv.CcsbConstAttr.专业工程.ListNoAttr);
                            rowIdx++;

                            // The first cell's file-node attribute is the NullXml constant, while
                            // the other two cells take entries from FileNodeValue.
                            var cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.BillFormProjectInfo.Identify_DefineCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.NullXml, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            // The three cells take the row entries with the keys "2", "3" and "4",
                            // in that order. FirstOrDefault over key-value pairs returns
                            // default(KeyValuePair) when a key is missing, and its Value is null.
                            // The following .Value therefore expects each key to be present in
                            // every row.
                            var newValue = moneyRow.TabRows.FirstOrDefault(cell => cell.Key == "2").Value.Value;
                            XmlHelper.WriteNodeValue(cellNode, newValue);
                            moneyRecord.AppendChild(cellNode);
                            // cellNode is reused for each new cell. The previous element is
                            // already attached to moneyRecord, so reassigning the variable does
                            // not drop it.
                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.Content, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.BillFormProjectInfo.SumMoney_DefineCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.SumMoney, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            newValue = moneyRow.TabRows.FirstOrDefault(cell => cell.Key == "3").Value.Value;
                            XmlHelper.WriteNodeValue(cellNode, newValue);
                            moneyRecord.AppendChild(cellNode);
                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.BillFormProjectInfo.DeductionMoney_DefineCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.DeductionMoney, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            newValue = moneyRow.TabRows.FirstOrDefault(cell => cell.Key == "4").Value.Value;
                            XmlHelper.WriteNodeValue(cellNode, newValue);
                            moneyRecord.AppendChild(cellNode);
                            // Records are appended in TabRows enumeration order, which also fixes
                            // their ListId and ListNo numbering.
                            nodeMoney.AppendChild(moneyRecord);
                        }
                    }
                }

                #endregion

                #region 财务资料-初步评审表5 JS形式对应节点的写入
                // JS-style evaluation list built from PrimaryEvaluateInfoList. The grade and veto
                // lookups below each take the first ProjectInfoList value with the given MarkName,
                // or null when there is none. They are shared with the PS section further down.
                var nodePrimaryEvaluateJZGF = newDoc.SelectSingleNode(Gv.CcsbConstAttr.专业工程.PrimaryQualificationCheckJzgfXml);
                //获取项目级别
                string level = bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.公路.Project_Grade).Select(r => r.Value).FirstOrDefault();
                // performanceLevel decides both whether the grade title rows are written and which
                // text fills their standard cell. Every check on it uses IsNullOrEmpty or an exact
                // comparison, so null and "" are treated alike.
                string performanceLevel = bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.公路.Performance_Grade).Select(r => r.Value).FirstOrDefault();
                // vetoStandard replaces PSBZ on every item whose PSYS is "否决条款". When no
                // Veto_Standard entry exists, those items end up with PSBZ set to null.
                string vetoStandard = bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.公路.Veto_Standard).Select(r => r.Value).FirstOrDefault();
                //判断是否为评审类
                var isReviewArticle = FormatHelper.SortIdxCompare(bidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "2021.3.0", true);

                // isReviewArticle, computed just above from the current update version and
                // "2021.3.0", stays fixed for the whole call. It chooses between FieldCode-driven
                // template texts and the version-dependent row filtering used in this section and
                // later ones.
                if (nodePrimaryEvaluateJZGF != null)
                {
                    //先清空列表下的节点
                    nodePrimaryEvaluateJZGF.InnerXml = string.Empty;
                    // rowIdx only advances when a record is written, so skipped items leave no
                    // gap. If the second of three items is skipped, the records are numbered 001
                    // and 002.
                    int rowIdx = 1;
                    foreach (var item in bidderFileInfo.PrimaryEvaluateInfoList)
                    {
                        // The assignment goes into the shared item object, so it stays on
                        // bidderFileInfo.PrimaryEvaluateInfoList after this method returns. The PS
                        // section reads the same items again.
                        if (item.PSYS == "否决条款")
                        {
                            item.PSBZ = vetoStandard;
                        }

                        // With isReviewArticle false, a second SortIdxCompare with flag false
                        // decides which title may be dropped: TitleNum_2_4 on one branch,
                        // TitleNum_2_4_5 on the other. That title is skipped only when
                        // performanceLevel is null or empty. Every other item goes on to be
                        // written.
                        if (!isReviewArticle)
                        {
                            // The same call with the same arguments is repeated for the standard
                            // cell below, so the branch taken here always matches the one taken
                            // there.
                            if (FormatHelper.SortIdxCompare(bidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "2021.3.0", false))
                            {
                                if (item.TitleNum == Gv.CcsbConstAttr.公路.PrimaryQualificationCheck_JZGF.TitleNum_2_4 && string.IsNullOrEmpty(performanceLevel))
                                {
                                    // continue runs before rowIdx is incremented, so the next
                                    // written record takes this number.
                                    continue;
                                }
                            }
                            else if (item.TitleNum == Gv.CcsbConstAttr.公路.PrimaryQualificationCheck_JZGF.TitleNum_2_4_5 && string.IsNullOrEmpty(performanceLevel))
                            {
                                continue;
                            }
                        }

                        // Records hold five cells in a fixed order: title number, content, PSYS,
                        // standard and file node. Name attributes come from the WinningBidderTable
                        // constants and identify codes from PrimaryCheckJzgf.
                        var recordNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.RecordTag);
                        XmlHelper.WriteAttribute(newDoc, rowIdx.ToString(), recordNode, Gv.CcsbConstAttr.专业工程.ListIdAttr);
                        XmlHelper.WriteAttribute(newDoc, rowIdx.ToString().PadLeft(3, '0'), recordNode, Gv.CcsbConstAttr.专业工程.ListNoAttr);
                        rowIdx++;

                        var cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PrimaryCheckJzgf.TitleNumCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, item.TitleNum);
                        recordNode.AppendChild(cellNode);


                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.Content, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PrimaryCheckJzgf.ContentCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.Content, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, item.Content);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PrimaryCheckJzgf.PsysCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, item.PSYS);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSBZ, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PrimaryCheckJzgf.PsbzCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PSBZ, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);

                        // Standard cell text. For review articles, FieldCode selects a template
                        // text. Otherwise the version branch decides, following the same split as
                        // the skip check above.
                        if (isReviewArticle)
                        {
                            //根据模版生成专业工程表5中的规则写入信息
                            if (item.FieldCode == "t5psbz_js")
                            {
                                // Any Project_Grade other than exactly "一级加", including null when
                                // the entry is absent, gets PsbzJs. Only "一级加" gets
                                // PsbzJsTopLevel.
                                if (level != "一级加")
                                {
                                    XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.PsbzJs);
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.PsbzJsTopLevel);
                                }
                            }
                            else if (item.FieldCode == "t5bdk_js")
                            {
                                // True only when performanceLevel equals "一级加"; null, empty or any
                                // other grade falls through to the BdkJs text.
                                if (!string.IsNullOrEmpty(performanceLevel) && performanceLevel == "一级加")
                                {
                                    // The first Performance_Count project value sits between the
                                    // prefix and Suffix. A count of "3" gives BdkJsTopLevel + "3"
                                    // + Suffix. If the entry is missing, null concatenates as
                                    // empty and the text is just prefix plus Suffix.
                                    XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.BdkJsTopLevel + bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.公路.Performance_Count).Select(r => r.Value).FirstOrDefault() + Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.Suffix);
                                }
                                else
                                {
                                    // Every other performance grade, including null, uses the
                                    // BdkJs prefix with the same count lookup and Suffix as the
                                    // branch above.
                                    XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.BdkJs + bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.公路.Performance_Count).Select(r => r.Value).FirstOrDefault() + Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.Suffix);
                                }
                            }
                            else
                            {
                                // Remaining review items keep their PSBZ. For veto items this is
                                // the vetoStandard value assigned at the top of the loop.
                                XmlHelper.WriteNodeValue(cellNode, item.PSBZ);
                            }
                        }
                        else//如果根据版本自己判断，那么和资格预审类相同
                        {
                            // Non-review branch; same version comparison as in the skip check, so
                            // the two always take the same path.
                            if (FormatHelper.SortIdxCompare(bidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "2021.3.0", false))
                            {
                                if (item.TitleNum == Gv.CcsbConstAttr.公路.PrimaryQualificationCheck_JZGF.TitleNum_2_4)
                                {
                                    // Rows for this title with an empty performanceLevel were
                                    // already skipped above, so this test always passes when
                                    // reached. The text written is GradeRequirement + the first
                                    // Performance_Grade value + Suffix, and that middle value is
                                    // the same one held in performanceLevel.
                                    if (!string.IsNullOrEmpty(performanceLevel))
                                    {
                                        XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.GradeRequirement + bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.公路.Performance_Grade).Select(r => r.Value).FirstOrDefault() + Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.Suffix);
                                    }
                                }
                                else
                                {
                                    // On this version branch every title other than TitleNum_2_4
                                    // keeps its PSBZ, TitleNum_2_4_5 included.
                                    XmlHelper.WriteNodeValue(cellNode, item.PSBZ);
                                }
                            }
                            else
                            {
                                // Mirror of the branch above for the other version outcome, where
                                // TitleNum_2_4_5 is the grade title.
                                if (item.TitleNum == Gv.CcsbConstAttr.公路.PrimaryQualificationCheck_JZGF.TitleNum_2_4_5)
                                {
                                    if (!string.IsNullOrEmpty(performanceLevel))
                                    {
                                        // Same grade requirement text as for TitleNum_2_4. It is
                                        // reachable here only with a non-empty performanceLevel
                                        // for the same reason.
                                        XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.GradeRequirement + bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.公路.Performance_Grade).Select(r => r.Value).FirstOrDefault() + Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.Suffix);
                                    }
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(cellNode, item.PSBZ);
                                }
                            }
                        }
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSFF, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PrimaryCheckJzgf.PsffCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PSFF, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, item.PSFF);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.FileNode, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PrimaryCheckJzgf.FileNodeCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.FileNode, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        // The file node cell takes FileNodeNew from the item unchanged; PSFF above
                        // is copied the same way.
                        XmlHelper.WriteNodeValue(cellNode, item.FileNodeNew);
                        recordNode.AppendChild(cellNode);

                        // The record is attached to the list node only after all five of its cells
                        // are built.
                        nodePrimaryEvaluateJZGF.AppendChild(recordNode);
                    }
                }
                #endregion

                #region 技术评分评分因素表

                // Scoring factor list for TechArticlesList items whose ChapterNum is exactly "4".
                // Items of other chapters are left out, and the order follows the list. The node
                // is cleared as in the cost list.
                var nodeRankTable = newDoc.SelectSingleNode(Gv.CcsbConstAttr.专业工程.GradeFactorAssignXml);
                if (nodeRankTable != null)
                {
                    //先清空列表下的节点
                    nodeRankTable.InnerXml = string.Empty;
                    int rowIdx = 1;
                    // Where isReviewArticle mattered above for row filtering, here it only affects
                    // the text of the two-value standard cell.
                    foreach (var item in bidderFileInfo.TechArticlesList.Where(t => t.ChapterNum == "4"))
                    {
                        var recordNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.RecordTag);
                        XmlHelper.WriteAttribute(newDoc, rowIdx.ToString(), recordNode, Gv.CcsbConstAttr.专业工程.ListIdAttr);
                        XmlHelper.WriteAttribute(newDoc, rowIdx.ToString().PadLeft(3, '0'), recordNode, Gv.CcsbConstAttr.专业工程.ListNoAttr);
                        rowIdx++;

                        var cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor.TitleNumCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        // TitleNum and Name are read through a cast to ReviewArticles, so each
                        // chapter-4 item must be a ReviewArticles at run time; otherwise the cast
                        // throws InvalidCastException.
                        XmlHelper.WriteNodeValue(cellNode, ((ReviewArticles)item).TitleNum);
                        recordNode.AppendChild(cellNode);


                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.Content, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor.NameCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.Content, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, ((ReviewArticles)item).Name);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor.PsysCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        // For FieldCode "pjcs", the PSYS cell is built from the bidder's province.
                        // Each of three area strings contributes its Yes text when the province
                        // contains it and its No text otherwise. A province containing only Area2
                        // gives Prefix + Area1No + Area2Yes + Area3No + Suffix. A missing or empty
                        // province gives all three No texts.
                        if (item.FieldCode == "pjcs")
                        {
                            // The province is the first ProjectInfoList value with MarkName
                            // Bidder_CompanyProvince. string.Contains compares ordinally and
                            // case-sensitively.
                            var province = bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.公路Env.Bidder_CompanyProvince).Select(r => r.Value).FirstOrDefault();
                            var area1 = !string.IsNullOrEmpty(province) && province.Contains(Gv.CcsbConstAttr.专业工程.PjcsText.Area1) ? Gv.CcsbConstAttr.专业工程.PjcsText.Area1Yes : Gv.CcsbConstAttr.专业工程.PjcsText.Area1No;
                            var area2 = !string.IsNullOrEmpty(province) && province.Contains(Gv.CcsbConstAttr.专业工程.PjcsText.Area2) ? Gv.CcsbConstAttr.专业工程.PjcsText.Area2Yes : Gv.CcsbConstAttr.专业工程.PjcsText.Area2No;
                            var area3 = !string.IsNullOrEmpty(province) && province.Contains(Gv.CcsbConstAttr.专业工程.PjcsText.Area3) ? Gv.CcsbConstAttr.专业工程.PjcsText.Area3Yes : Gv.CcsbConstAttr.专业工程.PjcsText.Area3No;
                            XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PjcsText.Prefix + area1 + area2 + area3 + Gv.CcsbConstAttr.专业工程.PjcsText.Suffix);
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(cellNode, item.PSYS);
                        }
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSBZ, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor.PfbzNameCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PSBZ, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        // For the configured FieldCode, the standard cell combines two project
                        // values, the first entries under FirstValueKey and SecondValueKey. Review
                        // articles use PfbzName as a string.Format template. Other items join
                        // fixed pieces around the two values.
                        if (item.FieldCode == Gv.CcsbConstAttr.专业工程.PfbzText.FieldCode)
                        {
                            var firstValue = bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.专业工程.PfbzText.FirstValueKey).Select(r => r.Value).FirstOrDefault();
                            var secondValue = bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.专业工程.PfbzText.SecondValueKey).Select(r => r.Value).FirstOrDefault();
                            if (isReviewArticle)
                            {
                                // {0} receives secondValue and {1} receives firstValue.
                                // string.Format throws if PfbzName is null or refers to an index
                                // above 1, while a null value simply formats as empty text.
                                XmlHelper.WriteNodeValue(cellNode, string.Format(item.PfbzName, secondValue, firstValue));
                            }
                            else
                            {
                                // With firstValue "A" and secondValue "B", this gives Prefix + "A"
                                // + Middle + "B" + Suffix; a missing value concatenates as empty.
                                XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PfbzText.Prefix + firstValue + Gv.CcsbConstAttr.专业工程.PfbzText.Middle + secondValue + Gv.CcsbConstAttr.专业工程.PfbzText.Suffix);
                            }
                        }
                        else
                        {
                            // Every other factor writes PfbzName unchanged.
                            XmlHelper.WriteNodeValue(cellNode, item.PfbzName);
                        }
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSFF, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor.MinScoreCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.MinScore, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        // Min and max scores are copied as they are from PsysMinScore and
                        // PsysMaxScore. Their cells reuse the PSFF and FileNode name attributes of
                        // the evaluation lists, while their identify codes and file-node values
                        // are score-specific.
                        XmlHelper.WriteNodeValue(cellNode, item.PsysMinScore);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.FileNode, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor.MaxScoreCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.MaxScore, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, item.PsysMaxScore);
                        recordNode.AppendChild(cellNode);

                        nodeRankTable.AppendChild(recordNode);
                    }
                }

                #endregion

                #region 单位负责人姓名及资格等级

                // Person list built from the project table whose OldTableName_En is "p3_highway",
                // one record of three cells per row. The node is emptied even when that table is
                // missing.
                var nodePersonInfo = newDoc.SelectSingleNode(Gv.CcsbConstAttr.专业工程.PersonNameAndGreadXml);
                if (nodePersonInfo != null)
                {
                    nodePersonInfo.InnerXml = string.Empty;
                    // Matched by OldTableName_En, whereas the cost lists match by TableName_En.
                    var personInfo = bidderFileInfo.ProjectTableList.FirstOrDefault(p => p.OldTableName_En == "p3_highway");
                    if (personInfo != null)
                    {
                        var rowIdx = 1;
                        foreach (var item in personInfo.TabRows)
                        {
                            var recordNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.RecordTag);
                            XmlHelper.WriteAttribute(newDoc, rowIdx.ToString(), recordNode, Gv.CcsbConstAttr.专业工程.ListIdAttr);
                            XmlHelper.WriteAttribute(newDoc, rowIdx.ToString().PadLeft(3, '0'), recordNode, Gv.CcsbConstAttr.专业工程.ListNoAttr);
                            rowIdx++;

                            var cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PersonInfo.JobNameCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            // Cell values come from each row's entries under the PersonInfo key
                            // constants, read through the TabRows indexer, with the entry's Value
                            // written as it is.
                            XmlHelper.WriteNodeValue(cellNode, item.TabRows[Gv.CcsbConstAttr.专业工程.PersonInfo.JobNameKey].Value);
                            recordNode.AppendChild(cellNode);


                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.Content, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PersonInfo.JobTypeCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.JobType, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            XmlHelper.WriteNodeValue(cellNode, item.TabRows[Gv.CcsbConstAttr.专业工程.PersonInfo.JobTypeKey].Value);
                            recordNode.AppendChild(cellNode);

                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PersonInfo.NameCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PersonName, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            // When the job type is exactly "单位负责人", the stored name is used as a
                            // string.Format template, and {0} receives the first A2.1_CompanyLegal
                            // project value. A missing value fills {0} with empty text. All other
                            // rows write the stored name unchanged.
                            if (item.TabRows[Gv.CcsbConstAttr.专业工程.PersonInfo.JobTypeKey].Value == "单位负责人")
                            {
                                string xx = string.Format(item.TabRows[Gv.CcsbConstAttr.专业工程.PersonInfo.NameKey].Value, bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == "A2.1_CompanyLegal").Select(r => r.Value).FirstOrDefault());
                                XmlHelper.WriteNodeValue(cellNode, xx);
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(cellNode, item.TabRows[Gv.CcsbConstAttr.专业工程.PersonInfo.NameKey].Value);
                            }
                            recordNode.AppendChild(cellNode);
                            nodePersonInfo.AppendChild(recordNode);
                        }
                    }
                }
                #endregion

                #region 审批型价格

                // Second cost list, built from the table named "I9" with the same record layout as
                // I5. Identify codes and row keys come from SpBillFormProjectInfo. Only the first
                // I9 table is used, and the node stays empty when there is none.
                var nodeMoney2 = newDoc.SelectSingleNode(Gv.CcsbConstAttr.专业工程.SpMoneyFormXml);
                if (nodeMoney2 != null)
                {
                    //先清空列表下的节点
                    nodeMoney2.InnerXml = string.Empty;
                    var moneyTable2 = bidderFileInfo.ProjectTableList.FirstOrDefault(table => table.TableName_En == "I9");
                    if (moneyTable2 != null)
                    {
                        var rowIdx = 1;
                        foreach (var moneyRow in moneyTable2.TabRows)
                        {
                            var moneyRecord = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.RecordTag);
                            //写List_ID属性
                            XmlHelper.WriteAttribute(newDoc, rowIdx.ToString(), moneyRecord, Gv.CcsbConstAttr.专业工程.ListIdAttr);
                            //写List_No
                            XmlHelper.WriteAttribute(newDoc, rowIdx.ToString().PadLeft(3, '0'), moneyRecord, Gv.CcsbConstAttr.专业工程.ListNoAttr);
                            rowIdx++;

                            var cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.SpBillFormProjectInfo.Identify_DefineCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.NullXml, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            // Cells are read through the row indexer with the
                            // SpBillFormProjectInfo key constants, not with the literal keys "2",
                            // "3" and "4" used for I5.
                            var newValue = moneyRow.TabRows[Gv.CcsbConstAttr.专业工程.SpBillFormProjectInfo.SerialNumberKey].Value;
                            XmlHelper.WriteNodeValue(cellNode, newValue);
                            moneyRecord.AppendChild(cellNode);
                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.Content, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.SpBillFormProjectInfo.SumMoney_DefineCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.SumMoney, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            newValue = moneyRow.TabRows[Gv.CcsbConstAttr.专业工程.SpBillFormProjectInfo.SumMoneyKey].Value;
                            XmlHelper.WriteNodeValue(cellNode, newValue);
                            moneyRecord.AppendChild(cellNode);

                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.SpBillFormProjectInfo.DeductionMoney_DefineCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.DeductionMoney, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            newValue = moneyRow.TabRows[Gv.CcsbConstAttr.专业工程.SpBillFormProjectInfo.DeductionMoneyKey].Value;
                            XmlHelper.WriteNodeValue(cellNode, newValue);
                            moneyRecord.AppendChild(cellNode);
                            nodeMoney2.AppendChild(moneyRecord);
                        }
                    }
                }
                #endregion

                #region 财务资料-初步评审表5 PS形式对应节点的写入
                // PS-style evaluation list over the same PrimaryEvaluateInfoList as the JS
                // section, with its own numbering starting again at 1.
                var primaryEvaluateNodePS = newDoc.SelectSingleNode(Gv.CcsbConstAttr.专业工程.PrimaryQualificationCheckPsXml);
                if (primaryEvaluateNodePS != null)
                {
                    // Emptied before rebuilding, whether or not the JS node existed.
                    primaryEvaluateNodePS.InnerXml = string.Empty;
                    int rowIdx = 1;
                    foreach (var item in bidderFileInfo.PrimaryEvaluateInfoList)
                    {
                        // Repeats the veto assignment, so PS rows get vetoStandard even when the
                        // JS node is absent and its loop never ran.
                        if (item.PSYS == "否决条款")
                        {
                            item.PSBZ = vetoStandard;
                        }

                        // Filtering is simpler than in the JS section. With isReviewArticle false,
                        // only a TitleNum_2_4 item with an empty performanceLevel is dropped, with
                        // no version check. A TitleNum_2_4_5 item with an empty performanceLevel,
                        // which the JS list drops on one version branch, meets no such rule here.
                        if (isReviewArticle || item.TitleNum != Gv.CcsbConstAttr.公路.PrimaryQualificationCheck_JZGF.TitleNum_2_4 || !string.IsNullOrEmpty(performanceLevel))
                        {
                            var recordNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.RecordTag);
                            XmlHelper.WriteAttribute(newDoc, rowIdx.ToString(), recordNode, Gv.CcsbConstAttr.专业工程.ListIdAttr);
                            XmlHelper.WriteAttribute(newDoc, rowIdx.ToString().PadLeft(3, '0'), recordNode, Gv.CcsbConstAttr.专业工程.ListNoAttr);
                            rowIdx++;

                            var cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PrimaryCheckPs.TitleNumCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            XmlHelper.WriteNodeValue(cellNode, item.TitleNum);
                            recordNode.AppendChild(cellNode);


                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.Content, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PrimaryCheckPs.ContentCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.Content, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            XmlHelper.WriteNodeValue(cellNode, item.Content);
                            recordNode.AppendChild(cellNode);

                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PrimaryCheckPs.PsysCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            XmlHelper.WriteNodeValue(cellNode, item.PSYS);
                            recordNode.AppendChild(cellNode);

                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSBZ, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PrimaryCheckPs.PsbzCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PSBZ, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            // Review articles get the same FieldCode-driven texts as in the JS
                            // section, using the shared level and performanceLevel values.
                            if (isReviewArticle)
                            {
                                if (item.FieldCode == "t5psbz_js")
                                {
                                    if (level != "一级加")
                                    {
                                        XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.PsbzJs);
                                    }
                                    else
                                    {
                                        XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.PsbzJsTopLevel);
                                    }
                                }
                                else if (item.FieldCode == "t5bdk_js")
                                {
                                    if (!string.IsNullOrEmpty(performanceLevel) && performanceLevel == "一级加")
                                    {
                                        XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.BdkJsTopLevel + bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.公路.Performance_Count).Select(r => r.Value).FirstOrDefault() + Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.Suffix);
                                    }
                                    else
                                    {
                                        XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.BdkJs + bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.公路.Performance_Count).Select(r => r.Value).FirstOrDefault() + Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.Suffix);
                                    }
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(cellNode, item.PSBZ);
                                }
                            }
                            else if (item.TitleNum == Gv.CcsbConstAttr.公路.PrimaryQualificationCheck_JZGF.TitleNum_2_4)
                            {
                                // Always true when reached, because the filter above has already
                                // dropped TitleNum_2_4 rows with an empty performanceLevel. The
                                // text is GradeRequirement + Performance_Grade value + Suffix, as
                                // in the JS list.
                                if (!string.IsNullOrEmpty(performanceLevel))
                                {
                                    XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.GradeRequirement + bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.公路.Performance_Grade).Select(r => r.Value).FirstOrDefault() + Gv.CcsbConstAttr.专业工程.PrimaryEvaluateText.Suffix);
                                }
                            }
                            else
                            {
                                // All remaining non-review rows keep their PSBZ, TitleNum_2_4_5
                                // rows included.
                                XmlHelper.WriteNodeValue(cellNode, item.PSBZ);
                            }
                            recordNode.AppendChild(cellNode);

                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSFF, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PrimaryCheckPs.PsffCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PSFF, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            XmlHelper.WriteNodeValue(cellNode, item.PSFF);
                            recordNode.AppendChild(cellNode);

                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.FileNode, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PrimaryCheckPs.FileNodeCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.FileNode, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            XmlHelper.WriteNodeValue(cellNode, item.FileNodeNew);
                            recordNode.AppendChild(cellNode);

                            primaryEvaluateNodePS.AppendChild(recordNode);
                        }
                    }
                }
                #endregion

                #region 初步评审打分表

                // Pre-score list, one record of three cells per row: title number, result and
                // standard.
                var nodePreScore = newDoc.SelectSingleNode(Gv.CcsbConstAttr.专业工程.PreScoreFormXml);
                if (nodePreScore != null)
                {
                    nodePreScore.InnerXml = string.Empty;
                    // Matched by OldTableName_En "BTools_Pre_Score". When no such table exists,
                    // the emptied node stays empty.
                    var tpProperty = bidderFileInfo.ProjectTableList.FirstOrDefault(tp => tp.OldTableName_En == "BTools_Pre_Score");
                    if (tpProperty != null)
                    {
                        var rowIdx = 1;
                        foreach (var item in tpProperty.TabRows)
                        {
                            var recordNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.RecordTag);
                            XmlHelper.WriteAttribute(newDoc, rowIdx.ToString(), recordNode, Gv.CcsbConstAttr.专业工程.ListIdAttr);
                            XmlHelper.WriteAttribute(newDoc, rowIdx.ToString().PadLeft(3, '0'), recordNode, Gv.CcsbConstAttr.专业工程.ListNoAttr);
                            rowIdx++;

                            var cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PreScore.TitleNumCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            XmlHelper.WriteNodeValue(cellNode, item.TabRows[Gv.CcsbConstAttr.专业工程.PreScore.TitleNumKey].Value);
                            recordNode.AppendChild(cellNode);


                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.Content, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PreScore.ResultCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            // The result and standard cells reuse the JobType and PersonName
                            // file-node values also used by the person lists.
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.JobType, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            XmlHelper.WriteNodeValue(cellNode, item.TabRows[Gv.CcsbConstAttr.专业工程.PreScore.ResultKey].Value);
                            recordNode.AppendChild(cellNode);

                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PreScore.StandardCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PersonName, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            if (item.TabRows[Gv.CcsbConstAttr.专业工程.PreScore.ResultKey].Value == "不合格")
                            {
                                string xx = string.Format(item.TabRows[Gv.CcsbConstAttr.专业工程.PreScore.StandardKey].Value, bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == "D2.4.3.1_Level").Select(r => r.Value).FirstOrDefault());
                                XmlHelper.WriteNodeValue(cellNode, xx);
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(cellNode, item.TabRows[Gv.CcsbConstAttr.专业工程.PreScore.StandardKey].Value);
                            }
                            recordNode.AppendChild(cellNode);
                            nodePreScore.AppendChild(recordNode);
                        }
                    }
                }
                #endregion

                #region 技术评分评分因素表2

                // Second scoring factor list, for the chapter named by GradeFactor2.ChapterNum,
                // with identify codes from GradeFactor2. It follows the chapter-4 list, except
                // that the standard cell always takes PfbzName unchanged.
                var nodeRankTable2 = newDoc.SelectSingleNode(Gv.CcsbConstAttr.专业工程.GradeFactorAssign2Xml);
                if (nodeRankTable2 != null)
                {
                    nodeRankTable2.InnerXml = string.Empty;
                    int rowIdx = 1;
                    // The chapter filter is an exact string match, like the "4" filter of the
                    // first scoring list, and the same ReviewArticles cast rule applies.
                    foreach (var item in bidderFileInfo.TechArticlesList.Where(t => t.ChapterNum == Gv.CcsbConstAttr.专业工程.GradeFactor2.ChapterNum))
                    {
                        var recordNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.RecordTag);
                        XmlHelper.WriteAttribute(newDoc, rowIdx.ToString(), recordNode, Gv.CcsbConstAttr.专业工程.ListIdAttr);
                        XmlHelper.WriteAttribute(newDoc, rowIdx.ToString().PadLeft(3, '0'), recordNode, Gv.CcsbConstAttr.专业工程.ListNoAttr);
                        rowIdx++;

                        var cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor2.TitleNumCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, ((ReviewArticles)item).TitleNum);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.Content, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor2.NameCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.Content, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, ((ReviewArticles)item).Name);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor2.PsysCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        // Same province-based PSYS text as the first scoring list.
                        if (item.FieldCode == "pjcs")
                        {
                            var province = bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.公路Env.Bidder_CompanyProvince).Select(r => r.Value).FirstOrDefault();
                            var area1 = !string.IsNullOrEmpty(province) && province.Contains(Gv.CcsbConstAttr.专业工程.PjcsText.Area1) ? Gv.CcsbConstAttr.专业工程.PjcsText.Area1Yes : Gv.CcsbConstAttr.专业工程.PjcsText.Area1No;
                            var area2 = !string.IsNullOrEmpty(province) && province.Contains(Gv.CcsbConstAttr.专业工程.PjcsText.Area2) ? Gv.CcsbConstAttr.专业工程.PjcsText.Area2Yes : Gv.CcsbConstAttr.专业工程.PjcsText.Area2No;
                            var area3 = !string.IsNullOrEmpty(province) && province.Contains(Gv.CcsbConstAttr.专业工程.PjcsText.Area3) ? Gv.CcsbConstAttr.专业工程.PjcsText.Area3Yes : Gv.CcsbConstAttr.专业工程.PjcsText.Area3No;
                            XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PjcsText.Prefix + area1 + area2 + area3 + Gv.CcsbConstAttr.专业工程.PjcsText.Suffix);
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(cellNode, item.PSYS);
                        }
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSBZ, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor2.PfbzNameCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PSBZ, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        // No two-value text here, even for the FieldCode that gets one in the
                        // first and third scoring lists.
                        XmlHelper.WriteNodeValue(cellNode, item.PfbzName);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSFF, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor2.MinScoreCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.MinScore, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, item.PsysMinScore);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.FileNode, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor2.MaxScoreCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.MaxScore, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, item.PsysMaxScore);
                        recordNode.AppendChild(cellNode);

                        nodeRankTable2.AppendChild(recordNode);
                    }
                }

                #endregion

                #region 单位负责人姓名及资格等级3

                // Third person list; the source table name, key constants and identify codes come
                // from PersonInfo3.
                var nodePersonInfo3 = newDoc.SelectSingleNode(Gv.CcsbConstAttr.专业工程.PersonNameAndGread3Xml);
                if (nodePersonInfo3 != null)
                {
                    nodePersonInfo3.InnerXml = string.Empty;
                    var personInfo3 = bidderFileInfo.ProjectTableList.FirstOrDefault(p => p.OldTableName_En == Gv.CcsbConstAttr.专业工程.PersonInfo3.TableName);
                    if (personInfo3 != null)
                    {
                        var rowIdx = 1;
                        foreach (var item in personInfo3.TabRows)
                        {
                            var recordNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.RecordTag);
                            XmlHelper.WriteAttribute(newDoc, rowIdx.ToString(), recordNode, Gv.CcsbConstAttr.专业工程.ListIdAttr);
                            XmlHelper.WriteAttribute(newDoc, rowIdx.ToString().PadLeft(3, '0'), recordNode, Gv.CcsbConstAttr.专业工程.ListNoAttr);
                            rowIdx++;

                            var cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PersonInfo3.JobNameCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            XmlHelper.WriteNodeValue(cellNode, item.TabRows[Gv.CcsbConstAttr.专业工程.PersonInfo3.JobNameKey].Value);
                            recordNode.AppendChild(cellNode);

                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.Content, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PersonInfo3.JobTypeCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.JobType, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            XmlHelper.WriteNodeValue(cellNode, item.TabRows[Gv.CcsbConstAttr.专业工程.PersonInfo3.JobTypeKey].Value);
                            recordNode.AppendChild(cellNode);

                            cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.PersonInfo3.NameCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                            XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PersonName, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                            // Same "单位负责人" template rule as the first person list, filling {0}
                            // with the A2.1_CompanyLegal value.
                            if (item.TabRows[Gv.CcsbConstAttr.专业工程.PersonInfo3.JobTypeKey].Value == "单位负责人")
                            {
                                string xx = string.Format(item.TabRows[Gv.CcsbConstAttr.专业工程.PersonInfo3.NameKey].Value, bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == "A2.1_CompanyLegal").Select(r => r.Value).FirstOrDefault());
                                XmlHelper.WriteNodeValue(cellNode, xx);
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(cellNode, item.TabRows[Gv.CcsbConstAttr.专业工程.PersonInfo3.NameKey].Value);
                            }
                            recordNode.AppendChild(cellNode);
                            nodePersonInfo3.AppendChild(recordNode);
                        }
                    }
                }
                #endregion

                #region 技术评分评分因素表3

                // Third scoring factor list, for GradeFactor3.ChapterNum, with identify codes from
                // GradeFactor3.
                var nodeRankTable3 = newDoc.SelectSingleNode(Gv.CcsbConstAttr.专业工程.GradeFactorAssign3Xml);
                if (nodeRankTable3 != null)
                {
                    nodeRankTable3.InnerXml = string.Empty;
                    int rowIdx = 1;
                    foreach (var item in bidderFileInfo.TechArticlesList.Where(t => t.ChapterNum == Gv.CcsbConstAttr.专业工程.GradeFactor3.ChapterNum))
                    {
                        var recordNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.RecordTag);
                        XmlHelper.WriteAttribute(newDoc, rowIdx.ToString(), recordNode, Gv.CcsbConstAttr.专业工程.ListIdAttr);
                        XmlHelper.WriteAttribute(newDoc, rowIdx.ToString().PadLeft(3, '0'), recordNode, Gv.CcsbConstAttr.专业工程.ListNoAttr);
                        rowIdx++;

                        var cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor3.TitleNumCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.TitleNum, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, ((ReviewArticles)item).TitleNum);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.Content, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor3.NameCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.Content, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, ((ReviewArticles)item).Name);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor3.PsysCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PSYS, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        // PSYS is copied directly; the province-based pjcs text of the other two
                        // scoring lists is not applied here.
                        XmlHelper.WriteNodeValue(cellNode, item.PSYS);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSBZ, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor3.PfbzNameCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.PSBZ, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        // Same FieldCode test and value lookups as the first scoring list. The
                        // review branch is identical, and the other branch differs only in its
                        // opening piece.
                        if (item.FieldCode == Gv.CcsbConstAttr.专业工程.PfbzText.FieldCode)
                        {
                            var firstValue = bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.专业工程.PfbzText.FirstValueKey).Select(r => r.Value).FirstOrDefault();
                            var secondValue = bidderFileInfo.ProjectInfoList.Where(p => p.MarkName == Gv.CcsbConstAttr.专业工程.PfbzText.SecondValueKey).Select(r => r.Value).FirstOrDefault();
                            if (isReviewArticle)
                            {
                                // {0} receives secondValue and {1} receives firstValue, as in the
                                // first scoring list.
                                XmlHelper.WriteNodeValue(cellNode, string.Format(item.PfbzName, secondValue, firstValue));
                            }
                            else
                            {
                                // Uses PrefixOther in place of Prefix. With firstValue "A" and
                                // secondValue "B", this gives PrefixOther + "A" + Middle + "B" +
                                // Suffix.
                                XmlHelper.WriteNodeValue(cellNode, Gv.CcsbConstAttr.专业工程.PfbzText.PrefixOther + firstValue + Gv.CcsbConstAttr.专业工程.PfbzText.Middle + secondValue + Gv.CcsbConstAttr.专业工程.PfbzText.Suffix);
                            }
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(cellNode, item.PfbzName);
                        }
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.PSFF, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor3.MinScoreCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.MinScore, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, item.PsysMinScore);
                        recordNode.AppendChild(cellNode);

                        cellNode = newDoc.CreateElement(Gv.CcsbConstAttr.专业工程.CellTag);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.公路.WinningBidderTable.FileNode, cellNode, Gv.CcsbConstAttr.专业工程.Name);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.GradeFactor3.MaxScoreCode, cellNode, Gv.CcsbConstAttr.专业工程.IdentityDefineCodeAttr);
                        XmlHelper.WriteAttribute(newDoc, Gv.CcsbConstAttr.专业工程.FileNodeValue.MaxScore, cellNode, Gv.CcsbConstAttr.专业工程.FileNodeAttr);
                        XmlHelper.WriteNodeValue(cellNode, item.PsysMaxScore);
                        recordNode.AppendChild(cellNode);

                        nodeRankTable3.AppendChild(recordNode);
                    }
                }

                #endregion

                // Overwrites the copied template with the trimmed document. XmlDocument.Save to a
                // path encodes the file with the encoding named in the declaration, here gb2312.
                newDoc.Save(bidderTagXmlPath);
                // The returned string is the in-memory serialization, including the declaration,
                // not the encoded bytes written to disk.
                result = newDoc.InnerXml;
            }
            // "" means the qualification element was not found; in that case the output file still
            // exists as a plain copy of the template.
            return result;
        }
       
    }
}
