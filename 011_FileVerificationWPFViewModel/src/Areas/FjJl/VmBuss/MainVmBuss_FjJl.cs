/*
 * Loads, imports, saves and upgrades a bidder file's project data for this area, acting as the
 * business layer behind the main view model. LoadData runs the project info, table and attachment
 * managers in turn, then loadDataSetting. loadDataSetting rebuilds the shared StaticObj
 * collections of locked and default-filled Word fields and writes the config XML to disk.
 * ReadProjectDataFormFile unzips a chosen package into a temp folder and builds project values and
 * tables from the current config. It fills them from the package, then drops empty entries and
 * fields that are locked in the current file. The save methods copy edited values, tables and
 * review lists into the bidder file and refresh Word templates and evaluation settings. UpdateFile
 * decides whether to upgrade and reload a file, and AfterUpdate then applies data fixes chosen by
 * comparing config and current version numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Forms;
using System.IO;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Common.Entities;
using Caliburn.Micro;
using FileVerification.Business.ProjectReuse;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Business.Interface;
using FileVerification.Business.TxFileUpdate.FjJl;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.FjJl;

namespace FileVerification.WPF.ViewModel.Areas.FjJl.VmBuss
{
    /// <summary>
    /// Area-specific override of MainVmBussBase; all its work goes through the static managers and
    /// ProjectFileManager.CurrentBidderFileInfo rather than through fields of its own.
    /// </summary>
    public class MainVmBuss_FjJl : MainVmBussBase
    {
        public MainVmBuss_FjJl(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        { }

        #region override
        /// <summary>
        /// 加载数据
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            // The three loads run before loadDataSetting because it reads ProjectInfoList,
            // ValidateList and the evaluation lists that these loads fill.
            ProjectInfoManager.LoadProjectNumberData(bidderFile);

            ProjectTableManager.LoadProjectTableData(bidderFile);

            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            //加载后页面的数据设定
            loadDataSetting(bidderFile);

            // Only an existing file has saved technical review data to read back; a new file keeps
            // what loadDataSetting set up.
            if (!isNewFile)
            {
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }
        }

        private void loadDataSetting(BidderFileInfo bidderFile)
        {
            // A "Y" value sets IsSupplementTender to true and any other value sets it to false; if
            // the item is absent, the flag keeps its previous value.
            var isZbfjItem = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "再投标");
            if (isZbfjItem != null)
            {
                bidderFile.IsSupplementTender = isZbfjItem.Value == "Y";
            }
            // The default business-check primary evaluation is loaded only when the list is empty,
            // so entries already in the file are not replaced.
            if (bidderFile.PrimaryEvaluateInfoList.Count == 0)
            {
                EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, "busscheck");
            }
            EvaluateInfoManager.DetailEvaluateSpecial(bidderFile.ProjectInfoList, bidderFile.TechArticlesList);

            // Both shared collections are cleared before they are rebuilt, so entries left from a
            // previously opened file do not carry over to the Word editor.
            StaticObj.DiabledWordFields.Clear();
            StaticObj.SyncCanEditWordFieldDict.Clear();

            foreach (var prjInfo in bidderFile.ProjectInfoList)
            {
                // A project item is paired with the validate entry that has the same Id; items
                // without such an entry, or whose entry has no Word field name, are skipped.
                var model = bidderFile.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                if (model != null && !string.IsNullOrEmpty(model.WordFieldName))
                {
                    //带同步字段设定
                    if (prjInfo.IsSync)
                    {
                        // A synced field is locked only when it already holds a value and is not
                        // editable after sync. For example, IsSync with Value "A" and
                        // IsCanEditAfterSync false is disabled, but the same field with an empty
                        // Value stays enabled and registers its default.
                        if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                        {
                            model.IsEnabled = "false";
                            StaticObj.DiabledWordFields.Add(model.WordFieldName);
                        }
                        else
                        {
                            model.IsEnabled = "true";
                            StaticObj.SyncCanEditWordFieldDict.Add(model.WordFieldName, prjInfo.DefaultValue);
                        }
                    }
                    else if (model.IsHtField && model.IsEnabled == "false")
                    {
                        // A contract field that is already disabled stays in the locked list even
                        // though it is not synced.
                        StaticObj.DiabledWordFields.Add(model.WordFieldName);
                    }
                    else if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && model.IsCheckBox != "true" && model.Type != "check" && model.Type != Constants.TipType && model.Type != Constants.SpecCharType)
                    {
                        // Other fields register their default only when it is not blank and the
                        // field is not a checkbox, check, tip or special-character type.
                        StaticObj.SyncCanEditWordFieldDict.Add(model.WordFieldName, prjInfo.DefaultValue);
                    }
                }
            }

            //根据同步设定实现部分字段对应节点隐藏逻辑----只实现勾选同步的字段
            ProjectInfoManager.SetProjectInfoVisible(bidderFile, bidderFile.ProjectInfoList);

            // The config XML is written to BaseDir\config\FvoldConfig.xml after visibility has
            // been applied, so the saved file follows that step.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + @"\config\FvoldConfig.xml");

            // Clearing IsValueChange makes the loaded values a clean baseline; the save methods
            // look at this flag to find real edits.
            foreach (var item in bidderFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
        }

        /// <summary>
        /// Returns true only when a file was picked, unzipped and accepted, with the lists built.
        /// It returns false when the dialog is cancelled, the file is missing or unzipping fails,
        /// and also false with errorMsg set when the package type is not accepted. The out
        /// parameters start as empty collections so callers never receive null.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            var FproPrjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var FproTables = new ThreadSafeObservableCollection<ProjectTable>();
            var validateCols = new ThreadSafeObservableCollection<ValidateInfo>();
            var selList = new ThreadSafeObservableCollection<SelectInfo>(); // 用来存放保存的节点信息源文件
            OpenFileDialog op = new OpenFileDialog();
            op.Filter = "工程建设电子评标辅助系统文件(*.ebi;*.ebd)|*.ebi;*.ebd";
            if (op.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> validate = new List<TableValidate>();
                string filePath = op.FileName;
                if (File.Exists(filePath))
                {
                    var fileExtName = Path.GetExtension(filePath).ToLower();
                    string newFile = "";
                    string newFile2 = "";
                    string oldFile = "";
                    // Extracts into a new temp folder with a random name, so separate imports do
                    // not overwrite each other's files.
                    string decDir = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                    if (ZipHelper.UnZipFiles(filePath, decDir))
                    {
                        var isRightInfo = false;
                        //先判断文件类型，是工程建设项目电子评标文件项目信息文件1414、工程建设项目电子评标文件项目信息文件2023
                        if (fileExtName == ".ebi"|| fileExtName==".ebd")
                        {
                            // For .ebi/.ebd packages, the FileType attribute on the root of
                            // ProgramModel.xml must match GcjsEvaluationInformationFile, and the
                            // values come from prjdata.xml.
                            oldFile = decDir + "\\ProgramModel.xml";
                            isRightInfo = XmlHelper.GetXmlAttributeValue(XDocument.Load(oldFile).Root, "FileType") == TemplateFileType.GcjsEvaluationInformationFile.ToString();
                            newFile2 = decDir + "\\prjdata.xml";
                        }
                        else if (fileExtName == ".ebp")
                        {
                            //从模板文件中拿到配置文件目录，目前是配置文件的压缩包；工程建设项目电子评标文件模板
                            newFile = Directory.GetFiles(decDir + "\\config").Where(x => x.ToLower().EndsWith("config.xml")).FirstOrDefault();
                            // An .ebp package is accepted without a type check; its config is the
                            // first file in its config folder whose name ends in config.xml,
                            // compared in lower case.
                            isRightInfo = true;
                        }
                        if (!isRightInfo)
                        {
                            errorMsg = "暂不支持选择该文件模板！";
                            return false;
                        }
                        else
                        {
                            //将引用文件中的配置文件替换为当前配置文件
                            ConfigInfoManager.PrepareFileTemplateFile("config.zip", "", "");
                            // The current application's FvoldConfig.xml, prepared just before,
                            // defines which fields and tables exist, while the chosen package only
                            // supplies their values.
                            oldFile = AppDomain.CurrentDomain.BaseDirectory + @"config/FvoldConfig.xml";
                            if (!string.IsNullOrEmpty(oldFile))
                            {
                                // ProjectInfosBuild returns the config document that
                                // ProjectTablesBuild and the select list step below also use, so
                                // it must run first.
                                XDocument newXDoc = ProjectReuseManager.ProjectInfosBuild(FproPrjInfos, validateCols, oldFile, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                                ProjectReuseManager.ProjectTablesBuild(FproTables, validateCols, validate, newXDoc);
                                // Only one value source applies: the .ebp config document through
                                // the compare methods, or the .ebi/.ebd prjdata.xml through the
                                // ProjectInfoManager readers.
                                if (!string.IsNullOrEmpty(newFile))
                                {
                                    var xdoc = XDocument.Load(newFile);
                                    ProjectReuseManager.ProjectInfoCmpt(FproPrjInfos, validateCols, xdoc);
                                    ProjectReuseManager.ProjectTableFieldCmpt(FproTables, xdoc, true);
                                }
                                else if (!string.IsNullOrEmpty(newFile2))
                                {
                                    ProjectInfoManager.GetAllModel(newFile2, FproPrjInfos);
                                    ProjectInfoManager.GetProjectTableList(newFile2, FproTables);
                                }

                                //显示在选择列表
                                var nodes = newXDoc.XPathSelectElements("/RootSet/CodeCollection").ToList();
                                // The select list is updated only when the config has
                                // CodeCollection nodes under RootSet.
                                if (nodes != null && nodes.Count > 0)
                                {
                                    ProjectReuseManager.SelectListUpdate(selList, nodes);
                                }

                                // Only items with a non-empty value are offered for import, each
                                // formatted for display.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(FproPrjInfos.Where(p => !string.IsNullOrEmpty(p.Value)).ToList());
                                foreach (var item in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }
                                // Only tables with at least one row are offered. Each row starts
                                // selected and is linked back to its table, and each cell value is
                                // formatted.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(FproTables.Where(p => p.TabRows != null && p.TabRows.Count > 0).ToList());
                                foreach (var table in tables)
                                {
                                    table.IsShowSelect = true;
                                    foreach (var row in table.TabRows)
                                    {
                                        row.IsSelected = true;
                                        row.PrjTable = table;
                                        foreach (var col in row.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(col);
                                        }
                                    }
                                }
                            }
                            //排除当前文件中已同步且同步后不可编辑的字段
                            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(p => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == p.WordFieldName)).ToList());
                            //根据同步设定实现部分字段对应节点隐藏逻辑----只实现勾选同步的字段

                            ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);

                            //文件处理
                            FileHelper.DeleteFileByDirectory(new DirectoryInfo(decDir));
                            // The temp extraction folder is deleted before the success result is
                            // returned.
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        //切换保存---当前无对应页面
        public override void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markName)
        {

        }

        /// <summary>
        /// editPrjInfoIds collects the ids of saved project items plus the description field names
        /// that SaveProjectTable returns; editTableIds holds the distinct ids of changed tables.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            // This runs on the edit info before SaveEditProjectNumberInfo copies the edited values
            // into prjFileInfo.
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);
            var prjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(prjInfoIds);
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
            // Custom fields are those with a ZbrAttributeType or ZbdlAttributeType; they are
            // written out only if at least one has a value and was changed.
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                //自定义字段，需要保存到附件文件夹下
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            // Only the Word catalogs flagged during this save are reloaded in the open Word
            // editor.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            // SaveProjectTable also rewrites the section description fields when their source
            // tables changed, and those field names go into editPrjInfoIds.
            var editTabIds = SaveProjectTable(prjFileInfo, projectEditInfo);
            editPrjInfoIds.AddRange(editTabIds);
            //修改的表格代码
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct().ToList());

            // The JSON round trip gives the bidder file its own copy of the edited review lists,
            // so later changes in the editor's lists do not reach the saved ones.
            var techs = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techs));
            var swbPrimaryEvaluateInfos = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(swbPrimaryEvaluateInfos));

            //重置评审相关模板
            EvaluateInfoManager.DetailEvaluateSpecial(prjFileInfo.ProjectInfoList, prjFileInfo.TechArticlesList);
        }

        /// <summary>
        /// Does the same saving as SaveProjectInfo but returns no ids, and reloads the Word
        /// template list only when some catalog needs reloading.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            //保存工程信息
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            //保存新建自定义字段到当前文件附件
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            //保存表格信息
            SaveProjectTable(prjFileInfo, projectEditInfo);

            //技术评审保存
            var techs = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(techs));
            //商务初步评审
            var swbPrimaryEvaluateInfos = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(swbPrimaryEvaluateInfos));

            //保存完成以后对评审相关设定重新进行明细设定
            EvaluateInfoManager.DetailEvaluateSpecial(prjFileInfo.ProjectInfoList, prjFileInfo.TechArticlesList);
        }

        /// <summary>
        /// Saves specTables when given, otherwise all edited tables. It returns the Word field
        /// names of the section descriptions that were rebuilt.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            var editTables = specTables != null ? specTables : projectEditInfo.AllProjectTableList;
            var editTabIds = new List<string>();
            // The tables are saved before the descriptions are built, because GetZzContent reads
            // prjFileInfo.ProjectTableList and must see the new rows.
            prjFileInfo.SaveEditProjectTable(editTables);

            // When the TableCode1 table changed, its description field is rebuilt with the last
            // argument true; the TableCode2 table below uses false.
            if (editTables.Any(c => c.Code == ZbdlEditInfo.TableCode1 && c.IsValueChange))
            {
                var prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == @"工程投标资格预审标段描述");
                if (prjInfo != null)
                {
                    var content = Env_FjJl.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, ZbdlEditInfo.TableCode1, true);
                    prjInfo.Value = content;
                }
                // The field name is added even when the project item is missing, so callers still
                // treat the description as edited.
                editTabIds.Add(@"工程投标资格预审标段描述");
            }
            if (editTables.Any(c => c.Code == ZbdlEditInfo.TableCode2 && c.IsValueChange))
            {
                var prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == @"工程投标标段描述");
                if (prjInfo != null)
                {
                    var content = Env_FjJl.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, ZbdlEditInfo.TableCode2, false);
                    prjInfo.Value = content;
                }
                editTabIds.Add(@"工程投标标段描述");
            }

            // The returned list holds zero, one or two field names, depending on which of the two
            // table codes changed.
            return editTabIds;
        }

        /// <summary>
        /// Returns true when the file was upgraded and its data reloaded, and false when nothing
        /// was done.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // In a version update the user chooses. On yes, the file is backed up and always
            // upgraded; on no, it is upgraded only when the rule below holds.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                //主要内容升级必然需要复制文件，复制文件到当前版本
                var openFilePath = prjFileInfo.OpenFilePath;
                string currentContent = string.Empty;
                // The Yes/No prompt names the config update version the file will be upgraded to.
                if (MessageBoxService.YesNo("文件版本" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + "中更新了：" + currentContent))
                {
                    //保留老文件
                    File.Copy(openFilePath, Path.GetDirectoryName(openFilePath) + @"\" + Path.GetFileNameWithoutExtension(openFilePath) + "（更新前备份" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(openFilePath), true);
                    //重新加载文件对应信息，覆盖当前文件信息
                    UpgradeOldArchives(prjFileInfo);
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(prjFileInfo);
                    return true;
                }
                else
                {
                    //重新赋值为最新的现有文件
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                    // On no, the file is still upgraded when the version strings are equal but the
                    // config must-update number is higher. For example, both versions equal with
                    // config 2.6 against current 2.56 upgrades, while 2.56 against 2.56 does not.
                    if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion && prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                    {
                        //若版本相同且升级号不同则进行升级  
                        UpgradeOldArchives(prjFileInfo);
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                        EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(prjFileInfo);
                        return true;
                    }
                }
            }
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                //覆盖当前文件信息
                UpgradeOldArchives(prjFileInfo);
                //重新赋值为最新的现有文件
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                // A behind update always upgrades and reloads, without asking.
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(prjFileInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies data fixes after an upgrade. Every check below is separate, so one upgrade can
        /// run several of them in turn.
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // The primary evaluation list is cleared and reloaded first, so the version fixes
            // below act on the freshly loaded entries.
            prjFileInfo.PrimaryEvaluateInfoList.Clear();
            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, "busscheck");
            // Runs only when the config must-update number is exactly 2.52, and then reloads the
            // open Word document.
            if (prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion == 2.52M)
            {
                TxFileUpdate_FjJl.UpdateTx_2_52(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().RoloadCurrentDocument();
            }

            // For config version 3.9.22cf on files whose must-update number is below 2.56, both
            // field names are reset to "N" in both value and default.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "3.9.22cf" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 2.56M)
            {
                //将施工资料相关字段的值重置为N
                foreach (var item in prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == @"设定是否为施工资料" || x.WordFieldName == @"施工资料设置").ToList())
                {
                    item.Value = "N";
                    item.DefaultValue = "N";
                }
                var dataEvaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.PSYS == "dataCheck");
                if (dataEvaluateInfo != null)
                {
                    // With the dataCheck entry removed, the entries with Idx 06 to 09 move up by
                    // one. The new text comes from an int's ToString, so "06" becomes "7" with no
                    // leading zero and cannot match the id list again during the loop.
                    prjFileInfo.PrimaryEvaluateInfoList.Remove(dataEvaluateInfo);
                    var ids = new string[] { "06", "07", "08", "09" };
                    foreach (var ev in prjFileInfo.PrimaryEvaluateInfoList.Where(x => ids.Contains(x.Idx)))
                    {
                        ev.Idx = (Helper.ToInt(ev.Idx) + 1).ToString();
                    }
                }
                //重新加载报价的模板
                var techArticles = EvaluateInfoManager.ReLoadTechEvaluateInfo(prjFileInfo.SelectList, prjFileInfo.XElementConfig, prjFileInfo.ProjectInfoList);
                // The technical review templates are rebuilt from the current selections and
                // config, then the review detail settings and all Word content are refreshed.
                prjFileInfo.TechArticlesList.ResetList(techArticles);
                //重置评审相关模板
                EvaluateInfoManager.DetailEvaluateSpecial(prjFileInfo.ProjectInfoList, prjFileInfo.TechArticlesList);

                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
            // The same template reload is done for config version 3.9.21cf when the must-update
            // number is below 2.6.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "3.9.21cf" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 2.6M)
            {
                //重新加载报价的模板
                var techArticles = EvaluateInfoManager.ReLoadTechEvaluateInfo(prjFileInfo.SelectList, prjFileInfo.XElementConfig, prjFileInfo.ProjectInfoList);
                prjFileInfo.TechArticlesList.ResetList(techArticles);
                //重置评审相关模板
                EvaluateInfoManager.DetailEvaluateSpecial(prjFileInfo.ProjectInfoList, prjFileInfo.TechArticlesList);

                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
            // Runs only when both SortIdxCompare calls return true, and then reloads the review
            // templates the same way as the blocks above.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "", false) && FormatHelper.SortIdxCompare("3.9.20cf", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                //重新加载评审的模板
                var techArticles = EvaluateInfoManager.ReLoadTechEvaluateInfo(prjFileInfo.SelectList, prjFileInfo.XElementConfig, prjFileInfo.ProjectInfoList);
                prjFileInfo.TechArticlesList.ResetList(techArticles);
                //重置评审相关模板
                EvaluateInfoManager.DetailEvaluateSpecial(prjFileInfo.ProjectInfoList, prjFileInfo.TechArticlesList);

                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.9.20cf", false))
            {
                // Sets the review standard text on the primary evaluation entry with Idx "06", if
                // there is one.
                var primaryEvaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(x => x.Idx == "06");
                if (primaryEvaluateInfo != null)
                {
                    primaryEvaluateInfo.PSBZ = "符合投标资格条件要求中要式的相关规定";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.9.19cf", false) && FormatHelper.SortIdxCompare("3.9.20cf", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                //为防止文件为3.9.19cf的时候，复制原word文件，重新覆盖标段名称，给予[/]处理
                if (prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "工程投标标段" && x.Value == "/"))
                {
                    // A "/" section value is cleared, along with ScoreLow on the 标段选择 article and
                    // on its 第一份投标文件 child.
                    var biaoduanItem = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "工程投标标段");
                    if (biaoduanItem != null)
                    {
                        biaoduanItem.Value = "";
                    }
                    var technology = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Name == "标段选择");
                    if (technology != null)
                    {
                        technology.ScoreLow = "";
                        var child = technology.Children.FirstOrDefault(x => x.Name == "第一份投标文件");
                        if (child != null)
                        {
                            child.ScoreLow = "";
                        }
                    }
                }
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
            // For files at current version 3.9.20cf with a must-update number below 2.68, the same
            // "/" value is cleared, but only the parent article's ScoreLow is reset.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "3.9.20cf" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 2.68M)
            {
                if (prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "工程投标标段" && x.Value == "/"))
                {
                    var biaoduanItem = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "工程投标标段");
                    if (biaoduanItem != null)
                    {
                        biaoduanItem.Value = "";
                    }
                    var technology = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Name == "标段选择");
                    if (technology != null)
                    {
                        technology.ScoreLow = "";
                    }
                }
                // All Word content is refreshed whether or not a "/" value was found.
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
        }
        #endregion
    }
}
