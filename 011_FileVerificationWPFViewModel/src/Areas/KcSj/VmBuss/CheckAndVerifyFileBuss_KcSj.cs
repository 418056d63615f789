/*
 * Runs the pre-submission check for one bid project. It copies the template's 标书文件.xml into
 * ProjectFile\{ProjectID} as 投标文件.xml, has CheckAndVerifyFileManager generate and validate it,
 * then adds a few fixed field and table checks. When everything passes, it can also build a trial
 * bid archive and verify it with CheckEbidFile. GetCheckAndVerifyFileInfoInfoList drives the flow
 * and calls GenerateFileBegin after pointing the shared GenerateViewModel's SavePath at a
 * temporary zip, restoring it afterwards. Each result row gets a location button only when its
 * field appears in the Word template configuration.
 */
using Ciac.EbidFile;
using FileVerification.Business.Interface;
using FileVerification.Business.DataManager;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Xml.Linq;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.KcSj;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using MessageBox = System.Windows.MessageBox;

namespace FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss
{
    /// <summary>
    /// Area-specific check and packaging logic, built on CheckVmBussBase, which supplies
    /// MessageBoxService and the virtual members overridden here.
    /// </summary>
    public class CheckAndVerifyFileBuss_KcSj : CheckVmBussBase
    {
        /// <summary>
        /// Maps each file name in the project folder to the suffix it gets after the project code
        /// inside the upload folder. The one entry is the 投标文件.xml the check generates from the
        /// template's 标书文件.xml; with project code P01 it is packaged as upload\P01投标文件.xml.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;
        public CheckAndVerifyFileBuss_KcSj(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            ZipTenderFileListHast = new Dictionary<string, string>();
            // Key and value are the same, so the packaged name is just the project code prefixed
            // to 投标文件.xml.
            ZipTenderFileListHast.Add("投标文件.xml", "投标文件.xml");
        }
        /// <summary>
        /// Returns the list of check results and sets isPass. A configuration-generation failure
        /// returns null with isPass false, and any exception returns a single failing row instead
        /// of throwing. isCheckBuildFile controls whether a trial archive is built and verified
        /// after the field checks pass.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                // The TemplateFileName attribute from the project config is appended to the
                // project's own TemplateFileName to name the unpacked template folder.
                var xFile = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TemplateFileName");
                var xPath = AppDomain.CurrentDomain.BaseDirectory + "ConfigFiles\\FileTemplate\\" + CurrentProjectInfo.TemplateFileName + xFile + "\\";
                // A missing template folder is produced by unzipping the template package. The
                // trailing backslash is added again because later paths are formed by plain
                // concatenation.
                if (!Directory.Exists(xPath))
                {
                    xPath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, xFile) + "\\";
                }
                var savepath = AppDomain.CurrentDomain.BaseDirectory + @"ProjectFile\" + CurrentProjectInfo.ProjectID;
                Directory.CreateDirectory(savepath);
                // Overwrites any 投标文件.xml left by an earlier run, so each check starts from a
                // fresh copy of the template's 标书文件.xml.
                File.Copy(xPath + "标书文件.xml", savepath + "\\投标文件.xml", true);
                // Saved here and written back after the checks, so changes to IsNeedUpdateWord
                // made during generation and verification do not persist.
                var isneedupdateword = CurrentProjectInfo.IsNeedUpdateWord;
                string genInfo = null;
                // genInfo receives the failure text. On failure the caller gets null rather than
                // an empty list, so it must handle a null result.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref genInfo, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, savepath + "\\投标文件.xml",
                    CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, xPath))
                {
                    MessageBoxService.Warning("生成投标文件配置表检查:" + genInfo);
                    isPass = false;
                    return null;
                }
                // Set true once generation succeeds. It is narrowed later by the validation
                // results and by the archive check.
                isPass = true;
                //配置文件表格隐藏列下行信息
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                var validateResult = (CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo,
                    CurrentProjectInfo.ValidateList));
                //验证企业类型
                if (CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.HsUpdateVersion, false))
                {
                    // Fires only when a non-empty 企业类型 value exists. A failure row is added
                    // whenever that value differs from the literal "黑名单".
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "企业类型" && x.Value != ""))
                    {
                        var info = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "企业类型");
                        if(info!=null)
                            if (info.Value != @"黑名单" )
                            {
                                // Idx continues the existing numbering, so with 4 results already
                                // present this row gets "5".
                                validateResult.Add(new CheckAndVerifyFileInfo
                                {
                                    Idx = (validateResult.Count + 1).ToString(),
                                    CheckContent = "企业类型信息赋值检验",
                                    CheckResult = "不通过",
                                    WordFieldName = "企业类型",
                                    ErrorInfo = @"当前用户类型与投标文件中企业类型不一致",
                                    IsVisibilityLocation = Visibility.Visible
                                });
                            }
                    }
                    //验证机构代码
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "企业类型" && x.Value == "1"))
                    {
                        // Runs only when 企业类型 equals "1". The row fails if 机构代码 differs from the
                        // fixed code, and a missing 机构代码 entry adds nothing.
                        var info = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "机构代码");
                        if(info!=null)
                            if (info.Value != "40027762")
                            {
                                validateResult.Add(new CheckAndVerifyFileInfo
                                {
                                    Idx = (validateResult.Count + 1).ToString(),
                                    CheckContent = "机构代码信息赋值检验",
                                    CheckResult = "不通过",
                                    WordFieldName = "机构代码",
                                    ErrorInfo = @"投标人信息中机构代码错误！",
                                    IsVisibilityLocation = Visibility.Visible
                                });
                            }
                    }

                    //开标一览表未填写行检查
                    var table = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "开标一览表");
                    // Absent, null-row or empty tables are skipped silently rather than reported.
                    if (table != null && table.TabRows != null && table.TabRows.Count > 0)
                    {
                        List<string> noTemplateFirstRows = new List<string>();
                        foreach (var tabRow in table.TabRows)
                        {
                            // Only rows whose 1_1 cell contains the named appendix text are
                            // inspected. If such a row has a blank 1_2, or a 1_2 of "携带身份证", it is
                            // reported as unfilled; any other 1_2 value passes.
                            if (tabRow.TabRows["1_1"] != null && tabRow.TabRows["1_1"].Value.Contains("表1.2-清标中投标文件存在的其他内容的约束性新增规则附件"))
                            {
                                if (!string.IsNullOrWhiteSpace(tabRow.TabRows["1_2"]?.Value) && tabRow.TabRows["1_2"]?.Value != "携带身份证")
                                {
                                    continue;
                                }
                                noTemplateFirstRows.Add(tabRow.TabRows["1_1"].Value);
                            }
                        }
                        if (noTemplateFirstRows.Count > 0)
                        {
                            // All unfilled rows collapse into one result, their 1_1 texts joined
                            // with "、". For example, two matching rows give "…处理：A、B；".
                            validateResult.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (validateResult.Count + 1).ToString(),
                                CheckContent = "开标一览表数据检查",
                                CheckResult = "不通过",
                                WordFieldName = "{开标一览表}",
                                ErrorInfo = "以下行数据是未填写的，请联系采购代理机构处理：" + string.Join("、", noTemplateFirstRows) + "；",
                                IsVisibilityLocation = Visibility.Visible
                            });
                        }
                    }
                }

                var validateAllPass = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // isPass can only fall here. One "不通过" row among ten makes it false.
                isPass = isPass && validateResult.All(x => x.CheckResult != "不通过");
                validateAllPass.AddRange(validateResult);
                if (isCheckBuildFile)//是否需要生成电子标书文件检验
                {
                    // The trial archive is built only when no row failed, so a failing check never
                    // reaches packaging.
                    if (!validateAllPass.Any(x => x.CheckResult == "不通过"))
                    {
                        //生成电子标书文件检验
                        string tempSaveFilePath = AppDomain.CurrentDomain.BaseDirectory + @"ProjectFile\" + CurrentProjectInfo.ProjectID + @"\DZBSGenerateFile.zip";
                        File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"ProjectFile\" + CurrentProjectInfo.ProjectID + @"\投标文件.xml", tempSaveFilePath, true);

                        // The GenerateViewModel is shared with the generate screen. Its SavePath
                        // is swapped for a unique temp zip so GenerateFileBegin writes there, and
                        // the finally block puts the user's path back even if packaging or
                        // verification throws.
                        var genVm = ViewModelExtensions.GetVM<GenerateViewModel>();
                        var tempPath = genVm.SavePath;
                        genVm.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".zip";
                        try
                        {
                        var info = "";
                        // isShowMsg false keeps packaging silent. The info text it builds is not
                        // used here. GenerateFileBegin reads the GenerateViewModel's own
                        // CurrentProjectInfo, not the parameter of this method.
                        GenerateFileBegin(false, ref info);
                        //企标电子检验
                        CheckEbidFile checkFile = new CheckEbidFile();
                        // The built zip is checked in a fresh temp folder named by a new Guid, so
                        // runs do not share state.
                        checkFile.Initialize(genVm.SavePath, 5, Path.GetTempPath() + Guid.NewGuid().ToString());
                        checkFile.FileVerify();
                        if (!string.IsNullOrEmpty(checkFile.ErrMsg))
                        {
                            // Turns CheckEbidFile's error text into result rows tied to 标书文件.xml
                            // and marks the check failed.
                            GenEbidFileErrorInfo(CurrentProjectInfo, validateAllPass, checkFile.ErrMsg,
                                new string[] { "标书文件.xml" });
                            isPass = false;
                        }
                        // Removes the temporary archive. File.Delete does nothing if packaging
                        // returned early and no file was written.
                        File.Delete(genVm.SavePath);
                        }
                        finally
                        {
                            genVm.SavePath = tempPath;
                        }
                        File.Delete(tempSaveFilePath);
                    }
                }

                CurrentProjectInfo.IsNeedUpdateWord = isneedupdateword;
                //验证文档及id配置表

                var wordConfigIds =
                    CurrentProjectInfo.WordTemplateConfigList.Where(x =>
                            !string.IsNullOrEmpty(x.ContainwordFieldName))
                        .SelectMany(x => x.ContainwordFieldName.Split(','))
                        .Distinct().ToList();
                // Collects every field name the Word configuration can locate: comma-separated
                // ContainwordFieldName entries plus all bookmarks. For example, "A,B" and bookmark
                // "C" give A, B, C.
                wordConfigIds.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // Decides whether each row's location button is visible. Rows without a field are
                // hidden. Configured fields are shown. Other fields are first mapped through
                // Env_KcSj.GetLocationFieldCode, which overwrites WordFieldName, and are shown
                // only if the mapped code is configured.
                foreach (var validateInfo in validateAllPass)
                {
                    if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        validateInfo.IsVisibilityLocation = Visibility.Hidden;
                        continue;
                    }
                    if (wordConfigIds.Contains(validateInfo.WordFieldName))
                    {
                        validateInfo.IsVisibilityLocation = Visibility.Visible;
                        continue;
                    }
                    validateInfo.WordFieldName = Env_KcSj.GetLocationFieldCode(validateInfo.WordFieldName);
                    if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        if (wordConfigIds.Contains(validateInfo.WordFieldName))
                        {
                            validateInfo.IsVisibilityLocation = Visibility.Visible;
                        }
                        else
                        {
                            validateInfo.IsVisibilityLocation = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        validateInfo.IsVisibilityLocation = Visibility.Hidden;
                    }
                }
                return validateAllPass;
            }
            catch (Exception e)
            {
                // Any exception in the steps above ends here. The error is logged and the
                // exception message becomes the only result row, with no location button.
                LogHelper.WriteLog(@"文件校验生成异常。" + e);
                isPass = false;
                var checkAndVerifyFileInfoInfoList =
                    new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>
                    {
                        new CheckAndVerifyFileInfo()
                        {
                            Idx = "1",
                            CheckContent = "文件校验生成异常",
                            CheckResult = "不通过",
                            ErrorInfo = e.Message,
                            IsVisibilityLocation = Visibility.Hidden
                        }
                    };
                return checkAndVerifyFileInfoInfoList;
            }
        }
        /// <summary>
        /// 整理文件
        /// </summary>
        /// <param name="isShowMsg"></param>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var vm = ViewModelExtensions.GetVM<GenerateViewModel>();
            //把生成文件主体移动顶层文件夹
            var message = "";
            // Without 投标文件.xml nothing is packaged and genInfo is left unchanged, so the caller
            // cannot tell from genInfo that packaging stopped.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"ProjectFile\" + vm.CurrentProjectInfo.ProjectID + "\\" + "投标文件.xml"))
            {
                message = "未找到项目投标文件，文件整理终止";
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error(message);
                }
                return;
            }

            //创建文件夹
            var savePath = AppDomain.CurrentDomain.BaseDirectory + @"ProjectFile\" + vm.CurrentProjectInfo.ProjectID;
            var mainContentDirName = @"投标文件压缩包";
            var genPath = savePath + "\\" + mainContentDirName;
            // The staging folder is deleted and recreated on every run, so files from a previous
            // package never leak into the new archive.
            if (Directory.Exists(genPath)) Directory.Delete(genPath, true);
            Directory.CreateDirectory(genPath);
            var upload = genPath + "\\upload";
            if (Directory.Exists(upload)) Directory.Delete(upload, true);
            Directory.CreateDirectory(upload);
            var att = genPath + "\\att";
            if (Directory.Exists(att)) Directory.Delete(att, true);
            Directory.CreateDirectory(att);
            var chatImg = genPath + "\\ChatImg";
            // ChatImg is removed but not recreated. It appears in the archive only if at least one
            // image attachment exists.
            if (Directory.Exists(chatImg)) Directory.Delete(chatImg, true);
            //资料文件
            //标投标文件
            var projectCode = vm.CurrentProjectInfo.ProjectCode;
            foreach (var zipTenderFileList in ZipTenderFileListHast)
            {
                // Copies each listed file into upload with the project code as prefix. Project
                // code P01 gives upload\P01投标文件.xml.
                File.Copy(savePath + @"\" + zipTenderFileList.Key, upload + @"\" + projectCode + zipTenderFileList.Value, true);
                if (zipTenderFileList.Key == "投标文件.xml")
                {
                    var tempTenderPdf = upload + @"\" + projectCode + zipTenderFileList.Value;
                    var md5 = FileEncryptTool.GetMD5(tempTenderPdf);
                    var element = XElement.Load(tempTenderPdf);
                    // Replaces any incoming genInfo with the copy's MD5 and its Name, Code,
                    // BuildInfo and Maker attributes, read from the root element.
                    genInfo = string.Format("\r\nMD5:{0}\r\n项目名称:{1}\r\n项目编号:{2}\r\n包件名称:{3}\r\n制作人名称:{4}", md5,
                        XmlHelper.GetXmlAttributeValue(element, "Name"),
                        XmlHelper.GetXmlAttributeValue(element, "Code"),
                        XmlHelper.GetXmlAttributeValue(element, "BuildInfo"),
                        XmlHelper.GetXmlAttributeValue(element, "Maker"));
                }
            }
            //其他附件文件
            var attachmentDir = vm.CurrentProjectInfo.AttachmentDir;
            // Iterates over a ToList snapshot. Attachments whose file no longer exists under
            // AttachmentDir are skipped without notice.
            foreach (var attachmentFileInfo in vm.CurrentProjectInfo.AttachmentFileInfoList.ToList())
            {
                var attFile = attachmentDir + attachmentFileInfo.RelativePath;
                if (!File.Exists(attFile)) continue;
                if (attachmentFileInfo.FileType == AttachmentType.Image)
                {
                    //图片附件
                    if (!Directory.Exists(chatImg)) Directory.CreateDirectory(chatImg);
                    // Images go to ChatImg and everything else to att, each renamed to
                    // FileName.FileFormat. Two attachments with the same name and format overwrite
                    // each other.
                    File.Copy(attFile, chatImg + "\\" + attachmentFileInfo.FileName + "." + attachmentFileInfo.FileFormat, true);
                }
                else
                {
                    File.Copy(attFile, att + "\\" + attachmentFileInfo.FileName + "." + attachmentFileInfo.FileFormat, true);
                }
            }

            #region 预览文件
            //压缩包
            var yLPath = savePath + "\\预览文件";
            if (!Directory.Exists(yLPath)) Directory.CreateDirectory(yLPath);
            #endregion
            // vm.SavePath must contain a '.', because its last extension is reused for the preview
            // zip. With none, LastIndexOf gives -1 and Substring throws outside the try block.
            var tempLoation = vm.SavePath.LastIndexOf('.');
            // Names the preview file by the current time down to minutes, followed by SavePath's
            // extension, for example ".zip".
            yLPath = yLPath + "\\" + DateTime.Now.ToString("yyyy年M月d日HH时mm分") + vm.SavePath.Substring(tempLoation);
            try
            {
                // Zips the staging folder, copies the result to SavePath, then removes the preview
                // file and both working folders, leaving only the final archive.
                ZipHelper.ZipFiles(savePath + "\\" + mainContentDirName, yLPath, false, true);

                File.Copy(yLPath, vm.SavePath, true);
                File.Delete(yLPath);
                Directory.Delete(savePath + "\\" + mainContentDirName, true);
                Directory.Delete(savePath + "\\预览文件", true);

                //用于验证压缩包内文件
                var hashCode = Ciac.EbidFile.Helper.FileHelper.SHA1File(vm.SavePath);
                // Appends the SHA1 of the final archive and every MAC address and disk drive ID,
                // one per line, to the summary started above.
                genInfo = genInfo + string.Format("\r\n\r\n压缩包HashCode:{0} \r\n\r\n本机Mac地址:\r\n{1}\r\n \r\n硬盘ID:\r\n{2}\r\n", hashCode,
                    string.Join("\r\n", HardwareHelper.GetAllMacInfo()),
                    string.Join("\r\n", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception e)
            {
                // Zip or copy failures are logged by stack trace and end the method without the
                // success message. Staging folders may remain until the next run deletes them.
                if (isShowMsg)
                {
                    vm.MessageBoxService.Info("压缩过程遭遇异常：" + e.Message);
                }
                LogHelper.WriteLog(e.StackTrace);
                return;
            }
            if (isShowMsg)
            {
                vm.MessageBoxService.Info("生成成功！");
            }
        }
    }
}
