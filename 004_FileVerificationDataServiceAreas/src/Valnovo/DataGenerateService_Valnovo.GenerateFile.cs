/*
 * Fills in an XML document already on disk at destPath and writes it back to the same path, all
 * under one lock. GenerateFile stamps the root element with version, company and hardware
 * attributes, then hands the project info and tables to CheckAndGenerateUtil. After that it works
 * through fixed sections in a set order: signature cells, leader text, signed-area text, technical
 * review rows, invalid-file articles, the two check tables and the attachment page table. Most of
 * these sections are found by XPath, emptied, and rebuilt from currentProjectInfo. GetInfoValue is
 * the shared lookup that turns an InfoKey into the first matching InfoValue. Any exception is
 * logged and becomes a false result with the message in errorMsg.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.EnvironmentUtil.BaseEnv;
using System;
using FileVerification.Model;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.ValnoVo;

namespace FileVerification.DataService.Areas.Valnovo
{
    public partial class DataGenerateService_Valnovo :IDataGenerateService
    {
        /// <summary>
        /// Loads the document, edits it in place, saves it and then calls ModifyBidderFileValue,
        /// returning true only when every step finishes without an exception. It returns false with
        /// an empty errorMsg when the document has no root element. It returns false with the
        /// exception message when anything throws. The attribute stops the JIT from inlining this
        /// method. The optional validTableList, bunchInfo, SelectList and templateXmlPath
        /// parameters default to null or empty; in the code shown, bunchInfo and SelectList are
        /// never read, and templateXmlPath is only passed on to ModifyBidderFileValue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GenerateFile(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null,string templateXmlPath="")
        {
            // Stays false unless the whole load-edit-save sequence completes, so the early return
            // on a missing root still reports failure.
            bool result = false;
            // An out parameter must be assigned on every path, so it is set to empty up front; it
            // stays empty on success and on the missing-root return, and only the catch block
            // fills it.
            errorMsg = string.Empty;
            try
            {
                // Only one thread at a time can hold _lockData, so two calls on the same instance
                // cannot interleave their load, edit and save of a file. The lock is released
                // whether the block returns normally, returns early or throws.
                lock (_lockData)
                {
                    var docXml = new XmlDocument();
                    // Load throws if destPath is missing or is not well-formed XML; the catch
                    // below turns that into a false result, and nothing is written.
                    docXml.Load(destPath);
                    var root = docXml.DocumentElement;
                    // A loaded document normally has a root element, but this guard returns false
                    // without saving rather than dereferencing null.
                    if (root == null)
                    {
                        return result;
                    }

                    //版本
                    var version = xElementConfig.Attribute(TextInfo.Version) == null ? "" : xElementConfig.Attribute(TextInfo.Version).Value;
                    // The version attribute is copied from the config element only when it exists
                    // and is non-empty. Otherwise whatever version attribute the file already had
                    // is left untouched.
                    if (!string.IsNullOrEmpty(version))
                    {
                        root.SetAttribute(TextInfo.Version, version);
                    }
                    // These root attributes are overwritten on every run, so regenerating the same
                    // file replaces the earlier company and hardware values instead of adding new
                    // ones.
                    var corporationName = EnvironmentTool.GetCompanyName();
                    root.SetAttribute(TextInfo.GsmcAttr, corporationName);
                    // Each hardware string goes through FormartXmlSpecString before it is stored
                    // in an attribute, so the raw value from HardwareHelper is never written
                    // directly.
                    root.SetAttribute(TextInfo.CpuAttr, XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    root.SetAttribute(TextInfo.NetCardAttr, XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    root.SetAttribute(TextInfo.DiskAttr, XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Uses the local clock at minute precision in the fixed "yyyy-MM-dd HH:mm"
                    // pattern, so two runs in the same minute write identical values.
                    root.SetAttribute(TextInfo.GenerateTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm"));

                    // The two helpers run before any section below is touched. Later steps empty
                    // and rebuild specific sections, so anything these helpers put into those same
                    // sections is replaced by the later code.
                    CheckAndGenerateUtil.GenerateProjectInfoList(docXml, currentProjectInfo.ProjectInfoList, validInfoList);
                    // Receives both validation collections together with the config element and
                    // the project info; validTableList may still be null here because it is
                    // optional.
                    CheckAndGenerateUtil.GenerateProjectTables(docXml, xElementConfig, validInfoList, validTableList, currentProjectInfo);

                    //生成签名
                    var signNodeList = docXml.SelectNodes(TextInfo.SignInfo);
                    // Every node matched by the SignInfo XPath gets one new child cell appended.
                    // Nothing clears these nodes first, so running the method again on an already
                    // processed file adds a second cell to each one.
                    foreach (XmlNode nodeSign in signNodeList)
                    {
                        // The new cell always carries the same three attributes (type, letter
                        // paper and font size), taken from TextInfo constants, whatever the
                        // signature type turns out to be.
                        var divNode = docXml.CreateElement(TextInfo.JGElementCode);

                        XmlHelper.WriteAttribute(docXml, TextInfo.Code_SignerAttributeValue, divNode, TextInfo.TypeAttr);
                        XmlHelper.WriteAttribute(docXml, TextInfo.Code_SignerFontAttributeValue, divNode, TextInfo.LetterPaperAttr);
                        XmlHelper.WriteAttribute(docXml, TextInfo.Code_SignerFontSize, divNode, TextInfo.FontSizeAttr);

                        var typeNode = nodeSign.SelectSingleNode(TextInfo.TypeCode);
                        // The cell gets the static signer value only when the node has a TypeCode
                        // child whose text exactly equals TypeCode_Code. A missing child or any
                        // other text gives an empty cell.
                        if (null != typeNode && typeNode.InnerText == TextInfo.TypeCode_Code)
                        {
                            //静态生成签名
                            XmlHelper.WriteNodeValue(divNode, TextInfo.Code_SignerAttributeValue);
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(divNode, "");
                        }
                        // Appending happens after the value is set, so each signature node
                        // receives a fully populated cell.
                        nodeSign.AppendChild(divNode);
                    }

                    //添加预算
                    var projName = currentProjectInfo.ProjectInfoList.Where(r => r.InfoKey == TextInfo.ProjectNameInfoKey).Select(r => r.InfoValue).FirstOrDefault();
                    // projName is the first InfoValue whose InfoKey equals ProjectNameInfoKey, or
                    // null when no such entry exists. Null also differs from UnitType_JL, so a
                    // project without a name entry still has the BDFHC node set to "0".
                    if (projName != TextInfo.UnitType_JL)
                    {
                        var bdfhcNode = docXml.SelectSingleNode(TextInfo.BDFHCArea);
                        if (null != bdfhcNode)
                        {
                            // Replacing InnerText removes any child nodes under the BDFHC node and
                            // leaves only the text "0".
                            bdfhcNode.InnerText = "0";
                        }
                    }

                    //设置评审组长
                    string userNode_PSZZ = Env_ValnoVo.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList,ZZCode.PSZZ,true);
                    // The PSZZ content is built from the project info and its table list with the
                    // flag true, and is written to the ReplaceNode target through SetXmlContent.
                    CheckAndGenerateUtil.SetXmlContent(docXml, TextInfo.ReplaceNode, userNode_PSZZ);
                    //磋商组长 
                    string userNode_CSZZ = Env_ValnoVo.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList,ZZCode.ZBWEPSZZ,false);
                    // Works the same way as the previous pair, but uses the ZBWEPSZZ code with the
                    // flag false and writes to NewReplaceNode, so the two leader contents go to
                    // separate targets.
                    CheckAndGenerateUtil.SetXmlContent(docXml, TextInfo.NewReplaceNode, userNode_CSZZ);

                    //添加签名
                    var signedNode = docXml.SelectSingleNode(TextInfo.SignedInfo);
                    // Both flags compare the project's current update version against a fixed
                    // update code; the second call also passes true. isGreaterMiddel controls
                    // whether the signed-area time text is written, and isMiddleUnit suppresses
                    // the signer checkbox text below.
                    var isMiddleUnit = FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, Areas.ValnoVo.Code.UpdateVersion.MiddleUpdateCode);
                    var isGreaterMiddel = FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, Areas.ValnoVo.Code.UpdateVersion.MiddleGreaterUpdateCode, true);
                    // The target for the time text is found with its own XPath (SignedArea_New),
                    // separate from the SignedInfo node selected just above.
                    var signed = docXml.SelectSingleNode(TextInfo.SignedArea_New);
                    // Both conditions must hold: the version flag must be true and the node must
                    // exist. If the node is absent, nothing is written and no error is raised.
                    if (isGreaterMiddel && signed != null)
                    {
                        //添加时间
                        var signMode = GetInfoValue(currentProjectInfo, TextInfo.SignModeInfoKey);
                        // For example, a sign mode equal to DYK_M gives prefix + DYK_M_L + suffix.
                        // Any other value, including null when the key is missing, falls to
                        // SJ_M_R.
                        var distance_Time_str = TextInfo.SignedAreaPrefix
                                                + (signMode == TextInfo.DYK_M ? TextInfo.DYK_M_L : TextInfo.SJ_M_R)
                                                + TextInfo.SignedAreaSuffix;
                        // Only an exact YesValue adds the publish-time segment. A missing key
                        // (null) or any other value appends NoNeedMarkPublish instead.
                        if (GetInfoValue(currentProjectInfo, TextInfo.IsMarkPublishInfoKey) == TextInfo.YesValue)
                        {
                            var markPublishTime = GetInfoValue(currentProjectInfo, TextInfo.MarkPublishTimeInfoKey);
                            // markPublishTime can be null when its key is absent; string
                            // concatenation treats null as empty, so the prefix and suffix are
                            // still added with nothing between them.
                            distance_Time_str = distance_Time_str + TextInfo.MarkPublishPrefix + markPublishTime + TextInfo.MarkPublishSuffix;
                        }
                        else
                        {
                            distance_Time_str += TextInfo.NoNeedMarkPublish;
                        }

                        // Writes the finished sentence as the node's value, replacing what the
                        // template had there.
                        XmlHelper.WriteNodeValue(signed, distance_Time_str);
                    }
                    // Runs only when the SignedInfo node exists and isMiddleUnit is false. All six
                    // values are looked up by exact key, so a missing key returns null and counts
                    // as "not selected".
                    if (signedNode != null && (!isMiddleUnit))
                    {
                        //签署人
                        var signedMode = GetInfoValue(currentProjectInfo, TextInfo.SignedModeInfoKey);
                        var signedOption1 = GetInfoValue(currentProjectInfo, TextInfo.SignedOption1InfoKey);
                        var signedOption2 = GetInfoValue(currentProjectInfo, TextInfo.SignedOption2InfoKey);
                        var signedOption3 = GetInfoValue(currentProjectInfo, TextInfo.SignedOption3InfoKey);
                        var signedOther = GetInfoValue(currentProjectInfo, TextInfo.SignedOtherInfoKey);
                        var signedRemark = GetInfoValue(currentProjectInfo, TextInfo.SignedRemarkInfoKey);
                        // Each choice becomes a pair of boxes. A value equal to YesValue gives
                        // checked, separator, unchecked and then the NoValue label. A value equal
                        // to NoValue gives unchecked, separator and checked. Any other value
                        // leaves both boxes unchecked. The fourth and fifth lines both start with
                        // SignedLine4Prefix and differ only in which SignedOption3 constant checks
                        // their box. Empty "other" and "remark" values become EmptyPlaceholder.
                        // The lines are joined with Environment.NewLine.
                        var signedText = TextInfo.SignedLine1Prefix
                                         + (signedMode == TextInfo.DYK_M ? TextInfo.CheckedBox : TextInfo.UncheckedBox)
                                         + TextInfo.DYK_M_L
                                         + (signedMode == TextInfo.SJ_M_R ? TextInfo.CheckedBox : TextInfo.UncheckedBox)
                                         + TextInfo.SignedLine1Suffix + Environment.NewLine
                                         + TextInfo.SignedLine2Prefix
                                         + (signedOption1 == TextInfo.YesValue ? TextInfo.CheckedBox : TextInfo.UncheckedBox)
                                         + TextInfo.SignedOptionSeparator
                                         + (signedOption1 == TextInfo.NoValue ? TextInfo.CheckedBox : TextInfo.UncheckedBox)
                                         + TextInfo.NoValue + Environment.NewLine
                                         + TextInfo.SignedLine3Prefix
                                         + (signedOption2 == TextInfo.YesValue ? TextInfo.CheckedBox : TextInfo.UncheckedBox)
                                         + TextInfo.SignedOptionSeparator
                                         + (signedOption2 == TextInfo.NoValue ? TextInfo.CheckedBox : TextInfo.UncheckedBox)
                                         + TextInfo.NoValue + Environment.NewLine
                                         + TextInfo.SignedLine4Prefix
                                         + (signedOption3 == TextInfo.SignedOption3First ? TextInfo.CheckedBox : TextInfo.UncheckedBox)
                                         + TextInfo.SignedLine4Suffix + Environment.NewLine
                                         + TextInfo.SignedLine4Prefix
                                         + (signedOption3 == TextInfo.SignedOption3Second ? TextInfo.CheckedBox : TextInfo.UncheckedBox)
                                         + TextInfo.SignedLine5Middle
                                         + (string.IsNullOrEmpty(signedOther) ? TextInfo.EmptyPlaceholder : signedOther)
                                         + TextInfo.SignedLine5Suffix + Environment.NewLine
                                         + TextInfo.SignedLine6 + Environment.NewLine
                                         + TextInfo.SignedRemarkPrefix
                                         + (string.IsNullOrEmpty(signedRemark) ? TextInfo.EmptyPlaceholder : signedRemark)
                                         + TextInfo.SignedRemarkSuffix;
                        // The whole multi-line text goes into the single SignedInfo node in one
                        // write.
                        XmlHelper.WriteNodeValue(signedNode, signedText);
                    }

                    // This section is emptied whenever the node exists, whatever the project type.
                    // Only a JL project with the review table and a non-null article list refills
                    // it below.
                    var techReviewNode = docXml.SelectSingleNode(TextInfo.SignedInfo_New);
                    if (techReviewNode != null)
                    {
                        techReviewNode.InnerXml = "";
                    }
                    // Picks the first project table whose Code equals TechReviewTable; with no
                    // such table the technical review section stays empty.
                    var techReviewTable = currentProjectInfo.ProjectTableList.FirstOrDefault(r => r.Code == ProjectTableCode.TechReviewTable);
                    if ((techReviewTable != null) && projName == TextInfo.UnitType_JL)
                    {
                        // Row counter starting at 1; each article takes the current value and
                        // advances it, so rows are numbered 1, 2, 3 in list order.
                        var articleIndex = 1;
                        // Looks up the validation table with the same Code. Because the match is
                        // on Code equality, codes.Code equals techReviewTable.Code and serves as
                        // the base for every column code in these rows.
                        var codes = validTableList.FirstOrDefault(p => p.Code == techReviewTable.Code);

                        // A null article list skips row generation and leaves the section empty
                        // from the clearing above. An empty list has the same effect.
                        if (currentProjectInfo.TechArticlesList != null)
                        {
                            foreach (var reviewArticle in currentProjectInfo.TechArticlesList)
                            {
                                // Post-increment keeps the value for this row and advances the
                                // counter for the next one: the first article gets 1, the second
                                // 2.
                                var modelIndex = articleIndex++;
                                // Each article becomes one div row. Its row order is modelIndex
                                // and its row code comes from GetJGCode(modelIndex).
                                XmlNode divNode = docXml.CreateElement("div");
                                //序号
                                XmlHelper.WriteAttribute(docXml, modelIndex.ToString(), divNode,
                                    TextInfo.RowOrderAttr);
                                //jgcode
                                var jgCode = CheckAndGenerateUtil.GetJGCode(modelIndex);
                                XmlHelper.WriteAttribute(docXml, jgCode, divNode, TextInfo.RowCodeAttr);
                                //序号
                                XmlNode cellNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteNodeValue(cellNodeTitle, reviewArticle.Number);
                                // Cell order restarts at 1 for every row and is incremented after
                                // each cell, so the nine cells get orders 1 to 9: number, title,
                                // total score, title number, name, standard, minimum, maximum and
                                // file node.
                                var cellOrderLine = 1;
                                XmlHelper.WriteAttribute(docXml, cellOrderLine.ToString(), cellNodeTitle, TextInfo.CellOrderAttr);
                                // Every column code is derived from the table code and the current
                                // cell order, which is why the increments between cells must stay
                                // in step with the cells.
                                var cellCodeTitle = CheckAndGenerateUtil.GetColumnCode(codes.Code, cellOrderLine);
                                XmlHelper.WriteAttribute(docXml, cellCodeTitle, cellNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.CellType, cellNodeTitle, TextInfo.FieldTypeAttr);
                                divNode.AppendChild(cellNodeTitle);
                                cellOrderLine++;
                                //标题
                                cellNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml, cellOrderLine.ToString(), cellNodeTitle, TextInfo.CellOrderAttr);
                                cellCodeTitle = CheckAndGenerateUtil.GetColumnCode(codes.Code, cellOrderLine);
                                XmlHelper.WriteAttribute(docXml, cellCodeTitle, cellNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.TitleCellType, cellNodeTitle, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNodeTitle, reviewArticle.Title);
                                divNode.AppendChild(cellNodeTitle);
                                cellOrderLine++;

                                //总 分
                                cellNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml, cellOrderLine.ToString(), cellNodeTitle, TextInfo.CellOrderAttr);
                                cellCodeTitle = CheckAndGenerateUtil.GetColumnCode(codes.Code, cellOrderLine);
                                XmlHelper.WriteAttribute(docXml, cellCodeTitle, cellNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.TotalScoreCellType, cellNodeTitle, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNodeTitle, reviewArticle.TotalMaxScore);
                                divNode.AppendChild(cellNodeTitle);
                                cellOrderLine++;

                                //项目（子目）名称
                                cellNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml, cellOrderLine.ToString(), cellNodeTitle, TextInfo.CellOrderAttr);
                                cellCodeTitle = CheckAndGenerateUtil.GetColumnCode(codes.Code, cellOrderLine);
                                XmlHelper.WriteAttribute(docXml, cellCodeTitle, cellNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.TitleNumCellType, cellNodeTitle, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNodeTitle, reviewArticle.TitleNum );
                                divNode.AppendChild(cellNodeTitle);
                                cellOrderLine++;

                                // cellNode, cellNodeTemp and cellNodeTitle are all just the
                                // current cell being built. Which variable is used does not change
                                // the output; only the order of the appends does.
                                var cellNode = docXml.CreateElement(TextInfo.JGElementCode);

                                XmlHelper.WriteAttribute(docXml, cellOrderLine.ToString(), cellNode, TextInfo.CellOrderAttr);
                                cellCodeTitle = CheckAndGenerateUtil.GetColumnCode(codes.Code, cellOrderLine);
                                XmlHelper.WriteAttribute(docXml, cellCodeTitle, cellNode, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.NameCellType, cellNode, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNode, reviewArticle.Name);
                                divNode.AppendChild(cellNode);
                                cellOrderLine++;
                                //常数项目指标
                                var cellNodeTemp = docXml.CreateElement(TextInfo.JGElementCode);

                                // The sixth cell holds the scoring-standard name (PfbzName) with
                                // the PfbzCellType field type.
                                XmlHelper.WriteAttribute(docXml, cellOrderLine.ToString(), cellNodeTemp, TextInfo.CellOrderAttr);
                                cellCodeTitle = CheckAndGenerateUtil.GetColumnCode(codes.Code, cellOrderLine);
                                XmlHelper.WriteAttribute(docXml, cellCodeTitle, cellNodeTemp, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.PfbzCellType, cellNodeTemp, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNodeTemp, reviewArticle.PfbzName);
                                divNode.AppendChild(cellNodeTemp);
                                cellOrderLine++;
                                //最低分
                                cellNode = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml, cellOrderLine.ToString(), cellNode, TextInfo.CellOrderAttr);
                                cellCodeTitle = CheckAndGenerateUtil.GetColumnCode(codes.Code, cellOrderLine);
                                XmlHelper.WriteAttribute(docXml, cellCodeTitle, cellNode, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.ScoreLowCellType, cellNode, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNode, reviewArticle.ScoreLow);
                                divNode.AppendChild(cellNode);
                                cellOrderLine++;

                                //最高分
                                cellNode = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml, cellOrderLine.ToString(), cellNode, TextInfo.CellOrderAttr);
                                cellCodeTitle = CheckAndGenerateUtil.GetColumnCode(codes.Code, cellOrderLine);
                                XmlHelper.WriteAttribute(docXml, cellCodeTitle, cellNode, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.ScoreHeightCellType, cellNode, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNode, reviewArticle.ScoreHeight);
                                divNode.AppendChild(cellNode);
                                cellOrderLine++;
                                //标记

                                cellNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                // The last cell is not followed by an increment, so the maximum
                                // order in a row is 9. A cell added after it would need to
                                // increment first.
                                XmlHelper.WriteAttribute(docXml, cellOrderLine.ToString(), cellNodeTitle, TextInfo.CellOrderAttr);
                                cellCodeTitle = CheckAndGenerateUtil.GetColumnCode(codes.Code, cellOrderLine);
                                XmlHelper.WriteAttribute(docXml, cellCodeTitle, cellNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.TechFileNodeCellType, cellNodeTitle, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNodeTitle, reviewArticle.FileNodeNew);
                                // The row is added to techReviewNode only after all nine cells are
                                // attached, so each row appears in article order.
                                divNode.AppendChild(cellNodeTitle);

                                //将单个评审结果加入列表
                                techReviewNode.AppendChild(divNode);
                            }
                        }
                    }

                    //失效投标文件
                    var failBidNode = docXml.SelectSingleNode(TextInfo.FailBidInfoEntry);
                    // Both invalid-file blocks below work on this node. The first applies to CS
                    // and SJ project names; the second to JL projects that have a technical
                    // article list.
                    if (failBidNode != null)
                    {
                        // Any other project name leaves the node exactly as the template had it,
                        // unless the JL block further down rebuilds it.
                        if (projName == TextInfo.UnitType_CS || projName == TextInfo.UnitType_SJ)
                        {
                            // The section is emptied before appending, so rerunning on a processed
                            // file does not duplicate the articles.
                            failBidNode.InnerXml = "";
                            // One counter numbers both groups without a gap. The 19 first-group
                            // articles take 1 to 19 and the 9 second-group articles take 20 to 28.
                            var articleIndex = 1;
                            // Each GenerateProjectNode call gets the container element name, group
                            // code and name, the running index, a title, a content string and a
                            // field type, and returns the node that is appended. Here the first
                            // content and its remark are joined with a line break.
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidFirstTitle1, TextInfo.FailBidFirstContent1 + Environment.NewLine + TextInfo.FailBidFirstRemark1, TextInfo.EvaAticleFieldTypeCode));
                            // The second and third first-group articles use their own field type
                            // constants; the rest of the group uses EvaAticleFieldTypeCode.
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidFirstTitle2, TextInfo.FailBidFirstContent2, TextInfo.FailBidFirstFieldType2));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidFirstTitle3, TextInfo.FailBidFirstContent3, TextInfo.FailBidFirstFieldType3));
                            // From here to the end of the first group, the 16 articles share one
                            // common title and differ only in their content constant.
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent1, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent2, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent3, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent4, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent5, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent6, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent7, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent8, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent9, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent10, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent11, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent12, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent13, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent14, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent15, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent16, TextInfo.EvaAticleFieldTypeCode));
                            //提示：第123部分....
                            var distanceName = GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey1);
                            // The JS note is added only when SortIdxCompare of the config's
                            // UnitTypeNewAttr value against UnitType_JS, with the true flag,
                            // returns true.
                            if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(currentProjectInfo.XElementConfig, TextInfo.UnitTypeNewAttr), TextInfo.UnitType_JS, true))
                            {
                                // The note goes on its own line after the looked-up value. If the
                                // lookup returned null, the text starts with an empty line
                                // followed by the note.
                                distanceName = distanceName + Environment.NewLine + TextInfo.UnitType_JS_NotEqual;
                            }
                            // The second group mixes fixed content constants with values looked up
                            // from the project info. A missing key adds nothing before any
                            // appended line breaks and notes.
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, TextInfo.FailBidSecondTitle1, distanceName, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, TextInfo.FailBidSecondTitle2, TextInfo.FailBidSecondContent2, TextInfo.FailBidSecondFieldType2));
                            // Uses the ReviewArticleTypes title constant rather than a TextInfo
                            // one, so this title matches the title compared against in the
                            // file-number table below.
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, ReviewArticleTypes.InitialMaxTitle, GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey3), TextInfo.EvaAticleFieldTypeCode));
                            // The looked-up value is followed by a line break and a fixed remark,
                            // as is the AllJsMin content on the next line (value, note and remark
                            // on separate lines).
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, TextInfo.FailBidSecondTitle4, GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey4) + Environment.NewLine + TextInfo.FailBidSecondRemark4, TextInfo.FailBidSecondFieldType4));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, ReviewArticleTypes.AllJsMinTitle, GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey5) + Environment.NewLine + TextInfo.AllJsMinNote + Environment.NewLine + TextInfo.AllJsMinRemark, TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, TextInfo.FailBidSecondTitle6, GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey6), TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, TextInfo.FailBidSecondTitle7, GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey7), TextInfo.EvaAticleFieldTypeCode));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, TextInfo.FailBidSecondTitle8, GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey8), TextInfo.FailBidSecondFieldType8));
                            failBidNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, TextInfo.FailBidSecondTitle9, GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey9), TextInfo.FailBidSecondFieldType9));
                        }
                    }
                    #region 新格式投标文件
                    // Uses the same XPath as failBidNode, so both variables refer to the same
                    // element. Clearing both therefore empties that single element, and everything
                    // the CS/SJ block may have written is discarded.
                    var constFailNode = docXml.SelectSingleNode(TextInfo.FailBidInfoEntry);
                    // Requires a JL project, the node's presence (checked through both variables)
                    // and a non-null article list; an empty but non-null list still qualifies.
                    if ((constFailNode != null) && projName == TextInfo.UnitType_JL && failBidNode != null && (currentProjectInfo.TechArticlesList != null))
                    {
                        constFailNode.InnerXml = "";
                        failBidNode.InnerXml = "";
                        // Numbering restarts at 1. The 19 first-group articles are identical to
                        // the CS/SJ block, followed by a shorter second group of five (indexes 20
                        // to 24).
                        var articleIndex = 1;
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidFirstTitle1, TextInfo.FailBidFirstContent1 + Environment.NewLine + TextInfo.FailBidFirstRemark1, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidFirstTitle2, TextInfo.FailBidFirstContent2, TextInfo.FailBidFirstFieldType2));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidFirstTitle3, TextInfo.FailBidFirstContent3, TextInfo.FailBidFirstFieldType3));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent1, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent2, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent3, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent4, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent5, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent6, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent7, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent8, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent9, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent10, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent11, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent12, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent13, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent14, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent15, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidFirstGroupCode, articleIndex++, TextInfo.FailBidFirstGroupName, TextInfo.FailBidCommonTitle, TextInfo.FailBidCommonContent16, TextInfo.EvaAticleFieldTypeCode));
                        //提示：第123部分....
                        var distanceName = GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey1);
                        if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(currentProjectInfo.XElementConfig, TextInfo.UnitTypeNewAttr), TextInfo.UnitType_JS, true))
                        {
                            distanceName = distanceName + Environment.NewLine + TextInfo.UnitType_JS_NotEqual;
                        }
                        // The JL second group keeps only titles 1, AllJsMin, 7, InitialMax and 9,
                        // in that order, so its indexes are not the same as those of the same
                        // titles in the CS/SJ block.
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, TextInfo.FailBidSecondTitle1, distanceName, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, ReviewArticleTypes.AllJsMinTitle, GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey5) + Environment.NewLine + TextInfo.AllJsMinNote + Environment.NewLine + TextInfo.AllJsMinRemark, TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, TextInfo.FailBidSecondTitle7, GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey7), TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, ReviewArticleTypes.InitialMaxTitle, GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey3), TextInfo.EvaAticleFieldTypeCode));
                        constFailNode.AppendChild(GenerateProjectNode(docXml, TextInfo.FailBidDivElement, TextInfo.FailBidSecondGroupCode, articleIndex++, TextInfo.FailBidSecondGroupName, TextInfo.FailBidSecondTitle9, GetInfoValue(currentProjectInfo, TextInfo.FailBidSecondInfoKey9), TextInfo.FailBidSecondFieldType9));
                    }
                    #endregion
                    //失效投标文件结束
                    //续表729开始
                    var tableCode = TextInfo.FileNumberCheckTableCode;
                    // The table node is found by putting the table code between a fixed XPath
                    // prefix and suffix; the same pattern locates the completeness table further
                    // down.
                    var fileNumberCheckNode = docXml.SelectSingleNode(TextInfo.TableXPathPrefix + tableCode + TextInfo.TableXPathSuffix);
                    if (fileNumberCheckNode != null)
                    {
                        // Emptied whenever the node exists, so a project with no primary
                        // evaluation entries ends up with an empty table rather than the
                        // template's rows.
                        fileNumberCheckNode.InnerXml = string.Empty;
                        if (currentProjectInfo.PrimaryEvaluateInfoList != null && currentProjectInfo.PrimaryEvaluateInfoList.Count > 0)
                        {
                            // The row index feeds the row order and the zero-padded row code. It
                            // is advanced right after the first cell, before the row is appended,
                            // so the rows are numbered 1, 2, 3 in order.
                            var articleIndex = 1;
                            foreach (var evaluateInfo in currentProjectInfo.PrimaryEvaluateInfoList)
                            {
                                // The row code is the index padded to three digits: 7 becomes
                                // "007" and 12 becomes "012", while 1234 keeps all four digits.
                                XmlNode cellNodeTitle = docXml.CreateElement("div");
                                //序号
                                XmlHelper.WriteAttribute(docXml,articleIndex.ToString(), cellNodeTitle, TextInfo.RowOrderAttr);
                                //jgcode
                                XmlHelper.WriteAttribute(docXml,articleIndex.ToString().PadLeft(3, '0'), cellNodeTitle, TextInfo.RowCodeAttr);
                                XmlNode cellInnerNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                // Unlike the review table, cell orders and column codes here are
                                // fixed per column: order from CellOrderAttrValue, then "2", "3"
                                // and "4", with codes formed as tableCode plus a column suffix.
                                XmlHelper.WriteAttribute(docXml, TextInfo.CellOrderAttrValue, cellInnerNodeTitle, TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, tableCode + TextInfo.ColumnSuffix1, cellInnerNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.CellType, cellInnerNodeTitle, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellInnerNodeTitle, evaluateInfo.TitleNum);
                                cellNodeTitle.AppendChild(cellInnerNodeTitle);
                                articleIndex++;
                                //标题
                                cellInnerNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml,"2", cellInnerNodeTitle, TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, tableCode + TextInfo.ColumnSuffix2, cellInnerNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml,TextInfo.TitleCellType, cellInnerNodeTitle, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellInnerNodeTitle, evaluateInfo.PSYS);
                                cellNodeTitle.AppendChild(cellInnerNodeTitle);

                                cellInnerNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml,"3", cellInnerNodeTitle, TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, tableCode + TextInfo.ColumnSuffix3, cellInnerNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml,TextInfo.ContentCellType, cellInnerNodeTitle, TextInfo.FieldTypeAttr);

                                // The content column picks its text by the exact PSYS title. Three
                                // known titles get a fixed lead text followed by a value from the
                                // project info; any other title uses the entry's own PSBZ text.
                                if (evaluateInfo.PSYS == ReviewArticleTypes.InitialMinTitle)
                                {
                                    // This lookup matches when InfoKey contains the key as a
                                    // substring, unlike GetInfoValue's exact match, and takes the
                                    // first hit. With no hit the value is null, which the
                                    // interpolated string renders as empty.
                                    var sbhgtbr = currentProjectInfo.ProjectInfoList.Where(p => p.InfoKey.Contains(TextInfo.SBHGTBRInfoKey)).Select(p => p.InfoValue).FirstOrDefault();
                                    XmlHelper.WriteNodeValue(cellInnerNodeTitle, $"{TextInfo.InitialMinContent}{Environment.NewLine}{sbhgtbr}");
                                }
                                else if (evaluateInfo.PSYS == ReviewArticleTypes.InitialMaxTitle)
                                {
                                    // Same substring lookup with a different key; a missing entry
                                    // leaves only the lead text and a trailing line break.
                                    var sbhzgstb = currentProjectInfo.ProjectInfoList.Where(p => p.InfoKey.Contains(TextInfo.SBHZGSTBInfoKey)).Select(p => p.InfoValue).FirstOrDefault();
                                    XmlHelper.WriteNodeValue(cellInnerNodeTitle, $"{TextInfo.InitialMaxContent}{Environment.NewLine}{sbhzgstb}");
                                }
                                else if (evaluateInfo.PSYS == ReviewArticleTypes.AllJsMinTitle)
                                {
                                    // Builds five lines: lead text, looked-up value, the primary
                                    // note and the remark. This note constant differs from the
                                    // AllJsMinNote used in the invalid-file articles.
                                    var bsbhgtbr = currentProjectInfo.ProjectInfoList.Where(p => p.InfoKey.Contains(TextInfo.BSBHGTBRInfoKey)).Select(p => p.InfoValue).FirstOrDefault();
                                    XmlHelper.WriteNodeValue(cellInnerNodeTitle, $"{TextInfo.AllJsMinContent}{Environment.NewLine}{bsbhgtbr}{Environment.NewLine}{TextInfo.AllJsMinPrimaryNote}{Environment.NewLine}{TextInfo.AllJsMinRemark}");
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(cellInnerNodeTitle, evaluateInfo.PSBZ);
                                }
                                cellNodeTitle.AppendChild(cellInnerNodeTitle);

                                //文件节点
                                cellInnerNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                // The fourth cell holds the entry's FileNodeNew value with the
                                // file-node field type.
                                XmlHelper.WriteAttribute(docXml,"4", cellInnerNodeTitle, TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, tableCode + TextInfo.ColumnSuffix4, cellInnerNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml,TextInfo.FileNodeCellType, cellInnerNodeTitle, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellInnerNodeTitle, evaluateInfo.FileNodeNew);
                                cellNodeTitle.AppendChild(cellInnerNodeTitle);

                                // Each row is appended after all four cells are attached, so rows
                                // follow the list order of PrimaryEvaluateInfoList.
                                fileNumberCheckNode.AppendChild(cellNodeTitle);
                            }
                        }
                    }
                    //续表729结束
                    //文件符合性审查节点开始
                    tableCode = TextInfo.FileCompletenessCheckTableCode;
                    // tableCode is reassigned so that the column codes below are built from the
                    // completeness table's code rather than the previous table's.
                    var fileCompletenessCheckNode = docXml.SelectSingleNode(TextInfo.TableXPathPrefix + tableCode + TextInfo.TableXPathSuffix);
                    // Both flags are true if any InfoKey contains the given substring. The values
                    // themselves are not checked, so an entry with an empty value still counts.
                    var hasProviderClose = currentProjectInfo.ProjectInfoList.Any(p => p.InfoKey.Contains(TextInfo.ProviderCloseInfoKey));
                    var hasInvitationClose = currentProjectInfo.ProjectInfoList.Any(p => p.InfoKey.Contains(TextInfo.InvitationCloseInfoKey));
                    // The flags are computed even when the table node is absent, but they are only
                    // used inside this block.
                    if (fileCompletenessCheckNode != null)
                    {
                        fileCompletenessCheckNode.InnerXml = string.Empty;
                        // A null or empty article list leaves the table empty after the clearing
                        // above.
                        if (currentProjectInfo.TechArticlesList != null && currentProjectInfo.TechArticlesList.Count > 0)
                        {
                            var articleIndex = 1;
                            foreach (var techReviewArticle in currentProjectInfo.TechArticlesList)
                            {
                                // The four checks keep exactly one article from each open/close
                                // pair. With hasProviderClose true, ProviderOpenFileCheck is
                                // skipped and ProviderCloseFileCheck is kept; with it false, the
                                // reverse. The invitation pair is handled the same way with its
                                // own flag.
                                if (!hasProviderClose && techReviewArticle.FieldCode == FileReviewArticle.ProviderCloseFileCheck)
                                { continue; }
                                if (hasProviderClose && techReviewArticle.FieldCode == FileReviewArticle.ProviderOpenFileCheck)
                                { continue; }
                                if (!hasInvitationClose && techReviewArticle.FieldCode == FileReviewArticle.InvitationCloseFileCheck)
                                { continue; }
                                if (hasInvitationClose && techReviewArticle.FieldCode == FileReviewArticle.InvitationOpenFileCheck)
                                { continue; }
                                // Rows are created only for articles that pass the filters, so
                                // skipped articles use up no number.
                                var cellNodeFileNode = docXml.CreateElement("div");
                                //序号
                                XmlHelper.WriteAttribute(docXml, articleIndex.ToString(), cellNodeFileNode, TextInfo.RowOrderAttr);
                                //jgcode
                                XmlHelper.WriteAttribute(docXml, articleIndex.ToString().PadLeft(3, '0'), cellNodeFileNode, TextInfo.RowCodeAttr);
                                // Advancing here, after the row attributes are set and only for
                                // kept articles, keeps the numbering continuous: if article 2 of 3
                                // is skipped, the rows are 1 and 2 with codes "001" and "002".
                                articleIndex++;

                                //标题
                                var cellNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                // The first cell is the article title; cell orders 1 to 6 and
                                // column suffixes 1 to 6 are fixed per column in this table.
                                XmlHelper.WriteAttribute(docXml, TextInfo.CellOrderAttrValue, cellNodeTitle, TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, tableCode + TextInfo.ColumnSuffix1, cellNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.ArticleTitleCellType, cellNodeTitle, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNodeTitle, techReviewArticle.Title);
                                cellNodeFileNode.AppendChild(cellNodeTitle);

                                //内容
                                cellNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml, "2", cellNodeTitle, TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, tableCode + TextInfo.ColumnSuffix2, cellNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.ContentCellType, cellNodeTitle, TextInfo.FieldTypeAttr);
                                // For three article codes, PfbzName is used as a format string and
                                // its placeholders are filled from project info lookups. A null
                                // lookup formats as empty text. A placeholder index beyond the
                                // number of arguments throws FormatException, which the outer
                                // catch turns into a false result.
                                switch (techReviewArticle.FieldCode)
                                {
                                    // The Invite case fills three placeholders, Invite2 fills one,
                                    // and Invite3 fills four.
                                    case FileReviewArticle.FileCompletenessCheckInvite:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, string.Format(techReviewArticle.PfbzName,
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePfbzInfoKey1),
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePfbzInfoKey2),
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePfbzInfoKey3)));
                                            break;
                                        }
                                    case FileReviewArticle.FileCompletenessCheckInvite2:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, string.Format(techReviewArticle.PfbzName,
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite2PfbzInfoKey1)));
                                            break;
                                        }
                                    case FileReviewArticle.FileCompletenessCheckInvite3:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, string.Format(techReviewArticle.PfbzName,
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PfbzInfoKey1),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PfbzInfoKey2),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PfbzInfoKey3),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PfbzInfoKey4)));
                                            break;
                                        }
                                    // All other articles use PfbzName as literal text, so braces
                                    // in it are written as they are.
                                    default:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, techReviewArticle.PfbzName);
                                            break;
                                        }
                                }
                                cellNodeFileNode.AppendChild(cellNodeTitle);

                                //评审记录
                                cellNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml, "3", cellNodeTitle, TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, tableCode + TextInfo.ColumnSuffix3, cellNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.PsysCellType, cellNodeTitle, TextInfo.FieldTypeAttr);
                                // The review-record column is formatted separately from the
                                // content column, with its own set of cases. Invite, Invite2 and
                                // Invite3 appear in both switches but read different keys here,
                                // while Invite4, Invite5, Invite6 and the provider cases are
                                // formatted only here.
                                switch (techReviewArticle.FieldCode)
                                {
                                    // Argument counts differ by case: Invite4 gets four, Invite2
                                    // three, Invite and Invite3 ten each, Invite5 nine and Invite6
                                    // three. Each PSYS template must use no higher placeholder
                                    // index than its case supplies.
                                    case FileReviewArticle.FileCompletenessCheckInvite4:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, string.Format(techReviewArticle.PSYS,
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite4PsysInfoKey1),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite4PsysInfoKey2),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite4PsysInfoKey3),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite4PsysInfoKey4)));
                                            break;
                                        }
                                    case FileReviewArticle.FileCompletenessCheckInvite2:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, string.Format(techReviewArticle.PSYS,
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite2PsysInfoKey1),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite2PsysInfoKey2),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite2PsysInfoKey3)));
                                            break;
                                        }
                                    case FileReviewArticle.FileCompletenessCheckInvite:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, string.Format(techReviewArticle.PSYS,
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePsysInfoKey1),
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePsysInfoKey2),
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePsysInfoKey3),
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePsysInfoKey4),
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePsysInfoKey5),
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePsysInfoKey6),
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePsysInfoKey7),
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePsysInfoKey8),
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePsysInfoKey9),
                                                GetInfoValue(currentProjectInfo, TextInfo.InvitePsysInfoKey10)));
                                            break;
                                        }
                                    case FileReviewArticle.FileCompletenessCheckInvite3:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, string.Format(techReviewArticle.PSYS,
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PsysInfoKey1),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PsysInfoKey2),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PsysInfoKey3),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PsysInfoKey4),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PsysInfoKey5),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PsysInfoKey6),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PsysInfoKey7),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PsysInfoKey8),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PsysInfoKey9),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite3PsysInfoKey10)));
                                            break;
                                        }
                                    case FileReviewArticle.FileCompletenessCheckInvite5:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, string.Format(techReviewArticle.PSYS,
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite5PsysInfoKey1),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite5PsysInfoKey2),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite5PsysInfoKey3),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite5PsysInfoKey4),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite5PsysInfoKey5),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite5PsysInfoKey6),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite5PsysInfoKey7),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite5PsysInfoKey8),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite5PsysInfoKey9)));
                                            break;
                                        }
                                    case FileReviewArticle.FileCompletenessCheckInvite6:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, string.Format(techReviewArticle.PSYS,
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite6PsysInfoKey1),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite6PsysInfoKey2),
                                                GetInfoValue(currentProjectInfo, TextInfo.Invite6PsysInfoKey3)));
                                            break;
                                        }
                                    // The provider close and open articles are formatted with
                                    // their own keys. Only the one of the pair kept by the filter
                                    // above ever reaches this switch.
                                    case FileReviewArticle.ProviderCloseFileCheck:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, string.Format(techReviewArticle.PSYS,
                                                GetInfoValue(currentProjectInfo, TextInfo.ProviderClosePsysInfoKey1),
                                                GetInfoValue(currentProjectInfo, TextInfo.ProviderClosePsysInfoKey2),
                                                GetInfoValue(currentProjectInfo, TextInfo.ProviderClosePsysInfoKey3)));
                                            break;
                                        }
                                    case FileReviewArticle.ProviderOpenFileCheck:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, string.Format(techReviewArticle.PSYS,
                                                GetInfoValue(currentProjectInfo, TextInfo.ProviderOpenPsysInfoKey1)));
                                            break;
                                        }
                                    // PSYS is written verbatim for every code not listed above.
                                    default:
                                        {
                                            XmlHelper.WriteNodeValue(cellNodeTitle, techReviewArticle.PSYS);
                                            break;
                                        }
                                }
                                cellNodeFileNode.AppendChild(cellNodeTitle);

                                //最高分
                                cellNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                // The fourth and fifth columns hold the maximum and minimum review
                                // scores (PsysMaxScore and PsysMinScore), in that column order.
                                XmlHelper.WriteAttribute(docXml, "4", cellNodeTitle, TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, tableCode + TextInfo.ColumnSuffix4, cellNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.ScoreHeightCellType, cellNodeTitle, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNodeTitle, techReviewArticle.PsysMaxScore);
                                cellNodeFileNode.AppendChild(cellNodeTitle);

                                //最低分
                                cellNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml, TextInfo.CellOrder5, cellNodeTitle, TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, tableCode + TextInfo.ColumnSuffix5, cellNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.ScoreLowCellType, cellNodeTitle, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNodeTitle, techReviewArticle.PsysMinScore);
                                cellNodeFileNode.AppendChild(cellNodeTitle);

                                //标准文件名称与编号
                                cellNodeTitle = docXml.CreateElement(TextInfo.JGElementCode);
                                // The sixth cell's order value reuses the
                                // Code_SignerAttributeValue constant that also sets the signature
                                // cell type near the top of the method; its code uses
                                // ColumnSuffix6.
                                XmlHelper.WriteAttribute(docXml, TextInfo.Code_SignerAttributeValue, cellNodeTitle, TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, tableCode + TextInfo.ColumnSuffix6, cellNodeTitle, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.FileNodeCellType, cellNodeTitle, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNodeTitle, techReviewArticle.FileNodeNew);
                                cellNodeFileNode.AppendChild(cellNodeTitle);
                                // The row is added only after all six cells are attached.
                                fileCompletenessCheckNode.AppendChild(cellNodeFileNode);
                            }
                        }
                    }

                    //获取关键页码信息
                    var attachmentPageCheckingNode = docXml.SelectSingleNode(TextInfo.AttachmentPageCheckingNode);
                    // The attachment table is found with its own XPath and rebuilt from
                    // AttachmentFileInfoList when the node exists.
                    if (attachmentPageCheckingNode != null)
                    {
                        // Emptied first, so an absent, empty or all-unchecked attachment list
                        // leaves no rows.
                        attachmentPageCheckingNode.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null &&
                            currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            // The counter advances only for attachments with IsChecked set. It
                            // supplies the row order, the zero-padded row code and the first
                            // cell's text, so for three files with the second unchecked the rows
                            // read 1 and 2.
                            var cellOrderNo = 1;
                            foreach (var attachmentFileInfo in
                                currentProjectInfo.AttachmentFileInfoList.Where(p => p.IsChecked))
                            {
                                var divNode = docXml.CreateElement("div");
                                XmlHelper.WriteAttribute(docXml, cellOrderNo.ToString(), divNode,
                                    TextInfo.RowOrderAttr);
                                XmlHelper.WriteAttribute(docXml, cellOrderNo.ToString().PadLeft(3, '0'), divNode,
                                    TextInfo.RowCodeAttr);

                                XmlNode cellNode = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml, TextInfo.CellOrderAttrValue, cellNode,
                                    TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.AttachmentColumnCode1, cellNode, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.CellType, cellNode, TextInfo.FieldTypeAttr);
                                // The first cell repeats the row number as its value, written
                                // before the counter is advanced.
                                XmlHelper.WriteNodeValue(cellNode, cellOrderNo.ToString());
                                divNode.AppendChild(cellNode);
                                // Advancing here, mid-row, is safe because none of the later cells
                                // in this row read cellOrderNo.
                                cellOrderNo++;
                                //投标文件名称
                                cellNode = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml, "2", cellNode, TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.AttachmentColumnCode2, cellNode, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.FileNameCellType, cellNode, TextInfo.FieldTypeAttr);
                                XmlHelper.WriteNodeValue(cellNode, attachmentFileInfo.FileName);
                                divNode.AppendChild(cellNode);
                                cellNode = docXml.CreateElement(TextInfo.JGElementCode);
                                XmlHelper.WriteAttribute(docXml, "3", cellNode, TextInfo.CellOrderAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.AttachmentColumnCode3, cellNode, TextInfo.CellCodeAttr);
                                XmlHelper.WriteAttribute(docXml, TextInfo.PageCellType, cellNode, TextInfo.FieldTypeAttr);
                                // The page column is always filled with the same constant
                                // Distance12, whatever the file.
                                XmlHelper.WriteNodeValue(cellNode, TextInfo.Distance12);
                                divNode.AppendChild(cellNode);
                                // Each row goes in after its three cells, in list order of the
                                // checked attachments.
                                attachmentPageCheckingNode.AppendChild(divNode);
                            }
                        }
                    }
                    //获取关键页码信息结束

                    docXml.Save(destPath);
                    // Runs after the save and still inside the lock. If it throws, the edited file
                    // is already on disk but the method returns false.
                    ModifyBidderFileValue(currentProjectInfo, templateXmlPath);
                    // Set only after both the save and ModifyBidderFileValue succeed.
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // The full exception, including the stack trace from its ToString, goes to the
                // log, while the caller receives only ex.Message in errorMsg.
                LogHelper.WriteLog(TextInfo.ErrorLogWriteMsg + ex);
                errorMsg = ex.Message;
                // Returns false directly. The lock has already been released as the exception left
                // the lock block.
                return false;
            }

            // Reached after normal completion of the locked block; it holds true unless the
            // earlier missing-root return already exited.
            return result;
        }

        /// <summary>
        /// Returns the InfoValue of the first entry whose InfoKey exactly equals infoKey, or null
        /// when none matches. With duplicate keys, the later entries are ignored. This exact match
        /// differs from the substring matches used for the flags and for the file-number table.
        /// </summary>
        private static string GetInfoValue(BidderFileInfo projectInfo, string infoKey)
        {
            return projectInfo.ProjectInfoList.Where(r => r.InfoKey == infoKey).Select(r => r.InfoValue).FirstOrDefault();
        }

    }
}
