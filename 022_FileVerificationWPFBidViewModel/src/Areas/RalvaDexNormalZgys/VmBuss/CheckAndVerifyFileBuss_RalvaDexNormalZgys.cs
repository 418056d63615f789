/*
 * Checks a project's prepared bid documents for this area and builds its packaged .ebid file. The
 * check method unpacks or reuses the extracted template and copies its BidderFile.xml into the
 * project folder. It then regenerates the working files and collects result rows from the shared
 * custom checks, from name comparisons against an imported table and from missing imports. If
 * nothing has failed and a build check is requested, it points the shared GenerateViewModel's save
 * path at a temp file, runs GenerateFileBegin silently and verifies the output with CheckEbidFile.
 * GenerateFileBegin zips attachments and the project's XML files to that save path and stops early
 * unless the copied BidderFile.xml is present.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormalZgys;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    /// <summary>
    ///     校验编制文件
    /// </summary>
    public class CheckAndVerifyFileBuss_RalvaDexNormalZgys : CheckVmBussBase
    {
        #region 构造方法


        //投标人技术文件
        public Dictionary<string, string> ZipBidderFileListHast;

        /// <summary>
        ///  构造方法
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        public CheckAndVerifyFileBuss_RalvaDexNormalZgys(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // Maps a file name in the project's BaseDir to the suffix it gets inside the package's
            // BillFile folder, where the project code is put in front of it. For example, code
            // "P01" turns BidderFile.xml into "P01" followed by the first value.
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add("BidderFile.xml", "福建工程量清单与最高投标限价文件电子评审.xml");
            ZipBidderFileListHast.Add("WordTemplateConfig.xml", "福建工程量清单与最高投标限价清单配置电子评审.xml");

        }

        #endregion

        #region override

        /// <summary>
        /// 编制文件校验
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                // The configTime attribute keeps one extraction folder per published template
                // version.
                var configTime = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "configTime");

                // The path ends with a backslash, so file names are appended to it directly below.
                string unzipFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\SavaData\ExtractDirectory\" + CurrentProjectInfo.TemplateFileName + configTime + @"\";

                if (!System.IO.Directory.Exists(unzipFilePath))
                {
                    // UnZipBidTemplateFile returns the folder it used, which replaces the computed
                    // path.
                    unzipFilePath = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, configTime);
                }
                var tempPath = CurrentProjectInfo.BaseDir;
                // This overwrites any earlier copy in the project folder. GenerateFileBegin
                // requires this file in BaseDir and stops without it.
                File.Copy(unzipFilePath + "BidderFile.xml", tempPath + "BidderFile.xml",true);

                string genInfo = null;
                // The flag is saved here and restored after the generation and test-build steps,
                // so it leaves with the value it had on entry whatever those calls set.
                var tempIsNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;


                // genInfo is passed by reference and carries the failure text shown in the warning
                // below.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref genInfo, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, tempPath + "BidderFile.xml",
                    CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, unzipFilePath))
                {
                    MessageBoxService.Warning("生成临时文件异常。异常信息：" + genInfo);
                    isPass = false;
                    // On this path the method returns null rather than an empty collection, so
                    // callers must handle null as well as isPass false.
                    return null;
                }

                // The hidden or disabled table ids are gathered before the custom checks run,
                // which may rely on them.
                CurrentProjectInfo.GetHideOrDiabledTableIds();

                //自定义的校验项
                var list = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);

                var checkAndVerifyFileInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                isPass = true;
                // Any custom row whose result reads "不通过" fails the whole check. An empty list
                // passes.
                isPass = isPass && list.All(x => x.CheckResult != "不通过");
                checkAndVerifyFileInfoList.AddRange(list);


                //工程名称
                var tempProNames = from t in CurrentProjectInfo.ProjectInfoList
                                   where t.Name == "GCGLGYSDL_GCMC"
                                   select t.Value;
                // FirstOrDefault yields null when no project info entry has this name. The
                // comparison below treats null as an empty string.
                var tempProName = tempProNames.FirstOrDefault();

                //标段名称
                var tempBdNames = from t in CurrentProjectInfo.ProjectInfoList
                                  where t.Name == "GCGLGYSDL_BDMC"
                                  select t.Value;
                var tempBdName = tempBdNames.FirstOrDefault();

                // Inside the imported table, only rows that have a cell MC equal to "工程名称" are
                // compared. In each such row, the SBZ cell is checked against the project name and
                // the ZBYJ cell against the section name.
                ProjectTable table = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == "GCRTCLGZSYPL");
                if (table != null && table.TabRows != null)
                {
                    foreach (ProjectSpecializedRowInfo t in table.TabRows)
                    {
                        if (t.TabRows.Values.Any(x => x.Name == "MC" && x.Value == "工程名称"))
                        {
                            var tempColInfo = t.TabRows.Values.FirstOrDefault(x => x.Name == "SBZ");
                            if (tempColInfo != null)
                            {
                                // The comparison trims both sides and treats null as empty. A null
                                // SBZ value therefore passes only when the project name is also
                                // missing or blank.
                                if ((tempColInfo.Value ?? "").Trim() != (tempProName ?? "").Trim())
                                {
                                    // Idx counts up from the rows already in the list, so a
                                    // failure added to three rows gets "4".
                                    checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                                    {
                                        Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                        CheckContent = "导入检查",
                                        CheckResult = "不通过",
                                        ErrorInfo = "导入的工程名称与最高投标限价电子评审资料不符",
                                        WordFieldName = "GCGLGYSDL_GCMC"
                                    });
                                    isPass = false;
                                }
                            }
                            // This is the same row as the SBZ check above, so one matching row can
                            // add two failures.
                            var tempColInfo1 = t.TabRows.Values.FirstOrDefault(x => x.Name == "ZBYJ");
                            if (tempColInfo1 != null)
                            {
                                if ((tempColInfo1.Value ?? "").Trim() != (tempBdName ?? "").Trim())
                                {
                                    checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                                    {
                                        Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                        CheckContent = "导入检查",
                                        CheckResult = "不通过",
                                        ErrorInfo = "导入的标段名称与最高投标限价电子评审资料不符",
                                        WordFieldName = "GCGLGYSDL_BDMC"
                                    });
                                    isPass = false;
                                }
                            }
                        }
                    }
                }


                // An entry is listed if it must be imported but has not been, or if it needs the
                // Fxzb bill import that has not been done.
                var needImportList = CurrentProjectInfo.WordTemplateConfigList.Where(t =>
                 (t.IsMustImport == true && t.IsImported != true) ||
                 (t.IsImportBillFxzb == true && t.IsImportBillFxzbed != true)).ToList();

                if (needImportList != null && needImportList.Count > 0)
                {
                    // isPass goes false for every listed entry, but the loop adds a row only for
                    // entries whose IsImported is not true. An entry missing only the Fxzb import
                    // therefore fails the check without adding a row.
                    isPass = false;
                    foreach (var t in needImportList)
                    {
                        if (t.IsImported != true)
                        {

                            // WordFieldName is built as Idx "." ParentIdx, and the location pass
                            // at the end may change or hide it. The Visible set here is
                            // recalculated there too.
                            checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                CheckContent = t.Name,
                                CheckResult = "不通过",
                                ErrorInfo = "未导入文件",
                                Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Visible,
                                WordFieldName = t.Idx + "." + t.ParentIdx
                            });
                        }
                    }
                }

                var tempUnZipDir = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "configTime"); //报价文件以发布时压缩的时间为目录


                if (isCheckBuildFile)
                {
                    // The test build runs only when no row so far reads "不通过".
                    if (!checkAndVerifyFileInfoList.Any(x => x.CheckResult == "不通过"))
                    {
                        // The GenerateViewModel instance fetched here is the one GenerateFileBegin
                        // reads. Its SavePath is switched, and the finally block below puts it
                        // back even if the build or the verification throws.
                        GenerateViewModel generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var temp = generateViewModel.SavePath;
                        // A new GUID per run gives a fresh test file, and the ".ebid" extension
                        // matters because GenerateFileBegin names its zip after the save path's
                        // extension.
                        generateViewModel.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + "_test.ebid";
                        try
                        {
                        string genInfo1 = "";
                        // isShowMsg false keeps the build silent, and the genInfo text it produces
                        // is discarded. GenerateFileBegin packs from the view model's
                        // CurrentProjectInfo, not from the method's parameter.
                        GenerateFileBegin(false, ref genInfo1);

                        CheckEbidFile checkEbidFile = new CheckEbidFile();
                        checkEbidFile.Initialize(generateViewModel.SavePath, 4, Path.GetTempPath() + Guid.NewGuid().ToString());
                        checkEbidFile.FileVerify();
                        // A non-empty ErrMsg from the verifier becomes result rows through
                        // GenEbidFileErrorInfo and fails the check.
                        if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                        {
                            GenEbidFileErrorInfo(CurrentProjectInfo, checkAndVerifyFileInfoList, checkEbidFile.ErrMsg, new[] { "查看要求" });
                            isPass = false;
                        }
                        // The test package is deleted only after a verification run that does not
                        // throw. If an exception is thrown first, the outer catch handles it and
                        // this line is skipped.
                        File.Delete(generateViewModel.SavePath);
                        }
                        finally
                        {
                            generateViewModel.SavePath = temp;
                        }
                    }
                }
                // Restores the flag saved before generation.
                CurrentProjectInfo.IsNeedUpdateWord = tempIsNeedUpdateWord;

                // Location targets are the distinct parts of every comma-separated
                // ContainwordFieldName, followed by each config's BookMark. For example, "A,B" and
                // "B" give A and B.
                var tempcontainList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName))
                                                                                .SelectMany(x => x.ContainwordFieldName.Split(','))
                                                                                .Distinct().ToList();

                tempcontainList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());

                foreach (var t in checkAndVerifyFileInfoList)
                {
                    // Rows without a field name have no place in the Word document to jump to, so
                    // their locate action is hidden.
                    if (string.IsNullOrEmpty(t.WordFieldName))
                    {
                        //不需要处理
                        t.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else
                    {
                        if (tempcontainList.Contains(t.WordFieldName))
                        {
                            t.IsVisibilityLocation = Visibility.Visible;
                        }
                        else
                        {
                            // Names not found directly are translated by the area environment's
                            // code mapping, and the row keeps the translated name, or an empty
                            // one. The row is visible only if the translated name is non-empty and
                            // is itself a target.
                            t.WordFieldName = Env_RalvaDexNormalZgys.GetLocationFieldCode(t.WordFieldName);
                            if (!string.IsNullOrEmpty(t.WordFieldName))
                            {
                                if (tempcontainList.Contains(t.WordFieldName))
                                {
                                    t.IsVisibilityLocation = Visibility.Visible;
                                }
                                else
                                {
                                    t.IsVisibilityLocation = Visibility.Hidden;
                                }
                            }
                            else
                            {
                                t.IsVisibilityLocation = Visibility.Hidden;
                            }

                        }
                    }
                }

                return checkAndVerifyFileInfoList;

            }
            catch (Exception e)
            {
                // Any exception in the steps above, including from the test build, lands here. The
                // caller then gets a single failing row instead of an exception.
                LogHelper.WriteLog("校验报价文件异常信息；" + e);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> list = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // The inner exception's message is preferred because it is usually more specific
                // than the wrapper's.
                list.Add(new CheckAndVerifyFileInfo
                {

                    Idx = "1",
                    CheckContent = "导入检查",
                    CheckResult = "不通过",
                    ErrorInfo = e.InnerException != null ? e.InnerException.Message : e.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });

                return list;
            }


        }

        /// <summary>
        ///  生成文件
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // Without a GenerateViewModel instance the method does nothing and leaves genInfo
            // unchanged.
            GenerateViewModel generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);

            if (generateViewModel != null)
            {
                // The package is written to the save path that is current when the method runs,
                // which the check above switches to a temp file.
                var genPath = generateViewModel.SavePath;
                string genFileName = string.Empty;
                string tempPath = string.Empty;
                // The required file is the BidderFile.xml the check generates in the project folder.
                string tempGenerateSavePath = AppDomain.CurrentDomain.BaseDirectory + @"TempOperationSavaFile\" + generateViewModel.CurrentProjectInfo.ProjectID;

                string tempGenerateFilePath = generateViewModel.CurrentProjectInfo.BaseDir + "BidderFile.xml";

                // The message is stored in genFileName and shown only when isShowMsg is set. A
                // silent caller only learns of this from the missing output file.
                if (!File.Exists(tempGenerateFilePath))
                {
                    genFileName = "缺少生成操作相关文件，请先确认已正确生成投标人造价电子标书";
                    if (isShowMsg)
                    {
                        generateViewModel.MessageBoxService.Error(genFileName);
                    }
                    return;
                }

                var tempdir = "TempTemplateFile";
                var tempDirPath = tempGenerateSavePath + @"\" + tempdir;
                // The staging folder is removed and created again, so each build starts from an
                // empty TempTemplateFile containing the Resource and BillFile folders.
                if (Directory.Exists(tempDirPath))
                {
                    Directory.Delete(tempDirPath, true);
                }

                Directory.CreateDirectory(tempDirPath);
                string resourceDirPath = tempDirPath + @"\Resource";
                if (Directory.Exists(resourceDirPath))
                {
                    Directory.Delete(resourceDirPath, true);
                }
                Directory.CreateDirectory(resourceDirPath);
                tempPath = tempDirPath + @"\BillFile";
                if (Directory.Exists(tempPath))
                {
                    Directory.Delete(tempPath, true);
                }
                Directory.CreateDirectory(tempPath);



                // Each attachment is copied from AttachmentDir plus its relative path into
                // Resource as FileName.FileFormat, and an existing copy is overwritten.
                var attachmentFileInfoList = generateViewModel.CurrentProjectInfo.AttachmentFileInfoList.ToList();
                var baseResourceDir = generateViewModel.CurrentProjectInfo.AttachmentDir;
                foreach (var fileInfo in attachmentFileInfoList)
                {
                    var fromPath = baseResourceDir + fileInfo.RelativePath;
                    // A single missing attachment stops the build before packaging, so no file is
                    // written to the save path.
                    if (!File.Exists(fromPath))
                    {
                        if (isShowMsg)
                        {
                            generateViewModel.MessageBoxService.Warning("附件文件不存在，文件名称：" + fileInfo.FileName + "，请重新发布操作规范后进行制作。");
                        }
                        return;
                    }
                    File.Copy(fromPath, resourceDirPath + @"\" + fileInfo.FileName + "." + fileInfo.FileFormat, true);
                }

                var projectCode = generateViewModel.CurrentProjectInfo.ProjectCode;
                foreach (var t in ZipBidderFileListHast)
                {
                    // The target name puts the project code in front of each suffix from
                    // ZipBidderFileListHast.
                    File.Copy(generateViewModel.CurrentProjectInfo.BaseDir + t.Key, tempPath + @"\" + projectCode + t.Value, true);

                    if (t.Key == "BidderFile.xml")
                    {
                        //复制操作相关文件到临时文件
                        var tempPath1 = tempPath + @"\" + projectCode + t.Value;
                        // The MD5 hash is taken from the copy placed in the package, and the
                        // certificate values are root attributes of that same XML.
                        var md5 = FileEncryptTool.GetMD5(tempPath1);

                        XElement xElement = XElement.Load(tempPath1);

                        // genInfo is assigned here rather than appended to, so any text the caller
                        // passed in is replaced by this certificate block.
                        genInfo = string.Format(@"
Certificate=></Certificate>
<CertOrgName>{1}</CertOrgName>
<CertEncryptCode>{2}</CertEncryptCode>
<CertName>{3}</CertName>
<ClearWord_MD5>{0}</ClearWord_MD5>
<CertEffectiveDate>{4}</CertEffectiveDate>
", md5,
        XmlHelper.GetXmlAttributeValue(xElement, "CertOrgName"),
        XmlHelper.GetXmlAttributeValue(xElement, "CertEncryptCode"),
        XmlHelper.GetXmlAttributeValue(xElement, "CertName"),
        XmlHelper.GetXmlAttributeValue(xElement, "CertEffectiveDate"));
                    }
                }

                var zipDir = tempGenerateSavePath + @"\PackagingTemp\";
                if (!Directory.Exists(zipDir))
                {
                    Directory.CreateDirectory(zipDir);
                }

                // The zip takes a timestamp name with the save path's extension, for example
                // ".ebid". The save path must contain a dot, because Substring(-1) would throw
                // here, before the try block.
                var zip = zipDir + @"\" + DateTime.Now.ToString("yyyyMMddhhmmss") + genPath.Substring(genPath.LastIndexOf('.'));
                try
                {
                    // The archive is first built in PackagingTemp and then copied over the save
                    // path, so the save path receives only an archive that was finished.
                    ZipHelper.ZipFiles(tempDirPath, zip, false, true);

                    //最终文件
                    File.Copy(zip, genPath, true);
                    File.Delete(zip);

                    Directory.Delete(tempDirPath, true);
                    // Both staging folders are removed only after a successful copy. A failure
                    // leaves them for the next build's delete step.
                    Directory.Delete(tempGenerateSavePath + @"\PackagingTemp\", true);


                    // The SHA1 hash is read from SavePath, which matches genPath unless the view
                    // model changed in between.
                    string sha1 = Ciac.EbidFile.Helper.FileHelper.SHA1File(generateViewModel.SavePath);

                    // The hash, all MAC addresses and all disk serials are appended after the
                    // certificate block, with the lists joined by commas.
                    genInfo += string.Format(@"
XorSha1={0}
MACAddress={1}
DiskSn={2}", sha1, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
                }
                catch (Exception ex)
                {
                    // On a packaging error genInfo may still hold the certificate block without
                    // the hardware lines.
                    if (isShowMsg)
                    {
                        generateViewModel.MessageBoxService.Error("生成异常：" + ex.Message);
                    }
                    return;
                }
                // The success message is shown only on the interactive path. The check's silent
                // build gets no dialog.
                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Info("生成成功！");
                }

            }
        }

        #endregion
    }
}
