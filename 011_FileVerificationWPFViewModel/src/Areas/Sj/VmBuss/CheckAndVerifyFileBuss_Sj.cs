/*
 * Runs the Sj-area check on a bid project and packages the checked technical XML, with its
 * attachments, into an output file. GetCheckAndVerifyFileInfoInfoList copies the template's
 * 技术标/全文.xml to oldProjectZips\ProjectID\Technicalfile.xml and has CheckAndVerifyFileManager
 * generate from it. It then collects the manager's check results and adds its own Group,
 * scoring-template and score-range checks. If requested and nothing has failed, it builds a trial
 * file through GenerateFileBegin and verifies it with CheckEbidFile. GenerateFileBegin refuses to
 * run until that Technicalfile.xml exists, then stages, zips and copies the package to
 * GenerateViewModel.SavePath. Both methods share the per-project oldProjectZips folder and that
 * SavePath.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sj;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Sj.VmBuss
{
    /// <summary>
    /// Sj-area check logic on top of CheckVmBussBase; the base's MessageBoxService reports
    /// generation failures.
    /// </summary>
    public class CheckAndVerifyFileBuss_Sj : CheckVmBussBase
    {
        /// <summary>
        /// Public and mutable. GenerateFileBegin copies every entry, but reads the MD5 and header
        /// attributes only for the "Technicalfile.xml" key.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;
        public CheckAndVerifyFileBuss_Sj(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            ZipTenderFileListHast = new Dictionary<string, string>();
            // Each key is a path relative to the project's oldProjectZips folder: the file the check
            // generates from the template's 技术标/全文.xml. Each value is appended to ProjectCode to
            // name the packaged copy, e.g. code "P01" gives "P01Technicalfile.xml".
            ZipTenderFileListHast.Add("Technicalfile.xml", "Technicalfile" + ".xml");
        }
        /// <summary>
        /// Returns null with isPass false when generation fails. Any exception instead yields a
        /// one-entry list holding the exception message. isCheckBuildFile switches the trial build
        /// and verification on or off.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                var XmlTemplateFileName = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "XmlTemplateFileName");
                // The trailing backslash is required because "技术标/全文.xml" is appended to this path
                // directly below.
                var wordfilepath = AppDomain.CurrentDomain.BaseDirectory + @"\ZbTemplateFile\" + CurrentProjectInfo.TemplateFileName + XmlTemplateFileName + "\\";
                //判断该目录是否存在  不存在是以前打开的标书文件
                if (!Directory.Exists(wordfilepath))
                {
                    // If that folder is missing, the template is unzipped and the folder it is unzipped
                    // to is used.
                    wordfilepath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, XmlTemplateFileName) + "\\";
                }
                var doZipTenderFilepath = System.AppDomain.CurrentDomain.BaseDirectory + @"oldProjectZips\\" + CurrentProjectInfo.ProjectID;
                Directory.CreateDirectory(doZipTenderFilepath);
                // Overwrite is on, so each new check replaces the Technicalfile.xml copied by an
                // earlier run.
                File.Copy(wordfilepath + "技术标/全文.xml", doZipTenderFilepath + "\\Technicalfile.xml", true);
                // The flag is saved here and written back after the trial build on the normal
                // path, so it leaves with the value it came in with. The catch block does not
                // restore it.
                var currentProNum = CurrentProjectInfo.IsNeedUpdateWord;
                string msg = null;
                // GetGenerateFile reports its reason through msg, which is shown after the warning
                // text when it returns false.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref msg, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo,
               doZipTenderFilepath + "\\Technicalfile.xml", CurrentProjectInfo.XElementConfig,
               CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList,
               null, null, wordfilepath))
                {
                    MessageBoxService.Warning("生成报文失败!" + msg);
                    isPass = false;
                    return null;
                }

                // From here isPass can only be lowered, by a failing entry or by the trial file's
                // verification.
                isPass = true;

                CurrentProjectInfo.GetHideOrDiabledTableIds();
                var result = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType,
                    CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                // The Group and scoring-template checks run only when SortIdxCompare accepts the
                // current update version against the name of ProjectOpenType.Tender.
                if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, ProjectOpenType.Tender.ToString(), false))
                {
                    // The Any test matches the plain field name "Group", while the lookup below
                    // matches the quoted form “[Group]”. The entry is added only when a plain
                    // Group value other than 省直 exists and the quoted field is non-empty.
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "Group" && x.Value != "省直"))
                    {
                        var proInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == string.Format("\u201c[{0}]\u201d", "Group"));
                        if (proInfo != null && proInfo.Value != "")
                        {
                            // Idx is computed before Add, so with five entries already present the
                            // new one gets "6".
                            result.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (result.Count + 1).ToString(),
                                CheckContent = "【Group】填写错误",
                                CheckResult = "否",
                                WordFieldName = string.Format("\u201c[{0}]\u201d", "Group"),
                                ErrorInfo = "目前评分标准A方案",
                                IsVisibilityLocation = Visibility.Visible
                            });
                        }
                    }
                    // Fires when the quoted “[Group]” field holds exactly "B".
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == string.Format("\u201c[{0}]\u201d", "Group") && x.Value == "B"))
                    {
                        var proInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == string.Format("\u201c[{0}]\u201d", "Group"));
                        if (proInfo != null && proInfo.Value != "")
                        {
                            result.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (result.Count + 1).ToString(),
                                CheckContent = "【Group】填写错误",
                                CheckResult = "否",
                                WordFieldName = string.Format("\u201c[{0}]\u201d", "Group"),
                                ErrorInfo = "目前评分标准为B方案",
                                IsVisibilityLocation = Visibility.Visible
                            });
                        }
                    }
                    // Scans the table with Code "0" and collects every pid containing "/B2-1-". A
                    // row is skipped only when psy is non-blank and not "B2类". For example, psy
                    // "A" is skipped, while an empty psy or "B2类" is listed.
                    var table = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "0");
                    if (table != null&&table.TabRows!=null&&table.TabRows.Count>0)
                    {
                        var ids = new List<string>();
                        foreach (var item in table.TabRows)
                        {
                            if (item.TabRows["pid"] != null)
                            {
                                if (item.TabRows["pid"].Value.Contains("/B2-1-"))
                                {
                                    if (!string.IsNullOrWhiteSpace(item.TabRows["psy"]?.Value)) 
                                    {
                                        if (item.TabRows["psy"]?.Value != "B2类")
                                        {
                                            continue;
                                        }
                                    }
                                    ids.Add(item.TabRows["pid"].Value);
                                }
                            }
                        }
                        // All collected ids are joined with commas into a single entry located at
                        // field "0".
                        if (ids.Count > 0)
                        {
                            result.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (result.Count + 1).ToString(),
                                CheckContent = "【评分模板】填写错误",
                                CheckResult = "否",
                                WordFieldName = "0",
                                ErrorInfo = "Id（" + string.Join(",", ids) + "）标签错误",
                                IsVisibilityLocation = Visibility.Visible
                            });
                        }
                    }
                }
                // Both values come from the plain field names. A missing field gives null.
                var Group = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "Group").Select(x => x.Value).FirstOrDefault();
                var UseLightCh = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "UseLight").Select(x => x.Value).FirstOrDefault();
                // 省直 maps to "A" and 省外 to "B1". Any other value, null included, maps to "B2类".
                var currentGroup = Group == "省直" ? "A" : (Group == "省外" ? "B1" : "B2类");
                if (Group == "省直" && UseLightCh == "否")
                {
                    currentGroup = "A";
                }
                // Only articles whose Group equals the mapped currentGroup are range-checked.
                if ((CurrentProjectInfo.TechArticlesList != null) && (CurrentProjectInfo.TechArticlesList.Count() > 0))
                {
                    foreach (var item in CurrentProjectInfo.TechArticlesList.Where(x => x.Group == currentGroup))
                    {
                        // A non-numeric score makes int.Parse throw, which lands in the catch and
                        // replaces all results with the single generation entry. For example,
                        // ScoreLow "30" with ScoreHeight "20" adds one entry.
                        if (!string.IsNullOrEmpty(item.ScoreLow) && !string.IsNullOrEmpty(item.ScoreHeight) && int.Parse(item.ScoreLow) > int.Parse(item.ScoreHeight))
                        {
                            result.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (result.Count + 1).ToString(),
                                CheckContent = "技术评审得分区间错误",
                                CheckResult = "否",
                                WordFieldName = "",
                                ErrorInfo = "技术评审标准“" + item.PSYS + "”满分" + item.ScoreLow + "分不能高于" + item.ScoreHeight + "分",
                                IsVisibilityLocation = Visibility.Visible
                            });
                        }
                    }
                }

                var resultList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // Any entry whose result is "否" (the Sj check service's failure text) fails the
                // check, even when generation succeeded.
                isPass = isPass && result.All(x => x.CheckResult != "否");
                resultList.AddRange(result);
                // The trial build runs only when every entry passed, so an already failing check
                // never touches GenerateViewModel.SavePath.
                if (isCheckBuildFile)
                {
                    if (!resultList.Any(x => x.CheckResult == "否"))
                    {
                        var dvm = ViewModelExtensions.GetVM<GenerateViewModel>();
                        var oldpath = dvm.SavePath;
                        // SavePath is pointed at a fresh GUID-named temp .ebid so
                        // GenerateFileBegin writes there. The finally block restores the user's
                        // path even if building or verifying throws.
                        dvm.SavePath = Path.GetTempPath() + System.Guid.NewGuid().ToString() + ".ebid";
                        try
                        {
                        var msg1 = "";
                        // isShowMsg is false, so no message boxes appear. The collected info text
                        // is discarded.
                        GenerateFileBegin(false, ref msg1);
                        CheckEbidFile checker = new CheckEbidFile();
                        checker.Initialize(dvm.SavePath, 2, Path.GetTempPath() + System.Guid.NewGuid().ToString());
                        checker.FileVerify();
                        if (!string.IsNullOrEmpty(checker.ErrMsg))
                        {
                            // A verification error message is turned into result entries for the
                            // 工程建筑类 category, and the check fails.
                            GenEbidFileErrorInfo(CurrentProjectInfo, resultList, checker.ErrMsg, new[] { "工程建筑类" });
                            isPass = false;
                        }
                        // The temp file is deleted only when building and verifying did not throw.
                        File.Delete(dvm.SavePath);
                        }
                        finally
                        {
                            dvm.SavePath = oldpath;
                        }
                    }
                }
                CurrentProjectInfo.IsNeedUpdateWord = currentProNum;
                //检验检查可定位字段
                var containwordFieldNames = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(','))
                    .Distinct().ToList();
                containwordFieldNames.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark)
                    .Distinct());
                // Items with no field name are hidden, and direct matches are shown. Other names
                // are replaced by Env_Sj.GetLocationFieldCode's result, even an empty one, and
                // shown only if that code is locatable.
                foreach (var item in resultList)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                        continue;
                    }
                    if (containwordFieldNames.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Visible;
                    }
                    else
                    {
                        item.WordFieldName = Env_Sj.GetLocationFieldCode(item.WordFieldName);
                        if (!string.IsNullOrEmpty(item.WordFieldName))
                        {
                            if (containwordFieldNames.Contains(item.WordFieldName))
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
                return resultList;
            }
            catch (Exception ex)
            {
                // isPass is an out parameter, so it has to be set here as well before returning.
                LogHelper.WriteLog("Initialize" + ex);
                isPass = false;
                var result = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                result.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "1",
                    CheckContent = "生成报文",
                    CheckResult = "否",
                    ErrorInfo = ex.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });
                return result;
            }
        }
        /// <summary>
        /// Copies the generated XML and the attachments into a staging folder under the project's
        /// oldProjectZips folder. The staging folder is zipped and the zip is copied to
        /// dvm.SavePath. genInfo receives the XML's MD5 and header attributes, then the saved
        /// file's SHA1 and hardware identifiers.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var dvm = ViewModelExtensions.GetVM<GenerateViewModel>();
            var cp = "";
            // Technicalfile.xml is produced by a prior check. Without it nothing is packaged, and
            // with isShowMsg false the method returns silently with genInfo unchanged.
            if (!System.IO.File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "oldProjectZips\\" + dvm.CurrentProjectInfo.ProjectID + "\\Technicalfile.xml"))
            {
                cp = "您需要先检验方可生成文件!";
                if (isShowMsg) dvm.MessageBoxService.Error(cp);
                return;
            }
            // Staging layout: doneFiles\电子招标投标系统工具箱文件 holds the renamed XML, with 主要文件 and 相关材料
            // subfolders for attachments.
            var filepath = System.AppDomain.CurrentDomain.BaseDirectory + "oldProjectZips\\" + dvm.CurrentProjectInfo.ProjectID;
            var doneFiles = "doneFiles";
            var tempFilepath = filepath + "\\" + doneFiles;
            if (System.IO.Directory.Exists(tempFilepath)) System.IO.Directory.Delete(tempFilepath, true);
            System.IO.Directory.CreateDirectory(tempFilepath);
            var tempZbFilepath = tempFilepath + "\\电子招标投标系统工具箱文件";
            if (System.IO.Directory.Exists(tempZbFilepath)) System.IO.Directory.Delete(tempZbFilepath, true);
            System.IO.Directory.CreateDirectory(tempZbFilepath);
            var tempZbMainFilepath = tempFilepath + "\\电子招标投标系统工具箱文件\\主要文件";
            if (System.IO.Directory.Exists(tempZbMainFilepath)) System.IO.Directory.Delete(tempZbMainFilepath, true);
            System.IO.Directory.CreateDirectory(tempZbMainFilepath);
            var tempZbAttackFilepath = tempFilepath + "\\电子招标投标系统工具箱文件\\相关材料";
            // 相关材料 is removed but not recreated here. It is created only when the first matching
            // attachment is copied, so an empty folder is never zipped.
            if (System.IO.Directory.Exists(tempZbAttackFilepath)) System.IO.Directory.Delete(tempZbAttackFilepath, true);

            // ProjectCode prefixes each copied name, e.g. "P01" plus "Technicalfile.xml".
            var projectPath = dvm.CurrentProjectInfo.ProjectCode;
            foreach (var zipFilepath in ZipTenderFileListHast)
            {
                File.Copy(filepath + "\\" + zipFilepath.Key, tempZbFilepath + "\\" + projectPath + zipFilepath.Value, true);

                if (zipFilepath.Key == "Technicalfile.xml")
                {
                    var newFilepath = tempZbFilepath + "\\" + projectPath + zipFilepath.Value;
                    // The MD5 is taken from the renamed copy. genInfo is overwritten here, not
                    // appended to, so earlier content is lost.
                    var md5Code = FileEncryptTool.GetMD5(newFilepath);
                    XElement xml = XElement.Load(newFilepath);
                    genInfo = (string.Format("技术正文XML\r\nMD5：{0}\r\n项目编码：{1}\r\n投标人：{2}\r\n统一社会信用代码：{3}\r\n组织机构代码：{4}\r\n", md5Code, XmlHelper.GetXmlAttributeValue(xml, "ProjectID"), XmlHelper.GetXmlAttributeValue(xml, "InviteCode"), XmlHelper.GetXmlAttributeValue(xml, "JCDM"), XmlHelper.GetXmlAttributeValue(xml, "OrganizationCode")));
                }
            }
            var attackfilePath = dvm.CurrentProjectInfo.AttachmentDir;
            // Iterates over a snapshot of the attachment list.
            foreach (var item in dvm.CurrentProjectInfo.AttachmentFileInfoList.ToList())
            {
                // AttachmentDir and RelativePath are concatenated without a separator. Missing
                // files are skipped without any message.
                var aName = attackfilePath + item.RelativePath;
                if (File.Exists(aName))
                {
                    // ExtendSaveToXmlItem attachments go to 相关材料 and all others go to 主要文件. Two
                    // attachments with the same FileName and FileFormat overwrite each other.
                    if (item.FileType == AttachmentType.ExtendSaveToXmlItem)
                    {
                        if (!System.IO.Directory.Exists(tempZbAttackFilepath)) System.IO.Directory.CreateDirectory(tempZbAttackFilepath);
                        File.Copy(aName, tempZbAttackFilepath + "\\" + item.FileName + "." + item.FileFormat, true);
                    }
                    else
                    {
                        File.Copy(aName, tempZbMainFilepath + "\\" + item.FileName + "." + item.FileFormat, true);
                    }
                }

            }
            // The variable is reused for the zip's own path in 文件生成说明. That path is a timestamp
            // plus SavePath's extension, e.g. SavePath "C:\t\a.ebid" gives a name ending ".ebid".
            tempZbAttackFilepath = filepath + @"\文件生成说明";
            if (!System.IO.Directory.Exists(tempZbAttackFilepath)) System.IO.Directory.CreateDirectory(tempZbAttackFilepath);
            int tempSaveFilePathCount = dvm.SavePath.LastIndexOf('.');
            tempZbAttackFilepath = tempZbAttackFilepath + @"\" + DateTime.Now.ToString("yyyy年MM月dd日HH时mm分ss秒") + dvm.SavePath.Substring(tempSaveFilePathCount);
            try
            {
                ZipHelper.ZipFiles(tempFilepath, tempZbAttackFilepath, false, true);
                // The zip is built outside the staging folder and then copied over SavePath. The
                // staging folder and 文件生成说明 are removed afterwards.
                File.Copy(tempZbAttackFilepath, dvm.SavePath, true);
                File.Delete(tempZbAttackFilepath);
                System.IO.Directory.Delete(tempFilepath, true);
                System.IO.Directory.Delete(filepath + @"\文件生成说明", true);
                // The SHA1 is computed on the file at SavePath, after the copy, and appended to
                // genInfo together with every MAC address and disk drive value.
                var sha1Code = Ciac.EbidFile.Helper.FileHelper.SHA1File(dvm.SavePath);
                genInfo = genInfo + (string.Format("标书文件\r\nSHA1：{0}\r\nMAC地址：{1}\r\n硬盘序列号：{2}\r\n", sha1Code, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo())));
            }
            catch (Exception ex)
            {
                // On failure the staging folders may remain, and genInfo may hold only the MD5
                // section.
                if (isShowMsg) dvm.MessageBoxService.Info("生成文件失败" + ex.Message);
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            // Reached only when zipping, copying and hashing all succeeded.
            if (isShowMsg) dvm.MessageBoxService.Info("生成文件成功");
        }
    }
}
