/*
 * Checks a tender project and builds its encrypted bid package. GetCheckAndVerifyFileInfoInfoList
 * copies the template data file into the project temp folder under a .docx name and runs the
 * generic checks on it. It appends date-rule rows, can test-build the package to a throwaway path
 * and verify it with CheckEbidFile, then decides which result rows show a location link.
 * GenerateFileBegin stages the copied tender file and the attachments, zips them, copies the zip
 * to GenerateViewModel.SavePath and returns file details in genInfo. The two methods share
 * GenerateViewModel.SavePath, which the check swaps for a temp path during the test build, and the
 * .docx the check creates must exist before any build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormalZgys;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using Ciac.EbidFile;


namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    /// <summary>
    /// Check-and-build logic for the RalvaDexNormalZgys area, plugged into the shared
    /// CheckVmBussBase flow through the two overrides below.
    /// </summary>
    public class CheckAndVerifyFileBuss_RalvaDexNormalZgys : CheckVmBussBase
    {
        /// <summary>
        /// 压缩文件列表
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;

        public CheckAndVerifyFileBuss_RalvaDexNormalZgys(IWindowManager windowManager, IMessageBoxService messageBoxService) 
            : base(windowManager, messageBoxService)
        {
            // Keys are file names inside the project temp folder (the one the check generates from
            // the template's FzbNormalxmData.dmpx). Values are appended to the
            // project code to name the copies in the package. Adding a duplicate key throws, so
            // each file may appear only once.
            ZipTenderFileListHast = new Dictionary<string, string>();
            // With a project code of "P01", this entry makes GenerateFileBegin copy 施工招标文件.docx to
            // tenderFile/P01FzbNormalxmData.dmpx.
            ZipTenderFileListHast.Add("施工招标文件.docx", "FzbNormalxmData.dmpx");
        }

        #region override

        /// <summary>
        /// Returns the rows to display and sets isPass. It returns null on a generation failure and
        /// a single error row if any exception is thrown. Rows from the generic check come first,
        /// then the date rows, then any rows added for package verification errors.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo,
            out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                var tempExceName = "";
                // The template's Format attribute is appended to the template file name to form
                // the folder under Data/Word模板, and that folder is expected to hold
                // FzbNormalxmData.dmpx.
                var templateFileExce = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "Format");
                var templateFile = AppDomain.CurrentDomain.BaseDirectory + @"Data/Word模板/" +
                                                CurrentProjectInfo.TemplateFileName + templateFileExce + "/";

                // If that folder is missing, the template is unzipped and the folder it is unzipped to
                // is used.
                if (!Directory.Exists(templateFile))
                {
                    templateFile = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, templateFileExce) + "\\";
                }

                // Every project gets its own temp folder, keyed by ProjectID. GenerateFileBegin
                // later looks for the .docx in this same folder.
                var projectTemp = AppDomain.CurrentDomain.BaseDirectory + @"Temp/" + CurrentProjectInfo.ProjectID;
                Directory.CreateDirectory(projectTemp);
                // Overwriting lets a repeated check replace the previous copy. This copy is the
                // file that GenerateFileBegin requires before it will build.
                File.Copy(templateFile + "FzbNormalxmData.dmpx",
                    projectTemp + "/施工招标文件.docx", true);
                // Saved here and written back after the checks and test build, so any change those
                // calls make to the flag is undone.
                var isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                // GetGenerateFile works on the copied .docx and reads from the template folder. On
                // failure it returns false and sets tempExceName, through the ref parameter, to
                // the reason shown in the warning.
                var isPass1 = CheckAndVerifyFileManager.GetGenerateFile(ref tempExceName, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo,
                    projectTemp + "/施工招标文件.docx", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, templateFile);
                if (!isPass1)
                {
                    MessageBoxService.Warning("文件校核查询失败," + tempExceName);
                    isPass = false;
                    return null;
                }
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                var checkAndVerifyFileInfoInfoList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType,
                    CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                // The manager's results are copied into a new thread-safe collection so that date
                // rows and package error rows can be appended after them.
                var checkAndVerifyFileInfoInfoListT = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                isPass = true;
                // Any "不通过" result (the RalvaDexNormalZgys check service's failure text) marks the
                // check as failed. Rows with other results leave isPass unchanged.
                isPass = isPass && checkAndVerifyFileInfoInfoList.All(x => x.CheckResult != "不通过");
                checkAndVerifyFileInfoInfoListT.AddRange(checkAndVerifyFileInfoInfoList);

                // Each date lookup takes the first field with that WordFieldName. It yields null
                // if no such field exists or its value is empty, and a null date skips every rule
                // that uses it. Text that DateTime.Parse cannot read throws, and the outer catch
                // turns that into the single error row.
                var oldtime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "开标时间（精确到日）").Select(x =>
                    {
                        if (!string.IsNullOrEmpty(x.Value))
                        {
                            return DateTime.Parse(x.Value);
                        }
                        return (DateTime?)null;
                    }
                    ).FirstOrDefault();
                var newtime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "提交投标文件截止时间（精确到日）").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return DateTime.Parse(x.Value);
                    }
                    return (DateTime?)null;
                }
                 ).FirstOrDefault();
                var oldtime2 = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "第三次重新招标开标时间（精确到日）").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return DateTime.Parse(x.Value);
                    }
                    return (DateTime?)null;
                }
                     ).FirstOrDefault();
                var newtime2 = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "提交第三次重新招标投标文件截止时间（精确到日）").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return DateTime.Parse(x.Value);
                    }
                    return (DateTime?)null;
                }
                     ).FirstOrDefault();
                var endtime2 = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "第三次重新招标评标时间（精确到日）").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return DateTime.Parse(x.Value);
                    }
                    return (DateTime?)null;
                }
                     ).FirstOrDefault();
                var newtime1 = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "提交重新招标投标文件截止时间（精确到日）").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return DateTime.Parse(x.Value);
                    }
                    return (DateTime?)null;
                }
                     ).FirstOrDefault();
                var oldtime1 = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "重新招标开标时间（精确到日）").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return DateTime.Parse(x.Value);
                    }
                    return (DateTime?)null;
                }
                     ).FirstOrDefault();
                var publishtime2 = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "第三次重新招标公告发布时间（精确到日）").Select(x =>
                {
                    if (!string.IsNullOrEmpty(x.Value))
                    {
                        return DateTime.Parse(x.Value);
                    }
                    return (DateTime?)null;
                }
                     ).FirstOrDefault();
                
                // Flags a newtime less than four days after oldtime. For example, with oldtime on
                // day 10 the limit is day 14, so day 13 adds a row and day 14 does not. Idx is the
                // count plus one, so appended rows continue the numbering.
                if (oldtime.HasValue && newtime.HasValue && newtime.Value < oldtime.Value.AddDays(4))
                {
                    // Date rules add "X" rows, not "不通过" rows. They never change isPass and never
                    // block the test build below, which looks only for "不通过".
                    checkAndVerifyFileInfoInfoListT.Add(new CheckAndVerifyFileInfo()
                    {
                        CheckContent = "日期验证",
                        CheckResult = "X",
                        ErrorInfo = "相关日期标的起始时间错误",
                        Idx = (checkAndVerifyFileInfoInfoListT.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "提交投标文件截止时间（精确到日）"

                    });
                }
                // Same four-day rule as above, applied to the pair newtime1 and oldtime1.
                if (oldtime1.HasValue && newtime1.HasValue && newtime1.Value < oldtime1.Value.AddDays(4))
                {
                    checkAndVerifyFileInfoInfoListT.Add(new CheckAndVerifyFileInfo()
                    {
                        CheckContent = "日期验证",
                        CheckResult = "X",
                        ErrorInfo = "相关日期标的起始时间错误",
                        Idx = (checkAndVerifyFileInfoInfoListT.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "提交重新招标投标文件截止时间（精确到日）"

                    });
                }


                // Flags publishtime2 if it is not strictly after newtime1. Equal dates also add a
                // row.
                if (publishtime2.HasValue && newtime1.HasValue && publishtime2.Value <= newtime1.Value)
                {
                    checkAndVerifyFileInfoInfoListT.Add(new CheckAndVerifyFileInfo()
                    {
                        CheckContent = "日期验证",
                        CheckResult = "X",
                        ErrorInfo = "重新招标提交时间相同或者小于当前时间" + "",
                        Idx = (checkAndVerifyFileInfoInfoListT.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "提交重新招标投标文件截止时间（精确到日）"

                    });
                }
                // Flags oldtime2 if it is not strictly after publishtime2. Equal dates also add a
                // row.
                if (oldtime2.HasValue && publishtime2.HasValue && oldtime2.Value <= publishtime2.Value)
                {
                    checkAndVerifyFileInfoInfoListT.Add(new CheckAndVerifyFileInfo()
                    {
                        CheckContent = "日期验证",
                        CheckResult = "X",
                        ErrorInfo = "第三次重新招标提交时间相同或者小于当前时间" + "",
                        Idx = (checkAndVerifyFileInfoInfoListT.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "第三次重新招标公告发布时间（精确到日）"

                    });
                }


                // Four-day rule for the third round. For example, with oldtime2 on day 20, a
                // newtime2 on day 23 adds a row because 23 is before 24.
                if (newtime2.HasValue && oldtime2.HasValue && newtime2.Value < oldtime2.Value.AddDays(4))
                {
                    checkAndVerifyFileInfoInfoListT.Add(new CheckAndVerifyFileInfo()
                    {
                        CheckContent = "日期验证",
                        CheckResult = "X",
                        ErrorInfo = "第三次重新招标距离上一次重新招标时间开标时间不足四天",
                        Idx = (checkAndVerifyFileInfoInfoListT.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "第三次重新招标开标时间（精确到日）"

                    });
                }
                // Flags endtime2 if it is not strictly after newtime2. Equal dates also add a row.
                if (newtime2.HasValue && endtime2.HasValue && endtime2.Value <= newtime2.Value)
                {
                    checkAndVerifyFileInfoInfoListT.Add(new CheckAndVerifyFileInfo()
                    {
                        CheckContent = "日期验证",
                        CheckResult = "X",
                        ErrorInfo = "第三次重新招标提交时间相同或者小于当前时间" + "",
                        Idx = (checkAndVerifyFileInfoInfoListT.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "提交第三次重新招标投标文件截止时间（精确到日）"

                    });
                }




                // Passing false skips the test build, so isPass then reflects only the generic
                // check results.
                if (isCheckBuildFile)
                {
                    // The package is test-built only when no check returned "不通过".
                    if (!checkAndVerifyFileInfoInfoListT.Any(x => x.CheckResult == "不通过"))
                    {
                        // The real save path is remembered and replaced with a unique temp .ebid
                        // path. GenerateFileBegin writes to SavePath, so the test package never
                        // overwrites the user's file.
                        var generateVM = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var orginSavePath = generateVM.SavePath;
                        generateVM.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".ebid";
                        try
                        {
                        var genInfo = "";
                        // isShowMsg is false so the test build shows no message boxes. Its genInfo
                        // output is discarded.
                        GenerateFileBegin(false, ref genInfo);
                        var ckf = new CheckEbidFile();
                        // The built package is checked with a fresh, uniquely named temp folder.
                        ckf.Initialize(generateVM.SavePath, 4, Path.GetTempPath() + Guid.NewGuid().ToString());
                        ckf.FileVerify();
                        // A non-empty ErrMsg marks the check as failed. The message and the row
                        // list are passed to the base class under the 日期验证 heading.
                        if (!string.IsNullOrEmpty(ckf.ErrMsg))
                        {
                            base.GenEbidFileErrorInfo(CurrentProjectInfo, checkAndVerifyFileInfoInfoListT, ckf.ErrMsg, "日期验证");
                            isPass = false;
                        }
                        // The temp package is deleted only when no exception was thrown before
                        // this line.
                        File.Delete(generateVM.SavePath);
                        }
                        finally
                        {
                            // Restoring in finally keeps the user's save path intact even when the
                            // build or the verification throws and the outer catch takes over.
                            generateVM.SavePath = orginSavePath;
                        }
                    }
                }
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                // redFields gathers the comma-separated ContainwordFieldName entries and the
                // BookMark values from the template config. Only rows whose field appears there
                // get a visible location link.
                var redFields = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName))
                    .SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                redFields.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // Rows with no field name are hidden. A direct match is shown. Otherwise the field
                // is mapped through Env_RalvaDexNormalZgys, and the row is shown only if the
                // mapped name matches, else it is hidden.
                foreach (var checkAndVerifyFileInfo in checkAndVerifyFileInfoInfoListT)
                {
                    if (string.IsNullOrEmpty(checkAndVerifyFileInfo.WordFieldName))
                    {
                        checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Hidden;
                        continue;
                    }
                    if (redFields.Contains(checkAndVerifyFileInfo.WordFieldName))
                    {
                        checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Visible;
                        continue;
                    }
                    // The mapped code overwrites WordFieldName, so the row keeps the mapped name
                    // (or an empty one) after this loop.
                    checkAndVerifyFileInfo.WordFieldName = Env_RalvaDexNormalZgys.GetLocationFieldCode(checkAndVerifyFileInfo.WordFieldName);
                    if (!string.IsNullOrEmpty(checkAndVerifyFileInfo.WordFieldName))
                    {
                        if (redFields.Contains(checkAndVerifyFileInfo.WordFieldName))
                        {
                            checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Visible;
                            continue;
                        }
                        checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Hidden;
                        continue;
                    }
                    checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Hidden;
                }
                return checkAndVerifyFileInfoInfoListT;
            }
            catch (Exception exception)
            {
                // Any exception is logged and replaced by one row with result "-" and a hidden
                // location, and isPass is set to false. Rows collected before the exception are
                // dropped.
                LogHelper.WriteLog("exception::" + exception);
                isPass = false;
                var checkAndVerifyFileInfoInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                checkAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                {
                    Idx = "1",
                    CheckContent = "文件校核授权验证_加载文件校核验证信息失败",
                    CheckResult = "-",
                    ErrorInfo = exception.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });
                return checkAndVerifyFileInfoInfoList;
            }

        }

        /// <summary>
        /// Builds the package from the project temp folder and writes it to
        /// GenerateViewModel.SavePath. genInfo receives the tender file's MD5 and XML attributes,
        /// followed by the package SHA1 and the machine's MAC and disk details. Zip and copy errors
        /// are caught. Errors from earlier steps, such as staging or loading the XML, reach the
        /// caller.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var generateVM = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            var orginSavePath = generateVM.SavePath;
            var ebidFilePath = "";
            // A package can be built only after file verification has produced the .docx file.
            // Without it the method returns with genInfo unchanged.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Temp/" + generateVM.CurrentProjectInfo.ProjectID + @"/施工招标文件.docx"))
            {
                ebidFilePath = "请先进行文件校核验证";
                if (isShowMsg)
                {
                    generateVM.MessageBoxService.Error(ebidFilePath);
                }
                return;
            }
            var projectTemp = AppDomain.CurrentDomain.BaseDirectory + @"Temp/" + generateVM.CurrentProjectInfo.ProjectID;
            // The folder name is used as it stands. It is deleted recursively and recreated so
            // files from an earlier build cannot end up in the new package.
            var tempDir = "amFwcGF0Y";
            var tempDirName = projectTemp + @"/" + tempDir;
            if (Directory.Exists(tempDirName))
            {
                Directory.Delete(tempDirName, true);
            }
            Directory.CreateDirectory(tempDirName);
            // tenderFile receives the tender files listed in ZipTenderFileListHast, and
            // tenderFile2 receives attachments that are not form files.
            var projectTempDirName = tempDirName + @"/" + @"tenderFile";
            if (Directory.Exists(projectTempDirName))
            {
                Directory.Delete(projectTempDirName, true);
            }
            Directory.CreateDirectory(projectTempDirName);
            var projectTempDirName1 = tempDirName + @"/" + @"tenderFile2";
            if (Directory.Exists(projectTempDirName1))
            {
                Directory.Delete(projectTempDirName1, true);
            }
            Directory.CreateDirectory(projectTempDirName1);
            // This folder is created only when the first existing form-file attachment is copied,
            // so it appears in the package only if there is at least one.
            var projectTempDirName2 = tempDirName + @"/" + @"bfa22bad56f62ca8c56e7db5dd877e60";
            if (Directory.Exists(projectTempDirName2))
            {
                Directory.Delete(projectTempDirName2, true);
            }
            var projectcode = generateVM.CurrentProjectInfo.ProjectCode;
            foreach (var zipTenderFile in ZipTenderFileListHast)
            {
                // The target name is the project code followed by the dictionary value, and
                // overwriting replaces a same-named file.
                File.Copy(projectTemp + @"/" + zipTenderFile.Key, projectTempDirName + @"/" + projectcode + zipTenderFile.Value,
                    true);
                if (zipTenderFile.Key == "施工招标文件.docx")
                {
                    var path = projectTempDirName + @"/" + projectcode + zipTenderFile.Value;
                    var md5 = FileEncryptTool.GetMD5(path);
                    // The copied file is parsed as XML, so the .docx produced by the check must be
                    // XML. If it is not, Load throws here, outside the try below.
                    var xe = System.Xml.Linq.XElement.Load(path);
                    // genInfo is assigned, not appended, so any text the caller passed in is
                    // replaced.
                    genInfo = string.Format("\r\n文件信息\r\n文件MD5：{0}\r\n文件Id：{1}\r\n文件版本号：{2}\r\n导出日期：{3}\r\n导出工具版本号:{4}",
                            md5,
                            XmlHelper.GetXmlAttributeValue(xe, "Id"),
                            XmlHelper.GetXmlAttributeValue(xe, "版本号"),
                            XmlHelper.GetXmlAttributeValue(xe, "导出日期"),
                            XmlHelper.GetXmlAttributeValue(xe, "ExportTool"));
                }
            }
            //attachment
            var attachmentFileInfoList = generateVM.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            var attachmentPath = generateVM.CurrentProjectInfo.AttachmentDir;
            foreach (var attachmentFileInfo in attachmentFileInfoList)
            {
                // The path is built by plain string concatenation, so AttachmentDir has to end
                // with a separator or RelativePath has to begin with one. Attachments whose file
                // is missing are skipped without notice.
                var path = attachmentPath + attachmentFileInfo.RelativePath;
                if (File.Exists(path))
                {
                    if (attachmentFileInfo.FileType == AttachmentType.FormFile)
                    {
                        if (!Directory.Exists(projectTempDirName2))
                        {
                            Directory.CreateDirectory(projectTempDirName2);
                        }
                        // Form files go to their own folder. Each target name is FileName plus "."
                        // plus FileFormat, so two attachments with the same name and format
                        // overwrite each other.
                        File.Copy(path, projectTempDirName2 + @"/" + attachmentFileInfo.FileName + "." + attachmentFileInfo.FileFormat, true);
                    }
                    else
                    {
                        File.Copy(path, projectTempDirName1 + @"/" + attachmentFileInfo.FileName + "." + attachmentFileInfo.FileFormat, true);
                    }
                }
            }
            var ebidDirPath = projectTemp + @"/" + "EBID";
            if (!Directory.Exists(ebidDirPath))
            {
                Directory.CreateDirectory(ebidDirPath);
            }
            // The package takes the extension of the save path read at the start: for "a.ebid"
            // that is ".ebid". A SavePath with no '.' makes Substring(-1) throw before the try.
            var index = orginSavePath.LastIndexOf('.');
            // The zip is named after the current time to the second, inside the project's EBID
            // folder.
            ebidDirPath = ebidDirPath + @"/" + DateTime.Now.ToString("yyyyMMddHHmmss") + orginSavePath.Substring(index);
            try
            {
                // The whole staging folder is zipped, including whichever of the three subfolders
                // were created.
                ZipHelper.ZipFiles(tempDirName, ebidDirPath, false, true);

                // After the copy to SavePath, the intermediate zip, the staging folder and the
                // EBID folder are all removed, leaving only the .docx copy in the project temp
                // folder.
                File.Copy(ebidDirPath, generateVM.SavePath, true);
                File.Delete(ebidDirPath);
                Directory.Delete(tempDirName, true);
                Directory.Delete(projectTemp + @"/" + "EBID", true);
                // The SHA1 is taken from the file at SavePath, so it describes the package the
                // user receives.
                var filehSHA1 = FileHelper.SHA1File(generateVM.SavePath);
                genInfo = genInfo + string.Format("\r\nSHA1:{0}\r\nMac地址:\r\n{1}\r\n硬盘信息:\r\n{2}",
                   filehSHA1,
                   string.Join("\n", HardwareHelper.GetAllMacInfo()),
                    string.Join("\n", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception exception)
            {
                // On failure genInfo keeps only the tender file details, and no success message is
                // shown. Only the stack trace is logged.
                if (isShowMsg)
                {
                    generateVM.MessageBoxService.Error("生成EBID文件失败：" + exception.Message);
                }
                LogHelper.WriteLog(exception.StackTrace);
                return;
            }
            // The success message appears only for user-started builds. Test builds from the check
            // pass false.
            if (isShowMsg)
            {
                generateVM.MessageBoxService.Info("生成EBID文件成功");
            }
        }
        #endregion
    }

}
