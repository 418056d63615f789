/*
 * Runs the pre-build checks for a bidder project in the PelterixZgys area and builds its bid
 * package. GetCheckAndVerifyFileInfoInfoList copies the template's configdoc.xml into the
 * project's FileIndex folder as endpricecheck.dat and generates from it. It then gathers check
 * rows from CheckAndVerifyFileManager and adds rows for empty evaluation-method files and
 * date-order rules. If no row failed and isCheckBuildFile is set, it builds a temporary package
 * through GenerateFileBegin and verifies it with CheckEbidFile. GenerateFileBegin refuses to run
 * until endpricecheck.dat exists, so the check must come first; both methods share the
 * GenerateViewModel returned by ViewModelExtensions.GetVM and its SavePath.
 */
using System;
using System.Windows;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.PelterixZgys;
using Ciac.EbidFile;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.ViewModel.Areas.PelterixZgys.VmBuss
{
    /// <summary>
    /// Area-specific check and package business built on CheckVmBussBase, which receives the window
    /// manager and message box service; MessageBoxService used below comes from that base.
    /// </summary>
    public class CheckAndVerifyFileBuss_PelterixZgys : CheckVmBussBase
    {
        /// <summary>
        /// Maps a file name in the project folder to the suffix appended to ProjectCode when
        /// GenerateFileBegin copies it into acptdoc; for example, ProjectCode "P01" with this entry
        /// gives acptdoc\P01endpricecheck.dat. Every entry is copied, and only the
        /// endpricecheck.dat key adds to genInfo.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast = null;
        public CheckAndVerifyFileBuss_PelterixZgys(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            ZipTenderFileListHast = new Dictionary<string, string>();

            // The single entry is the file the check writes at the goalFile path, which is why
            // GenerateFileBegin tests for its presence before copying.
            ZipTenderFileListHast.Add("endpricecheck.dat", "endpricecheck.dat");
        }

        /// <summary>
        /// 获取检查过程中的检查信息
        /// </summary>
        /// <param name="CurrentProjectInfo"></param>
        /// <param name="isPass"></param>
        /// <returns></returns>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                // Template folder is Temp\<TemplateFileName><ZBTemplates>\. If that folder is missing,
                // the template is unzipped and the folder it is unzipped to is used.
                var xElementConfig = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "ZBTemplates");
                // ZBTemplates is appended straight onto TemplateFileName with no separator, so the
                // folder name is the two strings joined.
                string TemplatePath = AppDomain.CurrentDomain.BaseDirectory + "\\Temp\\" + CurrentProjectInfo.TemplateFileName + xElementConfig + "\\";
                if (!Directory.Exists(TemplatePath))
                {
                    //先解压目录没有生成
                    TemplatePath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, xElementConfig) + "\\";
                }
                //项目文件目录
                var ProjectPath = AppDomain.CurrentDomain.BaseDirectory + "\\FileIndex\\" + CurrentProjectInfo.ProjectID;
                // configdoc.xml is copied over endpricecheck.dat with overwrite on every run, so
                // each check starts again from the template's config; a missing configdoc.xml
                // throws and ends in the catch below as a single error row.
                string sourceFile = TemplatePath + "configdoc.xml";
                string goalFile = ProjectPath + "\\endpricecheck.dat";
                Directory.CreateDirectory(ProjectPath);
                File.Copy(sourceFile, goalFile, true);
                string Msg = null;
                // Saved before generation and written back after packaging, so any change to
                // IsNeedUpdateWord made by those steps does not persist on the project.
                bool IsNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                //生成文件
                if (CheckAndVerifyFileManager.GetGenerateFile(ref Msg, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, goalFile
                    , CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, TemplatePath) == false)
                {
                    // On a generation failure the method warns the user, sets isPass to false and
                    // returns null instead of a collection, so callers must handle a null result
                    // as well as failed rows.
                    MessageBoxService.Warning("生成文件失败" + Msg);
                    isPass = false;
                    return null;
                }
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                // These rows come from the manager and are added first; every row added later
                // takes Idx as the current count plus one, so numbering continues from them.
                List<CheckAndVerifyFileInfo> CheckAndVerifyFileInfoList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);

                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> ChcekAndVerifyFileList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();

                isPass = true;
                // The date rules below add failed rows; isPass is updated from the rows once
                // they have all run.
                isPass &= CheckAndVerifyFileInfoList.All(x => x.CheckResult != "不通过");
                ChcekAndVerifyFileList.AddRange(CheckAndVerifyFileInfoList);

                //判断Word中包含的项目专用号的项目编号是否为空
                var ProjectCode = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "projectcode_val8_val9_val17_val21").Select(x => x.Value).FirstOrDefault();
                // This rule runs only when the project-code field holds the literal marker
                // "项目编号为空" and there is at least one tech article; each article with an empty
                // PfbzName is listed by its Name in a single failed row.
                if (ProjectCode == "项目编号为空" && CurrentProjectInfo.TechArticlesList != null && CurrentProjectInfo.TechArticlesList.Count > 0)
                {
                    var EmpFileError = new List<string>();
                    foreach (var item in CurrentProjectInfo.TechArticlesList)
                    {
                        if (string.IsNullOrEmpty(item.PfbzName))
                        {
                            EmpFileError.Add(item.Name);
                        }
                    }

                    if (EmpFileError.Count > 0)
                    {
                        ChcekAndVerifyFileList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "检查评标办法的专用表格",
                            CheckResult = "不通过",
                            ErrorInfo = "模板文件与评标办法不匹配模板包含的如下评标办法文件为空：" + string.Join(",", EmpFileError) + "；请检查招标人是否上传正确的招投标文件并重新解压模板.",
                            Idx = (ChcekAndVerifyFileList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "TechVerifyTemplate待填充_1"
                        });
                        // Set directly here, although the recomputation over all rows after the
                        // date rules would also catch this failure.
                        isPass = false;
                    }
                }
                var priceOpenTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "val8").Select(x => x.Value).FirstOrDefault();
                if (!string.IsNullOrEmpty(priceOpenTime))
                {
                    // The parsed value is not kept; a non-empty value that cannot be parsed
                    // throws, and the catch below turns the whole result into one error row.
                    DateTime.Parse(priceOpenTime);
                }
                var priceOpenDay = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "val9").Select(x => x.Value).FirstOrDefault();
                if (!string.IsNullOrEmpty(priceOpenDay))
                {
                    DateTime.Parse(priceOpenDay);
                }
                var ReceiveTimeStart = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "checkdate_val8_val9_val17_val21").Select(x => x.Value).FirstOrDefault();
                var ReceiveTimeEnd = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "val10").Select(x => x.Value).FirstOrDefault();
                var ReviewDateStart = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "val13").Select(x => x.Value).FirstOrDefault();
                var ReviewDateEnd = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "checkdate_val13_val14").Select(x => x.Value).FirstOrDefault();
                var priceOpenDate = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "deadline_val13_val14").Select(x => x.Value).FirstOrDefault();
                // Each date stays null when its field is missing or empty, and every rule below
                // runs only when both of its dates have values, so a missing date skips that rule.
                // d1 is read from checkdate_val8_val9_val17_val21, d2 from val10, d3 from val13,
                // d4 from checkdate_val13_val14 and d5 from deadline_val13_val14.
                DateTime? d1 = null;
                DateTime? d2 = null;
                DateTime? d3 = null;
                DateTime? d4 = null;
                DateTime? d5 = null;

                // DateTime.Parse uses the current culture, and text it cannot read throws into the
                // catch block rather than producing a failed row.
                if (!string.IsNullOrEmpty(ReceiveTimeStart))
                {
                    d1 = DateTime.Parse(ReceiveTimeStart);
                }

                if (!string.IsNullOrEmpty(ReceiveTimeEnd))
                {
                    d2 = DateTime.Parse(ReceiveTimeEnd);
                }

                if (!string.IsNullOrEmpty(ReviewDateStart))
                {
                    d3 = DateTime.Parse(ReviewDateStart);
                }

                if (!string.IsNullOrEmpty(ReviewDateEnd))
                {
                    d4 = DateTime.Parse(ReviewDateEnd);
                }

                if (!string.IsNullOrEmpty(priceOpenDate))
                {
                    d5 = DateTime.Parse(priceOpenDate);
                }

                if (d4.HasValue && d2.HasValue)
                {
                    // The review end date must fall at least 4 days after the receive end date.
                    // Example: receive end of the 1st with review end of the 4th fails, while the
                    // 5th passes. Only the lower bound is checked, even though the message gives a
                    // 4 to 30 day range.
                    if (d4.Value < d2.Value.AddDays(4) )
                    {
                        ChcekAndVerifyFileList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "检车评标时间格式",
                            CheckResult = "不通过",
                            ErrorInfo = "评标日期应在开标后4日至30日内，请重新核对时间后再点击【生成标书】",
                            Idx = (ChcekAndVerifyFileList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "checkdate_val13_val14"
                        });
                    }
                }

                
                if(d5.HasValue && d2.HasValue)
                {
                    // The comparison is strict, so equal times also fail: d5 and d2 both set to
                    // the same day at 09:00 add this row.
                    if (d5.Value <= d2.Value)
                    {
                        ChcekAndVerifyFileList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "检车评标时间格式",
                            CheckResult = "不通过",
                            ErrorInfo = "开标日期应在投标截止时间之后，请重新核对时间后再点击【生成标书】",
                            Idx = (ChcekAndVerifyFileList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "opendate_val8_val9_val17_val21"
                        });
                    }
                }

                if (d1.HasValue && d5.HasValue)
                {
                    // A row is added when d1 is on or before d5, so this rule passes only when d1
                    // is strictly later than d5; for example, d1 at 10:00 and d5 at 09:00 on the
                    // same day pass.
                    if (d1.Value <= d5.Value)
                    {
                        ChcekAndVerifyFileList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "检车评标时间格式",
                            CheckResult = "不通过",
                            ErrorInfo = "投标截止时间应在开标时间之前，请重新核对时间后再点击【生成标书】",
                            Idx = (ChcekAndVerifyFileList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "deadline_val13_val14"
                        });
                    }
                }

                if (d3.HasValue && d1.HasValue)
                {
                    // Times of day count as well as days: with d1 on the 1st at 09:00, d3 on the
                    // 5th at 08:00 is earlier than d1 plus four days and fails, while the 5th at
                    // 09:00 passes.
                    if (d3.Value < d1.Value.AddDays(4) )
                    {
                        ChcekAndVerifyFileList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "检车评标时间格式",
                            CheckResult = "不通过",
                            ErrorInfo = "评标日期应在开标后4日至30日内，请重新核对时间后再点击【生成标书】",
                            Idx = (ChcekAndVerifyFileList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "checkdate_val8_val9_val17_val21"
                        });
                    }
                }


                // Recomputed over the whole collection, so manager rows, the empty-file row and
                // the date rows all decide isPass.
                isPass &= ChcekAndVerifyFileList.All(x => x.CheckResult != "不通过");
                //生成标书
                if (isCheckBuildFile)
                {
                    // The package is built and verified only when no row, including the date rows,
                    // is marked "不通过".
                    var notPassFile = ChcekAndVerifyFileList.Any(x => x.CheckResult == "不通过");
                    if (!notPassFile)
                    {
                        // The shared view model's SavePath is swapped for a fresh temp .zip so
                        // that GenerateFileBegin writes there; the finally block puts the user's
                        // path back even if generation or verification throws.
                        GenerateViewModel bidViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var genfilePath = bidViewModel.SavePath;
                        bidViewModel.SavePath = Path.GetTempPath() + System.Guid.NewGuid().ToString() + @".zip";
                        try
                        {
                        string genInfo = "";
                        // isShowMsg is false, so no message box appears; GenerateFileBegin reports
                        // its own zip failures only by returning early, and the genInfo it fills
                        // is not used here.
                        GenerateFileBegin(false, ref genInfo);
                        CheckEbidFile ebidFileDrive = new CheckEbidFile();
                        // CheckEbidFile gets the temp package and another fresh temp path; a
                        // non-empty ErrMsg after FileVerify is turned into rows by
                        // GenEbidFileErrorInfo and fails the check.
                        ebidFileDrive.Initialize(bidViewModel.SavePath, 7, Path.GetTempPath() + System.Guid.NewGuid().ToString());
                        ebidFileDrive.FileVerify();
                        if (!string.IsNullOrEmpty(ebidFileDrive.ErrMsg))
                        {
                            GenEbidFileErrorInfo(CurrentProjectInfo, ChcekAndVerifyFileList, ebidFileDrive.ErrMsg, "CheckAndVerifyFileBuss_PelterixZgys");
                            isPass = false;
                        }
                        // The temp package is deleted only after verification returns; if anything
                        // before this throws, the file stays and the outer catch handles the
                        // error.
                        File.Delete(bidViewModel.SavePath);
                        }
                        finally
                        {
                            bidViewModel.SavePath = genfilePath;
                        }
                    }
                }
                //是否需要更新标签属性给各个模板
                CurrentProjectInfo.IsNeedUpdateWord = IsNeedUpdateWord;
                //映射字段是否在隐藏字段中
                List<string> HideFieldNameList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                HideFieldNameList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                foreach (var item in ChcekAndVerifyFileList)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        // Rows without a field name, such as those added by GenEbidFileErrorInfo
                        // when they lack one, cannot be located, so the button is hidden.
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else
                    {
                        if (HideFieldNameList.Contains(item.WordFieldName))
                        {
                            item.IsVisibilityLocation = Visibility.Visible;
                        }
                        else
                        {
                            // The row's WordFieldName is overwritten with the mapped code, so
                            // after this loop rows that were not found directly carry the mapped
                            // name, or an empty one.
                            item.WordFieldName = Env_PelterixZgys.GetLocationFieldCode(item.WordFieldName);
                            if (!string.IsNullOrEmpty(item.WordFieldName))
                            {
                                if (HideFieldNameList.Contains(item.WordFieldName))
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
                                //hast 表无法定位
                                item.IsVisibilityLocation = Visibility.Hidden;
                            }
                        }

                    }
                }
                return ChcekAndVerifyFileList;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("生成报价一览表错误"+ex.ToString());
                isPass = false;
                var ChcekAndVerifyFileList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // Any exception in the steps above ends here: the log gets the full exception,
                // isPass is false, and the caller sees one row with Idx "-1", the exception
                // message and a hidden locate button.
                ChcekAndVerifyFileList.Add(new CheckAndVerifyFileInfo() { Idx = "-1", CheckContent = "检查错误", CheckResult = "不通过", ErrorInfo = ex.Message, IsVisibilityLocation = Visibility.Hidden });
                return ChcekAndVerifyFileList;
            }
        }


        /// <summary>
        /// 生成标书
        /// </summary>
        /// <param name="isShowMsg">是否弹出消息</param>
        /// <param name="genInfo"></param>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // Reads the project and SavePath from the shared GenerateViewModel, so SavePath must
            // be set before the call, as the check does with its temp path.
            GenerateViewModel bidViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            string Msg = "";
            // endpricecheck.dat, which the check writes, is the marker that a check has been run;
            // without it nothing is generated and the method returns silently unless isShowMsg
            // is set.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\FileIndex\\" + bidViewModel.CurrentProjectInfo.ProjectID + "\\"+ "endpricecheck.dat"))
            {
                // Without endpricecheck.dat nothing is built; genInfo is left as passed in and the
                // method returns without an error to the caller.
                Msg = "未合格时，不能生成标书!";
                if (isShowMsg) { bidViewModel.MessageBoxService.Error(Msg); }
                return;
            }

            //标书保存路径包括标书号
            var newfilePath = AppDomain.CurrentDomain.BaseDirectory + "\\FileIndex\\" + bidViewModel.CurrentProjectInfo.ProjectID;
            //标书目录
            var BidDir = "Bid";
            //用来存放标书的目录
            var goalPath = newfilePath + "\\" + BidDir;
            //先删除目录
            if (Directory.Exists(goalPath))
            {
                // The Bid folder is removed recursively and recreated, so every package is built
                // from an empty folder and nothing from an earlier run is zipped.
                Directory.Delete(goalPath, true);
            }

            //创建目录,用来存放标书
            Directory.CreateDirectory(goalPath);

            //配置文件放在acptdoc目录中
            var JsonDir = goalPath + @"\acptdoc";
            if (Directory.Exists(JsonDir))
            {
                Directory.Delete(JsonDir, true);
            }
            Directory.CreateDirectory(JsonDir);

            //维护标书内容word和excel目录
            var ContentDir = goalPath + @"\documents";
            if (Directory.Exists(ContentDir))
            {
                Directory.Delete(ContentDir, true);
            }
            Directory.CreateDirectory(ContentDir);

            // Attachments below decide whether this folder exists at all in the package.
            var tenderFileDir = goalPath + @"\tenderfile";
            // tenderfile is deleted but not recreated; it is created below only if an attachment
            // of type pelterix_zb_ybzd exists.
            if (Directory.Exists(tenderFileDir))
            {
                Directory.Delete(tenderFileDir, true);
            }



            // ProjectCode becomes the prefix of every file name copied into acptdoc.
            var bidderAgencyCode = bidViewModel.CurrentProjectInfo.ProjectCode;

            foreach (var item in ZipTenderFileListHast)
            {
                //拷贝文件
                File.Copy(newfilePath + "\\" + item.Key, JsonDir + "\\" + bidderAgencyCode + item.Value, true);
                // Only endpricecheck.dat (the check's filled copy of configdoc.xml) contributes to
                // genInfo: its MD5 and four version and time attributes, separated by slashes.
                if (item.Key == "endpricecheck.dat")
                {
                    var File1 = JsonDir + "\\" + bidderAgencyCode + item.Value;
                    var MD5 = FileEncryptTool.GetMD5(File1);
                    var xDoc = XElement.Load(File1);
                    // genInfo is replaced, not appended, and reads like
                    // "配置文件MD5:<md5>-<XMLVersion>/<XMLOutBoundedId>/<XMLTime>/<SystemVersion>",
                    // with the four values taken from attributes of the copied file.
                    genInfo = string.Format("配置文件MD5:{0}-{1}/{2}/{3}/{4}", MD5,
                        XmlHelper.GetXmlAttributeValue(xDoc, "XMLVersion"),
                        XmlHelper.GetXmlAttributeValue(xDoc, "XMLOutBoundedId"),
                        XmlHelper.GetXmlAttributeValue(xDoc, "XMLTime"),
                        XmlHelper.GetXmlAttributeValue(xDoc, "SystemVersion")
                        );
                }
            }

            

            //拷贝附件到标书附件目录
            var BidderAttachmentFileInfoList = bidViewModel.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            var TenderAttachmentDir = bidViewModel.CurrentProjectInfo.AttachmentDir;
            // Attachments whose source file is missing are skipped without notice;
            // pelterix_zb_ybzd files go to tenderfile and all others go to documents, named
            // FileName, a dash and FileFormat, so "a" with "pdf" becomes "a-pdf" and same-named
            // files overwrite each other.
            foreach (var item in BidderAttachmentFileInfoList)
            {
                // RelativePath is joined to AttachmentDir with no separator added, so one of them
                // must supply it.
                var sourcePath = TenderAttachmentDir + item.RelativePath;
                if (!File.Exists(sourcePath))
                {
                    continue;
                }
                if(item.FileType == AttachmentType.pelterix_zb_ybzd)
                {
                    if (!Directory.Exists(tenderFileDir))
                    {
                        Directory.CreateDirectory(tenderFileDir);
                    }
                    File.Copy(sourcePath, tenderFileDir + "\\" + item.FileName + "-" + item.FileFormat, true);
                }
                else
                {
                    File.Copy(sourcePath, ContentDir + "\\" + item.FileName + "-" + item.FileFormat, true);
                }
                
            }

            var CZipFileName = newfilePath + @"\cztb";
            if (!Directory.Exists(CZipFileName))
            {
                Directory.CreateDirectory(CZipFileName);
            }
            // SavePath must contain a '.', because LastIndexOf would return -1 and Substring would
            // throw before the try; the zip is named with a yyMMddHHmmss timestamp plus that
            // extension, such as ".zip".
            int Lastidx = bidViewModel.SavePath.LastIndexOf('.');
            CZipFileName = CZipFileName + @"\" + DateTime.Now.ToString("yyMMddHHmmss") + bidViewModel.SavePath.Substring(Lastidx);
            try
            {
                // The Bid folder is zipped into cztb, copied to SavePath, and then the zip, Bid
                // and cztb are deleted, so only the project folder's own files such as
                // endpricecheck.dat remain.
                ZipHelper.ZipFiles(goalPath, CZipFileName, false, true);
                //拷贝到目标位置
                File.Copy(CZipFileName, bidViewModel.SavePath, true);
                File.Delete(CZipFileName);
                //删除目标目录，只剩下流传文件
                Directory.Delete(goalPath, true);
                Directory.Delete(newfilePath + @"\cztb", true);

                var SHA1 = Ciac.EbidFile.Helper.FileHelper.SHA1File(bidViewModel.SavePath);
                // Appends a new line with the SHA1 of the final package and the MAC and disk
                // lists, each joined with ';'.
                genInfo += string.Format("\r\n生成标书Hash：{0}/MAC:{1}/硬盘：{2}", SHA1, string.Join(";", HardwareHelper.GetAllMacInfo()), string.Join(";", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // A failure while zipping, copying or deleting shows an error only when isShowMsg
                // is set and logs just the stack trace; genInfo keeps only its config part, the
                // Bid or cztb folders may remain, and no success message is shown.
                if (isShowMsg) { bidViewModel.MessageBoxService.Error("生成文件出错" + ex.Message); }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            if (isShowMsg) { bidViewModel.MessageBoxService.Info("生成标书成功!"); }
        }

    }
}
