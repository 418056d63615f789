/*
 * Audits a TalnoVia bid project and builds its submission package.
 * GetCheckAndVerifyFileInfoInfoList makes sure the template is unpacked and copies BidTemplate.xml
 * into the project folder. It has CheckAndVerifyFileManager generate and check the project, then
 * adds its own consistency checks. If nothing has failed so far, it builds a throwaway package
 * through GenerateFileBegin and verifies it with CheckEbidFile. GenerateFileBegin collects the
 * attachments and the two XML files named in ZipBidderFileListHast into a temp tree, zips it to
 * the GenerateViewModel's SavePath and fills genInfo with an XML fragment of hashes and hardware
 * data. Both methods share that view model's SavePath, which the check swaps to a temp file while
 * it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using System.Xml.Linq;
using System.IO;
using FileVerification.Common;
using Ciac.EbidFile;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using System.Windows;
using Caliburn.Micro;
using FileVerification.EnvironmentUtil.BaseEnv;
using Newtonsoft.Json;
using FileVerification.Common.Enums;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.TalnoVia;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia.VmBuss
{
    public class CheckAndVerifyFileBuss_TalnoVia : CheckVmBussBase
    {
        /// <summary>
        /// Maps a file name in the project's BaseDir to the name suffix it gets inside the
        /// package's file folder, after the project code; e.g. code "P1" turns BidTemplate.xml into
        /// P1BidAttachment.xml.
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;

        public CheckAndVerifyFileBuss_TalnoVia(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add("BidTemplate.xml", "BidAttachment.xml");
            ZipBidderFileListHast.Add("ReqATemplate.xml", "ReqAttachment.xml");
        }

       
        #region 审核投标文件
        /// <summary>
        /// Returns one row per check; isPass is false whenever a failing row is produced. It
        /// returns null only when generation fails, after a warning, and returns a single exception
        /// row if anything throws.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {  
                // The unpack folder is BaseDirectory\Temp\ + TemplateFileName + extractPath + \.
                // For example, "T1" and "X" give ...\Temp\T1X\. An existing folder is reused, and
                // otherwise MainBuss unzips and returns the folder it used.
                var extractPath = CurrentProjectInfo.XElementConfig.GetXmlAttributeValue("ExtractPath");
                string unZipFileDir = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + CurrentProjectInfo.TemplateFileName + extractPath + @"\";
                if (!Directory.Exists(unZipFileDir))
                    unZipFileDir = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, extractPath);

                var baseDir = CurrentProjectInfo.BaseDir;
                // Overwrites any older copy, so generation runs against the template just
                // unpacked; GenerateFileBegin later refuses to run unless this file exists in
                // BaseDir.
                File.Copy(unZipFileDir + "BidTemplate.xml", baseDir + "BidTemplate.xml",true);
                // The flag is kept here and written back near the end of the success path, so it
                // leaves the method with the value it came in with.
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                var ErrorInfo = string.Empty;
                // ErrorInfo is filled by the manager through ref and shown in the warning; callers
                // must cope with the null return.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref ErrorInfo, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, baseDir + "BidTemplate.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, unZipFileDir))
                {
                    MessageBoxService.Warning($"报错提示：{ErrorInfo}");
                    isPass = false;
                    return null;
                }

                // Runs on the project before the manager's checks read it.
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                var result = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);

                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> ServerInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // The manager's rows come first, so later rows continue the numbering from them;
                // with 5 rows, the next added row gets Idx "6".
                isPass = true;
                //审核没通过时，增加数据到文档校验列表。
                isPass = isPass & result.All(x => x.CheckResult != ProjectInfoConstants.Fail);
                ServerInfoList.AddRange(result);

                //校验招标文件项目编号，招标文件项目名称
                string projectCode = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == WordFieldConstants.项目编号).Select(y => y.Value).FirstOrDefault();
                string projectName = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == WordFieldConstants.项目名称).Select(y => y.Value).FirstOrDefault();
                // Only the table named 项目信息表 is compared, and within it only rows that have a 招标编号
                // cell whose value equals ProjectInfoConstants.Check.
                var xmxx = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == "项目信息表");
                if (xmxx != null && xmxx.TabRows != null)
                {
                    foreach (var item in xmxx.TabRows)
                    {
                        if (item.TabRows.Values.Any(x => x.Name == "招标编号" && x.Value == ProjectInfoConstants.Check))
                        {
                            var biaoduan = item.TabRows.Values.FirstOrDefault(x => x.Name == TableFieldNameConstants.标段编号);
                            if (biaoduan != null)
                            {
                                // Both sides are trimmed and null becomes "", so " X01 " matches
                                // "X01" and a missing value matches an empty one; a row without
                                // the cell is not checked at all.
                                if ((biaoduan.Value ?? "").Trim() != (projectCode ?? "").Trim())
                                {
                                    ServerInfoList.Add(new CheckAndVerifyFileInfo()
                                    {
                                        Idx = (ServerInfoList.Count + 1).ToString(),
                                        CheckContent = ProjectInfoConstants.Check,
                                        CheckResult = ProjectInfoConstants.Fail,
                                        ErrorInfo = "投标文件址中和“项目信息表”中项目编号要保持一致。",
                                        WordFieldName = "项目信息表替换域1"
                                    });
                                    isPass = false;
                                }
                            }

                            // The same variable is reused for the project-name cell, which is
                            // compared the same way.
                            biaoduan = item.TabRows.Values.FirstOrDefault(x => x.Name == TableFieldNameConstants.项目名称);
                            if (biaoduan != null)
                            {
                                if ((biaoduan.Value ?? "").Trim() != (projectName ?? "").Trim())
                                {
                                    ServerInfoList.Add(new CheckAndVerifyFileInfo()
                                    {
                                        Idx = (ServerInfoList.Count + 1).ToString(),
                                        CheckContent = ProjectInfoConstants.Check,
                                        CheckResult = ProjectInfoConstants.Fail,
                                        ErrorInfo = "投标文件址中和“项目信息表”中项目名称要保持一致。",
                                        WordFieldName = "项目信息表替换域2"
                                    });
                                    isPass = false;
                                }
                            }
                        }
                    }
                }
                #region 校验商务账文件中的是否存在必须导入的子文件
                // Selects templates that must be imported but are not, or that need a bill import
                // that has not happened.
                List<WordTemplateConfigInfo> needImportXmls = CurrentProjectInfo.WordTemplateConfigList.Where(x => (x.IsMustImport == true && x.IsImported != true) || (x.IsImportBillFxzb == true && x.IsImportBillFxzbed != true)).ToList();

                if (needImportXmls != null && needImportXmls.Count > 0)
                {
                    isPass = false;
                    foreach (var item in needImportXmls)
                    {
                        // WordFieldName here is Idx + "替换域" + ParentIdx; e.g. Idx "3" and
                        // ParentIdx "1" give "3替换域1", which the location pass below tries to
                        // match.
                        if (item.IsImported != true)
                        {
                            ServerInfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                CheckContent = item.Name,
                                CheckResult = ProjectInfoConstants.Fail,
                                ErrorInfo = "缺少&nbsp;&nbsp;&nbsp;&nbsp;",
                                Idx = (ServerInfoList.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Visible,
                                WordFieldName = $"{item.Idx}替换域" + item.ParentIdx
                            });
                        }
                    }
                } 
                #endregion

                #region 校验随附件是否存在
                // The attachment check only runs when extractPath passes SortIdxCompare against
                // the 随附资料 constant.
                if (extractPath.SortIdxCompare(CheckProjectNameAndCodeWordFiled.随附资料, true))
                {
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == WordFieldConstants.投标函投标保证金支付方式))
                    {
                        string chooseStyle = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == WordFieldConstants.投标函投标保证金支付方式).Select(y => y.Value).FirstOrDefault();
                        // True when the 保证金缴纳情况表 table has any row whose 缴纳方式 cell is 材料库; each
                        // row's TabRows is a dictionary, so cells are read through Value.
                        bool hasBondFlag = CurrentProjectInfo.ProjectTableList.Any(x => x.Id == WordFieldConstants.保证金缴纳情况表 && x.TabRows != null
                            && x.TabRows.Any(y => y.TabRows.Any(z => z.Value.Name == "缴纳方式" && z.Value.Value == "材料库")));
                        // A failing row is added only on a mismatch: the table uses 材料库 but the
                        // chosen payment mode does not, or the reverse. When the two agree,
                        // nothing is added.
                        if (hasBondFlag && chooseStyle != "材料库")
                        {
                            ServerInfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                CheckContent = "校验随附件资料是否存在",
                                WordFieldName = WordFieldConstants.投标函投标保证金支付方式,
                                CheckResult = ProjectInfoConstants.Fail,
                                ErrorInfo = "投标保证金不是现金的情况下（yp需要注释掉这段代码9.15）",
                                Idx = (result.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Visible
                            });
                        }
                        else if (!hasBondFlag && chooseStyle == "材料库")
                        {
                            ServerInfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                CheckContent = "校验随附件资料是否存在",
                                WordFieldName = WordFieldConstants.投标函投标保证金支付方式,
                                CheckResult = ProjectInfoConstants.Fail,
                                ErrorInfo = "投标保证金现金的情况下",
                                Idx = (result.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Visible
                            });
                        }
                    }

                }
                #endregion

                #region 校验Bid是否可以正常生成和其他文件是否可以正常验证

                // The trial build runs only when the caller asks for it and no Fail row exists
                // yet; otherwise no package is built.
                if (isCheckBuildFile)
                {
                    if (!ServerInfoList.Any(x => x.CheckResult == ProjectInfoConstants.Fail))
                    {
                        var vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        // The user's SavePath is kept and swapped for a unique temp .ebid, so
                        // GenerateFileBegin writes the trial package there; it is put back after
                        // the package is deleted.
                        var tempSavePath = vm.SavePath;

                        vm.SavePath = System.IO.Path.GetTempPath() + Guid.NewGuid().ToString() + ".ebid";
                        var ginfo = "";
                        // isShowMsg is false so no dialogs appear during the check, and the
                        // returned genInfo is not used.
                        this.GenerateFileBegin(false, ref ginfo);
                        CheckEbidFile cef = new CheckEbidFile(); //以生成的文件进行校验
                        // The verifier is given the package just written and a fresh temp
                        // directory name.
                        cef.Initialize(vm.SavePath, 4, System.IO.Path.GetTempPath() + Guid.NewGuid().ToString());
                        cef.FileVerify();
                        // A non-empty ErrMsg is turned into result rows by GenEbidFileErrorInfo
                        // and fails the check.
                        if (!string.IsNullOrEmpty(cef.ErrMsg))
                        {
                            GenEbidFileErrorInfo(CurrentProjectInfo, ServerInfoList, cef.ErrMsg, ProjectInfoConstants.Bid);
                            isPass = false;
                        }
                        File.Delete(vm.SavePath);
                        vm.SavePath = tempSavePath;
                    }
                }
                #endregion

                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                // Codes a row can jump to: every comma-separated entry of ContainwordFieldName
                // plus every BookMark. For example, "a,b" adds "a" and "b".
                var locationFiledCodeList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                locationFiledCodeList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // An empty field is hidden; a direct match is visible. Otherwise the field is
                // replaced by Env_TalnoVia's mapped code and shown only if that mapped code is in
                // the list.
                foreach (var doc in ServerInfoList)
                {
                    if (string.IsNullOrEmpty(doc.WordFieldName))
                    {
                        doc.IsVisibilityLocation = Visibility.Hidden;
                        continue;
                    }

                    if (locationFiledCodeList.Contains(doc.WordFieldName))
                    {
                        doc.IsVisibilityLocation = Visibility.Visible;
                        continue;
                    }
                    doc.WordFieldName = Env_TalnoVia.GetLocationFieldCode(doc.WordFieldName);
                    if (!string.IsNullOrEmpty(doc.WordFieldName))
                    {
                        if (locationFiledCodeList.Contains(doc.WordFieldName))
                        {
                            doc.IsVisibilityLocation = Visibility.Visible;
                            continue;
                        }
                        else
                        {
                            doc.IsVisibilityLocation = Visibility.Hidden;
                            continue;
                        }
                    }
                    doc.IsVisibilityLocation = Visibility.Hidden;
                }
                return ServerInfoList;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the row shows the inner exception's
                // message when there is one.
                LogHelper.WriteLog("审核投标文件模板出错!\r\n" + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> ServerInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                ServerInfoList.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "8",
                    CheckContent = ProjectInfoConstants.Exception,
                    CheckResult = ProjectInfoConstants.Fail,
                    ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });
                return ServerInfoList;
            }
        }
        #endregion

        #region 生成电子标书

        /// <summary>
        /// Does nothing without a GenerateViewModel. Failures return quietly and show a message
        /// only when isShowMsg is set. genInfo gets the BidderXmlFile fragment while the files are
        /// copied and the Generate fragment only after a successful zip.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);

            if (vm != null)
            {
                var savePath = vm.SavePath;
                string tipInfo = string.Empty;

                // Everything is staged under Content\<ProjectID>: temp\file for the XML files,
                // temp\Standard for the attachments, and Zip for the archive.
                var projectid = AppDomain.CurrentDomain.BaseDirectory + @"Content\" + vm.CurrentProjectInfo.ProjectID;
                // Without the BidTemplate.xml the check generates in the project folder no package
                // can be built, so the method returns before touching any folders.
                if (!File.Exists(vm.CurrentProjectInfo.BaseDir + "BidTemplate.xml"))
                {
                    tipInfo = "未找到正式文件，请先生成正式文件再进行生成递交件";
                    if (isShowMsg)
                    {
                        vm.MessageBoxService.Error(tipInfo);
                    }
                    return;
                }
                var tempFileName = "temp";
                string tempUnUnZipRootPathForZip = projectid + @"\" + tempFileName;
                // The temp tree is deleted and recreated so files from an earlier run are not
                // zipped into this package.
                if (Directory.Exists(tempUnUnZipRootPathForZip))
                    Directory.Delete(tempUnUnZipRootPathForZip, true);
                Directory.CreateDirectory(tempUnUnZipRootPathForZip);

                var fileListDirPath = tempUnUnZipRootPathForZip + @"\file";
                if (Directory.Exists(fileListDirPath))
                    Directory.Delete(fileListDirPath, true);
                Directory.CreateDirectory(fileListDirPath);

                var AttachmentDirPath = tempUnUnZipRootPathForZip + @"\Standard";
                if (Directory.Exists(AttachmentDirPath))
                    Directory.Delete(AttachmentDirPath, true);
                Directory.CreateDirectory(AttachmentDirPath);

                var attachments = vm.CurrentProjectInfo.AttachmentFileInfoList.ToList();
                var AttachmentDir = vm.CurrentProjectInfo.AttachmentDir;

                // Each attachment is copied as FileName.FileFormat. The first one missing on disk
                // aborts the whole generation and leaves the temp tree in place.
                foreach (var attachmentFile in attachments)
                {
                    var path = AttachmentDir + attachmentFile.RelativePath;
                    if (!File.Exists(path))
                    {
                        if (isShowMsg)
                        {
                            vm.MessageBoxService.Warning("标书压缩失败，附件：[" + attachmentFile.FileName + "]不存在");
                        }

                        return;
                    }
                    File.Copy(path, AttachmentDirPath + @"\" + attachmentFile.FileName + "." + attachmentFile.FileFormat, true);
                }

                var projectCode = vm.CurrentProjectInfo.ProjectCode;

                // Both entries are copied from BaseDir, so ReqATemplate.xml must exist there too,
                // or File.Copy throws.
                foreach (var item in ZipBidderFileListHast)
                {
                    File.Copy(vm.CurrentProjectInfo.BaseDir + item.Key, fileListDirPath + @"\" + projectCode + item.Value, true);
                    if (item.Key == "BidTemplate.xml")
                    {
                        string newPath = fileListDirPath + @"\" + projectCode + item.Value;
                        // The MD5 is taken from the renamed copy, and the root attributes
                        // FileName, FileType, ProjectSupplier and FileVersion are read from it
                        // into genInfo.
                        string key = FileEncryptTool.GetMD5(newPath); //得到MD5值
                        var xml = XElement.Load(newPath);
                        genInfo = string.Format(@"<BidderXmlFile key='{0}' name='{1}' type='{2}' supplier='{3}' version='{4}'/>", key, xml.GetXmlAttributeValue("FileName"), xml.GetXmlAttributeValue("FileType"), xml.GetXmlAttributeValue("ProjectSupplier"), xml.GetXmlAttributeValue("FileVersion"));
                    }
                }

                var zipDirPath = projectid + @"\Zip";
                if (!Directory.Exists(zipDirPath))
                    Directory.CreateDirectory(zipDirPath);
                // The archive is named with a millisecond timestamp plus SavePath's extension,
                // taken from the last dot; "bid.ebid" gives Zip\<timestamp>.ebid.
                var temp = savePath.LastIndexOf('.');
                var zipName = zipDirPath + @"\" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + savePath.Substring(temp);
                try
                {
                    ZipHelper.ZipFiles(tempUnUnZipRootPathForZip, zipName, false, true);
                    // The archive is copied to SavePath, after which the archive and both staging
                    // folders are removed.
                    File.Copy(zipName, savePath, true);
                    File.Delete(zipName);
                    Directory.Delete(tempUnUnZipRootPathForZip, true);
                    Directory.Delete(zipDirPath, true);
                    // The SHA1 is computed from the file now at the view model's SavePath, which
                    // during a check is the temp path set by the caller.
                    string code = Ciac.EbidFile.Helper.FileHelper.SHA1File(vm.SavePath);
                    // Appends a Generate element with that SHA1 and the comma-joined MAC and disk
                    // drive lists from HardwareHelper.
                    genInfo = genInfo + $@"<Generate sha1Name='{code}' macAddr='{string.Join(",", HardwareHelper.GetAllMacInfo())}' phyAddr='{string.Join(",", HardwareHelper.GetAllDiskDriveInfo())}' />";
                }
                catch (Exception ex)
                {
                    // On a zip or copy failure, genInfo keeps only the BidderXmlFile part, and the
                    // staging folders may remain.
                    if (isShowMsg)
                    {
                        vm.MessageBoxService.Error("压缩失败，原因是：" + ex.Message);
                    }
                    return;
                }
                if (isShowMsg)
                {
                    vm.MessageBoxService.Info("生成成功");
                }
            }


        }
        #endregion
    }


}
