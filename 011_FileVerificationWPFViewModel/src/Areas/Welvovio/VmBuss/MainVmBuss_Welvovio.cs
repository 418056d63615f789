/*
 * Runs the lifecycle of a bidder file in an editor: upgrading files to a new version, loading a
 * file's project data and evaluation packages, importing project values from another packaged
 * file, saving edits back into the file object, and patching data after an upgrade. Control enters
 * through overrides of MainVmBussBase. LoadData funnels into AfterLoad, which rebuilds evaluation
 * lists from the BidPackage elements of the file's XML config, rebuilds the read-only and editable
 * field collections held in StaticObj, and writes the config back to disk. The save methods copy
 * the editor's lists into the BidderFileInfo through JSON round trips. AfterUpdate applies fixes
 * gated on the configured and current must-update versions.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Areas.Welvovio.VmBuss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel.Areas.Welvovio.VmBuss
{
    /// <summary>
    /// The class declares no fields, so all state it touches lives in the BidderFileInfo passed in,
    /// in ProjectFileManager, in StaticObj and in the WordEditViewModel instance.
    /// </summary>
    public class MainVmBuss_Welvovio : MainVmBussBase
    {
        /// <summary>
        /// Both services go to the base class; the MessageBoxService used in UpdateFile comes from
        /// there.
        /// </summary>
        public MainVmBuss_Welvovio(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        #region 更新文件

        /// <summary>
        /// Returns true only when the file was upgraded and its tender data reread, and false when
        /// no upgrade was applied. A VersionUpdate asks the user first, a BehindUpdate upgrades
        /// without asking, and any other UpdateType falls through to false.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                string oldFile = prjFileInfo.OpenFilePath;
                string mustUpdateMsg = string.Empty;
                // The prompt shows the configured version. Answering yes backs up the file and
                // upgrades it; answering no can still lead to a forced upgrade in the else branch.
                if (MessageBoxService.YesNo(@"检测到新版本" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + "\r\n" + mustUpdateMsg))
                {
                    //备份
                    File.Copy(oldFile, Path.GetDirectoryName(oldFile) + @"\" + Path.GetFileNameWithoutExtension(oldFile) + "_备份" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(oldFile), true);
                    //更新归档
                    UpgradeOldArchives(prjFileInfo);

                    // The backup copy is made before UpgradeOldArchives, so the file as it was
                    // before the upgrade is kept beside the original. For example, D:\x\bid.zip is
                    // copied to D:\x\bid_备份<yyyyMMddHHmmss>.zip, overwriting any file with that
                    // name. Tender data is reread only after the archives are upgraded.
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);

                    return true;
                }
                else
                {
                    // On refusal, the template is prepared for the file's current update version
                    // rather than the configured one.
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, string.Empty, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                    // A refusal is overridden only when the version strings are equal but the
                    // configured must-update number is higher. For example, both versions
                    // "2014.24" with config must-update 1.6 and current 1.5 still upgrade. If the
                    // version strings differ, the method returns false.
                    if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion)
                    {
                        //定版的强制更新
                        if (prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                        {
                            //更新归档
                            UpgradeOldArchives(prjFileInfo);

                            ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                            return true;
                        }
                    }
                }
            }
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                //强制更新
                //更新归档
                UpgradeOldArchives(prjFileInfo);

                // The behind case skips both the prompt and the backup copy and upgrades directly.
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 文件加载处理
        /// </summary>
        /// <param name="bidderFile"></param>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            // Number, table and attachment data load first, because AfterLoad reads
            // ProjectInfoList and ValidateList to derive flags and read-only fields.
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            AfterLoad(bidderFile);

            // The form XML import runs only for files that already exist, and it runs after
            // AfterLoad, which clears the evaluation lists, so anything it adds to those lists is
            // kept.
            if (!isNewFile)
            {
                // 评分导入
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }
        }

        /// <summary>
        /// Derives the supplement flag, rebuilds the evaluation lists from the config's BidPackage
        /// elements, and recomputes the shared read-only and editable field sets. It then applies
        /// visibility, saves the config XML and clears change flags. It changes both bidderFile and
        /// the static collections in StaticObj.
        /// </summary>
        private void AfterLoad(BidderFileInfo bidderFile)
        {
            #region 是否补充应答
            // IsSupplementTender is changed only when a 确定类型 entry exists; otherwise its previous
            // value stays.
            ProjectNumberInfo projectNumberInfo = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "确定类型");
            if (projectNumberInfo != null)
            {
                bidderFile.IsSupplementTender = projectNumberInfo.Value == "补充应答或备案";
            }
            #endregion

            #region 包信息加载
            XElement xEl = bidderFile.XElementConfig.Element("BidderFile");
            // bidpackages is null only when the BidderFile element is missing. In that case
            // nothing is cleared and any evaluation lists loaded earlier stay as they are. A
            // BidderFile element with no BidPackage children still clears all four lists.
            IEnumerable<XElement> bidpackages = xEl?.Elements("BidPackage");
            if (bidpackages != null)
            {
                // 先清空数据，以免导入时重复
                bidderFile.TechArticlesList.Clear();
                bidderFile.TechArticlesListSwb.Clear();
                bidderFile.PrimaryEvaluateInfoList.Clear();
                bidderFile.SwbPrimaryEvaluateInfoList.Clear();

                // The first value of a 采购包段名称 or 评标包号 entry selects the segment package below; if
                // neither entry exists, bidPagName is null.
                string bidPagName = bidderFile.ProjectInfoList.Where(x => x.WordFieldName == "采购包段名称" || x.WordFieldName == "评标包号").
                    Select(x => x.Value).FirstOrDefault();

                // The isMainPackage attribute selects the loader. "1" and "0" followed by the
                // package value load primary evaluation info; "2", "3" and "4" load technical
                // evaluation info; other values are ignored. For example, with bidPagName "3" the
                // segment package matches "03", and with null it matches "0", because
                // concatenating null adds nothing. A missing xmlPath passes null to the loader.
                foreach (XElement item in bidpackages)
                {
                    if (item.Attribute("isMainPackage") != null && item.Attribute("isMainPackage").Value == "1")
                    {
                        #region 主包
                        EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, item.Attribute("xmlPath") != null ? item.Attribute("xmlPath").Value : null);
                        #endregion
                    }
                    else if (item.Attribute("isMainPackage") != null && item.Attribute("isMainPackage").Value == "0" + bidPagName)
                    {
                        #region 采购包段初始包
                        EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, item.Attribute("xmlPath") != null ? item.Attribute("xmlPath").Value : null);
                        #endregion
                    }
                    else if (item.Attribute("isMainPackage") != null && item.Attribute("isMainPackage").Value == "2")
                    {
                        #region 替补包 框架1
                        EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, item.Attribute("xmlPath") != null ? item.Attribute("xmlPath").Value : null);
                        #endregion
                    }
                    else if (item.Attribute("isMainPackage") != null && item.Attribute("isMainPackage").Value == "3")
                    {
                        #region 参与评审投标人
                        EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, item.Attribute("xmlPath") != null ? item.Attribute("xmlPath").Value : null);
                        #endregion
                    }
                    else if (item.Attribute("isMainPackage") != null && item.Attribute("isMainPackage").Value == "4")
                    {
                        #region 参与评审投标人2
                        EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, item.Attribute("xmlPath") != null ? item.Attribute("xmlPath").Value : null);
                        #endregion
                    }

                }
            }

            #endregion

            #region 错误显示


            // 设置只读属性
            StaticObj.DiabledWordFields.Clear();
            // Both shared collections are emptied before rebuilding, so fields from a previously
            // loaded file are not left read-only or editable.
            StaticObj.SyncCanEditWordFieldDict.Clear();

            // 投标人项目参数同步只读
            foreach (ProjectNumberInfo prjInfo in bidderFile.ProjectInfoList)
            {
                // Project entries are matched to validation entries by Id. Entries with no match,
                // or whose match has no WordFieldName, are skipped.
                ValidateInfo validateInfo = bidderFile.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                if (validateInfo != null && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                {
                    // A synced field is locked when it holds a value and editing after sync is not
                    // allowed. Otherwise it is enabled and its default is recorded as editable.
                    // IsEnabled is a string, so the literals "true" and "false" are stored.
                    if (prjInfo.IsSync)
                    {
                        if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                        {
                            validateInfo.IsEnabled = "false";
                            StaticObj.DiabledWordFields.Add(validateInfo.WordFieldName);
                        }
                        else
                        {
                            validateInfo.IsEnabled = "true";
                            StaticObj.SyncCanEditWordFieldDict.Add(validateInfo.WordFieldName, prjInfo.DefaultValue);
                        }
                    }
                    else if (validateInfo.IsHtField && validateInfo.IsEnabled == "false")
                    {
                        // A field that is not synced goes into the read-only set only when it is
                        // an IsHtField entry already marked "false".
                        StaticObj.DiabledWordFields.Add(validateInfo.WordFieldName);
                    }                 
                    else if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue)
                        && validateInfo.IsCheckBox != "true" 
                        && validateInfo.Type != ValueTypeConstants.ValueType_YeTou 
                        && validateInfo.Type != Constants.TipType
                        && validateInfo.Type != Constants.SpecCharType
                        && validateInfo.WordFieldName != null)
                    {
                        // Any other field that is not synced and has a non-blank default is
                        // recorded with that default, unless it is a checkbox or of the YeTou, tip
                        // or special-character types. Its IsEnabled value is left as it is.
                        StaticObj.SyncCanEditWordFieldDict.Add(validateInfo.WordFieldName, prjInfo.DefaultValue);
                    }
                }
            }
            #endregion

            #region 投标人文件对应的项目参数信息，具有可见性
            // Visibility is computed over the file's own project list; ReadProjectDataFormFile
            // makes the same call on imported values.
            ProjectInfoManager.SetProjectInfoVisible(bidderFile, bidderFile.ProjectInfoList);
            #endregion

            #region 添加评审类型节点

            // The path is built by string concatenation, so BaseDir must end with a directory
            // separator. The in-memory config overwrites the file on disk.
            string bidderFileConfigPath = bidderFile.BaseDir + @"ConfigFiles\BidderFileConfig.xml";
            bidderFile.XElementConfig.Save(bidderFileConfigPath);

            #endregion

            // Change flags are reset last, so values set during loading are not treated as user
            // edits. The save methods filter on IsValueChange when deciding what to save.
            foreach (var item in bidderFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
        }

        #endregion

        #region 项目信息重用
        /// <summary>
        /// Lets the user pick a packaged file and returns the project values and table rows it
        /// holds, filtered for reuse in the current file. Returns false on cancel, a missing file,
        /// a failed unzip, or a file that is not of the 中标版 type. In those cases the outputs stay
        /// empty collections, and errorMsg is set only for the type check.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            // The build targets are local; only the filtered results are copied into the out
            // parameters.
            var prjNumerInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var pTables = new ThreadSafeObservableCollection<ProjectTable>();
            var pValidList = new ThreadSafeObservableCollection<ValidateInfo>();
            var pSelectList = new ThreadSafeObservableCollection<SelectInfo>();

            var openFileDialog = new System.Windows.Forms.OpenFileDialog
            {
                Filter = "编制文件（*.zip、*.trj2)|*.zip;*.trj2"
            };
            // Uses the WinForms dialog, and the filter admits only .zip and .trj2 files.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var cloneTables = new List<TableValidate>();

                string fileName = openFileDialog.FileName;
                if (File.Exists(fileName))
                {
                    string fileExt = Path.GetExtension(fileName).ToLower();
                    string zhongBiaoPath = "";
                    string xinanPath = "";
                    string filepath = "";
                    // Each call extracts into a new folder under the temp path, named after the
                    // stem of a random file name. For example, "abcd1234.xyz" gives the folder
                    // "abcd1234".
                    string tempDir = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());

                    if (ZipHelper.UnZipFiles(fileName, tempDir, false, ""))
                    {
                        bool isZhongBiao = false;
                        // A .zip counts as 中标版 only if others\bid_empty.trj2 exists and its root
                        // TemplateFileType attribute equals that enum name. The && keeps
                        // XDocument.Load from running on a missing file.
                        if (fileExt == ".zip")
                        {
                            filepath = tempDir + @"\others\bid_empty.trj2";
                            isZhongBiao = File.Exists(filepath) && (XmlHelper.GetXmlAttributeValue(XDocument.Load(filepath).Root, "TemplateFileType") == TemplateFileType.中标版.ToString());
                            xinanPath = tempDir + @"\others\TemplateConfig.xml";
                        }
                        else if (fileExt == ".trj2")
                        {
                            // A .trj2 file is accepted as 中标版 without a check. The comparison
                            // document is the first .trj3 file under others\Tender, matched
                            // case-insensitively, or null if there is none.
                            isZhongBiao = true;
                            zhongBiaoPath = Directory.GetFiles(tempDir + @"\others\Tender").Where(x => x.ToLower().EndsWith(".trj3")).FirstOrDefault();
                        }


                        if (!isZhongBiao)
                        {
                            errorMsg = "请选择中标版文件！";
                            return false;
                        }

                        if (isZhongBiao)
                        {
                            // After config_bidder.xml is prepared, its copy under the
                            // application's Template folder is the document that project info and
                            // tables are built from.
                            ConfigInfoManager.PrepareFileTemplateFile("config_bidder.xml");
                            filepath = AppDomain.CurrentDomain.BaseDirectory + @"Template\config_bidder.xml";
                        }
                        if (!string.IsNullOrEmpty(filepath))
                        {
                            //投标人文件Doc
                            XDocument document = ProjectReuseManager.ProjectInfosBuild(prjNumerInfos, pValidList, filepath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                            // ProjectInfosBuild returns the built document, which
                            // ProjectTablesBuild and the select-list query below both read.
                            ProjectReuseManager.ProjectTablesBuild(pTables, pValidList, cloneTables, document);

                            // Values come either from the .trj3 document or, for .zip input, from
                            // TemplateConfig.xml. With neither path set, only the template
                            // structure is kept, and the value filter below then removes the empty
                            // entries.
                            if (!string.IsNullOrEmpty(zhongBiaoPath))
                            {
                                //招标文件配置Doc
                                XDocument zbDocument = XDocument.Load(zhongBiaoPath);
                                ProjectReuseManager.ProjectInfoCmpt(prjNumerInfos, pValidList, zbDocument);
                                ProjectReuseManager.ProjectTableFieldCmpt(pTables, zbDocument, true);
                            }
                            else if (!string.IsNullOrEmpty(xinanPath))
                            {
                                ProjectInfoManager.GetAllModel(xinanPath, prjNumerInfos);
                                ProjectInfoManager.GetProjectTableList(xinanPath, pTables);
                            }

                            //获取投标人文件配置Doc的下拉项，并更新投标文件对应项
                            List<XElement> selectListElements = document.XPathSelectElements("//PropertyInfos//SelectList//SelectInfo").ToList();
                            // Select options from the template's PropertyInfos are applied only
                            // when at least one SelectInfo is found; the descendant axes match
                            // those elements at any depth.
                            if (selectListElements != null && selectListElements.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(pSelectList, selectListElements);
                            }

                            if (isZhongBiao)
                            {
                                // Only entries that hold a value are offered for reuse, and the
                                // error display of each one is cleared.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjNumerInfos.Where(x => !string.IsNullOrEmpty(x.Value)).ToList());
                                foreach (ProjectNumberInfo prjInfo in prjInfos)
                                {
                                    //项目参数清空错误显示
                                    ProjectReuseManager.FormatProjectInfoValue(prjInfo);
                                }

                                // Tables without rows are dropped. Every kept row is preselected
                                // and linked back to its table, and the error display of each cell
                                // is cleared.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(pTables.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());
                                foreach (ProjectTable t in tables)
                                {
                                    t.IsShowSelect = true;
                                    foreach (ProjectSpecializedRowInfo r in t.TabRows)
                                    {
                                        r.IsSelected = true;
                                        r.PrjTable = t;
                                        foreach (ProjectSpecializedInfo field in r.TabRows.Values)
                                        {
                                            //表格清空错误显示
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(field);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //投标人文件Doc
                                //映射表格名称字段--->设置投标文件的TabName，当前投标文件文档结构
                                string templatePath = AppDomain.CurrentDomain.BaseDirectory + @"\Template\Rules\welvovio\bidder\config_bidder.xml";
                                if (File.Exists(templatePath))  /*20160520投标文件版本升级 ++ */
                                {
                                    #region 映射字典

                                    Dictionary<string, string> dicSameWords = ProjectReuseManager.GetSameWordFieldName(prjInfos, prjNumerInfos, templatePath);

                                    ThreadSafeObservableCollection<ProjectTable> cloneNewPrjTableList = new ThreadSafeObservableCollection<ProjectTable>(
                                        JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (ProjectTable table in cloneNewPrjTableList)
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

                                    #endregion
                                    //  ----  辅助投标文件表格结构及表格数据映射
                                    ProjectReuseManager.ProjectTableMapperDic(tables, pTables, dicSameWords, cloneNewPrjTableList);
                                    /*20160520投标文件版本升级 -- */
                                }
                            }
                        }

                        #region 重用
                        // Fields that are synced and locked in the current file are removed, so
                        // reuse cannot overwrite them. This is the same condition AfterLoad uses
                        // to disable fields, and the match is by WordFieldName.
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(x => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == x.WordFieldName)).ToList());

                        // Visibility of the imported values follows the current file's settings.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);

                        // The extraction folder is removed once everything has been read from it.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(tempDir));
                        #endregion
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region 保存

        /// <summary>
        /// Writes edited project values, tables and evaluation settings into prjFileInfo, and
        /// reports the ids of changed project entries and tables through the out lists.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);

            //项目参数 
            List<string> editProjectNumberIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            editPrjInfoIds.AddRange(editProjectNumberIds);

            // 修改名称后会重新加载模板
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);

            #region 保存招标人及招标代理信息的Word文件
            // Tenderer and agency info is saved only when some entry tagged with either attribute
            // type has a non-empty value that has changed.
            if (projectEditInfo.AllProjectNumberList.Any(x =>
                (!string.IsNullOrEmpty(x.ZbrAttributeType) ||
                !string.IsNullOrEmpty(x.ZbdlAttributeType))
                && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            #endregion

            // Only the word catalogs listed for reload are refreshed in the editor.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            //保存表格
            List<string> newEditTableIds = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(newEditTableIds);
            // editTableIds lists each changed table once, by Id.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());

            //保存评审评分设置信息
            #region 技术分项条目
            string json = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            // Each evaluation list is deep-copied through a JSON round trip, so the file receives
            // new objects, and later edits to the editor's objects do not reach them until the
            // next save.
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(json));
            #endregion
            #region 初审评分因素
            string json1 = JsonHelper.Serialize(projectEditInfo.PrimaryEvaluateInfoList);
            prjFileInfo.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(json1));
            #endregion
            #region 替补包技术分项条目
            string json2 = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(json2));
            #endregion
        }

        /// <summary>
        /// Follows the same save flow for reused project data, with three differences. The template
        /// list reloads only when catalogs need it, no ids are reported, and the primary factors
        /// saved are SwbPrimaryEvaluateInfoList rather than PrimaryEvaluateInfoList.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            //项目参数
            List<string> editProjectNumberIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) ||
                !string.IsNullOrEmpty(x.ZbdlAttributeType))
                && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            // 修改名称后会重新加载模板
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // The template list is reloaded before the editor reloads its catalogs, the same
                // order SaveProjectInfo uses.
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            //保存表格
            SaveProjectTable(prjFileInfo, projectEditInfo);

            //保存技术分项条目
            string json = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(json));

            //保存初评因素信息
            string json1 = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            // Initial factors come from the Swb list, while the technical article lists are copied
            // as in SaveProjectInfo.
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(json1));

            //替补包技术分项条目
            string json2 = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(json2));
        }

        /// <summary>
        /// When specTables is given, it replaces the edit info's full table list as the set of
        /// tables saved.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            var projectTableInfos = specTables ?? projectEditInfo.AllProjectTableList;

            List<string> editTableIds = new List<string>();

            prjFileInfo.SaveEditProjectTable(projectTableInfos);

            return editTableIds;
        }

        #endregion

        #region 升级后操作

        /// <summary>
        /// 版本更新后，导致的特殊问题
        /// 1、补充应答删除无须补充应答$30
        /// 2、技术包没有号，配置xml，PSBZ修改为SWB_PackageNum
        /// 3、修复采购公告替补包技术包没有数据
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // Each block below is gated by comparing the file's must-update number as a decimal
            // against a threshold, and some blocks also require an exact ConfigUpdateVersion
            // string. The blocks are not exclusive. For example, config "2014.24" at must-update
            // 1.3 runs the SWB hiding block, the package reload, the 补充应答 check and the custom-add
            // marking, but not this first block, since 1.3 is not below 1.29.
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.29M)
            {
                // 1
                var prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "补充应答");
                // A non-empty 补充应答 value is replaced with 补充应答或备案, the text AfterLoad compares on
                // the 确定类型 entry to set IsSupplementTender. All Word content is then regenerated.
                if (prjInfo != null && !string.IsNullOrEmpty(prjInfo.Value))
                {
                    prjInfo.Value = "补充应答或备案";
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }

            }

            // For "2014.25" files below 1.39, the SWB package number and name fields are hidden
            // and the PSBZ factor is pointed at TechPackageSort.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "2014.25"
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.39M)
            {
                // 2
                var prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "SWB_PackageNum");
                if (prjInfo != null)
                {
                    prjInfo.IsHide = true;
                }
                prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "SWB_PackageName");
                if (prjInfo != null)
                {
                    prjInfo.IsHide = true;
                }
                var primaryInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.TitleNum == "PSBZ");
                if (primaryInfo != null)
                {
                    primaryInfo.PSBZ = "TechPackageSort";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            // The "2014.24" variant hides the same two fields but remaps two factors:
            // TechPackageNum to SWB_PackageNum and PSBZ to SWB_PackageName.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "2014.24"
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.49M)
            {
                // 2
                var prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "SWB_PackageNum");
                if (prjInfo != null)
                {
                    prjInfo.IsHide = true;
                }
                prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "SWB_PackageName");
                if (prjInfo != null)
                {
                    prjInfo.IsHide = true;
                }
                var primaryInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.TitleNum == "TechPackageNum");
                if (primaryInfo != null)
                {
                    primaryInfo.PSBZ = "SWB_PackageNum";
                }
                primaryInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.TitleNum == "PSBZ");
                if (primaryInfo != null)
                {
                    primaryInfo.PSBZ = "SWB_PackageName";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            // Reloads the evaluation packages with the same isMainPackage rules as AfterLoad. Only
            // the main technical article list and the primary factor list are cleared, and they
            // are cleared even when no BidderFile element exists.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "2014.24"
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.56M)
            {
                // 3
                XElement xEl = prjFileInfo.XElementConfig.Element("BidderFile");
                IEnumerable<XElement> bidpackages = xEl?.Elements("BidPackage");

                //包号
                string packageName = prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == "采购包段名称" || x.WordFieldName == "评标包号").
                    Select(x => x.Value).FirstOrDefault();

                // 先清空数据，以免导入时重复
                prjFileInfo.TechArticlesList.Clear();
                prjFileInfo.PrimaryEvaluateInfoList.Clear();

                if (bidpackages != null)
                {
                    foreach (XElement item in bidpackages)
                    {
                        if (item.Attribute("isMainPackage") != null && item.Attribute("isMainPackage").Value == "1")
                        {
                            #region 主包
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo,
                                item.Attribute("xmlPath") != null ? item.Attribute("xmlPath").Value : null);
                            #endregion
                        }
                        else if (item.Attribute("isMainPackage") != null && item.Attribute("isMainPackage").Value == "0" + packageName)
                        {
                            #region 采购包段初始包
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo,
                                item.Attribute("xmlPath") != null ? item.Attribute("xmlPath").Value : null);
                            #endregion
                        }
                        else if (item.Attribute("isMainPackage") != null && item.Attribute("isMainPackage").Value == "2")
                        {
                            #region 替补包 框架1
                            EvaluateInfoManager.LoadTechEvaluateInfo(prjFileInfo,
                                item.Attribute("xmlPath") != null ? item.Attribute("xmlPath").Value : null);
                            #endregion
                        }
                        else if (item.Attribute("isMainPackage") != null && item.Attribute("isMainPackage").Value == "3")
                        {
                            #region 参与评审投标人
                            EvaluateInfoManager.LoadTechEvaluateInfo(prjFileInfo,
                                item.Attribute("xmlPath") != null ? item.Attribute("xmlPath").Value : null);
                            #endregion
                        }
                        else if (item.Attribute("isMainPackage") != null && item.Attribute("isMainPackage").Value == "4")
                        {
                            #region 参与评审投标人2
                            EvaluateInfoManager.LoadTechEvaluateInfo(prjFileInfo,
                                item.Attribute("xmlPath") != null ? item.Attribute("xmlPath").Value : null);
                            #endregion
                        }
                    }
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            // Regenerates the Word content only when the 补充应答 value contains the seal text in
            // full-width or ASCII parentheses; the value itself is not changed.
            if ((prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "2014.25"
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.4M)
                || (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "2014.24"
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.5M))
            {
                ProjectNumberInfo prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "补充应答");
                if (prjInfo != null)
                {
                    if (prjInfo.Value.Contains("（盖单位章）") || prjInfo.Value.Contains("(盖单位章)"))
                    {
                        ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                    }
                }
            }
            if ((prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "2014.24"
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.6M))
            {
                // Every technical article except the one named 介绍3.2和3.3 is marked as
                // custom-added; ToArray fixes the filtered set before the loop starts.
                foreach (TechReviewArticles item in prjFileInfo.TechArticlesList.Where(x => x.Name != "介绍3.2和3.3").ToArray())
                {
                    item.IsCustomAdd = true;
                }
            }
        }

        #endregion
    }

}
