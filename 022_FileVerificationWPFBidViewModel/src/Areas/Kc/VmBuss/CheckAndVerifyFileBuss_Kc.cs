/*
 * Builds and checks a bidder's package for one kind of project: it refreshes the template's
 * DistEvaBidBook.xml in the bidder folder, has it generated and validated, then collects per-item
 * check results. When asked, and only if no item failed, it silently builds a temporary .ZBID
 * through GenerateFileBegin and compares it with any .ZBID already stored in the safety-check
 * folder. GenerateFileBegin reads GenerateViewModel's current project and SavePath, so the check
 * path swaps SavePath to a temp file before calling it and restores it afterwards. Finally each
 * result's location button is shown or hidden depending on whether its Word field appears in the
 * template's Word configuration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Kc;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;


namespace FileVerification.WPF.Bid.ViewModel.Areas.Kc.VmBuss
{
    public class CheckAndVerifyFileBuss_Kc : CheckVmBussBase
    {
        /// <summary>
        /// Maps a file name in the bidder folder to the suffix it gets after the project code
        /// inside the seal folder; GenerateFileBegin copies every entry in this order.
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;

        public CheckAndVerifyFileBuss_Kc(IWindowManager windowManager,
            IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add("DistEvaBidBook.xml", "DistEvaBidBook.xml");
            // The .info file is renamed on copy, e.g. with project code "P01" it becomes
            // "P01项目属性.conf".
            ZipBidderFileListHast.Add("项目属性.info", "项目属性.conf");
        }

        /// <summary>
        /// Returns null with isPass false when generation fails, a one-item failing list when any
        /// exception is thrown, and otherwise the full result list; callers must handle both the
        /// null and the non-null failure case.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                string templateVersion = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TemplateVersion");
                // The template folder is the app base directory plus Template\, then the template
                // file name with the version attribute appended directly, with no separator.
                string unzipTemplatePath = AppDomain.CurrentDomain.BaseDirectory + @"Template\" + CurrentProjectInfo.TemplateFileName + templateVersion + @"\";
                if (!Directory.Exists(unzipTemplatePath))
                {
                    // Only unzips when that folder is missing, and takes whatever path the unzip
                    // returns instead of the computed one.
                    unzipTemplatePath = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, templateVersion);
                }
                string unzipBiderPath = CurrentProjectInfo.BaseDir;
                // Overwrites the bidder's DistEvaBidBook.xml with the template copy, so generation
                // below always starts from the template version.
                File.Copy(unzipTemplatePath + "DistEvaBidBook.xml",
                          unzipBiderPath + "DistEvaBidBook.xml",
                          true);

                // Saved here and written back after the check, so whatever the calls in between
                // leave in the flag is discarded.
                bool IsNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                string errorInfo = "";


                #region 生成文件  DistEvaBidBook.xml  校验文件   校验格式和值

                // errorInfo is filled by reference and only shown when this returns false.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref errorInfo,
                                                               CurrentProjectInfo.TemplateFileType,
                                                               CurrentProjectInfo,
                                                               unzipBiderPath + "DistEvaBidBook.xml",
                                                               CurrentProjectInfo.XElementConfig,
                                                               CurrentProjectInfo.ValidateList,
                                                               CurrentProjectInfo.TableValidateList,
                                                               null,
                                                               null,
                                                               unzipTemplatePath))
                {
                    MessageBoxService.Warning("校验生成文件失败:" + errorInfo);
                    isPass = false;
                    return null;
                }
                #endregion

                isPass = true;
                #region 记录隐藏的EXCEL物理删除的表 --Begin

                CurrentProjectInfo.GetHideOrDiabledTableIds();

                #endregion


                var list1 = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> FileVerificationInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();

                // An item whose CheckResult is "不符合" fails the whole check; any other result,
                // including empty, counts as passing.
                isPass = isPass && list1.All(x => x.CheckResult != "不符合");
                FileVerificationInfoList.AddRange(list1);
                List<string> UpdateNeedWordItemList;
                if (isCheckBuildFile)
                {
                    // The package comparison is skipped entirely when any item already failed, so
                    // it only ever adds a failure and never clears one.
                    if (!FileVerificationInfoList.Any(x => x.CheckResult == "不符合"))
                    {
                        var DistEvaBidBookPath = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + CurrentProjectInfo.ProjectID + "-BackUP.xml";
                        Directory.CreateDirectory(Path.GetDirectoryName(DistEvaBidBookPath));
                        File.Copy(unzipBiderPath + "DistEvaBidBook.xml",
                                  DistEvaBidBookPath,
                                  true);
                        var generateVm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        string path = generateVm.SavePath;
                        // GenerateFileBegin writes to generateVm.SavePath, so pointing it at a
                        // fresh temp .ZBID keeps the user's chosen output path untouched; the
                        // original is restored in the finally block.
                        generateVm.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".ZBID";
                        try
                        {
                        string genInfo = "";
                        // Called with isShowMsg false so no message boxes appear during checking;
                        // its genInfo output is not used here.
                        GenerateFileBegin(false, ref genInfo);
                        // Only the first .ZBID found is compared; if the folder holds none, the
                        // comparison is skipped and isPass stays as it was.
                        var zipfile = Directory.GetFiles(CurrentProjectInfo.BaseDir + @"七-投标文档安全校验\", "*.ZBID").FirstOrDefault();
                        if (!string.IsNullOrEmpty(zipfile))
                        {
                            Ciac.EbidFile.CheckEbidFile ckFile = new Ciac.EbidFile.CheckEbidFile();
                            // The freshly generated package is passed to Initialize and the stored
                            // one is unpacked against it; a non-empty ErrMsg means the two differ.
                            ckFile.Initialize(generateVm.SavePath, 1, Path.GetTempPath() + Guid.NewGuid().ToString());
                            ckFile.FileUnPack(zipfile);
                            if (!string.IsNullOrEmpty(ckFile.ErrMsg))
                            {
                                GenEbidFileErrorInfo(CurrentProjectInfo, FileVerificationInfoList, ckFile.ErrMsg,
                                                     "投标文档安全校验.ZBID 文件与生成的压缩包不一致");
                                isPass = false;
                            }
                        }

                        }
                        finally
                        {
                            // Runs whether or not the check got through, so the temp package and
                            // the backup never outlive this check.
                            File.Delete(generateVm.SavePath);
                            // Restored before the backup is removed, so the view model keeps the
                            // user's path even if a delete above it succeeds and this line is
                            // reached after an exception in the try.
                            generateVm.SavePath = path;
                            File.Delete(DistEvaBidBookPath);
                        }
                    }
                }
                CurrentProjectInfo.IsNeedUpdateWord = IsNeedUpdateWord;

                // Word field names come from comma-separated lists, e.g. "A,B" and "B,C" give A,
                // B, C; bookmarks are appended afterwards and may repeat names already present.
                UpdateNeedWordItemList = CurrentProjectInfo.WordTemplateConfigList
                                                               .Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName))
                                                               .SelectMany(x => x.ContainwordFieldName.Split(','))
                                                               .Distinct()
                                                               .ToList();
                //获取当前模板中的位置字段
                UpdateNeedWordItemList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());

                foreach (var CheckAndVerifyFileInfo in FileVerificationInfoList)
                {
                    // Results with no Word field get no location button.
                    if (string.IsNullOrEmpty(CheckAndVerifyFileInfo.WordFieldName))
                    {
                        CheckAndVerifyFileInfo.IsVisibilityLocation = Visibility.Hidden;
                        continue;
                    }
                    
                    if (UpdateNeedWordItemList.Contains(CheckAndVerifyFileInfo.WordFieldName))
                    {
                        CheckAndVerifyFileInfo.IsVisibilityLocation = Visibility.Visible;
                        continue;
                    }

                    // When the name is not listed directly, it is replaced by its location code,
                    // and the result keeps that mapped code, or the empty value, from here on.
                    CheckAndVerifyFileInfo.WordFieldName = Env_Kc.GetLocationFieldCode(CheckAndVerifyFileInfo.WordFieldName);
                    // An empty mapped code hides the button the same way as an unlisted one.
                    if (!string.IsNullOrEmpty(CheckAndVerifyFileInfo.WordFieldName))
                    {
                        if (UpdateNeedWordItemList.Contains(CheckAndVerifyFileInfo.WordFieldName))
                        {
                            CheckAndVerifyFileInfo.IsVisibilityLocation = Visibility.Visible;
                        }
                        else
                        {
                            CheckAndVerifyFileInfo.IsVisibilityLocation = Visibility.Hidden;
                        }
                    }        
                    else
                    {
                       CheckAndVerifyFileInfo.IsVisibilityLocation = Visibility.Hidden;
                        
                    }
                }

                return FileVerificationInfoList;
            }
            catch (Exception ex)
            {
                // Any exception in loading, generating or comparing ends up here, so callers never
                // see it thrown.
                LogHelper.WriteLog("检验错误：" + ex);
                isPass = false;
                var FileVerificationInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                FileVerificationInfoList.Add(new CheckAndVerifyFileInfo
                                                 {
                                                     Idx = "9",
                                                     CheckContent = "加载文件错误",
                                                     CheckResult = "不符合",
                                                     ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                                                     IsVisibilityLocation = Visibility.Hidden
                                                 });
                return FileVerificationInfoList;
            }
        }

        /// <summary>
        /// Builds the bidder package in a 投标文件 folder under the project base directory, zips it to
        /// generateVm.SavePath and fills genInfo with MD5, SHA1 and machine details.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var generateVm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            string gfieldValue = "";
            string unzipBiderPath = generateVm.CurrentProjectInfo.BaseDir;
            var item = unzipBiderPath + "项目属性.info";
            // Without the project attribute file, nothing is built and genInfo is left unchanged;
            // the error is only shown when isShowMsg is true.
            if (!File.Exists(item))
            {
                gfieldValue = "不存在项目属性信息传输文件,请重新加载涉密文件！";
                if (isShowMsg)
                {
                    generateVm.MessageBoxService.Error(gfieldValue);
                }
                return;
            }

            string Biderfolder = "投标文件";
            string BiderPath = unzipBiderPath + Biderfolder;
            //创建投标文件夹
            if (Directory.Exists(BiderPath))
            {
                // The whole output folder is deleted and recreated so files from an earlier run
                // never end up in the new package.
                Directory.Delete(BiderPath, true);
            }
            Directory.CreateDirectory(BiderPath);


            //创建投标签章文件夹
            string BiderSealFilefolder = BiderPath  + @"\" + "项目签章文件";
            if (Directory.Exists(BiderSealFilefolder))
            {
                Directory.Delete(BiderSealFilefolder, true);
            }
            Directory.CreateDirectory(BiderSealFilefolder);

            //创建附件文件夹
            string AttachmentFilefolder =  BiderPath +@"\"+ "附件";
            if (Directory.Exists(AttachmentFilefolder))
            {
                Directory.Delete(AttachmentFilefolder, true);
            }
            Directory.CreateDirectory(AttachmentFilefolder);

            string projectCode = generateVm.CurrentProjectInfo.ProjectCode;
            foreach (var fileItem in ZipBidderFileListHast)
            {
                File.Copy(unzipBiderPath + fileItem.Key,
                          BiderSealFilefolder  + @"\" + projectCode + fileItem.Value,
                          true);
                // genInfo is assigned here, not appended, so any text passed in is replaced by the
                // MD5 summary of the copied DistEvaBidBook.xml.
                if (fileItem.Key == "DistEvaBidBook.xml")
                {
                    string objPath = BiderSealFilefolder + @"\" + projectCode + fileItem.Value;
                    string md5 = FileEncryptTool.GetMD5(objPath);
                    XElement distEvaBidBookXElement = XElement.Load(objPath);
                    genInfo = string.Format("投标文件  CA签章：\n \t投标文件:{0}\n \t源系统: {1}\n \t项目ID：{2}\n \t项目编号：{3}\n \t文件最后修改时间：{4}\n",
                                                md5,
                                                XmlHelper.GetXmlAttributeValue(distEvaBidBookXElement, "SourceSystem"),
                                                XmlHelper.GetXmlAttributeValue(distEvaBidBookXElement, "ProjectID"),
                                                XmlHelper.GetXmlAttributeValue(distEvaBidBookXElement, "ProjectItemName"),
                                                XmlHelper.GetXmlAttributeValue(distEvaBidBookXElement, "Date"));
                }
            }

            var attachmentFileInfoList =
                generateVm.CurrentProjectInfo.AttachmentFileInfoList.ToList();

            var attachmentDir = generateVm.CurrentProjectInfo.AttachmentDir;

            foreach (var item1 in attachmentFileInfoList)
            {
                // Attachments whose source file is missing are skipped without an error; two
                // attachments with the same name and format overwrite each other.
                var source = attachmentDir + @item1.RelativePath;
                if (File.Exists(source))
                {
                    File.Copy(source, AttachmentFilefolder + @"\" + item1.FileName + "." + item1.FileFormat, true);
                }
            }

            var tmpFolder = unzipBiderPath + "TmpBidFiles";
            if (!Directory.Exists(tmpFolder))
            {
                Directory.CreateDirectory(tmpFolder);
            }
            var length = generateVm.SavePath.LastIndexOf('.');
            // The temp zip is named by the current timestamp plus the extension of SavePath, e.g.
            // a SavePath ending in ".ZBID" gives a timestamp followed by ".ZBID". SavePath must
            // contain a dot, because LastIndexOf returning -1 makes Substring throw, and this
            // happens before the try.
            tmpFolder = tmpFolder + @"\" + DateTime.Now.ToString("yyyyMMddHHmmss") + generateVm.SavePath.Substring(length);
            try
            {
                // Zipping into a temp file first and then copying keeps SavePath from holding a
                // half-written archive if zipping throws.
                ZipHelper.ZipFiles(BiderPath, tmpFolder, false, true);
                File.Copy(tmpFolder, generateVm.SavePath, true);
                File.Delete(tmpFolder);
                // The build folders are removed only on success; after a failure they remain until
                // the next run deletes the output folder.
                Directory.Delete(BiderPath, true);
                Directory.Delete(unzipBiderPath + @"TmpBidFiles", true);
                // The hash is taken from the final copy at SavePath, after all cleanup, so it
                // matches the delivered file.
                var sha1 = Ciac.EbidFile.Helper.FileHelper.SHA1File(generateVm.SavePath);
                genInfo += string.Format("投标文件二进制哈希值：{0} \n网卡地址：{1} \n生成机设备地址：{2}", sha1, string.Join(", ", HardwareHelper.GetAllMacInfo()), string.Join(", ", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // On failure genInfo keeps only the MD5 part and the stack trace is logged; no
                // exception reaches the caller.
                if (isShowMsg)
                {
                    generateVm.MessageBoxService.Error("生成文件失败" + ex.Message);
                }

                LogHelper.WriteLog(ex.StackTrace);
                return;
            }

            if (isShowMsg)
            {
                generateVm.MessageBoxService.Info("投标文件(ZBID)的生成过程已全部完成!");
            }
        }
    }
}
