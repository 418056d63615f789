/*
 * Checks a bid project and builds its bid package. GetCheckAndVerifyFileInfoInfoList copies the
 * template's document.xml into a per-project check folder and has CheckAndVerifyFileManager fill
 * it. It then gathers the check results, adds its own failures, and can build a throw-away package
 * that CheckEbidFile verifies. GenerateFileBegin reads document.xml and attachments from that same
 * folder, lays them out under tbb-file-new, zips the tree and copies it to
 * GenerateViewModel.SavePath. The check must run before generation, and the two share both the
 * folder on disk and SavePath, which the check swaps for a temporary path.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Pelterix;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss
{
    /// <summary>
    /// 核查校验文件
    /// </summary>
    public class CheckAndVerifyFileBuss_Pelterix : CheckVmBussBase
    {
        /// <summary>
        /// Each key is a file name in the project's check folder; its value is appended to
        /// ProjectCode to name the copy in tender-file, so ProjectCode "P01" gives
        /// "P01document.xml".
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;

        /// <summary>
        /// Fills the file every tender package carries: the document.xml the check generates;
        /// GenerateFileBegin copies exactly these and fails on File.Copy if any is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CheckAndVerifyFileBuss_Pelterix(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            ZipTenderFileListHast = new Dictionary<string, string>();
            ZipTenderFileListHast.Add("document.xml", "document.xml");
        }

        /// <summary>
        /// 获取核查及校验信息
        /// </summary>
        /// <param name="isCheckBuildFile">是否需要重新生成文件并核实</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                // If that folder is missing, the template is unzipped and the folder it is unzipped to
                // is used.
                var templateMd5 = CurrentProjectInfo.XElementConfig.GetXmlAttributeValue("Md5");
                // The extracted-template folder is keyed by template name plus its Md5, so a
                // template with a different Md5 never reuses an old extraction.
                var templateFilePath = AppDomain.CurrentDomain.BaseDirectory + GlobalConstant.TempConfigFilePath + CurrentProjectInfo.TemplateFileName + templateMd5 + @"\";
                if (!Directory.Exists(templateFilePath))
                {
                    //当模板未解压时，先解压模板
                    templateFilePath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, templateMd5) + "\\";
                }
                var fileGenFolder = AppDomain.CurrentDomain.BaseDirectory + GlobalConstant.CheckAndVerifyPath + CurrentProjectInfo.ProjectID;
                // CreateDirectory does nothing when the folder already exists, so repeated checks
                // reuse the same per-project folder.
                Directory.CreateDirectory(fileGenFolder);
                // The copy overwrites, so each check starts from the template's blank document.xml
                // and not from the output of an earlier run.
                File.Copy(templateFilePath + "document.xml", fileGenFolder + "\\document.xml", true);
                var tempIsNeedUpdate = CurrentProjectInfo.IsNeedUpdateWord;
                string msg = null;
                // GetGenerateFile fills the copied document.xml in place; on failure it reports
                // its reason through msg.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref msg, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, fileGenFolder + "\\document.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, templateFilePath))
                {
                    MessageBoxService.Warning("生成核查失败！原因:" + msg);
                    isPass = false;
                    // This failure path returns null, while the catch below returns a one-entry
                    // list, so callers must handle both shapes; IsNeedUpdateWord is not restored
                    // on this path.
                    return null;
                }

                isPass = true;
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                List<CheckAndVerifyFileInfo> checkAndVerifyFileInfoList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                var observable = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();

                // Any single "不通过" result (the Pelterix check service's failure text) fails the
                // whole check; an empty result list passes.
                isPass = isPass && checkAndVerifyFileInfoList.All(x => x.CheckResult != "不通过");
                // The manager's results come first, so entries added below are numbered after
                // them.
                observable.AddRange(checkAndVerifyFileInfoList);

                // 判断投标人范字类型
                var tab = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == "投标人范字类型表格");
                if (tab != null)
                {
                    var idList = new List<string>();
                    foreach (var t in tab.TabRows)
                    {
                        // Rows whose ltb_info is null or empty are collected by their
                        // lsubsection_id; a missing cell yields null through the null-conditional
                        // and is treated as empty.
                        if (string.IsNullOrEmpty(t.TabRows["ltb_info"]?.Value))
                        {
                            idList.Add(t.TabRows["lsubsection_id"]?.Value);
                        }
                    }

                    if (idList.Count > 0)
                    {
                        // Idx is computed before Add, so the new entry gets the next 1-based
                        // number: with 3 entries already present it gets "4".
                        observable.Add(new CheckAndVerifyFileInfo
                        {
                            CheckContent = "投标人范字类型表格",
                            CheckResult = "不通过",
                            ErrorInfo = "文档中定义的章节在投标文件里不存在,章节："+ string.Join(",", idList) + "已标记为特殊章节",
                            Idx = (observable.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "$gysgcb_construction_content_flag$"
                        });
                    }
                }

                // 投标文件表重大改造时，检查有没有附件；改造时需要全部重新生成，且上传的附件都是压缩至byte存储的
                if (CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion.SortIdxCompare("v02.11.34", true))
                {
                    if (CurrentProjectInfo.AttachmentFileInfoList != null)
                    {
                        if (CurrentProjectInfo.AttachmentFileInfoList.Any(x=>x.FileType== AttachmentType.BidFile))
                        {
                            observable.Add(new CheckAndVerifyFileInfo
                            {
                                CheckContent = "检查投标文件",
                                CheckResult = "不通过",
                                ErrorInfo = "由于《投标人须知表》发生重大更改，请重新生成投标文件",
                                Idx = (observable.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Collapsed
                            });
                            isPass = false;
                        }
                    }
                }

                if (isCheckBuildFile)
                {
                    // 只有在校验成功时进行下一步检查
                    if (!observable.Any(x => x.CheckResult == "不通过"))
                    {
                        //生成新的下载文件；
                        var generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var oldPath = generateViewModel.SavePath;
                        // SavePath is pointed at a unique temp file so GenerateFileBegin writes
                        // there instead of the user's chosen path; it is restored below, also
                        // when the check throws.
                        generateViewModel.SavePath = Path.GetTempPath() + Guid.NewGuid() + ".ebid";
                        // Nothing below is entered unless SavePath has already been replaced by
                        // the temporary path.
                        try
                        {
                        string info = "";
                        // isShowMsg is false, so generation problems show no dialog here;
                        // document.xml exists at this point because it was copied into the check
                        // folder above.
                        this.GenerateFileBegin(false, ref info);
                        CheckEbidFile checkEbidFile = new CheckEbidFile();
                        // The package is verified from the temporary .ebid, with a second fresh
                        // temp path passed as the working location.
                        checkEbidFile.Initialize(generateViewModel.SavePath, 7, Path.GetTempPath() + Guid.NewGuid());
                        checkEbidFile.FileVerify();
                        if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                        {
                            // The verifier's message and the result list are handed to the base
                            // class, and the check is marked failed.
                            base.GenEbidFileErrorInfo(CurrentProjectInfo, observable, checkEbidFile.ErrMsg, "_dbb5b5e4_4424_489c_a0e1_ee90f782e158_");
                            isPass = false;
                        }

                        // The temporary package is deleted only when verification finishes without
                        // throwing.
                        File.Delete(generateViewModel.SavePath);
                        }
                        finally
                        {
                            generateViewModel.SavePath = oldPath;
                        }
                    }
                }

                // Restores the flag captured before GetGenerateFile, so on this path the caller
                // sees the value it had on entry.
                CurrentProjectInfo.IsNeedUpdateWord = tempIsNeedUpdate;
                // Builds the field names a result may point to, from comma-split
                // ContainwordFieldName values plus every BookMark: "a,b" and "b,c" give a, b, c.
                var containList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                containList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // Location is shown only when the field name, as given or as mapped by
                // Env_Pelterix.GetLocationFieldCode, is in that list; empty names are always
                // hidden.
                foreach (var o in observable)
                {
                    if (string.IsNullOrEmpty(o.WordFieldName))
                    {
                        o.IsVisibilityLocation = Visibility.Collapsed;
                        continue;
                    }

                    if (containList.Contains(o.WordFieldName))
                    {
                        o.IsVisibilityLocation = Visibility.Visible;
                        continue;
                    }


                    // WordFieldName is overwritten with the mapped code even when the entry ends
                    // up hidden.
                    o.WordFieldName = Env_Pelterix.GetLocationFieldCode(o.WordFieldName);
                    if (!string.IsNullOrEmpty(o.WordFieldName))
                    {
                        if (containList.Contains(o.WordFieldName))
                        {
                            o.IsVisibilityLocation = Visibility.Visible;
                        }
                        else
                        {
                            o.IsVisibilityLocation = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        o.IsVisibilityLocation = Visibility.Collapsed;
                    }
                }

                return observable;
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("核查文件Error报错" + e.ToString());
                isPass = false;
                // Any exception becomes a single failing entry with Idx "-1" carrying the
                // exception message, and the full text is logged.
                var observable = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                observable.Add(new CheckAndVerifyFileInfo
                {
                    Idx = "-1",
                    CheckContent = "内部错误",
                    CheckResult = "不通过",
                    ErrorInfo = e.Message,
                    IsVisibilityLocation = Visibility.Collapsed
                });
                return observable;
            }
        }

        /// <summary>
        /// 投标文件生成
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var projectViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            string msg = "";
            // document.xml is written by the check, so its absence means the bid is not checked;
            // genInfo is left unchanged in that case.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + GlobalConstant.CheckAndVerifyPath + projectViewModel.CurrentProjectInfo.ProjectID + @"\document.xml"))
            {
                msg = "投标文件（固定格式文字）内容还没填写完。请返回至投标文件填写其余固定格式文字内容";
                if (isShowMsg)
                {
                    projectViewModel.MessageBoxService.Error(msg);
                }

                return;
            }

            var fileSourcePath = AppDomain.CurrentDomain.BaseDirectory + GlobalConstant.CheckAndVerifyPath + projectViewModel.CurrentProjectInfo.ProjectID;
            var demoPath = @"tbb-file-new";
            var tbbFilePackage = fileSourcePath + @"\" + demoPath; //tbbfile文件地址

            // tbb-file-new is deleted and recreated so files from an earlier package never carry
            // over into this one.
            if (Directory.Exists(tbbFilePackage))
            {
                Directory.Delete(tbbFilePackage, true);
            }

            Directory.CreateDirectory(tbbFilePackage);
            var tenderFilePackage = tbbFilePackage + @"\tender-file"; //投标文件包
            if (Directory.Exists(tenderFilePackage))
            {
                Directory.Delete(tenderFilePackage, true);
            }

            Directory.CreateDirectory(tenderFilePackage);
            var assetsFilePackage = tbbFilePackage + @"\assets";

            if (Directory.Exists(assetsFilePackage))
            {
                Directory.Delete(assetsFilePackage, true);
            }

            Directory.CreateDirectory(assetsFilePackage);
            // BidFile is only deleted here; it is created later and only if a CheckFile attachment
            // is copied into it.
            var bidDelFilePackage = tbbFilePackage + @"\BidFile";
            if (Directory.Exists(bidDelFilePackage))
            {
                Directory.Delete(bidDelFilePackage, true);
            }

            var projectName = projectViewModel.CurrentProjectInfo.ProjectCode;
            // genInfo is replaced, not appended, when document.xml is copied; it records the MD5
            // and the projectName, tbSignMd5, bidderName and scanMd5 attributes of the copied XML.
            foreach (var file in ZipTenderFileListHast)
            {
                File.Copy(fileSourcePath + @"\" + file.Key, tenderFilePackage + @"\" + projectName + file.Value, true);
                if (file.Key == "document.xml")
                {
                    var filePath = tenderFilePackage + @"\" + projectName + file.Value;
                    var md5 = FileEncryptTool.GetMD5(filePath);
                    var element = XElement.Load(filePath);
                    genInfo = string.Format(@"生成xml的Md5值：{0}项目名称：{1}章节签名：{2}投标人名称：{3}影像MD5：{4}", md5, element.GetXmlAttributeValue("projectName"), element.GetXmlAttributeValue("tbSignMd5"), element.GetXmlAttributeValue("bidderName"), element.GetXmlAttributeValue("scanMd5"));
                }
            }

            // assets is emptied and recreated before any attachment is copied into it.
            var assetsPath = tbbFilePackage + @"\assets";
            if (Directory.Exists(assetsPath))
            {
                Directory.Delete(assetsPath, true);
            }

            Directory.CreateDirectory(assetsPath);

            var attachmentDir = projectViewModel.CurrentProjectInfo.AttachmentDir;
            var AssetsBidFilePackage = tbbFilePackage + @"\assets\BidFile";
            if (Directory.Exists(AssetsBidFilePackage))
            {
                Directory.Delete(AssetsBidFilePackage, true);
            }


            // AttachmentFileInfoList must be non-null here; the loop runs over a snapshot, and
            // entries whose source file is missing are skipped without notice.
            foreach (var item in projectViewModel.CurrentProjectInfo.AttachmentFileInfoList.ToList())
            {
                var relativePath = attachmentDir + item.RelativePath;
                if (File.Exists(relativePath))
                {
                    // 核查文件中的
                    if (item.FileType == AttachmentType.CheckFile)
                    {
                        if (!Directory.Exists(bidDelFilePackage))
                        {
                            Directory.CreateDirectory(bidDelFilePackage);
                        }

                        File.Copy(relativePath, bidDelFilePackage + @"\" + item.FileName + '.' + item.FileFormat, true);
                    }
                    else if (item.FileType == AttachmentType.TfIsolationFile) //个性化隔离附件
                    {
                        File.Copy(relativePath, assetsPath + @"\" + projectName + "tfIsolationFile.dat", true);
                    }
                    else if (item.FileType == AttachmentType.BidFile)
                    {
                        // A BidFile attachment is packaged as ProjectCode + "BidFile.zip" only
                        // when the version comparison is false, the case in which the check above
                        // does not reject it.
                        if (!projectViewModel.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion.SortIdxCompare("v02.11.34", true))
                        {
                            if (!Directory.Exists(AssetsBidFilePackage))
                            {
                                Directory.CreateDirectory(AssetsBidFilePackage);
                            }

                            File.Copy(relativePath, AssetsBidFilePackage + @"\" + projectName + "BidFile.zip", true);
                        }
                    }
                    else // 其他附件
                    {
                        // Any other attachment type is copied into assets under its FileName and
                        // FileFormat.
                        File.Copy(relativePath, assetsFilePackage + @"\" + item.FileName + '.' + item.FileFormat, true);
                    }
                }
            }

            var tbsFilePath = fileSourcePath + @"\tbsfile";
            if (!Directory.Exists(tbsFilePath))
            {
                Directory.CreateDirectory(tbsFilePath);
            }

            // The staging zip takes SavePath's extension, so "a.ebid" gives
            // "tbsfile\<yyyyMMddHHmmssffff>.ebid"; a SavePath without a dot makes Substring throw,
            // and this happens before the try.
            var index = projectViewModel.SavePath.LastIndexOf('.');
            tbsFilePath = tbsFilePath + @"\" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + projectViewModel.SavePath.Substring(index);
            try
            {
                // The zip is built under tbsfile, copied over SavePath, and then the staging file
                // and folders are removed; an exception skips the rest of this block.
                ZipHelper.ZipFiles(tbbFilePackage, tbsFilePath, false, true);
                File.Copy(tbsFilePath, projectViewModel.SavePath, true);
                File.Delete(tbsFilePath);
                Directory.Delete(tbbFilePackage, true);
                Directory.Delete(fileSourcePath + @"\tbsfile", true);
                // 计算投标文件的SHA1
                var md5 = Ciac.EbidFile.Helper.FileHelper.SHA1File(projectViewModel.SavePath);
                genInfo = genInfo + string.Format("投标文件MD5：{0}\r\nMac地址：{1}\r\n硬盘序列号信息：{2}", md5, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception e)
            {
                // On failure the message appears only when isShowMsg is set, only the stack trace
                // is logged, and genInfo keeps whatever was written before the failure.
                if (isShowMsg)
                {
                    projectViewModel.MessageBoxService.Info("生成投标文件出错:" + e.Message);
                }

                LogHelper.WriteLog(e.StackTrace);
                return;
            }

            if (isShowMsg)
            {
                // The success message is reached only when zipping and copying completed without
                // an exception.
                projectViewModel.MessageBoxService.Info("核查校验包生成成功！请等待管理系统的文件内容验证结果！");
            }
        }

    }
}
