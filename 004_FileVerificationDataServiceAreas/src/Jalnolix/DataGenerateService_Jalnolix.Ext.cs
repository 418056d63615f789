/*
 * Builds a result XML file for one section of a bidder file from a shared table template. The
 * template is copied to FilePath and loaded. The section whose 名称 attribute equals the DTTW-SB
 * project value is deep-copied into a new document, its root attributes are stripped, and
 * evaluated project values are written into it at node paths taken from the matching validation
 * results. A switch on the section name then clears placeholder elements and rebuilds them as rows
 * of cells, either from the evaluation lists on fileInfo or from fixed text. The trimmed document
 * overwrites the template copy at FilePath and its markup is returned; when no section matches,
 * the full copy stays on disk and r keeps its initial value.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.Jalnolix
{
    public partial class DataGenerateService_Jalnolix : IDataGenerateService
    {
        /// <summary>
        /// 替换结果文件中的模板标签
        /// </summary>
        private string ReplaceResultFileTemplate(BidderFileInfo fileInfo
            , string FilePath, ThreadSafeObservableCollection<ValidateInfo> ResultValidateInfoList, XElement root
            , string _globalTemplatePath)
        {
            // GetDirectoryName takes the folder part of FilePath, and CreateDirectory creates
            // every missing level of it, doing nothing when the folder already exists, so the copy
            // below has somewhere to land. FilePath therefore has to include a folder part; a bare
            // file name gives CreateDirectory an empty path, and it throws.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FilePath));
            // The template path is joined by plain string concatenation, so _globalTemplatePath
            // must already end with a separator: a value of tpl/ gives tpl/表格模板.xml, while tpl
            // would give tpl表格模板.xml. Passing true overwrites any earlier file at FilePath, so
            // each call starts from a fresh copy of the template.
            File.Copy(_globalTemplatePath + "表格模板.xml", FilePath, true);
            // r is the value returned to the caller and is only replaced after a matching section
            // has been extracted and saved.
            string r = "";
            // Doc holds the whole template and is only read from. It is never saved, and the only
            // part of it that leaves is the section passed to ImportNode.
            XmlDocument Doc = new XmlDocument();
            // Loads the copy just written to FilePath rather than the template itself, so a
            // template that fails to parse throws here after the copy already exists on disk.
            Doc.Load(FilePath);
            // The section name is the Value of the first ProjectInfoList entry whose Key is
            // DTTW-SB, or null when there is none. The same value picks the section node here and
            // the case in the switch below, so both must use identical spelling.
            string bdName = fileInfo.ProjectInfoList.Where(p => p.Key == "DTTW-SB").Select(p => p.Value).FirstOrDefault();
            // Selects the first 投标文件 element anywhere in the template whose 名称 attribute equals
            // bdName and which has an 电子段段落范围 attribute at all; that attribute's value is not
            // compared. bdName is placed inside single quotes in the XPath text.
            XmlNode node = Doc.SelectSingleNode("// 投标文件[@名称='" + bdName + "' and @电子段段落范围]");
            // Without a matching section nothing else runs. The unmodified template copy stays at
            // FilePath and the method returns r as initialized.
            if (node != null)
            {
                // A separate document receives the section, so that the saved file holds only that
                // subtree and not the rest of the template.
                XmlDocument xmlDoc = new XmlDocument();
                // XmlDocument accepts an XML declaration only before the document element, which
                // is why it is appended before the imported section.
                xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", ""));
                // ImportNode with deep set to true copies the section and all of its descendants
                // into nodes owned by xmlDoc. AppendChild would reject the node from Doc directly
                // because that node belongs to another document.
                XmlNode newNode = xmlDoc.ImportNode(node, true);
                // Only the copied root loses its attributes, including 名称 and 电子段段落范围. Attributes
                // on its descendants, such as the 章节 attribute queried further down, are kept.
                newNode.Attributes.RemoveAll();
                // The copy becomes the document element, so every XPath query that follows
                // searches only inside this section.
                xmlDoc.AppendChild(newNode);

                // pList is the same collection that supplied the section name. Each entry is a
                // candidate value to write into the extracted section.
                var pList = fileInfo.ProjectInfoList;
                // Every entry is visited, including the DTTW-SB entry itself. Whether anything is
                // written depends only on a matching validation result.
                foreach (ProjectNumberInfo item in pList)
                {
                    // Takes the first validation result whose ProjectNumberInfo compares equal
                    // with == to this entry and whose XmlNodePath differs from the empty string. A
                    // null path still passes this filter, which is why the IsNullOrEmpty check
                    // below is needed. Later results for the same entry are never looked at, even
                    // when the first one is not flagged for evaluation. The collection is scanned
                    // once per entry.
                    var q = ResultValidateInfoList.FirstOrDefault(p => p.ProjectNumberInfo == item && p.XmlNodePath != string.Empty);
                    // Only a result whose IsEvaluate is exactly the string 1 causes a write. A
                    // missing result or any other flag leaves the template's text at that node as
                    // it was.
                    if (q != null && q.IsEvaluate == "1")
                    {
                        string p = q.XmlNodePath;
                        // Guards against a null XmlNodePath, which the filter above lets through.
                        // This p is a new string local, separate from the lambda parameters named
                        // p earlier.
                        if (!string.IsNullOrEmpty(p))
                        {
                            // The path is evaluated against xmlDoc, whose root is now the
                            // extracted section, so absolute paths have to start from that root
                            // and not from the template's original root.
                            XmlNode xmlNode = xmlDoc.SelectSingleNode(p);
                            // A path that matches nothing in the section is skipped without an
                            // error and without a log entry.
                            if (xmlNode != null)
                            {
                                //设置值
                                XmlHelper.WriteNodeValue(xmlNode, item.Value);
                            }
                        }
                    }
                }

                // Chooses which placeholder tables are rebuilt for the section. A name that
                // matches none of the four cases skips the switch entirely, so the saved section
                // then holds only the values written above. The locals declared in the first case
                // (PrimaryEvaluateInfoList, SwbPrimaryEvaluateInfoList, ProjectInfoList) are
                // scoped to the whole switch block, which is why later cases assign them without
                // declaring them; moving those declarations out of the first case breaks the later
                // cases.
                switch (bdName)
                {
                    // First case: rebuilds 详细评审表定制项 and 废标项 from the two evaluation lists, and
                    // fills the 第X.2章 paragraph with three fixed rows, one of which carries the
                    // PSBZ_5 value.
                    case "2.2 技术部分评审":

                        #region 详细评审表

                        // //详细评审表定制项 matches the first element of that name at any depth in the
                        // section. Despite its name, this local is the placeholder node that
                        // receives rows, not a list from fileInfo.
                        XmlNode PrimaryEvaluateInfoList = xmlDoc.SelectSingleNode("//详细评审表定制项");
                        if (PrimaryEvaluateInfoList != null)
                        {
                            // Clearing InnerXml drops every child the template placed here,
                            // including any value the loop above wrote through a path pointing
                            // inside this element. The placeholder's own attributes are kept, and
                            // afterwards the table reflects only fileInfo's list.
                            PrimaryEvaluateInfoList.InnerXml = string.Empty;
                            // Row numbers start at 1 and rise by one per list item. Each table has
                            // its own counter.
                            int index = 1;
                            foreach (var d in fileInfo.PrimaryEvaluateInfoList)
                            {
                                // Each list item gets one row element. Its name is an integer
                                // constant turned into a string by concatenation; every table in
                                // this method uses this constant for rows and a second constant
                                // for cells.
                                XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                                // 行号 stores the plain number and 行号补差 stores it left-padded with
                                // zeros to three characters: index 7 gives 7 and 007, index 12
                                // gives 12 and 012. From 1000 on both values are equal, because
                                // PadLeft never truncates.
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), tr, "行号");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), tr, "行号补差");
                                // Incremented only after both attributes are written, so the next
                                // row is numbered one higher.
                                index++;

                                XmlNode td = xmlDoc.CreateElement(-4167 + "");
                                // 1 + 5 + "" is evaluated left to right, adding before converting,
                                // so 跨列 becomes 6 and not 15. In the same way, 2 - 1, 3 - 1, 4 -
                                // 1, 5 - 1 and 2 give 1, 2, 3, 4 and 2 for the other five cells of
                                // the row.
                                XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                                // Widths across the six cells of this table are 7, 26, 13, 10, 25
                                // and 14.
                                XmlHelper.WriteAttribute(xmlDoc, 7 + "", td, "单元格宽度");
                                // 标注 tags each cell with the name of the item property it is
                                // filled from. The tag is a separate string literal, so renaming
                                // the property does not change the tag.
                                XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.TitleNum);
                                // Cells are appended in the order they are created, so within a
                                // row the order is TitleNum, PSYS, PSBZ, Content, FileNodeNew,
                                // PSFF.
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 26 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSYS", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSYS);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 13 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSBZ", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSBZ);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 4 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "Content", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.Content);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 5 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 25 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "FileNodeNew", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.FileNodeNew);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 14 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSFF", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSFF);
                                tr.AppendChild(td);

                                // The row is attached only after all six cells are added, and rows
                                // follow the enumeration order of PrimaryEvaluateInfoList.
                                PrimaryEvaluateInfoList.AppendChild(tr);
                            }
                        }

                        #endregion

                        #region 废标项

                        // 废标项 is rebuilt exactly like 详细评审表定制项, with the same tags, spans and
                        // widths, but from SwbPrimaryEvaluateInfoList.
                        XmlNode SwbPrimaryEvaluateInfoList = xmlDoc.SelectSingleNode("//废标项");
                        if (SwbPrimaryEvaluateInfoList != null)
                        {
                            // As above, the template's content under 废标项 is discarded first, so an
                            // empty SwbPrimaryEvaluateInfoList leaves the element empty.
                            SwbPrimaryEvaluateInfoList.InnerXml = string.Empty;
                            // A new index local for this block, so numbering restarts at 1 for
                            // this table.
                            int index = 1;
                            foreach (var d in fileInfo.SwbPrimaryEvaluateInfoList)
                            {
                                XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), tr, "行号");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), tr, "行号补差");
                                index++;

                                XmlNode td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 7 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.TitleNum);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 26 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSYS", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSYS);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 13 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSBZ", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSBZ);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 4 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "Content", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.Content);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 5 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 25 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "FileNodeNew", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.FileNodeNew);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 14 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSFF", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSFF);
                                tr.AppendChild(td);

                                SwbPrimaryEvaluateInfoList.AppendChild(tr);
                            }
                        }

                        #endregion

                        #region 第X章文件格式

                        // Targets the 电子段 child of the 章名称 element whose 章节 attribute is 第X.2章.
                        // Its rows are fixed text plus one project value, not list items.
                        XmlNode ProjectInfoList = xmlDoc.SelectSingleNode("//章名称[@章节='第X.2章']/电子段");
                        if (ProjectInfoList != null)
                        {
                            // The template's rows are removed so that only the three rows built
                            // below remain.
                            ProjectInfoList.InnerXml = string.Empty;
                            //行号
                            int rowCount = 1;
                            // rowCount numbers the three fixed rows 1, 2 and 3, padded to 001, 002
                            // and 003.
                            XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                            XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString(), tr, "行号");
                            XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString().PadLeft(3, '0'), tr, "行号补差");
                            rowCount++;
                            //格标题
                            XmlNode td = xmlDoc.CreateElement(-4167 + "");
                            // Each fixed row has three cells with spans 6, 1 and 2 and widths 11,
                            // 10 and 46.
                            XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 11 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                            XmlHelper.WriteNodeValue(td, "序号");
                            tr.AppendChild(td);

                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                            // The second and third cells are tagged 模板文字名称 and 项目名称 rather than
                            // with a property name, because their text is fixed here.
                            XmlHelper.WriteAttribute(xmlDoc, "模板文字名称", td, "标注");
                            XmlHelper.WriteNodeValue(td, "不属于文件格式检查项的说明");
                            tr.AppendChild(td);

                            // The keyword is the first PSBZ_5 value in ProjectInfoList. A missing
                            // entry, which gives null, and an empty value both fall back to 无.
                            string projectValue = fileInfo.ProjectInfoList.Where(p => p.Key == "PSBZ_5").Select(p => p.Value).FirstOrDefault();
                            if (string.IsNullOrEmpty(projectValue))
                            {
                                projectValue = "无";
                            }
                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "项目名称", td, "标注");
                            // Lines are joined with Environment.NewLine, so the separator depends
                            // on the platform the code runs on. The keyword is placed between ↵
                            // characters: a PSBZ_5 value of ABC makes the text end with a newline
                            // followed by ↵ABC↵.
                            XmlHelper.WriteNodeValue(td, "2. 定制的所有内容不属于文件格式方面的："
                                + Environment.NewLine + "　　2.1 项目经理、备用项目经理提供身份证扫描件，在本项目领域具有丰富的工作经验和执业经验的提供相关证明材料；"
                                + Environment.NewLine + "　　2.2 《200kV等级传感器电缆高频测试铝合金座（带电极）》共7套，成套提供电缆引线，其中：1000kV传感器电缆3套、169kV传感器电缆2套、72.5kV传感器电缆2套；（设备）（投标人承诺提供的测试座是满足测试要求，满足实际工程使用，并且是成套设计、成套生产，成套供应的。）"
                                + Environment.NewLine + "　　2.3 供应的试验仪表合适易操作，提供试验完成的照片一套。（设备）"
                                + Environment.NewLine + "1. 定制的包含此关键词的专用的名称关键词："
                                + Environment.NewLine + "↵" + projectValue + "↵");
                            tr.AppendChild(td);

                            // Each fixed row is attached as soon as its cells are complete, which
                            // fixes the order of the rows.
                            ProjectInfoList.AppendChild(tr);

                            // The second row reuses the tr and td variables with newly created
                            // elements; rowCount is 2 at this point.
                            tr = xmlDoc.CreateElement(-4170 + "");
                            XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString(), tr, "行号");
                            XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString().PadLeft(3, '0'), tr, "行号补差");
                            rowCount++;
                            //格标题
                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 11 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                            XmlHelper.WriteNodeValue(td, "编号");
                            tr.AppendChild(td);

                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "模板文字名称", td, "标注");
                            XmlHelper.WriteNodeValue(td, "文件名");
                            tr.AppendChild(td);

                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "项目名称", td, "标注");
                            // Two fixed lines in one cell, separated by Environment.NewLine.
                            XmlHelper.WriteNodeValue(td, "电子加密承诺函" + Environment.NewLine + "投资亿元及以上工程第十七条承诺书");
                            tr.AppendChild(td);

                            ProjectInfoList.AppendChild(tr);

                            // The third row, numbered 3 (003). The 投标文件商务评审 case builds this table
                            // without it.
                            tr = xmlDoc.CreateElement(-4170 + "");
                            XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString(), tr, "行号");
                            XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString().PadLeft(3, '0'), tr, "行号补差");
                            rowCount++;
                            //格标题
                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 11 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                            XmlHelper.WriteNodeValue(td, "文件格式要求");
                            tr.AppendChild(td);

                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "模板文字名称", td, "标注");
                            XmlHelper.WriteNodeValue(td, "评审因素");
                            tr.AppendChild(td);

                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "项目名称", td, "标注");
                            // Four fixed lines of requirements, none of them taken from fileInfo.
                            XmlHelper.WriteNodeValue(td, "1、投标文件及其他招标要求的文件材料都要求为PDF格式；"
                                + Environment.NewLine + "2、为减轻网上传递负担，文件、图表和数据资料进行压缩或采用非图表类显示时应清晰不变形，且进行优化处理，以不影响评标结果电子数据的检测分析、因素计算和技术经济分析为准，否则视不满足投标人字节限制要求；"
                                + Environment.NewLine + "3、使用符合签章认证规则要求的电子签章工具，应按照招标文件商务资料要求，商务文件在下载招标文件时系统自动打印防伪条码；"
                                + Environment.NewLine + "技术文件中需要盖章的均需盖电子印章。");
                            tr.AppendChild(td);

                            ProjectInfoList.AppendChild(tr);
                        }

                        #endregion

                        // Leaves the switch. The extracted document is saved after the switch for
                        // every case, including names that match no case.
                        break;

                    // Second case: 详细评审表 and 废标项 as in the first case, plus 第X.5章 from
                    // TechArticlesList and 重大偏差表 from SwbPrimaryEvaluateInfoList. The 第X.2章
                    // paragraph is left as the template has it.
                    case "投标文件技术评审":

                        #region 详细评审表

                        // Assigns the variable declared in the first case; the rows produced are
                        // identical to those of that case.
                        PrimaryEvaluateInfoList = xmlDoc.SelectSingleNode("//详细评审表定制项");
                        if (PrimaryEvaluateInfoList != null)
                        {
                            PrimaryEvaluateInfoList.InnerXml = string.Empty;
                            int index = 1;
                            foreach (var d in fileInfo.PrimaryEvaluateInfoList)
                            {
                                XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), tr, "行号");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), tr, "行号补差");
                                index++;

                                XmlNode td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 7 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.TitleNum);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 26 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSYS", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSYS);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 13 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSBZ", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSBZ);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 4 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "Content", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.Content);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 5 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 25 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "FileNodeNew", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.FileNodeNew);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 14 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSFF", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSFF);
                                tr.AppendChild(td);

                                PrimaryEvaluateInfoList.AppendChild(tr);
                            }
                        }

                        #endregion

                        #region 第X章_审查因素评审索引表

                        // The 第X.5章 paragraph gets one row per TechArticlesList item, with eight
                        // cells per row instead of six.
                        ProjectInfoList = xmlDoc.SelectSingleNode("//章名称[@章节='第X.5章']/电子段");
                        if (ProjectInfoList != null)
                        {
                            // The template's rows are removed, so an empty TechArticlesList leaves
                            // this paragraph empty.
                            ProjectInfoList.InnerXml = string.Empty;
                            // Numbering for this table restarts at 1.
                            int rowCount = 1;

                            foreach (var d in fileInfo.TechArticlesList)
                            {
                                XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                                XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString(), tr, "行号");
                                XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString().PadLeft(3, '0'), tr, "行号补差");
                                rowCount++;

                                XmlNode td = xmlDoc.CreateElement(-4167 + "");
                                // Across the eight cells, 跨列 evaluates to 6, 1, 2, 3, 4, 2, 3 and
                                // 4, and every width is 46 except the first, which is 11.
                                XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 11 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.TitleNum);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "Title", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.Title);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PsysMinScore", td, "标注");
                                // Score properties are written as cell text exactly as the item
                                // supplies them. Any formatting happens outside this method.
                                XmlHelper.WriteNodeValue(td, d.PsysMinScore);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 4 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PsysMaxScore", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PsysMaxScore);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 5 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PfName", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PfName);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PfysMinSocre", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PfysMinSocre);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                // 3 + "" and, below, 4 + "" give spans 3 and 4 for the last two of
                                // the eight cells.
                                XmlHelper.WriteAttribute(xmlDoc, 3 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PfysMaxSocre", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PfysMaxSocre);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 4 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PfbzName", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PfbzName);
                                tr.AppendChild(td);

                                ProjectInfoList.AppendChild(tr);
                            }
                        }

                        #endregion

                        #region 废标项

                        // 废标项 is built as in the first case: same list, same six cells, same
                        // widths.
                        SwbPrimaryEvaluateInfoList = xmlDoc.SelectSingleNode("//废标项");
                        if (SwbPrimaryEvaluateInfoList != null)
                        {
                            SwbPrimaryEvaluateInfoList.InnerXml = string.Empty;
                            int index = 1;
                            foreach (var d in fileInfo.SwbPrimaryEvaluateInfoList)
                            {
                                XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), tr, "行号");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), tr, "行号补差");
                                index++;

                                XmlNode td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 7 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.TitleNum);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 26 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSYS", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSYS);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 13 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSBZ", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSBZ);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 4 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "Content", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.Content);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 5 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 25 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "FileNodeNew", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.FileNodeNew);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 14 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSFF", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSFF);
                                tr.AppendChild(td);

                                SwbPrimaryEvaluateInfoList.AppendChild(tr);
                            }
                        }

                        #endregion

                        #region 第X章重大偏差表

                        // 重大偏差表 is filled from SwbPrimaryEvaluateInfoList, the same list as 废标项,
                        // but each row has only three cells: TitleNum, PSYS and PSBZ.
                        ProjectInfoList = xmlDoc.SelectSingleNode("//重大偏差表");
                        if (ProjectInfoList != null)
                        {
                            ProjectInfoList.InnerXml = string.Empty;
                            // A new index local, so this table is numbered from 1 again even
                            // though 废标项 has just numbered the same items.
                            int index = 1;
                            foreach (var d in fileInfo.SwbPrimaryEvaluateInfoList)
                            {
                                XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), tr, "行号");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), tr, "行号补差");
                                index++;

                                XmlNode td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                                // The three cells evaluate to spans 6, 1 and 2 with widths 6, 10
                                // and 6.
                                XmlHelper.WriteAttribute(xmlDoc, 6 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.TitleNum);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                                // In this case the PSYS and PSBZ cells are tagged 模板文字名称 and 项目名称,
                                // while the 文件格式符合性评审 case tags the same cells PSYS and PSBZ.
                                XmlHelper.WriteAttribute(xmlDoc, "模板文字名称", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSYS);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 6 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "项目名称", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSBZ);
                                tr.AppendChild(td);

                                ProjectInfoList.AppendChild(tr);
                            }
                        }

                        #endregion

                        // Ends the second case; control continues at the save below.
                        break;

                    // Third case: 详细评审表 and 废标项 as in the first case, a two-row 第X.2章 with fixed
                    // text only, and 第X.5章 from TechArticlesListSwb.
                    case "投标文件商务评审":

                        #region 详细评审表

                        // Same six-cell layout and widths as the first case, filled from
                        // PrimaryEvaluateInfoList.
                        PrimaryEvaluateInfoList = xmlDoc.SelectSingleNode("//详细评审表定制项");
                        if (PrimaryEvaluateInfoList != null)
                        {
                            PrimaryEvaluateInfoList.InnerXml = string.Empty;
                            int index = 1;
                            foreach (var d in fileInfo.PrimaryEvaluateInfoList)
                            {
                                XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), tr, "行号");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), tr, "行号补差");
                                index++;

                                XmlNode td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 7 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.TitleNum);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 26 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSYS", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSYS);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 13 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSBZ", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSBZ);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 4 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "Content", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.Content);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 5 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 25 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "FileNodeNew", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.FileNodeNew);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 14 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSFF", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSFF);
                                tr.AppendChild(td);

                                PrimaryEvaluateInfoList.AppendChild(tr);
                            }
                        }

                        #endregion

                        #region 废标项

                        // Same 废标项 layout as the first case, filled from
                        // SwbPrimaryEvaluateInfoList.
                        SwbPrimaryEvaluateInfoList = xmlDoc.SelectSingleNode("//废标项");
                        if (SwbPrimaryEvaluateInfoList != null)
                        {
                            SwbPrimaryEvaluateInfoList.InnerXml = string.Empty;
                            int index = 1;
                            foreach (var d in fileInfo.SwbPrimaryEvaluateInfoList)
                            {
                                XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), tr, "行号");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), tr, "行号补差");
                                index++;

                                XmlNode td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 7 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.TitleNum);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 26 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSYS", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSYS);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 13 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSBZ", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSBZ);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 4 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "Content", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.Content);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 5 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 25 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "FileNodeNew", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.FileNodeNew);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 14 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSFF", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSFF);
                                tr.AppendChild(td);

                                SwbPrimaryEvaluateInfoList.AppendChild(tr);
                            }
                        }

                        #endregion

                        #region 第X章文件格式

                        // Same placeholder and the same first two rows as in the first case. The
                        // differences are that the keyword text is fixed and no third row is
                        // added.
                        ProjectInfoList = xmlDoc.SelectSingleNode("//章名称[@章节='第X.2章']/电子段");
                        if (ProjectInfoList != null)
                        {
                            // The template's rows are removed before the two fixed rows are
                            // appended.
                            ProjectInfoList.InnerXml = string.Empty;
                            //行号
                            int rowCount = 1;
                            XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                            XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString(), tr, "行号");
                            XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString().PadLeft(3, '0'), tr, "行号补差");
                            rowCount++;
                            //格标题
                            XmlNode td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 11 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                            XmlHelper.WriteNodeValue(td, "序号");
                            tr.AppendChild(td);

                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "模板文字名称", td, "标注");
                            XmlHelper.WriteNodeValue(td, "不属于文件格式检查项的说明");
                            tr.AppendChild(td);

                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "项目名称", td, "标注");
                            // The text ends with the literal ↵SB↵. PSBZ_5 is not read in this
                            // case, so ProjectInfoList has no effect on this cell.
                            XmlHelper.WriteNodeValue(td, "2. 定制的所有内容不属于文件格式方面的："
                                + Environment.NewLine + "　　2.1 项目经理、备用项目经理提供身份证扫描件，在本项目领域具有丰富的工作经验和执业经验的提供相关证明材料；"
                                + Environment.NewLine + "　　2.2 《200kV等级传感器电缆高频测试铝合金座（带电极）》共7套，成套提供电缆引线，其中：1000kV传感器电缆3套、169kV传感器电缆2套、72.5kV传感器电缆2套；（设备）（投标人承诺提供的测试座是满足测试要求，满足实际工程使用，并且是成套设计、成套生产，成套供应的。）"
                                + Environment.NewLine + "　　2.3 供应的试验仪表合适易操作，提供试验完成的照片一套。（设备）"
                                + Environment.NewLine + "1. 定制的包含此关键词的专用的名称关键词："
                                + Environment.NewLine + "↵SB↵");
                            tr.AppendChild(td);

                            // First row attached; rowCount is now 2.
                            ProjectInfoList.AppendChild(tr);

                            tr = xmlDoc.CreateElement(-4170 + "");
                            XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString(), tr, "行号");
                            XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString().PadLeft(3, '0'), tr, "行号补差");
                            rowCount++;
                            //格标题
                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 11 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                            XmlHelper.WriteNodeValue(td, "编号");
                            tr.AppendChild(td);

                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "模板文字名称", td, "标注");
                            XmlHelper.WriteNodeValue(td, "文件名");
                            tr.AppendChild(td);

                            td = xmlDoc.CreateElement(-4167 + "");
                            XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                            XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                            XmlHelper.WriteAttribute(xmlDoc, "项目名称", td, "标注");
                            XmlHelper.WriteNodeValue(td, "电子加密承诺函" + Environment.NewLine + "投资亿元及以上工程第十七条承诺书");
                            tr.AppendChild(td);

                            // The second and last row of this table. rowCount reaches 3 here but
                            // is not used again.
                            ProjectInfoList.AppendChild(tr);
                        }

                        #endregion

                        #region 第X章_审查因素评审索引表

                        // Built like the second case's 第X.5章, eight cells per row, but from
                        // TechArticlesListSwb.
                        ProjectInfoList = xmlDoc.SelectSingleNode("//章名称[@章节='第X.5章']/电子段");
                        if (ProjectInfoList != null)
                        {
                            ProjectInfoList.InnerXml = string.Empty;
                            int rowCount = 1;

                            // An empty TechArticlesListSwb leaves the paragraph empty after the
                            // clear above.
                            foreach (var d in fileInfo.TechArticlesListSwb)
                            {
                                XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                                XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString(), tr, "行号");
                                XmlHelper.WriteAttribute(xmlDoc, rowCount.ToString().PadLeft(3, '0'), tr, "行号补差");
                                rowCount++;

                                XmlNode td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 11 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.TitleNum);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "Title", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.Title);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PsysMinScore", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PsysMinScore);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 4 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PsysMaxScore", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PsysMaxScore);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 5 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PfName", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PfName);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PfysMinSocre", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PfysMinSocre);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PfysMaxSocre", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PfysMaxSocre);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 4 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PfbzName", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PfbzName);
                                tr.AppendChild(td);

                                ProjectInfoList.AppendChild(tr);
                            }
                        }

                        #endregion

                        // Ends the third case; the save below runs next.
                        break;

                    // Fourth case: 详细评审表 with uniform widths, 废标项 as in the first case, and 重大偏差表
                    // filled from PrimaryEvaluateInfoList.
                    case "文件格式符合性评审":

                        #region 详细评审表

                        // Same placeholder as in the other cases, but the cells built below differ
                        // in width.
                        PrimaryEvaluateInfoList = xmlDoc.SelectSingleNode("//详细评审表定制项");
                        if (PrimaryEvaluateInfoList != null)
                        {
                            PrimaryEvaluateInfoList.InnerXml = string.Empty;
                            int index = 1;
                            foreach (var d in fileInfo.PrimaryEvaluateInfoList)
                            {
                                XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), tr, "行号");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), tr, "行号补差");
                                index++;

                                XmlNode td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                                // Unlike the other cases, every 详细评审表 cell here has width 46.
                                // Spans are still 6, 1, 2, 3, 4 and 2.
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.TitleNum);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSYS", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSYS);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSBZ", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSBZ);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 4 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "Content", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.Content);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 5 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "FileNodeNew", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.FileNodeNew);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 46 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSFF", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSFF);
                                tr.AppendChild(td);

                                PrimaryEvaluateInfoList.AppendChild(tr);
                            }
                        }

                        #endregion

                        #region 废标项

                        // 废标项 keeps the mixed widths 7, 26, 13, 10, 25 and 14 from the other
                        // cases.
                        SwbPrimaryEvaluateInfoList = xmlDoc.SelectSingleNode("//废标项");
                        if (SwbPrimaryEvaluateInfoList != null)
                        {
                            SwbPrimaryEvaluateInfoList.InnerXml = string.Empty;
                            int index = 1;
                            foreach (var d in fileInfo.SwbPrimaryEvaluateInfoList)
                            {
                                XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), tr, "行号");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), tr, "行号补差");
                                index++;

                                XmlNode td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 7 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.TitleNum);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 26 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSYS", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSYS);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 13 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSBZ", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSBZ);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 4 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "Content", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.Content);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 5 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 25 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "FileNodeNew", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.FileNodeNew);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 14 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSFF", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSFF);
                                tr.AppendChild(td);

                                SwbPrimaryEvaluateInfoList.AppendChild(tr);
                            }
                        }

                        #endregion

                        #region 第X章重大偏差表

                        // In this case 重大偏差表 reads PrimaryEvaluateInfoList, whereas the second
                        // case reads SwbPrimaryEvaluateInfoList for the same table.
                        ProjectInfoList = xmlDoc.SelectSingleNode("//重大偏差表");
                        if (ProjectInfoList != null)
                        {
                            ProjectInfoList.InnerXml = string.Empty;
                            // Numbering restarts at 1; it is independent of the 详细评审表 rows built
                            // from the same list.
                            int index = 1;
                            foreach (var d in fileInfo.PrimaryEvaluateInfoList)
                            {
                                XmlNode tr = xmlDoc.CreateElement(-4170 + "");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), tr, "行号");
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString().PadLeft(3, '0'), tr, "行号补差");
                                index++;

                                XmlNode td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 1 + 5 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 6 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "TitleNum", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.TitleNum);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 2 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 10 + "", td, "单元格宽度");
                                // Here the cells are tagged with the property names PSYS and PSBZ,
                                // not the 模板文字名称 and 项目名称 used in the second case.
                                XmlHelper.WriteAttribute(xmlDoc, "PSYS", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSYS);
                                tr.AppendChild(td);

                                td = xmlDoc.CreateElement(-4167 + "");
                                XmlHelper.WriteAttribute(xmlDoc, 3 - 1 + "", td, "跨列");
                                XmlHelper.WriteAttribute(xmlDoc, 6 + "", td, "单元格宽度");
                                XmlHelper.WriteAttribute(xmlDoc, "PSBZ", td, "标注");
                                XmlHelper.WriteNodeValue(td, d.PSBZ);
                                tr.AppendChild(td);

                                ProjectInfoList.AppendChild(tr);
                            }
                        }

                        #endregion

                        // Ends the fourth case; the document is saved next.
                        break;
                }

                // Overwrites the template copy made at the start with only the extracted section.
                // The saved file includes the declaration added earlier and every value and row
                // written since.
                xmlDoc.Save(FilePath);

                // InnerXml of the whole document includes the declaration as well as the section,
                // and this string is what the caller receives.
                r = xmlDoc.InnerXml;
            }

            // Returns the saved document's markup, or r's initial value when no section matched
            // bdName.
            return r;
        }
    }
}
