/*
 * Checks a bid project and builds its packaged bid file. GetCheckAndVerifyFileInfoInfoList copies
 * the template's bid XML into the project folder, generates the Word output and collects the check
 * results. When nothing failed and isCheckBuildFile is set, it calls GenerateFileBegin against a
 * temporary save path and runs CheckEbidFile on the result and the project's upload zip.
 * GenerateFileBegin stages the attachments and the renamed files from ZipBidderFileListHast in a
 * Package1 folder, zips it to the GenerateViewModel's SavePath and builds an XML info string. Both
 * methods use the same GenerateViewModel, so the check swaps its SavePath before generating and
 * restores it afterwards.
 */
namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss
{
    using Caliburn.Micro;
    using Ciac.EbidFile;
    using FileVerification.Business.DataManager;
    using FileVerification.Business.Interface;
    using FileVerification.Common;
    using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sj;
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

    /// <summary>
    /// 检查校验
    /// </summary>
    public class CheckAndVerifyFileBuss_Sj : CheckVmBussBase
    {
        /// <summary>
        /// 投标人文件压缩包文件夹重命名之前="标书.xml"，之后=".xml";
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="windowManager">窗口模型</param>
        /// <param name="messageBoxService">消息服务</param>
        public CheckAndVerifyFileBuss_Sj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // Keys are file names in the project's BaseDir and values are the suffixes put after
            // the project code when GenerateFileBegin copies those files into the upload folder;
            // every key must exist in BaseDir or File.Copy throws.
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add(StaticObj.BidderFileName, StaticObj.BidderFileName2);
            ZipBidderFileListHast.Add(StaticObj.BidderEncryptFileName, StaticObj.BidderEncryptFileName2);
        }

        /// <summary>
        /// 获取检查验证内容
        /// </summary>
        /// <param name="CurrentProjectInfo">当前项目信息</param>
        /// <param name="isPass"></param>
        /// <param name="isCheckBuildFile"></param>
        /// <returns></returns>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            // Any exception below becomes a single error row with Idx 10004 instead of
            // propagating, and isPass is set to false.
            try
            {
                var templateFilePath = CurrentProjectInfo.XElementConfig.GetXmlAttributeValue(MyConsts.BidderTemplateFilePath);
                // The template unpacked under the application directory's HtmlDirName folder is
                // reused when present; otherwise MainBuss unpacks it and returns the path to use.
                string UnZipPath = AppDomain.CurrentDomain.BaseDirectory + StaticObj.HtmlDirName + @"\" + CurrentProjectInfo.TemplateFileName + templateFilePath + @"\";
                if (!Directory.Exists(UnZipPath))
                {
                    UnZipPath = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, templateFilePath);
                }
                var targetPath = CurrentProjectInfo.BaseDir;
                // The template's bid XML replaces the project folder's copy (overwrite true);
                // GetGenerateFile then works on that copy, and GenerateFileBegin later needs it to
                // exist.
                File.Copy(UnZipPath + StaticObj.BidderFileName, targetPath + StaticObj.BidderFileName, true);
                //生成Word
                var isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;

                string errMsg = string.Empty;
                // On failure the caller gets null rather than an empty list, along with a warning
                // showing errMsg.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref errMsg, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, targetPath + StaticObj.BidderFileName, CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, templateXmlPath: UnZipPath))
                {
                    MessageBoxService.Warning("生成Word文件时出错：" + errMsg);
                    isPass = false;
                    return null;
                }
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                List<CheckAndVerifyFileInfo> list = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> CheckInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                isPass = true;
                // isPass stays true only if no item has CheckResult equal to StaticObj.Error; an
                // empty result list passes.
                isPass = isPass && list.All(x => x.CheckResult != StaticObj.Error);

                CheckInfoList.AddRange(list);

                if (isCheckBuildFile)
                {
                    // The package is built only when the rule checks found no error, so a failing
                    // check never also reports packaging errors.
                    if (!CheckInfoList.Any(x => x.CheckResult == StaticObj.Error))
                    {
                        var genVm = ViewModelExtensions.GetVM<GenerateViewModel>();
                        var oldsavepath = genVm.SavePath;
                        // A throw-away .ebid path in the temp folder replaces the shared SavePath
                        // so GenerateFileBegin writes there; the finally block restores the user's
                        // path even if generation throws.
                        genVm.SavePath = Path.GetTempPath() + Guid.NewGuid() + @".ebid";
                        try
                        {
                        string genInfo = "";
                        // isShowMsg false keeps GenerateFileBegin silent; the genInfo it fills is
                        // not used by the check.
                        GenerateFileBegin(false, ref genInfo);
                        string uploadzip = Directory.GetFiles(CurrentProjectInfo.BaseDir + @"upload\", "*.zip").FirstOrDefault();
                        if (!string.IsNullOrEmpty(uploadzip))
                        {
                            CheckEbidFile checkEbidFile = new CheckEbidFile();
                            // The checker is pointed at the freshly generated file and given a new
                            // temp working folder.
                            checkEbidFile.Initialize(genVm.SavePath, 2, Path.GetTempPath() + Guid.NewGuid());
                            checkEbidFile.FileUnPack(uploadzip);
                            // A non-empty ErrMsg is turned into an error row for package one, and
                            // isPass becomes false.
                            if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                            {
                                GenEbidFileErrorInfo(CurrentProjectInfo, CheckInfoList, checkEbidFile.ErrMsg, StaticObj.PackageOne);
                                isPass = false;
                            }
                        }
                        // The temporary .ebid is removed after the check; if an exception skips
                        // this line, the file stays in the temp folder.
                        File.Delete(genVm.SavePath);
                        }
                        finally
                        {
                            genVm.SavePath = oldsavepath;
                        }

                    }
                }

                // Restores IsNeedUpdateWord to the value read before generation, so the work above
                // leaves the flag as it found it.
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                // atr collects every Word field a row can locate: the comma-separated
                // ContainwordFieldName entries plus each config's BookMark, e.g. "A,B" and
                // BookMark "C" give A, B and C.
                var atr = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                atr.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // A row's locate control is shown only when its Word field is in atr, either
                // directly or after mapping through Env_Sj.GetLocationFieldCode.
                foreach (var info in CheckInfoList)
                {
                    if (string.IsNullOrEmpty(info.WordFieldName))
                    {
                        info.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else
                    {
                        if (atr.Contains(info.WordFieldName))
                        {
                            info.IsVisibilityLocation = Visibility.Visible;
                        }
                        else
                        {
                            // The mapped code is written back to the row, so the row keeps the
                            // mapped name even when it is then hidden.
                            info.WordFieldName = Env_Sj.GetLocationFieldCode(info.WordFieldName);
                            if (!string.IsNullOrEmpty(info.WordFieldName))
                            {
                                if (atr.Contains(info.WordFieldName))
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
                }
                return CheckInfoList;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("检查投标文件时出现异常：" + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> CheckInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // The inner exception's message is preferred because it usually names the real
                // cause.
                CheckInfoList.Add(new CheckAndVerifyFileInfo() { Idx = "10004", CheckContent = "投标文件检查校验", CheckResult = StaticObj.Error, ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message, IsVisibilityLocation = Visibility.Hidden });
                return CheckInfoList;
            }
        }

        /// <summary>
        /// 重写生成投标文件的开始，加入生成附件的内容
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var genVm = ViewModelExtensions.GetVM<GenerateViewModel>();
            // Nothing happens when no GenerateViewModel is available; genInfo then stays as passed
            // in.
            if (genVm != null)
            {
                string savePath = genVm.SavePath;
                string ErrMsg = string.Empty;
                // Staging happens in Temp\<ProjectID> under the application directory.
                string tempBidderFilePath = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + genVm.CurrentProjectInfo.ProjectID;
                // The bid file is the one the check generates in the project folder.
                if (!File.Exists(genVm.CurrentProjectInfo.BaseDir + StaticObj.BidderFileName))
                {
                    ErrMsg = "投标文件不存在！";
                    if (isShowMsg)
                        genVm.MessageBoxService.Error(ErrMsg);
                    return;
                }
                string PackageDir = "Package1";
                string bidderPackageDir = tempBidderFilePath + @"\" + PackageDir;
                // Each run rebuilds Package1 with empty upload and file subfolders, so files from
                // an earlier run never get into the zip.
                if (System.IO.Directory.Exists(bidderPackageDir)) System.IO.Directory.Delete(bidderPackageDir, true);
                System.IO.Directory.CreateDirectory(bidderPackageDir);

                string uploadDir = bidderPackageDir + @"\upload";
                if (System.IO.Directory.Exists(uploadDir)) System.IO.Directory.Delete(uploadDir, true);
                System.IO.Directory.CreateDirectory(uploadDir);

                string fileDir = bidderPackageDir + @"\file";
                if (System.IO.Directory.Exists(fileDir)) System.IO.Directory.Delete(fileDir, true);
                System.IO.Directory.CreateDirectory(fileDir);

                List<AttachmentFileInfo> attachmentFileList = genVm.CurrentProjectInfo.AttachmentFileInfoList.ToList();
                string attachmentDir = genVm.CurrentProjectInfo.AttachmentDir;
                foreach (var info in attachmentFileList)
                {
                    string sourceFile = attachmentDir + info.RelativePath;
                    // A missing attachment stops generation before anything is zipped; when
                    // isShowMsg is false, nothing is reported.
                    if (!System.IO.File.Exists(sourceFile))
                    {
                        if (isShowMsg)
                            genVm.MessageBoxService.Warning("检查到附件【" + info.FileName + "】的文件路径丢失，请检查保存目录是否已删除该附件！");
                        return;
                    }
                    // Attachments are stored flat as FileName_FileFormat, and a later one with the
                    // same name and format overwrites the earlier one.
                    System.IO.File.Copy(sourceFile, fileDir + @"\" + info.FileName + "_" + info.FileFormat, true);
                }

                string projectCode = genVm.CurrentProjectInfo.ProjectCode;
                foreach (KeyValuePair<string, string> kvp in ZipBidderFileListHast)
                {
                    // Each file is renamed to the project code plus its suffix, e.g. code P01 and
                    // suffix .xml give P01.xml.
                    System.IO.File.Copy(genVm.CurrentProjectInfo.BaseDir + kvp.Key, uploadDir + @"\" + projectCode + kvp.Value, true);

                    // Only the plain bid XML feeds the info block: its MD5 and the
                    // glueproductname, computername, ip and macStr values read from its root
                    // element.
                    if (kvp.Key == StaticObj.BidderFileName)
                    {
                        string bidderFilePath = uploadDir + @"\" + projectCode + kvp.Value;
                        string glueproductcode = FileEncryptTool.GetMD5(bidderFilePath);
                        XElement bidderFile = XElement.Load(bidderFilePath);
                        genInfo = string.Format("<glueproductinfo><glueproductcode>{0}</glueproductcode><gluecode>{1}</gluecode><computername>{2}</computername><ip>{3}</ip><macStr>{4}</macStr></glueproductinfo>",
                                    glueproductcode, bidderFile.GetXmlAttributeValue("glueproductname"), bidderFile.GetXmlAttributeValue("computername"),
                                    bidderFile.GetXmlAttributeValue("ip"), bidderFile.GetXmlAttributeValue("macStr"));
                    }
                }
                string zipDir = tempBidderFilePath + @"\upload";
                if (!System.IO.Directory.Exists(zipDir))
                {
                    System.IO.Directory.CreateDirectory(zipDir);
                }
                int dotIdx = savePath.LastIndexOf('.');
                // The zip is named with a timestamp plus the save path's extension, e.g. a path
                // ending in .ebid gives <timestamp>.ebid; a save path with no dot makes
                // Substring(-1) throw here, outside the try.
                zipDir = zipDir + @"\" + DateTime.Now.ToString("yyyyMMddhhmmss") + savePath.Substring(dotIdx);

                try
                {
                    // Package1 is zipped, copied to savePath, and the temporary zip and folders
                    // are removed; any failure here leaves genInfo holding only the product part.
                    ZipHelper.ZipFiles(bidderPackageDir, zipDir, false, true);
                    File.Copy(zipDir, savePath, true);
                    File.Delete(zipDir);
                    System.IO.Directory.Delete(bidderPackageDir, true);
                    System.IO.Directory.Delete(tempBidderFilePath + @"\upload", true);
                    // The SHA1 is taken of the file now at SavePath, then the MAC and disk-drive
                    // strings, each joined with ';', are appended to genInfo.
                    string fileSHA1 = Ciac.EbidFile.Helper.FileHelper.SHA1File(genVm.SavePath);
                    genInfo = genInfo + string.Format("<filesha1>{0}</filesha1><mac>{1}</mac><smbios>{2}</smbios>", fileSHA1
                        , string.Join(";", HardwareHelper.GetAllMacInfo())
                        , string.Join(";", HardwareHelper.GetAllDiskDriveInfo()));
                }
                catch (Exception e)
                {
                    if (isShowMsg)
                        genVm.MessageBoxService.Error("生成投标文件时出错：" + e.Message);
                    return;
                }

                // The success message is shown only when the catch above did not run.
                if (isShowMsg)
                    genVm.MessageBoxService.Info("投标文件生成成功");
            }
        }
    }
}
