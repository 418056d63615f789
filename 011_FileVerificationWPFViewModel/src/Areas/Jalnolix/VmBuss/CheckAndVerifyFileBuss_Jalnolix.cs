/*
 * Checks a bidder's project and builds the package that is later verified and submitted.
 * GetCheckAndVerifyFileInfoInfoList copies the template's 投标文件.XCLX into the project archive
 * folder as 投标拟参考.XCLX. It then has CheckAndVerifyFileManager generate and check that file, and
 * adds its own date, personnel and attachment rules. Unless told not to, it calls
 * GenerateFileBegin against a throwaway path and verifies the result with CheckEbidFile.
 * GenerateFileBegin reads the project and SavePath from the shared GenerateViewModel, not from an
 * argument, and needs the archive file from the check step. It lays out a 回执文件 folder tree, sorts
 * attachments into it by type, zips it to SavePath and writes hash text into genInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Jalnolix;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Areas.Jalnolix;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using Caliburn.Micro;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.ViewModel.Areas.Jalnolix.VmBuss
{
    /// <summary>
    /// Fills in the check and packaging steps of CheckVmBussBase through two overrides.
    /// </summary>
    public class CheckAndVerifyFileBuss_Jalnolix : CheckVmBussBase
    {
        /// <summary>
        /// Files copied from the project archive folder into 投标文件; the value is appended to
        /// ProjectCode to give the target name. The one entry is the 投标拟参考.XCLX the check
        /// generates, packed as 投标文件.XCLX; it feeds the hash line.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;

        /// <summary>
        /// The field's single entry is set only here, so adding a file to the 投标文件 folder of the
        /// package means adding an entry.
        /// </summary>
        public CheckAndVerifyFileBuss_Jalnolix(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            ZipTenderFileListHast = new Dictionary<string, string>()
            {
                {"投标拟参考.XCLX", "投标文件.XCLX"},
            };
        }

        /// <summary>
        /// isPass ends true only if generation succeeds and no row is "不完整"; rows marked "错误" do
        /// not clear it. Generation failure returns null, not an empty list. Any exception yields a
        /// one-row list instead. With isCheckBuildFile false, the package build and CheckEbidFile
        /// step are skipped.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(
            BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {

            #region 生成投标文件及校验

            try
            {
                // The Suffix attribute is appended to TemplateFileName to name the unpacked
                // template folder. For example, "A" with suffix "_x" gives Data/Temp/A_x/.
                var templateFileName = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "Suffix");
                string templateFilePath = AppDomain.CurrentDomain.BaseDirectory + "Data/Temp/" +
                                          CurrentProjectInfo.TemplateFileName + templateFileName + "/";
                // If that folder is missing, the template is unzipped and the folder it is unzipped to
                // is used.
                if (!Directory.Exists(templateFilePath))
                {
                    // A backslash is appended because the folder path is later joined directly
                    // with a file name.
                    templateFilePath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, templateFileName) + "\\";
                }

                string sourceArchivesPath = AppDomain.CurrentDomain.BaseDirectory + "Data/TenderFileArchives/" +
                                            CurrentProjectInfo.ProjectID;
                // CreateDirectory does nothing if the folder exists. GenerateFileBegin looks for
                // 投标拟参考.XCLX in this same per-ProjectID folder.
                Directory.CreateDirectory(sourceArchivesPath);

                // Overwrite is on, so each check replaces the previous copy with a fresh one from
                // the template.
                File.Copy(templateFilePath + "投标文件.XCLX", sourceArchivesPath + "/投标拟参考.XCLX",true);

                // The flag is saved here and written back near the end, but only on the success
                // path; the early return and the catch leave whatever the steps in between set.
                var isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;

                string genEbideFile = "";
                // genEbideFile is passed by ref; on failure it carries the text shown in the
                // warning.
                if (
                    !CheckAndVerifyFileManager.GetGenerateFile(ref genEbideFile, CurrentProjectInfo.TemplateFileType,
                        CurrentProjectInfo,
                        sourceArchivesPath + "/投标拟参考.XCLX",
                        CurrentProjectInfo.XElementConfig,
                        CurrentProjectInfo.ValidateList,
                        CurrentProjectInfo.TableValidateList,
                        null, null, templateFilePath))
                {
                    MessageBoxService.Warning("文件生成失败：" + genEbideFile);
                    isPass = false;
                    return null;
                }
                isPass = true;
                // Called for its effect on CurrentProjectInfo, ahead of the call that builds the
                // check rows.
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                var lst = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(
                    CurrentProjectInfo.TemplateFileType, CurrentProjectInfo,
                    CurrentProjectInfo.ValidateList);
                var returnData =
                    new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // All is true on an empty list, so no rows from the manager still pass.
                isPass = isPass && (lst.All(x => x.CheckResult != "不完整"));

                returnData.AddRange(lst);
                #region --  增加  投标文件有效期自定义校验

                // Each date comes from the first ProjectInfoList entry with that field name. Both
                // an empty Value and a missing entry give null. Text DateTime.Parse cannot read
                // throws into the outer catch, replacing the whole result with one error row.
                var tbGuaranteeExpirationDate = CurrentProjectInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "$tb.guaranteeExpirationDate")
                    .Select(x => (!string.IsNullOrEmpty(x.Value)) ? DateTime.Parse(x.Value) : (DateTime?)null)
                    .FirstOrDefault();

                var zbGuaranteeExpirationDate = CurrentProjectInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "$zb.guaranteeExpirationDate")
                    .Select(x => (!string.IsNullOrEmpty(x.Value)) ? DateTime.Parse(x.Value) : (DateTime?)null)
                    .FirstOrDefault();

                var tbGuaranteeSubmitTime = CurrentProjectInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "$tb.guaranteeSubmitTime")
                    .Select(x => (!string.IsNullOrEmpty(x.Value)) ? DateTime.Parse(x.Value) : (DateTime?)null)
                    .FirstOrDefault();

                CurrentProjectInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "$tb.tenderSubmitTime")
                    .Select(x => (!string.IsNullOrEmpty(x.Value)) ? DateTime.Parse(x.Value) : (DateTime?)null)
                    .FirstOrDefault();

                // 投标保证金递交时间距离投标有效期截止时间不足4天
                if (tbGuaranteeExpirationDate != null && zbGuaranteeExpirationDate != null)
                {
                    // If the tb date is day 1, the zb date must be day 5 or later to pass; day 4
                    // adds the row. The row is "错误", so isPass is unchanged.
                    if (zbGuaranteeExpirationDate.Value < tbGuaranteeExpirationDate.Value.AddDays(4))
                    {
                        // Idx numbers the new row after the existing ones; with 7 rows present it
                        // becomes "8".
                        returnData.Add(new CheckAndVerifyFileInfo
                        {
                            CheckContent = "投标文件有效期",
                            CheckResult = "错误",
                            ErrorInfo = "投标保证金递交时间距离投标有效期截止时间不足4天",
                            Idx = (returnData.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "$tb.guaranteeExpirationDate"
                        });
                    }
                }

                // 投标文件有效期<投标文件递交截止时间及开标时间
                if (tbGuaranteeSubmitTime != null && zbGuaranteeExpirationDate != null
                    && tbGuaranteeSubmitTime.Value <= zbGuaranteeExpirationDate.Value)
                {
                    returnData.Add(new CheckAndVerifyFileInfo
                    {
                        CheckContent = "投标文件有效期",
                        CheckResult = "错误",
                        ErrorInfo = "投标文件有效期<投标文件递交截止时间及开标时间",
                        Idx = (returnData.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "$tb.guaranteeExpirationDate"
                    });
                }
                #endregion


                #region --  增加  投标人技术咨询服务人员/商务咨询服务人员/技术保障服务人员参评情况自定义校验
                // 技术咨询服务人员
                if (CurrentProjectInfo.TechArticlesListSwb.Where(x => x.Title == "技术咨询服务人员")
                        .Select(x => x.PfysMaxSocre)
                        .ToArray()
                        .Where(x => !string.IsNullOrEmpty(x))
                        .Select(x => decimal.Parse(x))
                        .Sum() > 50)
                {
                    returnData.Add(new CheckAndVerifyFileInfo
                    {
                        CheckContent = "人员参评情况",
                        CheckResult = "不完整",
                        ErrorInfo = "投标人技术咨询服务人员/商务咨询服务人员/技术保障服务人员超过50人",
                        Idx = (returnData.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Hidden,
                        WordFieldName = "$tb.tbszPersonNum"
                    });
                    isPass = false;
                }

                // Same sum over PfysMinSocre; a negative total adds the same row and fails the
                // check.
                if (CurrentProjectInfo.TechArticlesListSwb.Where(x => x.Title == "技术咨询服务人员")
                        .Select(x => x.PfysMinSocre)
                        .ToArray()
                        .Where(x => !string.IsNullOrEmpty(x))
                        .Select(x => decimal.Parse(x))
                        .Sum() < 0)
                {
                    returnData.Add(new CheckAndVerifyFileInfo
                    {
                        CheckContent = "人员参评情况",
                        CheckResult = "不完整",
                        ErrorInfo = "投标人技术咨询服务人员/商务咨询服务人员/技术保障服务人员超过50人",
                        Idx = (returnData.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Hidden,
                        WordFieldName = "$tb.tbszPersonNum"
                    });
                    isPass = false;
                }
                #endregion

                #region -------------------- 校验  附件5   表1  --------------------
                // GenerateFileBegin uses the negation of this same version test to decide whether
                // 企业职务证书扫描件 files go into 人员资质.
                if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "17.9.1", true))
                {
                    if (CurrentProjectInfo.AttachmentFileInfoList != null)
                    {
                        // One or more attachments of this type add a single row. It has no
                        // WordFieldName, so the visibility loop below sets its location to Hidden.
                        var flag =
                            CurrentProjectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.企业职务证书扫描件);
                        if (flag)
                        {
                            returnData.Add(new CheckAndVerifyFileInfo
                            {
                                CheckContent = "附件尚未扫描",
                                CheckResult = "不完整",
                                ErrorInfo = "类型为[企业职务证书扫描件]的附件尚未扫描",
                                Idx = (returnData.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Collapsed
                            });
                            isPass = false;
                        }
                    }
                }
                #endregion
                #region 校验  ebd文件

                if (isCheckBuildFile)
                {
                    if (!returnData.Any(x => x.CheckResult == "不完整"))
                    {
                        // Runs only when no row so far is "不完整"; the step builds a real package
                        // to verify, which costs time and disk.
                        var viewmodel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var oldPath = viewmodel.SavePath;
                        // The shared GenerateViewModel is pointed at a throwaway temp path so
                        // GenerateFileBegin packs there instead of the user's chosen file; oldPath
                        // is restored afterwards, also when GenerateFileBegin or FileVerify
                        // throws.
                        viewmodel.SavePath = Path.GetTempPath() + Guid.NewGuid() + ".xclx";
                        try
                        {
                        var tempInfo = "";
                        // GenerateFileBegin needs the 投标拟参考.XCLX generated above, otherwise it
                        // returns early without building the temp package.
                        GenerateFileBegin(false, ref tempInfo);
                        var ckeFile = new CheckEbidFile();
                        // Each run unpacks into its own GUID-named temp folder.
                        ckeFile.Initialize(viewmodel.SavePath, 4, Path.GetTempPath() + Guid.NewGuid());
                        ckeFile.FileVerify();
                        if (!string.IsNullOrEmpty(ckeFile.ErrMsg))
                        {
                            // GenEbidFileErrorInfo turns ErrMsg into rows in returnData, given
                            // these two section names.
                            this.GenEbidFileErrorInfo(CurrentProjectInfo
                                , returnData
                                , ckeFile.ErrMsg
                                , new[] { "商务部分", "招标文件加密锁序列号" });
                            isPass = false;
                        }

                        // The temp package is removed only on this path; the unpack folder given to
                        // Initialize is not deleted here.
                        File.Delete(viewmodel.SavePath);
                        }
                        finally
                        {
                            viewmodel.SavePath = oldPath;
                        }
                    }
                }
                #endregion

                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;

                // Collects the comma-separated ContainwordFieldName values and every BookMark. The
                // AddRange can add duplicates, which do not affect the Contains checks below.
                var canNotEditBookmarkList =
                    CurrentProjectInfo.WordTemplateConfigList
                        .Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName))
                        .SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();

                canNotEditBookmarkList.AddRange(
                    CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // Overrides each row's visibility, including values set when the rows were added.
                // A row with no field is Hidden. A listed field is Visible. Otherwise the field is
                // mapped through Env_Jalnolix.GetLocationFieldCode and is Visible only if the
                // mapped code is listed.
                foreach (var info in returnData)
                {
                    if (string.IsNullOrEmpty(info.WordFieldName))
                    {
                        info.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else if (canNotEditBookmarkList.Contains(info.WordFieldName))
                    {
                        info.IsVisibilityLocation = Visibility.Visible;
                    }
                    else
                    {
                        // The mapped code replaces WordFieldName on the row itself, so later
                        // readers see the mapped value.
                        info.WordFieldName = Env_Jalnolix.GetLocationFieldCode(info.WordFieldName);
                        if (string.IsNullOrEmpty(info.WordFieldName))
                        {
                            info.IsVisibilityLocation = Visibility.Hidden;
                        }
                        else
                        {
                            if (canNotEditBookmarkList.Contains(info.WordFieldName))
                            {
                                info.IsVisibilityLocation = Visibility.Visible;
                            }
                            else
                            {
                                info.IsVisibilityLocation = Visibility.Hidden;
                            }
                        }
                    }
                }

                #endregion
                return returnData;
            }
            catch (Exception ex)
            {
                // SavePath needs no restoring here; the finally around the package step already
                // restored it.
                LogHelper.WriteLog("投标文件生成异常:" + ex);
                isPass = false;
                var returnData =
                    new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                returnData.Add(new CheckAndVerifyFileInfo
                {
                    Idx = "1",
                    CheckContent = "投标文件生成异常",
                    CheckResult = "不完整",
                    ErrorInfo = ex.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });
                return returnData;
            }
            
        }

        /// <summary>
        /// When the archive file is missing, it returns at once with genInfo unchanged. Otherwise
        /// genInfo is replaced with an MD5 line, and a SHA-1 and hardware line is appended if
        /// zipping succeeds. If zipping fails, genInfo keeps only the MD5 line.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg,ref string genInfo)
        {
            GenerateViewModel vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            var errInfo = "";

            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory +
                             @"Data\TenderFileArchives\" + vm.CurrentProjectInfo.ProjectID + @"\投标拟参考.XCLX"))
            {
                // The message is shown only when isShowMsg is set; the check step calls with
                // false.
                errInfo = "请先点击【步骤一：本地校验】进行校验";
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error(errInfo);
                }
                return;
            }

            #region 压缩文件路径

            string ymlsUnPackPath = AppDomain.CurrentDomain.BaseDirectory + @"Data\TenderFileArchives\" +
                                        vm.CurrentProjectInfo.ProjectID;
            string ZipPackage = "回执文件";

            #endregion

            #region 创建压缩目录

            string ZipFilePath = ymlsUnPackPath + @"\" + ZipPackage;
            if (Directory.Exists(ZipFilePath))
            {
                // Deleting and recreating 回执文件 drops everything left by a previous run. The
                // subfolder deletes that follow therefore find nothing.
                Directory.Delete(ZipFilePath, true);
            }

            Directory.CreateDirectory(ZipFilePath);

            #endregion

            #region 创建压缩投标书目录

            string bidZipFilePath = ZipFilePath + @"\投标文件";
            if (Directory.Exists(bidZipFilePath))
            {
                Directory.Delete(bidZipFilePath, true);
            }

            Directory.CreateDirectory(bidZipFilePath);

            #endregion

            #region 创建其他文件压缩目录

            string otherZipFilePath = ZipFilePath + @"\其他文件";
            if (Directory.Exists(otherZipFilePath))
            {
                Directory.Delete(otherZipFilePath, true);
            }

            Directory.CreateDirectory(otherZipFilePath);

            // 回执文件扫描件 is not created here. It appears only when a 数字安全证书 attachment with a file on
            // disk is copied, as does 人员资质 below.
            string hashZipFilePath = ZipFilePath + @"\回执文件扫描件";
            if (Directory.Exists(hashZipFilePath))
            {
                Directory.Delete(hashZipFilePath, true);
            }

            #endregion

            var tradeID = vm.CurrentProjectInfo.ProjectCode;

            foreach (var kv in ZipTenderFileListHast)
            {
                // The target name is ProjectCode plus the dictionary value; for ProjectCode "P1"
                // the file is 投标文件\P1投标文件.XCLX.
                File.Copy(ymlsUnPackPath + @"\" + kv.Key, bidZipFilePath + @"\" + tradeID + kv.Value, true);

                if (kv.Key == "投标拟参考.XCLX")
                {
                    var filePath = bidZipFilePath + @"\" + tradeID + kv.Value;
                    // The MD5 is taken from the copy, and the same file is then parsed as XML to
                    // read attributes from its root element.
                    string strMD5 = FileEncryptTool.GetMD5(filePath);
                    //读取项目配置 获取标题名称
                    XElement content = XElement.Load(filePath);

                    // string.Format replaces genInfo rather than appending to it.
                    genInfo = string.Format("投标文件Hash:{0}  项目名称:{1}  标段(包)名称:{2}  招标编号:{3}  包组号：{4}",
                        strMD5,
                        XmlHelper.GetXmlAttributeValue(content, "Name"),
                        XmlHelper.GetXmlAttributeValue(content, "PackageName"),
                        XmlHelper.GetXmlAttributeValue(content, "ZbCode"),
                        XmlHelper.GetXmlAttributeValue(content, "Character09"));
                }
            }

            string relevantDataListZipFilePath = ZipFilePath + @"\相关资料";
            if (Directory.Exists(relevantDataListZipFilePath))
            {
                Directory.Delete(relevantDataListZipFilePath, true);
            }

            Directory.CreateDirectory(relevantDataListZipFilePath);

            #region 企业附件

            string projectCodeAttacheDir = vm.CurrentProjectInfo.AttachmentDir;

            string qualificationZipFilePath = ZipFilePath + @"\人员资质";
            if (Directory.Exists(qualificationZipFilePath))
            {
                Directory.Delete(qualificationZipFilePath, true);
            }

            var attachmentList = vm.CurrentProjectInfo.AttachmentFileInfoList;
            // Attachments whose file is not on disk are skipped without any message.
            foreach (var attach in attachmentList.ToList())
            {
                var tempUrl = projectCodeAttacheDir + attach.RelativePath;
                if (File.Exists(tempUrl))
                {
                    if (attach.FileType == AttachmentType.数字安全证书)
                    {
                        #region  回执文件归类并拷贝到指定目录

                        if (!Directory.Exists(hashZipFilePath))
                        {
                            Directory.CreateDirectory(hashZipFilePath);
                        }

                        // Digital certificate files keep their own name and format.
                        File.Copy(tempUrl,
                            hashZipFilePath + @"\" + attach.FileName + "." + attach.FileFormat,
                            true);

                        #endregion
                    }
                    else if (attach.FileType == AttachmentType.施工总承包企业资质证书)
                    {
                        #region  相关资料附件归类并拷贝到指定目录

                        // Every attachment of this type is copied to the same fixed name, so the
                        // last one copied is the one packed.
                        File.Copy(tempUrl,
                            relevantDataListZipFilePath + @"\" + tradeID + "企业资质证书扫描件.jpg", true);

                        #endregion
                    }
                    else if (attach.FileType == AttachmentType.企业职务证书扫描件)
                    {
                        // Negation of the version test in the check step: when that test is true,
                        // these scans are not packed.
                        if (!FormatHelper.SortIdxCompare(vm.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "17.9.1", true))
                        {
                            #region  人员资质归类并拷贝到指定目录

                            if (!Directory.Exists(qualificationZipFilePath))
                            {
                                Directory.CreateDirectory(qualificationZipFilePath);
                            }

                            File.Copy(tempUrl,
                                qualificationZipFilePath + @"\" + tradeID + "企业职务证书扫描件.jpg", true);

                            #endregion
                        }
                    }
                    else
                    {
                        #region  未知类型附件

                        // Any other type goes to 其他文件 under its own name and format.
                        File.Copy(tempUrl,
                            otherZipFilePath + @"\" + attach.FileName + "." + attach.FileFormat,
                            true);

                        #endregion
                    }
                }
            }

            #endregion

            var newPath = ymlsUnPackPath + @"\project_";
            if (!Directory.Exists(newPath))
                Directory.CreateDirectory(newPath);

            // The zip is staged under project_ with a timestamp name and SavePath's extension. A
            // SavePath ending ".xclx" gives, for example, 20240101120000.xclx.
            var newFileName = newPath + @"\" + DateTime.Now.ToString("yyyyMMddHHmmss") +
                              vm.SavePath.Substring(vm.SavePath.LastIndexOf('.'));
            try
            {
                #region 打包成压缩文件

                ZipHelper.ZipFiles(ZipFilePath, newFileName, false, true);
                // Copied with overwrite to SavePath, and the staged zip is then removed.
                File.Copy(newFileName, vm.SavePath, true);
                File.Delete(newFileName);

                #endregion

                // The working folders are removed only after a successful zip; on an exception
                // they stay on disk.
                Directory.Delete(ZipFilePath, true);
                Directory.Delete(ymlsUnPackPath + @"\project_", true);

                // This SHA-1 is taken from the final file at SavePath, while the MD5 above came
                // from the XCLX inside the package.
                var s = Ciac.EbidFile.Helper.FileHelper.SHA1File(vm.SavePath);

                genInfo = genInfo + string.Format("\n文件Hash:{0}\n投标客户端Mac:{1}\n硬盘序列号:{2}", s,
                             string.Join(" ", HardwareHelper.GetAllMacInfo()),
                             string.Join(" ", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, and the success message below is not shown.
                if (isShowMsg)
                {
                    vm.MessageBoxService.Info(@"文件未生成成功！请重试，如多次失败请联系技术人员！" + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            #region MessageBox
            // Shown only for interactive calls; the check step's call passes false.
            if (isShowMsg)
            {
            vm.MessageBoxService.Info(@"投标文件封装成功！");
            }
            #endregion
        }

    }
}
