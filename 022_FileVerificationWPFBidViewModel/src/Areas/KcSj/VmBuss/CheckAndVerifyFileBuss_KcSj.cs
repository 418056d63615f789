/*
 * Checks and trial-packages a bid project of the KcSj area. The check method copies the template's
 * BidderFile.Bidder into the project folder and regenerates the data through
 * CheckAndVerifyFileManager. It collects the check items, and when none reads "不通过" it builds a
 * throw-away .ebid package with GenerateFileBegin and unpacks the project's "原文件" package against
 * it. The package builder works on the GenerateViewModel's own project and SavePath, so the check
 * method points SavePath at a temp file for the trial build and restores it afterwards. Each
 * result item finally gets its location button shown or hidden by matching its Word field against
 * the project's Word template bookmarks.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModelBase.Common;
using System.Xml.Linq;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.KcSj;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    public class CheckAndVerifyFileBuss_KcSj : CheckVmBussBase
    {
        /// <summary>
        /// Maps each source file name in the project folder to the name suffix its copy gets inside
        /// the package's BidderFile.Bidder folder; the project code is put in front of the suffix.
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;
        public CheckAndVerifyFileBuss_KcSj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add(@"BidderFile.Bidder", @"BidderFile512.xml");
            ZipBidderFileListHast.Add(@"Template.DataPackage", @"BidderTemplateFile.xml");

        }
        /// <summary>
        /// Returns null with isPass false when generation fails, and a one-item error list with
        /// isPass false when an exception occurs; otherwise it returns the check items, with isPass
        /// true only if no item failed and the trial package built and compared without an error
        /// message.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                // The config's Version attribute is appended to the template name to pick the
                // template folder, so each template version has its own folder under
                // Bid\ModelFile.
                string TemplateFileName = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "Version");
                string templateFileDir = AppDomain.CurrentDomain.BaseDirectory + @"Bid\ModelFile\" + CurrentProjectInfo.TemplateFileName + TemplateFileName + @"\";
                if (!Directory.Exists(templateFileDir))
                {
                    // When the versioned folder is not on disk yet, the template is unzipped and
                    // the folder that the call returns is used instead of the computed path.
                    templateFileDir = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, TemplateFileName);
                }
                string baseDir = CurrentProjectInfo.BaseDir;

                {
                    // Overwrites the project's BidderFile.Bidder with the template copy, so
                    // generation always starts from the template file rather than from an earlier
                    // run's output.
                    File.Copy(templateFileDir + @"BidderFile.Bidder", baseDir + @"BidderFile.Bidder", true);
                }
                // Saved here and written back after the trial build and checks, so the caller sees
                // the flag as it was on entry, whatever the calls in between set.
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                string reType = "";
                // On failure reType holds the text appended to the warning shown to the user.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref reType, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, baseDir + @"BidderFile.Bidder", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, templateFileDir))
                {
                    MessageBoxService.Warning("生成出错，请检查相关文件：" + reType);
                    isPass = false;
                    return null;
                }
                else
                {
                    isPass = true;
                    CurrentProjectInfo.GetHideOrDiabledTableIds();
                    List<CheckAndVerifyFileInfo> checkAndVerifyFileInfoInfoList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);
                    ThreadSafeObservableCollection<CheckAndVerifyFileInfo> CheckAndVerifyFileInfoInfoListThreadSafe = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                    // isPass stays true only if no item has CheckResult "不通过" (the KcSj check
                    // service's failure text); the trial package build below can still turn it false.
                    isPass = isPass && checkAndVerifyFileInfoInfoList.All(x => x.CheckResult != "不通过");
                    CheckAndVerifyFileInfoInfoListThreadSafe.AddRange(checkAndVerifyFileInfoInfoList);
                    if (isCheckBuildFile)
                    {
                        // The trial package is built only when validation produced no "不通过" item.
                        if (!CheckAndVerifyFileInfoInfoListThreadSafe.Any(x => x.CheckResult == "不通过"))
                        {
                            // The trial build goes through GenerateFileBegin, which reads the
                            // project and SavePath from this view model, so SavePath is pointed at
                            // a fresh temp .ebid name and restored in the finally block.
                            var dd = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                            string SavePath = dd.SavePath;
                            dd.SavePath = Path.GetTempPath() + System.Guid.NewGuid().ToString() + ".ebid";
                            try
                            {
                            string err = string.Empty;
                            // With isShowMsg false no message box appears; the package information
                            // written to err is not used here.
                            GenerateFileBegin(false, ref err);
                            // Only the first match is compared. If the ModifyDocument folder does
                            // not exist, GetFiles throws and the outer catch returns the single
                            // error item.
                            var originalFiles = Directory.GetFiles(CurrentProjectInfo.BaseDir + @"ModifyDocument\", @"原文件*.ebid");
                            var originalFile = originalFiles.FirstOrDefault();
                            if (!string.IsNullOrEmpty(originalFile))
                            {
                                var c = new Ciac.EbidFile.CheckEbidFile();
                                // The freshly built temp package is the one the original package
                                // is checked against; the second temp path is a new GUID-named
                                // location under the temp folder.
                                c.Initialize(dd.SavePath,5, System.IO.Path.GetTempPath() + System.Guid.NewGuid().ToString());
                                c.FileUnPack(originalFile);
                                if (!string.IsNullOrEmpty(c.ErrMsg))
                                {
                                    // A non-empty ErrMsg from unpacking adds an error item under
                                    // the "datapackage" key to the result list and fails the
                                    // check.
                                    GenEbidFileErrorInfo(CurrentProjectInfo, CheckAndVerifyFileInfoInfoListThreadSafe, c.ErrMsg, "datapackage");
                                    isPass = false;
                                }
                                
                            }                          
                            // The temp package is deleted before SavePath is restored.
                            File.Delete(dd.SavePath);
                            }
                            finally
                            {
                                dd.SavePath = SavePath;
                            }
                        }
                    }
                    CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                    // Collects every bookmark a location can jump to: the comma-separated
                    // ContainwordFieldName values plus every BookMark. For example, "A,B" and "A"
                    // with bookmarks C and D give A, B, C, D.
                    var ContainBooks = CurrentProjectInfo.WordTemplateConfigList
                        .Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                    ContainBooks.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                    foreach (var item in CheckAndVerifyFileInfoInfoListThreadSafe)
                    {
                        if (string.IsNullOrEmpty(item.WordFieldName))
                        {
                            item.IsVisibilityLocation = Visibility.Collapsed;
                        }
                        else
                        {
                            if (ContainBooks.Contains(item.WordFieldName))
                            {
                                item.IsVisibilityLocation = Visibility.Visible;
                            }
                            else
                            {
                                // A field that is not a bookmark is translated to its location
                                // code, and WordFieldName is overwritten with the result, empty
                                // included. The item is shown only if that code is a bookmark.
                                item.WordFieldName = Env_KcSj.GetLocationFieldCode(item.WordFieldName);
                                if (!string.IsNullOrEmpty(item.WordFieldName))
                                {
                                    if (ContainBooks.Contains(item.WordFieldName))
                                    {
                                        item.IsVisibilityLocation = Visibility.Visible;
                                    }
                                    else
                                    {
                                        item.IsVisibilityLocation = Visibility.Collapsed;
                                    }

                                }
                                else
                                {
                                    item.IsVisibilityLocation = Visibility.Collapsed;
                                }
                            }
                        }

                    }
                    return CheckAndVerifyFileInfoInfoListThreadSafe;
                }
            }
            catch (Exception ex)
            {
                // The whole exception, inner ones included, goes to the log; the user-facing item
                // carries only the innermost message when there is one.
                LogHelper.WriteLog("校验文件失败：" + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> CheckAndVerifyFileInfoInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "1",/// 校验项编号
                    CheckContent = "生成文件时发生异常",///// 校验内容
                    CheckResult = "错误",/// 校验结果
                    ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message,/// 错误信息
                    IsVisibilityLocation = Visibility.Collapsed,//是否隐藏定位
                });
                return CheckAndVerifyFileInfoInfoList;
            }
        }
        /// <summary>
        /// Builds the package for the project held by GenerateViewModel and writes it to that view
        /// model's SavePath. genInfo is replaced by the section and MD5 text and then extended with
        /// the SHA1 and hardware text only when zipping succeeds; an early return leaves whatever
        /// was built so far.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            GenerateViewModel generateSection = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            string msg = "";
            string CurrentDir = generateSection.CurrentProjectInfo.BaseDir;
            // Without BidderFile.Bidder nothing is built and genInfo is left unchanged.
            if (!File.Exists(CurrentDir + "BidderFile.Bidder"))
            {
                msg = "生成文件失败 文件[BidderFile.Bidder]不存在~";
                if (isShowMsg)
                {
                    generateSection.MessageBoxService.Error(msg);
                }
                return;
            }
            string PackageDirName = @"DataPackage";
            string PackageCreateDirName = CurrentDir + PackageDirName;
            // The staging folder is deleted and recreated so files from an earlier build cannot
            // end up in the package.
            if (Directory.Exists(PackageCreateDirName))
            {
                Directory.Delete(PackageCreateDirName, true);
            }
            Directory.CreateDirectory(PackageCreateDirName);

            //BidderFileDir
            string BidderFileDir = PackageCreateDirName + @"\" + @"BidderFile.Bidder";
            if (Directory.Exists(BidderFileDir))
            {
                Directory.Delete(BidderFileDir, true);
            }
            Directory.CreateDirectory(BidderFileDir);
            //Template.DataPackage
            string TemplateDataPackageDir = PackageCreateDirName + @"\" + @"Template.DataPackage";
            if (Directory.Exists(TemplateDataPackageDir))
            {
                Directory.Delete(TemplateDataPackageDir, true);
            }
            Directory.CreateDirectory(TemplateDataPackageDir);

            string sections = generateSection.CurrentProjectInfo.ProjectCode;

            foreach (var item in ZipBidderFileListHast)
            {
                // Both mapped files, including Template.DataPackage, must exist in the project
                // folder or File.Copy throws out of this method. With project code P1 they become
                // P1BidderFile512.xml and P1BidderTemplateFile.xml.
                File.Copy(CurrentDir + item.Key, BidderFileDir + @"\" + sections + item.Value, true);
                if (item.Key == "BidderFile.Bidder")
                {
                    string DataFilePath = BidderFileDir + @"\" + sections + item.Value;
                    string MD5 = FileEncryptTool.GetMD5(DataFilePath);
                    XElement OriginEle = XElement.Load(DataFilePath);
                    // The "data file name" line carries the MD5 of the copied data file, and the
                    // other lines come from attributes on its root element.
                    genInfo = string.Format(@"标段校验信息
======
数据文件名称：{0}
交易中心章节名称：{1}
交易中心章节编号：{2}
交易中心招标文件分包编号：{3}
交易中心招标文件分包名称：{4}
======", MD5, XmlHelper.GetXmlAttributeValue(OriginEle, "ZJminame"), XmlHelper.GetXmlAttributeValue(OriginEle, "ZJbianhao"), XmlHelper.GetXmlAttributeValue(OriginEle, "FBbianhao"), XmlHelper.GetXmlAttributeValue(OriginEle, "FBname"));
                }
            }
            List<AttachmentFileInfo> attachmentFileInfoList = generateSection.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            string attachmentDir = generateSection.CurrentProjectInfo.AttachmentDir;//url对应的附件目录
            // Attachments whose file is not on disk are skipped. Two attachments with the same
            // FileName and FileFormat leave only the later copy.
            foreach (var item in attachmentFileInfoList)
            {
                string url = attachmentDir + item.RelativePath;
                if (File.Exists(url))
                {
                    File.Copy(url, TemplateDataPackageDir + @"\" + item.FileName + "." + item.FileFormat, true);
                }
            }

            string newCurrentDir = CurrentDir + @"GenerateFile";
            if (!Directory.Exists(newCurrentDir))
            {
                Directory.CreateDirectory(newCurrentDir);
            }
            // SavePath must contain a dot: LastIndexOf returns -1 otherwise, and Substring throws
            // before the try below. With "a.ebid" the zip is named by the yyyyMMddHHmmss timestamp
            // plus ".ebid".
            int stis = generateSection.SavePath.LastIndexOf('.');
            newCurrentDir = newCurrentDir + @"\" + DateTime.Now.ToString("yyyyMMddHHmmss") + generateSection.SavePath.Substring(stis);
            try
            {
                // The zip is built in GenerateFile and then copied over SavePath. The staging and
                // GenerateFile folders are removed afterwards.
                ZipHelper.ZipFiles(PackageCreateDirName, newCurrentDir, false, true);
                File.Copy(newCurrentDir, generateSection.SavePath, true);
                File.Delete(newCurrentDir);
                Directory.Delete(PackageCreateDirName, true);
                Directory.Delete(CurrentDir + "GenerateFile", true);
                // The SHA1 is taken from the file at SavePath, the package the caller gets, not
                // from the intermediate zip.
                var calc = Ciac.EbidFile.Helper.FileHelper.SHA1File(generateSection.SavePath);
                genInfo += string.Format(@"数据文件包校验信息
========
数据文件包校验值：{0}
生成原机器MAC地址：{1}
生成原机器硬盘卷标号：{2}
========", calc, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // On failure only the stack trace is logged, and the success message below is not
                // reached.
                if (isShowMsg)
                {
                    generateSection.MessageBoxService.Error("生成文件失败:" + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            if (isShowMsg)
            {
                generateSection.MessageBoxService.Info("生成文件成功！");
            }

        }
    }
}
