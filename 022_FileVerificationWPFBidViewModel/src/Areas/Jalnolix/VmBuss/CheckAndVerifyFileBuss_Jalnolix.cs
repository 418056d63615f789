/*
 * Validates a bid project against its template and builds the bid package for it. The check copies
 * the template's price file into the project folder and runs the generate-and-validate step. It
 * then collects the per-item results and adds a consistency check between the Mk.I_Name field and
 * a marker row in table 8. It can also build a package into a temporary zip so that the bidder's
 * existing package can be unpack-checked against it. Package building stages the files listed in
 * ZipBidderFileListHast plus attachments, zips them to the view model's SavePath and returns hash,
 * attribute and hardware text through genInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.EnvironmentUtil;
using System.IO;
using FileVerification.EnvironmentUtil.BaseEnv.Commons;
using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using Caliburn.Micro;
using FileVerification.Model;
using FileVerification.Common;
using System.Windows;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Business.Interface;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Jalnolix.VmBuss
{
    /// <summary>
    /// Overrides the base check and package steps; the base class supplies MessageBoxService and
    /// GenEbidFileErrorInfo, which this class uses.
    /// </summary>
    public class CheckAndVerifyFileBuss_Jalnolix : CheckVmBussBase
    {
        /// <summary>
        /// Fills the package file map used by GenerateFileBegin; if the two static file names were
        /// equal, the second Add would throw ArgumentException.
        /// </summary>
        public CheckAndVerifyFileBuss_Jalnolix(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add(StaticObj.ProjectPriceFileName, $"{Env.Jalnolix.ProjectPriceFilePrefix}{Env.Common.ProjectPriceFileExtension}");
            ZipBidderFileListHast.Add(StaticObj.UnitPriceAnalysisFileName, Env.Jalnolix.UnitPriceAnalysisFile);
        }

        /// <summary>
        /// isPass ends true only when generation succeeds, no result row carries IsErrorResult, the
        /// Mk.I_Name consistency check passes and the bidder package unpacks without ErrMsg.
        /// Returns null after a warning when generation fails, so callers must handle a null list.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                // The version attribute picks the template folder named TemplateFileName followed
                // by the version, e.g. name "T" and version "2" give Template\T2\ under the app
                // base directory.
                string verNumber = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, Att.Att_Ver);
                //模板文件路径
                string tFileInfoDir = AppDomain.CurrentDomain.BaseDirectory + StaticObj.TemplateDir + "\\" + CurrentProjectInfo.TemplateFileName + verNumber + "\\";
                // When that folder is absent the template is unzipped, and the path returned by
                // UnZipBidTemplateFile is used in its place.
                if (!Directory.Exists(tFileInfoDir))
                {
                    tFileInfoDir = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, verNumber);
                }

                //投标书文件路径
                string bFileInfoDir = CurrentProjectInfo.BaseDir;
                // Overwrites the project's price file with the template copy on every check, so
                // generation always starts from the template's version of that file.
                File.Copy(tFileInfoDir + StaticObj.ProjectPriceFileName, bFileInfoDir + StaticObj.ProjectPriceFileName, true);

               

                //校验
                string result = default(string);
                //临时记录需要更新Word文档,
                bool tempIsNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                {
                    // GetGenerateFile reports its failure text through result by ref; on false the
                    // text is shown with the failure prefix and the method leaves with isPass
                    // false.
                    if (!CheckAndVerifyFileManager.GetGenerateFile(ref result, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo,
                        bFileInfoDir + StaticObj.ProjectPriceFileName, CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, tFileInfoDir))
                    {
                        MessageBoxService.Warning(Env.Common.ProgressFailPrefix + result);
                        isPass = false;
                        return null;
                    }
                }
                // Starts isPass as true so the following checks can only lower it.
                isPass = true;
                // 特殊情况处理 清空分析报告中需要隐藏的表数据
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                List<CheckAndVerifyFileInfo> InfoTempList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> InfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // All returns true for an empty result list, so no rows leaves isPass unchanged.
                isPass = isPass && InfoTempList.All(x => x.CheckResult != Env.Common.IsErrorResult);
                InfoList.AddRange(InfoTempList);

                //增加对投标文件与报名信息一致性进行验证
                if (XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, Att.Att_Ver).SortIdxCompare(StaticObj.StartSupportProjectNumberVerify))
                {
                    // The consistency check runs only when the version passes SortIdxCompare and
                    // the project has a Mk.I_Name field; otherwise no row is added.
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == Mk.I_Name))
                    {
                        // Takes the first matching value, or null when it has none.
                        string projectIDValue = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Mk.I_Name).Select(x => x.Value).FirstOrDefault();
                        // True when table 8 has a row whose cell named "序号" holds
                        // Env.Common.OtherProject.
                        bool hasTable8 = CurrentProjectInfo.ProjectTableList.Any(x => x.Id == Str._8 && x.TabRows != null && x.TabRows.Any(y => y.TabRows.Any(z => z.Value.Name == "序号" && z.Value.Value == Env.Common.OtherProject)));
                        // Only a mismatch fails: a marker row with a different field value gives
                        // the first error, and the field equal to OtherProject without a marker
                        // row gives the second. Both present or both absent add nothing. Idx
                        // continues the numbering, e.g. 5 rows make the new one "6".
                        if (hasTable8 && projectIDValue != Env.Common.OtherProject)
                        {
                            InfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                CheckContent = StaticObj.SaveSupportProjectNumberVerifyInfo,
                                WordFieldName = Mk.I_Name,
                                CheckResult = Env.Common.IsErrorResult,
                                ErrorInfo = StaticObj.SaveSupportProjectNumberErrorInfo,
                                Idx = (InfoList.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Visible
                            });
                            isPass = false;
                        }
                        else if (!hasTable8 && projectIDValue == Env.Common.OtherProject)
                        {
                            InfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                CheckContent = StaticObj.SaveSupportProjectNumberVerifyInfo,
                                WordFieldName = Mk.I_Name,
                                CheckResult = Env.Common.IsErrorResult,
                                ErrorInfo = StaticObj.NotSupportProjectNumberErrorInfo,
                                Idx = (InfoList.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Visible
                            });
                            isPass = false;
                        }
                    }
                }
                // The bidder package check runs only when asked and when no row so far is an
                // error.
                if (isCheckBuildFile)
                {
                    //没有错误项时，检查投标文件
                    if (!InfoList.Any(x => x.CheckResult == Env.Common.IsErrorResult))
                    {
                        // SavePath is swapped to a fresh temp name (temp folder + Guid + zip
                        // extension) so the generated package does not land on the user's path; it
                        // is restored below.
                        GenerateViewModel mvm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        string tempsavepath = mvm.SavePath;
                        mvm.SavePath = System.IO.Path.GetTempPath() + Guid.NewGuid().ToString() + Env.Common.ZipFile;
                        string erroInfo = "";
                        // Passing false keeps GenerateFileBegin from showing dialogs during the
                        // check.
                        GenerateFileBegin(false, ref erroInfo);
                        //得到需要检查的投标文件压缩包数据
                        string bidderFilePath = Directory.GetFiles(CurrentProjectInfo.BaseDir + Env.Common.BidderDir, Env.Common.ZipSearchPattern).FirstOrDefault();
                        if (!string.IsNullOrEmpty(bidderFilePath))
                        {
                            CheckEbidFile checkEbidFile = new CheckEbidFile();
                            // The freshly generated package is given to CheckEbidFile as the
                            // reference, with its own Guid-named temp folder.
                            checkEbidFile.Initialize(mvm.SavePath, 4, System.IO.Path.GetTempPath() + Guid.NewGuid().ToString());
                            checkEbidFile.FileUnPack(bidderFilePath);
                            // A non-empty ErrMsg becomes error rows through the base helper and
                            // fails the check.
                            if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                            {
                                base.GenEbidFileErrorInfo(CurrentProjectInfo, InfoList, checkEbidFile.ErrMsg, Env.Common.RefreshAnalysisMsg);
                                isPass = false;
                            }
                        }
                        // File.Delete does not throw when the temp zip was never created, e.g.
                        // when GenerateFileBegin returned early for a missing config file.
                        File.Delete(mvm.SavePath);
                        mvm.SavePath = tempsavepath;
                    }
                }
                // Puts back the flag captured before the checks, discarding any change the
                // generation steps made to it.
                CurrentProjectInfo.IsNeedUpdateWord = tempIsNeedUpdateWord;
                //检验投标书与模板中的域名标签是否一致
                var displayWordFieldNames = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName))
                    .SelectMany(x => (x.ContainwordFieldName).Split(',')).Distinct().ToList();
                // Field names shown in the document are the comma-split ContainwordFieldName
                // values plus every BookMark; duplicates between the two parts do not affect
                // Contains.
                displayWordFieldNames.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // Sets whether each row's locate button is shown: rows without a field name are
                // hidden, and directly listed names are visible.
                foreach (var info in InfoList)
                {
                    if (string.IsNullOrEmpty(info.WordFieldName))
                    {
                        info.IsVisibilityLocation = Visibility.Hidden;
                        continue;
                    }
                    if (displayWordFieldNames.Contains(info.WordFieldName))
                    {
                        info.IsVisibilityLocation = Visibility.Visible;
                    }
                    else
                    {
                        // Names not listed are mapped through GetLocationFieldCode and overwritten
                        // on the row; a mapped name that is empty or still not listed stays
                        // hidden.
                        info.WordFieldName = Env.Jalnolix.GetLocationFieldCode(info.WordFieldName);

                        if (!string.IsNullOrEmpty(info.WordFieldName))
                        {
                            if (displayWordFieldNames.Contains(info.WordFieldName))
                            {
                                info.IsVisibilityLocation = Visibility.Visible;
                            }
                            else
                            {
                                info.IsVisibilityLocation = Visibility.Hidden;
                            }
                        }
                        else
                        {
                            info.IsVisibilityLocation = Visibility.Hidden;
                        }
                    }
                }
                return InfoList;
            }
            catch (Exception ex)
            {
                // Any exception becomes a single hidden-location error row with Idx "-",
                // preferring the inner exception's message.
                LogHelper.WriteLog("CheckAndVerifyFileManager: GetCheckAndVerifyFileInfoInfoList Ex: -- " + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> InfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                InfoList.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "-",
                    CheckContent = Env.Common.ProgressFailPrefix,
                    CheckResult = Env.Common.IsErrorResult,
                    ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });
                return InfoList;
            }
        }

        /// <summary>
        /// Maps a file name in the project root to the suffix it gets after the project code inside
        /// the package's bidder folder.
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;

        /// <summary>
        /// 生成投标包函数
        /// </summary>
        /// <param name="isShowMsg">是否显示生成成功或失败的提示信息，如压缩包时不需要显示提示信息就需设为false</param>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // The project and SavePath come from the GenerateViewModel, so callers set SavePath
            // before calling.
            GenerateViewModel mvm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            string errorInfo = "";
            //得到当前投标文件的根目录
            string bidfileRoot = mvm.CurrentProjectInfo.BaseDir;
            //判断投标文件根目录下的投标配置文件是否被删除了，如果文件被删除了，则不允许生成压缩包
            if (!File.Exists(bidfileRoot + StaticObj.PriceConfigFile))
            {
                // Without the config file nothing is built and genInfo is left as passed in; the
                // error is shown only when isShowMsg is true.
                errorInfo = Env.Common.CreateZipHasNoConfigInFile;
                if (isShowMsg)
                {
                    mvm.MessageBoxService.Error(errorInfo);
                }
                return;
            }
            //需要压缩的文件---投标包
            string exportCode = StaticObj.ZipTempFile;
            // The staging folder under the project root is wiped and recreated on each run so
            // stale files never enter the zip.
            string zipFile = bidfileRoot + exportCode;
            //每次生成投标包前先删除保存的目录
            if (Directory.Exists(zipFile))
            {
                //存在报名表文件夹时候
                Directory.Delete(zipFile, true);
            }
            Directory.CreateDirectory(zipFile);

            //创建投标文件相关目录
            string bidfilepath = zipFile + Env.Common.BidderDir;
            if (Directory.Exists(bidfilepath))
            {
                Directory.Delete(bidfilepath, true);
            }
            Directory.CreateDirectory(bidfilepath);
            //创建附件文件夹目录
            string fileattachpath = zipFile + StaticObj.FileAttachDir;
            if (Directory.Exists(fileattachpath))
            {
                Directory.Delete(fileattachpath, true);
            }
            Directory.CreateDirectory(fileattachpath);

            //得到项目编号
            string idValue = mvm.CurrentProjectInfo.ProjectCode;
            // Each map entry is copied as bidder folder + FileBack + project code + suffix,
            // overwriting any existing copy.
            foreach (KeyValuePair<string, string> zipFileInfo in ZipBidderFileListHast)
            {
                File.Copy(bidfileRoot + zipFileInfo.Key, bidfilepath + Env.Common.FileBack + idValue + zipFileInfo.Value, true);
                //加入解密密码
                if (zipFileInfo.Key == StaticObj.ProjectPriceFileName)
                {
                    // For the price file, genInfo is replaced with the MD5 of the copied file and
                    // four attributes read from its root element; the hash and hardware text are
                    // appended later.
                    string proName = bidfilepath + Env.Common.FileBack + idValue + zipFileInfo.Value;
                    string md5String = FileEncryptTool.GetMD5(proName);
                    var xmlElement = XElement.Load(proName);
                    genInfo = string.Format(StaticObj.GenerateUnEncryptePassword,
                        md5String,
                        XmlHelper.GetXmlAttributeValue(xmlElement, StaticObj.Att_LastModifiedBy),
                        XmlHelper.GetXmlAttributeValue(xmlElement, StaticObj.Att_Created),
                        XmlHelper.GetXmlAttributeValue(xmlElement, StaticObj.Att_Name),
                        XmlHelper.GetXmlAttributeValue(xmlElement, StaticObj.Att_Number));
                }
            }

            //创建扩展文件目录
            string extrafilepath = zipFile + StaticObj.ExtraDir;
            if (Directory.Exists(extrafilepath))
            {
                Directory.Delete(extrafilepath, true);
            }
            Directory.CreateDirectory(extrafilepath);
            // Attachments whose source file is missing are skipped without error.
            List<AttachmentFileInfo> attachmentFileInfoList = mvm.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            string attachmentDir = mvm.CurrentProjectInfo.AttachmentDir;
            foreach (AttachmentFileInfo attachmentInfo in attachmentFileInfoList)
            {
                string attachfilepath = attachmentDir + attachmentInfo.RelativePath;
                if (File.Exists(attachfilepath))
                {
                    // BidFile attachments all go to the same extra-folder name built from the
                    // project code, so with several of them the last copied wins.
                    if (attachmentInfo.FileType == AttachmentType.BidFile)
                    {
                        File.Copy(attachfilepath, extrafilepath + Env.Common.FileBack + idValue + Env.Common.FileExtension, true);
                        continue;
                    }
                    // Other attachments go to the attachment folder named FileName +
                    // AttachmentFileDown + FileFormat.
                    File.Copy(attachfilepath, fileattachpath + Env.Common.FileBack + attachmentInfo.FileName + StaticObj.AttachmentFileDown + attachmentInfo.FileFormat, true);
                }
            }
            //创建打包目录
            string savefilepath = bidfileRoot + StaticObj.SaveZipDir;
            if (!Directory.Exists(savefilepath))
            {
                Directory.CreateDirectory(savefilepath);
            }

            // The extension is taken from SavePath after its last dot, e.g. "C:\out\bid.zip" gives
            // ".zip", which ends the timestamped temp zip name.
            int lastidx = mvm.SavePath.LastIndexOf('.');
            //最后的压缩包目录
            savefilepath = savefilepath + Env.Common.FileBack +
               DateTime.Now.ToString(StaticObj.ZipFileTimeFormat) + mvm.SavePath.Substring(lastidx);
            // The zip is written inside the project's save folder, then copied to SavePath. The
            // temp zip, the staging folder and the save folder are then deleted.
            try
            {
                //压缩文件
                ZipHelper.ZipFiles(zipFile, savefilepath, false, true);

                //把临时保存的压缩包复制到保存路径，压缩完成
                File.Copy(savefilepath, mvm.SavePath, true);

                //删除源临时文件
                File.Delete(savefilepath);

                //删除源目录
                Directory.Delete(zipFile, true);
                //删除保存的压缩文件目录
                Directory.Delete(bidfileRoot + StaticObj.SaveZipDir, true);
                //记录哈希散列
                string hash = Ciac.EbidFile.Helper.FileHelper.SHA1File(mvm.SavePath);
                // Appends the SHA1 of the final package plus all MAC and disk drive entries, each
                // list joined with CommaMsg.
                genInfo = genInfo + string.Format(StaticObj.GenerateHardwareInfo, hash, string.Join(Env.Common.CommaMsg, HardwareHelper.GetAllMacInfo()),
                    string.Join(Env.Common.CommaMsg, HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // On failure the stack trace is logged and genInfo keeps only what was set before
                // the zip step.
                if (isShowMsg)
                {
                    mvm.MessageBoxService.Error(Env.Common.MakeFileFailed + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            // The success message is shown only when isShowMsg is true, and never after the
            // failure return above.
            if (isShowMsg)
            {
                mvm.MessageBoxService.Info(Env.Common.MakeFileSuccess);
            }
        }
    }
}
