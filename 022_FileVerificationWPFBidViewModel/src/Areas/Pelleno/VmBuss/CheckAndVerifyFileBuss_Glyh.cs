using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Glyh;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelleno.VmBuss
{
    public class CheckAndVerifyFileBuss_Glyh : CheckVmBussBase
    {
        public Dictionary<string, string> ZipBidderFileListHast;

        public CheckAndVerifyFileBuss_Glyh(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add(ProjectConst.BidderFile, ProjectConst.BidderFile_Upload);
            ZipBidderFileListHast.Add(ProjectConst.BidderContentFile, ProjectConst.BidderContentFile_Upload);
        }

        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                var tempFileZipPath = CurrentProjectInfo.XElementConfig.GetXmlAttributeValue("tempPath");
                // The template is extracted once per template and temp path; the directory is
                // reused when it already exists, otherwise it is unpacked and its returned path
                // used instead.
                var newFileDir = AppDomain.CurrentDomain.BaseDirectory + ProjectConst.TempDir + CurrentProjectInfo.TemplateFileName + tempFileZipPath + @"\";
                if (!System.IO.Directory.Exists(newFileDir))
                {
                    newFileDir = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, tempFileZipPath);
                }
                var currFileDir = CurrentProjectInfo.BaseDir;
                // The template's bidder file overwrites the one in the project directory before
                // generation, so the generated file always starts from the template copy.
                System.IO.File.Copy(newFileDir+ ProjectConst.BidderFile,
                    currFileDir+ ProjectConst.BidderFile,
                    true);

                var isUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                string msg = null;
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref msg, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo,
                currFileDir + ProjectConst.BidderFile,
                CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList,null,null, newFileDir))
                {
                    MessageBoxService.Warning("临时文件生成失败:" + msg);
                    isPass = false;
                    return null;
                }
                isPass = true;
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                var checkAndVerifyFileInfoList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo,
                    CurrentProjectInfo.ValidateList);
                var checkAndVerifyFileInfoInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // isPass becomes false when any rule check reports "检查未通过"; an empty list counts as
                // passing.
                isPass = isPass && checkAndVerifyFileInfoList.All(x => x.CheckResult != "检查未通过");
                checkAndVerifyFileInfoInfoList.AddRange(checkAndVerifyFileInfoList);
                if (isCheckBuildFile)
                {

                    // The trial package is only built when no rule check failed, since a failing
                    // document would not produce a valid package.
                    if(!checkAndVerifyFileInfoInfoList.Any(x=>x.CheckResult  == "检查未通过"))
                    {
                        var generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);

                        var dist = generateViewModel.SavePath;
                        // SavePath is pointed at a unique temp .ebid so the trial package never
                        // overwrites the user's chosen output; the original path is kept in dist
                        // and restored after the temp file is deleted.
                        generateViewModel.SavePath = System.IO.Path.GetTempPath() + Guid.NewGuid() + ".ebid";
                        var message = "";
                        GenerateFileBegin(false, ref message);
                        // The package is looked up by extension in "team_task_files", so it only
                        // runs when a .ebid file is present there once GenerateFileBegin returns;
                        // when none is found the package check is skipped and isPass keeps the
                        // value from the rule checks.
                        var fileEbid = System.IO.Directory.GetFiles(CurrentProjectInfo.BaseDir + "team_task_files",
                    "*.ebid").FirstOrDefault();

                        if (!string.IsNullOrEmpty(fileEbid))
                        {
                            var ebh = new CheckEbidFile();
                            // The unpack checker is given the freshly built package path and its
                            // own unique temp directory, so repeated checks do not share
                            // extraction folders.
                            ebh.Initialize(generateViewModel.SavePath, 4, System.IO.Path.GetTempPath() + Guid.NewGuid() );
                            ebh.FileUnPack(fileEbid);
                            if (!string.IsNullOrEmpty(ebh.ErrMsg))
                            {
                                // An unpack error is added to the list as a failed entry under the
                                // "文件序列码" heading and forces isPass to false, even though every
                                // rule check passed.
                                GenEbidFileErrorInfo(CurrentProjectInfo, checkAndVerifyFileInfoInfoList, ebh.ErrMsg, new[] { "文件序列码" });
                                isPass = false;
                            }
                        }
                        System.IO.File.Delete(generateViewModel.SavePath);
                        generateViewModel.SavePath = dist;
                    }
                    

                }
                
                // Restores the Word-update flag captured before generation, because the generate
                // and check steps run between may change it.
                CurrentProjectInfo.IsNeedUpdateWord = isUpdateWord;
                // Location links are shown only for fields that are bookmarks or listed in a
                // ContainwordFieldName entry; comma-separated names are split so each one matches
                // on its own.
                var containWorldFields =
                    CurrentProjectInfo.WordTemplateConfigList.Where(
                            x =>  !string.IsNullOrEmpty(x.ContainwordFieldName))
                        .SelectMany(x => x.ContainwordFieldName.Split(','))
                        .Distinct()
                        .ToList();

                containWorldFields.AddRange(CurrentProjectInfo.WordTemplateConfigList
                    .Select(x => x.BookMark).Distinct());
                foreach (var checkAndVerifyInfo in checkAndVerifyFileInfoInfoList)
                {
                    if (string.IsNullOrEmpty(checkAndVerifyInfo.WordFieldName))
                    {
                        checkAndVerifyInfo.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                        continue;
                    }
                    if (containWorldFields.Contains(checkAndVerifyInfo.WordFieldName))
                    {
                        checkAndVerifyInfo.IsVisibilityLocation = System.Windows.Visibility.Visible;
                        continue;
                    }
                    // A field not found directly is mapped to its location code and checked again;
                    // the mapped name replaces WordFieldName on the entry.
                    checkAndVerifyInfo.WordFieldName = Env_Glyh.GetLocationFieldCode(checkAndVerifyInfo.WordFieldName);
                    if (!string.IsNullOrEmpty(checkAndVerifyInfo.WordFieldName))
                    {
                        if (containWorldFields.Contains(checkAndVerifyInfo.WordFieldName))
                        {
                            checkAndVerifyInfo.IsVisibilityLocation = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            checkAndVerifyInfo.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                        }

                    }
                    else
                    {
                        checkAndVerifyInfo.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                    }
                }
              

                return checkAndVerifyFileInfoInfoList;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("文件自动核对发生异常：" + ex);
                isPass = false;
                var checkAndVerifyFileInfoInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                checkAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "0",
                    CheckContent = "文件自动核对",
                    CheckResult = "失败",
                    ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                    IsVisibilityLocation = System.Windows.Visibility.Hidden
                });
                return checkAndVerifyFileInfoInfoList;
            }
        }

        /// <summary>
        /// Builds the upload folder tree, zips it into SavePath, and appends MD5, version
        /// attributes, the package SHA1 and network card and disk details to genInfo. Without a
        /// bidder file it returns early and leaves genInfo untouched.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            string errMsg = "";
            var currFileDir = generateViewModel.CurrentProjectInfo.BaseDir;
            if (!System.IO.File.Exists(currFileDir + ProjectConst.BidderFile))
            {
                errMsg = "无投标文件!";
                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Error(errMsg);
                }
                return;
            }

            
            var ziptemp = "upload";
            var ziptempDir = currFileDir + ziptemp;
            //删除上传文件临时目录
            if (System.IO.Directory.Exists(ziptempDir))
            {
                // Each staging directory is removed and recreated so files from an earlier run
                // never end up in the new package.
                System.IO.Directory.Delete(ziptempDir, true);
            }
            System.IO.Directory.CreateDirectory(ziptempDir);
            
            var ziptemp0 = ziptempDir + @"\投标文件";
            //删除投标文件临时目录
            if (System.IO.Directory.Exists(ziptemp0))
            {
                System.IO.Directory.Delete(ziptemp0, true);
            }
            System.IO.Directory.CreateDirectory(ziptemp0);

            var ziptemp00 = ziptempDir + @"\投标文件签字扫描";
            //删除投标文件签字扫描临时目录
            if (System.IO.Directory.Exists(ziptemp00))
            {
                System.IO.Directory.Delete(ziptemp00, true);
            }
            System.IO.Directory.CreateDirectory(ziptemp00);
            var code = generateViewModel.CurrentProjectInfo.ProjectCode;
            foreach (var item in ZipBidderFileListHast)
            {
                //复制投标文件到临时目录
                System.IO.File.Copy(currFileDir + item.Key, ziptemp0 + @"\" + code + item.Value, true);
                // Only the main bidder file is hashed and read for version attributes; genInfo is
                // overwritten here, so these details come first in the result.
                if (item.Key == ProjectConst.BidderFile)
                {
                    var filepath0 = ziptemp0 + @"\" + code + item.Value;
                    var md5 = FileEncryptTool.GetMD5(filepath0);
                    var xele = XElement.Load(filepath0);
                    genInfo = $"{ProjectConst.BidderFile} : {md5},  version ：{xele.GetXmlAttributeValue("version")},Appversion ：{xele.GetXmlAttributeValue("Appversion")},datapackageversion:{xele.GetXmlAttributeValue("datapackageversion")},dllversion:{xele.GetXmlAttributeValue("dllversion")};";
                }
            }
            
            var ziptemp2 = ziptempDir + @"\团队协作附件";
            if (System.IO.Directory.Exists(ziptemp2))
            {
                System.IO.Directory.Delete(ziptemp2, true);
            }
            System.IO.Directory.CreateDirectory(ziptemp2);

            var guidlist = generateViewModel.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            var twatt1Dir = generateViewModel.CurrentProjectInfo.AttachmentDir;
            foreach (var guid in guidlist)
            {
                var fpath = twatt1Dir + guid.RelativePath;
                // Attachments whose file is missing on disk are skipped silently.
                if (System.IO.File.Exists(fpath))
                {
                    // A signature document is stored under the fixed scanner file name in the
                    // collaboration folder, so a second one overwrites the first; all other
                    // attachments keep their own names in the scan folder.
                    if (guid.FileType == AttachmentType.SignatureDocument)
                    {
                        System.IO.File.Copy(fpath, ziptemp2 + @"\" + code + ProjectConst.BidderFileScannerName, true);
                    }
                    else
                    {
                        System.IO.File.Copy(fpath, ziptemp00 + @"\" + guid.FileName + ProjectConst.Point + guid.FileFormat, true);
                    }
                }
            }
           
            var savepath = currFileDir + "team_task_files";
            if (!System.IO.Directory.Exists(savepath))
            {
                System.IO.Directory.CreateDirectory(savepath);
            }
            var pointindex = generateViewModel.SavePath.LastIndexOf('.');
            // The package name is today's date plus the extension taken from SavePath, e.g.
            // SavePath "C:\t\a1b2.ebid" gives "team_task_files\20240105.ebid" style names;
            // SavePath must contain a '.', or Substring receives -1 and throws.
            savepath = savepath + @"\" + DateTime.Now.ToString("yyyyMMdd") + generateViewModel.SavePath.Substring(pointindex);

            try
            {
                ZipHelper.ZipFiles(ziptempDir, savepath, false, true);
                // The zip is built inside the project directory and then copied to SavePath; the
                // staging folders and "team_task_files" are removed afterwards so only the copy at
                // SavePath remains.
                System.IO.File.Copy(savepath,generateViewModel.SavePath , true);
                System.IO.File.Delete(savepath);
                System.IO.Directory.Delete(ziptempDir, true);
                System.IO.Directory.Delete(currFileDir + "team_task_files", true);
                var sha1 = FileHelper.SHA1File(generateViewModel.SavePath);
                // The hash is taken from the copy at SavePath, which is the file kept after the
                // local zip is deleted.
                genInfo += $";ebidHash:{sha1};netCardnfo:{string.Join(" ", HardwareHelper.GetAllMacInfo())};hardwarenfo:{string.Join(" ", HardwareHelper.GetAllDiskDriveInfo())}";
            }
            catch (Exception ex)
            {
                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Error("文件生成失败" + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            if (isShowMsg)
            {
                generateViewModel.MessageBoxService.Info("文件生成成功!");
            }
        }
    }
}
