/*
 * Handles bid project files that use the normal template: it decides whether an opened file must
 * be upgraded, loads project data and the edit rules for each field, imports values and tables
 * from another package, and saves edited tables. UpdateFile picks an upgrade path, calls
 * UpgradeOldArchives and then re-reads the tender data. LoadData fills project info, tables and
 * attachments, then rebuilds the shared StaticObj lists of locked Word fields and editable default
 * values, and saves Config.xml. ReadProjectDataFormFile unpacks a chosen .bmt or .zip to a
 * temporary folder and builds fresh project info and tables from the installed template's Prj.xml.
 * It then fills them from the package's data by id or, through the two static helpers, by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Windows;
using FileVerification.Business.DataManager;
using FileVerification.WPF.ViewModelBase;
using System.Windows.Forms;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.Business;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Common.Entities;
using System.Xml.XPath;
using System.Xml.Linq;
using FileVerification.Business.CustomTemplate;
using FileVerification.Business.ProjectReuse;
using FileVerification.WPF.ViewModel.Buss;
using System.Xml;
using Caliburn.Micro;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.ViewModel.Areas.Normal.VmBuss
{
    /// <summary>
    /// Normal-area implementation of the MainVmBussBase hooks; the constructor only forwards the
    /// window manager and message box service to the base class.
    /// </summary>
    public class MainVmBuss_Normal :MainVmBussBase
    {        
        public MainVmBuss_Normal(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager,messageBoxService)
        {
            
        }

        /// <summary>
        /// Returns true only when an upgrade ran and the tender data was re-read. A BehindUpdate
        /// upgrades at once. A VersionUpdate asks the user first. If the user declines, the Word
        /// template is still prepared for the current version, and the upgrade runs only when the
        /// must-update condition below holds.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                var oldFilePath = prjFileInfo.OpenFilePath;
                var str = string.Empty;
                // Accepting the prompt takes the full upgrade path, which backs up the file before
                // upgrading.
                if (MessageBoxService.YesNo("系统要求你至少需要使用" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + "版制作标书,将直接升级系统车窗版本,是否现在升级" + str))
                {
                    //备份升级前旧文件
                    File.Copy(oldFilePath, Path.GetDirectoryName(oldFilePath) + '\\' + Path.GetFileNameWithoutExtension(oldFilePath) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(oldFilePath), true);
                    // Runs after the backup, so the pre-upgrade file survives. For example,
                    // bid.bmt is copied beside itself as bid_ followed by a yyyyMMddHHmmss stamp
                    // and .bmt, overwriting any copy with the same stamp.
                    UpgradeOldArchives(prjFileInfo);                   
                    // Re-reads the tender data so the in-memory file info matches the upgraded
                    // archive.
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
                // When the user declines, the project's own Word template under BaseDir\word is
                // preferred; the fallback is the .doc file in the custom template directory.
                var oldWordPath = prjFileInfo.BaseDir + "word\\施工投标文件(投标版).docx";
                if (!File.Exists(oldWordPath))
                {
                    oldWordPath = TemplateManager.CustTemplateBaseDir + prjFileInfo.TemplateFileName + "\\word\\施工投标文件(投标版).doc";
                }
                //如果没有升级Word，则升级
                ProjectFileManager.PrepareTemplateFile(prjFileInfo, oldWordPath, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                //检查Updata.xml文件中的版本与当前项目文件中的版本是否相同
                //并且当前Updata.xml中的低版本大于当前项目文件低本文件
                if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion &&
                    prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                {
                    // Example: config version "2.0" equals current "2.0" and config must-update
                    // 1.5 exceeds current 1.2, so the upgrade runs without asking; with unequal
                    // versions, control falls through to return false.
                    UpgradeOldArchives(prjFileInfo);                   
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
            }
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                // A behind update is applied without a prompt and without a backup copy.
                UpgradeOldArchives(prjFileInfo);                
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }
            // Reached for other update types, or when a declined version update does not meet the
            // must-update condition.
            return false;
        }



        /// <summary>
        /// The order matters. Values, tables and attachments load first, so a new file's init
        /// commands see the loaded values. The edit rules come next, then visibility, and then
        /// Config.xml is saved. Change flags are reset at the end.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile,bool isNewFile)
        {
            //从项目信息表中读取需要在Word中填入的数据
            ProjectInfoManager.LoadProjectNumberData(bidderFile);

            //从项目信息表中读取需要在Word中填入的表格数据
            ProjectTableManager.LoadProjectTableData(bidderFile);

            //从项目信息表中读取需要在Word中填入的附件数据
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            if (isNewFile)
            {
                //默认全部初始化
                var projectEditInfo = bidderFile.GetEditInfo();
                // The view model built here only dispatches each item's init commands for a new
                // file.
                var info = VmBussFactory.CreateProjectInfoTextViewModel(bidderFile.TemplateFileType, projectEditInfo, null);
                foreach (var item in bidderFile.ProjectInfoList)
                {
                    // Takes the first validate entry with the same Id and a non-empty CommandName.
                    // The name may hold several methods separated by '|': "A|B" calls A and then
                    // B, each with the item's Id and Value.
                    var commnadsArray = bidderFile.ValidateList
                         .Where(x => x.Id == item.Id && !string.IsNullOrEmpty(x.CommandName))
                         .Select(x => x.CommandName).FirstOrDefault();
                    if (!string.IsNullOrEmpty(commnadsArray))
                    {
                        foreach (var method in commnadsArray.Split(new char[] { '|' }))
                        {
                            info.CallMethod(method, new object[] { item.Id, item.Value });
                        }
                    }
                }
            }

            var projectInfo1 = bidderFile.ProjectInfoList.FirstOrDefault(p => p.Name == "投标文件类型");
            if (projectInfo1!=null)
            {
                // Any other value of this field clears the supplement flag; if the field is
                // absent, the flag keeps its earlier value.
                bidderFile.IsSupplementTender = projectInfo1.Value == "补充(备案)投标文件";
            }
            //设置项目的基本信息是否可以修改
            StaticObj.DiabledWordFields.Clear();
            // Both shared collections are cleared first, so fields from a previously loaded file
            // do not carry over.
            StaticObj.SyncCanEditWordFieldDict.Clear();
            foreach (var validInfo in bidderFile.ProjectInfoList)
            {
                // Only project items whose validate entry names a Word field affect the locked and
                // editable lists.
                var info = bidderFile.ValidateList.FirstOrDefault(x => x.Id == validInfo.Id);
                if (info != null && !string.IsNullOrEmpty(info.WordFieldName))
                {
                    if (validInfo.IsSync)
                    {
                        //如果此项目信息项是从其他标段同步过来，且值不为空，则不可修改  
                        if (!string.IsNullOrEmpty(validInfo.Value) && !validInfo.IsCanEditAfterSync)
                        {
                            // A synced item with a non-empty value that may not be edited after
                            // sync is disabled and its Word field locked.
                            info.IsEnabled = "False";
                            StaticObj.DiabledWordFields.Add(info.WordFieldName);
                        }
                        else
                        {
                            info.IsEnabled = "True";
                            // A synced item that is empty or still editable stays enabled and
                            // records its default value for the Word field.
                            StaticObj.SyncCanEditWordFieldDict.Add(info.WordFieldName, validInfo.DefaultValue);
                        }
                    }
                    else if (info.IsHtField && info.IsEnabled == "False")
                    {
                        // Non-synced fields flagged IsHtField that are already disabled are kept
                        // in the locked list.
                        StaticObj.DiabledWordFields.Add(info.WordFieldName);
                    }
                    else if (!string.IsNullOrWhiteSpace(validInfo.DefaultValue) &&
                        info.IsCheckBox != "True" &&
                        info.Type != "Radio" &&
                        info.Type != Constants.TipType&&
                        info.Type!=Constants.SpecCharType)
                    {
                        // Other fields with a non-blank default record it, except check boxes,
                        // radios, tip fields and special-character fields.
                        StaticObj.SyncCanEditWordFieldDict.Add(info.WordFieldName, validInfo.DefaultValue);
                    }
                }
            }
            //将项目的基本信息按照节点的Visible属性来控制基本信息的可见
            ProjectInfoManager.SetProjectInfoVisible(bidderFile, bidderFile.ProjectInfoList);
            // Saves the config into the project base directory after the enabled states have been
            // set above.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + "Config.xml");
            foreach (var projectNumberInfo in bidderFile.ProjectInfoList)
            {
                // Clears change flags so values that were just loaded are not counted as edits.
                projectNumberInfo.IsValueChange = false;
            }

            if (!isNewFile)
            {
                // Technical evaluation info is read from the data XML only when an existing file
                // is opened.
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }
        }
        
        
        /// <summary>
        /// The outputs start as empty collections, so callers get non-null results even on false.
        /// It returns false with no errorMsg when the dialog is cancelled, the file is missing or
        /// unzipping fails. Missing data or template files return false with errorMsg set.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            errorMsg = string.Empty;
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();
            var prjInfosTemp = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var tablesTemp = new ThreadSafeObservableCollection<ProjectTable>();
            var validateInfos = new ThreadSafeObservableCollection<ValidateInfo>();
            var selectItems = new ThreadSafeObservableCollection<SelectInfo>();
            //打开文件框
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "特殊格式文件(*.bmt)|*.bmt|压缩包(*.zip)|*.zip";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                var curBidderFile = ProjectFileManager.CurrentBidderFileInfo;
                var attachmentInfos = new List<TableValidate>();
                string filePath = openFileDialog.FileName;
                if (File.Exists(filePath))
                {
                    string extensionsName = Path.GetExtension(filePath).ToLower();
                    string dataXmlPath = "";
                    string dataStr = "";
                    string prjPath = "";
                    bool isByName = true;
                    // Builds a unique temporary folder name from a random file name without its
                    // extension.
                    string tempDz3Directory = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                    if (ZipHelper.UnZipFiles(filePath, tempDz3Directory))
                    {
                        switch (extensionsName)
                        {
                            // For a .bmt package, by-id matching is used only when the package's
                            // Prj.xml names the same template as the current file; its data.xml
                            // path goes into dataStr.
                            case ".bmt":
                                prjPath = tempDz3Directory + "\\Prj.xml";
                                if (XmlHelper.GetXmlAttributeValue(XDocument.Load(prjPath).Root, "TemplateFileName") != curBidderFile.TemplateFileName)
                                {
                                    isByName = false;
                                }
                                dataStr = tempDz3Directory + "\\data.xml";
                                break;
                            // For a .zip, the first .docx in the folder named after the current
                            // template plus the data suffix is used. Otherwise any .docx whose
                            // parent folder ends with that suffix is used, matched by name.
                            case Constants.zipExtension:
                                string dataPath = tempDz3Directory + "\\" + curBidderFile.TemplateFileName + Constants.dataXmlFileHaveWordName;
                                if (Directory.Exists(dataPath))
                                {
                                    // If that folder holds no .docx, dataXmlPath stays null,
                                    // neither data branch below runs, and prjInfos ends up empty
                                    // after the value filter.
                                    dataXmlPath = Directory.GetFiles(dataPath).FirstOrDefault(p => p.ToLower().EndsWith(".docx"));
                                }
                                else//防止在docx中也存在“.docx”文件
                                {
                                    dataXmlPath = Directory.EnumerateFiles(tempDz3Directory, "*.docx", SearchOption.AllDirectories).FirstOrDefault(p => Path.GetDirectoryName(p).ToLower().EndsWith(Constants.dataXmlFileHaveWordName));
                                    isByName = false;
                                    if (!File.Exists(dataXmlPath))
                                    {
                                        errorMsg = "没找到数据文件";
                                        return false;
                                    }
                                }

                               

                                break;
                            default:
                                break;
                        }
                        //先将模板升级
                        string templatePath = curBidderFile.BaseDir + "word\\施工投标文件(投标版).docx";
                        // The project's own Word template is preferred; the custom template
                        // directory's .doc is the fallback.
                        if (!File.Exists(templatePath))
                        {
                            templatePath = TemplateManager.CustTemplateBaseDir + curBidderFile.TemplateFileName + "\\word\\施工投标文件(投标版).doc";
                        }
                        if (!File.Exists(templatePath))
                        {
                            errorMsg = $"找不到模板文件:{curBidderFile.TemplateFileName}-施工投标文件(投标版).docx";
                            return false;
                        }
                        // The template is prepared before the project structure is built from the
                        // installed template below.
                        ConfigInfoManager.PrepareFileTemplateFile(curBidderFile.TemplateFileName, templatePath);

                        // The structure comes from the installed template's Prj.xml, not the
                        // package's, so the package supplies values only.
                        prjPath = AppDomain.CurrentDomain.BaseDirectory + @"TemplateFiles\" + curBidderFile.TemplateFileName + "\\Prj.xml";

                        if (!string.IsNullOrEmpty(prjPath))
                        {
                            // Builds empty project items and validate infos; the returned document
                            // is reused for the tables and the select lists.
                            var attDoc = ProjectReuseManager.ProjectInfosBuild(prjInfosTemp, validateInfos, prjPath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);
                            ProjectReuseManager.ProjectTablesBuild(tablesTemp, validateInfos, attachmentInfos, attDoc);
                            if (!string.IsNullOrEmpty(dataXmlPath))
                            {
                                XDocument document = XDocument.Load(dataXmlPath);
                                // Matching is by id when the template names agree; otherwise items
                                // are matched by name.
                                if (isByName)
                                {
                                    ProjectReuseManager.ProjectInfoCmpt(prjInfosTemp, validateInfos, document);
                                }
                                else
                                {
                                    ProjectInfoCmptByName(prjInfosTemp, validateInfos, document);
                                }

                                ProjectReuseManager.ProjectTableFieldCmpt(tablesTemp, document, true);
                            }
                            else if (!string.IsNullOrEmpty(dataStr))
                            {
                                if (isByName)
                                {
                                    ProjectInfoManager.GetAllModel(dataStr, prjInfosTemp);
                                }
                                else
                                {
                                    GetAllModelByName(dataStr, prjInfosTemp);
                                }

                                ProjectInfoManager.GetProjectTableList(dataStr, tablesTemp);
                            }

                            // Each item node under a property feeds the select lists used by the
                            // imported values.
                            List<XElement> selectElements =
                                attDoc.XPathSelectElements("/tables/properties/property/items/item").ToList();
                            if (selectElements != null && selectElements.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectItems, selectElements);
                            }
                            // Keeps only items that received a value: if 10 items were built and 3
                            // got values, 3 are returned.
                            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(
                                prjInfosTemp.Where(x => !string.IsNullOrEmpty(x.Value)).ToList());
                            //格式化值
                            foreach (var item in prjInfos)
                            {
                                ProjectReuseManager.FormatProjectInfoValue(item);
                            }

                            // Only tables with at least one row are returned.
                            tables = new ThreadSafeObservableCollection<ProjectTable>(
                                tablesTemp.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());

                            foreach (var item in tables)
                            {
                                // Marks each table and row as selected by default and links each
                                // row back to its table.
                                item.IsShowSelect = true;
                                foreach (var row in item.TabRows)
                                {
                                    row.IsSelected = true;
                                    row.PrjTable = item;
                                    foreach (var tabItem in row.TabRows.Values)
                                    {
                                        ProjectReuseManager.FormatProjectSpecializedInfoValue(tabItem);
                                    }
                                }
                            }
                        }

                        //过滤不存在的
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjInfos.Where(x =>
                            ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList.Any(y =>
                                y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == x.WordFieldName) == false).ToList());
                        //set visibale
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        //删除残留的文件
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(tempDz3Directory));
                        // By now items whose Word field is synced and locked in the current file
                        // have been removed, so an import cannot overwrite them. The temporary
                        // folder is deleted before returning.
                        return true;
                    }
                }
            }
            // Reached on cancel, a missing file or a failed unzip, with errorMsg left empty.
            return false;
        }
        
        /// <summary>
        /// 通过contrlName绑定数据（从标准评标软件倒入的数据格式）
        /// </summary>
        public static void GetAllModelByName(string xmlPath, ThreadSafeObservableCollection<ProjectNumberInfo> projectList)
        {
            // Returns without changes for a null or empty list or a missing file.
            if (projectList == null || projectList.Count == 0) return;
            XmlDocument xmlDoc = new XmlDocument();
            if (File.Exists(xmlPath))
            {
                using (XmlReader xr = XmlReader.Create(xmlPath))
                {
                    xmlDoc.Load(xr);
                }
            }
            else
            {
                return;
            }

            foreach (var item in projectList)
            {
                // Example:<field id="1551" value="1" controlName="ComboBox" visible="false" />
                var node = xmlDoc.SelectSingleNode(string.Format(@"//field[@controlName='{0}']",item.Name));
                // Each item is matched to the first field whose controlName equals the item's
                // Name; items with no match keep their values.
                if (node != null)
                {
                    // The value is copied only when the attribute exists.
                    if (node.Attributes["value"] != null)
                    {
                        item.Value = node.Attributes["value"].Value;
                    }

                    if (node.Attributes["visible"] != null)
                    {
                        bool visible = false;
                        // An unparsable visible attribute leaves visible false and hides the item:
                        // "false" or "yes" hides, while "True" shows.
                        Boolean.TryParse(node.Attributes["visible"].Value, out visible);
                        item.IsHide = !visible;
                    }
                }
            }
        }

        /// <summary>
        /// Each item takes the first validate info with the same Name and is skipped when that info
        /// is disabled. XmlNodePath is tried first, then /项目信息表/&lt;Name&gt;/文本; if neither
        /// resolves, the value is unchanged.
        /// </summary>
        public static void ProjectInfoCmptByName(ThreadSafeObservableCollection<ProjectNumberInfo> prjInfosTemp, ThreadSafeObservableCollection<ValidateInfo> validateInfos, XDocument dataDoc)
        {
            foreach (var prjInfo in prjInfosTemp)
            {
                var validInfo = validateInfos.FirstOrDefault(x => x.Name == prjInfo.Name);
                if (validInfo != null && validInfo.IsEnabled != "False")
                {
                    XElement xElement = null;
                    if (!string.IsNullOrEmpty(validInfo.XmlNodePath))
                    {
                        xElement = dataDoc.XPathSelectElement(validInfo.XmlNodePath);
                    }

                    if (xElement == null)
                    {
                        xElement = dataDoc.XPathSelectElement(@"/项目信息表/" + validInfo.Name + "/文本");
                    }

                    if (xElement != null)
                    {
                        prjInfo.Value = xElement.Value;
                    }
                }
            }
        }



        /// <summary>
        /// Uses specTables when given, otherwise every table in the edit info. The returned list is
        /// empty, since this path adds no messages.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo,ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            var projectTables = specTables ?? projectEditInfo.AllProjectTableList;
            var returnInfos = new List<string>();
            //写回Model=>Project.xml
            prjFileInfo.SaveEditProjectTable(projectTables);
            return returnInfos;
        }

        /// <summary>
        /// Applies only to NormalTemplate with config version "1.0" and a current must-update
        /// version below 1.37. A file at 1.36 qualifies; one at 1.37 does not.
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.TemplateFileName == "NormalTemplate" &&
                prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.0" &&
                prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 1.37m)
            {
                var article = prjFileInfo.TechArticlesList.FirstOrDefault(x => x.Title == "OldArticleTitle");
                if (article != null)
                {
                    article.Title = "NewArticleTitle";
                }
                // All Word content is refreshed whenever the condition holds, even when no article
                // was renamed.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true, null, null);
            }
        }
    }
}
