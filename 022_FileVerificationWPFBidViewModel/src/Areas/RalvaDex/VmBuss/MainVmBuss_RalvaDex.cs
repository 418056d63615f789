/*
 * Handles the main-window business actions for this bid-file variant: upgrading an uploaded file,
 * loading a bidder file's project data, importing reusable prequalification data from a chosen
 * file, and saving edited project info. LoadData fills project numbers, tables and attachment
 * data, then writes the file's XElementConfig into its BaseDir and clears change flags.
 * ReadProjectDataFormFile unzips the chosen file into a fresh temp folder and works out its
 * prequalification type from the XML inside. It then builds items from the matching template,
 * fills them with the old file's values and returns the subset the user can pick from.
 * SaveProjectInfo returns the ids of what was saved so the caller can refresh them.
 */
using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using FileVerification.Common;
using FileVerification.Common.Tree;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using Caliburn.Micro;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows.Forms;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    /// <summary>
    /// 主界面业务处理类
    /// (1)可以直接在此类中编写业务代码
    /// (2)也可以将业务代码写在另外的类文件中，在这里调用另外类文件中的方法，这样可以避免主界面类代码过多，方便后需修改和维护，本类提供了示例代码可参考使用。
    /// </summary>
    public partial class MainVmBuss_RalvaDex : MainVmBussBase
    {
        /// <summary>
        /// Only forwards the window manager and message box service to MainVmBussBase; this class
        /// keeps no state of its own.
        /// </summary>
        public MainVmBuss_RalvaDex(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService) { }

        /// <summary>
        /// 上传替换文件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // Only a VersionUpdate is handled here; any other UpdateType returns false without
            // touching prjFileInfo.
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                // The archive is upgraded first and the bidder data is read afterwards, so the
                // data read reflects the upgraded files.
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
        /// <param name="isNewFile">是否新建文件</param>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            //项目编号信息
            ProjectInfoManager.LoadProjectNumberData(bidderFile);

            //投标文件内容编制表格指定
            ProjectTableManager.LoadProjectTableData(bidderFile);
            // Runs right after the table data is loaded into the same bidderFile, before
            // attachment parsing.
            ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);

            //解析附件转换项目编号和投标文件编制表格，新建文件界面使用附件插入数据的时候会使用
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);

            // Last step of loading, so the saved config and the reset change flags come after
            // every load step above.
            MoveProjectNumberMap(bidderFile);
        }

        /// <summary>
        /// 将项目编号映射关系文件保存一份在项目数据包
        /// </summary>
        /// <param name="bidderFile"></param>
        private void MoveProjectNumberMap(BidderFileInfo bidderFile)
        {           
            // The path is BaseDir and ConstString.BidderInfoXml joined by plain concatenation, so
            // one of them must carry the directory separator.
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + ConstString.BidderInfoXml);

            // After the save, every project number item is marked unchanged, so only edits made
            // after loading count as changes.
            foreach (ProjectNumberInfo item in bidderFile.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
        }

        /// <summary>
        /// 通过上传文件读取编制表等数据
        /// </summary>
        /// <param name="prjInfos">返回需要显示被复用的信息</param>
        /// <param name="tables">返回需要显示被复用的信息</param>
        /// <param name="unzipDir"></param>
        /// <param name="errorMsg"></param>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            // All out values are set before any return, so a cancelled dialog, a missing file or a
            // failed unzip returns empty strings and empty collections.
            unzipDir = string.Empty;
            errorMsg = string.Empty;

            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            //原始数据
            ThreadSafeObservableCollection<ProjectNumberInfo> oldDatasPrjInfo = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            // These hold the template's items, later filled with the uploaded file's values; only
            // a filtered or mapped part of them reaches prjInfos and tables.
            ThreadSafeObservableCollection<ProjectTable> oldDatasTable = new ThreadSafeObservableCollection<ProjectTable>();

            //验证信息数据准备
            ThreadSafeObservableCollection<ValidateInfo> validateInfos = new ThreadSafeObservableCollection<ValidateInfo>();
            // validateInfos and selectInfos are filled while building, but neither is returned to
            // the caller.
            ThreadSafeObservableCollection<SelectInfo> selectInfos = new ThreadSafeObservableCollection<SelectInfo>();

            // The WinForms dialog is used; the filter offers doc, docx, ebid and ssl files.
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "依据文件(*.doc;*.docx;*.ebid;*.ssl)|*.doc;*.docx;*.ebid;*.ssl";
            if (fileDialog.ShowDialog() == DialogResult.OK)//打开文件选择对话框
            {
                //需要回写其他表格的数据集合
                List<TableValidate> tabValidateList = new List<TableValidate>();

                string filePath = fileDialog.FileName;
                if (File.Exists(filePath))
                {
                    // Lower-cased so the extension is compared without regard to case against the
                    // ConstString update types.
                    string fileExtension = Path.GetExtension(filePath).ToLower();

                    //原数据
                    string xmlOfOldData = "";//单一为FileName的Key值
                    string extractPathOfOldZZ = "";
                    string fileOfOldData = "";

                    // A new Guid in the folder name gives each upload its own extraction folder,
                    // so repeated imports do not overwrite each other.
                    string tempUnzipDir = System.AppDomain.CurrentDomain.BaseDirectory + FileDir.UploadTempDir.FullName + Guid.NewGuid() + ConstString.TempUnzipPathSuff;
                    // When extraction fails, the method falls through to return false with
                    // errorMsg still empty and unzipDir not set.
                    if (ZipHelper.UnZipFiles(filePath, tempUnzipDir, false, ""))
                    {
                        // unzipDir is handed back as soon as extraction succeeds, so the caller
                        // gets the folder even when the type check below rejects the file.
                        unzipDir = tempUnzipDir;

                        bool isPqTech = false;
                        bool isPqPat = false;
                        bool isPqPro = false;

                        // For zip or rar the type comes from the TemplateType attribute on the
                        // root of the unpacked BidderInfoXml; the project data folder is
                        // remembered as the source of old values.
                        if (fileExtension == ConstString.UpdateType_zip || fileExtension == ConstString.UpdateType_rar)
                        {
                            //压缩包升级，判断资审的升级包
                            fileOfOldData = tempUnzipDir + "\\" + ConstString.BidderInfoXml;
                            string templateType = XmlHelper.GetXmlAttributeValue(XDocument.Load(fileOfOldData).Root, "TemplateType");

                            // For example, TemplateType "PqTech" or "QualifyTech" marks technical
                            // prequalification; the three flags test disjoint name sets.
                            isPqTech = templateType == TemplateFileType.QualifyTech.ToString() || templateType == TemplateFileType.PqTech.ToString();
                            isPqPat = templateType == TemplateFileType.QualifyPat.ToString() || templateType == TemplateFileType.QualifyPatOld.ToString() || templateType == TemplateFileType.PqPat.ToString();
                            isPqPro = templateType == TemplateFileType.QualifyPro.ToString() || templateType == TemplateFileType.PqPro.ToString();

                            // extractPathOfOldZZ is set only in this branch and is read later only
                            // when no cached key XML was found.
                            extractPathOfOldZZ = tempUnzipDir + "\\" + ConstString.ProjectData;
                        }
                        else if (fileExtension == ConstString.UpdateType_ebid)
                        {
                            //ebid
                            xmlOfOldData = Directory.GetFiles(tempUnzipDir + ConstString.TechTempalteDir).Where(x => x.Contains(ConstString.CachedKeyXmlName)).FirstOrDefault();

                            //技术
                            XDocument keyOfXmlDocument = XDocument.Load(xmlOfOldData);
                            // XDocument.Element only matches the root element, so this is null
                            // unless the document's root is named TendererDocumentFile.
                            XElement keyOfxElement = keyOfXmlDocument.Element("TendererDocumentFile");
                            // The "Qualify" test is a case-sensitive substring match on the
                            // DocumentType attribute.
                            isPqTech = keyOfxElement != null && XmlHelper.GetXmlAttributeValue(keyOfxElement, "DocumentType").Contains("Qualify");

                            //建造师
                            if (keyOfXmlDocument.Element("CachedProjectTables") != null)
                            {
                                // Builder prequalification is detected only when the root is
                                // CachedProjectTables; with a single root, at most one of this
                                // check and the technical check can see its element.
                                isPqPro = XmlHelper.GetXmlAttributeValue(keyOfXmlDocument.Element("CachedProjectTables"), "DocumentType").Contains("Qualify");
                            }
                        }
                        else if (fileExtension == ConstString.UpdateType_ssl)
                        {
                            //ssl
                            xmlOfOldData = Directory.GetFiles(tempUnzipDir + ConstString.SslTemplateDir).Where(x => x.Contains(ConstString.CachedKeyXmlName)).FirstOrDefault();

                            // The ssl branch reads its key XML from the ssl template folder and
                            // can only set the technical flag.
                            XDocument keyOfXmlDocument = XDocument.Load(xmlOfOldData);
                            XElement keyOfxElement = keyOfXmlDocument.Element("TendererDocumentFile");
                            isPqTech = keyOfxElement != null && XmlHelper.GetXmlAttributeValue(keyOfxElement, "DocumentType").Contains("Qualify");
                        }

                        // None of the three flags set means the file is rejected with a message,
                        // after extraction has already happened.
                        if (!isPqTech && !isPqPat && !isPqPro)
                        {
                            errorMsg = "所选文件不是资审文件";
                            return false;
                        }

                        //资审类型对应的模板
                        if (isPqTech)
                        {
                            //技术标资标
                            fileOfOldData = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile(TemplateFileType.QualifyTech.ToString(), "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), ConstString.BidderInfoXml);
                        }
                        else if (isPqPat)
                        {
                            //三类人员资审
                            fileOfOldData = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile(TemplateFileType.QualifyPat.ToString(), "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), ConstString.BidderInfoXml);
                        }
                        else if (isPqPro)
                        {
                            //建造师
                            fileOfOldData = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile(TemplateFileType.QualifyPro.ToString(), "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), ConstString.BidderInfoXml);
                        }

                        if (!string.IsNullOrEmpty(fileOfOldData))
                        {
                            // fileOfOldData now points at the template's BidderInfoXml, not the
                            // uploaded file; the returned document feeds the table build on the
                            // next line.
                            XDocument keyOfXmlDocument_New = ProjectReuseManager.ProjectInfosBuild(oldDatasPrjInfo, validateInfos, fileOfOldData, ""); //获取模板文件信息

                            //获取模板表格信息
                            ProjectReuseManager.ProjectTablesBuild(oldDatasTable, validateInfos, tabValidateList, keyOfXmlDocument_New);

                            // Values from ebid or ssl come from the cached key XML; values from an
                            // archive come from its extracted project data folder.
                            if (!string.IsNullOrEmpty(xmlOfOldData))
                            {
                                XDocument keyOfXmlDocument_Old = XDocument.Load(xmlOfOldData);
                                ProjectReuseManager.ProjectInfoCmpt(oldDatasPrjInfo, validateInfos, keyOfXmlDocument_Old);
                                ProjectReuseManager.ProjectTableFieldCmpt(oldDatasTable, keyOfXmlDocument_Old, true);
                            }
                            else if (!string.IsNullOrEmpty(extractPathOfOldZZ))
                            {
                                ProjectInfoManager.GetAllModel(extractPathOfOldZZ, oldDatasPrjInfo);
                                ProjectInfoManager.GetProjectTableList(extractPathOfOldZZ, oldDatasTable);
                            }

                            // The XPath is evaluated from the document node, so items are found
                            // only when the root element is named Root.
                            List<XElement> selectInfoEles = keyOfXmlDocument_New.XPathSelectElements("Root/SelectInfoList/Item").ToList();  //选中级联信息
                            if (selectInfoEles != null && selectInfoEles.Count > 0)
                            {
                                ProjectReuseManager.SelectListUpdate(selectInfos, selectInfoEles);  //选中级联信息
                            }

                            // Technical prequalification returns only the specialized items and
                            // tables, each formatted, with every row preselected and linked back
                            // to its table through PrjTable.
                            if (isPqTech)
                            {
                                // A new collection replaces prjInfos; the formatting below changes
                                // the items it shares with oldDatasPrjInfo.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(oldDatasPrjInfo.Where(prj => prj.IsSpecializedTableValue).ToList()); //指定性表格性取出
                                foreach (ProjectNumberInfo item in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(item);
                                }

                                tables = new ThreadSafeObservableCollection<ProjectTable>(oldDatasTable.Where(table => table.IsSpecializedTable).ToList()); //指定性表格性取出
                                foreach (ProjectTable item in tables)
                                {
                                    item.IsShowSelect = true;
                                    foreach (ProjectSpecializedRowInfo row in item.TabRows)
                                    {
                                        row.IsSelected = true;
                                        row.PrjTable = item;
                                        foreach (ProjectSpecializedInfo info in row.TabRows.Values)
                                        {
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(info);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //资标包升级
                                string residPath = System.AppDomain.CurrentDomain.BaseDirectory + FileDir.ReuseWordFieldMaps.Path;
                                // Without the field map file, prjInfos and tables stay empty, yet
                                // the method still returns true.
                                if (File.Exists(residPath))
                                {
                                    // prjInfos, still the empty collection created above, is
                                    // passed together with the old items and the map path; the
                                    // returned dictionary drives the table mapping below.
                                    Dictionary<string, string> dic = ProjectReuseManager.GetSameWordFieldName(prjInfos, oldDatasPrjInfo, residPath);
                                    // The JSON round trip gives copies of the current file's
                                    // tables, so clearing their rows leaves the open file's own
                                    // tables untouched.
                                    ThreadSafeObservableCollection<ProjectTable> tables2 = new ThreadSafeObservableCollection<ProjectTable>(JsonHelper.Deserialize<List<ProjectTable>>(JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())));
                                    foreach (ProjectTable item in tables2)
                                    {
                                        // Each copied table ends up with an empty, non-null row
                                        // collection, ready to receive mapped rows.
                                        if (item.TabRows != null)
                                        {
                                            item.TabRows.Clear();
                                        }
                                        else
                                        {
                                            item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    // tables is passed as the target along with the old tables,
                                    // the field-name dictionary and the emptied copies.
                                    ProjectReuseManager.ProjectTableMapperDic(tables, oldDatasTable, dic,tables2);
                                }
                            }
                        }
                        // Visibility is applied against the currently open bidder file for
                        // whichever branch produced prjInfos.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
                        return true;
                    }
                }
            }
            // Reached when the dialog is cancelled, the chosen file no longer exists or extraction
            // fails.
            return false;
        }

        /// <summary>
        /// 编辑保存项目信息
        /// </summary>
        /// <param name="prjFileInfo">投标数据包</param>
        /// <param name="projectEditInfo">项目编辑页面需要保存的部分编辑对象数据集合</param>
        /// <param name="editPrjInfoIds">项目信息对象个列表的Id，用来匹配对话框发起编辑的项目信息，以便编辑完成之后刷新当前编辑的项目信息</param>
        /// <param name="editTableIds">项目编辑对象中，编辑对话框中选中的编制表格</param>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();

            // Project number edits are saved first; the returned ids are those this batch edit
            // updated.
            List<string> updatePrjIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            editPrjInfoIds.AddRange(updatePrjIds); //将本次批量编辑的项目ID添加到该对象中

            //重新加载文档模板
            if(projectEditInfo.NeedReloadWordCatalogIds.Count>0)
            {
                // The word templates are reloaded only when some catalog needs it, and then the
                // word editor reloads just those catalog ids.
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                WordEditViewModel wm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                wm.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }

            //保存编制表
            List<string> updateTableIds = SaveProjectTable(prjFileInfo, projectEditInfo, null);
            // Ids of saved tables also go into editPrjInfoIds; editTableIds gets only the distinct
            // ids of specialized tables in the edit set, whether or not they were changed.
            editPrjInfoIds.AddRange(updateTableIds);  //将本次批量编辑的编制表格ID添加到该对象中

            //保存指定性表格的数据信息
            editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(t => t.IsSpecializedTable).Select(t => t.Id).Distinct());
        }
    }
}
