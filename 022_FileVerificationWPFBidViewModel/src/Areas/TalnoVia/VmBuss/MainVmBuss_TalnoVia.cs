/*
 * Implements the bid-file workflow for one tender area on top of MainVmBussBase: version upgrades,
 * loading project data, importing tender data, saving edits and reusing data from an earlier bid
 * archive. Loading fills the BidderFileInfo from the area's managers, then settles the
 * supplement-tender flag from the IsComplete entry and saves the configuration XML. Reuse unzips a
 * chosen archive into a fresh temp folder and checks that it is a bid file. It then merges the
 * archive's data into a model built from the local template and returns filtered, preselected
 * copies. AfterUpdate and AfterUpdateDY run versioned transforms in a fixed order and refresh the
 * Word documents when a transform has run.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Business.TxFileUpdate;
using FileVerification.Business.TxFileUpdate.TalnoVia;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia.VmBuss
{
    public class MainVmBuss_TalnoVia : MainVmBussBase
    {
        public MainVmBuss_TalnoVia(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Only a VersionUpdate does any work: the old archive is upgraded first and the bidder
        /// data is then read back in its upgraded form. Any other update type returns false and
        /// leaves the file untouched.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The order matters: IsSupplementTender_Update runs last because it reads ProjectInfoList
        /// and saves XElementConfig after the number, table and attachment data above have been
        /// loaded.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            IsSupplementTender_Update(bidderFile);
        }

        private void IsSupplementTender_Update(BidderFileInfo prjFileInfo)
        {
            // IsSupplementTender is updated only when an IsComplete entry exists. Otherwise it keeps its
            // previous value.
            var bidder = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "IsComplete");
            if (bidder != null)
            {
                prjFileInfo.IsSupplementTender = (bidder.Value == "补充投标文件");
            }
            // BaseDir is joined by plain concatenation, so it must already end with a path
            // separator.
            prjFileInfo.XElementConfig.Save(prjFileInfo.BaseDir + "ProjectInfoManager.xml");
            // Clearing the flags after the save marks the values just loaded as unchanged rather
            // than as user edits.
            foreach (ProjectNumberInfo number in prjFileInfo.ProjectInfoList)
            {
                number.IsValueChange = false;
            }
        }

        /// <summary>
        /// Every out value is set before any branch, so each return path, including a cancelled
        /// dialog, leaves empty collections and empty strings. The method returns true only after a
        /// successful unzip of an accepted bid file.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            ThreadSafeObservableCollection<ProjectNumberInfo> bidderPrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> bidderTables = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ValidateInfo> validators = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> selectList = new ThreadSafeObservableCollection<SelectInfo>();

            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "投标文件(*.ebid;*.ornb)|*.ebid;*.ornb";

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                List<TableValidate> tableValidates = new List<TableValidate>();

                string zipfile = dialog.FileName;
                if (File.Exists(zipfile))
                {
                    string extension = Path.GetExtension(zipfile).ToLower();

                    string zbXmlPath = "";
                    string tbProjectInfoPath = "";
                    string tbInfoXmlPath = "";

                    // A new GUID folder per call keeps repeated imports from overwriting each
                    // other's unzipped content; the trailing backslash lets the later paths be
                    // appended by concatenation.
                    string tmpUnzipDir = AppDomain.CurrentDomain.BaseDirectory + FilePathConfig.ProjectReuseTempDir + Guid.NewGuid().ToString() + @"\";

                    if (ZipHelper.UnZipFiles(zipfile, tmpUnzipDir, false))
                    {
                        // unzipDir is reported as soon as extraction succeeds, even if the file is
                        // then rejected, so the caller still learns which folder was created.
                        unzipDir = tmpUnzipDir;
                        bool isBidderPrjInfo = false;

                        if (extension == ".ebid")
                        {
                            tbInfoXmlPath = tmpUnzipDir + "attachments/504480001/TbInfo.xml";

                            // For .ebid archives the root UPDATEVERSION attribute decides
                            // acceptance: either the literal 1.5 or the name of the
                            // TemplateFileType member passes.
                            var verson = XmlHelper.GetXmlAttributeValue(XDocument.Load(tbInfoXmlPath).Root, "UPDATEVERSION");

                            isBidderPrjInfo = verson == "1.5" || verson == TemplateFileType.投标文件.ToString();

                            // For .ebid only the archive's own ProjectInfoManager.xml is
                            // remembered; zbXmlPath stays empty, which later selects the
                            // direct-read branch.
                            tbProjectInfoPath = tmpUnzipDir + "data/ProjectInfoManager.xml";
                        }
                        else
                        {
                            // For .ornb archives the first file under zb/ whose name ends in
                            // datafile.xml, in any letter case, is taken as the data file, and its
                            // root element must carry a ProjectType containing the fixed text.
                            string dataFile = Directory.GetFiles(tmpUnzipDir + "zb/").Where(x => x.ToLower().EndsWith("datafile.xml")).FirstOrDefault();

                            XElement root = XDocument.Load(dataFile).Element("root");
                            isBidderPrjInfo = root != null && XmlHelper.GetXmlAttributeValue(root, "ProjectType").Contains("四川省标准设备采购招标文件");

                            zbXmlPath = dataFile;
                        }

                        if (!isBidderPrjInfo)
                        {
                            errorMsg = "所选文件非天煌投标文件(*.ebid)或者淄博投标文件(*.ornb)";
                            return false;
                        }

                        if (isBidderPrjInfo)
                        {
                            // The path read from TbInfo.xml is replaced by the local template's
                            // ProjectInfoManager.xml, prepared for the current file's update
                            // version. Local configuration therefore always defines the model, and
                            // the archive only supplies values.
                            tbInfoXmlPath = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("attachments/504480001/GcTbModel.xml", "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), "ProjectInfoManager.xml");
                        }

                        // ProjectInfosBuild returns the local XML document, which both the table
                        // build and the TableList selection below reuse.
                        if (!string.IsNullOrEmpty(tbInfoXmlPath))
                        {
                            //取本地标准工程项目及配置数据
                            XDocument localProjectinfoXml = ProjectReuseManager.ProjectInfosBuild(bidderPrjInfos, validators, tbInfoXmlPath, "");

                            //取本地专用表及配置数据
                            ProjectReuseManager.ProjectTablesBuild(bidderTables, validators, tableValidates, localProjectinfoXml);

                            //处理历史投标人的项目表数据
                            if (!string.IsNullOrEmpty(zbXmlPath))
                            {
                                // Only the .ornb branch sets zbXmlPath, so its data is merged into
                                // the local model through the compatibility mappers rather than
                                // read as a native model.
                                XDocument zbProjectInfoXml = XDocument.Load(zbXmlPath);
                                ProjectReuseManager.ProjectInfoCmpt(bidderPrjInfos, validators, zbProjectInfoXml);
                                ProjectReuseManager.ProjectTableFieldCmpt(bidderTables, zbProjectInfoXml, true);
                            }
                            else if (!string.IsNullOrEmpty(tbProjectInfoPath))
                            {
                                //处理投标人的项目表数据
                                ProjectInfoManager.GetAllModel(tbProjectInfoPath, bidderPrjInfos);
                                //获取本次投标人专用表的模型
                                ProjectInfoManager.GetProjectTableList(tbProjectInfoPath, bidderTables);
                            }

                            //加载导入后勾选项目表中数据
                            var selects = localProjectinfoXml.XPathSelectElements("//TableList/Table").ToList();
                            if (selects != null && selects.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectList, selects);
                            }

                            if (isBidderPrjInfo)
                            {
                                // Entries with no value are dropped, and so is IsComplete, so
                                // importing never overwrites the supplement-tender choice of the
                                // open file.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(bidderPrjInfos.Where(x => !string.IsNullOrEmpty(x.Value) && x.Name != "IsComplete").ToList());
                                foreach (var prj in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(prj);
                                }

                                // Only tables that carry rows are offered. Each is shown with a
                                // selection column, every row starts selected and gets a
                                // back-reference to its table, and every cell value is formatted.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(bidderTables.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());
                                foreach (var prjTable in tables)
                                {
                                    prjTable.IsShowSelect = true;
                                    foreach (var tabRow in prjTable.TabRows)
                                    {
                                        tabRow.IsSelected = true;
                                        tabRow.PrjTable = prjTable;
                                        foreach (ProjectSpecializedInfo psInfo in tabRow.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(psInfo);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //业务调整，如果不是标准投标文件，按照复制模式进行业务导入
                                string configXml = AppDomain.CurrentDomain.BaseDirectory + FilePathConfig.BidderValidateConfig;
                                if (File.Exists(configXml))
                                {
                                    Dictionary<string, string> haveChangedWordFieldName = ProjectReuseManager.GetSameWordFieldName(prjInfos, bidderPrjInfos, configXml);

                                    ThreadSafeObservableCollection<ProjectTable> copyTables = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (ProjectTable table in copyTables)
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

                                    //正在编辑项目表同本次项目信息间的匹配处理
                                    ProjectReuseManager.ProjectTableMapperDic(tables, bidderTables, haveChangedWordFieldName, copyTables);
                                }
                            }
                        }

                        //根据导入数据名称自动勾选当前项目信息数据
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);

                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// specTables takes precedence; when it is null every table of the edit is saved. The
        /// returned list is created empty and nothing in this method adds to it.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            IList<ProjectTable> modifiedProjectTableList = specTables != null ? specTables : projectEditInfo.AllProjectTableList;

            List<string> errList = new List<string>();

            prjFileInfo.SaveEditProjectTable(modifiedProjectTableList);

            return errList;
        }

        /// <summary>
        /// The number info save runs before the table save, and its returned ids come first in
        /// editPrjInfoIds, followed by whatever SaveProjectTable returns.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            IList<ProjectNumberInfo> projectNumberList = projectEditInfo.AllProjectNumberList;
            List<string> editPrjInfos = prjFileInfo.SaveEditProjectNumberInfo(projectNumberList);
            editPrjInfoIds.AddRange(editPrjInfos);

            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                //如果影响到目录的设置信息需要重新载入并刷新
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditViewModel.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            List<string> editPrjTables = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(editPrjTables);
            // A table id appears once even if it has several changed entries, because Distinct
            // removes duplicates.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());
        }

        /// <summary>
        /// Same save sequence as SaveProjectInfo, but the ids returned by both saves are discarded.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            var projectNumberList = projectEditInfo.AllProjectNumberList;
            prjFileInfo.SaveEditProjectNumberInfo(projectNumberList);

            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                //如果影响到目录的设置信息需要重新载入并刷新
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditViewModel.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            SaveProjectTable(prjFileInfo, projectEditInfo);
        }

        /// <summary>
        /// fileFolder must end with a separator because zb\ is appended directly. A file whose
        /// upper-cased path contains ZB_DATAFILE past index 0 wins, for example
        /// C:\x\zb\ZB_DATAFILE.xml. Otherwise the first .xml in zb\ is returned, or null if there
        /// is none; a missing zb\ folder yields an empty string.
        /// </summary>
        public static string GetZbXmlFile(string fileFolder)
        {
            if (Directory.Exists(fileFolder + @"zb\"))
            {
                foreach (string filename in Directory.EnumerateFiles(fileFolder + @"zb\"))
                {
                    if (filename.ToUpper().LastIndexOf("ZB_DATAFILE") > 0)
                    {
                        return filename;
                    }
                }
                return Directory.EnumerateFiles(fileFolder + @"zb\", "*.xml").FirstOrDefault();
            }
            return "";
        }

        public override void ImportTenderData(System.Xml.XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            // Tender values are copied only onto entries that already exist in the bid file with
            // the same Name; tender entries without a match are ignored.
            List<ProjectNumberInfo> tenderInfoList = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);

            if (currentPrjFile.ProjectInfoList == null)
            {
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            }
            foreach (ProjectNumberInfo bidInfo in currentPrjFile.ProjectInfoList)
            {
                var tenderInfo = tenderInfoList.FirstOrDefault(p => p.Name == bidInfo.Name);
                if (tenderInfo != null)
                {
                    bidInfo.Value = tenderInfo.Value;
                }
            }


            // IsComplete depends on IsAcceptConsortium. When it is false the entry is hidden and
            // cleared; otherwise it is shown and its value is derived from the AttachmentH table.
            ProjectNumberInfo isSupplementTenderInfo = currentPrjFile.ProjectInfoList.FirstOrDefault(p => p.Name == "IsComplete");

            if (isSupplementTenderInfo != null && !currentPrjFile.IsAcceptConsortium)
            {
                isSupplementTenderInfo.IsHide = true;
                isSupplementTenderInfo.Value = "";
            }
            else if (isSupplementTenderInfo != null)
            {
                isSupplementTenderInfo.IsHide = false;
                // More than one AttachmentH row selects the supplement value. For example two rows
                // give the supplement text, while one row, no rows or a null row list give the
                // complete-file text.
                if (currentPrjFile.ProjectTableList.Any(x => x.Code == "AttachmentH" && x.TabRows != null && x.TabRows.Count > 1))
                {
                    isSupplementTenderInfo.Value = "补充投标文件";
                }
                else
                {
                    isSupplementTenderInfo.Value = "完整投标文件";
                }
            }

            // The configuration must contain a ProjectTable element with Code AttachmentH; the Id
            // is read without a null check, so a missing element throws before CreateDataXml runs.
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements("ProjectTable").FirstOrDefault(t => t.Attribute("Code") != null && t.Attribute("Code").Value == "AttachmentH").Attribute("Id").Value;
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }

        /// <summary>
        /// 执行xml升级
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // The checks are independent and run in ascending order. A file at 3.80 gets both the
            // 3.84 and the 3.93 transforms, while one at 3.90 gets only the 3.93 transform; each
            // applied step rebuilds the field text and rewrites every Word document.
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion <= 3.84m)
            {
                TxFileUpdate_TalnoVia.UpdateBidTx_3_84(prjFileInfo);
                //变量定义内容的数据处理
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditViewModel.WordEditBuss.PrepareWordFieldText(prjFileInfo);
                wordEditViewModel.UpdateAllWord(isWriteDoc: true);
            }
            
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion <= 3.93m)
            {
                TxFileUpdate_TalnoVia.UpdateBidTx_3_93(prjFileInfo);
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditViewModel.WordEditBuss.PrepareWordFieldText(prjFileInfo);
                wordEditViewModel.UpdateAllWord(true);
            }
        }

        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            // Each step needs both SortIdxCompare checks to pass, one against the current update
            // version and one against the config update version; only this first step passes true
            // as the third argument.
            if (FormatHelper.SortIdxCompare("3.9",prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.9", true))
            {
                TxFileUpdate_TalnoVia.UpdateBidTx_3_9(prjFileInfo);
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditViewModel.UpdateAllWord(true);
            }
            if (FormatHelper.SortIdxCompare("3.15", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.15"))
            {
                TxFileUpdate_TalnoVia.UpdateBidTx_3_15(prjFileInfo);
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditViewModel.UpdateAllWord(true);
            }
            // This step uses a plain decimal test on CurrentMustUpdateVersion, not SortIdxCompare,
            // and sits between the 3.15 and 3.18 steps, so it runs after the former and before the
            // latter when several apply.
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion <= 3.93m)
            {
                TxFileUpdate_TalnoVia.UpdateBidTx_3_93(prjFileInfo);
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditViewModel.WordEditBuss.PrepareWordFieldText(prjFileInfo);
                wordEditViewModel.UpdateAllWord(true);
            }
            // The config-version check here reuses the 3.15 threshold, not 3.18.
            if (FormatHelper.SortIdxCompare("3.18", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.15"))
            {
                TxFileUpdate_TalnoVia.UpdateBidTx_3_18(prjFileInfo);
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditViewModel.UpdateAllWord(true);
            }
            if (FormatHelper.SortIdxCompare("3.19", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.18"))
            {
                // Unlike the other steps, the 3.19 transform is not followed by a Word refresh.
                TxFileUpdate_TalnoVia.UpdateBidTx_3_19(prjFileInfo);
            }
        }
    }
}
