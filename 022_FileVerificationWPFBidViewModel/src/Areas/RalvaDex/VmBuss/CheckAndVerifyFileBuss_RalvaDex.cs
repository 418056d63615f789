using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Business.TxFileUpdate.RalvaDex;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel;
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

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    /// <summary>
    /// Region-specific check logic that overrides the CheckVmBussBase hooks. It keeps no state
    /// beyond the file-name map, so every call reads the project and the view models afresh.
    /// </summary>
    public class CheckAndVerifyFileBuss_RalvaDex:CheckVmBussBase
    {
        /// <summary>
        /// Maps each file copied from the project's BaseDir into the package's 投标文件 folder to the
        /// suffix of its destination name. GenerateFileBegin puts the project code in front of the
        /// suffix, so with code "P01" the first entry becomes "P01_format_1.定位文件.xml". The
        /// "1.定位文件.xml" key is also the entry whose copy is hashed into genInfo. The field is
        /// public and mutable, so any entry added later is copied as well, and its source must
        /// exist or File.Copy throws.
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;

        /// <summary>
        /// Passes the window and message services to the base class and seeds the two fixed package
        /// entries. Dictionary.Add throws on a duplicate key, so each key can appear only once.
        /// </summary>
        public CheckAndVerifyFileBuss_RalvaDex(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add("1.定位文件.xml", "_format_1.定位文件.xml");
            ZipBidderFileListHast.Add("2.备案表人员信息.xml", "_format_2.备案表人员信息.xml");
        }

        /// <summary>
        /// Returns the rows shown in the check summary and sets isPass. There are three early
        /// exits. The .NET version gate and the generation failure each return one failed row, and
        /// any exception returns a fresh list holding a single failed row. Otherwise rows
        /// accumulate, and rows built here mostly take Idx from the current list count plus one, so
        /// the first is "1" and the next "2". Passing false for isCheckBuildFile skips the PDF and
        /// package phase entirely.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            ThreadSafeObservableCollection<CheckAndVerifyFileInfo> checkAndVerifyFileInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
            try
            {
                // Both flags come from the configured update version, not the current one.
                // isVersion4_21_1 gates the framework check, the extra-point checks and the PDF
                // checker run. isVersion4_23 picks which extra-point table row is demanded.
                bool isVersion4_21_1 = FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "4.21.1", true);
                bool isVersion4_23 = FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "4.23", true);
                // The framework gate applies only when the configured version passes the 4.21.1
                // comparison and the reported framework string lacks "v4.6.1". It runs before any
                // file is touched.
                if (isVersion4_21_1 && !FileVerification.EnvironmentUtil.BaseEnv.BaseEnv.FramworkVersionStr.Contains("v4.6.1"))
                {
                    System.Windows.MessageBox.Show("程序异常，请先安装\".NET Framework4.6.1\"程序！");
                    // Launches the bundled installer from the Setup folder by a relative path. It
                    // picks the x64 package on 64-bit Windows and the combined package otherwise.
                    // The method does not wait for the installer and returns its failed row
                    // straight away.
                    Helper.ShellExecute(0, "open", @"Setup\" + (System.Environment.Is64BitOperatingSystem ? "NDP461-KB3102438-x64.exe" : "NDP461-KB3102438-x86-x64-AllOS-ENU.exe"), null, null, (int)Helper.ShowWindowCommands.SW_NORMAL);
                    checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                    {
                        Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                        CheckContent = ".NET Framework版本检查",
                        CheckResult = "检查失败",
                        ErrorInfo = "检测到您的操作系统版本十年之久，引导文件需要加载新的控件才能运行，请先完网安装",
                        IsVisibilityLocation = Visibility.Hidden
                    });
                    // With isPass false and an immediate return, no files are copied and no other
                    // checks produce rows.
                    isPass = false;
                    return checkAndVerifyFileInfoList;
                }
                // compCode here is read from the project's XML config, and together with
                // TemplateFileName it names the unzip folder. For example, TemplateFileName "T1"
                // and compCode "C9" give "<app dir>Temp\T1C9\". The template is unzipped again
                // only when that folder is missing, and the path MainBuss returns then replaces
                // the computed one.
                string compCode = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, XmlHelper.XmlNodeName.compCode);
                string unzipDir = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + CurrentProjectInfo.TemplateFileName + compCode + @"\";
                if (!Directory.Exists(unzipDir))
                {
                    unzipDir = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, compCode);
                }
                string bidFormatDir = CurrentProjectInfo.BaseDir;
                //复制定位文件
                File.Copy(unzipDir + "1.定位文件.xml", bidFormatDir + "1.定位文件.xml", true);

                // Saved here and written back before the visibility pass on the normal path. This
                // way the Word regeneration and PDF steps in between leave the project's refresh
                // flag as it was on entry.
                bool isNeedRefreshWord = CurrentProjectInfo.IsNeedUpdateWord;

                // validFlagInfo drives most branches below. A missing or empty value, the value
                // "1", and any other value each produce a different set of rows.
                ProjectNumberInfo validFlagInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(s => s.WordFieldName == "validFlag");
                // The Word edit view model supplies WordOperate for rebuilding the format folder.
                // It later also supplies PdfOperate, the templates and the edit view used for the
                // temporary PDF.
                var generateViewModel = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                // When the current version passes the 3.0 comparison, the 投标文件格式-1 folder is
                // deleted outright. It is rebuilt here only when validFlag is not "1" and at least
                // one table hangs under validFlag; otherwise it stays absent until the build
                // phase. The 4.21.1 comparison chooses OutputJsbZhpgf1_41 over OutputJsbZhpgf2.
                if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "3.0", true))
                {
                    //将文件结构全部重新生成，针对升级
                    string newJsb1FilePath = CurrentProjectInfo.BaseDir + "投标文件格式-1";
                    if (Directory.Exists(newJsb1FilePath))
                    {
                        Directory.Delete(newJsb1FilePath, true);
                    }
                    if (validFlagInfo?.Value != "1")
                    {
                        if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "4.21.1", true))
                        {
                            if (CurrentProjectInfo.ProjectTableList.Any(x => x.Pid == "validFlag"))
                            {
                                TxFileUpdate_RalvaDex.OutputJsbZhpgf1_41(CurrentProjectInfo, generateViewModel.WordOperate);
                            }
                        }
                        else
                        {
                            if (CurrentProjectInfo.ProjectTableList.Any(x => x.Pid == "validFlag"))
                            {
                                TxFileUpdate_RalvaDex.OutputJsbZhpgf2(CurrentProjectInfo, generateViewModel.WordOperate);
                            }
                        }
                    }
                }

                string genFileErrorInfo = "";
                // Generation reports its reason through the ref string. On failure that text
                // becomes the only row and the method returns with isPass false, so none of the
                // later checks run.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref genFileErrorInfo, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, bidFormatDir + "1.定位文件.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null,null, unzipDir))
                {
                    checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                    {
                        Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                        CheckContent = "检查投标文件定位文件生成",
                        CheckResult = "检查失败",
                        ErrorInfo = genFileErrorInfo,
                        IsVisibilityLocation = Visibility.Hidden
                    });
                    isPass = false;
                    return checkAndVerifyFileInfoList;
                }
                // From here isPass starts true, and each later check can only clear it, never set
                // it back.
                isPass = true;

                //清空选中或者改动过的数据记录
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                // The manager's rows are filtered differently in each branch below, and only the
                // rows a branch adds reach the result.
                List<CheckAndVerifyFileInfo> checkAndVerifyFileInfoTemp = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                // For a missing or empty validFlag, all manager rows are kept and any failed one
                // clears isPass.
                if (validFlagInfo==null|| string.IsNullOrEmpty(validFlagInfo.Value))
                {
                    isPass = isPass && checkAndVerifyFileInfoTemp.All(x => x.CheckResult != "检查失败");
                    checkAndVerifyFileInfoList.AddRange(checkAndVerifyFileInfoTemp);
                    // The bill check runs only when the response spreadsheet exists in the
                    // attachment directory; without it no bill row appears.
                    var billFileName = CurrentProjectInfo.AttachmentDir + "工程量清单合格性审查响应表.xls";
                    if (File.Exists(billFileName))
                    {
                        // A null cache value becomes an empty string before it is passed on. The
                        // reader then fills billFileDataList by ref, and the out detail is not
                        // used here.
                        var billFileDataList = BillFileOperator_RalvaDex.PrepareCheckBillFileDataList(CurrentProjectInfo, (StaticObj.WordTextFieldValueCache["billFileName"]??"").ToString());
                        BillFileOperator_RalvaDex.GetBidderBillDataFromBillTbqd(billFileName, ref billFileDataList, out BillFileTbqdDetailInfo bbdList);
                        if (billFileDataList != null && billFileDataList.Count > 0)
                        {
                            // Each bill row the bill reader marked as differing (SpecialChar)
                            // adds its own failed row.
                            foreach (var err in billFileDataList.Where(t => t.IsMatch == SpecialChar.SpecialCharX).ToList())
                            {
                                checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                                {
                                    Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                    CheckContent = "检查工程量清单响应情况",
                                    CheckResult = "检查失败",
                                    ErrorInfo = err.Name+ "响应表与工商一体化系统导出数据不一致！",
                                    IsVisibilityLocation = Visibility.Hidden
                                });
                                isPass = false;
                            }
                        }
                    }
                }
                else if (validFlagInfo.Value == "1")
                {
                    // When validFlag is "1", only the guide-file row and rows whose field is
                    // listed in JsbOutputCodes are copied, and these do not affect isPass.
                    checkAndVerifyFileInfoList.AddRange(checkAndVerifyFileInfoTemp.Where(x => x.CheckContent == CheckAndVerifyFileType.单位投标书引导文件.ToString() || Env_RalvaDex.JsbOutputCodes.Contains(x.WordFieldName)));
                    var selectValidateInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "检查汇总表-温馨提示");
                    if (selectValidateInfo != null)
                    {
                        // The reminder row is added when the reminder value is empty or converts
                        // to 0. Its CheckResult is "未选择报名方式" rather than "检查失败", so it neither
                        // clears isPass nor blocks the build phase. Its Idx is counted from the
                        // manager's row count, not from this list.
                        if (string.IsNullOrEmpty(selectValidateInfo.Value) || selectValidateInfo.Value.ToInt() == 0)
                        {
                            checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo() { CheckContent = "检查汇总表-温馨提示", CheckResult = "未选择报名方式", ErrorInfo = "通过“工商一体化服务平台”报名的投标单位，在投标文件中的《递交投标文件的声明》&《发票相关信息》必须勾选：“" + (selectValidateInfo.Value ?? "适用") + "”，其余投标单位按招标文件要求进行识别。", Idx = (checkAndVerifyFileInfoTemp.Count + 1).ToString(), IsVisibilityLocation = Visibility.Hidden });
                        }
                    }

                    // Rows whose field starts with "jsb" are added again after the filtered set,
                    // and in this branch only these decide isPass.
                    var jsbCheckInfoList = checkAndVerifyFileInfoTemp.Where(x => !string.IsNullOrEmpty(x.WordFieldName) && x.WordFieldName.StartsWith("jsb"));
                    isPass = isPass && jsbCheckInfoList.All(x => x.CheckResult != "检查失败");
                    checkAndVerifyFileInfoList.AddRange(jsbCheckInfoList);

                    // Any attachment of the barcode PDF type adds a failed row with its fixed
                    // message and clears isPass. The next check does the same for attachments
                    // whose FileTypeStr equals the given code.
                    if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.投标文件的电子档条形码PDF))
                    {
                        checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo() { CheckContent = "检查附件类型文件的原件或复印件", CheckResult = "检查失败", ErrorInfo = "无附件：开标一览表现场签到", Idx = (checkAndVerifyFileInfoTemp.Count + 1).ToString(), IsVisibilityLocation = Visibility.Hidden });
                        isPass = false;
                    }
                    if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => x.FileTypeStr == "433332363443324132443242323633"))
                    {
                        checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo() { CheckContent = "检查附件类型文件的原件或复印件", CheckResult = "检查失败", ErrorInfo = "无附件：PDF版签字盖章的开标一览表", Idx = (checkAndVerifyFileInfoTemp.Count + 1).ToString(), IsVisibilityLocation = Visibility.Hidden });
                        isPass = false;
                    }
                    // Attachment names are checked in two ways: blank names fail, and names whose
                    // GetTextLength exceeds 160 fail. Each check adds at most one row, however
                    // many attachments match.
                    if (CurrentProjectInfo.AttachmentFileInfoList != null)
                    {
                        if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                        {
                            checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo() { Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(), CheckContent = "检查扫描文件", CheckResult = "检查失败", ErrorInfo = "有附件文件未添加名称（含附件：PDF版签字盖章的投标报价表）", IsVisibilityLocation = Visibility.Hidden });
                            isPass = false;
                        }
                        if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => x.FileName.GetTextLength() > 160))
                        {
                            checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo() { Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(), CheckContent = "检查扫描文件", CheckResult = "检查失败", ErrorInfo = "附件名称过长", IsVisibilityLocation = Visibility.Hidden });
                            isPass = false;
                        }
                    }
                }
                else
                {
                    // For any other non-empty validFlag, only the guide-file row and rows listed
                    // in SwbOutputCodes are kept. isPass is not taken from the manager's rows, and
                    // only the two attachment-name checks follow.
                    checkAndVerifyFileInfoList.AddRange(checkAndVerifyFileInfoTemp.Where(x => x.CheckContent == CheckAndVerifyFileType.单位投标书引导文件.ToString() || Env_RalvaDex.SwbOutputCodes.Contains(x.WordFieldName)));
                    if (CurrentProjectInfo.AttachmentFileInfoList != null)
                    {
                        if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                        {
                            checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo() { Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(), CheckContent = "检查扫描文件", CheckResult = "检查失败", ErrorInfo = "有附件文件未添加名称（含附件：PDF版签字盖章的投标报价表）", IsVisibilityLocation = Visibility.Hidden });
                            isPass = false;
                        }
                        if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => x.FileName.GetTextLength() > 160))
                        {
                            checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo() { Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(), CheckContent = "检查扫描文件", CheckResult = "检查失败", ErrorInfo = "附件名称过长", IsVisibilityLocation = Visibility.Hidden });
                            isPass = false;
                        }
                    }
                }
                // The extra-point checks apply for the 4.21.1 configured version whenever
                // validFlag is not "1", including when it is missing. They read the project table
                // named "检查附加点", and if that table is absent no extra-point row is added.
                if (isVersion4_21_1 && validFlagInfo?.Value !="1")
                {
                    var upperLowerPriceRateString = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == "检查附加点");
                    if (isVersion4_23)
                    {
                        if (upperLowerPriceRateString != null)
                        {
                            // The matching row is the first one whose cells include a "desc" cell
                            // with exactly this text. Its "value" cell holds the amount checked
                            // next.
                            var desc = upperLowerPriceRateString.TabRows.FirstOrDefault(p => p.TabRows.Any(x => x.Value.Name == "desc" && x.Value.Value == "2.2.3.1营利性单位属性信息表说明"));
                            if (desc == null)
                            {
                                checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                                {
                                    Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                    CheckContent = "检查附加点",
                                    CheckResult = "检查失败",
                                    ErrorInfo = "未完成选择【附加点】:2.2.3营利性质-营利性单位属性信息表",
                                    IsVisibilityLocation = Visibility.Visible,
                                    WordFieldName = "validFlag",
                                });
                                isPass = false;
                            }
                            else
                            {
                                // An absent or non-numeric value fails with the "未正确填写" message
                                // before any comparison is made.
                                if (!decimal.TryParse(desc.TabRows.Where(x => x.Value.Name == "value").Select(x => x.Value.Value).FirstOrDefault(), out decimal descValue))
                                {
                                    checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                                    {
                                        Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                        CheckContent = "检查附加点",
                                        CheckResult = "检查失败",
                                        ErrorInfo = "未正确填写【附加点】:2.2.3营利性单位属性信息表中的金额",
                                        IsVisibilityLocation = Visibility.Visible,
                                        WordFieldName = "validFlag",
                                    });
                                    isPass = false;
                                }
                                else
                                {
                                    // If xmcb is missing from ZbDocument or does not parse, the
                                    // comparison is skipped and the row passes. Only a parsed xmcb
                                    // above descValue fails.
                                    if (decimal.TryParse(CurrentProjectInfo.ZbDocument.SelectSingleNode("/datas/projectInfo/xmcb")?.InnerText, out decimal xmcbValue) && descValue < xmcbValue)
                                    {
                                        checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                                        {
                                            Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                            CheckContent = "检查附加点",
                                            CheckResult = "检查失败",
                                            ErrorInfo = "投标保证能力不足：保证项目总价" + xmcbValue.ToString() + "万元",
                                            IsVisibilityLocation = Visibility.Visible,
                                            WordFieldName = "validFlag",
                                        });
                                        isPass = false;
                                    }
                                }
                            }
                        }
                    }
                    else if (upperLowerPriceRateString != null)
                    {
                        if (!upperLowerPriceRateString.TabRows.Any(p => p.TabRows.Any(x => x.Value.Name == "desc" && x.Value.Value == "2.2.4.1经营性单位属性信息表说明")))
                        {
                            checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                CheckContent = "检查附加点",
                                CheckResult = "检查失败",
                                ErrorInfo = "未完成选择【附加点】:2.2.4经营性质-经营性单位属性信息表",
                                IsVisibilityLocation = Visibility.Hidden
                            });
                            isPass = false;
                        }
                    }
                    if (upperLowerPriceRateString != null)
                    {
                        // These two checks compare a table row's "value" cell with a project
                        // field, and add a row when the cell does not contain the field's value.
                        // Their CheckResult "未选择报名方式" leaves isPass untouched. Both the project
                        // entry and the table row must exist, otherwise nothing is added.
                        var gqInfo = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == "检查汇总表-温馨提示").FirstOrDefault();
                        var gqRow = upperLowerPriceRateString.TabRows.FirstOrDefault(p => p.TabRows.Any(x => x.Value.Name == "desc" && x.Value.Value == "检查汇总表-温馨提示"));
                        if (gqInfo != null && gqRow != null && gqRow.TabRows.Any(x => x.Value.Name == "value" && !(x.Value.Value ?? "").Contains(gqInfo.Value)))
                        {
                            checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                CheckContent = "检查附加点",
                                CheckResult = "未选择报名方式",
                                ErrorInfo = "存在选择【附加点】:2.2.5第二类单位的举办单位属性信息表",
                                IsVisibilityLocation = Visibility.Visible,
                                WordFieldName = gqInfo.WordFieldName,
                            });
                        }
                        var qxzrqInfo = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "qxzrq").FirstOrDefault();
                        var qxzrqRow = upperLowerPriceRateString.TabRows.FirstOrDefault(p => p.TabRows.Any(x => x.Value.Name == "desc" && x.Value.Value == "2.2.5.1第二类单位的举办单位属性信息表说明"));
                        if (qxzrqInfo != null && qxzrqRow != null && qxzrqRow.TabRows.Any(x => x.Value.Name == "value" && !(x.Value.Value ?? "").Contains(qxzrqInfo.Value)))
                        {
                            checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                CheckContent = "检查附加点",
                                CheckResult = "未选择报名方式",
                                ErrorInfo = "存在选择【附加点】:2.2.6第二类单位的举办单位属性信息表",
                                IsVisibilityLocation = Visibility.Visible,
                                WordFieldName = qxzrqInfo.WordFieldName,
                            });
                        }
                    }
                }
                // For validFlag "1" with the qualification type "甲级一般工程资信", both ID-card fields
                // must be non-blank, and each blank one adds its own locatable failed row. A field
                // that is absent from ProjectInfoList is not reported.
                if (validFlagInfo?.Value == "1")
                {
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "tbxx_jzslx" && x.Value == "甲级一般工程资信"))
                    {
                        if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "tbxx_cmfddbrsfz" && string.IsNullOrWhiteSpace(x.Value)))
                        {
                            checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                CheckContent = "检查法定代表人身份证",
                                CheckResult = "检查失败",
                                ErrorInfo = "要求提供的证书，会影响资格审查评分，请勾选后再生成！",
                                WordFieldName = "tbxx_cmfddbrsfz",
                                IsVisibilityLocation = Visibility.Visible,
                            });
                            isPass = false;
                        }

                        if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "tbxx_cslrfddbrsfz" && string.IsNullOrWhiteSpace(x.Value)))
                        {
                            checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                CheckContent = "检查委托代理人身份证",
                                CheckResult = "检查失败",
                                ErrorInfo = "要求提供的证书，会影响资格审查评分，请勾选后再生成！",
                                WordFieldName = "tbxx_cslrfddbrsfz",
                                IsVisibilityLocation = Visibility.Visible,
                            });
                            isPass = false;
                        }
                    }
                }

                // The guide-file pass row is added only when nothing has failed and no row already
                // carries that check content, so a guide-file row taken from the manager is not
                // duplicated.
                if (!checkAndVerifyFileInfoList.Any(x => x.CheckResult == "检查失败" || x.CheckContent == CheckAndVerifyFileType.单位投标书引导文件.ToString()))
                {
                    checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                    {
                        Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                        CheckContent = CheckAndVerifyFileType.单位投标书引导文件.ToString(),
                        CheckResult = "检查通过",
                        ErrorInfo = "",
                        IsVisibilityLocation = Visibility.Hidden
                    });
                }

                // The build phase runs only on request and only when no row so far is "检查失败". Rows
                // with other results, such as "未选择报名方式", do not block it.
                if (isCheckBuildFile)
                {
                    if (!checkAndVerifyFileInfoList.Any(x => x.CheckResult == "检查失败"))
                    {
                        ProjectNumberInfo generateValidFlagInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "validFlag");
                        // The temporary PDF is named by ProjectID under the app's TempPdf folder
                        // and is deleted in the finally further down.
                        string tempPdfPath = AppDomain.CurrentDomain.BaseDirectory + @"TempPdf\" + CurrentProjectInfo.ProjectID + "_temp_format.pdf";
                        try
                        {
                            // Renders the whole project through the Word templates to the
                            // temporary PDF, passing the footer setting from BaseEnv.
                            generateViewModel.PdfOperate.GenerateProjectToPdf(CurrentProjectInfo, generateViewModel.WordTemplateList, tempPdfPath, true, EnvironmentUtil.BaseEnv.BaseEnv.IsGenPDFFooter, false);
                        }
                        catch
                        {
                            // If the first render throws, the validFlag tables are prepared, all
                            // Word fields are refreshed from the static caches and saved, and the
                            // render is tried once more. A second failure escapes to the outer
                            // catch, which replaces every row with a single failure.
                            var generatePdfProjectTableList = CurrentProjectInfo.ProjectTableList.Where(x => x.Pid == "validFlag").Select(p => p.Id).ToList();
                            generateViewModel.WordEditBuss.PrepareWordTable(CurrentProjectInfo, generatePdfProjectTableList);
                            generateViewModel.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList, null, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            generateViewModel.WordEditView.SaveCurrentWord();

                            generateViewModel.PdfOperate.GenerateProjectToPdf(CurrentProjectInfo, generateViewModel.WordTemplateList, tempPdfPath, true, EnvironmentUtil.BaseEnv.BaseEnv.IsGenPDFFooter, false);
                        }

                        // After the PDF, 投标文件格式-1 is rebuilt when no table hangs under validFlag.
                        // OutputJsb1_41 or OutputJsb is chosen by the same 4.21.1 comparison as
                        // before. If the 3.0 comparison fails and the version is exactly
                        // "FIXED-3.0", the folder is deleted first and rebuilt under the same
                        // condition, this time read from a fresh validFlag lookup.
                        if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "3.0", true))
                        {
                            if (validFlagInfo?.Value != "1")
                            {
                                if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "4.21.1", true))
                                {
                                    if (!CurrentProjectInfo.ProjectTableList.Any(x => x.Pid == "validFlag"))
                                    {
                                        string jsbFile1FilePath = CurrentProjectInfo.BaseDir + "投标文件格式-1";
                                        if (Directory.Exists(jsbFile1FilePath))
                                        {
                                            Directory.Delete(jsbFile1FilePath, true);
                                        }
                                        TxFileUpdate_RalvaDex.OutputJsb1_41(CurrentProjectInfo, generateViewModel.WordOperate);
                                    }
                                }
                                else
                                {
                                    if (!CurrentProjectInfo.ProjectTableList.Any(x => x.Pid == "validFlag"))
                                    {
                                        string jsbFile1FilePath = CurrentProjectInfo.BaseDir + "投标文件格式-1";
                                        if (Directory.Exists(jsbFile1FilePath))
                                        {
                                            Directory.Delete(jsbFile1FilePath, true);
                                        }
                                        TxFileUpdate_RalvaDex.OutputJsb(CurrentProjectInfo, generateViewModel.WordOperate);
                                    }
                                }
                            }
                        }
                        else if (CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion == "FIXED-3.0")
                        {
                            string jsbFile1FilePath = CurrentProjectInfo.BaseDir + "投标文件格式-1";
                            if (Directory.Exists(jsbFile1FilePath))
                            {
                                Directory.Delete(jsbFile1FilePath, true);
                            }
                            if (generateValidFlagInfo?.Value != "1")
                            {
                                if (!CurrentProjectInfo.ProjectTableList.Any(x => x.Pid == "validFlag"))
                                {
                                    TxFileUpdate_RalvaDex.OutputJsb(CurrentProjectInfo, generateViewModel.WordOperate);
                                }
                            }
                        }

                        // GenerateFileBegin copies its package to GenerateViewModel.SavePath. The
                        // user's path is therefore saved, and a unique temp path is put in its
                        // place for the length of this check.
                        var generateFileViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var tempSavePathStr = generateFileViewModel.SavePath;
                        generateFileViewModel.SavePath = $"{Path.GetTempPath()}{Guid.NewGuid().ToString()}.pdf";
                        try
                        {
                        string genFileBeginInfo = "";
                        // With isShowMsg false, the missing-locate-file case and zip failures
                        // inside GenerateFileBegin return without a message, and the info string
                        // filled here is discarded.
                        GenerateFileBegin(false, ref genFileBeginInfo);

                        // The merged PDF is found by pattern in BaseDir\PDF合并\, taking the first
                        // match. Without a match, both package checks are skipped.
                        var mergeFileName = Directory.GetFiles(CurrentProjectInfo.BaseDir + @"PDF合并\","*合并pdf.pdf").FirstOrDefault();
                        if (!string.IsNullOrEmpty(mergeFileName))
                        {
                            // The checker is initialised with the temp package path and a fresh
                            // temp folder, then given the merged PDF. A non-empty ErrMsg is passed
                            // to GenEbidFileErrorInfo under "检查非扫描文件" and clears isPass.
                            Ciac.EbidFile.CheckEbidFile checkEbid = new Ciac.EbidFile.CheckEbidFile();
                            checkEbid.Initialize(generateFileViewModel.SavePath, 4, Path.GetTempPath() + Guid.NewGuid().ToString());
                            checkEbid.FileUnPack(mergeFileName);
                            if (!string.IsNullOrEmpty(checkEbid.ErrMsg))
                            {
                                GenEbidFileErrorInfo(CurrentProjectInfo, checkAndVerifyFileInfoList, checkEbid.ErrMsg, "检查非扫描文件");
                                isPass = false;
                            }

                            // The external PDF check runs only when all three conditions hold: no
                            // project field tbxx_tgpdfjc is "是" or "1", everything has passed so
                            // far, and the configured version passes 4.21.1. The single &
                            // operators evaluate all three parts.
                            if (!CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "tbxx_tgpdfjc" && (x.Value == "是" || x.Value == "1")) & isPass & isVersion4_21_1)
                            {
                                // The tool path and both arguments are wrapped in quotes so paths
                                // containing spaces reach the tool whole. The returned text is
                                // parsed as JSON, and blank output adds nothing.
                                string checkToolPath = "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Tools\PdfChecker.exe") + "\"";
                                string checkResultStr = EnvironmentTool.RunCmd("\"" + mergeFileName + "\" \"" + generateFileViewModel.SavePath + "\"", checkToolPath, "");
                                if (!string.IsNullOrWhiteSpace(checkResultStr))
                                {
                                    bool isParsed = false;
                                    bool isParseError = false;
                                    JObject checkResultJson = null;
                                    try
                                    {
                                        // The two flags record whether parsing succeeded. Text
                                        // that is not JSON only reaches GetProjectInfo; it adds no
                                        // row and leaves isPass unchanged.
                                        checkResultJson = JObject.Parse(checkResultStr);
                                        isParsed = true;
                                    }
                                    catch
                                    {
                                        isParseError = true;
                                        string logStr = checkResultStr;
                                        // Text that is not JSON is cut to its first 4000
                                        // characters, so a 10000-character reply keeps characters
                                        // 0 to 3999.
                                        if (checkResultStr.Length > 4000)
                                        {
                                            logStr = logStr.Substring(0, 4000);
                                        }
                                        CurrentProjectInfo.GetProjectInfo("PDF合规性检查结果解析失败：" + logStr);
                                    }
                                    if (isParsed && !isParseError)
                                    {
                                        // Entries under "data" count as failures when isSuccess is
                                        // false and the message does not contain "忽略". All of them
                                        // are joined into one row, numbered and separated by new
                                        // lines with none after the last, for example "1.A", then
                                        // a new line, then "2.B".
                                        var failedList = checkResultJson.SelectToken("data")
                                            .Select(x => new { IsSuccess = Helper.ToBool(x["isSuccess"].ToString()), Message = x["message"].ToString() })
                                            .Where(x => !x.IsSuccess && !x.Message.Contains("忽略"))
                                            .ToList();
                                        if (failedList.Count > 0)
                                        {
                                            StringBuilder errorStr = new StringBuilder();
                                            for (int i = 0; i < failedList.Count; i++)
                                            {
                                                errorStr.Append((i + 1).ToString() + ".");
                                                errorStr.Append(failedList[i].Message);
                                                if (i < failedList.Count - 1)
                                                {
                                                    errorStr.Append(System.Environment.NewLine);
                                                }
                                            }
                                            checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo
                                            {
                                                Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(),
                                                CheckContent = "PDF合规性检查",
                                                CheckResult = "检查失败",
                                                ErrorInfo = errorStr.ToString(),
                                                IsVisibilityLocation = Visibility.Hidden
                                            });
                                            isPass = false;
                                        }
                                    }
                                }
                            }
                        }

                        }
                        finally
                        {
                        // Removes the temporary package and the temporary PDF and puts the user's
                        // save path back. This also runs if anything above throws.
                        File.Delete(generateFileViewModel.SavePath);
                        generateFileViewModel.SavePath = tempSavePathStr;
                        File.Delete(tempPdfPath);
                        }
                    }
                }

                // Restores the flag read at the start, undoing whatever the regeneration and PDF
                // steps set.
                CurrentProjectInfo.IsNeedUpdateWord = isNeedRefreshWord;
                // The codes a row may point at are the comma-separated ContainwordFieldName values
                // of the template config plus every BookMark. For example, "a,b" and "b,c" give a,
                // b and c before the bookmarks are appended. Duplicates between the two lists do
                // not matter to Contains.
                var dicFilterCode = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                dicFilterCode.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());

                // This last pass overrides any visibility set above. Rows with no field are
                // hidden, and rows whose field is a known code are shown. Other fields are
                // translated by GetLocationFieldCode; the result replaces WordFieldName and is
                // shown only if it is itself a known code.
                foreach (var checkAndVerifyFileInfo in checkAndVerifyFileInfoList)
                {
                    if (string.IsNullOrEmpty(checkAndVerifyFileInfo.WordFieldName))
                    {
                        checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else if (dicFilterCode.Contains(checkAndVerifyFileInfo.WordFieldName))
                    {
                        checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Visible;
                    }
                    else
                    {
                        checkAndVerifyFileInfo.WordFieldName = Env_RalvaDex.GetLocationFieldCode(checkAndVerifyFileInfo.WordFieldName);
                        if (!string.IsNullOrEmpty(checkAndVerifyFileInfo.WordFieldName))
                        {
                            if (dicFilterCode.Contains(checkAndVerifyFileInfo.WordFieldName))
                            {
                                checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Visible;
                            }
                            else
                            {
                                checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Hidden;
                            }
                        }
                        else
                        {
                            checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Hidden;
                        }
                    }
                }
                return checkAndVerifyFileInfoList;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the retried PDF render or a file copy,
                // discards the rows gathered so far. The single row shows the inner exception's
                // message when there is one, otherwise the exception's own.
                LogHelper.WriteLog($"定位文件的引导文件-数据检查异常:{ex.ToString()}");
                isPass = false;
                checkAndVerifyFileInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                checkAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo { Idx = "1", CheckContent = "投标文件设置的生成投标定位文件", CheckResult = "检查失败", ErrorInfo = (ex.InnerException != null ? ex.InnerException.Message : ex.Message), IsVisibilityLocation = Visibility.Hidden});
                return checkAndVerifyFileInfoList;
            }

        }

        /// <summary>
        /// Builds the guide package for GenerateViewModel.CurrentProjectInfo and copies it to
        /// GenerateViewModel.SavePath. genInfo first receives an HTML list item with the locate
        /// file's MD5 and root attributes, then a second item with the package's SHA-1 and hardware
        /// lists. When the locate file is missing, the method returns at once and leaves genInfo
        /// untouched. isShowMsg controls only the message boxes.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            //检查定位文件
            string warnFormatMsg = "";
            string locationFilePath = generateViewModel.CurrentProjectInfo.BaseDir;
            if (!File.Exists(locationFilePath + "1.定位文件.xml"))
            {
                // The warning text is used only for the message box; callers learn of this case
                // only through the unchanged genInfo and the absent package.
                warnFormatMsg = "定位文件的文件未生成！";

                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Error(warnFormatMsg);
                }
                return;
            }

            // The staging folder under BaseDir is deleted and recreated on every call, and so are
            // its 投标文件 and 引导文件 subfolders, so nothing from an earlier package survives.
            string tempFolderName = @"投标文件引导文件";
            string tempFolder = locationFilePath + tempFolderName;
            if (Directory.Exists(tempFolder))
            {
                Directory.Delete(tempFolder, true);
            }
            Directory.CreateDirectory(tempFolder);

            string tempFormatFolder = tempFolder + @"\投标文件\";
            if (Directory.Exists(tempFormatFolder))
            {
                Directory.Delete(tempFormatFolder, true);
            }
            Directory.CreateDirectory(tempFormatFolder);

            string tempFormatFolder1 = tempFolder + @"\引导文件\";
            if (Directory.Exists(tempFormatFolder1))
            {
                Directory.Delete(tempFormatFolder1, true);
            }
            Directory.CreateDirectory(tempFormatFolder1);

            // Collects each 引导文件 folder that received copied files. Only these folders have their
            // images compressed when the zip turns out too large.
            List<String> refreshBasePath = new List<string>();

            var validFlagInfo = generateViewModel.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "validFlag");
            bool isFormatFileUpdated = false;
            // Table rows are copied only when validFlag is not "1". With tables under validFlag,
            // the newer or older numbering applies according to the 3.0 comparison. Otherwise the
            // FIXED-3.0 comparison decides whether the ready-made format folder is taken.
            if (validFlagInfo?.Value != "1")
            {
                // Tables whose Pid is "validFlag" are the sources of the numbered 引导文件 folders.
                // ToList gives an empty list, not null, when none match.
                var jsb1fileInfoNames = generateViewModel.CurrentProjectInfo.ProjectTableList.Where(x => x.Pid == "validFlag").ToList();

                if (jsb1fileInfoNames!=null&&jsb1fileInfoNames.Count > 0)
                {
                    // In the newer layout, the numbered folders match the idx attribute of the
                    // locate XML's tableData rows. The XML is loaded once, may be edited in
                    // memory, and is saved only if some col3 changed.
                    if (FormatHelper.SortIdxCompare(generateViewModel.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "3.0", true))
                    {
                        int jsb1fileIdx = 1;
                        XmlDocument jsb1xmlDucument = new XmlDocument();
                        var currentFileOld = generateViewModel.CurrentProjectInfo.BaseDir + "1.定位文件.xml";
                        jsb1xmlDucument.Load(currentFileOld);
                        XmlNode tableDataRoot = jsb1xmlDucument.SelectSingleNode("/datas");
                        bool needUpdateFile = false;

                        foreach (var jsb1fileInfoName in jsb1fileInfoNames)
                        {
                            if (jsb1fileInfoName.TabRows.Count() > 0)
                            {
                                IList<ProjectSpecializedRowInfo> tabRowList = jsb1fileInfoName.TabRows;
                                // A table with a single row is expanded by JsbContentSplit, so one
                                // stored row can yield several numbered folders.
                                if (jsb1fileInfoName.TabRows.Count == 1)
                                {
                                    tabRowList = Env_RalvaDex.JsbContentSplit(generateViewModel.CurrentProjectInfo, jsb1fileInfoName.TabRows);
                                }
                                int rowIdx = 0;
                                foreach (var tabRow in tabRowList)
                                {
                                    rowIdx++;
                                    // col2 holds the chosen table name, with null turned into
                                    // empty, and col3 holds a "|"-separated list of attachment
                                    // paths relative to the 附件 folder.
                                    var tableNameSelecet = tabRow.TabRows.FirstOrDefault(x => x.Value.Name == "col2").Value.Value ?? "";
                                    var fileNames = tabRow.TabRows.FirstOrDefault(x => x.Value.Name == "col3").Value.Value;
                                    // The running index is padded to three digits, so 7 becomes
                                    // "007" and 12 becomes "012". The result is both the folder
                                    // name and the idx looked up in the XML.
                                    string fileRPath = jsb1fileIdx.ToString().PadLeft(3, '0');
                                    if (!string.IsNullOrEmpty(fileNames))
                                    {
                                        String idPath = tempFormatFolder1 + @"\" + fileRPath;
                                        if (!Directory.Exists(idPath))
                                        {
                                            Directory.CreateDirectory(idPath);
                                        }
                                        // Each listed file is copied from BaseDir\附件\ into the
                                        // numbered folder under its bare file name, so
                                        // "a\b.pdf|c.pdf" gives b.pdf and c.pdf side by side.
                                        foreach (var fileName in fileNames.Split('|'))
                                        {
                                            //从原始文件附件拷贝到新生成的文件的位置
                                            FileHelper.FileCopy(locationFilePath + @"附件\" + fileName, idPath + @"\" + Path.GetFileName(fileName));
                                        }
                                        if (!refreshBasePath.Contains(idPath))
                                            refreshBasePath.Add(idPath);
                                    }

                                    // For these special tables, the generated files in 投标文件格式-1
                                    // are added as well, but only when the XML row at this idx
                                    // names the same table. fjzbgs3 also accepts the name prefixed
                                    // with "0、".
                                    if (jsb1fileInfoName.Code == "fjzbgs3" && tableNameSelecet == "表2.4.2-1固定资产投资项目情况表")
                                    {
                                        // The XPath is relative to /datas and uses the padded
                                        // index, for example "tableData[@idx='007']/col2".
                                        XmlNode tableNameNode = tableDataRoot.SelectSingleNode("tableData[@idx='" + fileRPath + "']/col2");
                                        if (tableNameNode?.InnerText == tableNameSelecet || tableNameNode?.InnerText == "0、" + tableNameSelecet)
                                        {
                                            // Only top-level PDFs are taken, ordered by full path
                                            // length and then by path, so "2.pdf" comes before
                                            // "10.pdf".
                                            List<string> attachFiles = Directory.EnumerateFiles(Path.Combine(generateViewModel.CurrentProjectInfo.BaseDir, @"投标文件格式-1\"), "*.pdf").OrderBy(x => x.Length).ThenBy(x => x).ToList();
                                            if (attachFiles.Count > 0)
                                            {
                                                string idPath = tempFormatFolder1 + @"\" + fileRPath;
                                                if (!Directory.Exists(idPath))
                                                {
                                                    Directory.CreateDirectory(idPath);
                                                }
                                                string attachFileNames = "";
                                                foreach (var attachFile in attachFiles)
                                                {
                                                    string attachFileName = Path.GetFileName(attachFile);
                                                    FileHelper.FileCopy(attachFile, idPath + @"\" + attachFileName);
                                                    attachFileNames = attachFileNames + attachFileName + "|";
                                                }
                                                // The names, each followed by "|", are written into
                                                // col3 only for the table's first row, and only if
                                                // col3 does not already begin with them. A col3
                                                // holding just "|" counts as empty. For example,
                                                // "1.pdf|2.pdf|" placed before "x.pdf" gives
                                                // "1.pdf|2.pdf|x.pdf", and a second run leaves that
                                                // value as it is.
                                                if (!string.IsNullOrEmpty(attachFileNames) && rowIdx <= 1)
                                                {
                                                    XmlNode fileNamesNode = tableDataRoot.SelectSingleNode("tableData[@idx='" + fileRPath + "']/col3");
                                                    string fileNamesStr = fileNamesNode.InnerText;
                                                    if (fileNamesStr == "|")
                                                    {
                                                        fileNamesStr = "";
                                                    }
                                                    if (!fileNamesStr.StartsWith(attachFileNames))
                                                    {
                                                        fileNamesStr = attachFileNames + fileNamesStr;
                                                        XmlHelper.WriteNodeValue(fileNamesNode, fileNamesStr);
                                                        needUpdateFile = true;
                                                    }
                                                }
                                                if (!refreshBasePath.Contains(idPath))
                                                    refreshBasePath.Add(idPath);
                                            }
                                        }
                                    }
                                    else if (jsb1fileInfoName.Code == "fjzbgs4" && tableNameSelecet == "表2.4.2-2固定资产投资项目情况（外地项目）")
                                    {
                                        // For fjzbgs4, jpg files come first and then png, each
                                        // group ordered the same way, and all are collected into
                                        // one name list. The folder is registered for compression
                                        // whenever the XML row matches, even when there are no
                                        // images.
                                        XmlNode tableNameNode = tableDataRoot.SelectSingleNode("tableData[@idx='" + fileRPath + "']/col2");
                                        if (tableNameNode?.InnerText == tableNameSelecet || tableNameNode?.InnerText == "0、" + tableNameSelecet)
                                        {
                                            string attachSrcPath = Path.Combine(generateViewModel.CurrentProjectInfo.BaseDir, @"投标文件格式-1\");
                                            List<string> attachFiles = Directory.EnumerateFiles(attachSrcPath, "*.jpg").OrderBy(x => x.Length).ThenBy(x => x).ToList();
                                            string attachFileNames = "";
                                            string idPath = tempFormatFolder1 + @"\" + fileRPath;
                                            if (attachFiles.Count > 0)
                                            {
                                                if (!Directory.Exists(idPath))
                                                {
                                                    Directory.CreateDirectory(idPath);
                                                }
                                                foreach (var attachFile in attachFiles)
                                                {
                                                    string attachFileName = Path.GetFileName(attachFile);
                                                    FileHelper.FileCopy(attachFile, idPath + @"\" + attachFileName);
                                                    attachFileNames = attachFileNames + attachFileName + "|";
                                                }
                                            }
                                            attachFiles = Directory.EnumerateFiles(attachSrcPath, "*.png").OrderBy(x => x.Length).ThenBy(x => x).ToList();
                                            if (attachFiles.Count > 0)
                                            {
                                                if (!Directory.Exists(idPath))
                                                {
                                                    Directory.CreateDirectory(idPath);
                                                }
                                                foreach (var attachFile in attachFiles)
                                                {
                                                    string attachFileName = Path.GetFileName(attachFile);
                                                    FileHelper.FileCopy(attachFile, idPath + @"\" + attachFileName);
                                                    attachFileNames = attachFileNames + attachFileName + "|";
                                                }
                                            }
                                            if (!string.IsNullOrEmpty(attachFileNames) && rowIdx <= 1)
                                            {
                                                XmlNode fileNamesNode = tableDataRoot.SelectSingleNode("tableData[@idx='" + fileRPath + "']/col3");
                                                string fileNamesStr = fileNamesNode.InnerText;
                                                if (fileNamesStr == "|")
                                                {
                                                    fileNamesStr = "";
                                                }
                                                if (!fileNamesStr.StartsWith(attachFileNames))
                                                {
                                                    fileNamesStr = attachFileNames + fileNamesStr;
                                                    XmlHelper.WriteNodeValue(fileNamesNode, fileNamesStr);
                                                    needUpdateFile = true;
                                                }
                                            }
                                            if (!refreshBasePath.Contains(idPath))
                                                refreshBasePath.Add(idPath);
                                        }
                                    }
                                    if (jsb1fileInfoName.Code == "fjzbgs5")
                                    {
                                        if (tableNameSelecet == "营业执照" || tableNameSelecet == "资质证书")
                                        {
                                            // fjzbgs5 takes PDFs for the 营业执照 and 资质证书 rows and
                                            // requires an exact col2 match, without the "0、"
                                            // variant.
                                            if (tableDataRoot.SelectSingleNode("tableData[@idx='" + fileRPath + "']/col2")?.InnerText == tableNameSelecet)
                                            {
                                                List<string> attachFiles = Directory.EnumerateFiles(Path.Combine(generateViewModel.CurrentProjectInfo.BaseDir, @"投标文件格式-1\"), "*.pdf").OrderBy(x => x.Length).ThenBy(x => x).ToList();
                                                if (attachFiles.Count > 0)
                                                {
                                                    string idPath = tempFormatFolder1 + @"\" + fileRPath;
                                                    if (!Directory.Exists(idPath))
                                                    {
                                                        Directory.CreateDirectory(idPath);
                                                    }
                                                    string attachFileNames = "";
                                                    foreach (var attachFile in attachFiles)
                                                    {
                                                        string attachFileName = Path.GetFileName(attachFile);
                                                        FileHelper.FileCopy(attachFile, idPath + @"\" + attachFileName);
                                                        attachFileNames = attachFileNames + attachFileName + "|";
                                                    }
                                                    if (!string.IsNullOrEmpty(attachFileNames) && rowIdx <= 1)
                                                    {
                                                        XmlNode fileNamesNode = tableDataRoot.SelectSingleNode("tableData[@idx='" + fileRPath + "']/col3");
                                                        string fileNamesStr = fileNamesNode.InnerText;
                                                        if (fileNamesStr == "|")
                                                        {
                                                            fileNamesStr = "";
                                                        }
                                                        if (!fileNamesStr.StartsWith(attachFileNames))
                                                        {
                                                            fileNamesStr = attachFileNames + fileNamesStr;
                                                            XmlHelper.WriteNodeValue(fileNamesNode, fileNamesStr);
                                                            needUpdateFile = true;
                                                        }
                                                    }
                                                    if (!refreshBasePath.Contains(idPath))
                                                        refreshBasePath.Add(idPath);
                                                }
                                            }
                                        }
                                    }
                                    if (jsb1fileInfoName.Code == "fjzbgs6" && tableNameSelecet == "工程项目管理机构")
                                    {
                                        if (tableDataRoot.SelectSingleNode("tableData[@idx='" + fileRPath + "']/col2")?.InnerText == tableNameSelecet)
                                        {
                                            string attachSrcPath = Path.Combine(generateViewModel.CurrentProjectInfo.BaseDir, @"投标文件格式-1\");
                                            string attachFileNames = "";
                                            string idPath = tempFormatFolder1 + @"\" + fileRPath;
                                            // fjzbgs6 gathers images for four patterns in the
                                            // order jpg, jpeg, bmp, png, so the col3 prefix lists
                                            // them in that order.
                                            string[] attachPatterns = { "*.jpg", "*.jpeg", "*.bmp", "*.png" };
                                            foreach (var attachPattern in attachPatterns)
                                            {
                                                List<string> attachFiles = Directory.EnumerateFiles(attachSrcPath, attachPattern).OrderBy(x => x.Length).ThenBy(x => x).ToList();
                                                if (attachFiles.Count > 0)
                                                {
                                                    if (!Directory.Exists(idPath))
                                                    {
                                                        Directory.CreateDirectory(idPath);
                                                    }
                                                    foreach (var attachFile in attachFiles)
                                                    {
                                                        string attachFileName = Path.GetFileName(attachFile);
                                                        FileHelper.FileCopy(attachFile, idPath + @"\" + attachFileName);
                                                        attachFileNames = attachFileNames + attachFileName + "|";
                                                    }
                                                }
                                            }
                                            if (!string.IsNullOrEmpty(attachFileNames) && rowIdx <= 1)
                                            {
                                                XmlNode fileNamesNode = tableDataRoot.SelectSingleNode("tableData[@idx='" + fileRPath + "']/col3");
                                                string fileNamesStr = fileNamesNode.InnerText;
                                                if (fileNamesStr == "|")
                                                {
                                                    fileNamesStr = "";
                                                }
                                                if (!fileNamesStr.StartsWith(attachFileNames))
                                                {
                                                    fileNamesStr = attachFileNames + fileNamesStr;
                                                    XmlHelper.WriteNodeValue(fileNamesNode, fileNamesStr);
                                                    needUpdateFile = true;
                                                }
                                            }
                                            if (!refreshBasePath.Contains(idPath))
                                                refreshBasePath.Add(idPath);
                                        }
                                    }
                                    // The index advances once per row across all tables, which
                                    // keeps folder numbers aligned with the XML rows.
                                    jsb1fileIdx++;
                                }
                            }
                        }

                        if (needUpdateFile)
                        {
                            // The file is saved only when a col3 was changed, so a run with
                            // nothing to prepend leaves it as it was.
                            jsb1xmlDucument.Save(currentFileOld);
                        }
                    }
                    else
                    {
                        // Older-layout numbering, traced for a first table coded fjzbgs1 with two
                        // rows. The index starts at 1, rises to 2 for the base-info slot and to 3
                        // for the table, and the rows use "003" and "004". The next table's first
                        // row then skips to "006". Rows lacking a table name or files leave their
                        // number unused, and this branch does not edit the XML.
                        int jsb1fileIdx = 1;
                        bool hasBaseInfoIdx = false;
                        foreach (var jsb1fileInfoName in jsb1fileInfoNames)
                        {
                            if (jsb1fileInfoName.TabRows.Count() > 0)
                            {
                                bool jsb1hasChildrensOld = false;
                                foreach (var tabRow in jsb1fileInfoName.TabRows)
                                {
                                    if (!hasBaseInfoIdx && jsb1fileInfoName.Code == "fjzbgs1")
                                    {
                                        jsb1fileIdx++;
                                        hasBaseInfoIdx = true;
                                    }
                                    if (!jsb1hasChildrensOld)
                                    {
                                        jsb1fileIdx++;
                                        jsb1hasChildrensOld = true;
                                    }
                                    var tableName = tabRow.TabRows.FirstOrDefault(x => x.Value.Name == "col2").Value.Value;
                                    var fileNames = tabRow.TabRows.FirstOrDefault(x => x.Value.Name == "col3").Value.Value;
                                    if (!string.IsNullOrEmpty(tableName) && !string.IsNullOrEmpty(fileNames))
                                    {
                                        String idPath = tempFormatFolder1 + @"\" + jsb1fileIdx.ToString().PadLeft(3, '0');
                                        if (!Directory.Exists(idPath))
                                        {
                                            Directory.CreateDirectory(idPath);
                                        }
                                        foreach (var fileName in fileNames.Split('|'))
                                        {
                                            FileHelper.FileCopy(locationFilePath + @"附件\" + fileName, idPath + @"\" + Path.GetFileName(fileName));
                                        }
                                        if (!refreshBasePath.Contains(idPath))
                                            refreshBasePath.Add(idPath);
                                    }
                                    jsb1fileIdx++;
                                }
                            }
                        }
                    }
                }
                else if (FormatHelper.SortIdxCompare(generateViewModel.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "FIXED-3.0", true))
                {
                    // In the FIXED-3.0 comparison branch, the whole 投标文件格式-1 folder is copied into
                    // 引导文件 and registered for compression.
                    if (Directory.Exists(generateViewModel.CurrentProjectInfo.BaseDir + @"投标文件格式-1"))
                    {
                        FileHelper.CopyDirectory(generateViewModel.CurrentProjectInfo.BaseDir + @"投标文件格式-1", tempFormatFolder1, false);
                        if (!refreshBasePath.Contains(tempFormatFolder1))
                            refreshBasePath.Add(tempFormatFolder1);
                    }
                    // Data XML files named like "*_投标文件格式-1*.xml" anywhere below that folder are
                    // matched by name to the tableData rows of the locate XML.
                    List<String> xmlTempFormat1s = Directory
                        .EnumerateFiles(Path.Combine(generateViewModel.CurrentProjectInfo.BaseDir, @"投标文件格式-1\"), "*_投标文件格式-1*.xml", SearchOption.AllDirectories).ToList();
                    if (xmlTempFormat1s.Count > 0)
                    {
                        XmlDocument jsb1xmlDucument = new XmlDocument();
                        var currentFileOld = generateViewModel.CurrentProjectInfo.BaseDir + "1.定位文件.xml";
                        jsb1xmlDucument.Load(currentFileOld);
                        XmlNodeList xmlTempFormat1Nodes = jsb1xmlDucument.SelectNodes("/datas/tableData");
                        bool needUpdateFile = false;

                        // This pass handles files under 企业基本信息\正副本电子档及盘. For each row whose col2
                        // contains "企业基本信息" and whose col3 contains the file's name, the row's uri
                        // attribute is written into col4 and the file is copied to 引导文件\<uri>\. A
                        // file named in several rows is copied once for each.
                        List<String> xmlTempFormat1sWhere = xmlTempFormat1s.Where(x => x.Contains("投标文件格式-1\\企业基本信息\\正副本电子档及盘")).ToList();
                        if (xmlTempFormat1sWhere.Count > 0)
                        {
                            foreach (var xmlDataFileName in xmlTempFormat1sWhere)
                            {
                                var xmlBaseName = Path.GetFileName(xmlDataFileName);
                                foreach (XmlNode xmlTempFormat1Node in xmlTempFormat1Nodes)
                                {
                                    var filenameNodeNameCode = xmlTempFormat1Node.SelectSingleNode("col2");
                                    if (filenameNodeNameCode != null)
                                    {
                                        if ((filenameNodeNameCode.InnerText ?? "").Contains("企业基本信息"))
                                        {
                                            var tableNameNode = xmlTempFormat1Node.SelectSingleNode("col3");
                                            if (tableNameNode != null)
                                            {
                                                if ((tableNameNode.InnerText ?? "").Contains(xmlBaseName))
                                                {
                                                    var curTableRPath = XmlHelper.GetXmlAttributeValue(xmlTempFormat1Node, "uri");

                                                    var curTableRPathXmlNode = xmlTempFormat1Node.SelectSingleNode("col4");
                                                    if (curTableRPathXmlNode != null)
                                                    {
                                                        curTableRPathXmlNode.InnerText = curTableRPath;

                                                        String newPath = Path.Combine(tempFormatFolder1, curTableRPath);
                                                        if (!Directory.Exists(newPath))
                                                            Directory.CreateDirectory(newPath);
                                                        var fileName = Path.Combine(newPath, xmlBaseName);
                                                        FileHelper.FileCopy(xmlDataFileName, fileName);
                                                        needUpdateFile = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The same matching runs for files whose path contains any of the five
                        // folder names, but against rows whose col2 contains "工程项目管理机构". A file
                        // under 正副本电子档及盘 takes part in both passes.
                        string[] formatSubFolders01 = { "正副本电子档及盘", "备案表人员信息", "拟委托代理人身份信息表", "企业资质证书", "安全生产许可证" };
                        for (int i = 0; i < formatSubFolders01.Length; i++)
                        {
                            string formatSubFolder = formatSubFolders01[i];
                            List<string> xmlDataFileNameList = xmlTempFormat1s.Where(x => x.Contains(formatSubFolder)).ToList();

                            if (xmlDataFileNameList.Count > 0)
                            {
                                foreach (var xmlDataFileName in xmlDataFileNameList)
                                {
                                    var xmlBaseName = Path.GetFileName(xmlDataFileName);
                                    foreach (XmlNode xmlTempFormat1Node in xmlTempFormat1Nodes)
                                    {
                                        var filenameNodeNameCode = xmlTempFormat1Node.SelectSingleNode("col2");
                                        if (filenameNodeNameCode != null)
                                        {
                                            if ((filenameNodeNameCode.InnerText ?? "").Contains("工程项目管理机构"))
                                            {
                                                var tableNameNode = xmlTempFormat1Node.SelectSingleNode("col3");
                                                if (tableNameNode != null)
                                                {
                                                    if ((tableNameNode.InnerText ?? "").Contains(xmlBaseName))
                                                    {
                                                        var curTableRPath = XmlHelper.GetXmlAttributeValue(xmlTempFormat1Node, "uri");

                                                        var curTableRPathXmlNode = xmlTempFormat1Node.SelectSingleNode("col4");
                                                        if (curTableRPathXmlNode != null)
                                                        {
                                                            curTableRPathXmlNode.InnerText = curTableRPath;

                                                            String newPath = Path.Combine(tempFormatFolder1, curTableRPath);
                                                            if (!Directory.Exists(newPath))
                                                                Directory.CreateDirectory(newPath);
                                                            var fileName = Path.Combine(newPath, xmlBaseName);
                                                            FileHelper.FileCopy(xmlDataFileName, fileName);
                                                            needUpdateFile = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Saving also sets isFormatFileUpdated, which later triggers the copy into
                        // 投标文件格式-1-提交.
                        if (needUpdateFile)
                        {
                            jsb1xmlDucument.Save(currentFileOld);
                            isFormatFileUpdated = true;
                        }
                    }
                }
            }

            // Here compCode is the project's ProjectCode, unlike the config attribute used in the
            // check method, and it prefixes the copied file names.
            var compCode = generateViewModel.CurrentProjectInfo.ProjectCode;
            //拷贝定位文件 备案表人员信息
            foreach (var item in ZipBidderFileListHast)
            {
                // Each map entry is copied with overwrite from BaseDir into 投标文件 as ProjectCode
                // plus the suffix. A missing source throws out of this method, because this step
                // is outside the try.
                System.IO.File.Copy(locationFilePath + item.Key, tempFormatFolder + @"\" + compCode + item.Value, true);

                if (item.Key == "1.定位文件.xml")
                {
                    string locationfileStr = tempFormatFolder + @"\" + compCode + item.Value;

                    // genInfo is overwritten here, not appended to. It receives the hash of the
                    // copied locate file and the root's fileName, sheetPosition, remark and
                    // version attributes.
                    string locationfileMD5 = FileEncryptTool.GetMD5(locationfileStr);
                    XElement desXmlDoc = System.Xml.Linq.XElement.Load(locationfileStr);
                    genInfo = string.Format("<li>正本：1.定位文件.xml md5校验码：{0}，定位信息：{1}，位置：{2}，备注：{3}，版本：{4}</li>", locationfileMD5, XmlHelper.GetXmlAttributeValue(desXmlDoc, "fileName"), XmlHelper.GetXmlAttributeValue(desXmlDoc, "sheetPosition"), XmlHelper.GetXmlAttributeValue(desXmlDoc, "remark"), XmlHelper.GetXmlAttributeValue(desXmlDoc, "version"));
                }
            }

            //拷贝附件
            string fujianPath = tempFolder + @"\附件\";
            // The 附件 folder is recreated empty before the attachments are copied into it.
            if (Directory.Exists(fujianPath))
            {
                Directory.Delete(fujianPath, true);
            }
            Directory.CreateDirectory(fujianPath);

            // Only attachments whose file exists under AttachmentDir are copied, and the branch
            // chosen by type decides the destination.
            List<AttachmentFileInfo> att = generateViewModel.CurrentProjectInfo.AttachmentFileInfoList.ToList();

            var projectAttachmentDir = generateViewModel.CurrentProjectInfo.AttachmentDir;
            foreach (var attachment in att)
            {
                string saveFileStr = projectAttachmentDir + attachment.RelativePath;
                if (File.Exists(saveFileStr))
                {
                    if (attachment.FileType == AttachmentType.投标文件的电子档条形码PDF)
                    {
                        // The barcode PDF is the attachment placed in the 附件 folder, renamed to
                        // ProjectCode plus a fixed suffix.
                        System.IO.File.Copy(saveFileStr, fujianPath + @"\" + compCode + "平台的投标文件的电子档PDF.pdf", true);
                    }
                    else if (attachment.FileTypeStr == "433332363443324132443242323633")
                    {
                        // Attachments of the coded type are unzipped into 引导文件\1111. If they hold
                        // a "10-营业性质证明材料" folder, its contents are moved up one level and the
                        // folder is removed.
                        ZipHelper.UnZipFiles(saveFileStr, tempFormatFolder1 + @"\1111", false, "");
                        if (Directory.Exists(tempFormatFolder1 + @"\1111\10-营业性质证明材料"))
                        {
                            FileHelper.CopyDirectory(tempFormatFolder1 + @"\1111\10-营业性质证明材料", tempFormatFolder1 + @"\1111", false);
                            Directory.Delete(tempFormatFolder1 + @"\1111\10-营业性质证明材料", true);
                        }
                    }
                    else
                    {
                        // Any other attachment goes into 引导文件 as FileName plus "." plus
                        // FileFormat, so two attachments with the same name and format overwrite
                        // each other.
                        System.IO.File.Copy(saveFileStr, tempFormatFolder1 + @"\" + attachment.FileName + "." + attachment.FileFormat, true);
                    }
                }
            }

            //压缩所有文件
            String zipFolder = locationFilePath + "投标文件引导文件压缩";
            if (!Directory.Exists(zipFolder))
            {
                Directory.CreateDirectory(zipFolder);
            }
            // The zip takes a yyyyMMddHHmmss timestamp as its name, with the save path's extension
            // taken from the last "."; a save path ending ".ldjs" gives "<timestamp>.ldjs". The
            // save path is expected to contain a dot.
            int extIdx = generateViewModel.SavePath.LastIndexOf('.');
            String jsbLdFile = zipFolder + @"\" + DateTime.Now.ToString("yyyyMMddHHmmss") + generateViewModel.SavePath.Substring(extIdx);
            try
            {
                ZipHelper.ZipFiles(tempFolder, jsbLdFile, false, true);

                FileInfo fileInfo = new FileInfo(jsbLdFile);
                // 73400320 bytes is 70 × 1024 × 1024. Above that size, every registered folder has
                // its images compressed and the staging folder is zipped once more, with no second
                // size check.
                if (fileInfo.Length > 73400320)
                {
                    foreach (var basePath in refreshBasePath)
                    {
                        FileHelper.CompressImages(basePath);
                    }
                    FileHelper.DeleteFile(jsbLdFile);
                    ZipHelper.ZipFiles(tempFolder, jsbLdFile, false, true);
                }

                // This runs when the locate XML was rewritten in the FIXED-3.0 branch and the
                // project is in normal edit mode. Each 引导文件 subfolder is then copied into a
                // freshly cleared 投标文件格式-1-提交 folder, except one whose name ends with the coded
                // type string.
                if (isFormatFileUpdated && generateViewModel.CurrentProjectInfo.IsNormalEditType)
                {
                    var jsbBakDir = generateViewModel.CurrentProjectInfo.BaseDir + "投标文件格式-1-提交";

                    if (Directory.Exists(jsbBakDir))
                    {
                        Directory.Delete(jsbBakDir, true);
                    }

                    Directory.CreateDirectory(jsbBakDir);

                    foreach (var dir in Directory.EnumerateDirectories(tempFormatFolder1))
                    {
                        if (!dir.EndsWith("433332363443324132443242323633"))
                        {
                            var newPath = Path.Combine(jsbBakDir, System.IO.Path.GetFileName(dir));
                            FileHelper.CopyDirectory(dir, newPath, false);
                        }
                    }
                }

                // The zip replaces any file at the save path, and then the zip, the staging folder
                // and the zip folder are removed. A failure in any of these steps lands in the
                // catch below.
                File.Copy(jsbLdFile, generateViewModel.SavePath, true);
                File.Delete(jsbLdFile);
                Directory.Delete(tempFolder, true);
                Directory.Delete(zipFolder, true);
                {
                    // Despite the variable name this is a SHA-1 of the saved package. It is
                    // appended to genInfo together with the MAC and disk drive lists, each joined
                    // by CRLF.
                    var md5StrTemp = Ciac.EbidFile.Helper.FileHelper.SHA1File(generateViewModel.SavePath);
                    genInfo += string.Format("<li>校验码：{0}，是否加密:false，证书指纹：{1},{2}</li>", md5StrTemp, string.Join("\r\n", HardwareHelper.GetAllMacInfo()), string.Join("\r\n", HardwareHelper.GetAllDiskDriveInfo()));
                }

            }
            catch (Exception ex)
            {
                // A failure while zipping, copying or cleaning up is logged by stack trace and
                // ends the method without the success message. In that case genInfo still holds
                // the locate-file line written earlier.
                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Error("投标文件引导.ldjs文件生成失败！" + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            if (isShowMsg)
            {
                generateViewModel.MessageBoxService.Info("已成功生成扫描文件,并保存文件！");
            }

        }
    }
}
