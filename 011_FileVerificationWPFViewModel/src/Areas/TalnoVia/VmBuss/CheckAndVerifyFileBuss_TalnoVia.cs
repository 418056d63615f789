/*
 * Runs the TalnoVia bid-file check and builds the bid package that the check inspects.
 * GetCheckAndVerifyFileInfoInfoList copies the template's Bidder.xml into Temp\<ProjectID>. It
 * asks CheckAndVerifyFileManager to generate tags and validate, then adds its own list and date
 * rows. If no row failed and isCheckBuildFile is set, it calls GenerateFileBegin against a
 * throwaway zip path and runs CheckEbidFile on the result. GenerateFileBegin needs the copied XML,
 * so validation must run first, and both methods share the GenerateViewModel, whose SavePath the
 * check swaps and then restores. Last, each row's location visibility is set from the Word
 * template config.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.TalnoVia;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.TalnoVia.VmBuss
{
    /// <summary>
    /// Overrides the base check and generate steps for the TalnoVia area; ZipTenderFileListHast
    /// decides which files from the project temp folder go into the package.
    /// </summary>
    public class CheckAndVerifyFileBuss_TalnoVia : CheckVmBussBase
    {
        /// <summary>
        /// Each key is a file name inside the project's temp folder (the one the check generates from
        /// the template's Bidder.xml). Each value is appended after ProjectCode to name the copy in
        /// the 原始目录 folder.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;
        public CheckAndVerifyFileBuss_TalnoVia(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            // With this single entry, GenerateFileBegin copies the validation XML into 原始目录 as
            // ProjectCode followed by Bidder.xml (code P01 gives P01Bidder.xml), and this key is
            // also what triggers the MD5 and attribute read there.
            ZipTenderFileListHast = new Dictionary<string, string>();
            ZipTenderFileListHast.Add("文件校验Xml_技术专家城电子标书.xml", "Bidder.xml");
        }

        /// <summary>
        /// Returns the rows shown to the user and sets isPass. It returns null only when tag
        /// generation fails, and on any exception it returns a one-row failing list instead of
        /// throwing. Each added row takes Idx from the list size at the moment it is added.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                //获取config中定义的zb文件文件夹名key
                string templateFileDirkey = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TemplateFileDirkey");

                //从数据库获得的文檔路径
                string templateFileBaseDir = AppDomain.CurrentDomain.BaseDirectory + @"Area\" + CurrentProjectInfo.TemplateFileName + templateFileDirkey + @"\";
                // If that folder is missing, the template is unzipped and the folder it is unzipped to
                // is used.
                if (!Directory.Exists(templateFileBaseDir))
                {
                    //创建目录解压
                    templateFileBaseDir = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, templateFileDirkey) + "\\";
                }

                // Per-project work folder; GenerateFileBegin looks for the copied XML here, so
                // this copy is what lets generation run, and it overwrites any XML left by an
                // earlier check.
                string templateFileDir = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + CurrentProjectInfo.ProjectID;
                Directory.CreateDirectory(templateFileDir);
                File.Copy(templateFileBaseDir + "Bidder.xml", templateFileDir + @"\文件校验Xml_技术专家城电子标书.xml", true);

                //是否需要更新word中的工期
                bool isModified = CurrentProjectInfo.IsNeedUpdateWord;

                //是否需要生成文件
                string genFileInfo = null;
                // Generates tags into the copied XML using the template folder; on failure genInfo
                // holds the reason, shown after the fixed prefix, and the method stops with isPass
                // false and no list.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref genFileInfo, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, templateFileDir + @"\文件校验Xml_技术专家城电子标书.xml"
                    , CurrentProjectInfo.XElementConfig
                    , CurrentProjectInfo.ValidateList
                    , CurrentProjectInfo.TableValidateList
                    , null
                    , null
                    , templateFileBaseDir
                    ))
                {
                    MessageBoxService.Warning("新建投标文件标签时" + genFileInfo);
                    isPass = false;
                    return null;
                }


                CurrentProjectInfo.GetHideOrDiabledTableIds();
                List<CheckAndVerifyFileInfo> resultList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> checkAndVerifyFileInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();

                isPass = true;
                // isPass drops to false if any manager row reads 不通过; an empty result leaves it
                // true, since All is true on an empty list.
                isPass = isPass & resultList.All(x => x.CheckResult != "不通过");
                checkAndVerifyFileInfoList.AddRange(resultList);

                //外观评审文件列表验证
                if (CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Env_TalnoVia.ZbFileId
                    ).Select(x => x.Value).FirstOrDefault() == "6" && CurrentProjectInfo.TechArticlesList != null && CurrentProjectInfo.TechArticlesList.Count > 0)
                {
                    // Runs only when the ZbFileId field's value is exactly "6" and tech articles
                    // exist. Every article with a null or empty PfbzName is named in one failing
                    // row, joined with commas, however many there are.
                    List<string> pfbznameIsNullList = new List<string>();
                    foreach (var techArticles in CurrentProjectInfo.TechArticlesList)
                    {
                        if (string.IsNullOrEmpty(techArticles.PfbzName))
                        {
                            pfbznameIsNullList.Add(techArticles.Name);
                        }
                    }
                    if (pfbznameIsNullList.Count > 0)
                    {
                        checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "外观评审文件列表验证",
                            CheckResult = "不通过",
                            ErrorInfo = "以下文件排序为空，不能装订" + string.Join(",", pfbznameIsNullList) + "。请登录【湖南省信息类、工程类、服务类招标投标综合管理系统-湖南省信息类、工程类、服务类电子交易助手】下载相应的外观评审文件列表【文件列表.xml】文件,放到Config文件夹下即可。",
                            Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "窗口"
                        });
                        isPass = false;
                    }
                }


                // FirstOrDefault gives null when a field is absent, which skips the matching parse
                // below and every check that needs that date.
                var startTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Env_TalnoVia.TbsjId).Select(x => x.Value).FirstOrDefault();
                var endtime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Env_TalnoVia.TbjzsjId).Select(x => x.Value).FirstOrDefault();
                var remakeSartTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Env_TalnoVia.BzrqsjId).Select(x => x.Value).FirstOrDefault();
                var remaKeEndTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Env_TalnoVia.BzjzsjId).Select(x => x.Value).FirstOrDefault();
                var auctionTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "6E53EC7D-E229-4924-A72C-E5FCC1E1B458").Select(x => x.Value).FirstOrDefault();
                var lhttb_kbsjId = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "lhttb_kbsjId").Select(x => x.Value).FirstOrDefault();
                var lhttb_cssj = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "lhttb_cssj").Select(x => x.Value).FirstOrDefault();
                var lhttb_tzbmsjId = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "lhttb_tzbmsjId").Select(x => x.Value).FirstOrDefault();
                DateTime? tbsjTime = null;
                if (!string.IsNullOrEmpty(startTime))
                {
                    // DateTime.Parse throws on text it cannot read; that lands in the outer catch,
                    // so one bad date turns the whole result into a single failing row.
                    tbsjTime = DateTime.Parse(startTime);
                }

                DateTime? tbjzsjTime = null;
                if (!string.IsNullOrEmpty(endtime))
                {
                    tbjzsjTime = DateTime.Parse(endtime);
                }

                DateTime? bzrqsjTime = null;
                if (!string.IsNullOrEmpty(remakeSartTime))
                {
                    bzrqsjTime = DateTime.Parse(remakeSartTime);
                }

                DateTime? bzjzsjTime = null;
                if (!string.IsNullOrEmpty(remaKeEndTime))
                {
                    bzjzsjTime = DateTime.Parse(remaKeEndTime);
                }


                DateTime? kbsjTime = null;
                if (!string.IsNullOrEmpty(lhttb_kbsjId))
                {
                    kbsjTime = DateTime.Parse(lhttb_kbsjId);
                }


                // The auction time comes from the field whose name is the fixed GUID string, read
                // above into auctionTime.
                DateTime? cssjTime = null;
                if (!string.IsNullOrEmpty(auctionTime))
                {
                    cssjTime = DateTime.Parse(auctionTime);
                }

                if (tbjzsjTime != null && tbsjTime != null)
                {
                    // The deadline must be at least four full days after the start: a start on
                    // Monday at 09:00 needs a deadline of Friday 09:00 or later, so Friday 08:59
                    // fails. Date rows leave isPass as it is, but they still stop the build step
                    // below, which reads the list.
                    if (tbjzsjTime < tbsjTime.Value.AddDays(4))
                    {
                        checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "开标日期验证",
                            CheckResult = "不通过",
                            ErrorInfo = "投标截止时间不能小于投标时间4个自然天",
                            Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = Env_TalnoVia.TbjzsjId
                        });
                    }
                }

                // Equal times fail too, since the auction must be strictly later than the
                // deadline.
                if (cssjTime != null && tbjzsjTime != null && cssjTime <= tbjzsjTime)
                {
                    checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                    {
                        CheckContent = "开标日期验证",
                        CheckResult = "不通过",
                        ErrorInfo = "竞价（竞拍）时间应大于投标截止时间，请修改！",
                        Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "auctionTimeRadioDatePickerEdit"
                    });
                }

                // The remark-confirm start must be strictly later than the auction time; this runs
                // only when both are set.
                if (bzrqsjTime != null && cssjTime != null && bzrqsjTime <= cssjTime)
                {
                    checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                    {
                        CheckContent = "开标日期验证",
                        CheckResult = "不通过",
                        ErrorInfo = "备注确认开始时间应大于竞拍时间，请修改！",
                        Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "bzqrsjTimeRadioDatePickerEdit"
                    });
                }

                // Tests the raw string, not the parsed value: an empty string passes this test but
                // leaves kbsjTime null, and a lifted comparison with null is false, so no row is
                // added. Otherwise the opening must be four days or more after the deadline.
                if (lhttb_kbsjId != null && tbjzsjTime != null)
                {
                    if (kbsjTime < tbjzsjTime.Value.AddDays(4))
                    {
                        checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "开标日期验证",
                            CheckResult = "不通过",
                            ErrorInfo = "开标日期不能小于投标截止日期4个自然天，请修改！",
                            Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = Env_TalnoVia.KbsjId
                        });
                    }
                }

                // Fails when the auction is at or before the opening time; if kbsjTime is null the
                // comparison is false and nothing is added.
                if (lhttb_kbsjId != null && cssjTime != null && cssjTime <= kbsjTime)
                {
                    checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                    {
                        CheckContent = "开标日期验证",
                        CheckResult = "不通过",
                        ErrorInfo = "竞价（竞拍）时间应大于开标时间，请修改！",
                        Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "auctionTimeRadioDatePickerEdit"
                    });
                }



                // The package is built and checked only when isCheckBuildFile is set, and the
                // inner test skips it whenever any row so far, from the manager or from the date
                // and list checks, reads "不通过".
                if (isCheckBuildFile)
                {
                    //电子文件校验
                    if (!checkAndVerifyFileInfoList.Any(x => x.CheckResult == "不通过"))
                    {

                        // GenerateFileBegin reads SavePath from this same view model, so pointing
                        // it at a temp zip sends the build away from the user's chosen path; the
                        // finally block puts that path back even if building or checking throws.
                        var vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);

                        //需要生成文件
                        //设置生成文件路径
                        string WinSavePath = vm.SavePath;
                        vm.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".zip";
                        try
                        {

                        //生成文件
                        string genInfo = string.Empty;
                        // With isShowMsg false generation shows no dialogs, and its own errors are
                        // logged and swallowed; the genInfo text is not used here.
                        GenerateFileBegin(false, ref genInfo);

                        CheckEbidFile ced = new CheckEbidFile();
                        // Checks the built zip, given a fresh temp folder path; a non-empty ErrMsg
                        // marks the package as failed and is turned into rows by
                        // GenEbidFileErrorInfo.
                        ced.Initialize(vm.SavePath, 4, Path.GetTempPath() + Guid.NewGuid().ToString());
                        ced.FileVerify();
                        if (!string.IsNullOrEmpty(ced.ErrMsg))
                        {
                            GenEbidFileErrorInfo(CurrentProjectInfo, checkAndVerifyFileInfoList, ced.ErrMsg, new string[] { "投标文件加密c标" });
                            isPass = false;
                        }
                        // Only the temp zip is removed; nothing is written to the user's path
                        // restored in the finally block.
                        File.Delete(vm.SavePath);
                        }
                        finally
                        {
                            vm.SavePath = WinSavePath;
                        }
                    }
                }


                // Restores the flag read at the start, so any change the generation and check
                // calls made to IsNeedUpdateWord is discarded.
                CurrentProjectInfo.IsNeedUpdateWord = isModified;

                // 定义一个列表，存储所有需要设置为显示的WordFieldName
                List<string> visibleLocations = CurrentProjectInfo.WordTemplateConfigList
                    .Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName))
                    .SelectMany(x => x.ContainwordFieldName.Split(','))
                    .Distinct()
                    .ToList();

                // Bookmark names are added to the split ContainwordFieldName entries; duplicates
                // across the two sources only affect the Contains lookups below, not their
                // results.
                visibleLocations.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());

                // 循环更新所有不显示的WordFieldName
                foreach (var item in checkAndVerifyFileInfoList)
                {
                    // A row is visible only if its field name, or else the code
                    // GetLocationFieldCode maps it to, is in visibleLocations; rows with no field
                    // name are always hidden.
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else
                    {
                        if (visibleLocations.Contains(item.WordFieldName))
                        {
                            item.IsVisibilityLocation = Visibility.Visible;
                        }
                        else
                        {
                            // The mapped code replaces WordFieldName on the row even when it comes
                            // back empty, so a row named 窗口 stays visible only if 窗口 or its mapped
                            // code is listed.
                            item.WordFieldName = Env_TalnoVia.GetLocationFieldCode(item.WordFieldName);
                            if (!string.IsNullOrEmpty(item.WordFieldName))
                            {
                                if (visibleLocations.Contains(item.WordFieldName))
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
                }

                return checkAndVerifyFileInfoList;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed date parse, file copy or generation step, ends
                // here; rows built so far are dropped and a single hidden-location row carries
                // ex.Message.
                LogHelper.WriteLog("文件校验报错" + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> checkAndVerifyFileInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "1",
                    CheckContent = "文件校验",
                    CheckResult = "不通过",
                    ErrorInfo = ex.Message,
                    IsVisibilityLocation = Visibility.Hidden

                });
                return checkAndVerifyFileInfoList;
            }
        }

        /// <summary>
        /// Builds the package zip at vm.SavePath from the project temp folder and returns summary
        /// text in genInfo: the MD5 and XML attributes of the copied validation XML, then the SHA1
        /// of the saved zip with MAC and disk info. With isShowMsg false no dialog appears, which
        /// is how the check step calls it.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            string msg = "";
            // Generation requires the XML produced by a prior validation. Without it, the method
            // returns with genInfo unchanged.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + vm.CurrentProjectInfo.ProjectID + @"\文件校验Xml_技术专家城电子标书.xml"))
            {
                msg = "请先验证文件，再生成投标文件";
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error(msg);
                }
                return;
            }
            //副本目录
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + vm.CurrentProjectInfo.ProjectID;
            // The package folder is rebuilt from empty on each run; 原始目录 and 自制文件 inside it are
            // created at once, while 变更文件 is only deleted here and made later if a change
            // attachment exists.
            string specialDirectoryName = "生成的投标文件";
            string tempDirectoryName = baseDirectory + @"\" + specialDirectoryName;
            if (Directory.Exists(tempDirectoryName))
            {
                Directory.Delete(tempDirectoryName, true);
            }
            Directory.CreateDirectory(tempDirectoryName);

            string orginlDirectoryName = tempDirectoryName + @"\原始目录";
            if (Directory.Exists(orginlDirectoryName))
            {
                Directory.Delete(orginlDirectoryName, true);
            }
            //创建原始目录
            Directory.CreateDirectory(orginlDirectoryName);

            string ZzwjDirectoryName = tempDirectoryName + @"\自制文件";
            if (Directory.Exists(ZzwjDirectoryName))
            {
                Directory.Delete(ZzwjDirectoryName, true);
            }
            //创建自制文件目录
            Directory.CreateDirectory(ZzwjDirectoryName);

            string ChangeDirectoryName = tempDirectoryName + @"\变更文件";
            if (Directory.Exists(ChangeDirectoryName))
            {
                Directory.Delete(ChangeDirectoryName, true);
            }
            string ProjectCode = vm.CurrentProjectInfo.ProjectCode;

            //压缩完文档后的路径
            #region 复制文件
            //验证并生成副本
            foreach (var item in ZipTenderFileListHast)
            {
                // Overwrites any earlier copy; a missing source makes File.Copy throw to the
                // caller, since this part is outside the method's own try.
                File.Copy(baseDirectory + @"\" + item.Key, orginlDirectoryName + @"\" + ProjectCode + item.Value, true);

                if (item.Key == "文件校验Xml_技术专家城电子标书.xml")
                {
                    //获取g类特征码、目录Id、父目录Id
                    var md5 = FileEncryptTool.GetMD5(orginlDirectoryName + @"\" + ProjectCode + item.Value);
                    var xelement = System.Xml.Linq.XElement.Load(orginlDirectoryName + @"\" + ProjectCode + item.Value);

                    genInfo = string.Format(@"投标文件特征码：{0}{1}父目标ID：{1}{2}目标类型：{1}{3}源文件目录：{1}{4}"
                        , md5
                       , XmlHelper.GetXmlAttributeValue(xelement, "DirectoryID")
                       , XmlHelper.GetXmlAttributeValue(xelement, "ParentDirectorID")
                       , XmlHelper.GetXmlAttributeValue(xelement, "DirectoryType")
                       , XmlHelper.GetXmlAttributeValue(xelement, "SrcPathAttach")
                    );

                }
            }

            //获取附件
            var attachmentList = vm.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            string attachmentBaseDir = vm.CurrentProjectInfo.AttachmentDir;
            foreach (var attachement in attachmentList)
            {
                // Attachments whose file is missing are skipped; each copy is named
                // FileName.FileFormat, so two attachments with the same name and format overwrite
                // one another.
                string attachmentPath = attachmentBaseDir + attachement.RelativePath;
                if (File.Exists(attachmentPath))
                {
                    if (attachement.FileType == AttachmentType.变更文件)
                    {
                        if (!Directory.Exists(ChangeDirectoryName))
                        {
                            Directory.CreateDirectory(ChangeDirectoryName);
                        }
                        File.Copy(attachmentPath, ChangeDirectoryName + @"\" + attachement.FileName + "." + attachement.FileFormat, true);
                    }
                    else
                    {
                        File.Copy(attachmentPath, ZzwjDirectoryName + @"\" + attachement.FileName + "." + attachement.FileFormat, true);
                    }
                }
            }

            // The zip is first written to a 自制文件 folder directly under the project folder, outside
            // the package folder being zipped.
            string genPathDir = baseDirectory + @"\自制文件";
            if (!Directory.Exists(genPathDir))
            {
                Directory.CreateDirectory(genPathDir);
            }


            // The zip gets a timestamp name with SavePath's extension: for a SavePath ending in
            // abc.zip, indexw points at the dot and Substring yields .zip.
            int indexw = (vm.SavePath.LastIndexOf('.'));
            genPathDir = genPathDir + @"\" + DateTime.Now.ToString("yyyyMMddHHmmsss") + vm.SavePath.Substring(indexw);
            #endregion

            try
            {
                //执行压缩
                ZipHelper.ZipFiles(tempDirectoryName, genPathDir, false, true);


                // After the copy to SavePath, the staging zip and both temp folders are removed;
                // if a step throws, cleanup stops there, and only the package folder is rebuilt on
                // the next run.
                File.Copy(genPathDir, vm.SavePath, true);
                File.Delete(genPathDir);
                //删除临时文件夹
                Directory.Delete(tempDirectoryName, true);
                Directory.Delete(baseDirectory + @"\自制文件", true);

                //获取文件的sha1 到文件字段
                string sha1 = FileHelper.SHA1File(vm.SavePath);
                // Appended to the MD5 text; the SHA1 is taken from the final file at SavePath
                // after the copy.
                genInfo += string.Format(@"投标文件电子资质加盖签名(SHA1)：{0}{1}加盖签名时间：{2}", sha1, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // On failure genInfo keeps only the MD5 part, only the stack trace is logged, and
                // the method returns without the success message.
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error("生成文件出错：" + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            if (isShowMsg)
            {
                vm.MessageBoxService.Info("生成成功！");
            }
        }
    }
}
