/*
 * Handles one business area's bidder files inside the WPF view model: it upgrades an opened file,
 * loads its project-number, table, attachment and evaluation data, imports values from another
 * template or data package the user picks, writes edited values back, and patches data after an
 * upgrade. UpdateFile decides whether the base-class UpgradeOldArchives runs and then re-reads
 * tender data; AfterUpdate then applies a series of fixes, each gated on the file's version
 * fields. LoadData reads data through the managers and then calls LoadEvaluateAndWordFieldData.
 * That method rebuilds the evaluation lists from the config XML and refills the shared StaticObj
 * sets that lock or pre-fill Word fields. The save methods copy the edit model into the
 * BidderFileInfo, and pass evaluation lists through a JSON round trip so that the file holds its
 * own object instances rather than the editor's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModel.Areas.Sl.VmBuss;
using Caliburn.Micro;
using FileVerification.WPF.ViewModel;
using FileVerification.Business.Interface;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sl;
using FileVerification.Model;
using FileVerification.Business.ProjectReuse;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Common;
using FileVerification.Business.DataManager;
using FileVerification.Business.TxFileUpdate.Sl;
using System.IO;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Common.Entities;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;


namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    /// <summary>
    /// Overrides for this area on top of MainVmBussBase. Every member works on a BidderFileInfo
    /// passed in, or on ProjectFileManager.CurrentBidderFileInfo, and holds no state of its own
    /// beyond what the base class keeps.
    /// </summary>
    public class MainVmBuss_Sl : FileVerification.WPF.ViewModelBase.Buss.MainVmBussBase
    {
        /// <summary>
        /// Hands the Caliburn.Micro window manager and the message box service to the base class.
        /// UpdateFile reaches the message box service through base.MessageBoxService.
        /// </summary>
        public MainVmBuss_Sl(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        { 
        }

        #region 更新

        /// <summary>
        /// Returns true only when an upgrade ran and tender data was re-read. It returns false when
        /// the user declines a version update and no must-update gap exists, and for any update
        /// type other than VersionUpdate or BehindUpdate.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {

            // A version update needs the user's consent. A behind update, in the branch below,
            // upgrades without asking.
            if (prjFileInfo.UpdateType == FileVerification.Common.UpdateType.VersionUpdate)
            {
                string filePath = prjFileInfo.OpenFilePath;
                string content = "";
                // Yes runs the forced upgrade on the local file. No falls through to restoring the
                // template and the must-update check below.
                if (base.MessageBoxService.YesNo("本地投标文件配置版本号：" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + "，是否执行本地文件强制升级操作？\r\n" + content))//执行强制升级
                {
                    // Backs up the data file before it is upgraded, in the same folder, under the
                    // name <name>备份<yyyyMMdd><ext>. Overwrite is true, so a second forced upgrade
                    // on the same day replaces that day's earlier backup instead of failing.
                    File.Copy(filePath, Path.GetDirectoryName(filePath) + @"\" + Path.GetFileNameWithoutExtension(filePath) + "备份" + DateTime.Now.ToString("yyyyMMdd") + Path.GetExtension(filePath), true);

                    // The upgrade must run before ReadTenderData so that the reload sees the
                    // upgraded content.
                    UpgradeOldArchives(prjFileInfo, false);

                    // Re-reads the tender data into prjFileInfo so that the in-memory model
                    // matches the upgraded file.
                    FileVerification.Business.DataManager.ProjectFileManager.Instance.ReadTenderData(prjFileInfo);

                    return true;
                }

                //还原到模板数据
                ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                //如果配置文件版本号相同，强制升级版本大于本地数据文件版本号
                if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion
                    && prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                {
                    // Reached after the user declined, once the template has been restored for
                    // CurrentUpdateVersion. If the config and current versions match but
                    // ConfigMustUpdateVersion is higher than CurrentMustUpdateVersion, the upgrade
                    // still runs. For example, with versions equal and must-update values 4.90
                    // against 4.80, the upgrade runs and the method returns true.
                    UpgradeOldArchives(prjFileInfo, false);

                    FileVerification.Business.DataManager.ProjectFileManager.Instance.ReadTenderData(prjFileInfo);

                    return true;
                }
            }
            else if (prjFileInfo.UpdateType == FileVerification.Common.UpdateType.BehindUpdate)
            {
                // Behind updates skip the prompt and the backup, and go straight to upgrade and
                // reload.
                UpgradeOldArchives(prjFileInfo, false);

                FileVerification.Business.DataManager.ProjectFileManager.Instance.ReadTenderData(prjFileInfo);

                return true;
            }

            // Nothing was upgraded, so callers should not treat the data as reloaded.
            return false;
        }

        /// <summary>
        /// Loads data in a fixed order: project numbers, then tables, then attachments, then
        /// evaluation and Word field state. The later steps read ProjectInfoList, which the first
        /// step fills.
        /// </summary>
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            #region 1、数据读取
            //工程编号数据
            ProjectInfoManager.LoadProjectNumberData(bidderFile);

            //工程量清单数据
            ProjectTableManager.LoadProjectTableData(bidderFile);

            //附件文件数据
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            #endregion

            // Needs ProjectInfoList already loaded. It reads the section id, the sync flags and
            // the default values from it.
            LoadEvaluateAndWordFieldData(bidderFile);

            // Only an existing file has saved evaluation form data to overlay. A new file keeps
            // the values just built from the config XML.
            if (!isNewFile)
            {
                // Runs after LoadEvaluateAndWordFieldData has rebuilt the lists, so saved form
                // data is applied to freshly built entries.
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }
        }

        /// <summary>
        /// Sets the supplement-tender flag, rebuilds the four evaluation lists from the Data
        /// elements of the config XML, and fills StaticObj.DiabledWordFields and
        /// SyncCanEditWordFieldDict. It then sets row visibility, saves config.xml and clears
        /// IsValueChange on every project info.
        /// </summary>
        private void LoadEvaluateAndWordFieldData(BidderFileInfo bidderFile)
        {
            //全局判断是否为再装配
            var isSupplementTenderInfo = bidderFile.ProjectInfoList
                   .FirstOrDefault(p => p.Name == Define.IsSupplementTender);

            // When no project info carries the supplement-tender name, the flag keeps whatever
            // value it already had.
            if (isSupplementTenderInfo != null)
            {
                // Only the exact value "SupTender" sets the flag. Any other value, including case
                // variants, clears it.
                bidderFile.IsSupplementTender = isSupplementTenderInfo.Value == "SupTender";
            }

            //初始化评审数据
            var xRoot = bidderFile.XElementConfig.Element(Define.Datas);
            //评审清单数据存在
            var xEleEvaluates = xRoot != null ? xRoot.Elements(Define.Data) : null;
            // Without a Datas element the evaluation lists are neither cleared nor reloaded, so
            // they keep their current contents.
            if (xEleEvaluates != null)
            {
                var isNewEvaluate = FormatHelper.SortIdxCompare(bidderFile.UpdateVersionInfo.ConfigUpdateVersion, "5.7.2.1", true); //判断是否加载新版评审条文
                // All four lists are emptied first so the reload starts from empty lists. Both
                // loading branches only add entries.
                bidderFile.TechArticlesList.Clear();
                bidderFile.TechArticlesListSwb.Clear();
                bidderFile.PrimaryEvaluateInfoList.Clear();
                bidderFile.SwbPrimaryEvaluateInfoList.Clear();

                // Section id from the first project info whose WordFieldName is the standard id
                // field. It is null when there is none, and then only the "subjevtestswb" branch
                // below can match.
                string id = bidderFile.ProjectInfoList
                        .Where(p => p.WordFieldName == Define.StandardIdFiledName)
                        .Select(x => x.Value).FirstOrDefault();//获取标段值


                // Each Data element goes to a loader chosen by its Type attribute together with
                // the section id. For example, with id "15065", "subjevtest" goes to the primary
                // list, "subjevtestjs" to the tech list, and "objtest" and "subjevtest2" are
                // skipped.
                if (isNewEvaluate)
                {
                    // Within each list, order follows document order of the Data elements.
                    foreach (var xEle in xEleEvaluates)
                    {
                        // The null check on the Type attribute is repeated in every branch, so an
                        // element without Type matches none of them and is skipped.
                        if (xEle.Attribute(Define.Type) != null && xEle.Attribute(Define.Type).Value == "subjevtest"
                               && (id == "13579" || id == "15065"))
                        {
                            //提取主观评审初始化数据(仅1和2编号)
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                        }
                        else if (xEle.Attribute(Define.Type) != null && xEle.Attribute(Define.Type).Value == "subjevtest2"
                               && id == "16251")
                        {
                            //提取主观评审初始化数据(仅3编号)
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                        }
                        else if (xEle.Attribute(Define.Type) != null && xEle.Attribute(Define.Type).Value == "subjevtest3"
                                && id == "16892")
                        {
                            //提取主观评审初始化数据(仅4编号)
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                        }
                        else if (xEle.Attribute(Define.Type) != null && xEle.Attribute(Define.Type).Value == "subjevtestswb")
                        {
                            //提取商务标窗口主观评审初始化数据
                            EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                        }
                        else if (xEle.Attribute(Define.Type) != null && xEle.Attribute(Define.Type).Value == "objtest"
                               && (id == "13579" || id == "16892"))
                        {
                            //提取技术标窗口关联评审初始化数据(仅编号1，4)
                            EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                        }
                        else if (xEle.Attribute(Define.Type) != null && xEle.Attribute(Define.Type).Value == "subjevtestjs" && id == "15065")
                        {
                            //提取技术标窗口关联评审初始化数据(仅编号2)
                            EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                        }
                    }
                }
                else
                { 
                    //旧文件加载
                    foreach (var xEle in xEleEvaluates)
                    {
                        // Older config versions load by Type alone, with no section-id filter, and
                        // know only three types.
                        var t = XmlHelper.GetXmlAttributeValue(xEle, Define.Type);
                        // Every "subjevtest" element feeds the primary list, whatever the section
                        // id.
                        if (t == "subjevtest")
                        {
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                        }
                        else if (t == "subjevtestswb")
                        {
                            //提取商务标窗口主观评审初始化数据
                            EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                        }
                        else if (t == "objtest")
                        {
                            // In the old path, "objtest" elements feed the tech list for every
                            // section.
                            EvaluateInfoManager.LoadTechEvaluateInfo(bidderFile, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                        }
                    }
                }
            }

            #region 处理WORD标签是否可操作。如果不可操作，则把标签进行锁定
            // 先清空内容。
            StaticObj.DiabledWordFields.Clear();
            // The two StaticObj collections are shared state read later by the Word editing code,
            // for example DynamicSwitchWord in AfterUpdate. They are cleared so that entries from
            // a previously loaded file do not carry over.
            StaticObj.SyncCanEditWordFieldDict.Clear();

            // Each project info is matched to its validation entry by Id. Entries without a
            // validation record or without a WordFieldName are ignored.
            foreach (ProjectNumberInfo prjInfo in bidderFile.ProjectInfoList)
            {
                // 寻找已登记的Word合法性校验
                var valinfo = bidderFile.ValidateList.FirstOrDefault(x => x.Id == prjInfo.Id);
                // The first ValidateList entry with the same Id is used. Later duplicates with
                // that Id are not looked at.
                if (valinfo != null && !string.IsNullOrEmpty(valinfo.WordFieldName))
                {
                    // Sync fields are decided only by value and edit permission. The hidden-field
                    // and default-value rules below do not apply to them.
                    if (prjInfo.IsSync)
                    {
                        // 当该工程信息是同步
                        // 若不可编辑同步，则把该项置为不可操作状态
                        // 若可编辑同步，则登记默认值。
                        if (!string.IsNullOrEmpty(prjInfo.Value) && !prjInfo.IsCanEditAfterSync)
                        {
                            // A synced value that may not be edited after sync locks the field.
                            // IsEnabled holds the strings "false" or "true", not a bool.
                            valinfo.IsEnabled = "false";
                            StaticObj.DiabledWordFields.Add(valinfo.WordFieldName);
                        }
                        else
                        {
                            // Either the synced value is empty or editing after sync is allowed.
                            // The field stays editable and its default value is registered for
                            // filling into Word.
                            valinfo.IsEnabled = "true";
                            // The field name becomes a key here and in the default-value branch
                            // below, so it must not appear twice among the matched entries.
                            StaticObj.SyncCanEditWordFieldDict.Add(valinfo.WordFieldName, prjInfo.DefaultValue);
                        }
                    }
                    else if (valinfo.IsHtField && valinfo.IsEnabled == "false")
                    {
                        // 加入到缓存文档中。 禁止编辑。
                        StaticObj.DiabledWordFields.Add(valinfo.WordFieldName);
                    }
                    else if (!string.IsNullOrWhiteSpace(prjInfo.DefaultValue)
                             && valinfo.IsCheckBox != "true"
                             && valinfo.Type != "Select"
                             && valinfo.Type != FileVerification.Common.Entities.Constants.TipType
                             && valinfo.Type != FileVerification.Common.Entities.Constants.SpecCharType
                             && valinfo.WordFieldName != null)
                    {
                        // 有默认内容的，而且也能编辑的，则把默认值载入进来。当后续该项不为空，而Word中为空时，则把该项写到Word中。
                        StaticObj.SyncCanEditWordFieldDict.Add(valinfo.WordFieldName, prjInfo.DefaultValue);
                    }
                }
            }
            #endregion

            //设置行是否可见
            ProjectInfoManager.SetProjectInfoVisible(bidderFile, bidderFile.ProjectInfoList);
            //保存工程编号信息 
            bidderFile.XElementConfig.Save(bidderFile.BaseDir + "config.xml");

            #region WORD数据加载后，处理相关的状态
            // Loading assigns values. Clearing IsValueChange here keeps SaveProjectInfo and
            // SaveProjectReuseInfo from treating loaded values as user edits.
            foreach (ProjectNumberInfo prjInfo in bidderFile.ProjectInfoList)
            {
                prjInfo.IsValueChange = false;
            }
            #endregion

        }

        /// <summary>
        /// Lets the user pick a template or data package, unzips it to a temp folder, and builds
        /// project-number and table collections from it for reuse in the current file. It returns
        /// false when the dialog is cancelled, the file is missing, unzipping fails or the type is
        /// not recognised. Only the last of these sets errorMsg.
        /// </summary>
        public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            // Both out collections are assigned empty instances right away, so callers always
            // receive non-null collections, even on the false paths.
            errorMsg = string.Empty;

            //新建空集合
            prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            tables = new ThreadSafeObservableCollection<ProjectTable>();

            // Working collections. The reuse builders fill these from the chosen package before
            // the results are filtered into prjInfos and tables.
            var mappProjInfs = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            var mappProjTabls = new ThreadSafeObservableCollection<ProjectTable>();
            var waitingValidList = new ThreadSafeObservableCollection<ValidateInfo>();
            var waitingSelectList = new ThreadSafeObservableCollection<SelectInfo>();

            // A WinForms dialog opened from WPF code. The filter offers the template, data and
            // reassembly template extensions as three groups.
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "投标人附件模板|*.ztm;*.ztb|投标人附件报价数据文件|*.tfx|重装配投标人附件模板|*.xzt;*.xzb";

            // Cancelling the dialog ends at the final return false.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Collects table validation results from ProjectTablesBuild.
                var savetabreses = new List<TableValidate>();
                string filePath = openFileDialog.FileName;
                if (File.Exists(filePath))
                {
                    // The extension is lowercased so that ".ZTM" takes the same branch as ".ztm".
                    var extension = Path.GetExtension(filePath).ToLower();
                    string zstBaseDataPath = "";
                    string reloadData = "";
                    string templePath = "";
                    // A folder under the system temp path, named after a random file name without
                    // its extension, so separate imports do not collide.
                    string fileUnCompressPath = Path.GetTempPath() + Path.GetFileNameWithoutExtension(Path.GetRandomFileName());//文件解压的临时文件夹
                    // An unzip failure returns false with errorMsg still empty.
                    if (ZipHelper.UnZipFiles(filePath, fileUnCompressPath, false, ""))//解压文件
                    {
                        // Exactly one of these flags must end up true. It decides which default
                        // config is prepared and how results are shaped.
                        bool isZzt = false;
                        bool isZxzt = false;
                        // For .ztm and .ztb, the template kind comes from the section type
                        // attribute on the root of the unzipped base data XML.
                        if (extension == ".ztm" || extension == ".ztb")
                        {
                            templePath = fileUnCompressPath + @"\ztdis.base.data.xml";

                            // 从XML中取得模板类型。
                            var xelemSectionType = XDocument.Load(templePath).Root;
                            // The attribute is compared with enum member names, so it must spell a
                            // TemplateFileType name exactly.
                            var sectionType = XmlHelper.GetXmlAttributeValue(xelemSectionType, Define.SectionType);

                            // Only the 投标段 and 重装配标段 names set a flag. Any other section type
                            // reaches the error return below.
                            isZzt = sectionType == TemplateFileType.投标段.ToString();
                            isZxzt = sectionType == TemplateFileType.重装配标段.ToString();

                            // 迁移列表信息。
                            reloadData = fileUnCompressPath + @"\othersectiondata.xml";//算法数据 
                        }
                        else if (extension == ".tfx")
                        {
                            //历史投遗数据
                            //tbqd_shuju.data.xml 存有工程编号表格数据，主要用于迁移工程编号表格数据

                            isZzt = true;
                            // .tfx packages always count as the first kind. The first unzipped
                            // file whose name ends in tbqd_shuju.data.xml is the data source; if
                            // none exists the path is null and neither data load below runs.
                            zstBaseDataPath = Directory.GetFiles(fileUnCompressPath + @"\")
                                .Where(x => x.ToLower().EndsWith("tbqd_shuju.data.xml")).FirstOrDefault();
                        }
                        else if (extension == ".xzt")
                        {
                            // 只有大段的分标才有重装配的结构。
                            isZxzt = true;

                            // 迁移列表信息。
                            zstBaseDataPath = Directory.GetFiles(fileUnCompressPath + @"\Old Data\")
                                .Where(x => x.ToLower().EndsWith("data.xml")).FirstOrDefault();
                        }

                        // This also catches .xzb files, which the dialog filter offers but no
                        // branch above handles.
                        if (!isZzt && !isZxzt)
                        {
                            // The temp folder is not deleted on this return.
                            errorMsg = "请选择正确的投标文件数据文件。";
                            return false;
                        }

                        if (isZzt)
                        {
                            // Prepares the configuration from the given zip, then points
                            // templePath at the application's default config. For .ztm and .ztb
                            // this replaces the base data path set earlier.
                            ConfigInfoManager.PrepareFileTemplateFile(@"Configs/config.zip", "", "");
                            templePath = System.AppDomain.CurrentDomain.BaseDirectory + @"XmlConfigs/defaultConfig.xml";
                        }
                        else if (isZxzt)
                        {
                            // Same as above, with the reassembly config set.
                            ConfigInfoManager.PrepareFileTemplateFile(@"ConfigsZxzt/config.zip", "", "");
                            templePath = System.AppDomain.CurrentDomain.BaseDirectory + @"XmlConfigsZxzt/defaultConfig.xml";
                        }

                        // templePath is always set by one of the two branches above once the type
                        // check has passed.
                        if (!string.IsNullOrEmpty(templePath))
                        {
                            // Builds project infos and validation entries from the default config,
                            // with the current file's BaseDir. It returns the config element used
                            // for tables and select options below.
                            var reloadXElemConfig = ProjectReuseManager.ProjectInfosBuild(mappProjInfs, waitingValidList, templePath, ProjectFileManager.CurrentBidderFileInfo.BaseDir);

                            // Table definitions come from the same config element, so tables and
                            // project infos share one template.
                            ProjectReuseManager.ProjectTablesBuild(mappProjTabls, waitingValidList, savetabreses, reloadXElemConfig);

                            // A data file path (from .tfx or .xzt) takes precedence. The
                            // othersectiondata.xml path set for .ztm and .ztb is used only when no
                            // such path exists.
                            if (!string.IsNullOrEmpty(zstBaseDataPath))
                            {
                                // The package's data document is loaded once and used for both
                                // project infos and table fields.
                                var xdocumentOcean = XDocument.Load(zstBaseDataPath);

                                // Fills the template-built project infos with the package's
                                // values.
                                ProjectReuseManager.ProjectInfoCmpt(mappProjInfs, waitingValidList, xdocumentOcean);

                                // Same filling for the table fields.
                                ProjectReuseManager.ProjectTableFieldCmpt(mappProjTabls, xdocumentOcean, true);
                            }
                            else if (!string.IsNullOrEmpty(reloadData))
                            {
                                // For .ztm and .ztb the values come straight from
                                // othersectiondata.xml.
                                ProjectInfoManager.GetAllModel(reloadData, mappProjInfs);
                                // Table rows come from the same file.
                                ProjectInfoManager.GetProjectTableList(reloadData, mappProjTabls);
                            }

                            #region 合法性加载

                            //配置文件在这里为包含选项,所以取得选项。
                            var waitingValidFiles = reloadXElemConfig.XPathSelectElements("//Info[@Id]") //从默认配置信息中检索
                                                                     .ToList();
                            // ToList never returns null. The guard matters only for an empty
                            // match, when select lists are left unchanged.
                            if (waitingValidFiles != null && waitingValidFiles.Count > 0)
                            {
                                // Fills waitingSelectList with options from every config Info
                                // element that has an Id attribute.
                                ProjectReuseManager.SelectListUpdate(waitingSelectList, waitingValidFiles);
                            }

                            #endregion

                            #region 在本类重新设置相关值包括隐藏，选中状态,计算方式信息
                            // The first kind imports every non-empty value directly. The
                            // reassembly kind maps tables onto the current file's table layout
                            // instead.
                            if (isZzt)
                            {
                                // Project infos with an empty Value are dropped, so only values
                                // the package actually carries are offered for reuse.
                                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(mappProjInfs
                                                .Where(x => !string.IsNullOrEmpty(x.Value))
                                                .ToList());
                                // Each kept value is normalised in place by the reuse manager.
                                foreach (ProjectNumberInfo info in prjInfos)
                                {
                                    ProjectReuseManager.FormatProjectInfoValue(info);
                                }
                                // Tables with no rows are dropped as well.
                                tables = new ThreadSafeObservableCollection<ProjectTable>(mappProjTabls
                                                .Where(x => x.TabRows != null && x.TabRows.Count > 0)
                                                .ToList());
                                // Every kept table shows its select column and every row starts
                                // selected, so a plain import reuses everything unless the user
                                // unticks rows.
                                foreach (ProjectTable item in tables)
                                {
                                    item.IsShowSelect = true;
                                    foreach (ProjectSpecializedRowInfo rowInfo in item.TabRows)
                                    {
                                        rowInfo.IsSelected = true;
                                        // Rows hold a back-reference to the table they belong to.
                                        rowInfo.PrjTable = item;

                                        foreach (ProjectSpecializedInfo specInfo in rowInfo.TabRows.Values)
                                        {
                                            // Each cell value in a row is normalised the same way
                                            // as project info values.
                                            ProjectReuseManager.FormatProjectSpecializedInfoValue(specInfo);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // If this model file is missing, tables keeps the empty collection
                                // assigned at the start and no tables are imported.
                                var bidderFileModel = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"XmlConfigsZxzt/defaultConfig.model");
                                // Word field names shared by the real and the default template
                                // guide how the old tables are mapped.
                                if (File.Exists(bidderFileModel))
                                {

                                    //数据值拷贝
                                    var sameWords = ProjectReuseManager.GetSameWordFieldName(prjInfos, mappProjInfs, bidderFileModel); //实际模板与默认模板相同的Word标签Name
                                    //旧模板列表
                                    ThreadSafeObservableCollection<ProjectTable> projectTableList = new ThreadSafeObservableCollection<ProjectTable>(
                                        JsonHelper.Deserialize<List<ProjectTable>>(
                                            JsonHelper.Serialize(ProjectFileManager.CurrentBidderFileInfo.ProjectTableList.ToList())
                                        ));
                                    // The current file's tables were cloned through a JSON round
                                    // trip just above. Clearing rows on the clones therefore
                                    // leaves ProjectFileManager.CurrentBidderFileInfo untouched,
                                    // and the empty clones serve as the target layout.
                                    foreach (ProjectTable table in projectTableList)
                                    {
                                        // A null TabRows is replaced with an empty collection so
                                        // the mapper always gets a usable row list.
                                        if (table.TabRows != null)
                                        {
                                            table.TabRows.Clear();
                                        }
                                        else
                                        {
                                            // New empty row collection for clones that had none.
                                            table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                                        }
                                    }
                                    // Fills the tables out collection from the package tables,
                                    // shaped to the cleared clones.
                                    ProjectReuseManager.ProjectTableMapperDic(tables, mappProjTabls, sameWords, projectTableList);
                                }
                            }

                            #endregion
                        }

                        #region 排除当前文件中不可编辑的同步数据

                        // Drops any imported value whose Word field is synced in the current file
                        // and locked after sync. For example, if the current file has a field
                        // synced with IsCanEditAfterSync false, an imported value for that field
                        // is discarded.
                        prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(
                            prjInfos
                                .Where(x => !ProjectFileManager.CurrentBidderFileInfo.ProjectInfoList
                                    .Any(y => y.IsSync && !y.IsCanEditAfterSync && y.WordFieldName == x.WordFieldName))
                                .ToList());

                        // Visibility is worked out against the current file, not the package.
                        ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos); //设置行是否可见
                        //删除文件夹
                        FileHelper.DeleteFileByDirectory(new DirectoryInfo(fileUnCompressPath));

                        #endregion

                        // Success. The temp folder has just been deleted on this path.
                        return true;
                    }
                }
            }

            // Reached when the dialog was cancelled or the chosen file no longer exists.
            return false;

        }


        /// <summary>
        /// Commits an edit session into prjFileInfo. editPrjInfoIds receives saved project info ids
        /// plus the generated Word field names from SaveProjectTable; editTableIds receives the
        /// distinct ids of changed tables.
        /// </summary>
        public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            // Runs before SaveEditProjectNumberInfo, while prjFileInfo still holds the previous
            // values.
            projectEditInfo.ValueChangedWordCatalogIds(prjFileInfo);
            // Copies the edited project numbers into the file info and returns the ids it saved.
            var prjInfoIdList = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            editPrjInfoIds.AddRange(prjInfoIdList);

            // Here the template list is always reloaded. SaveProjectReuseInfo reloads it only when
            // catalogs need reloading.
            ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);

            // ZBR and ZBDL data is saved only when some entry has one of the two attribute types,
            // a non-empty value and IsValueChange set.
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                //保存果监理和驻地数据
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            // Only the Word catalogs flagged by the edit session are reloaded in the Word editor
            // view model.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)//需要重新载入的模板
            {
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            // Must run after the project numbers are saved, because the generated texts are
            // written into prjFileInfo.ProjectInfoList.
            var tabIdLis = SaveProjectTable(prjFileInfo, projectEditInfo);

            editPrjInfoIds.AddRange(tabIdLis);

            // Changed tables are listed once each, even when several edited entries share an Id.
            editTableIds.AddRange(projectEditInfo.AllProjectTableList
                .Where(x => x.IsValueChange)
                .Select(x => x.Id)
                .Distinct()
                .ToList());

            #region 评审相关数据序列化转换
            // The primary evaluation list is copied back only when the comparison helper accepts
            // the config version. The other three lists are always copied.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "5.7.2.1", true))//判断是否为详细评审升级版本后
            {                
                //把主观评审信息从Project序列化到PrjFormData
                var txJsonData = JsonHelper.Serialize(projectEditInfo.PrimaryEvaluateInfoList);
                // The JSON round trip produces fresh instances, so later edits in the editor do
                // not change the saved file info through shared references.
                prjFileInfo.PrimaryEvaluateInfoList.ResetList(
                    JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(txJsonData));
            }

            //把技术条文信息从Project序列化到PrjFormData
            var tenderArticleJson = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            // Tech articles are copied the same way.
            prjFileInfo.TechArticlesList.ResetList(
                JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(tenderArticleJson));

            var txJsonDataSwb = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            // The same JSON round trip applies to the business-bid primary list.
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(
                JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(txJsonDataSwb));
            #endregion

            #region 商务标
            var tenderArticleJsonSwb = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);

            // Business-bid articles are copied the same way.
            prjFileInfo.TechArticlesListSwb.ResetList(FileVerification.Common.JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(tenderArticleJsonSwb));

            #endregion
        }

        /// <summary>
        /// The reuse import variant of SaveProjectInfo. It reports no ids, never copies
        /// PrimaryEvaluateInfoList, and reloads Word templates only when catalogs are flagged.
        /// </summary>
        public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            // The returned id list is not needed in this variant.
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);

            // Same ZBR and ZBDL trigger as in SaveProjectInfo.
            if (projectEditInfo.AllProjectNumberList.Any(x => (!string.IsNullOrEmpty(x.ZbrAttributeType) || !string.IsNullOrEmpty(x.ZbdlAttributeType)) && !string.IsNullOrEmpty(x.Value) && x.IsValueChange))
            {
                //保存果监理和驻地数据
                ProjectInfoManager.SaveZbrAndZbdlInfo(prjFileInfo);
            }
            // Templates are reloaded only when some catalog needs it, and the reload comes before
            // the Word editor loads those catalogs.
            if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)//需要重新载入的模板
            {
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
            }
            // Called for its effects on prjFileInfo. The generated field names are not reported
            // here.
            var tabIdLis = SaveProjectTable(prjFileInfo, projectEditInfo);

            #region 评审相关数据序列化转换

            //把技术条文信息从Project序列化到PrjFormData
            var tenderArticleJson = JsonHelper.Serialize(projectEditInfo.TechArticlesList);
            // JSON copy of the tech articles into the file info.
            prjFileInfo.TechArticlesList.ResetList(FileVerification.Common.JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(tenderArticleJson));

            var txJsonDataSwb = JsonHelper.Serialize(projectEditInfo.SwbPrimaryEvaluateInfoList);
            // The business-bid primary list is copied back here, while the main primary list is
            // left as it was.
            prjFileInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(txJsonDataSwb));

            #endregion

            #region 商务标
            var tenderArticleJsonSwb = JsonHelper.Serialize(projectEditInfo.TechArticlesListSwb);
            // Business-bid articles are copied back as fresh instances.
            prjFileInfo.TechArticlesListSwb.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(tenderArticleJsonSwb));

            #endregion
        }

        /// <summary>
        /// Saves tables into prjFileInfo and regenerates two derived texts when their source tables
        /// changed. It returns the Word field names whose values were regenerated: none, one or
        /// both of HTZzBianzhiShuoming and HTZzZongze.
        /// </summary>
        public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // specTables restricts the save to the given tables. Without it, every table in the
            // edit session is saved.
            var tables = specTables == null ? projectEditInfo.AllProjectTableList : specTables;
            var tableIdList = new List<string>();
            // Tables are saved first, because the texts below are built from
            // prjFileInfo.ProjectTableList, which must already hold the edits.
            prjFileInfo.SaveEditProjectTable(tables);

            //将工程编号数据保存进去
            if (tables.Any(x => x.Code == Define.ZzTableCode3 && x.IsValueChange))
            {
                //提取编制说明
                var pNumber = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "HTZzBianzhiShuoming");
                // Without a matching project info the text is not built, but the field name is
                // still added to the result.
                if (pNumber != null)
                {
                    // The text is built from all of the file's tables for this table code, with
                    // the flag set to true.
                    var v = Env_Sl.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, Define.ZzTableCode3, true);
                    pNumber.Value = v;
                }
                // Reported whenever a table with this code changed, even when no project info took
                // the text.
                tableIdList.Add("HTZzBianzhiShuoming");
            }
            if (tables.Any(x => x.Code == Define.ZzTableCode2 && x.IsValueChange))
            {
                //提取总则
                var pNumber = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "HTZzZongze");
                // Same rule for the second derived text.
                if (pNumber != null)
                {
                    // Built for the other table code, with the flag set to false.
                    var v = Env_Sl.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, Define.ZzTableCode2, false);
                    pNumber.Value = v;
                }
                // Added under the same conditions as the first name.
                tableIdList.Add("HTZzZongze");
            }
            // The order is fixed: the first derived name comes before the second when both are
            // present.
            return tableIdList;
        }

        #endregion

        #region 后续升级工作
        /// <summary>
        /// Runs a series of data patches after an upgrade. Each block is gated on
        /// ConfigUpdateVersion, CurrentUpdateVersion or CurrentMustUpdateVersion, so a file far
        /// behind can receive several blocks in one call. Apart from one else-if chain, the blocks
        /// are independent ifs run in order, and most end by refreshing all Word documents.
        /// </summary>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            //重新评审升级后处理的工作
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.72m)
            {
                // Files with a must-update version below 4.72 get text fixes in two evaluation
                // tables.
                foreach (var prm in prjFileInfo.PrimaryEvaluateInfoList)
                {
                    // The suffix is appended only when missing, so running this again does not
                    // double it.
                    if (prm.PSYS == "信用及环保评定表" && !prm.PSBZ.EndsWith("、指"))
                    {
                        prm.PSBZ = prm.PSBZ + "、指";
                    }
                    else if (prm.PSYS == "咨询业绩评定表" && !prm.PSBZ.Contains("<$选择框-1$>（如有）"))
                    {
                        // The bracketed marker is replaced only when the "（如有）" form is not
                        // already present.
                        prm.PSBZ = prm.PSBZ.Replace("<$选择框-1$>", "<$选择框-1$>（如有）");
                    }
                }
                // Regenerates every Word document from the patched data.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "5.7.2.1"
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.76m)
            {
                var ids = prjFileInfo.ProjectInfoList
                    .Where(p => p.WordFieldName == "HTGgwlljbl3gj" || p.WordFieldName == "HTGgwlljbl10gj"
                                || p.WordFieldName == "HTGgwlljbl50gj")
                    .ToList();

                //执行该类型项的设置为初始数据10的时候
                foreach (var id in ids)
                {
                    // Value and DefaultValue are both reset, so the default now matches the new
                    // value.
                    id.Value = "10";
                    id.DefaultValue = "10";
                }

                // ToArray iterates over a snapshot of the list while items are edited.
                foreach (var prm in prjFileInfo.PrimaryEvaluateInfoList.ToArray())
                {
                    if (prm.PSYS == "信誉评定表")
                    {
                        // Only that evaluation table has its reference text rewritten.
                        prm.PSBZ = prm.PSBZ.Replace("9.10.3", "9.10.4");
                    }
                }

                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }
            else if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "5.7.2.1"
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.80m)
            {
                // Each field is looked up separately and set only if present. Absent fields are
                // skipped without error.
                ProjectNumberInfo info = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTGgwlljbl3gjzb")
                    .FirstOrDefault();
                if (info != null)
                {
                    info.Value = "3%";
                }
                info = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTGgwlljbl10gjzb")
                    .FirstOrDefault();
                if (info != null)
                {
                    info.Value = "10%";
                }
                info = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTGgwlljbl50gjzb")
                    .FirstOrDefault();
                if (info != null)
                {
                    info.Value = "50%";
                }
                info = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTGgwlljbl3zb")
                    .FirstOrDefault();
                if (info != null)
                {
                    info.Value = "3%";
                }
                info = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTGgwlljbl10zb")
                    .FirstOrDefault();
                if (info != null)
                {
                    info.Value = "10%";
                }
                info = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTGgwlljbl50zb")
                    .FirstOrDefault();
                if (info != null)
                {
                    info.Value = "50%";
                }
                // Refreshes the documents after the percentage values are set.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }
            else if (FormatHelper.SortIdxCompare("5.7.2.1", prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, true)
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.82m)
            {
                ProjectNumberInfo info = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTGgwlljbl3gjzb")
                    .FirstOrDefault();
                if (info != null)
                {
                    info.Value = "3%";
                }
                info = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTGgwlljbl10gjzb")
                    .FirstOrDefault();
                if (info != null)
                {
                    info.Value = "10%";
                }
                info = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTGgwlljbl50gjzb")
                    .FirstOrDefault();
                if (info != null)
                {
                    info.Value = "50%";
                }
                info = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTGgwlljbl3zb")
                    .FirstOrDefault();
                if (info != null)
                {
                    info.Value = "3%";
                }
                info = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTGgwlljbl10zb")
                    .FirstOrDefault();
                if (info != null)
                {
                    info.Value = "10%";
                }
                info = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTGgwlljbl50zb")
                    .FirstOrDefault();
                if (info != null)
                {
                    info.Value = "50%";
                }
                // Refreshes the documents for the third link of the chain.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            // Independent of the chain above, so it can run after one of its blocks. It rebuilds
            // the evaluation lists from the config while keeping user-written text on three
            // specific entries.
            if (FormatHelper.SortIdxCompare("5.7.2.1", prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, true)
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.83m)
            {
                // Without Datas the lists are left alone, but the Word refresh at the end of the
                // block still runs.
                var xe1 = prjFileInfo.XElementConfig.Element(Define.Datas);
                var xEleEvaluates = xe1 != null ? xe1.Elements(Define.Data) : null;
                if (xEleEvaluates != null)
                {
                    // The entries whose text must survive are captured before the lists are
                    // cleared.
                    var data = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "人员资格评定表");
                    var data2 = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.TitleNum == "9.10.2.4");
                    var data3 = prjFileInfo.SwbPrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "人员资格评定表");

                    // The tech articles are rebuilt only when fewer than 5 are present. With 5 or
                    // more the existing list is kept and "objtest" elements are skipped.
                    var reloadTechArticles = prjFileInfo.TechArticlesList.Count < 5;
                    if (reloadTechArticles)
                    {
                        prjFileInfo.TechArticlesList.Clear();
                    }
                    // The other three lists are always rebuilt.
                    prjFileInfo.TechArticlesListSwb.Clear();
                    prjFileInfo.PrimaryEvaluateInfoList.Clear();
                    prjFileInfo.SwbPrimaryEvaluateInfoList.Clear();

                    foreach (var xEle in xEleEvaluates)
                    {
                        // Loads by Type alone, like the old path in LoadEvaluateAndWordFieldData,
                        // with no section-id filter.
                        var t = XmlHelper.GetXmlAttributeValue(xEle, Define.Type);
                        if (t == "subjevtest")
                        {
                            //提取主观评审初始化数据
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                        }
                        else if (t == "subjevtestswb")
                        {
                            //提取商务标窗口主观评审初始化数据
                            EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(prjFileInfo, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                        }
                        else if (t == "objtest")
                        {
                            // Tech articles are appended only when the list was cleared above,
                            // which avoids adding to a kept list.
                            if (reloadTechArticles)
                            {
                                EvaluateInfoManager.LoadTechEvaluateInfo(prjFileInfo, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                            }
                        }
                    }
                    // The captured text and file node are restored onto the fresh entries matched
                    // by the same lookup. This happens only when the entry exists both before and
                    // after the rebuild.
                    var x = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "人员资格评定表");
                    if (x != null && data != null)
                    {
                        x.PSBZ = data.PSBZ;
                        x.FileNodeNew = data.FileNodeNew;
                    }
                    x = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.TitleNum == "9.10.2.4");
                    if (x != null && data2 != null)
                    {
                        x.PSBZ = data2.PSBZ;
                        x.FileNodeNew = data2.FileNodeNew;
                    }
                    x = prjFileInfo.SwbPrimaryEvaluateInfoList.FirstOrDefault(p =>
                        p.PSYS == "人员资格评定表");
                    if (x != null && data3 != null)
                    {
                        x.PSBZ = data3.PSBZ;
                        x.FileNodeNew = data3.FileNodeNew;
                    }
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            // A single config version with must-update below 4.90 gets two evaluation entries
            // renamed and their guidance replaced.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "5.7.4.3.36" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.90m)
            {
                var data = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.TitleNum == "9.10.14.1");
                if (data != null)
                {
                    data.PSYS = "类似工程经历评定表";
                    data.PSBZ = "填写要求：\r\n1、本处填写类似工程的主观先进之处：无则无。";
                    // The first entry also has its file node cleared.
                    data.FileNodeNew = "";
                }
                data = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.TitleNum == "9.10.14.2");
                if (data != null)
                {
                    data.PSYS = "业绩评定表";
                    data.PSBZ = "填写要求：1、本处填写类似工程的客观需要修改点（投标人自动审查、界面填写）。" + Environment.NewLine + "2、投标人对业绩参与时间较早、编写投标文件时内容混乱、分类档次不准、表述有明显错误等，招标人不予扣分。";
                }
                // Refreshes the documents after the two entries are rewritten.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "5.7.5.2"
                && FormatHelper.SortIdxCompare("5.7.5.2", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                var data = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.PSYS == "信誉及企业环保评定表");
                if (data != null)
                {
                    // The verbatim string keeps its line breaks, so the selection-box markers sit
                    // on their own lines in the stored text.
                    data.PSBZ = @"<$选择框-1$>
*企业资质“环保体系”“安全资质”认证由报价部汇平台审核辅助确认。
</$选择框-1$>
";
                }
                // The entry with title number 9.10.3 gets the same kind of boxed text.
                data = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.TitleNum == "9.10.3");
                if (data != null)
                {
                    data.PSBZ = @"<$选择框-1$>
*企业信誉情况由报价部汇平台审核辅助确认。
</$选择框-1$>
";
                }
                // Refreshes the documents after the text replacements.
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            // Resets one template-type field to its default and runs a further update routine.
            // Both comparison helper calls must accept their arguments.
            if (FormatHelper.SortIdxCompare("5.7.5.6", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "5.7.5.0", false))
            {
                var pInfo = prjFileInfo.ProjectInfoList
                    .Where(p => p.WordFieldName == "FGBASTempTbsoftTbtype")
                    .FirstOrDefault();
                if (pInfo != null)
                {
                    pInfo.Value = pInfo.DefaultValue;
                    // The update routine and the Word refresh run only when the field exists.
                    TxFileUpdate_Sl.UpdateTx_4_16(prjFileInfo);
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }
            }

            // Checks CurrentUpdateVersion, not ConfigUpdateVersion, and needs must-update below
            // 4.98.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "5.7.2.1" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.98m) 
            {
                var data = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.FileNodeNew == "2、其他企业信用");
                if (data != null)
                {
                    // Renumbers the file node, and refreshes Word only when a matching entry was
                    // found.
                    data.FileNodeNew = "3、其他企业信用";
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }
            }

            // The final block fixes two flags, rewrites the section id to a numeric code, and then
            // rebuilds the evaluation lists, the data XML and the Word template links for that
            // section.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "5.7.2.1", true)
                && FormatHelper.SortIdxCompare("5.7.2.1", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                // Sets the value only when the field exists.
                var zbJson = prjFileInfo.ProjectInfoList
                              .Where(x => x.WordFieldName == "HTTabJSCSZCJL3gj")
                              .FirstOrDefault();
                if (zbJson != null)
                {
                    zbJson.Value = "否";
                }

                //投标补偿部分的更改。
                var jbfttab34lData = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "HTTabTBFTLTBBCttyong34l")
                    .FirstOrDefault();
                // Sets the value only when the field exists.
                if (jbfttab34lData != null)
                {
                    jbfttab34lData.Value = "是";
                }

                var xeDatas = prjFileInfo.XElementConfig.Element(Define.Datas);
                var xEleEvaluates = xeDatas != null ? xeDatas.Elements(Define.Data) : null;

                //标段值
                var standardInfo = prjFileInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == Define.StandardIdFiledName)
                    .FirstOrDefault();
                // With no section id field, everything below, including the evaluation rebuild and
                // the Word relinking, is skipped.
                if (standardInfo != null)
                {
                    // The section text is matched by substring. Text containing "编号4" maps to
                    // 16892, text containing "编号2" maps to 15065, and anything else maps to 13579.
                    if (standardInfo.Value.Contains("编号4"))
                    {
                        standardInfo.Value = "16892";
                    }
                    else if (standardInfo.Value.Contains("编号2"))
                    {
                        standardInfo.Value = "15065";
                    }
                    else
                    {
                        standardInfo.Value = "13579";
                    }

                    // The lists are cleared and rebuilt only when Datas exists. The section id
                    // above is rewritten either way.
                    if (xEleEvaluates != null)
                    {
                        // Same clearing as in LoadEvaluateAndWordFieldData, so the loaders below
                        // start from empty lists.
                        prjFileInfo.TechArticlesList.Clear();
                        prjFileInfo.TechArticlesListSwb.Clear();
                        prjFileInfo.PrimaryEvaluateInfoList.Clear();
                        prjFileInfo.SwbPrimaryEvaluateInfoList.Clear();

                        // Uses the same Type and section-id routing as the new path in
                        // LoadEvaluateAndWordFieldData, now with the rewritten section id.
                        foreach (var xEle in xEleEvaluates)
                        {
                            if (xEle.Attribute(Define.Type) != null && xEle.Attribute(Define.Type).Value == "subjevtest"
                                   && (standardInfo.Value == "13579" || standardInfo.Value == "15065"))
                            {
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                            }
                            else if (xEle.Attribute(Define.Type) != null && xEle.Attribute(Define.Type).Value == "subjevtest2"
                                   && standardInfo.Value == "16251")
                            {
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                            }
                            else if (xEle.Attribute(Define.Type) != null && xEle.Attribute(Define.Type).Value == "subjevtest3"
                                   && standardInfo.Value == "16892")
                            {
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                            }
                            else if (xEle.Attribute(Define.Type) != null && xEle.Attribute(Define.Type).Value == "subjevtestswb")
                            {
                                //提取商务标窗口主观评审初始化数据
                                EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(prjFileInfo, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                            }
                            else if (xEle.Attribute(Define.Type) != null && xEle.Attribute(Define.Type).Value == "objtest"
                                   && (standardInfo.Value == "13579" || standardInfo.Value == "16892"))
                            {
                                EvaluateInfoManager.LoadTechEvaluateInfo(prjFileInfo, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                            }
                            else if (xEle.Attribute(Define.Type) != null && xEle.Attribute(Define.Type).Value == "subjevtestjs"
                                   && standardInfo.Value == "15065")
                            {
                                EvaluateInfoManager.LoadTechEvaluateInfo(prjFileInfo, XmlHelper.GetXmlAttributeValue(xEle, Define.TitleNum));
                            }
                        }

                        // The data XML is rebuilt from the freshly loaded lists before the Word
                        // documents are relinked.
                        ProjectFileManager.Instance.CreateDataXml(prjFileInfo);

                        //重新切换各文档中的链接模板
                        var wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                        // Reloading the template list first makes sure WordTemplateConfigList
                        // reflects the new section before the links are built.
                        ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                        // DynamicSwitchWord is called once per distinct DocumentUrl.
                        foreach (var documentUrl in prjFileInfo.WordTemplateConfigList
                                     .GroupBy(x => x.DocumentUrl)
                                     .Select(x => x.Key)
                                     .ToList())
                        {
                            // Maps a bookmark to a linked template path under BaseDir.
                            // TemplateLinkId wins over TemplateLinkId2, and a null
                            // TemplateBookmark falls back to BookMark.
                            var linkTemplates = new Dictionary<string, string>();
                            foreach (var config in prjFileInfo.WordTemplateConfigList
                                         .Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2)))
                            {
                                if (!string.IsNullOrEmpty(config.TemplateLinkId))
                                {
                                    // Dictionary.Add throws ArgumentException if two configs
                                    // produce the same bookmark key.
                                    linkTemplates.Add(config.TemplateBookmark ?? config.BookMark, prjFileInfo.BaseDir + config.TemplateUrl);
                                }
                                else if (!string.IsNullOrEmpty(config.TemplateLinkId2))
                                {
                                    // The second link is used only when the first link id is
                                    // empty.
                                    linkTemplates.Add(config.TemplateBookmark2 ?? config.BookMark, prjFileInfo.BaseDir + config.TemplateUrl2);
                                }
                            }
                            // Passes the shared StaticObj caches, including the disabled-field and
                            // default-value sets filled during loading, so the relinked documents
                            // keep their locking and defaults.
                            wordEditViewModel.WordOperate.DynamicSwitchWord(prjFileInfo.BaseDir + documentUrl, prjFileInfo.ValidateList, linkTemplates,
                                StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache,
                                StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, false, false, null);
                        }
                        // Editable bookmarks are refreshed after all documents are switched, and
                        // then every document is updated.
                        wordEditViewModel.ReloadCanEditBookmarks();
                        wordEditViewModel.UpdateAllWord(true);
                    }
                }
            }
        }

        #endregion
    }
}
