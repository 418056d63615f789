/*
 * Checks one project's filled-in tender data and builds the encrypted bid package from it.
 * GetCheckAndVerifyFileInfoInfoList copies the template's F_Tender.xml into the project temp
 * folder as F_WordText_Temp.xml and runs the shared validators. It then appends extra date,
 * purchase-type, ratio, attachment and meeting-minutes rows to one result list, and clears isPass
 * on any failure row. If nothing has failed, it calls GenerateFileBegin against a temporary .zb
 * path and runs CheckEbidFile over the result. GenerateFileBegin needs that temp XML to exist, so
 * a check must run first; it stages files under CompressZip, zips them to
 * GenerateViewModel.SavePath and reports hashes through genInfo.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    /// <summary>
    /// 福建招标采购检查业务类
    /// </summary>
    public class CheckAndVerifyFileBuss_RalvaDex : CheckVmBussBase
    {
        // Prefixes of the field codes the bid-file checker's messages name.
        private const string EncryptBSSC = "EncryptBSSC";
        /// <summary>
        /// EncryptBSSC and this constant are passed together to GenEbidFileErrorInfo when the
        /// package verification reports an error.
        /// </summary>
        private const string EncryptZB = "EncryptZB";

        /// <summary>
        /// 压解标书文件列表
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;

        /// <summary>
        /// Maps each file name in the project temp folder to the suffix it gets after the project
        /// code inside Verify: the F_WordText_Temp.xml the check writes from the template's
        /// F_Tender.xml becomes &lt;ProjectCode&gt;F_Tender_T.xml.
        /// </summary>
        public CheckAndVerifyFileBuss_RalvaDex(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // GenerateFileBegin copies every entry of this dictionary into the Verify folder. Only
            // the F_WordText_Temp.xml key also feeds genInfo, so a new entry just adds one more
            // copied file.
            ZipTenderFileListHast = new Dictionary<string, string>();
            ZipTenderFileListHast.Add("F_WordText_Temp.xml", "F_Tender_T.xml");
        }

        /// <summary>
        /// Returns null with isPass false when the base generation step fails. Returns a one-row
        /// failure list when any exception is thrown. Otherwise returns the full list, where isPass
        /// is true only if no row carries FailStr; warning rows never clear it.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            string msg = null;
            try
            {
                // The ModelListVersion attribute is appended to the template folder name:
                // TemplateFileName "TplA" with attribute "V2" gives Template\TplAV2\.
                string fileStyle = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "ModelListVersion");
                // If that folder is missing, the template is unzipped and the folder it is unzipped to
                // is used.
                string templateDir = AppDomain.CurrentDomain.BaseDirectory + @"Template\" + CurrentProjectInfo.TemplateFileName + fileStyle + @"\";
                if (!Directory.Exists(templateDir))
                {
                    // The trailing backslash is added because later paths are built by plain
                    // concatenation, such as templateDir + "F_Tender.xml".
                    templateDir = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, fileStyle) + "\\";
                }
                var projectTempDir = AppDomain.CurrentDomain.BaseDirectory + @"\TempFile\" + CurrentProjectInfo.ProjectID;
                // CreateDirectory does nothing if the folder already exists, so repeated checks
                // reuse the same project temp folder.
                Directory.CreateDirectory(projectTempDir);
                //复制模板文件到临时项目文件
                File.Copy(templateDir + "F_Tender.xml", projectTempDir + "\\F_WordText_Temp.xml", true);
                //验证文件
                var isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                // Runs the shared validation against the copied XML. On failure msg receives the
                // reason through ref and is shown in the warning below.
                bool isPassF = CheckAndVerifyFileManager.GetGenerateFile(ref msg, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, projectTempDir + "\\F_WordText_Temp.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, templateDir);
                if (isPassF == false)
                {
                    MessageBoxService.Warning("检查文件出现异常：" + msg);
                    isPass = false;
                    // Callers get null here, not an empty list, so they must handle both shapes.
                    return null;
                }

                isPass = true;
                CurrentProjectInfo.GetHideOrDiabledTableIds();

                //由于之前申请的内存可能没有释放必须再从硬盘中读取
                var rslist = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                var rslistT = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();

                //是否都通过
                isPass &= rslist.All(x => x.CheckResult != EnvironmentUtil.BaseEnv.BaseEnv.FailStr);
                rslistT.AddRange(rslist);

                #region 填写的文件符合要求--黑白名单验证(20160127)
                // The bill file is looked for in the project temp folder. If it is absent, the
                // whole allow/deny-list check is skipped.
                var billFileFullPath = projectTempDir + @"\F_BillZaobjqd.xml";
                if (File.Exists(billFileFullPath))
                {
                    var billdatalist = BillFileOperator_RalvaDex.PrepareCheckBillFileDataList(CurrentProjectInfo);
                    BillFileZbqdDetailInfo billdetail;
                    BillFileOperator_RalvaDex.GetTenderBillDataFromBillZbqd(billFileFullPath, ref billdatalist, out billdetail);
                    if (billdatalist != null && billdatalist.Count > 0)
                    {
                        // Each bill entry whose IsMatch is the string "0" becomes its own failure
                        // row. Idx continues from the current list length, so three unmatched
                        // entries after ten rows get Idx 11, 12 and 13.
                        foreach (var item in billdatalist.Where(t => t.IsMatch == "0").ToList())
                        {
                            rslistT.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (rslistT.Count + 1).ToString(),
                                CheckContent = "封面信息",
                                CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.FailStr,
                                ErrorInfo = item.Name + "在所填信息配置文件中未找到匹配！",
                                IsVisibilityLocation = Visibility.Hidden
                            });
                            isPass = false;
                        }
                    }
                }
                #endregion

                //评审办法表是否存在
                var firstismatch = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "TendererPartyName").Select(x => x.Value).FirstOrDefault();
                //非0135校验
                if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.356", false) && firstismatch != "0135" && firstismatch != "0139")
                {
                    // Only visible evaluation entries whose FieldCode is "IsAgent" are reported;
                    // their PSBZ values are joined with commas into one message.
                    var PrimaryEvaluateArr = CurrentProjectInfo.PrimaryEvaluateInfoList.Where(x => x.FieldCode == "IsAgent" && x.IsHide == false).ToArray();
                    if (PrimaryEvaluateArr.Length > 0)
                    {
                        var PrimaryEvaluateMsg = "评标办法：" + string.Join(",", PrimaryEvaluateArr.Select(x => x.PSBZ)) + " 下缺少相关模板文件！";
                        // FindIndex returns -1 when no warning exists. Because the test below is >
                        // 0, a first warning at index 0 also falls through to Add. The inserted
                        // row still gets Idx = Count + 1, so Idx follows insertion order, not
                        // position.
                        var PrimaryEvaluateIdx = rslistT.ToList().FindIndex(x => x.CheckResult == FileVerification.EnvironmentUtil.BaseEnv.BaseEnv.WarningStr);
                        if (PrimaryEvaluateIdx > 0)
                        {
                            rslistT.Insert(PrimaryEvaluateIdx, new CheckAndVerifyFileInfo() { CheckContent = "评审办法表", CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.WarningStr, ErrorInfo = PrimaryEvaluateMsg, Idx = (rslistT.Count + 1).ToString(), IsVisibilityLocation = Visibility.Visible, WordFieldName = "EvaluationNameT" });
                        }
                        else
                        {
                            rslistT.Add(new CheckAndVerifyFileInfo() { CheckContent = "评审办法表", CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.WarningStr, ErrorInfo = PrimaryEvaluateMsg, Idx = (rslistT.Count + 1).ToString(), IsVisibilityLocation = Visibility.Visible, WordFieldName = "EvaluationNameT" });
                        }
                    }
                }

                // Each date is the first matching field's value. An empty value gives null, and
                // then its comparisons are skipped. A non-empty value DateTime.Parse cannot read
                // throws, and the outer catch turns that into the single failure row.
                var PurchaseRecordDraftingDate = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "PlatformTime").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();

                var SignUpLastTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "SignUpLastTime").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();

                var SignUpEndTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "SignUpEndTime").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();

                var BidOpeningTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "BidOpeningTime").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();

                var PublicTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "PublicTime").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();


                // Warns when SignUpLastTime is less than four days after PlatformTime. For
                // example, PlatformTime 10:00 on day 1 gives a limit of 10:00 on day 5, so 10:00
                // on day 4 warns and 10:00 on day 5 does not.
                if (PurchaseRecordDraftingDate.HasValue && SignUpLastTime.HasValue && SignUpLastTime.Value < PurchaseRecordDraftingDate.Value.AddDays(4))
                {
                    rslistT.Add(new CheckAndVerifyFileInfo() { CheckContent = "投标截止时间", CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.WarningStr, ErrorInfo = "投标截止时间与采购登记表拟稿时间之间不足4天！", Idx = (rslistT.Count + 1).ToString(), IsVisibilityLocation = Visibility.Visible, WordFieldName = "SignUpLastTime" });
                }

                // Warns when SignUpEndTime is not strictly later than SignUpLastTime; equal times
                // also warn.
                if (SignUpEndTime.HasValue && SignUpLastTime.HasValue && SignUpEndTime.Value <= SignUpLastTime.Value)
                {
                    rslistT.Add(new CheckAndVerifyFileInfo() { CheckContent = "投标截止时间", CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.WarningStr, ErrorInfo = "投标截止时间需大于中标公示发布时间！", Idx = (rslistT.Count + 1).ToString(), IsVisibilityLocation = Visibility.Visible, WordFieldName = "SignUpEndTime" });
                }

                // Warns when BidOpeningTime is not strictly later than SignUpEndTime.
                if (BidOpeningTime.HasValue && SignUpEndTime.HasValue && BidOpeningTime.Value <= SignUpEndTime.Value)
                {
                    rslistT.Add(new CheckAndVerifyFileInfo() { CheckContent = "投标截止时间", CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.WarningStr, ErrorInfo = "中标公示发布时间需大于开标时间！", Idx = (rslistT.Count + 1).ToString(), IsVisibilityLocation = Visibility.Visible, WordFieldName = "BidOpeningTime" });
                }

                if (BidOpeningTime.HasValue && PublicTime.HasValue)
                {
                    // Warns when PublicTime falls less than 14 whole days after BidOpeningTime.
                    // Exactly 14 days later passes.
                    if (PublicTime.Value < BidOpeningTime.Value.AddDays(14))
                    {
                        rslistT.Add(new CheckAndVerifyFileInfo() { CheckContent = "投标截止时间", CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.WarningStr, ErrorInfo = "开标时间需与中标公示发布时间相距14日以上", Idx = (rslistT.Count + 1).ToString(), IsVisibilityLocation = Visibility.Visible, WordFieldName = "PublicTime" });
                    }
                }

                #region 采购方式的校验
                // Fails only when PurchaseType is "B" and TendererPartyName contains "0138". The
                // null-coalescing keeps Contains from throwing on a null value.
                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "PurchaseType" && x.Value == "B"))
                {
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "TendererPartyName" && (x.Value ?? "").Contains("0138")))
                    {
                        rslistT.Add(new CheckAndVerifyFileInfo() { CheckContent = "分散采购管理系统信息修改表", CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.FailStr, ErrorInfo = "采购方式不能为单一来源！", Idx = (rslistT.Count + 1).ToString(), IsVisibilityLocation = Visibility.Visible, WordFieldName = "TendererPartyName" });
                        isPass = false;
                    }

                }

                // Fails when IsGreenEcology and the "0135" marker disagree: "N" without "0135", or
                // any other value with "0135". If no IsGreenEcology field exists, neither branch
                // matches and nothing is added.
                if ((CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "IsGreenEcology" && x.Value == "N") && !CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "TendererPartyName" && (x.Value ?? "").Contains("0135")))
                    || (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "IsGreenEcology" && x.Value != "N") && CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "TendererPartyName" && (x.Value ?? "").Contains("0135"))))
                {
                    rslistT.Add(new CheckAndVerifyFileInfo() { CheckContent = "分散采购管理系统供应商信息修改表", CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.FailStr, ErrorInfo = "完成时间≥5000吨且不为绿色生态类型，绿色生态配置项应确认为“是”", Idx = (rslistT.Count + 1).ToString(), IsVisibilityLocation = Visibility.Visible, WordFieldName = "IsGreenEcology" });
                    isPass = false;
                }

                // This test and the next share the EffectiveNum condition, so one project can
                // receive both failure rows.
                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "EffectiveNum" && x.Value != "三"))
                {
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "TendererPartyName" && (x.Value ?? "").Contains("0135")))
                    {
                        rslistT.Add(new CheckAndVerifyFileInfo() { CheckContent = "价格扣除比例评分表", CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.FailStr, ErrorInfo = "采购方式为“竞争性磋商“或“竞争性谈判“时,投标人或供应商数量不能为“三”或“五”(确定无误可忽略)", Idx = (rslistT.Count + 1).ToString(), IsVisibilityLocation = Visibility.Visible, WordFieldName = "EffectiveNum" });
                        isPass = false;
                    }

                }

                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "EffectiveNum" && x.Value != "三"))
                {
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "SupplierType" && x.Value == "N"))
                    {
                        rslistT.Add(new CheckAndVerifyFileInfo() { CheckContent = "价格扣除比例评分表", CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.FailStr, ErrorInfo = "采购方式为“公开招标“时,公告标题中投标人或供应商数量只能为“一”", Idx = (rslistT.Count + 1).ToString(), IsVisibilityLocation = Visibility.Visible, WordFieldName = "EffectiveNum" });
                        isPass = false;
                    }

                }
                #endregion

                //附件验证
                var attachmentFileFullPath = CurrentProjectInfo.AttachmentDir + CurrentProjectInfo.AttachmentFileInfoList.Where(x => x.FileType == AttachmentType.CPJS_YQ && !string.IsNullOrWhiteSpace(x.FileName)).Select(x => x.RelativePath).FirstOrDefault();
                if (!string.IsNullOrEmpty(attachmentFileFullPath) && File.Exists(attachmentFileFullPath))
                {

                    if (firstismatch == "0136" || firstismatch == "0133")
                    {
                        var isgdgg = false;
                        // A "0136" project reads the ProportionRatio field and a "0133" project
                        // reads JJRatio. rateCode also becomes the row's WordFieldName so the
                        // locate button can find it.
                        var rateCode = firstismatch == "0136" ? "ProportionRatio" : "JJRatio";
                        var ratestr = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == rateCode).Select(x => x.Value).FirstOrDefault();
                        if (!string.IsNullOrEmpty(ratestr))
                        {
                            var rate = ratestr.ToDecimal();
                            var xe = XElement.Load(attachmentFileFullPath);
                            //根据评标办法判断额定工时最小值
                            var XNUMS = xe.XPathSelectElements("//X").Count();
                            var type = "";
                            if (firstismatch == "0136")
                            {
                                // For "0136" the expected rate is 0.2 up to 300 X elements, 0.1
                                // from 301 to 600, and 0.05 above 600. For example, 450 elements
                                // with rate 0.2 gives a warning.
                                if (XNUMS <= 300)
                                {
                                    if (rate != 0.2m)
                                        type = "系统显示该项目评标办法表应采用价格评分法最低价对应附件1，额定工时为3-300工时，折现比率应为0.1.";
                                }
                                else if (XNUMS > 300 && XNUMS <= 600)
                                {
                                    if (rate != 0.1m)
                                        type = "系统显示该项目评标办法表应采用价格评分法最低价对应附件1，额定工时为301-600工时，折现比率应为0.01.";
                                }
                                else if (XNUMS > 600)
                                {
                                    if (rate != 0.05m)
                                        type = "系统显示该项目评标办法表应采用价格评分法最低价对应附件1，额定工时大于600工时，折现比率应为0.05.";
                                }
                            }
                            else
                            {
                                // For "0133" a rate other than 0.1 or 0.05 sets isgdgg and
                                // produces a failure. A valid value that does not fit its band
                                // only warns: 0.1 is required up to 200 X elements and 0.05 above.
                                // For example, 250 elements with rate 0.1 is a warning.
                                if (rate != 0.1m && rate != 0.05m)
                                {
                                    isgdgg = true;
                                    type = "系统显示该项目为固定工价公开的项目，折现比率应该为0.1或0.05.";
                                }
                                else
                                {
                                    if (XNUMS <= 200)
                                    {
                                        if (rate != 0.1m)
                                            type = "系统显示该项目评标办法表为固定工价公开固定工时报价扣费法，额定工时为3-200工时，折现比率应为0.1.";
                                    }
                                    else if (XNUMS > 200)
                                    {
                                        if (rate != 0.05m)
                                            type = "系统显示该项目评标办法表为固定工价公开固定工时报价扣费法，额定工时大于200工时，折现比率应为0.05.";
                                    }
                                }
                            }

                            // type stays empty when the rate fits its band, and then no row is
                            // added.
                            if (!string.IsNullOrEmpty(type))
                            {
                                if (isgdgg)
                                {
                                    isPass = false;
                                }
                                rslistT.Add(new CheckAndVerifyFileInfo() { CheckContent = WordLocationConst.折现比率, WordFieldName = rateCode, CheckResult = isgdgg ? EnvironmentUtil.BaseEnv.BaseEnv.FailStr : EnvironmentUtil.BaseEnv.BaseEnv.WarningStr, ErrorInfo = type, Idx = (rslistT.Count + 1).ToString(), IsVisibilityLocation = Visibility.Visible });
                            }
                        }
                    }


                }

                #region 添加首次任务提交时间
                // When the configuration version comparison with VERSION_1_450 is true, any
                // XYBJYLBJCN attachment is a failure with an empty message and no locate button.
                // GenerateFileBegin copies that attachment only when the same comparison is false.
                if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, OperatorNoConfig.VERSION_1_450, true) == true)
                {
                    if (CurrentProjectInfo.AttachmentFileInfoList != null)
                    {
                        if (CurrentProjectInfo.AttachmentFileInfoList.Where(x => x.FileType == AttachmentType.XYBJYLBJCN).Any())
                        {
                            rslistT.Add(new CheckAndVerifyFileInfo() { CheckContent = "首次生成投标文件采购任务交互文件说明", CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.FailStr, ErrorInfo = "", Idx = (rslistT.Count + 1).ToString(), IsVisibilityLocation = Visibility.Collapsed });
                            isPass = false;
                        }
                    }
                }
                #endregion

                #region 会议纪要联系人身份证校验
                var psghForm = CurrentProjectInfo.ProjectTableList.FirstOrDefault(t => t.Name == InfoCheckConfig.SPECIALIZED_PSGH);
                // Runs only when TendererPartyName contains "0135" and the project has a table
                // named SPECIALIZED_PSGH.
                if (firstismatch != null && firstismatch.Contains("0135") && psghForm != null)
                {
                    var PersonTempList = new List<string>();
                    foreach (ProjectSpecializedRowInfo itemRow in psghForm.TabRows)
                    {
                        // A row with an empty or missing PERSON_IDCARD contributes its
                        // PERSON_NAME. A missing name joins as an empty entry between commas. The
                        // result is only a warning and leaves isPass unchanged.
                        if (string.IsNullOrEmpty(itemRow.TabRows["PERSON_IDCARD"]?.Value))
                        {
                            PersonTempList.Add(itemRow.TabRows["PERSON_NAME"]?.Value);
                        }
                    }
                    if (PersonTempList.Count > 0)
                    {
                        rslistT.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = InfoCheckConfig.SPECIALIZED_PSGH,
                            CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.WarningStr,
                            ErrorInfo = "会议纪要中存在身份证号码为空,姓名为" + string.Join(",", PersonTempList) + "请重新填写",
                            Idx = (rslistT.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = WordLocationConst.会议纪要参会人员表名称
                        });
                    }
                }
                #endregion

                #region 验证EBID文件是否损坏(ebid+zb)
                if (isCheckBuildFile)
                {
                    // The package build and verification run only when no failure row exists yet,
                    // so an earlier failure also skips checking the package.
                    if (!rslistT.Any(t => t.CheckResult == EnvironmentUtil.BaseEnv.BaseEnv.FailStr))
                    {
                        var generateModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);

                        var oldSavePath = generateModel.SavePath;
                        // SavePath on the shared GenerateViewModel is swapped to a unique temp .zb
                        // path so GenerateFileBegin writes there instead of the user's chosen
                        // path, and it is restored below, also when GenerateFileBegin or
                        // FileVerify throws. The temp .zb and Tender.ebid files are then left
                        // behind.
                        generateModel.SavePath = Path.GetTempPath() + Guid.NewGuid() + @".zb";
                        try
                        {
                        var genInfo = "";
                        // The precondition GenerateFileBegin tests is met here, because
                        // F_WordText_Temp.xml was copied earlier in this method. genInfo is
                        // discarded afterwards.
                        GenerateFileBegin(false, ref genInfo);

                        var e = new CheckEbidFile();
                        // CheckEbidFile is given the temporary .zb just written and a fresh
                        // GUID-named temp folder.
                        e.Initialize(generateModel.SavePath, 4, Path.GetTempPath() + Guid.NewGuid());
                        e.FileVerify();
                        // Any non-empty ErrMsg is turned into result rows by GenEbidFileErrorInfo,
                        // and the check fails.
                        if (!string.IsNullOrEmpty(e.ErrMsg))
                        {
                            //添加错误提示
                            GenEbidFileErrorInfo(CurrentProjectInfo, rslistT, e.ErrMsg, new string[] { EncryptBSSC, EncryptZB });
                            isPass = false;
                        }
                        File.Delete(generateModel.SavePath);
                        }
                        finally
                        {
                            generateModel.SavePath = oldSavePath;
                        }
                    }
                }
                #endregion
                //项目标记
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;

                // Locatable names are the comma-split ContainwordFieldName entries plus every
                // BookMark. The list can hold duplicates across the two sources, which Contains
                // tolerates.
                var templateFields = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();

                templateFields.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());

                // This pass sets the final IsVisibilityLocation of every row and overrides the
                // Visible values assigned when rows were added.
                foreach (CheckAndVerifyFileInfo item in rslistT)
                {
                    // 表格
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        // A row with no WordFieldName can never be located, even if it was added
                        // as Visible.
                        item.IsVisibilityLocation = Visibility.Hidden;
                        continue;
                    }

                    // 检查结果和模板中生成的标记匹配的话，可以显示定位按钮
                    if (templateFields.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Visible;
                        continue;
                    }

                    // An unmatched name is replaced in place by the code
                    // Env_RalvaDex.GetLocationFieldCode returns. That replacement is then tested
                    // against the template names; an empty result hides the button.
                    item.WordFieldName = Env_RalvaDex.GetLocationFieldCode(item.WordFieldName);
                    if (!string.IsNullOrEmpty(item.WordFieldName))
                    {
                        if (templateFields.Contains(item.WordFieldName))
                            item.IsVisibilityLocation = Visibility.Visible;
                        else
                            item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                }
                return rslistT;
            }
            catch (Exception ex)
            {
                // Every exception is logged and reduced to one failure row with Idx "1" and the
                // exception message, so rows collected before the error are lost.
                LogHelper.WriteLog("检查文件出现异常：" + ex);
                isPass = false;
                var tempList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                tempList.Add(new CheckAndVerifyFileInfo { Idx = "1", CheckContent = "中小企业规模与价格扣除比例不对应", CheckResult = EnvironmentUtil.BaseEnv.BaseEnv.FailStr, ErrorInfo = ex.Message, IsVisibilityLocation = Visibility.Hidden });
                return tempList;
            }
        }

        /// <summary>
        /// 生成ebid文件
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // All paths and the project come from the shared GenerateViewModel, including
            // SavePath, which the check temporarily points at a temp .zb.
            var generateModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            var msg = "";
            // F_WordText_Temp.xml, which the check writes, marks that a check has run; without it
            // nothing is built, and genInfo stays unchanged.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"\TempFile\" + generateModel.CurrentProjectInfo.ProjectID + @"\" + "F_WordText_Temp.xml"))
            {
                msg = "文件未检查，请先执行文件检查！";
                if (isShowMsg)
                {
                    generateModel.MessageBoxService.Error(msg);
                }
                return;
            }
            // Same project temp folder the check writes to; CompressZip, TenderNew and the package
            // contents are built below it.
            var tenderBaseFileTempDir = AppDomain.CurrentDomain.BaseDirectory + @"\TempFile\" + generateModel.CurrentProjectInfo.ProjectID;
            string compressZipPath = "CompressZip";

            //生成投标人文件加密包
            var zipTenderDir = tenderBaseFileTempDir + @"\" + compressZipPath;
            // Deleting CompressZip recursively removes any staging from a previous run, so the
            // package contains only files copied now.
            if (Directory.Exists(zipTenderDir))
            {
                Directory.Delete(zipTenderDir, true);
            }
            Directory.CreateDirectory(zipTenderDir);

            //创建审计文件夹
            var verifyDir = zipTenderDir + @"\Verify";
            if (Directory.Exists(verifyDir))
            {
                Directory.Delete(verifyDir, true);
            }
            Directory.CreateDirectory(verifyDir);

            //创建投标人签名Hash指纹文件夹
            var hashSignDir = zipTenderDir + @"\HashSign";
            if (Directory.Exists(hashSignDir))
            {
                Directory.Delete(hashSignDir, true);
            }
            Directory.CreateDirectory(hashSignDir);

            //创建图片文件夹
            var picFileDir = zipTenderDir + @"\Picture";
            // Picture and WSCN are deleted here but created only when an attachment needs them, so
            // empty folders are not packed.
            if (Directory.Exists(picFileDir))
            {
                Directory.Delete(picFileDir, true);
            }

            //压解标文档文件列表
            var projectCode = generateModel.CurrentProjectInfo.ProjectCode;
            foreach (var tenderFilePath in ZipTenderFileListHast)
            {
                // The destination name is the project code followed by the mapped suffix: code
                // "P01" gives Verify\P01F_Tender_T.xml. An existing file is overwritten.
                File.Copy(tenderBaseFileTempDir + @"\" + tenderFilePath.Key, verifyDir + @"\" + projectCode + tenderFilePath.Value, true);
                if (tenderFilePath.Key == "F_WordText_Temp.xml")
                {
                    var tenderxmlPath = verifyDir + @"\" + projectCode + tenderFilePath.Value;
                    // The MD5 is taken from the copy in Verify, which is the file that goes into
                    // the package.
                    var mD5 = FileEncryptTool.GetMD5(tenderxmlPath);
                    var xml = XElement.Load(tenderxmlPath);
                    genInfo = string.Format("文件{0}\r文件大小:{1}\r哈希值:{2}\r文件版本:{3}",
                        mD5, XmlHelper.GetXmlAttributeValue(xml, "FileSize"), XmlHelper.GetXmlAttributeValue(xml, "TemplateCode"),
                        XmlHelper.GetXmlAttributeValue(xml, "TransCode"), XmlHelper.GetXmlAttributeValue(xml, "Version"));
                }
            }

            //创建附件文件夹
            var attchmentFileDirKuaipin = zipTenderDir + @"\Reference";
            if (Directory.Exists(attchmentFileDirKuaipin))
            {
                Directory.Delete(attchmentFileDirKuaipin, true);
            }
            Directory.CreateDirectory(attchmentFileDirKuaipin);
            //压缩包文件夹
            var zipPath = generateModel.CurrentProjectInfo.AttachmentDir;
            var attchmentFileDirXinjian = zipTenderDir + @"\WSCN";
            if (Directory.Exists(attchmentFileDirXinjian))
            {
                Directory.Delete(attchmentFileDirXinjian, true);
            }

            //拷贝附件文件到附件文件夹（未勾选的文件不拷贝）
            foreach (var item in generateModel.CurrentProjectInfo.AttachmentFileInfoList.ToList())
            {
                //项目文件路径
                var tempFilePath = zipPath + item.RelativePath;

                // Attachments whose file is missing on disk are skipped without any message.
                if (File.Exists(tempFilePath))
                {
                    if (item.FileType == AttachmentType.其他附件)
                    {
                        if (!Directory.Exists(picFileDir))
                        {
                            Directory.CreateDirectory(picFileDir);
                        }
                        // Other attachments go to Picture under their own name and format, so two
                        // with the same name and format overwrite each other.
                        File.Copy(tempFilePath, picFileDir + @"\" + item.FileName + @"." + item.FileFormat, true);
                    }
                    else if (item.FileType == AttachmentType.CPJS_YQ)
                    {
                        // The CPJS_YQ attachment is stored as <ProjectCode>_LPQR, with no
                        // extension.
                        File.Copy(tempFilePath, attchmentFileDirKuaipin + @"\" + projectCode + @"_LPQR", true);
                    }
                    else if (item.FileType == AttachmentType.XYBJYLBJCN)
                    {
                        // This copy is made only when the version comparison with VERSION_1_450 is
                        // false, which is the opposite of the case where the check reports this
                        // attachment type as a failure.
                        if (!FormatHelper.SortIdxCompare(generateModel.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, OperatorNoConfig.VERSION_1_450, true))
                        {
                            if (!Directory.Exists(attchmentFileDirXinjian))
                            {
                                Directory.CreateDirectory(attchmentFileDirXinjian);
                            }
                            File.Copy(tempFilePath, attchmentFileDirXinjian + @"\" + projectCode + @"_XYBJYLBJCN.ebid", true);
                        }
                    }
                    else
                    {
                        // Every remaining attachment type is copied into HashSign.
                        File.Copy(tempFilePath, hashSignDir + @"\" + item.FileName + "." + item.FileFormat, true);
                    }
                }
            }
            //创建并且拷贝加密包文件
            var zipPackFileDir = tenderBaseFileTempDir + @"\TenderNew";
            if (!Directory.Exists(zipPackFileDir))
            {
                Directory.CreateDirectory(zipPackFileDir);
            }
            var zipPackPathExName = generateModel.SavePath.LastIndexOf('.');
            // The intermediate zip is named by the current time to the second plus SavePath's
            // extension, so "...\a.zb" gives a .zb name in TenderNew. A SavePath with no dot makes
            // Substring throw here, outside the try below.
            zipPackFileDir = zipPackFileDir + @"\" + DateTime.Now.ToString("yyyyMMddHHmmss") + generateModel.SavePath.Substring(zipPackPathExName);
            try
            {
                ZipHelper.ZipFiles(zipTenderDir, zipPackFileDir, false, true);
                // The zip is built in TenderNew first and then copied over SavePath. After that
                // the intermediate zip, CompressZip and TenderNew are removed.
                File.Copy(zipPackFileDir, generateModel.SavePath, true);
                File.Delete(zipPackFileDir);
                Directory.Delete(zipTenderDir, true);
                Directory.Delete(tenderBaseFileTempDir + @"\TenderNew", true);
                //并添加一个文件哈希值
                genInfo += string.Format("\r\r[ValidateHashSign]\r{0}\r{1}\r{2}",
                Ciac.EbidFile.Helper.FileHelper.SHA1File(generateModel.SavePath),
            string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // On failure only the stack trace is logged. genInfo keeps the part built so far,
                // and staging folders may remain for the next run to delete.
                if (isShowMsg)
                {
                    generateModel.MessageBoxService.Info("生成失败：" + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            if (isShowMsg)
            {
                // The success message is shown only to interactive callers; the check calls this
                // with isShowMsg false.
                generateModel.MessageBoxService.Info("生成成功");
            }
        }

    }
}
