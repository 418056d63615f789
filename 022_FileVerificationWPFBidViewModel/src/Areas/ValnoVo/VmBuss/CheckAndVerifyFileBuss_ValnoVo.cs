/*
 * Checks a bid project and packs it into the bid archive. GetCheckAndVerifyFileInfoInfoList copies
 * parameter.xml from the cached template into the project's BaseDir. It then runs the manager's
 * generation and checks and adds its own seal, import and section-code items. When nothing has
 * failed, it makes a trial build. For that build it points the shared GenerateViewModel.SavePath
 * at a temp file, calls GenerateFileBegin, verifies the result and restores the path.
 * GenerateFileBegin needs that parameter.xml in BaseDir, so the check must run before a real
 * export.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.ValnoVo;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo.VmBuss
{
    /// <summary>
    /// Overrides the check and generate steps of CheckVmBussBase for this area; both overrides
    /// share the ZipBidderFileListHast map.
    /// </summary>
    public class CheckAndVerifyFileBuss_ValnoVo : CheckVmBussBase
    {
        /// <summary>
        /// Maps a file name read from the project's BaseDir to its path inside the archive,
        /// relative to a folder named after the project code; GenerateFileBegin copies every entry,
        /// so each key must exist in BaseDir.
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;
        public CheckAndVerifyFileBuss_ValnoVo(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add("parameter.xml", @"\程序数据\parameter.xml");
            ZipBidderFileListHast.Add("CheckResult.json", @"\resources\CheckResult.json");
        }

        /// <summary>
        /// Returns the rows shown to the user and sets isPass false when any step fails. It returns
        /// null when generation fails. When anything throws, it returns a single failed row instead
        /// of propagating the exception.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                string auditingFileName = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "auditingFile");
                // The template cache folder is keyed by template file name followed by the
                // auditingFile attribute; when it is absent the template is unzipped, and the
                // returned folder is used instead.
                var tempWordPath = AppDomain.CurrentDomain.BaseDirectory + @"\TemplateCache\" + CurrentProjectInfo.TemplateFileName + auditingFileName + "\\";
                if (!Directory.Exists(tempWordPath))
                {
                    tempWordPath = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, auditingFileName);
                }
                string tarpath = CurrentProjectInfo.BaseDir;
                string xmlPath = tarpath + "parameter.xml";
                // BaseDir is concatenated without a separator, so it must already end with one;
                // the copy overwrites any earlier parameter.xml, which GenerateFileBegin later
                // requires.
                File.Copy(tempWordPath + "parameter.xml", xmlPath, true);
                // Saved here and written back before returning, so the caller sees the flag as it
                // was on entry whatever the steps in between do to it.
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;

                string tips = null;
                // When generation fails, the user sees tips and the caller gets null rather than a
                // list, so callers must check for null.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref tips, CurrentProjectInfo.TemplateFileType,
                   CurrentProjectInfo, xmlPath, CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList,
                   CurrentProjectInfo.TableValidateList, null, null, tempWordPath))
                {
                    this.MessageBoxService.Warning("核查文件不通过，异常信息：" + tips);
                    isPass = false;
                    return null;
                }
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                var list = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                var CheckAndVerifyFileInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                isPass = true;
                // Starts as pass only if no row from the manager carries the failed result text.
                isPass = isPass && list.All(x => x.CheckResult != "不通过");
                CheckAndVerifyFileInfoList.AddRange(list);
                //检查工程编号
                string projectNumber = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == "a_SgxkzbhLabel").Select(x => x.Value).FirstOrDefault();
                //检查项目编号
                string projectCode = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == "a_ProjectCodeLabel").Select(x => x.Value).FirstOrDefault();
                //检查施工单位公章表
                ProjectTable projectTable = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == "施工单位盖章函");
                // Only rows whose seal status cell holds the exact mismatch message are compared;
                // other rows and a missing table add nothing.
                if (projectTable != null && projectTable.TabRows != null)
                {
                    foreach (var item in projectTable.TabRows)
                    {
                        if (item.TabRows.Values.Any(x => x.Name == "是否盖章" && x.Value == "投标文件中【施工许可证编号】与工程介绍里的【施工许可证编号】缺失或者不一致."))
                        {
                            var ProjectSpecializedInfo = item.TabRows.Values.FirstOrDefault(x => x.Name == "施工许可证编号");
                            if (ProjectSpecializedInfo != null)
                            {
                                // Null is treated as empty and both sides are trimmed, so " 123 "
                                // matches "123", and a null cell matches a missing project value.
                                if ((ProjectSpecializedInfo.Value ?? "").Trim() != (projectNumber ?? "").Trim())
                                {
                                    // Idx is computed before Add, so appended rows keep numbering
                                    // on from the list's current length, e.g. the 8th row gets
                                    // "8".
                                    CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                                    {
                                        Idx = (CheckAndVerifyFileInfoList.Count + 1).ToString(),
                                        CheckContent = "投标文件中【施工许可证编号】与工程介绍里的【施工许可证编号】缺失或者不一致.",
                                        CheckResult = "不通过",
                                        ErrorInfo = "请检查封面、企业简介表章节、投标函公章表的施工许可证编号是否一致",
                                        WordFieldName = "投标文件中【施工许可证编号】缺失或者不一致."
                                    });
                                    isPass = false;
                                }

                            }
                            // Same comparison as above, but for the row's project code cell
                            // against the a_ProjectCodeLabel value.
                            var ProjectSpecializedInfo1 = item.TabRows.Values.FirstOrDefault(x => x.Name == "工程编号");
                            if (ProjectSpecializedInfo1 != null)
                            {
                                if ((ProjectSpecializedInfo1.Value ?? "").Trim() != (projectCode ?? "").Trim())
                                {
                                    CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                                    {
                                        Idx = (CheckAndVerifyFileInfoList.Count + 1).ToString(),
                                        CheckContent = "投标文件中【施工许可证编号】与工程介绍里的【施工许可证编号】缺失或者不一致.",
                                        CheckResult = "不通过",
                                        ErrorInfo = "请检查封面、企业简介表章节、投标函公章表的工程编号是否一致",
                                        WordFieldName = "投标文件中【工程编号】缺失或者不一致."
                                    });
                                    isPass = false;
                                }
                            }
                        }
                    }
                }

                //必须导入的文件未导入提示
                var filterWordTemplateConfigList = CurrentProjectInfo.WordTemplateConfigList.Where(t => (t.IsMustImport == true && t.IsImported != true) || (t.IsImportBillFxzb == true && t.IsImportBillFxzbed != true)).ToList();
                if (filterWordTemplateConfigList != null && filterWordTemplateConfigList.Count > 0)
                {
                    // Any selected template fails the check, yet only those with IsImported not
                    // true get a row, so a template failing only the bill condition clears isPass
                    // without a row.
                    isPass = false;
                    foreach (var item in filterWordTemplateConfigList)
                    {
                        if (item.IsImported != true)
                        {
                            // The location key is built as "Idx.ParentIdx" of the template, e.g.
                            // "3.1"; the visibility pass below decides whether it stays locatable.
                            CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                CheckContent = item.Name,
                                CheckResult = "不通过",
                                ErrorInfo = "请导入定制的xml文件",
                                Idx = (CheckAndVerifyFileInfoList.Count + 1).ToString(),
                                WordFieldName = item.Idx + "." + item.ParentIdx,
                                IsVisibilityLocation = System.Windows.Visibility.Visible
                            });
                        }
                    }
                }
                //检查标段编号和投标函公章
                if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "auditingFile"), "施工版清标系统-预初审", true))
                {
                    // Runs only for the pre-review configuration and only when a field for the
                    // section code exists.
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "施工置业标段编号"))
                    {
                        string ProjectCodeLabel = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "施工置业标段编号").Select(x => x.Value).FirstOrDefault();
                        // tbh is true when any row of the scanned bid letter table has its
                        // completeness cell set to "空".
                        bool tbh = CurrentProjectInfo.ProjectTableList.Any(x => x.Id == "投标函扫描件（电子签名添加）" && x.TabRows != null
                            && x.TabRows.Any(y => y.TabRows.Any(z => z.Value.Name == "是否完整" && z.Value.Value == "空")));

                        // A failing row appears when the scan is incomplete but the section code
                        // is filled, or when the scan is complete but the code is "空"; these rows
                        // leave isPass untouched but still block the trial build below.
                        if (tbh && ProjectCodeLabel != "空")
                        {
                            CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                CheckContent = "无完整纸质投标函扫描件，需要添加标段编号",
                                WordFieldName = "施工置业标段编号",
                                CheckResult = "不通过",
                                ErrorInfo = "正文缺少标段编号",
                                Idx = (CheckAndVerifyFileInfoList.Count + 1).ToString(),
                                IsVisibilityLocation = System.Windows.Visibility.Visible
                            });
                        }
                        else if (!tbh && ProjectCodeLabel == "空")
                        {
                            CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                CheckContent = "无完整纸质投标函扫描件，需要添加标段编号",
                                WordFieldName = "施工置业标段编号",
                                CheckResult = "不通过",
                                ErrorInfo = "正文添加了标段编号",
                                Idx = (CheckAndVerifyFileInfoList.Count + 1).ToString(),
                                IsVisibilityLocation = System.Windows.Visibility.Visible
                            });
                        }
                    }
                }
                if (isCheckBuildFile)
                {
                    // The trial build runs only when no row failed so far, so errors from packing
                    // never hide earlier check results.
                    if (!CheckAndVerifyFileInfoList.Any(x => x.CheckResult == "不通过"))
                    {
                        var GenerateVm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        string saveParh = GenerateVm.SavePath;
                        // The shared view model's path is swapped to a unique temp file so
                        // GenerateFileBegin writes there instead of the user's chosen location.
                        GenerateVm.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".ebsp";
                        try
                        {
                        string genInfo = "";
                        // Called with isShowMsg false so no dialogs appear; any early return
                        // inside leaves genInfo as the empty string set here.
                        GenerateFileBegin(false, ref genInfo);
                        var checkEbidFile = new CheckEbidFile();
                        checkEbidFile.Initialize(GenerateVm.SavePath, 4, Path.GetTempPath() + Guid.NewGuid().ToString());
                        checkEbidFile.FileVerify();
                        // A non-empty ErrMsg from verifying the trial archive is turned into rows
                        // and fails the whole check.
                        if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                        {
                            GenEbidFileErrorInfo(CurrentProjectInfo, CheckAndVerifyFileInfoList, checkEbidFile.ErrMsg, new string[] { "文件" });
                            isPass = false;
                        }
                        // The trial archive is removed, so only the user's real output remains.
                        File.Delete(GenerateVm.SavePath);
                        }
                        finally
                        {
                            // Restored even when packing or verification throws, so the user's
                            // save path is never left pointing at the temp file.
                            GenerateVm.SavePath = saveParh;
                        }
                    }
                }
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                // Collects every locatable name: each comma-separated entry of
                // ContainwordFieldName plus every template BookMark.
                var arr = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                arr.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                foreach (var doc in CheckAndVerifyFileInfoList)
                {
                    // Rows without a field name cannot be located and are hidden.
                    if (string.IsNullOrEmpty(doc.WordFieldName))
                    {
                        doc.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                        continue;
                    }
                    // A name found directly is kept as is and shown.
                    if (arr.Contains(doc.WordFieldName))
                    {
                        doc.IsVisibilityLocation = System.Windows.Visibility.Visible;
                        continue;
                    }
                    // Otherwise the name is replaced by its mapped code; the row is shown only if
                    // that code is non-empty and locatable, so this pass can hide rows that were
                    // marked Visible when added.
                    doc.WordFieldName = Env_ValnoVo.GetLocationFieldCode(doc.WordFieldName);
                    if (!string.IsNullOrEmpty(doc.WordFieldName))
                    {
                        if (arr.Contains(doc.WordFieldName))
                        {
                            doc.IsVisibilityLocation = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            doc.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                        }
                    }
                    else
                    {
                        doc.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                    }
                }
                return CheckAndVerifyFileInfoList;
            }
            catch (Exception ex)
            {
                // The log gets the full exception text, while the returned row shows the inner
                // message when there is one, else the outer message.
                LogHelper.WriteLog("GetCheckAndVerifyFileInfoInfoList:" + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> CheckAndVerifyFileInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                {
                    Idx = "标段介绍",
                    CheckContent = "标段基本信息",
                    CheckResult = "不通过",
                    ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                    IsVisibilityLocation = System.Windows.Visibility.Hidden
                });
                return CheckAndVerifyFileInfoList;
            }
        }

        /// <summary>
        /// Packs the current project into the file at the view model's SavePath and fills genInfo
        /// with MD5, parameter.xml attributes, the archive's SHA1 and machine identifiers. When
        /// isShowMsg is false, every failure returns silently.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var generateVM = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            // Without a GenerateViewModel nothing is packed and genInfo is left unchanged.
            if (generateVM != null)
            {
                string savePath = generateVM.SavePath;
                string tips = string.Empty;
                string currentPath = AppDomain.CurrentDomain.BaseDirectory + @"\BidFile\" + generateVM.CurrentProjectInfo.ProjectID;
                // Without the parameter.xml the check generated in the project folder nothing is
                // packed.
                if (!File.Exists(generateVM.CurrentProjectInfo.BaseDir + "parameter.xml"))
                {
                    tips = "xml文件不存在！";
                    if (isShowMsg)
                    {
                        generateVM.MessageBoxService.Error(tips);
                    }
                    return;
                }
                // The staging folder is deleted and recreated, so files from an earlier run never
                // enter the archive.
                string tempFileDir = "供应商证明文件";
                string folderPath = currentPath + "\\" + tempFileDir;
                if (Directory.Exists(folderPath))
                {
                    Directory.Delete(folderPath, true);
                }
                Directory.CreateDirectory(folderPath);

                //临时文件夹
                string OtherFileTempDir = folderPath + @"\程序数据";
                if (Directory.Exists(OtherFileTempDir))
                {
                    Directory.Delete(OtherFileTempDir, true);
                }
                Directory.CreateDirectory(OtherFileTempDir);

                //虚拟附件临时文件夹
                string AttachmentFileTempDir = folderPath + @"\虚拟附件";
                if (Directory.Exists(AttachmentFileTempDir))
                {
                    Directory.Delete(AttachmentFileTempDir, true);
                }
                Directory.CreateDirectory(AttachmentFileTempDir);
                //复制虚拟附件
                var attList = generateVM.CurrentProjectInfo.AttachmentFileInfoList.ToList();
                string attDir = generateVM.CurrentProjectInfo.AttachmentDir;
                foreach (var att in attList)
                {
                    var sourcePath = attDir + att.RelativePath;
                    if (!File.Exists(sourcePath))
                    {
                        if (isShowMsg)
                        {
                            generateVM.MessageBoxService.Warning("虚拟附件：" + att.FileName + " 尚未导入");
                        }
                        return;
                    }
                    else
                    {
                        File.Copy(sourcePath, AttachmentFileTempDir + "\\" + att.FileName + "." + att.FileFormat, true);
                    }
                }

                string PorjectCode = generateVM.CurrentProjectInfo.ProjectCode;
                foreach (var item in ZipBidderFileListHast)
                {
                    // With ProjectCode "P1", parameter.xml lands at
                    // "供应商证明文件\程序数据\P1\程序数据\parameter.xml"; that folder is created first.
                    Directory.CreateDirectory(Path.GetDirectoryName(OtherFileTempDir + "\\" + PorjectCode + item.Value));
                    // A missing key file in BaseDir throws here; the exception is not caught in
                    // this method, so it reaches the caller.
                    File.Copy(generateVM.CurrentProjectInfo.BaseDir + item.Key, OtherFileTempDir + "\\" + PorjectCode + item.Value, true);
                    if (item.Key == "parameter.xml")
                    {
                        var md5Path = OtherFileTempDir + "\\" + PorjectCode + item.Value;
                        // The MD5 is taken from the copy placed in the staging folder, and genInfo
                        // is overwritten with these values rather than appended to.
                        string md5 = FileEncryptTool.GetMD5(md5Path);
                        var xml = XElement.Load(md5Path);
                        string categoryCode = XmlHelper.GetXmlAttributeValue(xml, "categoryCode");
                        string documentType = XmlHelper.GetXmlAttributeValue(xml, "documentType");
                        string professionalType = XmlHelper.GetXmlAttributeValue(xml, "professionalType");
                        string sectionName = XmlHelper.GetXmlAttributeValue(xml, "sectionName");
                        genInfo = string.Format(@"&<parameter.xml_MD5>【{0}】&<标段代码>【{1}】&<文件类型>【{2}】&<文件代码>【{3}】&<施工操作版本>【{4}】", md5, categoryCode, documentType, professionalType, sectionName);
                    }
                }


                string desktopPath = currentPath + @"\供应商电子证照";
                if (!Directory.Exists(desktopPath))
                {
                    Directory.CreateDirectory(desktopPath);
                }
                // The timestamped zip keeps SavePath's extension, e.g. "a.ebsp" yields ".ebsp".
                int lastIndex = savePath.LastIndexOf('.');
                desktopPath = desktopPath + "\\" + DateTime.Now.ToString("yyyy年MM月dd日hh时mm分ss秒") + savePath.Substring(lastIndex);
                try
                {
                    // The zip is written first to the intermediate folder and then copied to
                    // savePath. After that, the intermediate file and both working folders are
                    // removed.
                    ZipHelper.ZipFiles(folderPath, desktopPath, false, true);
                    File.Copy(desktopPath, savePath, true);
                    File.Delete(desktopPath);
                    Directory.Delete(folderPath, true);
                    Directory.Delete(currentPath + @"\供应商电子证照", true);
                    // SHA1 is taken from SavePath, read again from the view model, and appended to
                    // genInfo along with all MAC and disk identifiers joined by "、".
                    string genSha1 = Ciac.EbidFile.Helper.FileHelper.SHA1File(generateVM.SavePath);
                    genInfo = genInfo + string.Format(@"&<电子投标文件SHA1_MD5>【{0}】&<本机Mac码>【{1}】&<本机硬盘码>【{2}】", genSha1, string.Join("、", HardwareHelper.GetAllMacInfo()), string.Join("、", HardwareHelper.GetAllDiskDriveInfo()));
                }
                catch (Exception e)
                {
                    // Any failure while zipping, copying or hashing ends packing; genInfo then
                    // lacks the SHA1 part.
                    if (isShowMsg)
                    {
                        generateVM.MessageBoxService.Error("导出投标文件失败:" + e.Message);
                    }
                    return;
                }
                // The success message is shown only after every step in the try block has
                // completed.
                if (isShowMsg)
                {
                    generateVM.MessageBoxService.Info("导出投标文件成功");
                }
            }
        }
    }
}
