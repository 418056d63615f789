/*
 * Supplies the PelterixZgys-area business steps that the main view model runs on a bidder file.
 * These steps decide and perform template upgrades, load project data and Word-field edit rules
 * after a file opens, import project codes and tables from another packaged file, save edited
 * project info and tables, and patch evaluation articles after an upgrade. Every method reads or
 * writes a BidderFileInfo whose ProjectInfoList, ValidateList, ProjectTableList and evaluation
 * lists are shared between these steps. Some methods also rebuild the static StaticObj word-field
 * collections or ask the WordEditViewModel to reload Word content. Both save paths end in
 * SaveProjectTable, which stores the edited tables first and only then recomputes the project-code
 * values that are derived from those tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Common.Enums;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.PelterixZgys;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Interface;
using Caliburn.Micro;
using Newtonsoft.Json;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.PelterixZgys.VmBuss
{
    /// <summary>
    /// Area-specific subclass of MainVmBussBase with no fields of its own; the constructor hands
    /// both services to the base, and the upgrade prompt in UpdateFile uses the MessageBoxService
    /// it exposes.
    /// </summary>
    public class MainVmBuss_PelterixZgys : MainVmBussBase
    {
        #region ctor
        public MainVmBuss_PelterixZgys(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }
        #endregion

        #region Project

        /// <summary>
        /// Returns true only when an upgrade branch ran UpgradeOldArchives followed by
        /// ReadTenderData. VersionUpdate first asks the user, and BehindUpdate upgrades without
        /// asking. A declined VersionUpdate can still be upgraded by the version check further
        /// down. Any other UpdateType returns false without touching the file.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                #region 插件升级

                var filePath = prjFileInfo.OpenFilePath;
                var upDateContent = string.Empty;

                // The question shows ConfigUpdateVersion and warns that some data may be lost;
                // answering yes takes the backup-and-upgrade path and returns true.
                if (MessageBoxService.YesNo(
                    "当前文件版本：" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion +
                    "。 可更新为最新版本！\r\n更新可能丢失部分数据！\r\n是否现在就更新？\r\n" +
                    upDateContent))
                {
                    //备份原始文件(修改备份文件路径）
                    File.Copy(filePath,
                        Path.GetDirectoryName(filePath) + "\\" + Path.GetFileNameWithoutExtension(filePath)
                        + "_备份" + DateTime.Now.ToString("-yyyyMMdd")
                        + Path.GetExtension(filePath), true);

                    // Runs only after the backup copy exists. The copy sits next to the original,
                    // named as the file name plus _备份, a dash and today's yyyyMMdd date, then the
                    // original extension; for example, plan.eb5 gets a sibling
                    // plan_备份-yyyyMMdd.eb5. Because overwrite is true, a second upgrade on the
                    // same day replaces that day's backup.
                    UpgradeOldArchives(prjFileInfo, false);

                    //复制旧文档项目信息
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);

                    // The same pair, UpgradeOldArchives and then ReadTenderData on the same
                    // prjFileInfo, is used by all three upgrading branches of this method.
                    return true;
                }
                ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion &&

                    prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                {
                    UpgradeOldArchives(prjFileInfo, false);

                    //复制旧文档项目信息
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);

                    return true;
                }

                #endregion 插件升级
            }
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                #region 更新模板

                // A behind update upgrades without prompting and makes no backup copy.
                UpgradeOldArchives(prjFileInfo, false);

                //复制旧文档项目信息
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);

                return true;

                #endregion 更新模板
            }

            // Reached for a declined VersionUpdate that needs no forced upgrade, and for any
            // UpdateType other than the two handled above.
            return false;
        }

        /// <summary>
        /// Loads project codes, tables and attachments in that order. It then runs
        /// LoadSupplementInfo, which works on the same bidderFile's ProjectInfoList and
        /// ValidateList. Only a file that is not new also loads the technical evaluation info from
        /// its data XML.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            //load项目代码
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            //load项目表格
            ProjectTableManager.LoadProjectTableData(bidderFile);
            //load项目附件列表
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            LoadSupplementInfo(bidderFile);

            //load项目配置文件
            if (!isNewFile)
            {
                // A new file skips this load, so its evaluation info comes only from the Evaluates
                // section handled in LoadSupplementInfo.
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }
        }

        /// <summary>
        /// 加载补充文件标记信息
        /// </summary>
        private void LoadSupplementInfo(BidderFileInfo bidderFile)
        {
            // Finds the supplement-tender marker by name. If it is missing, IsSupplementTender
            // keeps whatever value it already had. If it is present, any value other than
            // StrIsSupplementTenderY sets the flag to false.
            var data = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == Resources.StrIsSupplementTenderProjectCode);
            if (data != null)
            {
                bidderFile.IsSupplementTender = data.Value == Resources.StrIsSupplementTenderY;
            }

            //同步到word中
            StaticObj.DiabledWordFields.Clear();
            // Both collections are static, so they are emptied here before being rebuilt for this
            // file. DiabledWordFields collects Word field names to lock, and
            // SyncCanEditWordFieldDict pairs an editable field name with its default value.
            StaticObj.SyncCanEditWordFieldDict.Clear();
            // Only project infos whose ValidateList entry has the same Id and a non-empty
            // WordFieldName take part; all others leave both static collections untouched.
            foreach (var prjInfo in bidderFile.ProjectInfoList)
            {
                var validInfo = bidderFile.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                if (validInfo != null && !string.IsNullOrEmpty(validInfo.WordFieldName))
                {
                    // For a synced info, a filled value that may not be edited after sync disables
                    // the field (IsEnabled set to StrNo). Otherwise, for example an empty value or
                    // IsCanEditAfterSync true, the field stays enabled and its DefaultValue is
                    // recorded.
                    if (prjInfo.IsSync)
                    {
                        if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                        {
                            validInfo.IsEnabled = Resources.StrNo;
                            StaticObj.DiabledWordFields.Add(validInfo.WordFieldName);
                        }
                        else
                        {
                            validInfo.IsEnabled = Resources.StrYes;
                            StaticObj.SyncCanEditWordFieldDict.Add(validInfo.WordFieldName, prjInfo.DefaultValue);
                        }
                    }
                    else
                    {
                        // For an unsynced info, a field that is both IsHtField and already
                        // disabled by the literal 否 is locked. Otherwise a non-blank default is
                        // recorded only for plain fields, never for checkboxes, areas, tip types
                        // or special-character types.
                        if (validInfo.IsHtField && validInfo.IsEnabled == "否")
                        {
                            StaticObj.DiabledWordFields.Add(validInfo.WordFieldName);
                        }
                        else if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue) && validInfo.IsCheckBox != Resources.StrYes && validInfo.Type != Resources.StrArea &&
                            validInfo.Type != Constants.TipType && validInfo.Type != Constants.SpecCharType)
                        {
                            StaticObj.SyncCanEditWordFieldDict.Add(validInfo.WordFieldName, prjInfo.DefaultValue);
                        }
                    }
                }
            }

            // Visibility is applied to the whole ProjectInfoList before XElementConfig is written
            // out, overwriting Config.xml under BaseDir.
            ProjectInfoManager.SetProjectInfoVisible(bidderFile, bidderFile.ProjectInfoList);
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + "\\Config.xml");

            //设置项目代码值没有修改的状态
            foreach (var prjInfo in bidderFile.ProjectInfoList)
            {
                // Clearing IsValueChange right after loading means a later save sees only changes
                // made after this point; both save methods below filter on this flag.
                prjInfo.IsValueChange = false;
            }

            //加载评审相关信息
            var evaluateNode = bidderFile.XElementConfig.Element("Evaluates");
            // The null-conditional covers a config with no Evaluates element. In that case all
            // evaluation lists are left exactly as they were.
            var evaluates = evaluateNode?.Elements("Evaluate");
            if (evaluates != null)
            {
                //清空
                bidderFile.TechArticlesList.Clear();
                // The four evaluation lists are cleared only when an Evaluates element exists, and
                // they are then refilled one Evaluate node at a time.
                bidderFile.TechArticlesListSwb.Clear();
                bidderFile.PrimaryEvaluateInfoList.Clear();
                bidderFile.SwbPrimaryEvaluateInfoList.Clear();

                foreach (var node in evaluates)
                {
                    var type = XmlHelper.GetXmlAttributeValue(node, "Type");
                    // Each Evaluate node is dispatched by its Type attribute, and its Id attribute
                    // is passed to the matching loader. Nodes of any other type are skipped.
                    switch (type)
                    {
                        case Constants.PrimaryEvaluateType:
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(node, "Id"));
                            break;
                        case Constants.TechnicalEvaluateType:
                            EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(node, "Id"));
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user pick another packaged file and unzips it into a fresh temp folder. The
        /// file's extension, and for .eb5 or .eb6 the TemplateType in its Config.xml, decide
        /// whether it is treated as a project or a package. The method then builds infos and tables
        /// from the matching template mapping, fills them from the old file's XML, and returns
        /// filtered copies. It returns false on cancel, a missing file, a failed unzip or an
        /// unrecognised type; errorMsg is set only in the last case.
        /// </summary>
        public override bool ReadProjectDataFormFile(
            out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos,
            out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            // Every out parameter is assigned first, so every return path, including a cancelled
            // dialog, hands back empty collections and an empty message.
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            // Working collections that the ProjectReuseManager calls fill; only filtered or mapped
            // results reach the out parameters.
            var prjInfoBind = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var tableBind = new ThreadSafeObservableCollection<ProjectTable>();
            var listVal = new ThreadSafeObservableCollection<ValidateInfo>();
            var selectList = new ThreadSafeObservableCollection<SelectInfo>();

            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Filter = "终止合同引用文件（*.eb5;*.eb4;*.zip）|*.eb5;*.eb4;*.zip"
            };

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                List<TableValidate> tableValidateList = new List<TableValidate>();
                //文件路径
                string filePath = openFileDialog.FileName;

                if (File.Exists(filePath))
                {
                    string fileExtension = Path.GetExtension(filePath).ToLower();
                    string tempPrjFilePath = "";
                    string outPutPath = "";
                    string prjConfigPath = "";

                    //创建临时路径存放文件解压
                    string tempPath = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                    // The temp folder is the system temp path plus a random file name with its
                    // extension removed; for example, a random name abcd1234.xyz gives the folder
                    // abcd1234. A false result from the unzip skips everything below and returns
                    // false.
                    if (ZipHelper.UnZipFiles(filePath, tempPath))
                    {
                        bool isProject = false;
                        bool isPackage = false;

                        switch (fileExtension)//根据后缀（及配置中的模板类型）区分工程文件与分包文件
                        {
                            // For .eb5 and .eb6, the TemplateType on the unzipped Config.xml root
                            // decides the type: PelterixZgys means a project, PelterixZgysFb means
                            // a package, and any other value means neither. Data for these files
                            // is later read from OutputPath.xml.
                            case ".eb5":
                            case ".eb6":
                                prjConfigPath = tempPath + @"\Config.xml";
                                string templateType = XmlHelper.GetXmlAttributeValue(XDocument.Load(prjConfigPath).Root, "TemplateType");
                                isProject = templateType == TemplateFileType.PelterixZgys.ToString();
                                isPackage = templateType == TemplateFileType.PelterixZgysFb.ToString();
                                outPutPath = tempPath + @"\OutputPath.xml";
                                break;

                            case ".eb4":
                                isProject = true;
                                // An .eb4 file is always a project. Its data file is the first
                                // file under the prj folder whose lower-cased name ends with
                                // PrjFileExt, and it is null when no file matches.
                                tempPrjFilePath = Directory.GetFiles(tempPath + "\\prj").FirstOrDefault(s => s.ToLower().EndsWith(ConstFileNameExtension.PrjFileExt));
                                break;

                            case ".zip":

                                isPackage = true;
                                // A .zip file is always a package, read from the first file under
                                // the pkg folder ending with PkgFileExt.
                                tempPrjFilePath = Directory.GetFiles(tempPath + "\\pkg").FirstOrDefault(s => s.ToLower().EndsWith(ConstFileNameExtension.PkgFileExt));

                                break;
                        }

                        // Neither flag is set for .eb5 or .eb6 with another TemplateType, or for
                        // an extension that the switch does not list.
                        if (!isProject && !isPackage)
                        {
                            errorMsg = "选择的文件格式不符合要求，请选择.eb5格式文件！";

                            return false;
                        }

                        string targetTemplateFilePath = "";
                        // Projects and packages use different template files and template
                        // directories, and both directories are resolved under the application
                        // base directory.
                        if (isProject)
                        {
                            ConfigInfoManager.PrepareFileTemplateFile(Constants.TemplateFilePelterix);
                            targetTemplateFilePath = AppDomain.CurrentDomain.BaseDirectory + Constants.TemplateFileDirectoryPelterix;
                        }
                        else if (isPackage)
                        {
                            ConfigInfoManager.PrepareFileTemplateFile(Constants.TemplateFilePelterixFb);
                            targetTemplateFilePath = AppDomain.CurrentDomain.BaseDirectory + Constants.TemplateFileDirectory;
                        }

                        if (!string.IsNullOrEmpty(targetTemplateFilePath))
                        {
                            // The mapping document is built from the chosen template and the open
                            // file's BaseDir. Along the way it fills prjInfoBind and listVal, and
                            // ProjectTablesBuild then builds tableBind from the same mapping.
                            XDocument mapperDocument = ProjectReuseManager
                                .ProjectInfosBuild(prjInfoBind, listVal, targetTemplateFilePath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);

                            ProjectReuseManager.ProjectTablesBuild(tableBind, listVal, tableValidateList, mapperDocument);

                            // An .eb4 or .zip source has tempPrjFilePath and is merged from the
                            // old XML by the compatibility calls. An .eb5 or .eb6 source has only
                            // outPutPath and is read from OutputPath.xml. An .eb4 or .zip file
                            // with no matching data file runs neither branch.
                            if (!string.IsNullOrEmpty(tempPrjFilePath))
                            {
                                XDocument oldPrjFileDocument = XDocument.Load(tempPrjFilePath);

                                ProjectReuseManager.ProjectInfoCmpt(prjInfoBind, listVal, oldPrjFileDocument);
                                ProjectReuseManager.ProjectTableFieldCmpt(tableBind, oldPrjFileDocument, true);
                            }
                            else if (!string.IsNullOrEmpty(outPutPath))
                            {
                                ProjectInfoManager.GetAllModel(outPutPath, prjInfoBind);//获取项目代码信息
                                ProjectInfoManager.GetProjectTableList(outPutPath, tableBind);//获取表格模型
                            }

                            // XPathSelectElements returns an empty sequence rather than null when
                            // nothing matches, so the Count check is what skips SelectListUpdate.
                            var allMapperNode = mapperDocument.XPathSelectElements("//PrjReqMapper/PrjInfoMappers/PrjInfoMapper/PrjInfoMapper")?.ToList();
                            if (allMapperNode != null && allMapperNode.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectList, allMapperNode);
                            }

                            // A package keeps only infos with a value and tables with at least one
                            // row. Each kept value is formatted, and every row is preselected and
                            // given a back-reference to its table.
                            if (isPackage)
                            {
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfoBind.Where(o => !string.IsNullOrEmpty(o.Value)).ToList());
                                foreach (var item in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }

                                tables = new ThreadSafeObservableCollection<ProjectTable>(tableBind.Where(o => o.TabRows != null && o.TabRows.Count > 0).ToList());

                                foreach (var item in tables)
                                {
                                    item.IsShowSelect = true;
                                    foreach (var tabRow in item.TabRows)
                                    {
                                        tabRow.IsSelected = true;
                                        tabRow.PrjTable = item;
                                        foreach (var spRow in tabRow.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(spRow);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                #region 加载对应关系

                                // A project maps its data onto the open file's own table layout.
                                // That layout is a JSON round-trip copy of ProjectTableList with
                                // every row removed, so filling the copy leaves the open file's
                                // tables unchanged.
                                string typeFile = AppDomain.CurrentDomain.BaseDirectory + Constants.ProjectCompositeFile;

                                // Without the composite mapping file, prjInfos and tables stay the
                                // empty collections created at the start, and the method still
                                // returns true.
                                if (File.Exists(typeFile))
                                {
                                    var propertyDic = ProjectReuseManager.GetSameWordFieldName(prjInfos, prjInfoBind, typeFile);

                                    var tableTemp = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (var item in tableTemp)
                                    {
                                        if (item.TabRows != null)
                                        {
                                            // Rows are cleared or created so that every copied
                                            // table starts with an empty, non-null row collection
                                            // before mapping.
                                            item.TabRows.Clear();
                                        }
                                        else
                                        {
                                            item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }

                                    ProjectReuseManager.ProjectTableMapperDic(tables, tableBind, propertyDic, tableTemp);
                                }

                                #endregion 加载对应关系
                            }
                        }

                        // For both types, this drops infos whose WordFieldName belongs to a synced
                        // info of the open file that may not be edited after sync. This matches
                        // the IsSync and IsCanEditAfterSync test in LoadSupplementInfo, without
                        // its non-empty value check.
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(o => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(p => p.IsSync && !p.IsCanEditAfterSync && p.WordFieldName == o.WordFieldName)).ToList());
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);

                        // Removes the unzipped temp folder before reporting success.
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(tempPath));
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Stores specTables, or all edited tables when specTables is null. Then, for each of seven
        /// table codes whose table changed, it recomputes the linked project info from
        /// ProjectTableList through GetZzContent and marks it unchanged. It returns the linked Word
        /// field names, and each name is added even when the info is not found.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo,
            IList<ProjectTable> specTables = null)
        {
            var updateTables = specTables ?? projectEditInfo.AllProjectTableList;
            List<string> retNeedReLoadWordIds = new List<string>();

            prjFileInfo.SaveEditProjectTable(updateTables);

            // G304 also drives QDLX726: a non-empty computed text sets it to 是 and an empty one to
            // 否. For example, clearing the G304 table leaves QDLX563 empty and QDLX726 at 否.
            if (updateTables.Any(p => p.Code == "G304" && p.IsValueChange))
            {
                var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "QDLX563");//施工总承包工程范围
                var pro_QDLX726 = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "QDLX726");//选择施工总承包工程范围
                if (projectInfo != null)
                {
                    var val = EnvironmentUtil.BaseEnv.Areas.PelterixZgys.Env_PelterixZgys.GetZzContent(prjFileInfo,
                            prjFileInfo.ProjectTableList,
                            "G304", true, true, false, false);
                    projectInfo.Value = val;
                    // The computed value is marked unchanged, so it is not counted as an edit of
                    // that project info.
                    projectInfo.IsValueChange = false;
                    if (!string.IsNullOrEmpty(val))
                    {
                        pro_QDLX726.Value = "是";
                    }
                    else
                    {
                        pro_QDLX726.Value = "否";
                    }
                }
                retNeedReLoadWordIds.Add("QDLX563");//QDLX563
            }

            if (updateTables.Any(p => p.Code == "G301" && p.IsValueChange))
            {
                var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "QDLX9292");//招标范围
                if (projectInfo != null)
                {
                    // Apart from the table code, the calls differ only in their four trailing
                    // booleans; G301 passes true, false, true, false, while G305 below passes
                    // true, false, false, true.
                    var val = EnvironmentUtil.BaseEnv.Areas.PelterixZgys.Env_PelterixZgys.GetZzContent(prjFileInfo,
                            prjFileInfo.ProjectTableList,
                            "G301", true, false, true, false);
                    projectInfo.Value = val;
                    projectInfo.IsValueChange = false;
                }
                retNeedReLoadWordIds.Add("QDLX9292");//QDLX9292
            }

            if (updateTables.Any(p => p.Code == "G305" && p.IsValueChange))
            {
                var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "QDLX9291");//分包范围
                if (projectInfo != null)
                {
                    var val = EnvironmentUtil.BaseEnv.Areas.PelterixZgys.Env_PelterixZgys.GetZzContent(prjFileInfo,
                            prjFileInfo.ProjectTableList,
                            "G305", true, false, false, true);
                    projectInfo.Value = val;
                    projectInfo.IsValueChange = false;
                }
                retNeedReLoadWordIds.Add("QDLX9291");//QDLX9291
            }

            if (updateTables.Any(p => p.Code == "G306" && p.IsValueChange))
            {
                var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "QDLX8645");//分包范围-古建筑
                if (projectInfo != null)
                {
                    var val = EnvironmentUtil.BaseEnv.Areas.PelterixZgys.Env_PelterixZgys.GetZzContent(prjFileInfo,
                            prjFileInfo.ProjectTableList,
                            "G306", false, true, false, false);
                    projectInfo.Value = val;
                    projectInfo.IsValueChange = false;
                }
                retNeedReLoadWordIds.Add("QDLX8645");//QDLX8645
            }

            if (updateTables.Any(p => p.Code == "G308" && p.IsValueChange))
            {
                var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "QDLX8628");
                if (projectInfo != null)
                {
                    var val = EnvironmentUtil.BaseEnv.Areas.PelterixZgys.Env_PelterixZgys.GetZzContent(prjFileInfo,
                            prjFileInfo.ProjectTableList,
                            "G308", false, true, false, false);
                    projectInfo.Value = val;
                    projectInfo.IsValueChange = false;

                }
                retNeedReLoadWordIds.Add("QDLX8628");//QDLX8628
            }

            if (updateTables.Any(p => p.Code == "G309" && p.IsValueChange))
            {
                var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "QDLX8400");
                if (projectInfo != null)
                {
                    var val = EnvironmentUtil.BaseEnv.Areas.PelterixZgys.Env_PelterixZgys.GetZzContent(prjFileInfo,
                            prjFileInfo.ProjectTableList,
                            "G309", false, false, true, false);
                    projectInfo.Value = val;
                    projectInfo.IsValueChange = false;

                }
                retNeedReLoadWordIds.Add("QDLX8400");//QDLX8400
            }

            if (updateTables.Any(p => p.Code == "G316" && p.IsValueChange))
            {
                var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "QDLX8510");
                if (projectInfo != null)
                {
                    var val = EnvironmentUtil.BaseEnv.Areas.PelterixZgys.Env_PelterixZgys.GetZzContent(prjFileInfo,
                            prjFileInfo.ProjectTableList,
                            "G316", false, false, false, true);
                    projectInfo.Value = val;
                    projectInfo.IsValueChange = false;
                }
                retNeedReLoadWordIds.Add("QDLX8510");//QDLX8510
            }

            return retNeedReLoadWordIds;
        }

        /// <summary>
        /// 保存项目信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="editPrjInfoIds"></param>
        /// <param name="editTableIds"></param>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo,
            out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            // Both out lists start empty. editPrjInfoIds gets the ids returned by
            // SaveEditProjectNumberInfo plus the Word field names from SaveProjectTable, and
            // editTableIds gets the distinct ids of changed tables.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            // Runs on the edit model before its numbers are copied into prjFileInfo, and the
            // NeedReloadWordCatalogIds check below follows it.
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);
            var retIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(retIds);

            #region 选了资信评估备选的公司, 若发现保存到的信息为空.则同时强制重置

            // Here the Word template list is always reloaded. SaveProjectReuseInfo reloads it only
            // when catalog ids are pending.
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
            // A changed, non-empty value on any info with a ZbrAttributeType or ZbdlAttributeType
            // triggers a single SaveZbrAndZbdlInfo for the whole file, however many such infos
            // changed.
            if (projectEditInfo.AllProjectNumberList.Any(v => (!string.IsNullOrEmpty(v.ZbrAttributeType) || !string.IsNullOrEmpty(v.ZbdlAttributeType)) && !string.IsNullOrEmpty(v.Value) && v.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                // Only the listed catalogs are reloaded in the Word editor view model.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            #endregion

            // Runs after SaveEditProjectNumberInfo, so the table-derived values it sets on
            // prjFileInfo.ProjectInfoList are the last ones written for those fields.
            var retNeedReLoadWordIds = SaveProjectTable(prjFileInfo, projectEditInfo);

            editPrjInfoIds.AddRange(retNeedReLoadWordIds);

            editTableIds.AddRange(
                projectEditInfo.AllProjectTableList.Where(p => p.IsValueChange).Select(p => p.Id).Distinct());

            #region 评估办法，评标方法，评标办法

            // Each evaluation list is copied by a JSON round trip and loaded with ResetList, so
            // prjFileInfo receives separate objects from the edit model's lists.
            var changedPrimaryStr = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(changedPrimaryStr));

            var changedPrimarySwbStr = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(changedPrimarySwbStr));

            var changedSwbTechStr = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(changedSwbTechStr));

            #endregion 评估办法，评标方法，评标办法
        }

        /// <summary>
        /// Follows the same save sequence as SaveProjectInfo for reused data, with three
        /// differences: it collects no changed ids, skips ValueChangedWordCatalogIds, and reloads
        /// Word templates only when catalog ids are pending. The Word field names returned by
        /// SaveProjectTable are discarded.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            #region 选了资信评估备选的公司, 若发现保存到的信息为空.则同时强制重置

            if (projectEditInfo.AllProjectNumberList.Any(v => (!string.IsNullOrEmpty(v.ZbrAttributeType) || !string.IsNullOrEmpty(v.ZbdlAttributeType)) && !string.IsNullOrEmpty(v.Value) && v.IsValueChange))
            {
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }

            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            #endregion

            SaveProjectTable(prjFileInfo, projectEditInfo);

            #region 评估办法，评标方法，评标办法

            var changedPrimaryStr = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            prjFileInfo.TechArticlesList.ResetList(
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(changedPrimaryStr));

            var changedPrimarySwbStr = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(changedPrimarySwbStr));

            var changedSwbTechStr = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            prjFileInfo.TechArticlesListSwb.ResetList(
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(changedSwbTechStr));

            #endregion 评估办法，评标方法，评标办法
        }

        /// <summary>
        /// 升级工程总承包的配置文件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            //项目三次升级
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "3.0.0.0" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.92M)
            {
                foreach (var info in prjFileInfo.ProjectInfoList.Where(o => o.WordFieldName == "QDLX8669").ToList())
                {
                    info.Value = "0";
                    info.DefaultValue = "0";
                }

                // After the values change, all Word content is refreshed.
                var wordVM = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                wordVM.UpdateAllWord(true, null, null);
            }

            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.0.2.1", false) && FormatHelper.SortIdxCompare("3.0.3.4", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                if (prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "一、供应商资格条件表") != null)
                {

                    // Every lookup by title returns the first matching article, so only that one
                    // article is changed when titles repeat.
                    prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "一、供应商资格条件表").MaxAndMinScore = "（要素形式）评分";
                    prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "一、供应商资格条件表").PsysMinScore = "50";
                }
                if (prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "二、证书信息审查表") != null)
                {

                    prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "二、证书信息审查表").MaxAndMinScore = "（要素形式）评分";
                    prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "二、证书信息审查表").PsysMinScore = "";
                }
                if (prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "三、项目管理人员简历表") != null)
                {

                    // The two Replace calls run in sequence on PSYS. Text holding both phrases
                    // gets both rewritten, so （要素形式）评分 becomes 评分 and （评分办法前附表）评分 becomes
                    // （评分办法附表一）评分.
                    prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "三、项目管理人员简历表").PSYS = prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "三、项目管理人员简历表").PSYS.Replace("（要素形式）评分", "评分");
                    prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "三、项目管理人员简历表").PSYS = prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "三、项目管理人员简历表").PSYS.Replace("（评分办法前附表）评分", "（评分办法附表一）评分");
                }
            }
            if ((prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "3.0.3.4") && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.19M)
            {

                if (prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "三、项目管理人员简历表") != null)
                {
                    prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "三、项目管理人员简历表").PSYS = prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "三、项目管理人员简历表").PSYS.Replace("（要素形式）评分", "评分");
                    prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "三、项目管理人员简历表").PSYS = prjFileInfo.TechArticlesList.FirstOrDefault(o => o.Title == "三、项目管理人员简历表").PSYS.Replace("（评分办法前附表）评分", "（评分办法附表一）评分");
                }
            }

            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.0.3.4", false))
            {
                if (prjFileInfo.TechArticlesList.FirstOrDefault(o => o.FieldCode == "ZSXXSCB") != null)
                {
                    prjFileInfo.TechArticlesList.FirstOrDefault(o => o.FieldCode == "ZSXXSCB").PfbzName = "评分因素：" + Environment.NewLine + "（勘察设计）供应商所具备的工程勘察设计统称为“企业资质”；";

                }

                var wordVM = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                wordVM.UpdateAllWord(true, null, null);
            }

            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "3.0.3.5" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.23M)
            {


                if (prjFileInfo.TechArticlesList.FirstOrDefault(o => o.FieldCode == "ZSXXSCB") != null)
                {
                    prjFileInfo.TechArticlesList.FirstOrDefault(o => o.FieldCode == "ZSXXSCB").PfbzName = "评分因素：" + Environment.NewLine + "供应商所具备的工程勘察设计统称为“企业资质”；";

                }
            }

            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "3.0.3.7" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.28M)
            {
                if (prjFileInfo.TechArticlesList.FirstOrDefault(o => o.FileNodeNew == "评估办法[A]/供应商资格条件表[Z]") != null)
                {
                    prjFileInfo.TechArticlesList.FirstOrDefault(o => o.FileNodeNew == "评估办法[A]/供应商资格条件表[Z]").FileNodeNew = "评估办法[A]/表式[C]/供应商资格条件表[Z]";

                }
            }
        }

        #endregion Project
    }
}
