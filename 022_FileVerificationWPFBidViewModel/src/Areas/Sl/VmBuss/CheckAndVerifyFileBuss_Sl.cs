/*
 * Runs the pre-submission checks for a bid project and builds the zipped bid package that those
 * checks validate. GetCheckAndVerifyFileInfoInfoList first checks the template version against the
 * installed .NET version. It then copies the template 投标文件.xml into the project folder and calls
 * CheckAndVerifyFileManager for the generation check and the per-field results. Next it adds its
 * own rule rows, chosen by the value of the TXHXXLB project field, and finally renders the project
 * to HTML and packages it through GenerateFileBegin. That package is unpacked with CheckEbidFile
 * and checked by the external HBTValidateTool, whose JSON output becomes further rows. The two
 * methods share the GenerateViewModel: the check points its SavePath at a temporary .ebid file for
 * the duration of the packaging call and restores it in a finally block.
 */
namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
    using FileVerification.Business;
    using FileVerification.Business.DataManager;
    using FileVerification.Business.Interface;
    using FileVerification.Business.TxFileUpdate.Sl;
    using FileVerification.Common;
    using FileVerification.EnvironmentUtil.BaseEnv;
    using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sl;
    using FileVerification.Model;
    using FileVerification.WPF.ViewModelBase;
    using FileVerification.WPF.ViewModelBase.Buss;
    using FileVerification.WPF.ViewModelBase.Common;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// 
    /// </summary>
    public class CheckAndVerifyFileBuss_Sl : CheckVmBussBase
    {
        /// <summary>
        /// 
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        public CheckAndVerifyFileBuss_Sl(Caliburn.Micro.IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // Maps each file name that GenerateFileBegin expects in the project's BaseDir to the
            // suffix it gets in the package, placed after the project code. For example,
            // "投标文件.xml" is copied to 投标文件资料 as ProjectCode + AppConfigInfo.TBSaveFileName. Both
            // source files must exist when packaging, because File.Copy there is not guarded. Any
            // entry added to this public dictionary is packaged the same way.
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add("投标文件.xml", AppConfigInfo.TBSaveFileName);
            ZipBidderFileListHast.Add("开标一览表.xml", AppConfigInfo.KBYLBSavFileName);
        }

        /// <summary>
        /// 获取验证文件信息表
        /// </summary>
        /// <param name="CurrentProjectInfo"></param>
        /// <param name="isPass">是否全部验证通过</param>
        /// <returns></returns>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            // Everything below runs inside this try, so any exception, including one from a second
            // PDF attempt or from the packaging steps, becomes a single error row with Idx "0" and
            // isPass false instead of propagating. Every return path must assign the out parameter
            // isPass.
            try
            {
                #region 验证运行环境，以及复制模板
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> list = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // sortCompareResult compares the project's CurrentUpdateVersion with
                // Env.BASE_NEW_TEMPLAE_VERSOIN. The same flag is reused later to gate the Jsb
                // output regeneration and the external signature validation, so changing it here
                // affects all three places.
                var sortCompareResult = FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, Env.BASE_NEW_TEMPLAE_VERSOIN, true);
                // The framework check requires BaseEnv.FramworkVersionStr to contain exactly the
                // text ".NET Framework 4.6.2". When it does not and the version comparison holds,
                // the user is told, SecurityMode is launched, and a single error row is returned.
                if (sortCompareResult && !BaseEnv.FramworkVersionStr.Contains(".NET Framework 4.6.2"))
                {
                    System.Windows.MessageBox.Show("标书版本不能低于2021年03月31日\n您当前的.NET版本低于4.6.2,\n互不干扰环境将以“安全模式”启动");
                    // The SecurityMode path is relative and chosen by operating-system bitness:
                    // the x64 build on 64-bit Windows, otherwise the x86 build. ShellExecute
                    // starts it without waiting, so this method returns its one-row list
                    // immediately.
                    Helper.ShellExecute(0, "open", @"SecurityMode"
                       + (Environment.Is64BitOperatingSystem ? @"\x64\SecurityMode.exe" : @"\x86\SecurityMode.exe"), null, null, 1);
                    list.Add(new CheckAndVerifyFileInfo()
                    {
                        Idx = (list.Count + 1).ToString(),
                        CheckContent = "标书版本过低",
                        CheckResult = AppConfigInfo.ErrorMark,
                        ErrorInfo = "您当前的.NET版本低于4.6.2,本环境即将退出",
                        IsVisibilityLocation = Visibility.Hidden
                    });
                    isPass = false;
                    return list;
                }
                // The "db" attribute of XElementConfig names the template subfolder. The full path
                // is BaseDirectory + BaseTemplateName + TemplateFileName + db + "\". When that
                // folder is absent, MainBuss.UnZipBidTemplateFile extracts it and returns the path
                // to use instead.
                var fileName = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "db");
                string downLoadPath = AppDomain.CurrentDomain.BaseDirectory + AppConfigInfo.BaseTemplateName + CurrentProjectInfo.TemplateFileName + fileName + @"\";
                if (!Directory.Exists(downLoadPath))
                {
                    downLoadPath = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, fileName);
                }
                var sourFilePath = CurrentProjectInfo.BaseDir;
                // Overwrites the project's 投标文件.xml with the template copy on every run, so
                // GetGenerateFile always starts from the template. Anything previously written to
                // that file in BaseDir is lost at this point.
                File.Copy(downLoadPath + "投标文件.xml", sourFilePath + "投标文件.xml", true);
                #endregion
                #region 进入验证
                // IsNeedUpdateWord is saved here because the PDF generation and Word updates
                // further down may change it. It is written back just before the final visibility
                // pass, on the normal return path only.
                var backUpflag = CurrentProjectInfo.IsNeedUpdateWord;
                // The TXHXXLB field decides which checks run. A missing or empty value keeps all
                // manager rows plus the bill and Javeperf checks. "否" keeps Jsb rows plus
                // attachment checks. Any other value keeps Swb rows. "是" additionally enables the
                // STAR checks, and anything but "是" enables the 投标函 comparisons.
                var projectInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == WordFielName.TXHXXLB);
                // The WordEditViewModel is used for its WordOperate, PdfOperate, WordEditBuss and
                // WordEditView members in both the Jsb regeneration and the PDF generation below.
                var editViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                if (sortCompareResult)
                {
                    if (projectInfo?.Value != "是")
                    {
                        // When the version check holds, TXHXXLB is not "是" and some table has Pid
                        // JsbZhpgfXy, the Jsb folder is deleted and rebuilt through OutputJsbZhpgf
                        // before validation. The opposite case, with no such table, is handled
                        // after PDF generation through OutputJsb.
                        if (CurrentProjectInfo.ProjectTableList.Any(x => x.Pid == Tag.JsbZhpgfXy))
                        {
                            var mulHtmlfolderPath = CurrentProjectInfo.BaseDir + AppConfigInfo.JsbBasePath;
                            if (Directory.Exists(mulHtmlfolderPath))
                                Directory.Delete(mulHtmlfolderPath, true);
                            TxFileUpdate_Sl.OutputJsbZhpgf(CurrentProjectInfo, editViewModel.WordOperate);
                        }
                    }
                }
                //处理验证信息
                string messageInfo = null;
                // GetGenerateFile returns false on failure and fills messageInfo through ref. That
                // produces one error row carrying the message, and the method returns at once with
                // isPass false, skipping every later check and the packaging.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref messageInfo, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, sourFilePath + "投标文件.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, downLoadPath))
                {
                    list.Add(new CheckAndVerifyFileInfo()
                    {
                        Idx = (list.Count + 1).ToString(),
                        CheckContent = "文件验证",
                        CheckResult = AppConfigInfo.ErrorMark,
                        ErrorInfo = messageInfo,
                        IsVisibilityLocation = Visibility.Hidden
                    });
                    isPass = false;
                    return list;
                }

                // From here isPass starts true and is only ever set to false. Rows marked "○" are
                // warnings and never change it, nor do they block the build stage, which looks
                // only for ErrorMark.
                isPass = true;
                //获取隐藏表格，用作PDF导出
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                //准备比对文件
                var files = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                // Branch for a missing or empty TXHXXLB value.
                if (projectInfo == null || string.IsNullOrEmpty(projectInfo.Value))
                {
                    // Only in this branch does an ErrorMark among the manager's rows clear isPass
                    // directly. In the other two branches isPass is cleared only by the explicit
                    // checks they add, although any ErrorMark row in list still blocks the build
                    // stage.
                    isPass = isPass && files.All(x => x.CheckResult != AppConfigInfo.ErrorMark);
                    list.AddRange(files);
                    //清单文件中单位工程缺少预留的检查
                    var dufujianPath = CurrentProjectInfo.AttachmentDir + @"\equipment_l.json";
                    // The bill check runs only when equipment_l.json exists in AttachmentDir;
                    // without it no bill rows are produced.
                    if (File.Exists(dufujianPath))
                    {
                        // The selected template name comes from the text-field cache under
                        // Tag_SelectedTemplateName; a null cached value becomes an empty string
                        // before it is passed to PrepareCheckBillFileDataList.
                        List<CheckBillFileDataInfo> checkBillFileDataInfoList = BillFileOperator_Sl.PrepareCheckBillFileDataList(CurrentProjectInfo, StaticObj.WordTextFieldValueCache[Tag.Tag_SelectedTemplateName]?.ToString() ?? "");
                        BillFileTbqdDetailInfo billFileTbqdDetailInfo;
                        // GetBidderBillDataFromBillTbqd updates the prepared list through ref.
                        // Each entry whose IsMatch equals "单位工程缺少预留" then yields its own error row
                        // named after the item. For example, two such units give two rows and
                        // isPass false.
                        BillFileOperator_Sl.GetBidderBillDataFromBillTbqd(dufujianPath, ref checkBillFileDataInfoList, out billFileTbqdDetailInfo);
                        if (checkBillFileDataInfoList != null && checkBillFileDataInfoList.Count > 0)
                        {
                            var renQianChaCaseList = checkBillFileDataInfoList.Where(t => t.IsMatch == "单位工程缺少预留").ToList();
                            foreach (var item in renQianChaCaseList)
                            {
                                list.Add(new CheckAndVerifyFileInfo()
                                {
                                    Idx = (list.Count + 1).ToString(),
                                    CheckContent = "检查单位工程缺少预留",
                                    CheckResult = AppConfigInfo.ErrorMark,
                                    ErrorInfo = item.Name + "反编标的单位工程缺少预留的比....",
                                    IsVisibilityLocation = Visibility.Hidden
                                });
                                isPass = false;
                            }
                        }
                    }

                    var xmlVersion = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "db");
                    // The Javeperf consistency check applies only when the template's "db" version
                    // passes the comparison with Env.NEW_WZSF_VERSION and the project has a
                    // Javeperf field.
                    if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "db"), Env.NEW_WZSF_VERSION, true))
                    {
                        if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == WordFielName.Javeperf))
                        {
                            var check = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == WordFielName.Javeperf).Select(x => x.Value).FirstOrDefault();
                            // hasCheckedRow is true when any xmTable row has a cell named "勾选"
                            // whose value is "是". A mismatch in either direction with the Javeperf
                            // option adds a locatable "○" warning, and isPass is not touched.
                            bool hasCheckedRow = CurrentProjectInfo.ProjectTableList.Any(x => x.Id == "xmTable" && x.TabRows != null && x.TabRows.Any(y => y.TabRows.Any(z => z.Value.Name == "勾选" && z.Value.Value == "是")));
                            if (hasCheckedRow && check != "是")
                            {
                                list.Add(new CheckAndVerifyFileInfo()
                                {
                                    CheckContent = "选项与表格内容一致性",
                                    WordFieldName = WordFielName.Javeperf,
                                    CheckResult = "○",
                                    ErrorInfo = "表格中已勾选，但选项未选择“是”",
                                    Idx = (files.Count + 1).ToString(),
                                    IsVisibilityLocation = Visibility.Visible
                                });
                            }
                            else if (!hasCheckedRow && check == "是")
                            {
                                list.Add(new CheckAndVerifyFileInfo()
                                {
                                    CheckContent = "选项与表格内容一致性",
                                    WordFieldName = WordFielName.Javeperf,
                                    CheckResult = "○",
                                    ErrorInfo = "选项选择了“是”，但表格中未勾选",
                                    Idx = (files.Count + 1).ToString(),
                                    IsVisibilityLocation = Visibility.Visible
                                });
                            }
                        }
                    }
                }
                else if (projectInfo.Value == "否")
                {
                    // Branch for "否": only Diagnosis rows and rows whose WordFieldName is in
                    // Env_Sl.JsbOutputCodes are kept from the manager's results.
                    list.AddRange(files.Where(x => x.CheckContent == CheckAndVerifyFileType.Diagnosis.ToString() || Env_Sl.JsbOutputCodes.Contains(x.WordFieldName)));
                    var itstar = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Name == "是否勾选确认按钮");
                    if (itstar != null)
                    {
                        // The confirmation field counts as unconfirmed when its value is empty or
                        // Helper.ToInt gives 0. The warning text shows the raw value, or "未确认"
                        // when it is null, and it is a "○" row that leaves isPass alone.
                        if (string.IsNullOrEmpty(itstar.Value) || Helper.ToInt(itstar.Value) == 0)
                        {
                            list.Add(new CheckAndVerifyFileInfo()
                            {
                                CheckContent = "是否勾选确认按钮",
                                CheckResult = "○",
                                ErrorInfo = "勾选状态当前为" + (itstar.Value ?? "未确认") + "，未进行确认",
                                Idx = (files.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Hidden
                            });
                        }
                    }

                    // In this branch any attachment of type NormalFile is an error. The same holds
                    // for any attachment whose FileTypeStr is "附件资料", checked below. Each of these
                    // two checks adds at most one row however many attachments match.
                    if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.NormalFile))
                    {
                        list.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "附件资料记录表状态",
                            CheckResult = AppConfigInfo.ErrorMark,
                            ErrorInfo = "当前附件表中存在附件参数与正文基础书参数不匹配的附件实例",
                            Idx = (files.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Hidden
                        });
                        isPass = false;
                    }
                    if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => x.FileTypeStr == "附件资料"))
                    {
                        list.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "附件资料记录表状态",
                            CheckResult = AppConfigInfo.ErrorMark,
                            ErrorInfo = "当前附件表中存在附件参数不匹配的附件实例",
                            Idx = (files.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Hidden
                        });
                        isPass = false;
                    }
                    if (CurrentProjectInfo.AttachmentFileInfoList != null)
                    {
                        // Attachment names must be non-blank and, as measured by
                        // Helper.GetTextLength, no longer than 160. Each rule adds at most one
                        // error row for the whole list, not one per offending attachment.
                        if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                        {
                            list.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (list.Count + 1).ToString(),
                                CheckContent = "附件资料记录表",
                                CheckResult = AppConfigInfo.ErrorMark,
                                ErrorInfo = "附件资料记录表中存在附件名称为空的附件",
                                IsVisibilityLocation = Visibility.Hidden
                            });
                            isPass = false;
                        }
                        if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                        {
                            list.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (list.Count + 1).ToString(),
                                CheckContent = "附件资料记录表",
                                CheckResult = AppConfigInfo.ErrorMark,
                                ErrorInfo = "附件资料记录表中存在附件名称字符数过大的附件，请移除过多汉字",
                                IsVisibilityLocation = Visibility.Hidden
                            });
                            isPass = false;
                        }
                    }
                }
                else
                {
                    // Branch for any other value, including "是": only Diagnosis rows and rows in
                    // Env_Sl.SwbOutputCodes are kept. Only the attachment-name rules follow, with
                    // no confirmation or attachment-type checks.
                    list.AddRange(files.Where(x => x.CheckContent == CheckAndVerifyFileType.Diagnosis.ToString() || Env_Sl.SwbOutputCodes.Contains(x.WordFieldName)));
                    if (CurrentProjectInfo.AttachmentFileInfoList != null)
                    {
                        if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                        {
                            list.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (list.Count + 1).ToString(),
                                CheckContent = "附件资料记录表",
                                CheckResult = AppConfigInfo.ErrorMark,
                                ErrorInfo = "附件资料记录表中存在附件名称为空的附件",
                                IsVisibilityLocation = Visibility.Hidden
                            });
                            isPass = false;
                        }
                        if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                        {
                            list.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (list.Count + 1).ToString(),
                                CheckContent = "附件资料记录表",
                                CheckResult = AppConfigInfo.ErrorMark,
                                ErrorInfo = "附件资料记录表中存在附件名称字符数过大的附件，请移除过多汉字",
                                IsVisibilityLocation = Visibility.Hidden
                            });
                            isPass = false;
                        }
                    }
                }

                // When TXHXXLB is "是" and STAR_001 is "是", each blank STAR_002 or STAR_003 field
                // adds a locatable error row pointing at that field and clears isPass.
                if (projectInfo?.Value == "是")
                {
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "STAR_001" && x.Value == "是"))
                    {
                        if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "STAR_002" && string.IsNullOrWhiteSpace(x.Value)))
                        {
                            list.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (list.Count + 1).ToString(),
                                CheckContent = "未上传投标报名表",
                                CheckResult = AppConfigInfo.ErrorMark,
                                ErrorInfo = "最后一页相关选项未填写",
                                WordFieldName = "STAR_002",
                                IsVisibilityLocation = Visibility.Visible
                            });
                            isPass = false;
                        }
                        if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "STAR_003" && string.IsNullOrWhiteSpace(x.Value)))
                        {
                            list.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (list.Count + 1).ToString(),
                                CheckContent = "未上传投标签到表",
                                CheckResult = AppConfigInfo.ErrorMark,
                                ErrorInfo = "最后一页相关选项未填写",
                                WordFieldName = "STAR_003",
                                IsVisibilityLocation = Visibility.Visible
                            });
                            isPass = false;
                        }
                    }
                }

                // For anything but "是", rows of the 投标函 table are compared with project fields. A
                // row is found by its "名称" cell, and it is flagged when one of its "内容" cells does
                // not contain the field's value. For example, content "ABC-90" contains "90" and
                // passes. A mismatch adds a locatable "○" warning only.
                if (projectInfo?.Value != "是")
                {
                    var bidLetterTable = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == "投标函");
                    if (bidLetterTable != null)
                    {
                        var gqInfo = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == "是否勾选确认按钮").FirstOrDefault();
                        var bidLetterRow = bidLetterTable.TabRows.FirstOrDefault(x => x.TabRows.Any(y => y.Value.Name == "名称" && y.Value.Value == "是否勾选确认按钮"));
                        if (gqInfo != null && bidLetterRow != null && bidLetterRow.TabRows.Any(x => x.Value.Name == "内容" && !(x.Value.Value ?? "").Contains(gqInfo.Value)))
                        {
                            list.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (list.Count + 1).ToString(),
                                CheckContent = "投标函",
                                CheckResult = "○",
                                ErrorInfo = "投标函中的工期与项目信息不一致",
                                IsVisibilityLocation = Visibility.Visible,
                                WordFieldName = gqInfo.WordFieldName
                            });
                        }
                        // The same containment comparison, for the qxzrq field against the 投标函 row
                        // whose "名称" is "缺陷责任期".
                        var qxzrqInfo = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "qxzrq").FirstOrDefault();
                        bidLetterRow = bidLetterTable.TabRows.FirstOrDefault(x => x.TabRows.Any(y => y.Value.Name == "名称" && y.Value.Value == "缺陷责任期"));
                        if (qxzrqInfo != null && bidLetterRow != null && bidLetterRow.TabRows.Any(x => x.Value.Name == "内容" && !(x.Value.Value ?? "").Contains(qxzrqInfo.Value)))
                        {
                            list.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (list.Count + 1).ToString(),
                                CheckContent = "投标函",
                                CheckResult = "○",
                                ErrorInfo = "投标函中的缺陷责任期与项目信息不一致",
                                IsVisibilityLocation = Visibility.Visible,
                                WordFieldName = qxzrqInfo.WordFieldName
                            });
                        }
                    }
                }

                // When no row is an error and no Diagnosis row is present, a Diagnosis row with
                // CorrectMark is appended. A clean run, or one with only "○" warnings, therefore
                // never returns an empty list.
                if (!list.Any(x => x.CheckResult == AppConfigInfo.ErrorMark || x.CheckContent == CheckAndVerifyFileType.Diagnosis.ToString()))
                {
                    list.Add(new CheckAndVerifyFileInfo()
                    {
                        Idx = ((list.Count) + 1).ToString(),
                        CheckContent = CheckAndVerifyFileType.Diagnosis.ToString(),
                        CheckResult = AppConfigInfo.CorrectMark,
                        ErrorInfo = "",
                        IsVisibilityLocation = Visibility.Hidden
                    });
                }
                #endregion

                #region 验证生成电子投标文件

                // isCheckBuildFile defaults to true; passing false skips the HTML rendering,
                // packaging and external validation entirely.
                if (isCheckBuildFile)
                {
                    //文件验证通过后，再验证生成的电子投标文件
                    if (!list.Any(x => x.CheckResult == AppConfigInfo.ErrorMark))
                    {
                        // The rendered file goes to BaseDirectory + BaseTemplateName + ProjectID +
                        // "Ebid.html" and is deleted once the package checks finish.
                        string EbidFilePath = AppDomain.CurrentDomain.BaseDirectory
                         + AppConfigInfo.BaseTemplateName + CurrentProjectInfo.ProjectID + @"Ebid.html";

                        // If the first rendering throws, the JsbZhpgfXy tables are re-prepared,
                        // every Word field is rewritten from the shared StaticObj caches, the
                        // document is saved, and rendering is retried once. A second failure is
                        // not caught here and ends in the outer catch.
                        try
                        {
                            editViewModel.PdfOperate.GenerateProjectToPdf(CurrentProjectInfo, editViewModel.WordTemplateList, EbidFilePath, isNeedCompress: false, isWritePageNumber: BaseEnv.IsGenPDFFooter);

                        }
                        catch
                        {
                            var zidongChoose = CurrentProjectInfo.ProjectTableList.Where(p => p.Pid == Tag.JsbZhpgfXy).Select(p => p.Id).ToList();

                            editViewModel.WordEditBuss.PrepareWordTable(CurrentProjectInfo, zidongChoose);
                            //保存所有的信息得到改写后的内容
                            editViewModel.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList, null, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            editViewModel.WordEditView.SaveCurrentWord();
                            editViewModel.PdfOperate.GenerateProjectToPdf(CurrentProjectInfo, editViewModel.WordTemplateList, EbidFilePath, isNeedCompress: false, isWritePageNumber: BaseEnv.IsGenPDFFooter);

                        }

                        // After rendering, projects that meet the version check and are not "是"
                        // but have no JsbZhpgfXy table get their Jsb folder rebuilt through
                        // OutputJsb. This mirrors the OutputJsbZhpgf step done before validation.
                        if (sortCompareResult)
                        {
                            if (projectInfo?.Value != "是")
                            {
                                if (!CurrentProjectInfo.ProjectTableList.Any(x => x.Pid == Tag.JsbZhpgfXy))
                                {
                                    //删除生成的临时文件夹
                                    var mulHtmlfolderPath = CurrentProjectInfo.BaseDir + AppConfigInfo.JsbBasePath;
                                    if (Directory.Exists(mulHtmlfolderPath))
                                        Directory.Delete(mulHtmlfolderPath, true);
                                    TxFileUpdate_Sl.OutputJsb(CurrentProjectInfo, editViewModel.WordOperate);
                                }
                            }
                        }
                        // SavePath is swapped for a fresh temporary .ebid path so that
                        // GenerateFileBegin, which writes to vm.SavePath, produces a throwaway
                        // package. The user's path is kept in editPartFile and restored in the
                        // finally block below, even when packaging or validation throws.
                        var viewModel = ViewModelExtensions.GetVM<GenerateViewModel>();
                        var editPartFile = viewModel.SavePath;
                        viewModel.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".ebid";
                        try
                        {

                        string genInfo = "";

                        // Packaging runs with isShowMsg false, so its failures show no message
                        // box. GenerateFileBegin catches its own zip errors and simply returns,
                        // and the genInfo it fills is not used by this method.
                        GenerateFileBegin(false, ref genInfo);
                        //投标文件位置
                        string docPath = Directory.GetFiles(CurrentProjectInfo.BaseDir + @"\AppLication\", "*.app").FirstOrDefault();


                        if (!string.IsNullOrEmpty(docPath))
                        {
                            var checkEbidFile = new Ciac.EbidFile.CheckEbidFile();
                            // CheckEbidFile is initialised with the temporary package and a new
                            // temporary working path, then unpacks the .app file. A non-empty
                            // ErrMsg is turned into rows by the base class's GenEbidFileErrorInfo
                            // and clears isPass.
                            checkEbidFile.Initialize(viewModel.SavePath, 4, Path.GetTempPath() + Guid.NewGuid().ToString());
                            checkEbidFile.FileUnPack(docPath);
                            if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                            {
                                base.GenEbidFileErrorInfo(CurrentProjectInfo, list, checkEbidFile.ErrMsg, CorrectEbidErrorMessageConfig.YinPinYingXiang);
                                isPass = false;
                            }
                            // The external tool runs only when no Zhpgx field is "1" or "是",
                            // isPass is still true, and the version check held. The
                            // non-short-circuit & evaluates all three, none of which has side
                            // effects.
                            if (!CurrentProjectInfo.ProjectInfoList.Any(p => p.WordFieldName == WordFielName.Zhpgx && (p.Value == "1" || p.Value == "是")) & isPass & sortCompareResult)
                            {

                                //运行验证
                                string ebidverifytool = "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"HBTValidateTool\HBTValidateTool.exe") + "\"";
                                // HBTValidateTool receives the quoted .app path and the quoted
                                // package path as arguments, and its output is read as JSON. Blank
                                // output adds nothing and leaves isPass as it is.
                                string json = EnvironmentTool.RunCmd("\"" + docPath + "\" \"" + viewModel.SavePath + "\"", ebidverifytool, "");
                                if (!string.IsNullOrWhiteSpace(json))
                                {
                                    bool flag = false;
                                    bool exFlag = false;
                                    JObject jObj = null;
                                    // Output that is not valid JSON is recorded through
                                    // GetProjectInfo with at most its first 4000 characters. No
                                    // row is added and isPass stays true in that case.
                                    try
                                    {
                                        jObj = JObject.Parse(json);
                                        flag = true;
                                    }
                                    catch
                                    {
                                        exFlag = true;
                                        var gl = json;
                                        if (json.Length > 4000)//过长数据截取
                                        {
                                            gl = gl.Substring(0, 4000);
                                        }
                                        CurrentProjectInfo.GetProjectInfo("出现异常，json转换有问题:" + gl);
                                    }

                                    if (flag && !exFlag)
                                    {
                                        // The output must have a "valueUnions" array whose items
                                        // carry "isSuccess" and "message". Failed items are kept
                                        // unless their message contains "noBodySign", and each
                                        // kept item becomes one numbered line of a single error
                                        // row.
                                        var result = jObj.SelectToken("valueUnions").Select(val => new { IsSuccess = Helper.ToBool(val["isSuccess"].ToString()), Message = val["message"].ToString() }).Where(val => !val.IsSuccess && !val.Message.Contains("noBodySign")).ToList();
                                        if (result.Count > 0)
                                        {
                                            StringBuilder errorErrorText = new StringBuilder();
                                            // Builds the numbered message. For example, failures
                                            // "A" and "B" give "1.A", a newline, then "2.B", with
                                            // no trailing newline.
                                            for (int i = 0; i < result.Count; i++)
                                            {

                                                errorErrorText.Append((i + 1) + ".");
                                                errorErrorText.Append(result[i].Message);
                                                if (i < result.Count - 1)
                                                {
                                                    errorErrorText.Append(Environment.NewLine);
                                                }
                                            }
                                            list.Add(new CheckAndVerifyFileInfo()
                                            {
                                                Idx = (list.Count + 1).ToString(),
                                                CheckContent = "电子文件签章验证",
                                                CheckResult = AppConfigInfo.ErrorMark,
                                                ErrorInfo = errorErrorText.ToString(),
                                                IsVisibilityLocation = Visibility.Hidden
                                            });
                                            isPass = false;

                                        }
                                    }
                                }
                            }
                        }
                        // The temporary package is deleted inside the try, so the finally block
                        // still restores SavePath if deletion throws.
                        File.Delete(viewModel.SavePath);
                        }
                        finally
                        {
                            viewModel.SavePath = editPartFile;
                        }
                        // The rendered HTML is removed only when everything before it completed;
                        // after an exception it stays on disk.
                        File.Delete(EbidFilePath);
                    }
                }


                #endregion
                // Restores the IsNeedUpdateWord value captured before validation, undoing changes
                // made by the Word update and rendering steps.
                CurrentProjectInfo.IsNeedUpdateWord = backUpflag;
                // visList collects every field named in a template config's comma-separated
                // ContainwordFieldName, plus every BookMark. The loop below uses it to override
                // the visibility set when each row was created.
                var visList = CurrentProjectInfo.WordTemplateConfigList.Where(p => !string.IsNullOrEmpty(p.ContainwordFieldName)).SelectMany(p => p.ContainwordFieldName.Split(',')).Distinct().ToList();
                visList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(p => p.BookMark).Distinct());
                // A row without WordFieldName is hidden, and one whose field is in visList is
                // visible. Any other row has its WordFieldName replaced by
                // Env_Sl.GetLocationFieldCode's result, even an empty one, and is visible only
                // when that mapped code is in visList. For example, STAR_002 absent from visList,
                // with an empty mapping, becomes hidden.
                foreach (var item in list)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                        item.IsVisibilityLocation = Visibility.Hidden;
                    else if (visList.Contains(item.WordFieldName))
                        item.IsVisibilityLocation = Visibility.Visible;
                    else
                    {
                        item.WordFieldName = Env_Sl.GetLocationFieldCode(item.WordFieldName);
                        if (!string.IsNullOrEmpty(item.WordFieldName))
                        {
                            if (visList.Contains(item.WordFieldName))
                                item.IsVisibilityLocation = Visibility.Visible;
                            else
                                item.IsVisibilityLocation = Visibility.Hidden;
                        }
                        else
                        {
                            item.IsVisibilityLocation = Visibility.Hidden;
                        }
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                // The full exception is logged. The user-facing row shows the inner exception's
                // message when there is one, otherwise the outer message, and replaces every row
                // gathered so far.
                LogHelper.WriteLog("错误信息" + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> exList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                exList.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "0",
                    CheckContent = "发生了未知错误",
                    CheckResult = AppConfigInfo.ErrorMark,
                    ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });
                return exList;
            }
        }


        /// <summary>
        /// 生成投标文件
        /// </summary>
        /// <param name="isShowMsg">是否显示提示消息True:显示 False:不显示</param>
        /// <param name="genInfo">生成信息</param>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // The packager reads CurrentProjectInfo and SavePath from the shared
            // GenerateViewModel. Both must be set before the call, and when called from the check,
            // SavePath points at a temporary .ebid file.
            GenerateViewModel vm = ViewModelExtensions.GetVM<GenerateViewModel>();
            string sErrorInfo = "";
            // BaseDir is concatenated directly with file and folder names throughout, so it is
            // expected to end with a path separator.
            string CurrentProjectInfoPath = vm.CurrentProjectInfo.BaseDir;
            // Without the 投标文件.xml the check generates nothing is packed and genInfo is left
            // unchanged.
            if (!File.Exists(CurrentProjectInfoPath + "投标文件.xml"))
            {
                // The message is shown only when isShowMsg is true. genInfo is left unchanged in
                // this early return.
                sErrorInfo = "投标文件.xml 文件不存在！";
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error(sErrorInfo);
                }
                return;
            }
            // The package root is BaseDir + JsbBasePath. It is deleted and recreated on every call
            // so that nothing left from an earlier run ends up in the zip.
            string zipFilePath = AppConfigInfo.JsbBasePath;
            var zipFileName = CurrentProjectInfoPath + zipFilePath;
            if (Directory.Exists(zipFileName))
            {
                Directory.Delete(zipFileName, true);
            }

            Directory.CreateDirectory(zipFileName);

            // Inside the root, 投标文件资料 receives the bid XML files and tzjs, and 附件资料 receives
            // attachments. Every file added under the root is zipped later.
            var outBidPath = zipFileName + @"\投标文件资料\";
            if (Directory.Exists(outBidPath))
            {
                Directory.Delete(outBidPath, true);
            }

            Directory.CreateDirectory(outBidPath);

            var outAttachPath = zipFileName + @"\附件资料\";
            if (Directory.Exists(outAttachPath))
            {
                Directory.Delete(outAttachPath, true);
            }

            Directory.CreateDirectory(outAttachPath);

            // The project code prefixes the packaged bid file names and names the tzjs PDF.
            var lastProjectCode = vm.CurrentProjectInfo.ProjectCode;
            // dirList records the attachment folders filled below. Only these folders get their
            // images compressed when the first zip exceeds 70 MB.
            List<string> dirList = new List<string>();
            var projectInfo = vm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == WordFielName.TXHXXLB);
            bool isModifyXml = false;
            // Attachment restructuring uses the same conditions as the check: TXHXXLB not "是" and
            // the version check held. Otherwise packaging goes straight to copying the bid files.
            if (projectInfo?.Value != "是" && FormatHelper.SortIdxCompare(vm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, Env.BASE_NEW_TEMPLAE_VERSOIN, true))
            {
                // With JsbZhpgfXy tables, each table row gets a three-digit folder number from
                // jsbIndex, which counts rows across all tables. For example, the first row uses
                // "001" and the twelfth uses "012", and these numbers must match the
                // FUJIANITEMROW{NNN} nodes in 投标文件.xml.
                var projectTableList = vm.CurrentProjectInfo.ProjectTableList.Where(x => x.Pid == Tag.JsbZhpgfXy).ToList();
                if (projectTableList != null && projectTableList.Count > 0)
                {
                    var jsbIndex = 1;
                    XmlDocument myXmlDocument = new XmlDocument();
                    string xmlPath = vm.CurrentProjectInfo.BaseDir + "投标文件.xml";
                    // 投标文件.xml is loaded once and saved only when a FJFILENAME node was changed.
                    myXmlDocument.Load(xmlPath);
                    XmlNode fujianzlRows = myXmlDocument.SelectSingleNode(@"TENDER/SYSTEM.DATA/FUJIANZILIAOROWS");
                    bool isNeedModify = false;
                    foreach (var tbInfo in projectTableList)
                    {
                        if (tbInfo.TabRows.Count() > 0)
                        {
                            IList<ProjectSpecializedRowInfo> tbItemRow = tbInfo.TabRows;
                            // A table with a single row is expanded into several rows by
                            // Env_Sl.JsbContentSplit before numbering, so each resulting row gets
                            // its own folder number.
                            if (tbInfo.TabRows.Count == 1)
                                tbItemRow = Env_Sl.JsbContentSplit(vm.CurrentProjectInfo, tbInfo.TabRows);
                            // jsbNeedIndex restarts for every table; file names are written into
                            // the XML only while processing that table's first row.
                            int jsbNeedIndex = 0;//只在第一行时写入文件名
                            foreach (var un in tbItemRow)
                            {
                                jsbNeedIndex++;
                                // Each row is expected to have cells named "附件类型", "文件名称" and
                                // "文件路径"; the attachment type defaults to an empty string when its
                                // value is null.
                                var firstTdInfo = un.TabRows.FirstOrDefault(x => x.Value.Name == "附件类型");
                                var attNameValues = firstTdInfo.Value.Value ?? "";
                                var fujianFileName = un.TabRows.FirstOrDefault(x => x.Value.Name == "文件名称").Value.Value;
                                var fujiandeSoucFilePath = un.TabRows.FirstOrDefault(x => x.Value.Name == "文件路径").Value.Value;
                                var idxNumber = jsbIndex.ToString().PadLeft(3, '0');
                                // "文件路径" holds '|'-separated paths relative to BaseDir +
                                // JsbBasePath. For example, "a.pdf|b.jpg" places a.pdf and b.jpg,
                                // under their own names, in 附件资料\NNN.
                                if (!string.IsNullOrEmpty(fujiandeSoucFilePath))
                                {
                                    var fujianfilePath = outAttachPath + @"\" + idxNumber;
                                    if (!Directory.Exists(fujianfilePath))
                                    {
                                        Directory.CreateDirectory(fujianfilePath);
                                    }
                                    foreach (var fujianfile in fujiandeSoucFilePath.Split('|'))
                                    {
                                        FileHelper.FileCopy(CurrentProjectInfoPath + AppConfigInfo.JsbBasePath + fujianfile, fujianfilePath + @"\" + Path.GetFileName(fujianfile));
                                    }
                                    if (dirList.Contains(fujianfilePath) == false)
                                    {
                                        dirList.Add(fujianfilePath);
                                    }
                                }
                                // For zizhizmsmlb rows whose type is saomiaogongan or
                                // saomiaoyingye, and only when the XML row's FJCHOOSEVALUE equals
                                // that type, every file directly inside the Jsb folder is copied
                                // into that row's folder.
                                if (tbInfo.Code == "zizhizmsmlb")
                                {
                                    if (attNameValues == Env.saomiaogongan || attNameValues == Env.saomiaoyingye)
                                    {
                                        var chooseValue = fujianzlRows.SelectSingleNode($"FUJIANITEMROW{idxNumber}/FJCHOOSEVALUE")?.InnerText;
                                        if (chooseValue == attNameValues)
                                        {
                                            // Files are ordered by full path length, then by path.
                                            // Within one folder "9.jpg" therefore precedes
                                            // "10.jpg", and ties are broken alphabetically.
                                            var ajProjectTableList = Directory.EnumerateFiles(Path.Combine(vm.CurrentProjectInfo.BaseDir, AppConfigInfo.JsbBasePath), "*").OrderBy(x => x.Length).ThenBy(x => x).ToList();
                                            if (ajProjectTableList.Count > 0)
                                            {
                                                var ajfilePath = outAttachPath + @"\" + idxNumber;
                                                if (!Directory.Exists(ajfilePath))
                                                {
                                                    Directory.CreateDirectory(ajfilePath);
                                                }
                                                string fileNames = "";
                                                foreach (var ajFile in ajProjectTableList)
                                                {
                                                    var fileName = Path.GetFileName(ajFile);
                                                    FileHelper.FileCopy(ajFile, ajfilePath + @"\" + fileName);
                                                    // fileNames ends with a separator. For example, two
                                                    // copied files give "a.jpg|b.jpg|".
                                                    fileNames = fileNames + fileName + "|";
                                                }
                                                if (!string.IsNullOrEmpty(fileNames) && jsbNeedIndex <= 1)
                                                {
                                                    XmlNode fileNameNode = fujianzlRows.SelectSingleNode($"FUJIANITEMROW{idxNumber}/FJFILENAME");
                                                    string nodeValue = fileNameNode.InnerText;
                                                    // A FJFILENAME of just "|" counts as empty. The
                                                    // StartsWith test stops repeated runs from prefixing
                                                    // the same list twice. For example, "c.pdf|" becomes
                                                    // "a.jpg|c.pdf|" once and stays so.
                                                    if (nodeValue == "|")
                                                    {
                                                        nodeValue = "";
                                                    }
                                                    if (!nodeValue.StartsWith(fileNames))
                                                    {
                                                        nodeValue = fileNames + nodeValue;
                                                        XmlHelper.WriteNodeValue(fileNameNode, nodeValue);
                                                        isNeedModify = true;
                                                    }
                                                }
                                                if (dirList.Contains(ajfilePath) == false)
                                                {
                                                    dirList.Add(ajfilePath);
                                                }
                                            }
                                        }
                                    }

                                }
                                // jzlcdzpgmlb rows typed jianziyingye follow the same rule, but
                                // only jpg, jpeg, png and pdf files are taken. They are grouped by
                                // extension in that order and sorted by length then path within
                                // each group.
                                if (tbInfo.Code == "jzlcdzpgmlb" && attNameValues == Env.jianziyingye)
                                {
                                    var chooseValue = fujianzlRows.SelectSingleNode($"FUJIANITEMROW{idxNumber}/FJCHOOSEVALUE")?.InnerText;
                                    if (chooseValue == attNameValues)
                                    {
                                        var jsbDir = Path.Combine(vm.CurrentProjectInfo.BaseDir, AppConfigInfo.JsbBasePath);
                                        string fileNames = "";
                                        var ajfilePath = outAttachPath + @"\" + idxNumber;
                                        foreach (var searchPattern in new[] { "*.jpg", "*.jpeg", "*.png", "*.pdf" })
                                        {
                                            var ajProjectTableList = Directory.EnumerateFiles(jsbDir, searchPattern).OrderBy(x => x.Length).ThenBy(x => x).ToList();
                                            if (ajProjectTableList.Count > 0)
                                            {
                                                if (!Directory.Exists(ajfilePath))
                                                {
                                                    Directory.CreateDirectory(ajfilePath);
                                                }
                                                foreach (var ajFile in ajProjectTableList)
                                                {
                                                    var fileName = Path.GetFileName(ajFile);
                                                    FileHelper.FileCopy(ajFile, ajfilePath + @"\" + fileName);
                                                    fileNames = fileNames + fileName + "|";
                                                }
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(fileNames) && jsbNeedIndex <= 1)
                                        {
                                            XmlNode fileNameNode = fujianzlRows.SelectSingleNode($"FUJIANITEMROW{idxNumber}/FJFILENAME");
                                            string nodeValue = fileNameNode.InnerText;
                                            if (nodeValue == "|")
                                            {
                                                nodeValue = "";
                                            }
                                            if (!nodeValue.StartsWith(fileNames))
                                            {
                                                nodeValue = fileNames + nodeValue;
                                                XmlHelper.WriteNodeValue(fileNameNode, nodeValue);
                                                isNeedModify = true;
                                            }
                                        }
                                        if (dirList.Contains(ajfilePath) == false)
                                        {
                                            dirList.Add(ajfilePath);
                                        }
                                    }

                                }
                                // jsbIndex advances for every row whether or not anything was
                                // copied, keeping folder numbers aligned with the XML rows.
                                jsbIndex++;
                            }
                        }
                    }
                    // isModifyXml is not set in this branch, so the copy-back of attachment
                    // folders after zipping never runs for projects with JsbZhpgfXy tables.
                    if (isNeedModify)
                    {
                        myXmlDocument.Save(xmlPath);
                    }
                }
                else
                {
                    //所有下载到的表格
                    if (Directory.Exists(vm.CurrentProjectInfo.BaseDir + AppConfigInfo.JsbBasePath))
                    {
                        // Without JsbZhpgfXy tables, the whole Jsb folder is copied into 附件资料,
                        // which is then recorded for possible image compression.
                        FileHelper.CopyDirectory(vm.CurrentProjectInfo.BaseDir + AppConfigInfo.JsbBasePath, outAttachPath, false);
                        if (dirList.Contains(outAttachPath) == false)
                        {
                            dirList.Add(outAttachPath);
                        }
                    }
                    // The XML files matching "Att*?.xml" anywhere under the Jsb folder decide
                    // which files get their own numbered folders; when none match, 投标文件.xml is not
                    // opened.
                    var ajProjectTableList = Directory.EnumerateFiles(Path.Combine(vm.CurrentProjectInfo.BaseDir, AppConfigInfo.JsbBasePath), "Att*?.xml", SearchOption.AllDirectories).ToList();
                    if (ajProjectTableList.Count > 0)
                    {
                        XmlDocument myXmlDocument = new XmlDocument();
                        string xmlPath = vm.CurrentProjectInfo.BaseDir + "投标文件.xml";
                        myXmlDocument.Load(xmlPath);
                        XmlNodeList nodeItemResult = myXmlDocument.SelectNodes(@"TENDER/SYSTEM.DATA/FUJIANZILIAOROWS/FUJIANITEMROW");
                        bool isNeedModify = false;
                        // Each matching file whose path contains "中华人民共和国建设工程企业资质证书" is placed by
                        // scanning every FUJIANITEMROW. A row qualifies when its FJPKTYPE contains
                        // "PKID_124" and its FJCHOOSEVALUE contains the file name. That row's
                        // FJFILEDIR is then set to its "idx" attribute and the file is copied into
                        // 附件资料\idx. A file that qualifies for several rows is copied to each.
                        var result = ajProjectTableList.Where(x => x.Contains("中华人民共和国建设工程企业资质证书")).ToList();
                        if (result.Count > 0)
                        {
                            foreach (var ajFile in result)
                            {
                                var fileName = Path.GetFileName(ajFile);
                                foreach (XmlNode nodeItemrow in nodeItemResult)
                                {
                                    XmlNode itempktypenode = nodeItemrow.SelectSingleNode(@"FJPKTYPE");
                                    //根据附件类型名称找到名称;
                                    if (itempktypenode != null)
                                    {

                                        if ((itempktypenode.InnerText ?? "").Contains("PKID_124"))
                                        {
                                            XmlNode typeValueNode = nodeItemrow.SelectSingleNode(@"FJCHOOSEVALUE");
                                            if (typeValueNode != null)
                                            {
                                                if ((typeValueNode.InnerText ?? "").Contains(fileName))
                                                {
                                                    //获取目录
                                                    var dirName = XmlHelper.GetXmlAttributeValue(nodeItemrow, "idx");
                                                    XmlNode fileDirNode = nodeItemrow.SelectSingleNode(@"FJFILEDIR");
                                                    if (fileDirNode != null)
                                                    {
                                                        fileDirNode.InnerText = dirName;
                                                        string newDir = Path.Combine(outAttachPath, dirName);
                                                        if (!Directory.Exists(newDir))
                                                        {
                                                            Directory.CreateDirectory(newDir);

                                                        }
                                                        string newFileName = Path.Combine(newDir, fileName);
                                                        FileHelper.FileCopy(ajFile, newFileName);
                                                        isNeedModify = true;
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The same placement is repeated for files whose path contains any of
                        // these four fragments, but the row's FJPKTYPE must contain
                        // Env.jianziyingye instead.
                        var noRestrictionsDictionary = new string[] { "施工组织设计大纲", "anquancnj", "shigongqianfaxy", "jianyanlingyongguanlihetong" };
                        foreach (var c in noRestrictionsDictionary)
                        {
                            var c1 = c;
                            result = ajProjectTableList.Where(p => p.Contains(c1)).ToList();
                            if (result.Count > 0)
                            {
                                foreach (var ajFile in result)
                                {
                                    var fileName = Path.GetFileName(ajFile);
                                    foreach (XmlNode nodeItemrow in nodeItemResult)
                                    {
                                        XmlNode itempktypenode = nodeItemrow.SelectSingleNode(@"FJPKTYPE");
                                        //根据附件类型名称找到名称;
                                        if (itempktypenode != null)
                                        {

                                            if ((itempktypenode.InnerText ?? "").Contains(Env.jianziyingye))
                                            {
                                                XmlNode typeValueNode = nodeItemrow.SelectSingleNode(@"FJCHOOSEVALUE");
                                                if (typeValueNode != null)
                                                {
                                                    if ((typeValueNode.InnerText ?? "").Contains(fileName))
                                                    {
                                                        //获取目录
                                                        var dirName = XmlHelper.GetXmlAttributeValue(nodeItemrow, "idx");
                                                        XmlNode fileDirNode = nodeItemrow.SelectSingleNode(@"FJFILEDIR");
                                                        if (fileDirNode != null)
                                                        {
                                                            fileDirNode.InnerText = dirName;
                                                            string newDir = Path.Combine(outAttachPath, dirName);
                                                            if (!Directory.Exists(newDir))
                                                            {
                                                                Directory.CreateDirectory(newDir);

                                                            }
                                                            string newFileName = Path.Combine(newDir, fileName);
                                                            FileHelper.FileCopy(ajFile, newFileName);
                                                            isNeedModify = true;
                                                        }

                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }



                        if (isNeedModify)
                        {
                            // Only this branch sets isModifyXml, and only when at least one
                            // FJFILEDIR was written.
                            isModifyXml = true;
                            myXmlDocument.Save(xmlPath);
                        }

                    }
                }
            }
            // Each listed bid file is copied with overwrite into 投标文件资料 under the project code
            // plus its configured suffix.
            foreach (var temp in ZipBidderFileListHast)
            {
                #region 投标人放置的文件
                File.Copy(CurrentProjectInfoPath + temp.Key, outBidPath + @"\" + lastProjectCode + temp.Value, true);
                if (temp.Key == "投标文件.xml")
                {
                    string filePath = outBidPath + @"\" + lastProjectCode + temp.Value;
                    // For 投标文件.xml, genInfo is replaced, not appended, with "<br>"-separated
                    // lines. They hold the MD5 of the packaged copy and its root attributes
                    // kbFileAmount, kbFileInvalidDate, kbRegTime and kbFileVersion.
                    string kbFileMD5 = FileEncryptTool.GetMD5(filePath);
                    XElement xe1 = XElement.Load(filePath);
                    genInfo = string.Format(@"<br> kbFileMD5={0}<br>kbFileAmount={1}<br>kbFileInvalidDate={2}<br>kbRegTime={3}<br>kbFileVersion={4}",
                                        kbFileMD5, XmlHelper.GetXmlAttributeValue(xe1, "kbFileAmount"), XmlHelper.GetXmlAttributeValue(xe1, "kbFileInvalidDate"), XmlHelper.GetXmlAttributeValue(xe1, "kbRegTime"), XmlHelper.GetXmlAttributeValue(xe1, "kbFileVersion"));

                }
                #endregion
            }

            // tzjs is recreated empty on every call; it receives at most one PDF, named after the
            // project code.
            var zipTZFilePath = zipFileName + @"\投标文件资料\tzjs\";
            if (Directory.Exists(zipTZFilePath))
            {
                Directory.Delete(zipTZFilePath, true);
            }
            Directory.CreateDirectory(zipTZFilePath);

            List<AttachmentFileInfo> Atlst = vm.CurrentProjectInfo.AttachmentFileInfoList.ToList();

            //附件列表
            string attFilePath = vm.CurrentProjectInfo.AttachmentDir;

            // Each attachment path is AttachmentDir + RelativePath, and attachments whose file is
            // missing are skipped silently. All NormalFile attachments copy to the same tzjs PDF
            // name, so the last one wins. Other attachments are written as FileName.FileFormat,
            // and duplicate names overwrite each other.
            foreach (var att in Atlst)
            {
                string fileName = attFilePath + att.RelativePath;
                if (File.Exists(fileName))
                {
                    if (att.FileType == AttachmentType.NormalFile)
                    {
                        File.Copy(fileName, zipTZFilePath + @"\" + lastProjectCode + ".pdf", true);
                    }
                    else if (att.FileTypeStr == "附件资料")//压缩类型
                    {
                        // Zipped "附件资料" attachments are extracted into 附件资料\jsb\. A jsb_files
                        // folder appearing next to it is merged into jsb\ and then removed.
                        ZipHelper.UnZipFiles(fileName, outAttachPath + @"jsb\", false, "");
                        if (Directory.Exists(outAttachPath + "jsb_files"))
                        {
                            FileHelper.CopyDirectory(outAttachPath + "jsb_files", outAttachPath + @"jsb\", false);
                            Directory.Delete(outAttachPath + "jsb_files", true);
                        }
                    }
                    else
                    {
                        File.Copy(fileName, outAttachPath + @"\" + att.FileName + "." + att.FileFormat, true);
                    }
                }
            }
            // The zip is first written to BaseDir\Temp. Its name is the yyMMddHHmmss time followed
            // by SavePath's extension, taken from the last '.', so for example a .ebid save path
            // gives a twelve-digit name ending ".ebid".
            var sTempPath = CurrentProjectInfoPath + @"Temp\";//临时压缩文件目录
            if (!Directory.Exists(sTempPath))
            {
                Directory.CreateDirectory(sTempPath);
            }

            var ver = vm.SavePath.LastIndexOf('.');
            sTempPath = sTempPath + "\\" + DateTime.Now.ToString("yyMMddHHmmss") + vm.SavePath.Substring(ver);

            try
            {
                // The whole package root is zipped, including both subfolders and anything else
                // created under it.
                ZipHelper.ZipFiles(zipFileName, sTempPath, false, true);
                #region 压缩文件超过大小时压缩图片
                var tempFile = new FileInfo(sTempPath);
                // The threshold is 70 × 1024 × 1024 = 73,400,320 bytes. Above it, images in the
                // dirList folders are compressed and the zip is rebuilt once, with no second size
                // check.
                if (tempFile.Length > (float)70 * 1024 * 1024)
                {
                    foreach (var dir in dirList)
                    {
                        FileHelper.CompressImages(dir);
                    }
                    FileHelper.DeleteFile(sTempPath);
                    ZipHelper.ZipFiles(zipFileName, sTempPath, false, true);
                }
                #endregion

                // Only after the placement pass has changed 投标文件.xml, and only for standard edit
                // types, every 附件资料 subfolder except one ending in "附件资料" is copied back into
                // BaseDir + JsbBasePath.
                if (isModifyXml && vm.CurrentProjectInfo.IsNormalEditType)//标准的投标文件
                {
                    //修改了xml后，把附件目录拷贝回去[关联投标文件与附件]
                    string outToutouBiaoFilePath = vm.CurrentProjectInfo.BaseDir + AppConfigInfo.JsbBasePath;
                    if (Directory.Exists(outToutouBiaoFilePath))
                    {
                        Directory.Delete(outToutouBiaoFilePath, true);
                    }
                    Directory.CreateDirectory(outToutouBiaoFilePath);
                    var dirs = Directory.EnumerateDirectories(outAttachPath);
                    foreach (var dir in dirs)
                    {
                        if (!dir.EndsWith("附件资料"))
                        {
                            var toDir = Path.Combine(outToutouBiaoFilePath, Path.GetFileName(dir));
                            FileHelper.CopyDirectory(dir, toDir, false);
                        }
                    }
                }

                // The finished zip overwrites SavePath, after which the temporary zip, the package
                // root and the Temp folder are all deleted.
                File.Copy(sTempPath, vm.SavePath, true);
                File.Delete(sTempPath);
                Directory.Delete(zipFileName, true);
                Directory.Delete(CurrentProjectInfoPath + @"Temp\", true);
                // Appends two more "<br/>" lines to genInfo, formatted from the saved package's
                // SHA1 and the joined GetAllMacInfo values.
                var fileSha1 = Ciac.EbidFile.Helper.FileHelper.SHA1File(vm.SavePath);
                genInfo += string.Format(@"<br/>kbFileMac={0}<br/>lastProjectCode={1}", fileSha1, String.Join(",", HardwareHelper.GetAllMacInfo()), String.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // Zip and copy failures are shown only when isShowMsg is true, and the stack trace
                // is logged. The method returns without the success message, leaving genInfo with
                // the values already written and the staging folders in place.
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error($"生成投标文件出现错误，出现错误原因是{ex.Message}");
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }

            if (isShowMsg)
            {
                // The success message appears only for interactive calls; the check passes false
                // and gets no confirmation.
                vm.MessageBoxService.Info("生成投标文件成功");
            }
        }

    }
}
