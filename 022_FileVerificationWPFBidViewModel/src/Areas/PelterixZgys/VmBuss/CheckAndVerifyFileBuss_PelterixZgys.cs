/*
 * Checks a bid project's generated documents and, when those checks pass, builds a trial EBID
 * package to prove the package can be produced. GetCheckAndVerifyFileInfoInfoList copies the
 * signed template file into the project directory and regenerates the Word output. It then gathers
 * the manager's check rows, adds cover-page, missing-import and package-build failures, and
 * finally decides for each row whether a locate action can be offered. GenerateFileBegin does the
 * packaging that both this check and the real generate step use. It stages the template file and
 * attachments under a per-project folder and zips them to GenerateViewModel.SavePath. The two
 * methods share state through the GenerateViewModel instance, so SavePath must be set before
 * GenerateFileBegin runs.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.PelterixZgys;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss
{
    /// <summary>
    /// 校验商务标业务类
    /// </summary>
    public class CheckAndVerifyFileBuss_PelterixZgys : CheckVmBussBase
    {
        public CheckAndVerifyFileBuss_PelterixZgys(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // Each key is a file name read from the project BaseDir, and its value is the suffix
            // appended to the project code to name the copy inside the package. GenerateFileBegin
            // walks these entries in insertion order and creates signature info only for the
            // BidBd1FileName entry.
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add(StaticObj.BidBd1FileName, StaticObj.BidderFileEndingStr);
            ZipBidderFileListHast.Add(StaticObj.BidBd2FileName, StaticObj.BidderEbidFileStr);
        }

        /// <summary>
        /// 投标压缩文件列表
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;

        /// <summary>
        /// 获取要校验文件的对象集合
        /// </summary>
        /// <returns></returns>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(
            BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)//处理检查方案文件
        {
            // Any exception in the steps below is caught and turned into a single "系统异常" row with
            // isPass false, so callers always receive a collection rather than an exception. The
            // one exception to this is a Word generation failure, which returns null.
            try
            {
                var xmlNamepace = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "XmlNamepace");
                // The template directory is built by plain concatenation (app base + template root
                // + template file name + namespace + backslash). When it is absent, the template
                // archive is unpacked and the returned directory is used instead.
                var tempBaseDir = AppDomain.CurrentDomain.BaseDirectory + StaticObj.TemplateFileBaseDir + CurrentProjectInfo.TemplateFileName + xmlNamepace + @"\";
                if (!Directory.Exists(tempBaseDir))
                {
                    tempBaseDir = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, xmlNamepace);
                }

                var xelementConfig = CurrentProjectInfo.XElementConfig;
                var baseDir = CurrentProjectInfo.BaseDir;

                // The template's BidBd1 file overwrites any copy already in the project directory.
                // GetGenerateFile below works on that copy, and GenerateFileBegin refuses to
                // package when it is missing.
                File.Copy(tempBaseDir + StaticObj.BidBd1FileName, baseDir + StaticObj.BidBd1FileName, true);

                string ebidWordPath = "";

                // The flag is read before generation and written back after the checks, so callers
                // see the value it had on entry whatever the steps in between do to it.
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;//是否需要重新生成相关的文件
                // On failure, ebidWordPath carries the text shown in the warning. The method then
                // returns null with isPass false, skipping every later check.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref ebidWordPath, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, baseDir + StaticObj.BidBd1FileName, xelementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, tempBaseDir))
                {
                    MessageBoxService.Warning("生成Word报错：" + ebidWordPath);
                    isPass = false;
                    return null;
                }

                // This runs after generation and before the manager builds the check rows from the
                // project.
                CurrentProjectInfo.GetHideOrDiabledTableIds();

                // Rows whose CheckResult equals StaticObj.CommonStr are treated as failures
                // throughout this method. Every failure row added below uses that marker.
                var tempBidderFileInfo = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                var tempThreadSafeObservableCollection = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                isPass = true;
                //是否全通过
                isPass = isPass && tempBidderFileInfo.All(x => x.CheckResult != StaticObj.CommonStr);

                tempThreadSafeObservableCollection.AddRange(tempBidderFileInfo);

                //检查上传的投标文件和提交的项目编号与标题名称是否一致
                var prjCode = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目代码").Select(x=>x.Value).FirstOrDefault();
                var prjName = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目名称").Select(x => x.Value).FirstOrDefault();
                ProjectTable projectTable = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == "投标文件封面");
                if (projectTable != null && projectTable.TabRows!=null)
                {
                    foreach (var tabRow in projectTable.TabRows)
                    {
                        // Cover rows are compared only when a 项目编号 cell holds content other
                        // than the placeholder underscores; rows where that cell still holds the
                        // placeholder are not checked at all.
                        if (tabRow.TabRows.Values.Any(x => x.Name == "项目编号" && x.Value != ("_______")))
                        {
                            var targetCell = tabRow.TabRows.Values.FirstOrDefault(x => x.Name == "项目编号");
                            if (targetCell!=null)
                            {
                                // Both sides are trimmed and null is treated as empty. For
                                // example, a cell " ABC " matches the code "ABC", and a null cell
                                // matches a missing project code.
                                if ((targetCell.Value??"").Trim() != (prjCode??"").Trim())
                                {
                                    tempThreadSafeObservableCollection.Add(new CheckAndVerifyFileInfo()
                                    {
                                        Idx = (tempThreadSafeObservableCollection.Count + 1).ToString(),
                                        CheckContent = "投标文件封面",
                                        CheckResult = StaticObj.CommonStr,
                                        ErrorInfo = "项目编号标注不一致",
                                        WordFieldName = "投标文件封面2.1",
                                    });
                                    isPass = false;
                                }
                            }

                            targetCell = tabRow.TabRows.Values.FirstOrDefault(x => x.Name == "项目名称");
                            if (targetCell != null)
                            {
                                if ((targetCell.Value ?? "").Trim() != (prjName ?? "").Trim())
                                {
                                    tempThreadSafeObservableCollection.Add(new CheckAndVerifyFileInfo()
                                    {
                                        Idx = (tempThreadSafeObservableCollection.Count + 1).ToString(),
                                        CheckContent = "投标文件封面",
                                        CheckResult = StaticObj.CommonStr,
                                        ErrorInfo = "项目名称标注不一致",
                                        WordFieldName = "投标文件封面2.1",
                                    });
                                    isPass = false;
                                }
                            }
                        }
                    }
                }

                //检查未导入的必需内容
                var notImportTemplateWordConfListInfo = CurrentProjectInfo.WordTemplateConfigList.Where(t => (t.IsMustImport == true && t.IsImported != true)
                 || (t.IsImportBillFxzb == true && t.IsImportBillFxzbed != true)).ToList();
                // Any matching entry fails the check, even one that is pending only its Fxzb bill
                // import.
                if (notImportTemplateWordConfListInfo != null && notImportTemplateWordConfListInfo.Count > 0)
                {
                    isPass = false;
                    foreach (var item in notImportTemplateWordConfListInfo)
                    {
                        // Rows are added only for entries not yet imported. An entry that is
                        // imported but lacks only its Fxzb bill import sets isPass false without
                        // adding a row.
                        if (item.IsImported != true)
                        {
                            tempThreadSafeObservableCollection.Add(new CheckAndVerifyFileInfo()
                            {
                                CheckContent = item.Name,
                                CheckResult = StaticObj.CommonStr,
                                ErrorInfo = "未找到需要导入的内容",
                                Idx = (tempThreadSafeObservableCollection.Count + 1).ToString(),
                                IsVisibilityLocation = System.Windows.Visibility.Visible,
                                WordFieldName = item.Idx + "#" + item.ParentIdx,
                            });
                        }
                    }
                }

                // The trial package is built only when asked for and only when no failure row
                // exists yet. This check reads the collection, not isPass.
                if (isCheckBuildFile)
                {
                    if (!tempThreadSafeObservableCollection.Any(x => x.CheckResult == StaticObj.CommonStr))
                    {
                        #region 生成EBID文件


                        var generateVM = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var tempOldSavePath = generateVM.SavePath;
                        // GenerateFileBegin reads SavePath as its output target, so pointing it at
                        // a unique temp file here keeps the user's chosen path untouched. The
                        // finally block restores the previous value even if packaging or
                        // verification throws.
                        generateVM.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".ebid";//投标的ebid文件路径
                        try
                        {

                        var genInfo = "";

                        // With isShowMsg false, a missing template file, a missing attachment or a
                        // zip error makes GenerateFileBegin return without any message. In those
                        // cases genInfo is not used.
                        GenerateFileBegin(false, ref genInfo);

                        CheckEbidFile checkEbidFile = new CheckEbidFile();

                        // The package written to SavePath is opened into a second unique temp
                        // location for verification.
                        checkEbidFile.Initialize(generateVM.SavePath, 7, Path.GetTempPath() + Guid.NewGuid().ToString());

                        checkEbidFile.FileVerify();

                        // A non-empty ErrMsg is the only sign of a failed verification used here.
                        // It becomes an error row through GenEbidFileErrorInfo.
                        if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                        {
                            GenEbidFileErrorInfo(CurrentProjectInfo, tempThreadSafeObservableCollection, checkEbidFile.ErrMsg, "生成ebid文件异常");
                            isPass = false;
                        }

                        // The temp package is deleted only when verification finishes without
                        // throwing. The finally still restores SavePath either way.
                        File.Delete(generateVM.SavePath);
                        }
                        finally
                        {
                            generateVM.SavePath = tempOldSavePath;
                        }


                        #endregion
                    }
                }

                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;

                //定位字段检查
                var containFieldList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(new char[] { ',' })).Distinct().ToList();
                containFieldList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());

                // A row can be located only when its field name, or the code
                // Env_PelterixZgys.GetLocationFieldCode maps it to, appears in containFieldList.
                // Rows with an empty field name are always hidden.
                foreach (var item in tempThreadSafeObservableCollection)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                    }
                    else if (containFieldList.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        // The mapped code replaces the row's WordFieldName even when it then fails
                        // the lookup and the row is hidden.
                        item.WordFieldName = Env_PelterixZgys.GetLocationFieldCode(item.WordFieldName);
                        if (!string.IsNullOrEmpty(item.WordFieldName))
                        {
                            if (containFieldList.Contains(item.WordFieldName))
                            {
                                item.IsVisibilityLocation = System.Windows.Visibility.Visible;
                            }
                            else
                            {
                                item.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                            }
                        }
                        else
                        {
                            item.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                        }
                    }
                }

                return tempThreadSafeObservableCollection;
            }
            catch (Exception ex)
            {
                // The full exception text is logged. The row shown to the user carries only the
                // inner exception's message when there is one, and the outer message otherwise.
                LogHelper.WriteLog("验证异常_StackTrace" + ex?.ToString());

                isPass = false;
                var tempThreadSafeObservableCollection = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                tempThreadSafeObservableCollection.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "系统异常",
                    CheckContent = "系统发生异常",
                    CheckResult = StaticObj.CommonStr,
                    ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                    IsVisibilityLocation = System.Windows.Visibility.Hidden
                });

                return tempThreadSafeObservableCollection;
            }
        }

        /// <summary>
        /// 生成文件前置方法
        /// </summary>
        /// <param name="isShowMsg"></param>
        /// <param name="genInfo"></param>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // When no GenerateViewModel instance exists, nothing is packaged and genInfo is left
            // as passed in.
            var generateM = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            if (generateM != null)
            {
                #region 生成EBID签名文件
                var savePath = generateM.SavePath;

                string messageStr = string.Empty;
                #region 第一层校验
                // Staging lives under the app base directory in a folder keyed by project ID, so
                // projects do not share staging files.
                var tempdir = AppDomain.CurrentDomain.BaseDirectory + StaticObj.ScreenWordFileBaseDirName + generateM.CurrentProjectInfo.ProjectID;
                var tempBdPath = generateM.CurrentProjectInfo.BaseDir + StaticObj.BidBd1FileName;
                //校验bid应用环境
                if (!File.Exists(tempBdPath))
                {
                    messageStr = "签名文件不存在，请重新校验文件。";

                    if (isShowMsg)
                    {
                        generateM.MessageBoxService.Error(messageStr);
                    }

                    return;
                }
                #endregion

                #region 第二层校验
                //拷贝bid应用环境目录
                var tempCopyFileDir = @"Bidder.1";

                // Bidder.1 is deleted and recreated so files left from an earlier run are not
                // packed into this one. Its whole contents become the zip root at the end.
                if (Directory.Exists(tempdir + @"\" + tempCopyFileDir))
                {
                    Directory.Delete(tempdir + @"\" + tempCopyFileDir, true);
                }

                Directory.CreateDirectory(tempdir + @"\" + tempCopyFileDir);

                var tempCopyFilesDir = tempdir + @"\" + tempCopyFileDir + StaticObj.BindFilesFileFullName;

                if (Directory.Exists(tempCopyFilesDir))
                {
                    Directory.Delete(tempCopyFilesDir, true);
                }

                Directory.CreateDirectory(tempCopyFilesDir);

                //复制投标附件目录
                var tempCopyFileDir2 = tempdir + @"\" + tempCopyFileDir + @"\Bidder.2\";

                // Attachments are staged in Bidder.2 inside Bidder.1, so they end up inside the
                // package.
                if (Directory.Exists(tempCopyFileDir2))
                {
                    Directory.Delete(tempCopyFileDir2, true);
                }

                Directory.CreateDirectory(tempCopyFileDir2);

                var attachmentFileInfoList = generateM.CurrentProjectInfo.AttachmentFileInfoList.ToList();
                var attachmentDir = generateM.CurrentProjectInfo.AttachmentDir;
                //拷贝Bid附件
                foreach (var item in attachmentFileInfoList)
                {
                    // RelativePath is appended to AttachmentDir as is, so it must already carry
                    // any needed separator. The staged copy is named FileName + "." + FileFormat.
                    var tempFilePath = attachmentDir + item.RelativePath;
                    // A single missing attachment ends packaging at once, with no zip and no
                    // change to SavePath.
                    if (!File.Exists(tempFilePath))
                    {
                        if (isShowMsg)
                        {
                            generateM.MessageBoxService.Warning(@"该附件不存在，请检查" + item.FileName + "是否被删除");
                        }

                        return;
                    }

                    File.Copy(tempFilePath, tempCopyFileDir2 + @"\" + item.FileName + '.' + item.FileFormat, true);
                }

                #region ZipFileList省略
                var pCode = generateM.CurrentProjectInfo.ProjectCode;


                foreach (var item in ZipBidderFileListHast)
                {
                    // Each entry copies BaseDir + key to the staging folder as project code +
                    // value. For example, with code P1 and suffix S, the copy is named "P1S".
                    File.Copy(generateM.CurrentProjectInfo.BaseDir + item.Key, tempCopyFilesDir + @"\" + pCode + item.Value, true);

                    //生成签名信息
                    if (item.Key == StaticObj.BidBd1FileName)
                    {
                        var tempFilePath = tempCopyFilesDir + @"\" + pCode + item.Value;

                        // The MD5 is taken from the staged copy, the same bytes that go into the
                        // package.
                        var md5 = FileEncryptTool.GetMD5(tempFilePath);

                        var signDoc = XElement.Load(tempFilePath);

                        var stampCAPubckeyTitle = XmlHelper.GetXmlAttributeValue(signDoc, "StampCAPubckeyTitle");
                        var stampCAPubckeySN = XmlHelper.GetXmlAttributeValue(signDoc, "StampCAPubckeySN");

                        var sealCAPubckeyTitle = XmlHelper.GetXmlAttributeValue(signDoc, "SealCAPubckeyTitle");
                        var sealCAPubckeySN = XmlHelper.GetXmlAttributeValue(signDoc, "SealCAPubckeySN");

                        // The format arguments are placed in a fixed order (MD5, stamp CA title,
                        // stamp CA serial, seal CA title, seal CA serial), which
                        // StaticObj.GenerateSignMsg's placeholders must follow.
                        genInfo = string.Format(StaticObj.GenerateSignMsg
                           , md5
                           , stampCAPubckeyTitle
                           , stampCAPubckeySN
                           , sealCAPubckeyTitle
                           , sealCAPubckeySN);
                    }
                }

                #endregion
                #endregion

                #region 第三步压缩 拷贝文件
                var tempGenEbidPath = tempdir + "\\" + StaticObj.GenerateEbidDir;

                if (!Directory.Exists(tempGenEbidPath))
                {
                    Directory.CreateDirectory(tempGenEbidPath);
                }

                // The saved package keeps SavePath's extension. A SavePath ending ".ebid" gives an
                // intermediate name of 14 timestamp digits followed by ".ebid".
                var suffix = savePath.LastIndexOf('.');
                tempGenEbidPath = tempGenEbidPath + "\\";
                tempGenEbidPath = tempGenEbidPath + DateTime.Now.ToString("yyyyMMddHHmmss") + savePath.Substring(suffix);

                try
                {
                    // The zip is built in the GenerateEbidDir folder and then copied over
                    // SavePath, replacing any existing file there. Both staging folders are
                    // removed only after that copy succeeds.
                    ZipHelper.ZipFiles(tempdir + @"\" + tempCopyFileDir, tempGenEbidPath, false, true);
                    File.Copy(tempGenEbidPath, savePath, true);

                    File.Delete(tempGenEbidPath);
                    //删除文件
                    Directory.Delete(tempdir + @"\" + tempCopyFileDir, true);
                    Directory.Delete(tempdir + "\\" + StaticObj.GenerateEbidDir, true);

                    ////写入
                    var tempEbidFileSha1 = FileHelper.SHA1File(generateM.SavePath);
                    var tempWriteLog = "EBID文档SHA256：" + tempEbidFileSha1
                                       + "\r\nMac校验码：" + string.Join(";", HardwareHelper.GetAllMacInfo()) + "\r\n硬盘序列号：" + string.Join(";", HardwareHelper.GetAllDiskDriveInfo());
                    genInfo = genInfo + tempWriteLog;
                }
                catch (Exception ex)
                {
                    // A zip, copy, delete or hashing error stops here. The error is reported only
                    // when isShowMsg is set, and genInfo keeps only the signature text.
                    if (isShowMsg)
                    {
                        generateM.MessageBoxService.Error(@"生成EBID文件出错：" + ex.Message);
                    }
                    return;
                }

                if (isShowMsg)
                {
                    generateM.MessageBoxService.Info("操作成功！");
                }


                #endregion

                #endregion
            }
        }
    }
}
