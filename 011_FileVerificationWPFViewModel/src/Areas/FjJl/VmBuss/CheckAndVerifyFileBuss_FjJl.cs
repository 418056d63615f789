/*
 * Runs the FjJl tender-file check and packs the checked project into an output archive. Both check
 * methods find the template folder, unzipping it when it is absent. They copy its MPaperProj.xml
 * into the project folder as TenderProject.xml, generate the project files, collect the check
 * results and set isPass to false when any result is Error. The full check can also build a trial
 * archive through GenerateFileBegin at a temp path, verify it with CheckEbidFile, and then mark
 * which results can be located in the Word template. GenerateFileBegin needs the TenderProject.xml
 * that a check leaves behind, so a check must run first.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.FjJl;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using Ciac.EbidFile;
using System.IO;
using System.Windows;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.FjJl.VmBuss
{
    /// <summary>
    /// 福建检查更新
    /// </summary>
    public class CheckAndVerifyFileBuss_FjJl : CheckVmBussBase
    {
        /// <summary>
        /// Maps a file name in the project folder to the suffix its copy gets after the project
        /// code in the Supplements folder. GenerateFileBegin copies every entry, and it reads
        /// generation info only from the TenderProject.xml entry. Example: with project code P1,
        /// TenderProject.xml is packed as Supplements/P1MPaperProj.xml.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;
        public CheckAndVerifyFileBuss_FjJl(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            ZipTenderFileListHast = new Dictionary<string, string>();
            ZipTenderFileListHast.Add("TenderProject.xml", "MPaperProj.xml");
        }

        /// <summary>
        /// 获取验证文件信息
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            // Receives the error text from GetGenerateFile through ref; it is shown only when
            // generation fails.
            string info = null;
            try
            {
                // The projectTypes attribute is appended directly to the template name to form the
                // folder name. Example: template name T and type 1 give .../ProjectMoudel/T1/.
                var projectTypes = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "projectTypes");
                // If that folder is missing, the template is unzipped and the folder it is unzipped to
                // is used.
                var unZipBaseFilePath = AppDomain.CurrentDomain.BaseDirectory + "/Areas/FjJl/ProjectMoudel/" + CurrentProjectInfo.TemplateFileName + projectTypes + "/";
                if (!Directory.Exists(unZipBaseFilePath))
                {
                    // A trailing backslash is added so that file names can be appended to the
                    // unzip result directly below.
                    unZipBaseFilePath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, projectTypes) + "\\";
                }
                var projectBaseDir = CurrentProjectInfo.BaseDir;
                // Overwrites any TenderProject.xml already in the project folder, so each check
                // starts from the template's MPaperProj.xml; GetGenerateFile is then given this
                // copy's path.
                File.Copy(unZipBaseFilePath + "MPaperProj.xml", projectBaseDir + "/TenderProject.xml", true);
                // Saved so that, on the normal path, the flag leaves this method with its entry
                // value whatever the generation and trial-build steps set.
                var isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                // On failure a warning is shown, isPass is false and null is returned rather than
                // an empty list, so callers must handle null.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref info, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, projectBaseDir + "/TenderProject.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList,null,null, unZipBaseFilePath))
                {
                    base.MessageBoxService.Warning("生成文件出错：" + info);
                    isPass = false;
                    return null;
                }
                CurrentProjectInfo.GetHideOrDiabledTableIds();

                var result = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                var obsResultList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                isPass = true;
                // isPass stays true only when no result has CheckResult Error; an empty result
                // list passes.
                isPass = isPass && result.All(x => x.CheckResult != ActionConst.Error);
                obsResultList.AddRange(result);

                // The trial build runs only when no result is already Error, in which case isPass
                // is still true at this point.
                if (isCheckBuildFile)
                {
                    //避免工程文件格式解析验证错误
                    if (!obsResultList.Any(x => x.CheckResult == ActionConst.Error))
                    {
                        //不要删掉，用于测试生成的工程文件是否可以正常解析
                        GenerateViewModel generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var tmpSavePath = generateViewModel.SavePath;
                        // SavePath is pointed at a unique temp file so the trial build never
                        // overwrites the user's chosen output. The saved value is put back after
                        // the check, also when it throws.
                        generateViewModel.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".ebid";
                        try
                        {
                        var genInfo = "";
                        // isShowMsg is false, so no message boxes appear; the archive is written
                        // to the temp SavePath set above.
                        GenerateFileBegin(false, ref genInfo);
                        CheckEbidFile check = new CheckEbidFile();
                        check.Initialize(generateViewModel.SavePath, 3, Path.GetTempPath() + Guid.NewGuid().ToString());
                        check.FileVerify();
                        // Any non-empty ErrMsg counts as failure: one row is added under the
                        // 工程文件检查 heading and isPass becomes false, even though every earlier
                        // result passed.
                        if (!string.IsNullOrEmpty(check.ErrMsg))
                        {
                            GenEbidFileErrorInfo(CurrentProjectInfo, obsResultList, check.ErrMsg, "工程文件检查");
                            isPass = false;
                        }

                        // Reached only when the build and the check return normally.
                        File.Delete(generateViewModel.SavePath);
                        }
                        finally
                        {
                            generateViewModel.SavePath = tmpSavePath;
                        }
                    }
                }
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;

                // Collects the field names the Word template can locate: every comma-separated
                // part of ContainwordFieldName plus every BookMark. Example: entries "A,B" and "B"
                // with bookmark M give A, B and M.
                var wordFieldNames = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                wordFieldNames.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());

                // An item is Visible only when its WordFieldName, or the code GetLocationFieldCode
                // maps it to, is in that list; an empty name or an unmapped one is Hidden.
                foreach (var item in obsResultList)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                        continue;
                    }
                    if (wordFieldNames.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Visible;
                        continue;
                    }
                    // Overwrites WordFieldName with the mapped code, so the result item keeps the
                    // mapped name, or an empty one, after this method.
                    item.WordFieldName = Env_FjJl.GetLocationFieldCode(item.WordFieldName);
                    if (!string.IsNullOrEmpty(item.WordFieldName))
                    {
                        if (wordFieldNames.Contains(item.WordFieldName))
                        {
                            item.IsVisibilityLocation = Visibility.Visible;
                            continue;
                        }
                        item.IsVisibilityLocation = Visibility.Hidden;
                        continue;
                    }
                    item.IsVisibilityLocation = Visibility.Hidden;
                    continue;

                }

                return obsResultList;
            }
            catch(Exception ex)
            {
                // Any exception above, including one from the trial build after the finally
                // restores SavePath, is logged and returned as a single Error row with Idx "0".
                // The caller then gets a list and isPass false instead of the exception.
                LogHelper.WriteLog("获取投标文件验证信息时发生异常:" + ex);
                isPass = false;
                var obsResultList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                obsResultList.Add(new CheckAndVerifyFileInfo
                {
                    Idx = "0",
                    CheckContent = "获取投标文件验证信息时发生异常",
                    CheckResult = ActionConst.Error,
                    ErrorInfo = ex.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });
            return obsResultList;
            }
        }

        /// <summary>
        /// Does the same template preparation, generation and result gathering as the full check,
        /// but without the trial build or location visibility, and passes existFieldCodes on to
        /// GetCheckAndVerifyFileInfo. Exceptions here are not caught.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoListWithCustEditTemplate(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true, List<string> existFieldCodes = null)
        {
            var projectTypes = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "projectTypes");
            var unZipBaseFilePath = AppDomain.CurrentDomain.BaseDirectory + "/Areas/FjJl/ProjectMoudel/" + CurrentProjectInfo.TemplateFileName + projectTypes + "/";
            if (!Directory.Exists(unZipBaseFilePath))
            {
                unZipBaseFilePath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, projectTypes) + "\\";
            }
            var projectBaseDir = CurrentProjectInfo.BaseDir;
            File.Copy(unZipBaseFilePath + "MPaperProj.xml", projectBaseDir + "/TenderProject.xml", true);
            var isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
            string info = null;

            if (!CheckAndVerifyFileManager.GetGenerateFile(ref info, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, projectBaseDir + "/TenderProject.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, unZipBaseFilePath))
            {
                base.MessageBoxService.Warning("生成文件出错：" + info);
                isPass = false;
                return null;
            }
            CurrentProjectInfo.GetHideOrDiabledTableIds();

            if (existFieldCodes != null)
            {
                // When TOTALPRICE is present, six more codes are appended to the caller's own
                // list, so the caller sees them too, and each call with the same list adds them
                // again.
                if (existFieldCodes.Any(x => x == "TOTALPRICE"))
                {
                    existFieldCodes.AddRange(new string[] { "XMJL", "XMJLZC", "XMJLTEL", "XMJLZYZSH", "XMJLSFZH", "XMJLQZIMG" });
                    // TENDERTOTALMONEY is added only when the TOTALPRICE project value equals the
                    // string form of float.MaxValue.
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "TOTALPRICE" && x.Value == float.MaxValue.ToString()))
                    {
                        existFieldCodes.Add("TENDERTOTALMONEY");
                    }
                }
            }

            var result = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, existFieldCodes);

            var obsResultList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
            isPass = true;
            isPass = isPass && result.All(x => x.CheckResult != ActionConst.Error);
            obsResultList.AddRange(result);
            return obsResultList;
        }

        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // CurrentProjectInfo and SavePath come from the shared GenerateViewModel, so the full
            // check's temporary SavePath redirects this method's output.
            GenerateViewModel generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            // GenerateFileBegin requires the TenderProject.xml the check writes into the project
            // folder. Without it, nothing is packed, genInfo is left unchanged and the method
            // returns quietly unless isShowMsg is set.
            var tempProjectFilePath = generateViewModel.CurrentProjectInfo.BaseDir + "TenderProject.xml";
            if (!File.Exists(tempProjectFilePath))
            {
                string text = "请先验证工程文件";
                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Error(text);
                }
                return;
            }
            var projectBaseDir = generateViewModel.CurrentProjectInfo.BaseDir;
            var projectBuildTempDir = "NewProjectTemp";
            var unZipBaseFilePath = projectBaseDir + "/" + projectBuildTempDir;
            // The NewProjectTemp staging folder is deleted and recreated so files from an earlier
            // run are never packed.
            if (Directory.Exists(unZipBaseFilePath))
            {
                Directory.Delete(unZipBaseFilePath, true);
            }
            Directory.CreateDirectory(unZipBaseFilePath);
            var tenderDataZipPath = unZipBaseFilePath + @"/Supplements";
            if (Directory.Exists(tenderDataZipPath))
                Directory.Delete(tenderDataZipPath, true);
            Directory.CreateDirectory(tenderDataZipPath);//备份数据包的文件夹

            var fileAttachmentsZipPath = unZipBaseFilePath + @"/FileAttachments/AttachmentFile";
            if (Directory.Exists(fileAttachmentsZipPath))
            {
                Directory.Delete(fileAttachmentsZipPath, true);
            }
            Directory.CreateDirectory(fileAttachmentsZipPath);

            // TestPdf is only removed here; it is created later only when a TestPdf attachment
            // exists, so otherwise the archive has no TestPdf folder.
            var testPdfPath = unZipBaseFilePath + @"/TestPdf";
            if (Directory.Exists(testPdfPath))
            {
                Directory.Delete(testPdfPath, true);
            }
            var projCode = generateViewModel.CurrentProjectInfo.ProjectCode;
            foreach (var FileIt in ZipTenderFileListHast)
            {
                File.Copy(projectBaseDir + "/" + FileIt.Key, tenderDataZipPath + "/" + projCode + FileIt.Value, true);
                if (FileIt.Key == "TenderProject.xml")
                {
                    var genInfoFile = tenderDataZipPath + "/" + projCode + FileIt.Value;
                    var md5Value = FileEncryptTool.GetMD5(genInfoFile);
                    var tenderProjx = XElement.Load(genInfoFile);
                    // genInfo is replaced, not appended to, with the MD5 of the packed project
                    // file and four attributes read from its root element.
                    genInfo = string.Format("\r\nMDF5:{0}\r\n标书文件生成信息：\r\n生成工具信息版本：{1}\r\n盖章服务器：{2}\r\n生成时间：{3}\r\n签章服务器：{4}"
                        , md5Value,
                        XmlHelper.GetXmlAttributeValue(tenderProjx, "SOFTVERSION"),
                        XmlHelper.GetXmlAttributeValue(tenderProjx, "MARKER"),
                        XmlHelper.GetXmlAttributeValue(tenderProjx, "GENERATEDATE"),
                        XmlHelper.GetXmlAttributeValue(tenderProjx, "SIGNDATE")
                        );
                }
            }

            var list = generateViewModel.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            var attachmentDir = generateViewModel.CurrentProjectInfo.AttachmentDir;
            // Attachments missing on disk are skipped. Each kept file is named
            // FileName.FileFormat, so two attachments with the same name and format overwrite each
            // other.
            foreach (var item in list)
            {
                var attachmentFilePath = attachmentDir + item.RelativePath;
                if (File.Exists(attachmentFilePath))
                {
                    if (item.FileType == AttachmentType.TestPdf)
                    {
                        if (!Directory.Exists(testPdfPath))
                            Directory.CreateDirectory(testPdfPath);
                        File.Copy(attachmentFilePath, testPdfPath + "/" + item.FileName + "." + item.FileFormat, true);
                    }
                    else
                    {
                        File.Copy(attachmentFilePath, fileAttachmentsZipPath + "/" + item.FileName + "." + item.FileFormat, true);
                    }
                }
            }

            var savaBaseDir = projectBaseDir + @"\GenerateBackData";
            if (!Directory.Exists(savaBaseDir))
            {
                Directory.CreateDirectory(savaBaseDir);
            }
            // If SavePath has no dot, index is -1 and Substring throws before the try, so that
            // exception reaches the caller.
            var index = generateViewModel.SavePath.LastIndexOf('.');
            // The archive is first written to GenerateBackData under a timestamp name in the form
            // yyyyMMdd_HHmmss, followed by the SavePath extension such as .ebid.
            savaBaseDir = savaBaseDir + "/" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + generateViewModel.SavePath.Substring(index);
            try
            {
                //生成标书文件
                ZipHelper.ZipFiles(unZipBaseFilePath, savaBaseDir, false, true);
                // The archive is copied over SavePath. The timestamped file, the staging folder
                // and the whole GenerateBackData folder are then removed, and only the file at
                // SavePath remains.
                File.Copy(savaBaseDir, generateViewModel.SavePath, true);
                File.Delete(savaBaseDir);
                Directory.Delete(unZipBaseFilePath, true);
                Directory.Delete(projectBaseDir + @"\GenerateBackData", true);
                // Appends the hash that SHA1File computes on the final file, plus every MAC and
                // disk entry joined with ；.
                var md5Full = Ciac.EbidFile.Helper.FileHelper.SHA1File(generateViewModel.SavePath);
                genInfo = genInfo + string.Format("\r\n生成的投标文件HASH值(32) {0}\r\n电脑MAC {1}\r\n硬盘 {2}.", md5Full, string.Join("；", HardwareHelper.GetAllMacInfo()), string.Join("；", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // Failures in zipping, copying or hashing are logged only by stack trace, and
                // genInfo keeps the project-file info. With isShowMsg false, the caller gets no
                // exception or other sign of the failure.
                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Error("文件生成出错," + ex.Message);
                }
                FileVerification.Common.LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            if (isShowMsg)
            {
                generateViewModel.MessageBoxService.Info("导出成功！");
            }
        }
    }
}
