/*
 * Upgrades an opened bid project to a newer template. It carries Word bookmark content and
 * template settings over from the old files, and it offers save and import hooks for derived
 * classes to fill in. UpdateFile uses the project's UpdateType and stored version numbers to
 * decide whether an upgrade runs, then hands the work to UpgradeOldArchives. UpgradeOldArchives
 * unpacks the template through UnZipBidTemplateFile, overwrites the project files, and moves the
 * old bookmark content back through IWordOperate.UpdateChapters. UpdateDY does the same merge from
 * another project folder and then records the old and new version numbers, which a later
 * UpdateFile compares. Both merges edit prjFileInfo's XElementConfig and WordTemplateConfigList in
 * place and persist them only when something changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using System.Xml;
using System.Xml.Linq;
using ClientDLL;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModelBase.Buss
{
    /// <summary>
    /// Base for main-window business logic. It holds the two UI services passed at construction and
    /// leaves every step virtual, so a derived class can replace a single stage of an upgrade, save
    /// or import without copying the rest.
    /// </summary>
    public abstract class MainVmBussBase
    {

        /// <summary>
        /// Assigned only in the constructor and exposed read-only through WindowManager; nothing in
        /// this class calls it.
        /// </summary>
        private readonly IWindowManager _windowManager;
        /// <summary>
        /// Used for the upgrade prompt in UpdateFile and the error box in UpgradeOldArchives.
        /// </summary>
        private readonly IMessageBoxService _messageBoxService;
        /// <summary>
        /// 窗口管理服务
        /// </summary>
        public IWindowManager WindowManager { get { return _windowManager; } }

        /// <summary>
        /// Returns the constructor's instance unchanged, so derived classes show their dialogs
        /// through the same service.
        /// </summary>
        public IMessageBoxService MessageBoxService { get { return _messageBoxService; } }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="windowManager">窗口管理器</param>
        /// <param name="messageBoxService">消息框</param>
        public MainVmBussBase(IWindowManager windowManager, IMessageBoxService messageBoxService)
        {
            // Neither argument is checked for null, so a missing service fails only when a path
            // that uses it runs.
            _windowManager = windowManager;
            _messageBoxService = messageBoxService;
        }




        #region 验证数据更新动作；
        /// <summary>
        /// 验证数据更新动作；
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns></returns>
        public virtual bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            // VersionUpdate asks the user first, and BehindUpdate upgrades without asking. Any
            // other UpdateType goes straight to return false without touching files or versions.
            if (prjFileInfo.UpdateType == FileVerification.Common.UpdateType.VersionUpdate)
            {
                string destFile = prjFileInfo.OpenFilePath;
                // The prompt shows ConfigUpdateVersion, the template version the project would
                // move to.
                string msg = "是否从版本" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + "升级？";
                if (MessageBoxService.YesNo(msg))
                {
                    // Before anything is overwritten, the opened file is copied next to itself
                    // with "_备份_" and a 14-digit yyyyMMddHHmmss local-time stamp inserted before
                    // the extension. For example, dir\bid.ext becomes dir\bid_备份_ followed by the
                    // stamp and .ext. Overwrite is true, so a second backup made in the same
                    // second replaces the first.
                    File.Copy(destFile, Path.GetDirectoryName(destFile) + "\\" + Path.GetFileNameWithoutExtension(destFile) + "_备份_" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(destFile), true);
                    // UpgradeOldArchives rethrows on failure, so when it fails, the tender data is
                    // not reread and the version fields below keep their old values.
                    UpgradeOldArchives(prjFileInfo, false);
                    // Tender data is reread after the upgrade because the config and the template
                    // list have both been replaced.
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    // This branch marks the main and rich versions as current after a successful
                    // upgrade. The other two branches mark the must and rich versions instead.
                    prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion = prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion;
                    prjFileInfo.UpdateVersionInfo.CurrentRichUpdateVersion = prjFileInfo.UpdateVersionInfo.ConfigRichUpdateVersion;
                    return true;
                }
                else
                {
                    //仅覆盖签名和文件
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                    // A declined upgrade still runs when only the rich version moved. The main
                    // version strings are compared with ==, so they must match character for
                    // character ("2.0" and "2" count as different), and ConfigRichUpdateVersion
                    // must be strictly higher. Example: main versions "3" and "3" with rich
                    // versions 4 and 2 give true and upgrade; rich versions 2 and 2 give false and
                    // fall through to return false.
                    bool isUpdate = prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion && prjFileInfo.UpdateVersionInfo.ConfigRichUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentRichUpdateVersion;//验证内容一致，验证数据小版本号大于文件验证小版本号需更新数据
                    if (isUpdate)
                    {
                        UpgradeOldArchives(prjFileInfo, false);
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                        // CurrentUpdateVersion is left as it was here, because the user kept the
                        // old main version; only the must and rich versions are brought up to the
                        // template's.
                        prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion = prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion;
                        prjFileInfo.UpdateVersionInfo.CurrentRichUpdateVersion = prjFileInfo.UpdateVersionInfo.ConfigRichUpdateVersion;
                        return true;
                    }

                }
            }
            else if (prjFileInfo.UpdateType == FileVerification.Common.UpdateType.BehindUpdate)
            {
                // BehindUpdate runs the same upgrade with no prompt and without the timestamped
                // copy that the VersionUpdate branch makes.
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion = prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion;
                prjFileInfo.UpdateVersionInfo.CurrentRichUpdateVersion = prjFileInfo.UpdateVersionInfo.ConfigRichUpdateVersion;
                return true;
            }
            // Reached for any other update type, and for a declined VersionUpdate whose rich
            // version is not newer.
            return false;
        }

        /// <summary>
        /// 更新数据之后的动作；
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public virtual void AfterUpdate(BidderFileInfo prjFileInfo)
        {
        }
        #endregion

        /// <summary>
        /// 大云升级之前的动作；
        /// </summary>
        public virtual void BeforeUpdateDY(BidderFileInfo prjFileInfo, string zbVersion)
        {

        }
        /// <summary>
        /// 大云升级的核心动作；
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="oldBaseDir"></param>
        public virtual void UpdateDY(BidderFileInfo prjFileInfo, string oldBaseDir)
        {
            //复制文件
            XElement oldConfigXml = XElement.Load(oldBaseDir + "config.xml");
            //获取投标文件的版本号
            decimal currentCreateVersion = Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(oldConfigXml, "ConfigVersion"));
            //获取模板文件的版本号
            string zbVersion = XmlHelper.GetXmlAttributeValue(oldConfigXml, "ZBVersion");

            // oldBaseDir and BaseDir are joined to names by plain concatenation, so both must end
            // with a directory separator. Every subfolder of the old project except DataFiles and
            // UploadSignatureFile is copied into BaseDir under the same name.
            DirectoryInfo dirInfo = new DirectoryInfo(oldBaseDir);
            foreach (DirectoryInfo dir in dirInfo.GetDirectories())
            {
                if (dir.Name != "DataFiles" && dir.Name != "UploadSignatureFile")
                {
                    FileHelper.CopyDirectory(dir.FullName, prjFileInfo.BaseDir + dir.Name, false);
                }
            }
            // For top-level files, setup.exe (in any letter case) is always overwritten from the
            // old folder. Any other file is copied only when BaseDir has no file of that name, so
            // files already in the new project win.
            foreach (string srcPath in Directory.GetFiles(oldBaseDir))
            {
                string fileName = System.IO.Path.GetFileName(srcPath);
                string fl = fileName.ToLower();
                if (fl == "setup.exe")
                    File.Copy(srcPath, prjFileInfo.BaseDir + fileName, true);
                else if (!System.IO.File.Exists(prjFileInfo.BaseDir + fileName))
                {
                    File.Copy(srcPath, prjFileInfo.BaseDir + fileName, true);
                }
            }
            //替换document的书签内容；
            IWordOperate wordOperate = IoC.Get<IWordOperate>();
            // Holds one WordUpdateInfo per distinct source/target pair, each with a list of
            // bookmark names without repeats. All entries go to a single UpdateChapters call after
            // the three collection loops.
            List<WordUpdateInfo> updateFiles = new List<WordUpdateInfo>();
            // Chapters are read from the new project's config. The predicate @Chapter != ''
            // selects only elements whose Chapter attribute exists and is not empty.
            foreach (XElement wordChapter in prjFileInfo.XElementConfig.XPathSelectElements("//WordChapters //WordChapter[@Chapter != '']"))
            {
                string subFile = wordChapter.GetXmlAttributeValue("FilePath");//word文件配置路径
                // Idx "0" marks the main document. Another chapter counts as a child file when
                // some chapter's Idx equals its ParentIdx and that chapter has IsAdd "0"; all of
                // these are exact string comparisons. Chapters that are neither main nor child are
                // not queued.
                bool isMainFile = wordChapter.GetXmlAttributeValue("Idx") == "0";
                bool isChildFile = !isMainFile && prjFileInfo.XElementConfig.XPathSelectElements("//WordChapters //WordChapter")
                     .Any(x => x.GetXmlAttributeValue("Idx") == wordChapter.GetXmlAttributeValue("ParentIdx") && x.GetXmlAttributeValue("IsAdd") == "0");//判断时候是当前文件的子文件；

                if (isMainFile)//主文件需要特殊处理；
                {
                    // The old main document is taken at its configured relative path under
                    // oldBaseDir, but the target is BaseDir plus the bare file name. A FilePath of
                    // Files\main.docx therefore writes to BaseDir\main.docx. Only .docx files that
                    // exist in the old folder are queued.
                    string originalFile = oldBaseDir + subFile;//原部files目录下文件；
                    if (originalFile.ToLower().EndsWith(".docx"))
                    {
                        string newFile = prjFileInfo.BaseDir + System.IO.Path.GetFileName(originalFile);
                        if (System.IO.File.Exists(originalFile))
                        {
                            // Several chapters in the same document reuse one entry, and each adds
                            // its Chapter name as a bookmark once.
                            var info = updateFiles.FirstOrDefault(x => x.SourcePath == originalFile && x.TargetPath == newFile);
                            if (info == null)
                            {
                                info = new WordUpdateInfo { SourcePath = originalFile, TargetPath = newFile };
                                updateFiles.Add(info);
                            }
                            string cahpterName = wordChapter.GetXmlAttributeValue("Chapter");
                            if (!info.UpdateBookmarks.Contains(cahpterName))
                            {
                                info.UpdateBookmarks.Add(cahpterName);
                            }
                        }
                    }
                }
                else if (isChildFile)
                {
                    // For a child chapter, the source is a renamed copy in oldBaseDir, built by
                    // FileHelper.ChangeFileName from the base name with "_ChildFile" appended. The
                    // target keeps the full relative path under BaseDir.
                    string newMainFile = oldBaseDir + FileHelper.ChangeFileName(subFile, Path.GetFileNameWithoutExtension(subFile) + "_ChildFile");
                    string newFile = prjFileInfo.BaseDir + subFile;
                    // When that copy does not exist yet, it is made from the file currently in
                    // BaseDir, which then serves as the source for the transfer.
                    if (!File.Exists(newMainFile))
                    {
                        FileHelper.FileCopy(newFile, newMainFile);
                    }
                    // Unlike the main-document branch, there is no existence check on the source
                    // here; only the .docx extension decides.
                    if (newMainFile.ToLower().EndsWith(".docx"))
                    {
                        var info = updateFiles.FirstOrDefault(x => x.SourcePath == newMainFile && x.TargetPath == newFile);
                        if (info == null)
                        {
                            info = new WordUpdateInfo { SourcePath = newMainFile, TargetPath = newFile };
                            updateFiles.Add(info);
                        }
                        string cahpterName = wordChapter.GetXmlAttributeValue("Chapter");
                        if (!info.UpdateBookmarks.Contains(cahpterName))
                        {
                            info.UpdateBookmarks.Add(cahpterName);
                        }
                    }
                }
            }
            // The FileName of the Validate with Index '0' is read once. Every Validate whose
            // ParentIdx is not -1 adds its ChildTag as a bookmark to that one file, not to its own
            // FileName.
            string validateFile = XmlHelper.GetXmlAttributeValue(prjFileInfo.XElementConfig.XPathSelectElement("//Validate[@Index='0']"), "FileName");//报价编制文档文件；
            foreach (XElement validate in prjFileInfo.XElementConfig.XPathSelectElements("//Validates //Validate[@ParentIdx != '-1']"))
            {
                // The paths do not depend on the loop element, so all these validates share one
                // entry. For example, ChildTags A, B and A give a single entry with bookmarks A
                // and B.
                string originalFile = oldBaseDir + validateFile;//原文件；
                string newFile = prjFileInfo.BaseDir + validateFile;//新文件
                if (File.Exists(originalFile))
                {
                    var info = updateFiles.FirstOrDefault(x => x.SourcePath == originalFile && x.TargetPath == newFile);
                    if (info == null)
                    {
                        info = new WordUpdateInfo { SourcePath = originalFile, TargetPath = newFile };
                        updateFiles.Add(info);
                    }
                    string cahpterName = XmlHelper.GetXmlAttributeValue(validate, "ChildTag");
                    if (!info.UpdateBookmarks.Contains(cahpterName))
                    {
                        info.UpdateBookmarks.Add(cahpterName);
                    }
                }
            }
            //富文本形式的附件文件书签内容替换；
            foreach (XElement validate in prjFileInfo.XElementConfig.XPathSelectElements("//Validates //Validate[@IsRichText = 'True']"))
            {
                // Rich-text attachments are found by their own FileName under oldBaseDir, and,
                // like the main document, are written to BaseDir under the bare file name.
                string originalFile = oldBaseDir + XmlHelper.GetXmlAttributeValue(validate, "FileName");//原文件；
                if (originalFile.ToLower().EndsWith(".docx"))
                {
                    string newFile = prjFileInfo.BaseDir + System.IO.Path.GetFileName(originalFile);
                    if (File.Exists(originalFile))
                    {
                        var info = updateFiles.FirstOrDefault(x => x.SourcePath == originalFile && x.TargetPath == newFile);
                        if (info == null)
                        {
                            info = new WordUpdateInfo { SourcePath = originalFile, TargetPath = newFile };
                            updateFiles.Add(info);
                        }
                        string selChapters = XmlHelper.GetXmlAttributeValue(validate, "SelChapters");
                        // SelChapters is a comma list; empty pieces are skipped and repeats
                        // dropped, so "A,,B,A," adds A and B.
                        string[] chapters = selChapters.Split(new char[] { ',' });
                        foreach (string chapter in chapters)
                        {
                            if (!string.IsNullOrEmpty(chapter) && !info.UpdateBookmarks.Contains(chapter))
                            {
                                info.UpdateBookmarks.Add(chapter);
                            }
                        }
                    }
                }
            }
            // UpdateChapters runs only when at least one entry was collected, and it receives a
            // new list built from ValidateList.
            if (updateFiles.Count > 0)
            {
                List<ValidateInfo> validates = prjFileInfo.ValidateList.ToList();
                wordOperate.UpdateChapters(validates, updateFiles);

            }
            //更新配置文件中模板文件的配置数据；
            bool saveConfig = false;
            // Template settings are compared between the old project's config, loaded at the start
            // of this method, and the new project's model and XML.
            XElement nodeTemplates = oldConfigXml.XPathSelectElement("Config/WordTemplates");
            if (nodeTemplates != null)
            {
                // A template the old project could add (IsCanAdd 'True') is carried over only when
                // three things hold. The new list must have no entry with the same Idx and
                // BookMark, the new list must contain an entry whose Idx equals its ParentIdx, and
                // that parent entry must be a customer-added file or Word-editable.
                foreach (XElement ele in nodeTemplates.XPathSelectElements("WordTemplate[@IsCanAdd = 'True']"))
                {
                    //新的模板数据中没有，则添加，自反模板；
                    WordTemplateConfigInfo newData1 = prjFileInfo.WordTemplateConfigList.FirstOrDefault(x => x.Idx == Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(ele, "Idx")) && x.BookMark == XmlHelper.GetXmlAttributeValue(ele, "BookMark"));
                    WordTemplateConfigInfo newData2 = prjFileInfo.WordTemplateConfigList.FirstOrDefault(x => x.Idx == Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(ele, "ParentIdx")));
                    if (newData1 == null && newData2 != null && (newData2.IsCusAddFile == true || newData2.IsWordCanEdit))
                    {
                        // The added entry is always marked as attachment, customer-added and
                        // importable. IsImported, IsWordCanEdit, IsImportFileDisabled and
                        // IsCanEditField are set only when the old attribute parses as a boolean,
                        // otherwise they keep the defaults of a new WordTemplateConfigInfo.
                        // bool.TryParse accepts True or False in any letter case.
                        WordTemplateConfigInfo newData = new WordTemplateConfigInfo();
                        decimal idx = Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(ele, "Idx"));
                        newData.Idx = idx;
                        newData.ParentIdx = Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(ele, "ParentIdx"));
                        newData.Name = XmlHelper.GetXmlAttributeValue(ele, "Name");
                        //根据路径可能会有变更
                        newData.DocumentUrl = XmlHelper.GetXmlAttributeValue(ele, "DocumentUrl");
                        newData.EmptyDocumentUrl = XmlHelper.GetXmlAttributeValue(ele, "EmptyDocumentUrl");
                        newData.IsAttachment = true;
                        newData.BookMark = XmlHelper.GetXmlAttributeValue(ele, "BookMark");
                        if (ele.Attribute("IsImported") != null)
                        {
                            bool imported = false;
                            bool.TryParse(ele.Attribute("IsImported").Value, out imported);
                            newData.IsImported = imported;
                        }
                        bool bordResult;
                        if (bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsWordCanEdit"), out bordResult))//是否可编辑
                        {
                            newData.IsWordCanEdit = bordResult;
                        }
                        bool bordResult1;
                        if (bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsImportFileDisabled"), out bordResult1))
                        {
                            newData.IsImportFileDisabled = bordResult1;
                        }
                        bool bordResult2;
                        if (bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsCanEditField"), out bordResult2))
                        {
                            newData.IsCanEditField = bordResult2;
                        }
                        newData.IsCusAddFile = true;
                        newData.IsCanImport = true;
                        prjFileInfo.WordTemplateConfigList.Add(newData);
                        saveConfig = true;
                    }

                }


                // For each template flagged IsImportBill in the old config, the new XML element
                // with the same Idx and BookMark gets seven attributes copied from the old one.
                foreach (XElement ele in nodeTemplates.XPathSelectElements("WordTemplate[@IsImportBill = 'True']"))
                {
                    //模板修改导致选股表的配置不在main中；
                    XElement currentFileEle = prjFileInfo.XElementConfig.XPathSelectElement("//WordTemplates //WordTemplate[@Idx='" + XmlHelper.GetXmlAttributeValue(ele, "Idx") + "' and @BookMark='" + XmlHelper.GetXmlAttributeValue(ele, "BookMark") + "']");
                    if (currentFileEle != null)//在当前配置中 说明原先的这条数据不是导入的；
                    {
                        // Example: with the old project's ConfigVersion at 3, an element whose
                        // AddVersion is 4 is newer than the project. The continue skips both the
                        // XML copy and the model update below for it. AddVersion 3 is not greater,
                        // so that element is updated.
                        if (Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(currentFileEle, "AddVersion")) > currentCreateVersion)//是删除的
                        {
                            continue;//说明此文件为删除文件
                        }
                        else
                        {
                            // SetAttributeValue replaces an existing attribute and adds a missing
                            // one.
                            currentFileEle.SetAttributeValue("DocumentUrl", XmlHelper.GetXmlAttributeValue(ele, "DocumentUrl"));//地址可能改变
                            currentFileEle.SetAttributeValue("IsImportBill", XmlHelper.GetXmlAttributeValue(ele, "IsImportBill"));
                            currentFileEle.SetAttributeValue("IsImportBillFxzb", XmlHelper.GetXmlAttributeValue(ele, "IsImportBillFxzb"));
                            currentFileEle.SetAttributeValue("IsAttachment", XmlHelper.GetXmlAttributeValue(ele, "IsAttachment"));
                            currentFileEle.SetAttributeValue("IsImported", XmlHelper.GetXmlAttributeValue(ele, "IsImported"));
                            currentFileEle.SetAttributeValue("IsImportBillFxzbed", XmlHelper.GetXmlAttributeValue(ele, "IsImportBillFxzbed"));
                            currentFileEle.SetAttributeValue("IsImportBillZGXJ", XmlHelper.GetXmlAttributeValue(ele, "IsImportBillZGXJ"));

                            saveConfig = true;
                        }
                    }

                    //更新模板模型中的定制模板数据；
                    WordTemplateConfigInfo newData = prjFileInfo.WordTemplateConfigList.FirstOrDefault(x => x.Idx == Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(ele, "Idx")) && x.BookMark == XmlHelper.GetXmlAttributeValue(ele, "BookMark"));
                    // The model entry with the same Idx and BookMark gets the old URLs and six
                    // flags. Each flag ends up true only when the old attribute exists and parses
                    // as true. A missing attribute sets false, and so does a value that fails to
                    // parse, because TryParse writes false on failure.
                    if (newData != null)
                    {
                        newData.DocumentUrl = XmlHelper.GetXmlAttributeValue(ele, "DocumentUrl");
                        newData.EmptyDocumentUrl = XmlHelper.GetXmlAttributeValue(ele, "EmptyDocumentUrl");

                        if (ele.Attribute("IsImportBill") != null)
                        {
                            bool impBill = false;
                            bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsImportBill"), out impBill);
                            newData.IsImportBill = impBill;
                        }
                        else
                        {
                            newData.IsImportBill = false;
                        }
                        if (ele.Attribute("IsImportBillFxzb") != null)
                        {
                            bool impBillFxzb = false;
                            bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsImportBillFxzb"), out impBillFxzb);
                            newData.IsImportBillFxzb = impBillFxzb;
                        }
                        else
                        {
                            newData.IsImportBillFxzb = false;
                        }
                        if (ele.Attribute("IsAttachment") != null)
                        {
                            bool isApp = false;
                            bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsAttachment"), out isApp);
                            newData.IsAttachment = isApp;
                        }
                        else
                        {
                            newData.IsAttachment = false;
                        }
                        if (ele.Attribute("IsImported") != null)
                        {
                            bool ise = false;
                            bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsImported"), out ise);
                            newData.IsImported = ise;
                        }
                        else
                        {
                            newData.IsImported = false;
                        }
                        if (ele.Attribute("IsImportBillFxzbed") != null)
                        {
                            bool ised = false;
                            bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsImportBillFxzbed"), out ised);
                            newData.IsImportBillFxzbed = ised;
                        }
                        else
                        {
                            newData.IsImportBillFxzbed = false;
                        }
                        if (ele.Attribute("IsImportBillZGXJ") != null)
                        {
                            bool isd = false;
                            bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsImportBillZGXJ"), out isd);
                            newData.IsImportBillZGXJ = isd;
                        }
                        else
                        {
                            newData.IsImportBillZGXJ = false;
                        }
                        saveConfig = true;
                    }

                }
            }


            #region 报价点赋值
            // Only old templates flagged IsPriceInfo 'True' are visited. The new element is looked
            // up by Idx alone, and the first match is used.
            foreach (XElement ele in oldConfigXml.XPathSelectElements("Config/WordTemplates/WordTemplate[@IsPriceInfo = 'True']"))
            {
                XElement currentFileEle = prjFileInfo.XElementConfig.XPathSelectElement("//WordTemplates //WordTemplate[@Idx='" + XmlHelper.GetXmlAttributeValue(ele, "Idx") + "']");
                if (currentFileEle != null)//在当前配置中 说明原先的这条数据不是导入的；
                {
                    // As in UpgradeOldArchives, IsPriceInfo is set on the new element, and added when missing.
                    currentFileEle.SetAttributeValue("IsPriceInfo", XmlHelper.GetXmlAttributeValue(ele, "IsPriceInfo"));
                }
            }

            #endregion
            //新的模板数据中没有，则删除
            foreach (WordTemplateConfigInfo newData in prjFileInfo.WordTemplateConfigList.Where(x => x.AddVersion != null && x.AddVersion != "" && Helper.ToDecimal(x.AddVersion) > Helper.ToDecimal(currentCreateVersion)).ToArray())
            {
                // The ToArray snapshot lets entries be removed from WordTemplateConfigList while
                // iterating. Entries with a null or empty AddVersion are kept; the rest are
                // dropped when strictly newer than the old project's ConfigVersion. For a project
                // created at 2.0, AddVersion 2.5 is removed and 2.0 is kept.
                prjFileInfo.WordTemplateConfigList.Remove(newData);
                saveConfig = true;
            }


            // The config is persisted through ConfigInfoManager.UpdateTemplateConfigList and the
            // template cache reloaded only when an add, an IsImportBill update or a removal
            // happened above. The IsPriceInfo step does not set saveConfig.
            if (saveConfig)
            {
                ConfigInfoManager.UpdateTemplateConfigList(prjFileInfo);
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);//重新加载word模板；
            }


            //保存版本信息到配置文件
            prjFileInfo.XElementConfig.SetAttributeValue("ZBVersion", zbVersion);
            // Decimal.TryParse leaves 0 when an attribute is missing or is not a number in the
            // current culture.
            decimal configVer, configRichVer, configMustVer;
            Decimal.TryParse(XmlHelper.GetXmlAttributeValue(oldConfigXml, "ConfigVer"), out configVer);
            Decimal.TryParse(XmlHelper.GetXmlAttributeValue(oldConfigXml, "ConfigRichVer"), out configRichVer);
            Decimal.TryParse(XmlHelper.GetXmlAttributeValue(oldConfigXml, "ConfigMustVer"), out configMustVer);
            decimal ConfigVer, ConfigVer1, ConfigVer2;
            Decimal.TryParse(XmlHelper.GetXmlAttributeValue(prjFileInfo.XElementConfig, "ConfigVer"), out ConfigVer);
            Decimal.TryParse(XmlHelper.GetXmlAttributeValue(prjFileInfo.XElementConfig, "ConfigRichVer"), out ConfigVer1);
            Decimal.TryParse(XmlHelper.GetXmlAttributeValue(prjFileInfo.XElementConfig, "ConfigMustVer"), out ConfigVer2);
            // Afterwards the Config* fields hold the new config's values and the Current* fields
            // hold the old project's, so a later UpdateFile sees the gap. Example: equal ConfigVer
            // strings, old ConfigRichVer 2 and new 5 give CurrentRichUpdateVersion 2 and
            // ConfigRichUpdateVersion 5, which triggers UpdateFile's declined-upgrade branch. The
            // main versions are kept as raw attribute strings, while the rich and must versions
            // are stored as decimals.
            prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion = XmlHelper.GetXmlAttributeValue(prjFileInfo.XElementConfig, "ConfigVer");
            prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion = XmlHelper.GetXmlAttributeValue(oldConfigXml, "ConfigVer");
            prjFileInfo.UpdateVersionInfo.ConfigRichUpdateVersion = ConfigVer1;
            prjFileInfo.UpdateVersionInfo.CurrentRichUpdateVersion = configRichVer;
            prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion = ConfigVer2;
            prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion = configMustVer;
        }

        /// <summary>
        /// 大云更新n-1;
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public virtual void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
        }
        /// <summary>
        /// 加载数据完成之后的动作；
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="isNewFile"></param>
        public virtual void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
        }
        #region 旧的数据兼容
        /// <summary>
        /// 升级旧的标书文件
        /// </summary>
        /// <param name="prjFileInfo">投标文件</param>
        public virtual void UpgradeOldArchives(BidderFileInfo prjFileInfo, bool isCopyCanEditFile = true)
        {
            try
            {
                #region 备份数据
                // The backup folder is new on every call: a GUID in "N" form (32 hex digits) under
                // the application directory, ending with a separator. Nothing in this method
                // deletes it.
                string backUpPath = AppDomain.CurrentDomain.BaseDirectory + System.IO.Path.DirectorySeparatorChar + Guid.NewGuid().ToString("N") + System.IO.Path.DirectorySeparatorChar;
                if (!Directory.Exists(backUpPath))
                {
                    Directory.CreateDirectory(backUpPath);
                }

                #endregion

                //201907009需要在更新之前拿到数据版本，进行判断；
                XElement configXml = ConfigInfoManager.GetConfigXml(prjFileInfo);
                // configXml is read before any template file is copied, so it still holds the
                // project's own ConfigVersion, ZBVersion, ConfigVer and template list. After the
                // copy loop, XElementConfig is replaced by the template's config.
                decimal currentCreateVersion = Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(configXml, "ConfigVersion"));//记录投标文件建立版本；
                string zbVersion = XmlHelper.GetXmlAttributeValue(configXml, "ZBVersion");
                // The template archive is chosen by the project's pre-upgrade ConfigVer; see
                // UnZipBidTemplateFile for how a versioned archive is preferred.
                string unzipSource = UnZipBidTemplateFile(prjFileInfo, XmlHelper.GetXmlAttributeValue(configXml, "ConfigVer"));

                //复制模板配置文件文件
                foreach (string srcPath in Directory.GetFiles(unzipSource))
                {
                    string fileName = System.IO.Path.GetFileName(srcPath);
                    string fl = fileName.ToLower();
                    // setup.exe from the template is never copied. Each .docx already in BaseDir
                    // is first saved into the backup folder under its bare name. These saved
                    // copies are the sources for the bookmark transfer below.
                    if (fl == "setup.exe")
                        continue;
                    else if ((fl.EndsWith(".docx")) && File.Exists(prjFileInfo.BaseDir + fileName))
                        File.Copy(prjFileInfo.BaseDir + fileName, backUpPath + fileName, true);
                    // Template files replace the project's own in BaseDir (as CopyBidderTemplateFile
                    // copies them); the old documents' bookmark content is moved back into them later,
                    // through UpdateChapters.
                    File.Copy(System.IO.Path.Combine(unzipSource, fileName), prjFileInfo.BaseDir + fileName, true);
                }
                // When the template has a Signature subfolder, it is copied into
                // BaseDir\Signature. No other subfolder of the archive is copied.
                if (Directory.Exists(System.IO.Path.Combine(unzipSource, "Signature")))
                {
                    FileHelper.CopyDirectory(System.IO.Path.Combine(unzipSource, "Signature"), prjFileInfo.BaseDir + "Signature", true);
                }
                //word配置文件替换
                prjFileInfo.XElementConfig = ConfigInfoManager.GetConfigXml(prjFileInfo);
                //重新加载基本信息数据缓存；
                ProjectFileManager.Instance.ReloadBaseData(prjFileInfo);
                //重新加载word模板信息缓存
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                //创建备份文件
                XElement mainValidate = prjFileInfo.XElementConfig.XPathSelectElement("//Validates //Validate[@Index='0']");
                // If the new config has no Validate with Index '0', the path reduces to BaseDir
                // itself. File.Exists is false for a directory, so no backup is made then.
                string updateFile = prjFileInfo.BaseDir + (mainValidate == null ? null : mainValidate.GetXmlAttributeValue("FileName"));
                if (File.Exists(updateFile))
                {
                    // The main validate file, which is already the template version at this point,
                    // gets a copy beside it with "_备份" added to its base name.
                    FileHelper.FileCopy(updateFile, FileHelper.ChangeFileName(updateFile, Path.GetFileNameWithoutExtension(updateFile) + "_备份"));
                }
                //替换document的书签内容；
                IWordOperate wordOperate = IoC.Get<IWordOperate>();
                List<WordUpdateInfo> updateFiles = new List<WordUpdateInfo>();
                // The same collection as in UpdateDY, except that the old content now comes from
                // the backup folder rather than another project folder.
                foreach (XElement wordChapter in prjFileInfo.XElementConfig.XPathSelectElements("//WordChapters //WordChapter[@Chapter != '']")) //新来的xml数据
                {
                    string subFile = wordChapter.GetXmlAttributeValue("FilePath");//word文件配置路径
                    bool isMainFile = wordChapter.GetXmlAttributeValue("Idx") == "0";
                    bool isChildFile = !isMainFile && prjFileInfo.XElementConfig.XPathSelectElements("//WordChapters //WordChapter")
                         .Any(x => x.GetXmlAttributeValue("Idx") == wordChapter.GetXmlAttributeValue("ParentIdx") && x.GetXmlAttributeValue("IsAdd") == "0");//判断时候是当前文件的子文件；
                    if (isMainFile)//主文件需要特殊处理；
                    {
                        // The backup folder stores files flat by name, so this source is found
                        // only when FilePath has no folder part.
                        string originalFile = backUpPath + subFile;//备份目录文件；
                        if (originalFile.ToLower().EndsWith(".docx"))
                        {
                            string newFile = prjFileInfo.BaseDir + System.IO.Path.GetFileName(originalFile);
                            if (System.IO.File.Exists(originalFile))
                            {
                                var info = updateFiles.FirstOrDefault(x => x.SourcePath == originalFile && x.TargetPath == newFile);
                                if (info == null)
                                {
                                    info = new WordUpdateInfo { SourcePath = originalFile, TargetPath = newFile };
                                    updateFiles.Add(info);
                                }
                                string cahpterName = wordChapter.GetXmlAttributeValue("Chapter");
                                if (!info.UpdateBookmarks.Contains(cahpterName))
                                {
                                    info.UpdateBookmarks.Add(cahpterName);
                                }
                            }
                        }
                    }
                    else if (isChildFile)
                    {
                        // The child-file source is a renamed copy in the backup folder. When it is
                        // missing, it is made from the template file just copied into BaseDir.
                        string newMainFile = backUpPath + FileHelper.ChangeFileName(subFile, Path.GetFileNameWithoutExtension(subFile) + "_ChildFile");
                        string newFile = prjFileInfo.BaseDir + subFile;
                        if (!File.Exists(newMainFile))
                        {
                            FileHelper.FileCopy(newFile, newMainFile);
                        }
                        if (newMainFile.ToLower().EndsWith(".docx"))
                        {
                            var info = updateFiles.FirstOrDefault(x => x.SourcePath == newMainFile && x.TargetPath == newFile);
                            if (info == null)
                            {
                                info = new WordUpdateInfo { SourcePath = newMainFile, TargetPath = newFile };
                                updateFiles.Add(info);
                            }
                            string cahpterName = wordChapter.GetXmlAttributeValue("Chapter");
                            if (!info.UpdateBookmarks.Contains(cahpterName))
                            {
                                info.UpdateBookmarks.Add(cahpterName);
                            }
                        }

                    }
                }
                // As in UpdateDY, every Validate whose ParentIdx is not -1 adds its ChildTag to
                // the single Index '0' file, here read from the backup copy.
                string validateFile = XmlHelper.GetXmlAttributeValue(prjFileInfo.XElementConfig.XPathSelectElement("//Validate[@Index='0']"), "FileName");//报价编制文档文件；
                foreach (XElement validate in prjFileInfo.XElementConfig.XPathSelectElements("//Validates //Validate[@ParentIdx != '-1']"))
                {
                    string originalFile = backUpPath + validateFile;//原文件；
                    string newFile = prjFileInfo.BaseDir + validateFile;//新文件
                    if (File.Exists(originalFile))
                    {
                        var info = updateFiles.FirstOrDefault(x => x.SourcePath == originalFile && x.TargetPath == newFile);
                        if (info == null)
                        {
                            info = new WordUpdateInfo { SourcePath = originalFile, TargetPath = newFile };
                            updateFiles.Add(info);
                        }
                        string cahpterName = XmlHelper.GetXmlAttributeValue(validate, "ChildTag");
                        if (!info.UpdateBookmarks.Contains(cahpterName))
                        {
                            info.UpdateBookmarks.Add(cahpterName);
                        }
                    }
                }
                //富文本形式的附件文件书签内容替换；
                foreach (XElement validate in prjFileInfo.XElementConfig.XPathSelectElements("//Validates //Validate[@IsRichText = 'True']"))
                {
                    // The rich-text file name is joined to the backup folder as configured, so a
                    // name with a folder part does not match the flat backup copies.
                    string originalFile = backUpPath + XmlHelper.GetXmlAttributeValue(validate, "FileName");//原文件；
                    if (originalFile.ToLower().EndsWith(".docx"))
                    {
                        string newFile = prjFileInfo.BaseDir + System.IO.Path.GetFileName(originalFile);
                        if (File.Exists(originalFile))
                        {
                            var info = updateFiles.FirstOrDefault(x => x.SourcePath == originalFile && x.TargetPath == newFile);
                            if (info == null)
                            {
                                info = new WordUpdateInfo { SourcePath = originalFile, TargetPath = newFile };
                                updateFiles.Add(info);
                            }
                            string selChapters = XmlHelper.GetXmlAttributeValue(validate, "SelChapters");
                            string[] chapters = selChapters.Split(new char[] { ',' });
                            foreach (string chapter in chapters)
                            {
                                if (!string.IsNullOrEmpty(chapter) && !info.UpdateBookmarks.Contains(chapter))
                                {
                                    info.UpdateBookmarks.Add(chapter);
                                }
                            }
                        }
                    }
                }
                // Besides ValidateList, when DataFiles\Files\XMLItems\setup规则.xml exists in
                // BaseDir, the validates that ProjectInfoManager.GetProjectInfos builds from it
                // are appended before UpdateChapters runs. UpdateDY does not add these.
                if (updateFiles.Count > 0)
                {
                    List<ValidateInfo> validates = prjFileInfo.ValidateList.ToList();
                    if (File.Exists(prjFileInfo.BaseDir + "\\DataFiles\\Files\\XMLItems\\setup规则.xml"))
                    {
                        //FG文件
                        XElement conditionItemXml = XElement.Load(prjFileInfo.BaseDir + "\\DataFiles\\Files\\XMLItems\\setup规则.xml");
                        List<ValidateInfo> validatesList = new List<ValidateInfo>();
                        ProjectInfoManager.GetProjectInfos(conditionItemXml, out validatesList);
                        validates.AddRange(validatesList);
                    }

                    wordOperate.UpdateChapters(validates, updateFiles);

                }
                bool saveConfig = false;
                XElement nodeTemplates = configXml.XPathSelectElement("Config/WordTemplates");
                if (nodeTemplates != null)
                {
                    // Unlike UpdateDY, an IsCanAdd template is added whenever an entry for its
                    // ParentIdx exists, with no check of that parent's IsCusAddFile or
                    // IsWordCanEdit.
                    foreach (XElement ele in nodeTemplates.XPathSelectElements("WordTemplate[@IsCanAdd = 'True']"))
                    {
                        //新的模板数据中没有，则添加，自反模板；
                        WordTemplateConfigInfo newData1 = prjFileInfo.WordTemplateConfigList.FirstOrDefault(x => x.Idx == Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(ele, "Idx")) && x.BookMark == XmlHelper.GetXmlAttributeValue(ele, "BookMark"));
                        WordTemplateConfigInfo newData2 = prjFileInfo.WordTemplateConfigList.FirstOrDefault(x => x.Idx == Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(ele, "ParentIdx")));
                        if (newData1 == null && newData2 != null)
                        {
                            WordTemplateConfigInfo newData = new WordTemplateConfigInfo();
                            decimal idx = Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(ele, "Idx"));
                            newData.Idx = idx;
                            newData.ParentIdx = Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(ele, "ParentIdx"));
                            newData.Name = XmlHelper.GetXmlAttributeValue(ele, "Name");
                            //根据路径可能会有变更
                            newData.DocumentUrl = XmlHelper.GetXmlAttributeValue(ele, "DocumentUrl");
                            newData.EmptyDocumentUrl = XmlHelper.GetXmlAttributeValue(ele, "EmptyDocumentUrl");
                            newData.IsAttachment = true;
                            newData.BookMark = XmlHelper.GetXmlAttributeValue(ele, "BookMark");
                            if (ele.Attribute("IsImported") != null)
                            {
                                bool imported = false;
                                bool.TryParse(ele.Attribute("IsImported").Value, out imported);
                                newData.IsImported = imported;
                            }
                            bool bordResult;
                            if (bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsWordCanEdit"), out bordResult))//是否可编辑
                            {
                                newData.IsWordCanEdit = bordResult;
                            }
                            bool bordResult1;
                            if (bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsImportFileDisabled"), out bordResult1))
                            {
                                newData.IsImportFileDisabled = bordResult1;
                            }
                            bool bordResult2;
                            if (bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsCanEditField"), out bordResult2))
                            {
                                newData.IsCanEditField = bordResult2;
                            }
                            newData.IsCusAddFile = true;
                            newData.IsCanImport = true;
                            prjFileInfo.WordTemplateConfigList.Add(newData);
                            saveConfig = true;
                        }

                    }


                    // Same IsImportBill handling as UpdateDY, comparing AddVersion against the
                    // pre-upgrade ConfigVersion read into currentCreateVersion.
                    foreach (XElement ele in nodeTemplates.XPathSelectElements("WordTemplate[@IsImportBill = 'True']"))
                    {
                        //模板修改导致选股表的配置不在main中；
                        XElement currentFileEle = prjFileInfo.XElementConfig.XPathSelectElement("//WordTemplates //WordTemplate[@Idx='" + XmlHelper.GetXmlAttributeValue(ele, "Idx") + "' and @BookMark='" + XmlHelper.GetXmlAttributeValue(ele, "BookMark") + "']");
                        if (currentFileEle != null)//在当前配置中 说明原先的这条数据不是导入的；
                        {
                            if (Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(currentFileEle, "AddVersion")) > currentCreateVersion)//是删除的
                            {
                                continue;//说明此文件为删除文件
                            }
                            else
                            {
                                currentFileEle.SetAttributeValue("DocumentUrl", XmlHelper.GetXmlAttributeValue(ele, "DocumentUrl"));//地址可能改变
                                currentFileEle.SetAttributeValue("IsImportBill", XmlHelper.GetXmlAttributeValue(ele, "IsImportBill"));
                                currentFileEle.SetAttributeValue("IsImportBillFxzb", XmlHelper.GetXmlAttributeValue(ele, "IsImportBillFxzb"));
                                currentFileEle.SetAttributeValue("IsAttachment", XmlHelper.GetXmlAttributeValue(ele, "IsAttachment"));
                                currentFileEle.SetAttributeValue("IsImported", XmlHelper.GetXmlAttributeValue(ele, "IsImported"));
                                currentFileEle.SetAttributeValue("IsImportBillFxzbed", XmlHelper.GetXmlAttributeValue(ele, "IsImportBillFxzbed"));
                                currentFileEle.SetAttributeValue("IsImportBillZGXJ", XmlHelper.GetXmlAttributeValue(ele, "IsImportBillZGXJ"));

                                saveConfig = true;
                            }
                        }

                        //更新模板模型中的定制模板数据；
                        WordTemplateConfigInfo newData = prjFileInfo.WordTemplateConfigList.FirstOrDefault(x => x.Idx == Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(ele, "Idx")) && x.BookMark == XmlHelper.GetXmlAttributeValue(ele, "BookMark"));
                        if (newData != null)
                        {
                            newData.DocumentUrl = XmlHelper.GetXmlAttributeValue(ele, "DocumentUrl");
                            newData.EmptyDocumentUrl = XmlHelper.GetXmlAttributeValue(ele, "EmptyDocumentUrl");

                            if (ele.Attribute("IsImportBill") != null)
                            {
                                bool impBill = false;
                                bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsImportBill"), out impBill);
                                newData.IsImportBill = impBill;
                            }
                            else
                            {
                                newData.IsImportBill = false;
                            }
                            if (ele.Attribute("IsImportBillFxzb") != null)
                            {
                                bool impBillFxzb = false;
                                bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsImportBillFxzb"), out impBillFxzb);
                                newData.IsImportBillFxzb = impBillFxzb;
                            }
                            else
                            {
                                newData.IsImportBillFxzb = false;
                            }
                            if (ele.Attribute("IsAttachment") != null)
                            {
                                bool isApp = false;
                                bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsAttachment"), out isApp);
                                newData.IsAttachment = isApp;
                            }
                            else
                            {
                                newData.IsAttachment = false;
                            }
                            if (ele.Attribute("IsImported") != null)
                            {
                                bool ise = false;
                                bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsImported"), out ise);
                                newData.IsImported = ise;
                            }
                            else
                            {
                                newData.IsImported = false;
                            }
                            if (ele.Attribute("IsImportBillFxzbed") != null)
                            {
                                bool ised = false;
                                bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsImportBillFxzbed"), out ised);
                                newData.IsImportBillFxzbed = ised;
                            }
                            else
                            {
                                newData.IsImportBillFxzbed = false;
                            }
                            if (ele.Attribute("IsImportBillZGXJ") != null)
                            {
                                bool isd = false;
                                bool.TryParse(XmlHelper.GetXmlAttributeValue(ele, "IsImportBillZGXJ"), out isd);
                                newData.IsImportBillZGXJ = isd;
                            }
                            else
                            {
                                newData.IsImportBillZGXJ = false;
                            }
                            saveConfig = true;
                        }

                    }
                }

                #region 报价点赋值
                foreach (XElement ele in configXml.XPathSelectElements("Config/WordTemplates/WordTemplate[@IsPriceInfo = 'True']"))
                {
                    // The lookup matches Idx only, not BookMark. The IsPriceInfo attribute is set
                    // on the new element, and added when missing.
                    XElement currentFileEle = prjFileInfo.XElementConfig.XPathSelectElement("//WordTemplates //WordTemplate[@Idx='" + XmlHelper.GetXmlAttributeValue(ele, "Idx") + "']");
                    if (currentFileEle != null)//在当前配置中 说明原先的这条数据不是导入的；
                    {
                        currentFileEle.SetAttributeValue("IsPriceInfo", XmlHelper.GetXmlAttributeValue(ele, "IsPriceInfo"));
                    }
                }

                #endregion
                //新的模板数据中没有，则删除
                foreach (WordTemplateConfigInfo newData in prjFileInfo.WordTemplateConfigList.Where(x => x.AddVersion != null && x.AddVersion != "" && Helper.ToDecimal(x.AddVersion) > Helper.ToDecimal(currentCreateVersion)).ToArray())
                {
                    // Same removal rule as UpdateDY: non-empty AddVersion strictly above the
                    // pre-upgrade ConfigVersion, iterated over a snapshot.
                    prjFileInfo.WordTemplateConfigList.Remove(newData);
                    saveConfig = true;
                }

                if (saveConfig)
                {
                    ConfigInfoManager.UpdateTemplateConfigList(prjFileInfo);
                    ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);//重新加载word模板；
                }

                // The copied template config replaced the project's ZBVersion, so the pre-upgrade
                // value is written back. This changes XElementConfig in memory only; the method
                // saves nothing after this line.
                prjFileInfo.XElementConfig.SetAttributeValue("ZBVersion", zbVersion);
            }
            catch (Exception ex)
            {
                // Any failure after the backup folder exists leaves the partly upgraded state in
                // place. The error is rethrown, so callers such as UpdateFile stop and the open
                // fails instead of marking the versions current.
                LogHelper.WriteLog("UpgradeOldArchives 升级兼容失败"+ex.ToString()+"\n"+ex.StackTrace);
                // The box shows only the exception message, while the log gets the full text and
                // stack trace.
                MessageBoxService.Error("升级兼容失败：" + ex.Message);
                throw;
            }
        }
        #endregion
        #region 获取
        /// <summary>
        /// 获取外部文件
        /// </summary>
        /// <param name="prjInfos"></param>
        /// <param name="tables"></param>
        /// <param name="unzipDir"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public virtual bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
        {
            // Always throws in this base; a derived class that reads external quantity files must
            // override this four-out overload.
            throw new Exception("未实现读取外部工程量文件");
        }

        /// <summary>
        /// 获取外部文件（不返回解压目录）
        /// </summary>
        public virtual bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string errorMsg)
        {
            // Forwards and discards the unzip folder, so overriding only the four-out overload
            // serves both.
            return ReadProjectDataFormFile(out prjInfos, out tables, out _, out errorMsg);
        }
        #endregion

        #region 大云数据导入保存
        /// <summary>
        /// 保存表格数据；
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="specTables"></param>
        public virtual List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // Always throws here. SaveProjectInfo and SaveProjectReuseInfo call it, so they throw
            // too, after saving quantities, unless this is overridden.
            throw new Exception("未实现保存表格数据");
        }

        /// <summary>
        /// 保存工程量数据
        /// </summary>
        /// <param name="prjFileInfo">投标文件</param>
        /// <param name="projectEditInfo">编辑数据</param>
        /// <param name="editPrjInfoIds">保存的工程量信息</param>
        /// <param name="editTableIds">保存的报价表信息</param>
        public virtual void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
        {
            // Both id lists are always returned empty by this base, and the list returned by
            // SaveProjectTable is not used.
            editPrjInfoIds = new List<string>();
            editTableIds = new List<string>();
            #region 工程量
            // Quantities are saved before the tables, so if SaveProjectTable throws, the quantity
            // data is already saved.
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            #endregion
            #region 报表明细 支持批量，按表名进行批量保存
            SaveProjectTable(prjFileInfo, projectEditInfo);
            #endregion
        }

        /// <summary>
        /// 切换页面之前的保存动作；
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public virtual void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markId)
        {

        }

        /// <summary>
        /// 保存工內量信息
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        public virtual void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
        {
            #region 工程量
            // The same two steps as SaveProjectInfo, without returning id lists.
            prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
            #endregion
            #region 报表明细 支持批量，按表名进行批量保存
            SaveProjectTable(prjFileInfo, projectEditInfo);
            #endregion
        }
        #endregion
        #region 大云 数据导入
        /// <summary>
        /// 导入招标文件数据；
        /// </summary>
        /// <param name="zbXml"></param>
        /// <param name="currentPrjFile"></param>


        public virtual void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            // Always throws here; a derived class must override this to import tender files.
            throw new Exception("未实现导入招标文件");
        }

        #endregion
        /// <summary>
        /// 大云升级 -- 更新模板信息文件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="zbFileVersion"></param>
        public virtual void CopyBidderTemplateFile(BidderFileInfo prjFileInfo, string zbFileVersion)
        {
            // Unpacks the template matching zbFileVersion, which throws CustomError when no
            // archive exists, before anything in BaseDir changes.
            string unzipSource = UnZipBidTemplateFile(prjFileInfo, zbFileVersion);

            //复制配置文件
            foreach (string srcPath in Directory.GetFiles(unzipSource))
            {
                // Every unpacked top-level file is copied into the project folder (BaseDir), where
                // the config is read back below. Subfolders of the archive are not copied here.
                FileHelper.FileCopy(srcPath, prjFileInfo.BaseDir + System.IO.Path.GetFileName(srcPath));
            }
            // The config is read back from BaseDir after the copy, so XElementConfig matches the
            // template's config file rather than the project's previous one.
            prjFileInfo.XElementConfig = ConfigInfoManager.GetConfigXml(prjFileInfo);//重新读取配置；
        }
        /// <summary>
        /// 大云升级 -- 更新模板信息文件
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="zbFileVersion"></param>
        public virtual string UnZipBidTemplateFile(BidderFileInfo prjFileInfo, string zbFileVersion)
        {
            //获取招标文件配套的工程量清单的模板文件
            string unzipSource = AppDomain.CurrentDomain.BaseDirectory + "Files" + System.IO.Path.DirectorySeparatorChar + prjFileInfo.TemplateFileType.ToString();
            // A versioned archive takes precedence. The version is appended to the type name with
            // no separator, so type Road with version "2.1" checks Files\Road2.1.zip and, when
            // found, uses Road2.1 as the base name; otherwise it falls back to Files\Road.zip.
            if (File.Exists(unzipSource + zbFileVersion + ".zip"))
            {
                //当前有版本文件，适用于客户做特殊处理；
                unzipSource += zbFileVersion;
            }
            if (!File.Exists(unzipSource + ".zip"))
            {
                // Thrown when neither archive exists; the message names the template type.
                throw new CustomError("招标文件配套模板文件不存在" + prjFileInfo.TemplateFileType.ToString());
            }
            else
            {

                //注：部分文件可能会不存在。如果文件配置Files文件下可能不存在的情况，打包的时候不要配置压缩；
                if (Directory.Exists(unzipSource))
                {
                    // An existing unpack folder is emptied first so files from an earlier unpack
                    // do not remain alongside the new ones.
                    FileHelper.ClearDir(unzipSource);//先对目录进行清空；
                }
                ZipHelper.UnZipFiles(unzipSource + ".zip", unzipSource, true, "");
                //隐藏文件
                DirectoryInfo dirInfo = new DirectoryInfo(unzipSource);
                // The folder keeps its current attributes and gains Hidden.
                File.SetAttributes(unzipSource, dirInfo.Attributes | FileAttributes.Hidden);
                // The trailing separator lets callers append file names by plain concatenation, as
                // UpgradeOldArchives and CopyBidderTemplateFile do.
                return unzipSource + System.IO.Path.DirectorySeparatorChar;
            }
        }
    }
}
