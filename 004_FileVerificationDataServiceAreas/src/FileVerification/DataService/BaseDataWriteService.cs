/*
 * Writes an in-memory BidderFileInfo to FileInfo.xml in its working directory and packs that
 * directory into the project's archive file. SaveDataToXml builds one XDocument in this order:
 * root attributes, project info items, tables with their rows and cells, an attachment review
 * table, and, for tender files only, the review expert data. It then saves the document under
 * BaseDir. SaveProjectFile copies BaseDir to a temporary folder, removes one json file from the
 * copy, zips the copy and copies the zip to OpenFilePath. SaveProjectFile does not write
 * FileInfo.xml itself, so the archive holds whatever FileInfo.xml is on disk when it runs.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService
{
    /// <summary>
    /// 基础数据写入服务
    /// </summary>
    public class BaseDataWriteService : IBaseDataWriteService
    {
        /// <summary>
        /// 保存数据到xml文件中
        /// </summary>
        /// <param name="prjFileInfo">项目文件配置信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveDataToXml(BidderFileInfo prjFileInfo)
        {
            XDocument xd = new XDocument(new XDeclaration("1.0", "utf-8", ""));
            XElement rootEle = new XElement("FileVerification");
            // These three values are copied unchanged from the loaded config element, so the saved
            // file keeps the same version identifiers it was opened with.
            var xmlVersion = XmlHelper.GetXmlAttributeValue(prjFileInfo.XElementConfig, "xmlVersion");
            var overBulletinID = XmlHelper.GetXmlAttributeValue(prjFileInfo.XElementConfig, "overBulletinID");
            var versionCode = XmlHelper.GetXmlAttributeValue(prjFileInfo.XElementConfig, "versionCode");
            rootEle.SetAttributeValue("xmlVersion", xmlVersion);
            rootEle.SetAttributeValue("versionCode", versionCode);
            rootEle.SetAttributeValue("overBulletinID", overBulletinID);
            rootEle.SetAttributeValue("industryName", prjFileInfo.IndustryName);
            // A bool passed straight to SetAttributeValue is written as "true"/"false", while the
            // .ToString() calls further down write "True"/"False", so attribute casing differs
            // across this file.
            rootEle.SetAttributeValue("IsCustEditTemplate", prjFileInfo.IsCustEditTemplate);
            // These flags exist only in bid files; a tender file never carries them. The edit mode chosen at New
            // is read back under these names when the bid file opens (MainViewModel.OpenBidderProject).
            if (!prjFileInfo.IsZb)
            {
                rootEle.SetAttributeValue("IsAcceptConsortium", prjFileInfo.IsAcceptConsortium ? "true" : "false");
                rootEle.SetAttributeValue("IsNeedTbbh", prjFileInfo.IsNeedTbbh ? "true" : "false");
                rootEle.SetAttributeValue("保留书签并编辑", prjFileInfo.IsNormalEditType ? "true" : "false");
                rootEle.SetAttributeValue("是否可以切换编辑方式", prjFileInfo.IsEditTypeVisible ? "true" : "false");
            }
            // Empty or null version strings leave the attribute out entirely rather than writing
            // an empty value.
            if (!string.IsNullOrEmpty(prjFileInfo.CreateSoftVersion))
            {
                rootEle.SetAttributeValue("CreateSoftVersion", prjFileInfo.CreateSoftVersion);
            }
            if (!string.IsNullOrEmpty(prjFileInfo.CurrentSoftVersion))
            {
                rootEle.SetAttributeValue("CurrentSoftVersion", prjFileInfo.CurrentSoftVersion);
            }
            xd.Add(rootEle);

            //保存项目信息
            XElement projectInfoListEle = new XElement("ProjectInfos");
            // A null list still yields an empty ProjectInfos element, so the element is always
            // present.
            if (prjFileInfo.ProjectInfoList != null)
            {
                foreach (var itemInfo in prjFileInfo.ProjectInfoList)
                {
                    XElement item = new XElement("ProjectInfo");
                    item.SetAttributeValue("Id", itemInfo.Id);
                    item.SetAttributeValue("Name", itemInfo.Name);
                    item.SetAttributeValue("Value", itemInfo.Value);
                    item.SetAttributeValue("ParentId", itemInfo.ParentId);
                    // ToLower turns bool.ToString()'s "True"/"False" into "true"/"false".
                    item.SetAttributeValue("IsSync", itemInfo.IsSync.ToString().ToLower());
                    item.SetAttributeValue("DefaultValue", itemInfo.DefaultValue);
                    item.SetAttributeValue("IsHide", itemInfo.IsHide);
                    // Type is written only when the first validation entry with the same Id is
                    // marked dynamic, and its value comes from that validation entry; every other
                    // item gets no Type attribute.
                    var validateItemInfo = prjFileInfo.ValidateList.FirstOrDefault(o => o.Id == itemInfo.Id);
                    if (validateItemInfo != null)
                    {
                        if (validateItemInfo.IsDynamicType)
                        {
                            item.SetAttributeValue("Type", validateItemInfo.Type);
                        }
                    }

                    projectInfoListEle.Add(item);
                }
            }
            rootEle.Add(projectInfoListEle);

            //保存表格信息
            XElement tableInfoListEle = new XElement("TableInfoList");
            // The list is attached to the root before it is filled; XElement children are held by
            // reference, so tables added below still end up in the document.
            rootEle.Add(tableInfoListEle);

            if (prjFileInfo.ProjectTableList != null && prjFileInfo.ProjectTableList.Count > 0)
            {
                foreach (var table in prjFileInfo.ProjectTableList)
                {
                    // Searches the TableInfo elements already written in this call. If two tables
                    // share an Id, the second clears the first's element (RemoveAll drops
                    // attributes and children) and rewrites it. For example, Ids A, B, A give two
                    // elements, and A holds the last table's data.
                    XElement tabInfoEle = tableInfoListEle.Elements("TableInfo").Where(a => XmlHelper.GetXmlAttributeValue(a, "Id") == table.Id).FirstOrDefault();
                    if (tabInfoEle != null)
                    {
                        tabInfoEle.RemoveAll();
                    }
                    else
                    {
                        tabInfoEle = new XElement("TableInfo");
                        tableInfoListEle.Add(tabInfoEle);
                    }
                    tabInfoEle.SetAttributeValue("Id", table.Id);
                    tabInfoEle.SetAttributeValue("Name", table.Name);
                    tabInfoEle.SetAttributeValue("Bookmark", table.Bookmark);
                    tabInfoEle.SetAttributeValue("IsCanAdd", table.IsCanAdd.ToString());
                    tabInfoEle.SetAttributeValue("IsCanDelete", table.IsCanDelete.ToString());
                    tabInfoEle.SetAttributeValue("IsRowDisplay", table.IsRowDisplay.ToString());
                    tabInfoEle.SetAttributeValue("LinkBookMark", table.LinkBookMark);
                    tabInfoEle.SetAttributeValue("IsHideTitleInLinkTable", table.IsHideTitleInLinkTable.ToString());
                    tabInfoEle.SetAttributeValue("Pid", table.Pid);
                    tabInfoEle.SetAttributeValue("IsEnabled", table.IsEnabled);
                    tabInfoEle.SetAttributeValue("IsUnion", table.IsUnion);
                    tabInfoEle.SetAttributeValue("IsWordNeedEdit", table.IsWordNeedEdit);//添加word文档对应节点是否需要编辑属性
                    //保存行信息
                    if (table.TabRows != null && table.TabRows.Count > 0)
                    {
                        foreach (var rows in table.TabRows)
                        {
                            XElement row = new XElement("TableRowInfo");
                            row.SetAttributeValue("Id", rows.RowId);
                            // Each row holds its cells in a dictionary, and each cell's Id
                            // attribute is the dictionary key.
                            row.SetAttributeValue("IsDiabledDeleted", rows.IsDiabledDeleted);
                            //保存行列信息
                            foreach (var detailColumn in rows.TabRows)
                            {
                                XElement column = new XElement("TableCellInfo");
                                column.SetAttributeValue("Id", detailColumn.Key);
                                column.SetAttributeValue("Name", detailColumn.Value.Name);
                                column.SetAttributeValue("Value", detailColumn.Value.Value);
                                column.SetAttributeValue("IsUpdateLinkBookMarkContent", detailColumn.Value.IsUpdateLinkBookMarkContent.ToString());
                                column.SetAttributeValue("LinkBookMarkName", detailColumn.Value.LinkBookMarkName);
                                column.SetAttributeValue("IsColumnNameNumberIncrement", detailColumn.Value.IsColumnNameNumberIncrement.ToString());
                                column.SetAttributeValue("IsSummaryColumn", detailColumn.Value.IsSummaryColumn.ToString());
                                column.SetAttributeValue("WordHorizontalAlignment", detailColumn.Value.WordHorizontalAlignment);
                                column.SetAttributeValue("IsEditWithDefault", detailColumn.Value.IsEditWithDefault);
                                column.SetAttributeValue("LinkHeaderId", detailColumn.Value.LinkHeaderId);
                                column.SetAttributeValue("FormatValue", detailColumn.Value.FormatValue);
                                column.SetAttributeValue("FormatCodes", detailColumn.Value.FormatCodes);
                                column.SetAttributeValue("ComboxCanEditable", detailColumn.Value.ComboxCanEditable);
                                // This lookup matches on the cell object's own Id, not on the
                                // dictionary key written above, so the two can refer to different
                                // values.
                                var validateItemInfo = prjFileInfo.ValidateList.FirstOrDefault(x => x.Id == detailColumn.Value.Id);
                                if (validateItemInfo != null)
                                {
                                    if (validateItemInfo.IsDynamicType)
                                    {
                                        // Unlike project items, the Type written here comes from
                                        // the cell itself; the validation entry only decides
                                        // whether it is written.
                                        column.SetAttributeValue("Type", detailColumn.Value.Type);
                                    }
                                }

                                row.Add(column);
                            }

                            tabInfoEle.Add(row);
                        }
                    }
                }
            }
            // The attachment review table shares the TableInfo Id space with project tables. If a
            // project table above used AttachmentFileTableId, its content is wiped and replaced by
            // the attachment rows; otherwise a new element is appended.
            var preperationsReviewTableListEle = tableInfoListEle.Elements("TableInfo").Where(a => XmlHelper.GetXmlAttributeValue(a, "Id") == prjFileInfo.AttachmentFileTableId).FirstOrDefault();
            if (preperationsReviewTableListEle != null)
            {
                preperationsReviewTableListEle.RemoveAll();
            }
            else
            {
                preperationsReviewTableListEle = new XElement("TableInfo");
                tableInfoListEle.Add(preperationsReviewTableListEle);
            }
            preperationsReviewTableListEle.SetAttributeValue("Id", prjFileInfo.AttachmentFileTableId);
            preperationsReviewTableListEle.SetAttributeValue("Name", "备标文件审查");
            // With no attachments, the element is still written, carrying only Id and Name.
            if (prjFileInfo.AttachmentFileInfoList != null && prjFileInfo.AttachmentFileInfoList.Count > 0)
            {
                foreach (var row in prjFileInfo.AttachmentFileInfoList)
                {
                    XElement rowEle = new XElement("TableRowInfo");
                    //保存行列信息
                    foreach (var att in typeof(AttachmentFileInfo).GetProperties())
                    {
                        if (att.CanWrite)
                        {
                            var attributes = att.CustomAttributes;
                            if (!attributes.Any(x => x.AttributeType == typeof(System.Xml.Serialization.XmlIgnoreAttribute)))
                            {
                                XElement column = new XElement("TableCellInfo");
                                var key = att.Name;
                                var value = att.GetValue(row, null);
                                // A fresh Guid is created on every save, so these cell Ids change
                                // between saves and cannot be used to match cells across files.
                                column.SetAttributeValue("Id", Guid.NewGuid().ToString());
                                column.SetAttributeValue("Name", key);
                                // SetAttributeValue with null removes the attribute, so a null
                                // property produces a cell with no Value attribute rather than an
                                // empty one.
                                column.SetAttributeValue("Value", value != null ? value.ToString() : null);
                                rowEle.Add(column);
                            }
                        }
                    }
                    preperationsReviewTableListEle.Add(rowEle);
                }
            }

            // Expert review data belongs only to tender files; bid files get neither
            // ReviewExpertList nor ReviewExpertDetailDatas.
            if (prjFileInfo.IsZb)
            {
                //评审专家数据记录
                XElement reviewExpertListEle = new XElement("ReviewExpertList");
                // Both expert lists are dereferenced without a null check here, unlike the
                // TechArticles lists below.
                if (prjFileInfo.PrimaryEvaluateInfoList.Count > 0)
                {
                    foreach (var item in prjFileInfo.PrimaryEvaluateInfoList)
                    {
                        // Each expert object is round-tripped through JSON into an XML node named
                        // ReviewExperts. That element is taken out so it can be added under
                        // ReviewExpertList.
                        var expertEle = JsonHelper.DeserializeXNode(JsonHelper.Serialize(item), "ReviewExperts").Element("ReviewExperts");
                        reviewExpertListEle.Add(expertEle);
                    }
                }
                if (prjFileInfo.SwbPrimaryEvaluateInfoList.Count > 0)
                {
                    foreach (var item in prjFileInfo.SwbPrimaryEvaluateInfoList)
                    {
                        // The _Swb element name keeps these entries apart from the ones above,
                        // since both lists share the same parent element.
                        var expertEle = JsonHelper.DeserializeXNode(JsonHelper.Serialize(item), "ReviewExperts_Swb").Element("ReviewExperts_Swb");
                        reviewExpertListEle.Add(expertEle);
                    }
                }
                rootEle.Add(reviewExpertListEle);

                //专家详细评审数据记录
                XElement reviewExpertDetailDatasEle = new XElement("ReviewExpertDetailDatas");
                if (prjFileInfo.TechArticlesList != null)
                {
                    foreach (var item in prjFileInfo.TechArticlesList)
                    {
                        // The detail lists follow the same JSON-to-XML pattern, using TechArticles
                        // and TechArticles_Swb as element names.
                        var expertEle = JsonHelper.DeserializeXNode(JsonHelper.Serialize(item), "TechArticles").Element("TechArticles");
                        reviewExpertDetailDatasEle.Add(expertEle);
                    }
                }
                if (prjFileInfo.TechArticlesListSwb != null)
                {
                    foreach (var item in prjFileInfo.TechArticlesListSwb)
                    {
                        var expertEle = JsonHelper.DeserializeXNode(JsonHelper.Serialize(item), "TechArticles_Swb").Element("TechArticles_Swb");
                        reviewExpertDetailDatasEle.Add(expertEle);
                    }
                }
                rootEle.Add(reviewExpertDetailDatasEle);
            }

            // The path is built with a hard-coded backslash, and XmlWriter.Create replaces any
            // existing FileInfo.xml. With default writer settings the output is UTF-8.
            using (XmlWriter writer = XmlWriter.Create(prjFileInfo.BaseDir + @"\FileInfo.xml"))
            {
                xd.Save(writer);
                writer.Close();
                writer.Dispose();
            }

            xd = null;
        }

        /// <summary>
        /// 将当前所有数据保存到文件
        /// </summary>
        /// <param name="prjFileInfo">项目信息数据传输模型</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveProjectFile(BidderFileInfo prjFileInfo)
        {
            // Both temporary names are random: the zip is named from a GUID, and the folder name
            // is a random file name without its extension. It is appended directly to GetTempPath,
            // which ends in a separator.
            string tempFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".zip");
            string tempDir = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());

            // Work is done on a copy so that removing the json file below does not touch the live
            // working directory.
            FileHelper.CopyDirectory(prjFileInfo.BaseDir, tempDir, false);

            //需要将 ConfigAndFormat 文件夹下的 什么模板_1.json 文件删除

            if (prjFileInfo.IsZb)
            {
                // Tender projects drop zb_1.json and bid projects drop tb_1.json, and only from
                // the copy. The working directory keeps the file, but the saved archive leaves it
                // out.
                var file = Path.Combine(tempDir, "ConfigAndFormat\\zb_1.json");
                if (File.Exists(file))
                {
                    FileHelper.DeleteFile(file);
                }
            }
            else
            {
                var file = Path.Combine(tempDir, "ConfigAndFormat\\tb_1.json");
                if (File.Exists(file))
                {
                    FileHelper.DeleteFile(file);
                }
            }

            ZipHelper.ZipFiles(tempDir, tempFile, true, true);

            // The finished zip is copied over the project file the user opened.
            FileHelper.FileCopy(tempFile, prjFileInfo.OpenFilePath);

            // Cleanup runs on a background task: the method returns without waiting, and a failure
            // inside the task is not reported to the caller.
            Task.Factory.StartNew(() =>
            {
                Directory.Delete(tempDir, true);
                FileHelper.DeleteFile(tempFile);
            });

        }
    }
}
