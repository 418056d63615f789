/*
 * Validates a bid project for the IxreRa area and builds its submission package.
 * GetCheckAndVerifyFileInfoInfoList first makes sure the template folder exists and copies the
 * template information log into the project folder. It then generates the bid information and
 * collects the check rows. If every row passes, it runs GenerateFileBegin silently against a
 * temporary save path and unpacks the project's .ebid file as a trial. GenerateFileBegin stages
 * attachments and the renamed project files in a zipTemp folder, zips them to the save path, and
 * reports MD5, SHA1 and hardware details through its ref string.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.IxreRa;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    /// <summary>
    /// Checker for the IxreRa template area: builds the bid information file, runs the validation
    /// rules, and, when everything passes, does a trial pack and unpack to confirm the package
    /// opens.
    /// </summary>
    public class CheckAndVerifyFileBuss_IxreRa : CheckVmBussBase
    {
        /// <summary>
        /// Maps each file name in the project folder to the suffix it gets after the project code
        /// inside BidFile. The information log is packed under the verification extension wrapped
        /// in "$$".
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;
        /// <summary>Result text of a failed check row.</summary>
        private const string iWrongResult = "不通过";

        public CheckAndVerifyFileBuss_IxreRa(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // The key is looked up in the project BaseDir, and the value is appended to
            // ProjectCode to form the name inside BidFile, so with code P1 the database becomes
            // BidFile\P1$$.archive$$.
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add("投标文件信息LOG.xml", "$$" + IxreRaConsts.iFileVerificationExtension + "$$");
            ZipBidderFileListHast.Add("AntiWormVirus.db", "$$.archive$$");
        }

        /// <summary>
        /// Returns null with isPass false when generating the bid information fails. It returns a
        /// one-row failure list if anything throws. Otherwise it returns the check rows, with
        /// isPass true only when no row has the failed result and the trial unpack reported no
        /// error.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            string templatePath;
            string templateFilePathD;
            string projectBaseDirD;

            string generateInfo = null;
            try
            {
                
                templatePath = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TemplatePath");
                // TemplatePath is appended straight after the template file name, and the trailing
                // backslash lets file names be concatenated onto the result.
                templateFilePathD = AppDomain.CurrentDomain.BaseDirectory + "Bid/ProjectTemplate/Projectexe/" + CurrentProjectInfo.TemplateFileName + templatePath + @"\";

                if (!Directory.Exists(templateFilePathD))
                {
                    // When the extracted template folder is absent, the template is unzipped and
                    // the returned folder is used instead.
                    templateFilePathD = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, templatePath);
                }

                projectBaseDirD = CurrentProjectInfo.BaseDir;

                // Overwrites any existing log in the project folder with the template's copy
                // before generation writes bid information into it.
                File.Copy(templateFilePathD + "投标文件信息LOG.xml", projectBaseDirD + "投标文件信息LOG.xml",true );

                // Captured here and written back near the end so the flag leaves this method with
                // its incoming value.
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref generateInfo, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo,
                     projectBaseDirD + @"\投标文件信息LOG.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, templateFilePathD))
                {
                    MessageBoxService.Warning("生成投标文件信息出错，" + generateInfo);
                    isPass = false;
                    
                    return null;
                }
                else
                {
                    // Runs only after generation succeeded.
                    CurrentProjectInfo.GetHideOrDiabledTableIds();
                }
      
                var checkAndVerifyFileInfoList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType,CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> checkAndVerifyFileInfoInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                
                //检查是否符合要求
                isPass = true;
                // An empty check list leaves isPass true, because All holds for no elements.
                isPass &= checkAndVerifyFileInfoList.All(x => x.CheckResult != iWrongResult);

                checkAndVerifyFileInfoInfoList.AddRange(checkAndVerifyFileInfoList);

                if (isCheckBuildFile)
                {
                    // This is the same test as isPass at this point, so the trial pack runs only
                    // when every row passed.
                    if (!checkAndVerifyFileInfoInfoList.Any(x => x.CheckResult == iWrongResult))
                    {


                        var generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>();
                        var savePath = generateViewModel.SavePath;
                        // GenerateFileBegin writes to the view model's SavePath, so it is pointed
                        // at a unique temporary zip; the finally block restores the user's path
                        // even if packing throws.
                        generateViewModel.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".zip";
                        try
                        {
                        string generateInfo2 = "";
                        // With isShowMsg false no dialogs appear, and the generation details in
                        // generateInfo2 are discarded.
                        this.GenerateFileBegin(false, ref generateInfo2);
                        // The trial unpack uses the first .ebid in the project's BidFile folder;
                        // if there is none, the unpack is skipped and isPass is left as it is.
                        var f = Directory.GetFiles(CurrentProjectInfo.BaseDir + "BidFile", "*.ebid").FirstOrDefault();
                        if (!string.IsNullOrEmpty(f))
                        {
                            CheckEbidFile checkEbidFile = new CheckEbidFile();
                            // The checker is given the temporary zip just produced and a fresh
                            // temporary directory.
                            checkEbidFile.Initialize(generateViewModel.SavePath, 2, Path.GetTempPath() + Guid.NewGuid().ToString());

                            checkEbidFile.FileUnPack(f);
                            // A non-empty ErrMsg is treated as failure; a row describing it is
                            // added to the list and the whole check fails.
                            if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                            {
                                GenEbidFileErrorInfo(CurrentProjectInfo, checkAndVerifyFileInfoInfoList, checkEbidFile.ErrMsg, "封包");
                                isPass = false;
                            }
                        }

                        // If an exception is thrown before this point, SavePath stays set to the
                        // temp path.
                        File.Delete(generateViewModel.SavePath);
                        }
                        finally
                        {
                            generateViewModel.SavePath = savePath;
                        }
                    }

                }

                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                // Collects every field name that can be located: the comma-separated
                // ContainwordFieldName entries plus each bookmark. For example, "A,B" and bookmark
                // "C" give A, B and C.
                var locationFileList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                locationFileList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());

                // The locate button is shown only for rows whose field name, or its mapped
                // location code, is in the collected list.
                foreach (var item in checkAndVerifyFileInfoInfoList)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else if (locationFileList.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Visible;
                    }
                    else
                    {
                        // The row's WordFieldName is replaced by the mapped code even when that
                        // code is empty, so the original name is lost for later use.
                        item.WordFieldName = Env_IxreRa.GetLocationFieldCode(item.WordFieldName);
                        if (!string.IsNullOrEmpty(item.WordFieldName))
                        {
                            if (locationFileList.Contains(item.WordFieldName))
                            {
                                item.IsVisibilityLocation = Visibility.Visible;
                            }
                            else
                            {
                                item.IsVisibilityLocation = Visibility.Hidden;
                            }
                        }
                        else
                        {
                            item.IsVisibilityLocation = Visibility.Hidden;
                        }
                    }
                }


                return checkAndVerifyFileInfoInfoList;
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("获取检查验证文件列表无效," + e);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> checkAndVerifyFileInfoInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // Prefers the inner exception's message, since it usually carries the underlying
                // cause.
                checkAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo { Idx = "N", CheckContent = "数据加载失败！", CheckResult = iWrongResult,ErrorInfo=e.InnerException!=null?e.InnerException.Message:e.Message,IsVisibilityLocation=Visibility.Hidden });
                return checkAndVerifyFileInfoInfoList;
            }
        }


        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>();
            if (generateViewModel != null)
            {
                var savePath = generateViewModel.SavePath;
                string errInfo = string.Empty;

                // Staging happens under a per-project folder below the application directory,
                // keyed by ProjectID.
                var buildfiledir = AppDomain.CurrentDomain.BaseDirectory + "Bid/ProjectTemplate/Buildfilegenerator/" + generateViewModel.CurrentProjectInfo.ProjectID;
                // Without the information log there is nothing to package, so it returns early;
                // the error is shown only when isShowMsg is set.
                if (!File.Exists(generateViewModel.CurrentProjectInfo.BaseDir + "投标文件信息LOG.xml"))
                {
                    errInfo = "程序出错，生成投标书时，如果日志文件不存在！";
                    if (isShowMsg)
                    {
                        generateViewModel.MessageBoxService.Error(errInfo);
                    }
                    return;

                }

                string dirName = "zipTemp";
                var unzipdir = buildfiledir + @"\" + dirName;
                // Removes any staging folder left by an earlier run so old files cannot enter the
                // new package.
                if (Directory.Exists(unzipdir))
                {
                    Directory.Delete(unzipdir, true);
                }
                Directory.CreateDirectory(unzipdir);

                string signedDirPath = unzipdir + @"\BidFile";
                if (Directory.Exists(signedDirPath))
                {
                    Directory.Delete(signedDirPath, true);
                }
                Directory.CreateDirectory(signedDirPath);
                string signedAttachmentDirPath = unzipdir + @"\Attachment";
                if (Directory.Exists(signedAttachmentDirPath))
                {
                    Directory.Delete(signedAttachmentDirPath, true);
                }
                Directory.CreateDirectory(signedAttachmentDirPath);
                List<AttachmentFileInfo> attachmentFileInfoList = generateViewModel.CurrentProjectInfo.AttachmentFileInfoList.ToList();
                var attachmentDir = generateViewModel.CurrentProjectInfo.AttachmentDir;
                foreach (var item in attachmentFileInfoList)
                {
                    var attachmentFilePath = attachmentDir + item.RelativePath;
                    // A single missing attachment stops the whole build before anything is zipped,
                    // and the staging folder stays on disk.
                    if (!File.Exists(attachmentFilePath))
                    {
                        if (isShowMsg)
                        {
                            generateViewModel.MessageBoxService.Warning("请先检查附件是否符合要求，附件" + item.FileName + "未检查！");
                        }
                        return;
                    }
                    // Each attachment is renamed to FileName.FileFormat, so two attachments with
                    // the same name and format overwrite each other.
                    File.Copy(attachmentFilePath, signedAttachmentDirPath + @"\" + item.FileName + "." + item.FileFormat, true);
                }

                var bidderCode = generateViewModel.CurrentProjectInfo.ProjectCode;
                foreach (var key in ZipBidderFileListHast)
                {
                    File.Copy(generateViewModel.CurrentProjectInfo.BaseDir + key.Key, unzipdir + @"\BidFile\" + bidderCode + key.Value, true);
                    if (key.Key == "投标文件信息LOG.xml")
                    {
                        var filePath = unzipdir + @"\BidFile\" + bidderCode + key.Value;
                        // The MD5 is taken from the staged copy, the one that goes into the
                        // package, and the attributes are read from that same file.
                        var md5 = FileEncryptTool.GetMD5(filePath);
                        var xdoc = XElement.Load(filePath);
                        genInfo = string.Format("\r\n投标文件信息.xml MD5值：{0}\r\n系统软件版权号：{1}\r\n文件管理器版权号：{2}\r\n 系统软件年审授权号：{3}\r\n文件管理器年审授权号：{4}",
                            md5,
                            XmlHelper.GetXmlAttributeValue(xdoc, "CopyRightCode"),
                            XmlHelper.GetXmlAttributeValue(xdoc, "FileCopyRightCode"),
                       XmlHelper.GetXmlAttributeValue(xdoc, "CopyRightAuthorizeCode"),
XmlHelper.GetXmlAttributeValue(xdoc, "FileCopyRightAuthorizeCode"));
                    }
                }


                var ebidDir = buildfiledir + @"\BidFile";
                if (!Directory.Exists(ebidDir))
                {
                    Directory.CreateDirectory(ebidDir);
                }



                // The package keeps the save path's extension; for ...\bid.zip the intermediate
                // file is named with the current time to ten-thousandths of a second plus ".zip".
                int index = savePath.LastIndexOf('.');
                ebidDir = ebidDir + @"\" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + savePath.Substring(index);
                try
                {
                    ZipHelper.ZipFiles(unzipdir, ebidDir, false, true);
                    // The zip is built in the staging area and then copied over the save path; the
                    // intermediate file and the staging folders are removed afterwards.
                    File.Copy(ebidDir, savePath, true);

                    File.Delete(ebidDir);
                    Directory.Delete(unzipdir, true);
                    Directory.Delete(buildfiledir + @"\BidFile", true);

                    // Hashes the final output at SavePath, which is the same path captured as
                    // savePath unless the view model changed it meanwhile.
                    var hash = Ciac.EbidFile.Helper.FileHelper.SHA1File(generateViewModel.SavePath);
                    genInfo += string.Format("\r\n生成投标文件信息HASH值：{0}，安装的网卡信息：{1}，硬盘信息：{2}", hash, string.Join("，", HardwareHelper.GetAllMacInfo()), string.Join("，", HardwareHelper.GetAllDiskDriveInfo()));
                }
                catch (Exception e)
                {
                    // A zip failure is reported only in a dialog when isShowMsg is set; genInfo
                    // then lacks the hash, and the staging folders are not removed.
                    if (isShowMsg)
                    {
                        generateViewModel.MessageBoxService.Error("压缩文件出错！" + e.Message);
                    }
                }




                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Info("操作完成！");
                }
            }

        }
    }
}
