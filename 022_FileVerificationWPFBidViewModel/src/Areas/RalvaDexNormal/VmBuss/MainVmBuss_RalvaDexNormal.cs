/*
 * Handles business logic for one bidder-file area. It upgrades and rereads files after a version
 * update, loads project numbers, tables and attachments and then writes the config back, and saves
 * edited project info while reporting the ids it touched. Its largest part imports project data
 * from a user-picked .zip, .bdf or .bid archive. That import unzips the archive into a fresh temp
 * folder, decides whether it holds tender or bid data, builds info and table lists from the
 * matching local template, and fills them with the archive's values. Several steps read the shared
 * ProjectFileManager.CurrentBidderFileInfo, so an open file must be set before an import.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    /// <summary>
    /// 业务逻辑处理类
    /// </summary>
    public partial class MainVmBuss_RalvaDexNormal : MainVmBussBase
    {
        public MainVmBuss_RalvaDexNormal(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager,messageBoxService)
        {
        }
        /// <summary>
        /// Only a VersionUpdate is handled. The upgrade runs before ReadBidderData, so the data
        /// read back comes from the upgraded archives. Any other update type returns false and
        /// changes nothing here.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                UpgradeOldArchives(prjFileInfo);

                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads numbers, then tables, then the edit-column visibility for those tables, then
        /// attachments. SaveConfig runs last, after every loader.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
            //加载投标人附件文件
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            SaveConfig(bidderFile);
        }
        /// <summary>
        /// BaseDir is joined to "config.xml" by plain concatenation, so BaseDir must already end
        /// with a path separator. After the save, every project info's IsValueChange is cleared, so
        /// the in-memory values count as matching the file just written.
        /// </summary>
        void SaveConfig(BidderFileInfo bidderFile)
        {
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + "config.xml");

            foreach (ProjectNumberInfo item in bidderFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
        }
        /// <summary>从文件中重新读取项目数据 
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            // Every out value is set before any branch. Each early return therefore hands back
            // empty collections and empty strings. prjInfos2 and tables2 hold the full
            // template-built sets, and the outputs later receive a filtered or mapped subset of
            // them.
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            var prjInfos2 = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var tables2 = new ThreadSafeObservableCollection<ProjectTable>();
            var unConvertPrjInfos = new ThreadSafeObservableCollection<ValidateInfo>();
            var selectInfoList = new ThreadSafeObservableCollection<SelectInfo>();
            // If the dialog is cancelled or the picked file is missing, the method falls through
            // to return false with the empty outputs.
            OpenFileDialog filedlg = new OpenFileDialog();
            filedlg.Filter = "压缩文件(*.zip)|*.zip|标段文件(*.bdf)|*.bdf|招标采购文件(*.bid)|*.bid";
            if (filedlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                List<TableValidate> mapperTables = new List<TableValidate>();
                string fileName = filedlg.FileName;
                if (System.IO.File.Exists(fileName))
                {
                    string extension = Path.GetExtension(fileName).ToLower();
                    string configFile = "";
                    string attachmentFile = "";
                    string templateFile = "";
                    // Each import unpacks into its own GUID-named folder under TempFiles, so
                    // repeated imports never overwrite each other. unzipDir is reported only once
                    // the unzip succeeds, and it stays set even if a later check rejects the
                    // archive.
                    var bidFileString = AppDomain.CurrentDomain.BaseDirectory + "TempFiles\\" + Guid.NewGuid().ToString() + "\\";
                    if (ZipHelper.UnZipFiles(fileName, bidFileString, false, "")) //解压缩文件
                    {
                        unzipDir = bidFileString;
                        bool isTender = false;
                        bool isBid = false;
                        // For .zip and .bid, the kind comes from the templateType attribute on the
                        // root of common\templateFile.xml. Either the plain tender or bid name or
                        // the matching remote-evaluation template name counts. Values are then
                        // read from bidder\Attachment.xml.
                        if (extension == ".zip" || extension == ".bid")
                        {
                            templateFile = bidFileString + "\\common\\templateFile.xml";
                            var templateType = XmlHelper.GetXmlAttributeValue(XDocument.Load(templateFile).Root, "templateType");
                            isTender = templateType == "招标文件" || templateType == TemplateFileType.招标异地评标模板.ToString();//判断该bid文件模板类型
                            isBid = templateType == "投标文件" || templateType == TemplateFileType.投标异地评标模板.ToString();
                            attachmentFile = bidFileString + "\\bidder\\Attachment.xml";
                        }
                        else if (extension == ".bdf")
                        {
                            // For .bdf, the config is the first file in the config folder whose
                            // name, without extension, contains "config". Values are then merged
                            // from that XML.
                            configFile = System.IO.Directory.GetFiles(bidFileString + "\\config\\").Where(m => Path.GetFileNameWithoutExtension(m).Contains("config")).FirstOrDefault();
                            XDocument configDoc = XDocument.Load(configFile);
                            if (configDoc.Element(StringHelper.NodeProjectBuildingCheckingPublishConfig) != null)
                            {
                                // The archive counts as tender data when the tender node's flag
                                // attribute contains "true".
                                isTender = XmlHelper.GetXmlAttributeValue(configDoc.Element(StringHelper.NodeProjectBuildingCheckingPublishConfig), StringHelper.AttributeIsTender).Contains("true");//判断该bid文件模板类型
                            }
                            // The bidder node is read only when present, so a .bdf archive
                            // lacking that node leaves isBid false.
                            if (configDoc.Element(StringHelper.NodeBidder) != null)
                            {
                                isBid = XmlHelper.GetXmlAttributeValue(configDoc.Element(StringHelper.NodeBidder), StringHelper.AttributeIsTender).Contains("false");
                            }
                        }

                        // An archive that is neither tender nor bid is rejected with a message,
                        // and the outputs stay empty.
                        if (!isTender&&!isBid)
                        {
                            errorMsg = "项目信息引用只适用于标段文件或电子投标文件！";
                            return false;
                        }
                        // The local template is prepared for the current open file's update
                        // version. Tender is tested first, so if both flags are set the tender
                        // template wins.
                        if (isTender)
                        {
                            templateFile = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("Template_" + TemplateFileType.招标异地评标模板.ToString(), "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), "config.xml");
                        }
                        else if (isBid)
                        {
                            templateFile = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("Template_" + TemplateFileType.投标异地评标模板.ToString(), "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), "config.xml");
                        }

                        if (!string.IsNullOrEmpty(templateFile))//不为空就需要进行项目信息的第一次引用 。
                        {
                            // The lists are built from the local template first, and only then
                            // filled with the archive's values. configFile is set only for .bdf
                            // and attachmentFile only for .zip or .bid, so exactly one of the two
                            // merge branches runs.
                            var result = ProjectReuseManager.ProjectInfosBuild(prjInfos2, unConvertPrjInfos, templateFile, "");//获取项目的来源文件模板 
                            ProjectReuseManager.ProjectTablesBuild(tables2, unConvertPrjInfos, mapperTables, result);
                            if (!string.IsNullOrEmpty(configFile))
                            {
                                XDocument configDoc = XDocument.Load(configFile);
                                ProjectReuseManager.ProjectInfoCmpt(prjInfos2, unConvertPrjInfos, configDoc);
                                ProjectReuseManager.ProjectTableFieldCmpt(tables2, configDoc, true);
                            }
                            else if (!string.IsNullOrEmpty(attachmentFile))
                            {
                                ProjectInfoManager.GetAllModel(attachmentFile, prjInfos2);
                                ProjectInfoManager.GetProjectTableList(attachmentFile, tables2);
                            }
                            // Select-list options found in the built template are gathered into
                            // selectInfoList.
                            var selectElementList = result.XPathSelectElements(StringHelper.SelectValueString).ToList();
                            if (selectElementList != null && selectElementList.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectInfoList, selectElementList);
                            }

                            #region 从模板文件中获取项目信息属性
                            // For tender data, only TenderNumber-domain infos and Tab tables are
                            // kept, and their values are formatted. Every row is preselected and
                            // gets a back-reference to its table.
                            if (isTender)
                            {
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos2.Where(_ => _.Domain == DomainType.TenderNumber).ToList());
                                foreach (ProjectNumberInfo projectNumber in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(projectNumber);
                                }
                                tables = new ThreadSafeObservableCollection<ProjectTable>(tables2.Where(_ => _.SpecialType == SpecialType.Tab).ToList());
                                foreach (var prjTable in tables)
                                {
                                    prjTable.IsShowSelect = true;
                                    foreach (ProjectSpecializedRowInfo rowInfo in prjTable.TabRows)
                                    {
                                        rowInfo.IsSelected = true;
                                        rowInfo.PrjTable = prjTable;
                                        foreach (ProjectSpecializedInfo prjSpecializedInfo in rowInfo.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(prjSpecializedInfo);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // For bid data, fields are matched through the SameField.XML
                                // mapping file. If that file is absent, nothing is mapped and
                                // prjInfos and tables keep the empty collections from the start.
                                string mappTemplateFile = AppDomain.CurrentDomain.BaseDirectory + "Templates\\BidTemplates\\SameField.XML";
                                if (File.Exists(mappTemplateFile))
                                {
                                    Dictionary<string, string> sameFieldDic = ProjectReuseManager.GetSameWordFieldName(prjInfos, prjInfos2, mappTemplateFile);
                                    // The JSON round trip gives a separate copy of the open file's
                                    // tables. Clearing rows on the copy therefore leaves the open
                                    // file untouched. The copy keeps the table structure with
                                    // empty rows as the target for mapping.
                                    ThreadSafeObservableCollection<ProjectTable> mappingTables = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (var table in mappingTables)
                                    {
                                        if (table.TabRows != null)
                                        {
                                            table.TabRows.Clear();
                                        }
                                        else
                                        {
                                            table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    ProjectReuseManager.ProjectTableMapperDic(tables, tables2, sameFieldDic, mappingTables);
                                }
                            }
                            #endregion
                        }
                        //此处实现项目信息的赋值
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);

                        // Before returning, visibility of the imported infos is set against the
                        // current open file.
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Saves the edited numbers and tables and collects their ids. The ids returned by
        /// SaveProjectTable are appended to editPrjInfoIds. editTableIds lists the distinct ids of
        /// every Tab table in the edit info, whether or not it was edited.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            List<string> prjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(prjInfoIds);
            //更新标准字段的同标题对应字段
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // The file's template list is reloaded before the Word view model reloads the
                // queued catalog ids. This step is skipped when no catalog ids are queued.
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            List<string> tableIds = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(tableIds);
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(t => t.SpecialType == SpecialType.Tab).Select(t => t.Id).Distinct());
        }

    }
}
