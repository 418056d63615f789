/*
 * Runs the Kc area's check-and-confirm step and builds the tender package that the step tests.
 * GetCheckAndVerifyFileInfoInfoList copies the template's signature XML into the project's BaseDir
 * and has CheckAndVerifyFileManager generate and check it. When no row fails, it points the shared
 * GenerateViewModel's SavePath at a temp zip for a while, calls GenerateFileBegin to build the
 * package there, and verifies that package with CheckEbidFile. GenerateFileBegin reads the same
 * view model's CurrentProjectInfo and SavePath, and it needs the generated file to be in BaseDir
 * already. Last, each row is marked with whether its Word field can be located.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Kc;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Kc.VmBuss
{
    /// <summary>
    /// 校验和确认
    /// </summary>
    public class CheckAndVerifyFileBuss_Kc : CheckVmBussBase
    {
        public CheckAndVerifyFileBuss_Kc(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager,messageBoxService)
        {
            // Each key is a file name in BaseDir, and each value is the suffix its copy gets after
            // the project code. The one entry is the file the check generates from the template's
            // 电子投标文件签章.xml; code "P01" packs it as "P01DRAVANIX_标准版.xml".
            ZipTenderFileListHast = new Dictionary<string, string>();
            ZipTenderFileListHast.Add("title_教育类_solretor.v", "DRAVANIX_标准版.xml");
        }

        /// <summary>
        /// Public and mutable. GenerateFileBegin goes through every entry and copies each key's
        /// file from BaseDir into the first package folder, named project code plus value, but it
        /// reads header attributes only for the generated file's key.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;
        /// <summary>
        /// 抽取报价及须知清单表内容
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo>
            GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            // Returns the rows to show and sets isPass. It never throws: any exception becomes a
            // single failing row. It returns null only when generation fails, after showing a
            // warning, so callers must handle a null list with isPass false.
            try
            {
                //解压报表模板文件
                string zipFileName = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "WordTemplateZipName");
                // The path ends with a backslash, so file names below are appended directly. If that
                // folder is missing, the template is unzipped and the folder it is unzipped to is used.
                string WordTemplatePath = AppDomain.CurrentDomain.BaseDirectory + CommonConfig.TemplatePath + CurrentProjectInfo.TemplateFileName + zipFileName + "\\";
                //表示未解压
                if (!Directory.Exists(WordTemplatePath))
                {
                    // A backslash is appended so the file names joined on below land inside the
                    // unzipped folder.
                    WordTemplatePath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, zipFileName) + "\\";
                }

                string projFileName = CurrentProjectInfo.BaseDir;
                // The copy overwrites any earlier one, so each check starts from the template's
                // signature XML. The generator then works on this copy, and it is the same file
                // GenerateFileBegin requires.
                File.Copy(WordTemplatePath + "电子投标文件签章.xml", projFileName + "title_教育类_solretor.v", true);

                // Saved here and written back after the trial build, so the property ends with its
                // value on entry, whatever the steps in between do to it.
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                string genInfo = "";
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref genInfo, CurrentProjectInfo.TemplateFileType,
                     CurrentProjectInfo, projFileName + "title_教育类_solretor.v", CurrentProjectInfo.XElementConfig,
                         CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, WordTemplatePath))
                {
                    // When generation fails, the check stops here with the generator's reason
                    // appended to the warning.
                    MessageBoxService.Warning("校验和确认生成文件失败" + genInfo);
                    isPass = false;
                    return null;
                }

                //任何模板包都需要重新获取
                CurrentProjectInfo.GetHideOrDiabledTableIds();

                List<CheckAndVerifyFileInfo> checkAndVerifyFileList = CheckAndVerifyFileManager.
                    GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);

                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> CheckAndVerifyFileList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                isPass = true;
                // isPass is only true when no row carries the "不符合" result (the Kc check
                // service's failure text), and this same test decides whether the trial build
                // below runs.
                isPass = isPass && checkAndVerifyFileList.All(x => x.CheckResult != "不符合");
                CheckAndVerifyFileList.AddRange(checkAndVerifyFileList);
                if (isCheckBuildFile)
                {
                    if (!CheckAndVerifyFileList.Any(x => x.CheckResult == "不符合"))
                    {
                        // GenerateFileBegin writes its package to vm.SavePath, so the shared path
                        // is swapped for a unique temp zip. The finally block restores the user's
                        // path even if building or verifying throws.
                        var vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var _SavePathOld = vm.SavePath;
                        vm.SavePath = Path.GetTempPath() + Guid.NewGuid() + ".zip";
                        try
                        {
                        string genInfos1 = "";
                        // With isShowMsg false, the build shows no message boxes, and its genInfo
                        // text is not used here. If BaseDir lacks the generated file or zipping
                        // fails, the build returns without writing the zip.
                        GenerateFileBegin(false, ref genInfos1);
                        CheckEbidFile checkEbidFile = new CheckEbidFile();
                        // Verifies the temp zip, unpacking into a second unique temp path. A
                        // non-empty ErrMsg means the package failed verification.
                        checkEbidFile.Initialize(vm.SavePath, 1, Path.GetTempPath() + Guid.NewGuid());
                        checkEbidFile.FileVerify();

                        if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                        {
                            // The verification errors are added as rows to the list and reported
                            // against the fixed name in the array, not the temp file name.
                            GenEbidFileErrorInfo(CurrentProjectInfo, CheckAndVerifyFileList, checkEbidFile.ErrMsg, new string[] { "xxx标段投标文件模拟生成测试xx.zip" });
                            isPass = false;
                        }
                        File.Delete(vm.SavePath);
                        }
                        finally
                        {
                            vm.SavePath = _SavePathOld;
                        }
                    }
                }

                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;

                // Collects every field name a Word location can point at: each comma-separated
                // ContainwordFieldName entry plus every BookMark. Example: entries "A,B" and "B"
                // with bookmarks "M1" and "M1" give A, B, M1. The two Distinct calls run
                // separately, so a name found in both sources appears twice, which Contains does
                // not mind.
                var list = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName))
                     .SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                list.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // A row's locate button is shown only when its field name, or the code
                // Env_Kc.GetLocationFieldCode maps it to, is in that list. An empty name or an
                // empty mapped code hides it, and the mapped code replaces WordFieldName on the
                // row.
                foreach (var item in CheckAndVerifyFileList)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else if (list.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Visible;
                    }
                    else
                    {
                        item.WordFieldName = Env_Kc.GetLocationFieldCode(item.WordFieldName);
                        if (!string.IsNullOrEmpty(item.WordFieldName))
                        {
                            if (list.Contains(item.WordFieldName))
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

                return CheckAndVerifyFileList;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("抽取报价及须知清单表内容（方法名：GetCheckAndVerifyFileInfoInfoList）" + ex.ToString());

                // isPass goes false and a single row carrying the exception message, with
                // column-title text in its other cells, is returned so the view still shows why
                // the check failed.
                isPass = false;

                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> CheckAndVerifyFileList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                CheckAndVerifyFileList.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "序号",
                    CheckContent = "校验内容",
                    CheckResult = "不符合",
                    ErrorInfo = ex.Message,
                    IsVisibilityLocation = Visibility.Hidden,
                });

                return CheckAndVerifyFileList;
            }
        }

        /// <summary>
        /// 生成多个文件压缩包
        /// </summary>
        /// <param name="isShowMsg"></param>
        /// <param name="genInfo"></param>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // Builds the package from the shared GenerateViewModel's project. A fresh staging
            // folder gets the generated XML and the attachments, and is zipped under BaseDir's
            // RelativePathGenEbid with a timestamp name. The zip is then copied to vm.SavePath and
            // the intermediates are deleted. genInfo is set to the XML's MD5 and header
            // attributes, and then the zip's SHA1 and this machine's MAC and disk-drive info are
            // appended.
            var vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            //提示：投标文件总包下的内容不应改变，否则可能会导致加密、签章、解密验签、生成失败
            if (!System.IO.File.Exists(vm.CurrentProjectInfo.BaseDir + "title_教育类_solretor.v"))
            {
                // Returns early, leaving genInfo unchanged and writing no zip to SavePath. The
                // error shows only when isShowMsg is true.
                string errMessage = "投标文件模版的完整包不存在，请先下载投标文件模版的完整包";
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error(errMessage);
                }

                return;
            }
            string projFileName = vm.CurrentProjectInfo.BaseDir;

            string tempFileName = "投标解压后目录模板";
            string tenderZipFileTempDir = projFileName + CommonConfig.UserDataPathPathSplit + tempFileName;
            // The whole staging folder is wiped and recreated so files from an earlier build can't
            // end up in the new package. Because of this, the subfolder deletions below find
            // nothing to remove.
            if (Directory.Exists(tenderZipFileTempDir))
            {
                Directory.Delete(tenderZipFileTempDir, true);
            }

            Directory.CreateDirectory(tenderZipFileTempDir);

            // TenderFailList supplies three subfolder names. Entry 0 receives the generated XML,
            // entry 1 the non-Tender attachments, and entry 2 the Tender attachments.
            string projectManagerDir = tenderZipFileTempDir + CommonConfig.TenderFailList[0];
            if (Directory.Exists(projectManagerDir))
            {
                Directory.Delete(projectManagerDir, true);
            }

            Directory.CreateDirectory(projectManagerDir);

            string projectApplyUrlDir = tenderZipFileTempDir + CommonConfig.TenderFailList[1];
            if (Directory.Exists(projectApplyUrlDir))
            {
                Directory.Delete(projectApplyUrlDir, true);
            }

            Directory.CreateDirectory(projectApplyUrlDir);

            // The third folder is deleted but not recreated here. It is created below only when a
            // Tender attachment is copied, so it exists only if one is present.
            string projectOtherDir = tenderZipFileTempDir + CommonConfig.TenderFailList[2];
            if (Directory.Exists(projectOtherDir))
            {
                Directory.Delete(projectOtherDir, true);
            }

            string projectCode = vm.CurrentProjectInfo.ProjectCode;
            foreach (var ZipTenderFileItem in ZipTenderFileListHast)
            {
                File.Copy(projFileName + CommonConfig.UserDataPathPathSplit + ZipTenderFileItem.Key, projectManagerDir + CommonConfig.UserDataPathPathSplit + projectCode + ZipTenderFileItem.Value, true);
                if (ZipTenderFileItem.Key == "title_教育类_solretor.v")
                {
                    string filePath = projectManagerDir + CommonConfig.UserDataPathPathSplit + projectCode + ZipTenderFileItem.Value;
                    // The MD5 and header attributes are read from the renamed copy in the package
                    // folder, so they describe exactly what gets zipped.
                    string fileMD5 = FileEncryptTool.GetMD5(filePath);

                    XElement root = XElement.Load(filePath);
                    genInfo = string.Format(CommonConfig.GenerateMsgOne,
                        fileMD5,
                        XmlHelper.GetXmlAttributeValue(root, "SourceProvider"),
                        XmlHelper.GetXmlAttributeValue(root, "Version"),
                        XmlHelper.GetXmlAttributeValue(root, "CreateDate"),
                        XmlHelper.GetXmlAttributeValue(root, "DocumentName"));
                }
            }

            var otherTenderFileList = vm.CurrentProjectInfo.AttachmentFileInfoList.ToList();

            //复制其他文件
            var AttachmentDirectory = vm.CurrentProjectInfo.AttachmentDir;

            // Attachments whose file is missing under AttachmentDir are skipped silently. Each
            // copy is named FileName.FileFormat, so two attachments with the same name and format
            // in one folder overwrite each other.
            foreach (var fileItem in otherTenderFileList)
            {
                var filepath = AttachmentDirectory + fileItem.RelativePath;
                if (!File.Exists(filepath))
                {
                    continue;
                }

                if (fileItem.FileType == AttachmentType.Tender)
                {
                    if (!Directory.Exists(projectOtherDir))
                    {
                        Directory.CreateDirectory(projectOtherDir);
                    }

                    File.Copy(filepath, projectOtherDir + CommonConfig.UserDataPathPathSplit + fileItem.FileName + "." + fileItem.FileFormat, true);
                }
                else
                {
                    File.Copy(filepath, projectApplyUrlDir + CommonConfig.UserDataPathPathSplit + fileItem.FileName + "." + fileItem.FileFormat, true);
                }
            }

            var saveTenderFilePath = projFileName + CommonConfig.RelativePathGenEbid;
            if (!Directory.Exists(saveTenderFilePath))
            {
                Directory.CreateDirectory(saveTenderFilePath);
            }

            // The package keeps SavePath's extension and takes a timestamp name. Example: a
            // SavePath ending ".zip" at 14:05:09 gives a 14-digit name ending 140509, plus ".zip".
            var extensionIndex = vm.SavePath.LastIndexOf('.');
            saveTenderFilePath = saveTenderFilePath + CommonConfig.UserDataPathPathSplit + DateTime.Now.ToString("yyyyMMddHHmmss") + vm.SavePath.Substring(extensionIndex);

            try
            {
                // Zipping, copying and cleanup share one try. Any failure logs the stack trace,
                // shows an error only when isShowMsg is true, and returns without appending the
                // SHA1 part to genInfo.
                ZipHelper.ZipFiles(tenderZipFileTempDir, saveTenderFilePath, false, true);

                File.Copy(saveTenderFilePath, vm.SavePath, true);
                File.Delete(saveTenderFilePath);
                Directory.Delete(tenderZipFileTempDir, true);
                // Removes the whole RelativePathGenEbid folder, not just this build's zip.
                Directory.Delete(projFileName + CommonConfig.RelativePathGenEbid, true);
                var fileSha1 = Ciac.EbidFile.Helper.FileHelper.SHA1File(vm.SavePath);

                genInfo += String.Format(CommonConfig.GenerateMsgTwo, fileSha1, string.Join(CommonConfig.CommonAnd, HardwareHelper.GetAllMacInfo()),
                    string.Join(CommonConfig.CommonAnd, HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error("生成和签章文件失败:" + ex.Message);
                }

                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            // Only interactive builds get the success prompt; the trial build in the check passes
            // false.
            if (isShowMsg)
            {
                vm.MessageBoxService.Info(CommonConfig.GeneratePromptMsg);
            }
        }
    }
}
