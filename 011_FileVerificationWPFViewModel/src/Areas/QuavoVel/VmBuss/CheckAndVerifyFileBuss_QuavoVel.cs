/*
 * Runs this area's pre-submission check and builds the bid package from the same workspace.
 * GetCheckAndVerifyFileInfoInfoList copies the template export into the project's workspace folder
 * and has CheckAndVerifyFileManager fill and validate it. It then appends this area's own rule
 * rows: bill items not imported, date gaps, clause 2, 8, 11 and 13 consistency, and fee rates by
 * detail row count. Every failing row added here clears isPass. When asked and nothing has failed,
 * it calls GenerateFileBegin to build a trial package to a temp path and verifies it.
 * GenerateFileBegin needs the export written by the check; it stages that export and the
 * attachments, zips them to the view model's SavePath and writes a summary into genInfo.
 */
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.QuavoVel;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Business.DataManager;
using Caliburn.Micro;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    public class CheckAndVerifyFileBuss_QuavoVel : CheckVmBussBase
    {
        /// <summary>
        /// Key is a file name inside the project workspace folder. Value is the suffix appended to
        /// the project code to name its copy in the package's log folder. GenerateFileBegin copies
        /// every entry, so adding an entry adds a file to each package.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;
        public CheckAndVerifyFileBuss_QuavoVel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            ZipTenderFileListHast = new Dictionary<string, string>();
            // Maps each workspace file name to the name it gets in the log folder, where it is
            // prefixed with the project code: the bidder export the check generates.
            ZipTenderFileListHast.Add(FileVerification.EnvironmentUtil.BaseEnv.BaseEnv.BidderExportFileXml, FileVerification.EnvironmentUtil.BaseEnv.BaseEnv.BidderExportFileXml);
        }
        /// <summary>
        /// Returns null only when generating the export fails, and a one-row error list when any
        /// exception escapes. Otherwise it returns the full result list. isPass is assigned on
        /// every path, including the catch.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            string result = string.Empty;
            try
            {
                //获取当前工程模板名
                string templateFileName = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, EnvironmentUtil.BaseEnv.BaseEnv.VersionCode);

                //加载模板文件夹路径
                string templatePath = AppDomain.CurrentDomain.BaseDirectory + EnvironmentUtil.BaseEnv.BaseEnv.TemplateDir + CurrentProjectInfo.TemplateFileName + templateFileName + @"\";
                // If that folder is missing, the template is unzipped and the folder it is unzipped to
                // is used.
                if (!Directory.Exists(templatePath))
                {
                    // UnZipZbTemplateFile returns a folder path without a trailing separator, and
                    // the code below concatenates file names directly onto templatePath, so the
                    // backslash is added here.
                    templatePath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, templateFileName) + "\\";
                }

                //工作区文件夹
                string newProjectPath = AppDomain.CurrentDomain.BaseDirectory + EnvironmentUtil.BaseEnv.BaseEnv.ProjectIdDir + CurrentProjectInfo.ProjectID;
                Directory.CreateDirectory(newProjectPath);
                // The template's tender export overwrites the bidder export on every check, so
                // GetGenerateFile always starts from the template rather than from the last run's
                // output.
                File.Copy(templatePath + EnvironmentUtil.BaseEnv.BaseEnv.TenderExportFileXml, newProjectPath + @"\" + EnvironmentUtil.BaseEnv.BaseEnv.BidderExportFileXml, true);

                // Saved here and written back near the end, so any change the generate and
                // trial-build calls make to IsNeedUpdateWord does not outlive this check.
                var isUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                // GetGenerateFile fills the copied export from the project's configuration and
                // validation lists and reports its error text through result. On failure the user
                // is warned and null, not an empty list, is returned.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref result, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, newProjectPath + @"\" + EnvironmentUtil.BaseEnv.BaseEnv.BidderExportFileXml, CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, templatePath))
                {
                    MessageBoxService.Warning("生成失败！错误信息如下：" + result);
                    isPass = false;
                    return null;
                }

                isPass = true;
                // Runs on CurrentProjectInfo before GetCheckAndVerifyFileInfo reads the project
                // for the validation pass.
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                var list = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> resultList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // The base check list passes only when none of its rows carries the fail text.
                // Rows marked with the unchecked text are shown to the user but do not block
                // passing.
                isPass = isPass && list.All(x => x.CheckResult != BaseEnv.FailCheckCodeCText);
                resultList.AddRange(list);

                #region 鉴定编号检查
                // The bill check runs only when the generation step has produced this bill file in
                // the workspace.
                var BillFilePath = newProjectPath + EnvironmentUtil.BaseEnv.BaseEnv.BidderTableBuildFileZbqdXml;
                if (File.Exists(BillFilePath))
                {
                    var NewBillData = BillFileOperator_QuavoVel.PrepareCheckBillFileDataList(CurrentProjectInfo);

                    BillFileOperator_QuavoVel.GetTenderBillDataFromBillZbqd(BillFilePath, ref NewBillData, out BillFileZbqdDetailInfo TmpDetailInfo);

                    if (NewBillData != null && NewBillData.Count > 0)
                    {
                        // Each prepared bill entry still marked with the unchecked text after
                        // matching against the bill file is reported by name as not imported and
                        // fails the check.
                        foreach (var item in NewBillData.Where(t => t.IsMatch == BaseEnv.UnCheckCodeCText).ToList())
                        {
                            resultList.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (resultList.Count + 1).ToString(),
                                CheckContent = "《工程量清单》检查",
                                CheckResult = BaseEnv.FailCheckCodeCText,
                                ErrorInfo = item.Name + "未导入！",
                                IsVisibilityLocation = System.Windows.Visibility.Hidden,
                            });
                            isPass = false;
                        }
                    }
                }
                #endregion

                #region 注册业主比对
                // Each of these four lookups takes the first project field with the given name and
                // parses its value. A missing field or a null ProjectInfoList gives null, and an
                // empty value gives null too. A non-empty value that DateTime.Parse rejects
                // throws, which ends in the catch block below with a single error row.
                var startDateString = CurrentProjectInfo.ProjectInfoList?.Where(x => x.WordFieldName == "TenderScheduleRegisterDateStart").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();
                var opendateString = CurrentProjectInfo.ProjectInfoList?.Where(x => x.WordFieldName == "BidDocumentClosingDate").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();
                var startDateStr = CurrentProjectInfo.ProjectInfoList?.Where(x => x.WordFieldName == "Area1.Bid13TenderScheduleRegister").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();
                var opendateStr = CurrentProjectInfo.ProjectInfoList?.Where(x => x.WordFieldName == "Area1.Bid14OpeningLocation").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();
                if (startDateString != null && opendateString != null)
                {
                    // The gap must be at least 4 days, time of day included. For example, with
                    // registration at day D 09:00, a closing time of D+3 18:00 is earlier than D+4
                    // 09:00, so a warning row is added. This row uses the unchecked text, so
                    // isPass is unchanged.
                    if (opendateString < ((DateTime)startDateString).AddDays(4))
                    {
                        resultList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "《投标人须知》第13条比对",
                            CheckResult = BaseEnv.UnCheckCodeCText,
                            ErrorInfo = "开评标时间与注册时间必须间隔4天或以上，实际间隔时间不满足填报要求，请检查！",
                            Idx = (resultList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "BidDocumentClosingDate",
                        });
                    }
                }
                if (startDateStr != null && opendateStr != null)
                {
                    // Same comparison with a 14-day minimum between the register and opening
                    // fields. It also only warns.
                    if (opendateStr < ((DateTime)startDateStr).AddDays(14))
                    {
                        resultList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "《投标人须知》第13条比对",
                            CheckResult = BaseEnv.UnCheckCodeCText,
                            ErrorInfo = "开评标时间与登录时间必须间隔14天或以上，实际间隔时间不满足填报要求，请检查！",
                            Idx = (resultList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "Area1.Bid14OpeningLocation",
                        });
                    }
                }
                // From here on ProjectInfoList is dereferenced without a null check.
                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "TenderScheduleRegister" && x.Value == "否"))
                {
                    // Contains("1") matches any value holding that digit anywhere, not only the
                    // exact value "1".
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "GoodsQueueTemplateColumnRate" && (x.Value ?? "").Contains("1")))
                    {
                        resultList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "《投标人须知》第13条比对",
                            CheckResult = BaseEnv.FailCheckCodeCText,
                            ErrorInfo = "请在122页及123页的投标文件制作工具中补充提交注册登记截止时间，否则投标文件生成后将无法打开投标文件，请检查！",
                            Idx = (resultList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "GoodsQueueTemplateColumnRate",
                        });
                        isPass = false;
                    }
                }
                // The second file type and the rate field must agree. Type "A" requires the rate
                // field to contain that clause text, and any other type requires it not to. A
                // mismatch either way fails. If the type field is absent, neither side of the OR
                // can be true and nothing is reported.
                if ((CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "Area1.SecondFileType" && x.Value == "A") &&
                     !CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "GoodsQueueTemplateColumnRate" && (x.Value ?? "").Contains("投标人须知"))) ||
                    (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "Area1.SecondFileType" && x.Value != "A") &&
                     CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "GoodsQueueTemplateColumnRate" && (x.Value ?? "").Contains("投标人须知"))))
                {
                    resultList.Add(new CheckAndVerifyFileInfo()
                    {
                        CheckContent = "《投标人须知》第2条比对",
                        CheckResult = BaseEnv.FailCheckCodeCText,
                        ErrorInfo = "请在120和121页的投标文件制作工具中补充第2条投标文件组成，否则投标文件生成后将无法打开投标文件，请检查！",
                        Idx = (resultList.Count + 1).ToString(),
                        IsVisibilityLocation = System.Windows.Visibility.Visible,
                        WordFieldName = "Area1.SecondFileType",
                    });
                    isPass = false;
                }
                // This condition, and the identical one below, are each checked on their own, so a
                // single project can receive up to two clause-2 failure rows for this field.
                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "Area1.BidSecondFileIndex" && x.Value != "B"))
                {
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "GoodsQueueTemplateColumnRate" && (x.Value ?? "").Contains("投标人须知")))
                    {
                        resultList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "《投标人须知》第2条比对",
                            CheckResult = BaseEnv.FailCheckCodeCText,
                            ErrorInfo = "请在120和121页的投标文件制作工具中补充第2条投标文件组成，否则投标文件生成后将无法打开投标文件，请检查！",
                            Idx = (resultList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "Area1.BidSecondFileIndex",
                        });
                        isPass = false;
                    }
                }
                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "Area1.BidSecondFileIndex" && x.Value != "B"))
                {
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "SecondFileType" && x.Value == "A"))
                    {
                        resultList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "《投标人须知》第2条比对",
                            CheckResult = BaseEnv.FailCheckCodeCText,
                            ErrorInfo = "第2条投标文件组成填报与投标文件类型不一致，否则投标文件生成后将无法打开投标文件，请检查！",
                            Idx = (resultList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "Area1.BidSecondFileIndex",
                        });
                        isPass = false;
                    }
                }
                #endregion

                #region 以形谋利比对
                // Read once and reused by the clause-8 check further down. It defaults to an empty
                // string, so the Contains calls there never see null.
                var rateStr= CurrentProjectInfo.ProjectInfoList?.Where(x => x.WordFieldName == "GoodsQueueTemplateColumnRate").Select(x => x.Value).FirstOrDefault() ?? "";
                // Uses the first manager-card attachment that has a file name. When there is none,
                // the concatenation leaves just AttachmentDir, which File.Exists reports as false
                // because it is a directory, so the rate check is skipped.
                var filePath = CurrentProjectInfo.AttachmentDir + CurrentProjectInfo.AttachmentFileInfoList.Where(x => x.FileType == AttachmentType.ProjectLookCard && !string.IsNullOrWhiteSpace(x.FileName)).Select(x => x.RelativePath).FirstOrDefault();
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    if (rateStr == "A1-Integer" || rateStr == "copyA1-Integer")
                    {
                        // Each of the two rate modes reads its rate from its own field. That field
                        // name is also what the location button later points at.
                        var rateCode = rateStr == "A1-Integer" ? "ServiceQueueTemplateColumnRate" : "copyServiceQueueTemplateColumnRate";
                        var rateValue = CurrentProjectInfo.ProjectInfoList?.Where(x=>x.WordFieldName== rateCode).Select(x => x.Value).FirstOrDefault();
                        if (!string.IsNullOrEmpty(rateValue))
                        {
                            var rate = Helper.ToDecimal(rateValue);
                            // Counts every Row element at any depth of the attachment's XML, and
                            // that count selects the expected rate.
                            var node = XElement.Load(filePath).XPathSelectElements("//Row");
                            var rowCount = node?.Count();
                            var hint = "";
                            if (rateStr == "A1-Integer")
                            {
                                // Bands for this mode: up to 300 rows expects 0.2, 301 to 600
                                // expects 0.1, above 600 expects 0.05. For example, 450 rows with
                                // a rate of 0.2 fall into the second band and set its hint.
                                if (rowCount <= 300 && rate != 0.2M)
                                {
                                    hint = "明细表中标志建设信息化工程费率错误，请检查";
                                }
                                else if (rowCount > 300 && rowCount <= 600 && rate != 0.1M)
                                {
                                    hint = "明细表中标志科技进步费率错误，请检查";
                                }
                                else if (rowCount > 600 && rate != 0.05M)
                                {
                                    hint = "明细表中标志工程质量检测费率错误，请检查";
                                }
                            }
                            else
                            {
                                // The copy mode has two bands: up to 200 rows expects 0.1, and
                                // above that expects 0.05.
                                if (rowCount <= 200 && rate != 0.1M)
                                {
                                    hint = "明细表中投标人信息化工程费费率错误，请检查";
                                }
                                else if (rowCount > 200 && rate != 0.05M)
                                {
                                    hint = "明细表副本中投标人信息化工程费费率错误，请检查";
                                }
                            }
                            if (!string.IsNullOrEmpty(hint))
                            {
                                // A rate mismatch is added as a warning with the unchecked text,
                                // so it does not clear isPass.
                                resultList.Add(new CheckAndVerifyFileInfo()
                                {
                                    CheckContent = BaseEnv.CheckAndVerifyFile,
                                    CheckResult = BaseEnv.UnCheckCodeCText,
                                    ErrorInfo = hint,
                                    Idx = (resultList.Count + 1).ToString(),
                                    IsVisibilityLocation = System.Windows.Visibility.Visible,
                                    WordFieldName = rateCode,
                                });
                            }
                        }
                    }
                }
                #endregion

                #region  第八条
                // Runs only when the rate field selects the clause-8 option and the project has a
                // table with this name.
                var TableRow = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == "第8条比对");
                if (rateStr.Contains("投标人须知") && TableRow != null)
                {
                    //勾选按投标人须知第8条规定执行
                    List<string> tenderNames = new List<string>();
                    foreach (var item in TableRow.TabRows)
                    {
                        // A row counts as unfilled when its Attr9 cell is empty or null. Its Attr0
                        // cell supplies the clause number listed in the single warning row.
                        if (string.IsNullOrEmpty(item.TabRows["A1-Condition-Attr9"]?.Value))
                        {
                            tenderNames.Add(item.TabRows["A1-Condition-Attr0"]?.Value);
                        }
                    }
                    if (tenderNames.Count > 0)
                    {
                        resultList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "第8条比对",
                            CheckResult = BaseEnv.UnCheckCodeCText,
                            ErrorInfo = "未填报“符合性评审表”的条款序号：" + string.Join(",", tenderNames) + "，请检查！",
                            Idx = (resultList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "Area1.BidForeignProject889",
                        });
                    }
                }
                #endregion

                #region  第十一条
                // The version test here is the same one GenerateFileBegin negates for this
                // attachment type. When this check flags the attachment, generation also leaves it
                // out of the package.
                if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, QuavoVelAttachmenttOptConfig.Config20200630Version, true) && CurrentProjectInfo.AttachmentFileInfoList != null)
                {
                    if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.LaneProjectAward))
                    {
                        resultList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "《投标人须知》第11条",
                            CheckResult = BaseEnv.FailCheckCodeCText,
                            ErrorInfo = "附件领用情况才允许上传项目经理身份证件！",
                            Idx = (resultList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Collapsed,
                        });
                        isPass = false;
                    }
                }
                #endregion

                #region 附加检查：生成PDF格式文件
                // The trial build runs only when the caller asks for it and no row so far carries
                // the fail text, warnings included. A project that already fails is never built.
                if (isCheckBuildFile)
                {
                    //失败检查无错误则生成文件
                    if (!resultList.Any(x => x.CheckResult == EnvironmentUtil.BaseEnv.BaseEnv.FailCheckCodeCText))
                    {

                        // GenerateFileBegin takes its output path from this shared view model.
                        // SavePath is pointed at a unique temp .pdf for the trial and restored in
                        // the finally block, so the user's chosen path is kept even if the build
                        // throws.
                        GenerateViewModel gvm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var tmpFilepath = gvm.SavePath;
                        gvm.SavePath = Path.GetTempPath() + Guid.NewGuid() + ".pdf";
                        try
                        {
                        string resultstr = "";
                        // Called with isShowMsg false, so no message boxes appear during the
                        // check. The summary it writes into resultstr is not used. An exception
                        // thrown before its own try block propagates to the outer catch here.
                        GenerateFileBegin(false, ref resultstr);
                        var model = new Ciac.EbidFile.CheckEbidFile();
                        model.Initialize(gvm.SavePath, 4, Path.GetTempPath() + Guid.NewGuid());
                        // ErrMsg is set only when verification of the built package finds
                        // problems. Those problems are turned into result rows that point at the
                        // two template names and fail the check.
                        model.FileVerify();

                        //核验生成文件的情况
                        if (!string.IsNullOrEmpty(model.ErrMsg))
                        {
                            GenEbidFileErrorInfo(CurrentProjectInfo, resultList, model.ErrMsg, new[] { "QuavoVel_投标书正本_模板.pdf", "QuavoVel_投标书副本_模板.pdf" });
                            isPass = false;
                        }

                        // The temporary package is deleted whether or not verification reported
                        // errors.
                        File.Delete(gvm.SavePath);
                        }
                        finally
                        {
                            gvm.SavePath = tmpFilepath;
                        }
                    }
                }
                #endregion

                CurrentProjectInfo.IsNeedUpdateWord = isUpdateWord;

                // Field names whose location can be shown: every comma-separated entry of
                // ContainwordFieldName plus every bookmark in the Word template configuration.
                var locationList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();//需要查看位置的项目
                locationList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());

                // This loop settles each row's location button and overrides the visibility each
                // row was created with. A row without a field name is hidden. A row whose field
                // name is listed is shown. Otherwise the name is mapped through
                // GetLocationFieldCode, and the row is shown only if the mapped name is listed.
                foreach (var item in resultList)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                        continue;
                    }
                    if (locationList.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = System.Windows.Visibility.Visible;
                        continue;
                    }
                    // The row's WordFieldName is replaced by the mapped code, which may be empty.
                    // Whatever the row ends up holding is the name the location button uses.
                    item.WordFieldName = Env_QuavoVel.GetLocationFieldCode(item.WordFieldName);
                    if (!string.IsNullOrEmpty(item.WordFieldName))
                    {
                        if (locationList.Contains(item.WordFieldName))
                        {
                            item.IsVisibilityLocation = System.Windows.Visibility.Visible;
                            continue;
                        }
                        else
                        {
                            item.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                            continue;
                        }
                    }
                    item.IsVisibilityLocation = System.Windows.Visibility.Hidden;
                }


                return resultList;
            }
            catch (Exception ex)
            {
                // Any exception in the steps above, such as an unparsable date or a file error, is
                // logged. The user then gets a single fail row carrying the exception message in
                // place of the partial results.
                LogHelper.WriteLog("方法" + System.Reflection.MethodInfo.GetCurrentMethod().Name + "发现错误！错误详情：" + ex?.ToString());
                isPass = false;
                return new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>() { new CheckAndVerifyFileInfo() { Idx = "严重错误", CheckContent = "程序异常，请联系客服！", CheckResult = BaseEnv.FailCheckCodeCText, ErrorInfo = ex.Message,IsVisibilityLocation=System.Windows.Visibility.Hidden } };
            }

        }

        #region 生成文件

        /// <summary>
        /// Builds the bid package at the view model's SavePath. isShowMsg controls every message
        /// box here. genInfo receives the MD5 and attributes of the export and, after a successful
        /// zip, the SHA1 and hardware details. Exceptions thrown before the zip step's try block
        /// are not caught here.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            GenerateViewModel gvm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            string result = "";

            // This file exists only after the check step has generated it. Without it nothing is
            // built, and genInfo is left unchanged.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + EnvironmentUtil.BaseEnv.BaseEnv.ProjectIdDir + gvm.CurrentProjectInfo.ProjectID + @"\" + EnvironmentUtil.BaseEnv.BaseEnv.BidderExportFileXml))
            {
                // The message is shown only when isShowMsg is set. On the check path it is silent,
                // and verification of the missing package then reports the problem.
                result = "工作区配置数据已缺失，请先进行检查模块后生成投标文件";
                if (isShowMsg)
                {
                    gvm.MessageBoxService.Error(result);
                }
                return;
            }


            //拷贝文件到压缩目录下
            string projectPath = AppDomain.CurrentDomain.BaseDirectory + EnvironmentUtil.BaseEnv.BaseEnv.ProjectIdDir + gvm.CurrentProjectInfo.ProjectID;//项目工作目录
            string zipDirName = EnvironmentUtil.BaseEnv.BaseEnv.BidderExportDirName;//压缩生成文件夹名称
            string zipTmpFilePathDir = projectPath + @"\" + zipDirName;//临时压缩生成文件夹路径
            if (Directory.Exists(zipTmpFilePathDir))
            {
                // The staging folder is rebuilt from scratch on every call, so files from an
                // earlier package cannot leak into this one.
                Directory.Delete(zipTmpFilePathDir, true);
            }
            Directory.CreateDirectory(zipTmpFilePathDir);

            string TaskLogPath = zipTmpFilePathDir + @"\" + EnvironmentUtil.BaseEnv.BaseEnv.ProjectLogInfoSaveDir;//日志文件
            if (Directory.Exists(TaskLogPath))
            {
                Directory.Delete(TaskLogPath, true);
            }
            Directory.CreateDirectory(TaskLogPath);

            string TmpFilePath = zipTmpFilePathDir + @"\" + EnvironmentUtil.BaseEnv.BaseEnv.ProjectTmpZipSaveDir;//生成临时文件
            if (Directory.Exists(TmpFilePath))
            {
                Directory.Delete(TmpFilePath, true);
            }
            Directory.CreateDirectory(TmpFilePath);

            string portalTenderPath = zipTmpFilePathDir + @"\" + EnvironmentUtil.BaseEnv.BaseEnv.BidderTenderInPortalXmlSaveDir;//掌上通标所xml文件目录
            if (Directory.Exists(portalTenderPath))
            {
                // The portal folder is not recreated here. It is created only when the first
                // attachment of that type is copied, so it is absent from the package when there
                // are none.
                Directory.Delete(portalTenderPath, true);
            }

            string projectCode = gvm.CurrentProjectInfo.ProjectCode;
            foreach (var item in ZipTenderFileListHast)
            {
                // Target name is the project code followed by the map's value. For example, with
                // project code P01, a file named a.xml becomes P01a.xml in the log folder.
                File.Copy(projectPath + @"\" + item.Key, TaskLogPath + @"\" + projectCode + item.Value, true);
                // Only the bidder export supplies the summary. Its MD5 and attributes are read
                // from the copy in the log folder, which is the file that gets packaged.
                if (item.Key == EnvironmentUtil.BaseEnv.BaseEnv.BidderExportFileXml)
                {
                    var info = TaskLogPath + @"\" + projectCode + item.Value;
                    var md5 = FileEncryptTool.GetMD5(info);
                    var doc = XElement.Load(info);
                    // Assigned with =, which replaces whatever genInfo held. The hardware section
                    // below is appended with +=.
                    genInfo = string.Format(EnvironmentUtil.BaseEnv.BaseEnv.GenerateFileHint, md5, XmlHelper.GetXmlAttributeValue(doc, "ModName"),
                        XmlHelper.GetXmlAttributeValue(doc, "IDCheck"), XmlHelper.GetXmlAttributeValue(doc, "PackageIND"), XmlHelper.GetXmlAttributeValue(doc, "Ownership"));
                }
            }

            //项目经理身份证件目录
            string projectManagerPath = zipTmpFilePathDir + @"\ProjectManager";
            if (Directory.Exists(projectManagerPath))
            {
                Directory.Delete(projectManagerPath, true);
            }
            // Recreated on every build, so the package always contains this folder, even if it is
            // empty.
            Directory.CreateDirectory(projectManagerPath);

            //处理附件部分（单独文件进行移动）
            var attachmentDir = gvm.CurrentProjectInfo.AttachmentDir;
            string otherFilePath = zipTmpFilePathDir + @"\QuavoVel-ThisProject";
            if (Directory.Exists(otherFilePath))
            {
                Directory.Delete(otherFilePath, true);
            }
            // Each attachment that exists on disk is copied to exactly one place: the portal
            // folder, the manager folder, the project folder, or the temp folder. The first
            // matching type wins because of the continue statements. Attachments whose file is
            // missing are skipped without notice.
            for (int i = 0; i < gvm.CurrentProjectInfo.AttachmentFileInfoList.Count; i++)
            {
                if (File.Exists(attachmentDir + gvm.CurrentProjectInfo.AttachmentFileInfoList[i].RelativePath))
                {
                    //1.通标相关附件处理
                    if (gvm.CurrentProjectInfo.AttachmentFileInfoList[i].FileType == AttachmentType.OtherNeededFiles)
                    {
                        if (!Directory.Exists(portalTenderPath))
                        {
                            Directory.CreateDirectory(portalTenderPath);
                        }
                        // Named FileName.FileFormat with overwrite, so two attachments with the
                        // same name and format leave only the later one.
                        File.Copy(attachmentDir + gvm.CurrentProjectInfo.AttachmentFileInfoList[i].RelativePath, portalTenderPath + @"\" + gvm.CurrentProjectInfo.AttachmentFileInfoList[i].FileName + "." + gvm.CurrentProjectInfo.AttachmentFileInfoList[i].FileFormat, true);
                        continue;
                    }
                    //2.移动项目经理身份证
                    if (gvm.CurrentProjectInfo.AttachmentFileInfoList[i].FileType == AttachmentType.ProjectLookCard)
                    {
                        // Every attachment of this type is written to the same fixed name, so with
                        // several of them the last one in the list remains.
                        File.Copy(attachmentDir + gvm.CurrentProjectInfo.AttachmentFileInfoList[i].RelativePath, projectManagerPath + @"\" + projectCode + EnvironmentUtil.BaseEnv.BaseEnv.FileProjectManagerDoc, true);
                        continue;
                    }
                    //3.附加项目管理机构项目经理近X年完成、在建的类似项目以及获奖情况
                    if (gvm.CurrentProjectInfo.AttachmentFileInfoList[i].FileType == AttachmentType.LaneProjectAward)
                    {
                        // Copied only when the version test that makes the check fail on this
                        // attachment is false. Either way the attachment never falls through to
                        // the temp folder.
                        if (!FormatHelper.SortIdxCompare(gvm.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, QuavoVelAttachmenttOptConfig.Config20200630Version, true))
                        {
                            if (!Directory.Exists(otherFilePath))
                            {
                                Directory.CreateDirectory(otherFilePath);
                            }
                            File.Copy(attachmentDir + gvm.CurrentProjectInfo.AttachmentFileInfoList[i].RelativePath, otherFilePath + @"\" + projectCode + QuavoVelAttachmenttOptConfig.LaneProjectAward, true);
                        }
                        continue;
                    }
                    //4.附加参考文件
                    File.Copy(attachmentDir + gvm.CurrentProjectInfo.AttachmentFileInfoList[i].RelativePath, TmpFilePath + @"\" + gvm.CurrentProjectInfo.AttachmentFileInfoList[i].FileName + "." + gvm.CurrentProjectInfo.AttachmentFileInfoList[i].FileFormat, true);
                }
            }

            //导出压缩文件
            string outPath = projectPath + @"\" + "OutRoot";
            if (!Directory.Exists(outPath))
            {
                Directory.CreateDirectory(outPath);
            }
            int pidx = gvm.SavePath.LastIndexOf('.');
            // The zip is named with a local timestamp to the minute plus SavePath's extension,
            // taken from its last dot. For example, a SavePath ending in .pdf gives a name like
            // yyyy-MM-dd-HH-mm.pdf.
            outPath = outPath + @"\" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm") + gvm.SavePath.Substring(pidx);//生成的指定路径名称
            try
            {
                ZipHelper.ZipFiles(zipTmpFilePathDir, outPath, false, true);
                // The finished zip is copied over SavePath, then the intermediate zip, the staging
                // folder and OutRoot are removed. After a successful build only the file at
                // SavePath is left.
                File.Copy(outPath, gvm.SavePath, true);
                File.Delete(outPath);
                Directory.Delete(zipTmpFilePathDir, true);
                Directory.Delete(projectPath + @"\" + "OutRoot", true);
                // The hash is taken from the delivered copy at SavePath, the same file the check
                // step then verifies.
                string tmpSha1 = Ciac.EbidFile.Helper.FileHelper.SHA1File(gvm.SavePath);

                genInfo += string.Format("\r\n\r\n生成文件核验信息：\r\n压缩包SHA1值：{0}\r\n操作系统物理地址信息：{1}\r\n本地磁盘序列号：{2}\r\n"
                , tmpSha1, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // Failures while zipping, copying or hashing are logged with their stack trace and
                // return early. genInfo then still holds the export summary but lacks the SHA1 and
                // hardware section.
                if (isShowMsg)
                {
                    gvm.MessageBoxService.Info("生成文件过程失败,请联系管理员！失败原因：" + ex.Message);
                }
                LogHelper.WriteLog(ex?.StackTrace);
                return;
            }
            if (isShowMsg)
            {
                // Reached only when the zip step succeeded. The success message is shown only when
                // isShowMsg is set.
                gvm.MessageBoxService.Info("生成文件过程完成。");
            }
        }

        #endregion
    }
}
