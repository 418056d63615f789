/*
 * Implements the base view-model business hooks for bidder project files: upgrading, loading,
 * importing from another archive, saving edits and filling values from tender XML. The actual work
 * is passed to static managers and to methods on BidderFileInfo, and the shared current file is
 * read from ProjectFileManager.CurrentBidderFileInfo. An import lets the user pick a .bid or .Bin
 * archive and unzips it to a new temp folder. It then checks the archive's template against the
 * current one and builds project numbers and tables from the template's Skip.Xml, filled either
 * from the bin template XML or from Data.Xml. The filtered and formatted results are returned
 * through out parameters. Saves write project number info first and table data second.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Windows.Forms;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Normal.VmBuss
{
    public class MainVmBuss_Normal : MainVmBussBase
    {
        public MainVmBuss_Normal(IWindowManager windowManager
                        , IMessageBoxService messageBoxService
            ) : base(windowManager, messageBoxService) { }

        /// <summary>
        /// 升级工程文件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns></returns>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // Only the VersionUpdate type is upgraded and re-read; any other type returns false
            // with the file untouched.
            if (prjFileInfo.UpdateType == FileVerification.Common.UpdateType.VersionUpdate)
            {
                // The file is upgraded in place and then read again, so the in-memory bidder data
                // reflects the upgraded content rather than the old layout.
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="isNewFile"></param>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            //加载项目编号信息
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            // Order matters here: number data, then table data, then edit flags on the loaded
            // tables, then attachment data, and finally the config is saved and change flags are
            // cleared.
            ProjectTableManager.LoadProjectTableData(bidderFile);
            //设置是否可以编辑单元格
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
            //单位附件数据
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            // Runs last so that values set while loading are not left marked as user changes.
            RemoveOtherExternValue(bidderFile);
        }

        /// <summary>
        /// Saves XElementConfig to BaseDir + CONFIGXMLNAME, a plain string join, so BaseDir must
        /// end with a separator. It then clears IsValueChange on every project number, but not on
        /// tables.
        /// </summary>
        private void RemoveOtherExternValue(BidderFileInfo bidderFile)
        {
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + Constants.CONFIGXMLNAME);
            foreach (ProjectNumberInfo item in bidderFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
        }

        /// <summary>
        /// Returns true only when a file is chosen, exists, unzips and passes the template and
        /// Skip.Xml checks. All out values are set to empty collections or strings first, so
        /// callers never get null, even on false.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            unzipDir = string.Empty;
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            // Working collections that are passed to the reuse managers and filled there; only
            // filtered copies of them are returned.
            ThreadSafeObservableCollection<ProjectNumberInfo> pInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            ThreadSafeObservableCollection<ProjectTable> tabs = new ThreadSafeObservableCollection<ProjectTable>();
            ThreadSafeObservableCollection<ValidateInfo> validInfos = new ThreadSafeObservableCollection<ValidateInfo>();
            ThreadSafeObservableCollection<SelectInfo> slections = new ThreadSafeObservableCollection<SelectInfo>();
            #region 选择文件并解压
            OpenFileDialog openFile = new OpenFileDialog()
            {
                Filter = "工程文件|*.bid;*.Bin"
            };
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                BidderFileInfo currentFileInfo = ProjectFileManager.CurrentBidderFileInfo;
                List<TableValidate> specTableValidates = new List<TableValidate>();
                string selFilePath = openFile.FileName;
                if (File.Exists(selFilePath))
                {
                    // The extension is lowercased, so a file picked as ".Bin" by the filter
                    // matches the ".bin" branch below.
                    string ext = Path.GetExtension(selFilePath).ToLower();
                    string binTemplateFile = String.Empty;
                    string datafile = String.Empty;
                    string modelFile = String.Empty;
                    // Each import gets its own Guid subfolder under Temp, so repeated imports
                    // never unzip over each other. The path is returned as unzipDir.
                    string sourceDir = System.AppDomain.CurrentDomain.BaseDirectory + "Temp\\" + Guid.NewGuid() + "\\";
                    if (ZipHelper.UnZipFiles(selFilePath, sourceDir, false, string.Empty))
                    {
                        unzipDir = sourceDir;
                        // For a .bid archive, the TemplateFileName attribute on the root of
                        // BidderModel.Xml must equal the current file's template name exactly;
                        // otherwise the import stops with errorMsg set.
                        if (ext == ".bid")
                        {
                            modelFile = sourceDir + "BidderModel.Xml";
                            var o = XmlHelper.GetXmlAttributeValue(XDocument.Load(modelFile).Root, "TemplateFileName");
                            if (o != currentFileInfo.TemplateFileName)
                            {
                                errorMsg = "当前工程文件的模板版本与" + currentFileInfo.TemplateFileName + "不一致，不能导入!";
                                return false;
                            }
                            datafile = sourceDir + "Data.Xml";
                        }
                        else if (ext == ".bin")
                        {
                            // A .bin archive must hold a folder named after the current template
                            // with a file ending in "bt.bin"; if either is missing binTemplateFile is
                            // null, File.Exists(null) is false, and the import is refused as a
                            // template mismatch.
                            string binTemplateDir = sourceDir + @"\" + currentFileInfo.TemplateFileName + @"\";
                            // If several files end in "bt.bin", only the first in GetFiles order
                            // is used.
                            binTemplateFile = Directory.Exists(binTemplateDir) ? Directory.GetFiles(binTemplateDir).Where(c => c.ToLower().EndsWith("bt.bin")).FirstOrDefault() : null;
                            if (!File.Exists(binTemplateFile))
                            {
                                errorMsg = "当前工程文件的模板版本与" + currentFileInfo.TemplateFileName + "不一致，不能导入!";
                                return false;
                            }
                        }
                        // Both archive types reach this check; the current project's own Skip.Xml
                        // must exist before the template jump file is regenerated from it.
                        string oldSkipFile = currentFileInfo.BaseDir + "\\Skip.Xml";
                        if (!File.Exists(oldSkipFile))
                        {
                            errorMsg = "当前工程文件的模板版本" + currentFileInfo.TemplateFileName + "配置文件不存在,不能导入!";
                            return false;
                        }
                        //从新生成跳转文件
                        ConfigInfoManager.PrepareFileTemplateFile(currentFileInfo.TemplateFileName, oldSkipFile);
                        //填入所有招标数据
                        string oldConfigSkipFile = AppDomain.CurrentDomain.BaseDirectory +
                                                   "data/template/" + currentFileInfo.TemplateFileName + "/Skip.Xml";
                        if (!(string.IsNullOrEmpty(oldConfigSkipFile)))
                        {
                            // 获得从原工程文件中复制的数据
                            XDocument targetSkilProjectXml = ProjectReuseManager.ProjectInfosBuild(pInfos, validInfos, oldConfigSkipFile, string.Empty);
                            // ProjectInfosBuild returns the skip document, and that same document
                            // and validInfos list are then used to build the tables, so the two
                            // calls must run in this order.
                            ProjectReuseManager.ProjectTablesBuild(tabs, validInfos, specTableValidates, targetSkilProjectXml);
                            // binTemplateFile is set only on the .bin path and datafile only on
                            // the .bid path, so at most one branch fills values. For .bin, both
                            // number info and table fields come from the bt.bin XML.
                            if (!string.IsNullOrEmpty(binTemplateFile))
                            {
                                XDocument modelDocu = XDocument.Load(binTemplateFile);
                                ProjectReuseManager.ProjectInfoCmpt(pInfos, validInfos, modelDocu);
                                //读取二进制文件
                                ProjectReuseManager.ProjectTableFieldCmpt(tabs, modelDocu);
                            }
                            else if (!string.IsNullOrEmpty(datafile))
                            {
                                //读取数据文件
                                ProjectInfoManager.GetAllModel(datafile, pInfos);
                                ProjectInfoManager.GetProjectTableList(datafile, tabs);
                            }

                            #region 设置工程项目的选择状态

                            // XPathSelectElements never returns null, so the Count test alone
                            // decides; with no Select elements, SelectListUpdate is skipped.
                            List<XElement> projectList =
                            targetSkilProjectXml.XPathSelectElements("/root/Configure/SelectList/Select").ToList();
                            if (projectList != null && projectList.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(slections, projectList);
                            }

                            #endregion

                            //只导出满足条件的项目编号信息
                            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(pInfos.Where(x => !string.IsNullOrEmpty(x.Value)).ToList());
                            //对各项目编号值进行格式处理
                            foreach (ProjectNumberInfo item in prjInfos)
                            {
                                // Only numbers with a non-empty Value are kept; for example, 10
                                // built entries of which 3 have values yield 3 returned items,
                                // each formatted in place.
                                ProjectReuseManager.FormatProjectInfoValue(item);
                            }
                            // Tables whose TabRows is null or empty are dropped. Each kept table
                            // shows selection, every row is preselected and linked back to its
                            // table through PrjTable, and each cell value is formatted.
                            tables = new ThreadSafeObservableCollection<ProjectTable>(tabs.Where(x1 => x1.TabRows != null && x1.TabRows.Count > 0).ToList());
                            foreach (var tb in tables)
                            {
                                tb.IsShowSelect = true;
                                foreach (var t in tb.TabRows)
                                {
                                    t.IsSelected = true;
                                    t.PrjTable = tb;
                                    foreach (ProjectSpecializedInfo item in t.TabRows.Values)
                                    {
                                        ProjectReuseManager.FormatProjectSpecializedInfoValue(item);
                                    }
                                }
                            }
                        }
                        // Visibility is applied against the current file to the filtered list that
                        // is returned, not to the working collection.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        return true;
                    }
                }
            }
            #endregion
    
            // Reached when the dialog is cancelled, the file is missing or unzipping fails;
            // errorMsg stays empty in these cases, unlike the template checks above.
            return false;
        }

        /// <summary>
        /// Saves specTables when given, otherwise every table in projectEditInfo. The returned list
        /// is always new and empty.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            IList<ProjectTable> alllTables = specTables??projectEditInfo.AllProjectTableList;
            List<string> tList = new List<string>();
            prjFileInfo.SaveEditProjectTable(alllTables);
            return tList;
        }

        /// <summary>
        /// Saves number info and collects the ids it returns, reloads Word templates only when
        /// catalog ids are pending, then saves all tables. editTableIds lists each table flagged
        /// IsValueChange once, because Distinct removes repeated ids.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            //保存项目信息
            List<string> infoList = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(infoList);
            // An empty NeedReloadWordCatalogIds skips both the template reload and the
            // WordEditViewModel refresh.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                FileVerification.WPF.ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            List<string> tableList = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(tableList);
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());

        }

        /// <summary>
        /// Follows the same save order as SaveProjectInfo but discards the returned ids.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            //保存项目信息
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                FileVerification.WPF.ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            SaveProjectTable(prjFileInfo, projectEditInfo);
        }

        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            // Tender values are matched to existing project numbers by Name. For duplicate names,
            // the first tender entry wins, and numbers with no match keep their current value.
            List<ProjectNumberInfo> projectList = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);

            // With a new empty list, the loop below does nothing.
            if (currentPrjFile.ProjectInfoList == null)
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();

            foreach (var bidInfo in currentPrjFile.ProjectInfoList)
            {
                ProjectNumberInfo p = projectList.FirstOrDefault(a => a.Name == bidInfo.Name);
                if (p != null)
                {
                    bidInfo.Value = p.Value;
                }
            }
            // Only tables with a TenderXmlNodePath are refilled. They are the same objects held in
            // ProjectTableList, so clearing their rows here clears the project's rows before
            // ProjectTableFieldCmpt fills them from the tender XML, which is converted to an
            // XDocument.
            List<ProjectTable> tabList = currentPrjFile.ProjectTableList.Where(v => !string.IsNullOrEmpty(v.TenderXmlNodePath)).ToList();
            if (tabList.Count > 0)
            {
                //清空招标模型的表格Body数据，以便在导入后重新填充
                foreach (var item in tabList)
                {
                    if (item.TabRows != null && item.TabRows.Count > 0)
                    {
                        item.TabRows.Clear();
                    }
                }
                ProjectReuseManager.ProjectTableFieldCmpt(new ThreadSafeObservableCollection<ProjectTable>(tabList),
                    XDocument.Load(new XmlNodeReader(zbXml)), false);
            }

            // The config must contain a ProjectTable element whose IsSpecAttachmentFile attribute
            // is "1". The first such element's ID becomes the attachment table id.
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements("ProjectTable").FirstOrDefault(t => t.Attribute("IsSpecAttachmentFile") != null && t.Attribute("IsSpecAttachmentFile").Value == "1").Attribute("ID").Value;
            // Data.Xml is written only after number values, table rows and the attachment table id
            // have all been set.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }
    }
}
