/*
 * Checks one bid project before packaging: it regenerates the bid XML from a template, collects
 * validation results, and in the check path builds and verifies a throwaway bid archive.
 * GetCheckAndVerifyFileInfoInfoList copies the template XML into the project's temp tender folder
 * and runs generation and the manager checks. It then adds its own rules for bill data, dates,
 * week settings, download mode, rate coefficients and work items, and finally sets where each
 * result can be located. GenerateFileBegin reads that same temp folder through the shared
 * GenerateViewModel, so the XML copy must exist before it runs. Any exception in the check becomes
 * a single failed entry and isPass false.
 */
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sl;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Ciac.EbidFile;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;

namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    public class CheckAndVerifyFileBuss_Sl : CheckVmBussBase
    {
        /// <summary>
        /// Maps each file name under the temp tender folder to the suffix it gets in the archive,
        /// where the copy is named ProjectCode + value; every entry is copied by GenerateFileBegin.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;

        public CheckAndVerifyFileBuss_Sl(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            this.ZipTenderFileListHast = new Dictionary<string, string>();
            // Key and value are equal, so with ProjectCode "P01" the XML lands in the archive as
            // "P01电子标书模版.xml".
            this.ZipTenderFileListHast.Add("电子标书模版.xml", "电子标书模版.xml");
        }

        /// <summary>
        /// 得到文件检验验证信息列表
        /// </summary>
        /// <param name="currentProjectInfo"></param>
        /// <returns></returns>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            string message = null;
            try
            {
                // The version attribute is appended straight to the template folder name; the
                // folder path ends with a backslash so file names can be joined with a plain "+".
                var newVersion = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "新旧版本");
                var sourcePath = AppDomain.CurrentDomain.BaseDirectory + DataManager.ProjectFileDir + "\\" + CurrentProjectInfo.TemplateFileName + newVersion + "\\";
                // A version-specific template folder is preferred. If that folder is missing, the
                // template is unzipped and the folder it is unzipped to is used.
                if (!Directory.Exists(sourcePath))
                {
                    sourcePath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, newVersion) + "\\";
                }

                //复制xml文件
                var tempTenderDir = AppDomain.CurrentDomain.BaseDirectory + DataManager.TempTenderDir + CurrentProjectInfo.ProjectID;
                Directory.CreateDirectory(tempTenderDir);
                // Overwrite is on, so every check starts from a fresh copy of the template XML and
                // drops any edits left from an earlier run.
                File.Copy(sourcePath + "电子标书模版.xml", tempTenderDir + "\\电子标书模版.xml", true);

                // Kept here and written back near the end of the method so the project leaves a
                // successful check with the flag value it came in with.
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;

                // Returns false on failure and fills message through the ref parameter; the
                // warning shows that text after the fixed prefix.
                var results = CheckAndVerifyFileManager.GetGenerateFile(ref message, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, tempTenderDir + "\\电子标书模版.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, sourcePath);

                if (!results)
                {
                    this.MessageBoxService.Warning("标书生成失败" + message);
                    isPass = false;
                    return null;
                }
                isPass = true;

                //获取隐藏table
                CurrentProjectInfo.GetHideOrDiabledTableIds();

                // Items from the manager are added first, so the manual checks below number their
                // entries after them.
                var checkAndVerifyFileInfoInfoList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);
                var CheckAndVerifyFileInfoInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // All on an empty list is true, so no manager items leaves isPass true; any item
                // whose result is "未通过" turns it false.
                isPass = isPass & checkAndVerifyFileInfoInfoList.All(x => x.CheckResult != "未通过");

                CheckAndVerifyFileInfoInfoList.AddRange(checkAndVerifyFileInfoInfoList);

                var billZbqdPath = tempTenderDir + "\\BillZbqd.xml";
                // The bill comparison only runs when a BillZbqd.xml is present in the temp tender
                // folder; otherwise this step is skipped without adding entries.
                if (File.Exists(billZbqdPath))
                {
                    List<CheckBillFileDataInfo> checkBillFileDataList = BillFileOperator_Sl.PrepareCheckBillFileDataList(CurrentProjectInfo);

                    BillFileZbqdDetailInfo billFileZbqdDetail = null;
                    BillFileOperator_Sl.GetTenderBillDataFromBillZbqd(billZbqdPath, ref checkBillFileDataList, out billFileZbqdDetail);

                    if (checkBillFileDataList != null && checkBillFileDataList.Count > 0)
                    {
                        // Every prepared bill entry with IsMatch equal to "1" adds its own
                        // failure, named after that entry, and clears isPass.
                        foreach (var checkBillFileDataInfo in checkBillFileDataList.Where(x => x.IsMatch == "1").ToList())
                        {
                            // Idx is always the list count plus one at the moment of adding, so
                            // with 3 entries already present this one gets "4".
                            CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                                CheckContent = "清单数据校验",
                                CheckResult = "未通过",
                                ErrorInfo = checkBillFileDataInfo.Name + "工程量清单与标书数据不一致，请重新生成标书！",
                                IsVisibilityLocation = Visibility.Hidden,
                            });
                            isPass = false;
                        }
                    }
                }

                // Each date is taken from the first project field with that name; a missing field
                // or empty value yields null and skips every rule that needs it, while text
                // DateTime.Parse cannot read throws and ends in the catch block.
                var acceptanceDate = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "获取招标文件截止时间").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();
                var openingDate = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "投标时间").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();
                var qualificationEndDate = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "报名截止时间").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();
                var qualificationStartDate = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "报名开始时间").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();
                var bidEndDate = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "投标截止时间").Select(x => !string.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();

                if (acceptanceDate != null && openingDate != null)
                {
                    // The opening time must reach the acceptance deadline plus 4 days; with
                    // acceptance 1 March 09:00 and opening 4 March 09:00, 4 March is before 5
                    // March 09:00, so the entry is added.
                    if (openingDate.Value < acceptanceDate.Value.AddDays(4))
                    {
                        CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                        {
                            CheckContent = "标书格式校验",
                            CheckResult = "未通过",
                            ErrorInfo = "开标时间至少需要比获取招标文件截止时间长一个自然日！",
                            Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "投标时间",
                        });
                    }
                }

                // Fails when the registration end is equal to or earlier than the bid time; being
                // equal already counts as a failure.
                if (qualificationEndDate != null && openingDate != null && qualificationEndDate.Value <= openingDate.Value)
                {
                    CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                    {
                        CheckContent = "标书格式校验",
                        CheckResult = "未通过",
                        ErrorInfo = "报名截止时间需要比投标时间更长！",
                        Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "报名截止时间",
                    });
                }

                // Fails when the registration start is at or before the acceptance deadline; both
                // values come from the lookups above.
                if (qualificationStartDate != null && acceptanceDate != null && qualificationStartDate.Value <= acceptanceDate.Value)
                {
                    CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                    {
                        CheckContent = "标书格式校验",
                        CheckResult = "未通过",
                        ErrorInfo = "报名开始时间需要比获取招标文件开始时间更长！",
                        Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "报名开始时间",
                    });
                }

                if (qualificationStartDate != null && bidEndDate != null)
                {
                    // With registration start 1 March 00:00, a bid end of 14 March fails because
                    // it is before 15 March 00:00, while 15 March passes.
                    if (bidEndDate.Value < qualificationStartDate.Value.AddDays(14))
                    {
                        CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                        {
                            CheckContent = "标书格式校验",
                            CheckResult = "未通过",
                            ErrorInfo = "投标截止时间至少需要比报名截止时间多15个自然日！",
                            Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "投标截止时间",
                        });
                    }
                }

                //招标时间判断
                var weekNumObj = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "周次");
                // The week value is converted with ToInt; an entry is added for any result below
                // 7, and the whole rule is skipped when no "周次" field exists.
                if (weekNumObj != null && weekNumObj.Value.ToInt() < 7)
                {
                    CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                    {
                        CheckContent = "标书格式校验",
                        CheckResult = "未通过",
                        ErrorInfo = "周次错误！一周只能有一次招标",
                        Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "周次",
                    });
                }

                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "工作日" && x.Value == "周六"))
                {
                    // Only when a workday field equal to "周六" exists does this look for "周日"
                    // inside the rate field; a null rate value is treated as an empty string.
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "费率下浮" && (x.Value ?? "").Contains("周日")))
                    {
                        CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                        {
                            CheckContent = "标书格式校验",
                            CheckResult = "未通过",
                            ErrorInfo = "星期设置错误，一周必须以周六为起点",
                            Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "费率下浮",
                        });
                        isPass = false;
                    }
                }

                // 检查下载标书有无问题
                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "下载标书方式" && x.Value == "不需要下载标书") && !CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "费率下浮" && (x.Value ?? "").Contains("建筑智能化"))
                    || CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "下载标书方式" && x.Value != "不需要下载标书") && CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "费率下浮" && (x.Value ?? "").Contains("建筑智能化")))
                {
                    // The condition flags two mismatches, because && binds tighter than ||:
                    // "不需要下载标书" chosen while the rate field lacks "建筑智能化", or another download
                    // mode chosen while it contains it.
                    CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                    {
                        CheckContent = "标书格式校验",
                        CheckResult = "未通过",
                        ErrorInfo = "当前标书不需要下载",
                        Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "下载标书方式",
                    });
                    isPass = false;
                }

                // Any "领取标书时间" value other than "线下下载" combined with a "建筑智能化" rate field adds
                // this failure.
                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "领取标书时间" && x.Value != "线下下载"))
                {
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "费率下浮" && (x.Value ?? "").Contains("建筑智能化")))
                    {
                        CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                        {
                            CheckContent = "标书格式校验",
                            CheckResult = "未通过",
                            ErrorInfo = "当前标书不需要下载",
                            Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "领取标书时间",
                        });
                        isPass = false;
                    }
                }


                // Same time-field test as above but paired with the place field; both rules can
                // fire for one project, giving two entries with the same message.
                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "领取标书时间" && x.Value != "线下下载"))
                {
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "领取标书地点" && x.Value == "不需要下载标书"))
                    {
                        CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                        {
                            CheckContent = "标书格式校验",
                            CheckResult = "未通过",
                            ErrorInfo = "当前标书不需要下载",
                            Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "领取标书时间",
                        });

                        isPass = false;
                    }
                }


                var rateCode = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "费率下浮").Select(x => x.Value).FirstOrDefault();
                // When no list-file attachment exists the relative path is null and the
                // concatenation leaves only AttachmentDir; File.Exists is false for a folder, so
                // the rate check is skipped.
                var qdPath = CurrentProjectInfo.AttachmentDir + CurrentProjectInfo.AttachmentFileInfoList.Where(x => x.FileType == AttachmentType.清单文件 && !string.IsNullOrWhiteSpace(x.FileName)).Select(x => x.RelativePath).FirstOrDefault();
                if (!string.IsNullOrEmpty(qdPath) && File.Exists(qdPath))
                {
                    if (rateCode == "费率采用1.0系数" || rateCode == "费率采用0.95系数" || rateCode == "费率采用0.98系数")
                    {
                        // Maps the selected coefficient to the project field that holds its chosen
                        // reduction, for example "费率采用0.95系数" to "取费下浮列0.95".
                        var otherCode = new
                        {
                            rateCode = rateCode == "费率采用1.0系数" ? "取费下浮列1.00" : (rateCode == "费率采用0.95系数" ? "取费下浮列0.95" : "取费下浮列0.98")
                        };

                        var rateValue = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == otherCode.rateCode).Select(x => x.Value).FirstOrDefault();
                        // A missing or empty reduction value skips the check without adding an
                        // entry.
                        if (!string.IsNullOrEmpty(rateValue))
                        {
                            var rateValDecimal = rateValue.ToDecimal();

                            // The list file is read as XML; the descendant path counts every zbqd
                            // element at any depth as one list item.
                            var xdoc1 = XElement.Load(qdPath);

                            var zbqdCount = xdoc1.XPathSelectElements("//zbqd").Count();

                            var err = "";

                            if (rateCode == "费率采用1.0系数")
                            {
                                // For coefficient 1.0 the expected reduction depends on the item
                                // count: up to 300 items needs 0.2, 301 to 600 needs 0.1, above
                                // 600 needs 0.05; with 450 items and value 0.2 the second branch
                                // sets the error.
                                if ((zbqdCount <= 300 && rateValDecimal != 0.2.ToDecimal()))
                                {
                                    err = "费率设置为1.0的项目必须下浮0.1，最终取费费率验证不通过！";
                                }
                                else if ((zbqdCount > 300 && zbqdCount <= 600 && rateValDecimal != 0.1.ToDecimal()))
                                {
                                    err = "费率设置为1.0的项目必须下浮0.1，最终取费费率验证不通过！";
                                }
                                else if (zbqdCount > 600 && rateValDecimal != 0.05.ToDecimal())
                                {
                                    err = "费率设置为1.0的项目必须下浮0.05，最终取费费率验证不通过！";
                                }
                            }
                            else
                            {
                                // For the 0.95 and 0.98 coefficients up to 200 items needs 0.1 and
                                // more than 200 needs 0.05; with 150 items and value 0.05 the
                                // first branch sets the error.
                                if ((zbqdCount <= 200 && rateValDecimal != 0.1.ToDecimal()))
                                {
                                    err = "工程量清单条目小于200条的项目下浮系数，最终费率下浮系数验证失败！";
                                }
                                else if (zbqdCount > 200 && rateValDecimal != 0.05.ToDecimal())
                                {
                                    err = "工程量清单条目大于200条的项目下浮系数，最终费率下浮系数验证失败！";
                                }
                            }

                            if (!string.IsNullOrEmpty(err))
                            {
                                // The entry is located at the reduction field chosen above, so the
                                // result list can jump to that value.
                                CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                                {
                                    CheckContent = "标书格式校验",
                                    CheckResult = "未通过",
                                    ErrorInfo = err,
                                    Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                                    IsVisibilityLocation = Visibility.Visible,
                                    WordFieldName = otherCode.rateCode,
                                });
                            }
                        }
                    }
                }

                // Null-safe: a project without a rate field skips the work-item rule.
                if (rateCode != null && rateCode.Contains("建筑智能化"))
                {
                    var tab = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == "format_report-workItem");
                    if (tab != null)
                    {
                        List<string> ids = new List<string>();
                        foreach (var list in tab.TabRows)
                        {
                            // A row whose "prepareTime" cell is missing (null through ?.) or empty
                            // counts as unfilled, and its id is collected.
                            if (string.IsNullOrEmpty(list.TabRows["prepareTime"]?.Value))
                            {
                                ids.Add(list.TabRows["id"]?.Value);
                            }
                        }

                        if (ids.Count > 0)
                        {
                            // All unfilled row ids go into one entry joined with commas, such as
                            // "3,7", rather than one entry per row.
                            CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                CheckContent = "format_report-workItem",
                                CheckResult = "未通过",
                                ErrorInfo = "工程准备阶段需要填写工期，问题“" + string.Join(",", ids) + "”",
                                Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Visible,
                                WordFieldName = "达到工程验收标准时间",
                            });
                        }
                    }
                }

                // The same version comparison decides in GenerateFileBegin whether technical
                // deviation attachments are packed; there the attachment is copied only when this
                // test is false.
                if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "4.3.1-002", true))
                {
                    if(CurrentProjectInfo.AttachmentFileInfoList != null)
                    {
                        if (CurrentProjectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.技术偏差表))
                        {
                            CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                CheckContent = "数据检查",
                                CheckResult = "未通过",
                                ErrorInfo = "招标文件要求，有技术偏差时必须提供技术偏差表",
                                Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Collapsed
                            });
                            isPass = false;
                        }
                    }                
                }

                if (isCheckBuildFile)
                {
                    // The test uses the entries in the list, not isPass, so any entry marked "未通过"
                    // added above blocks the archive build even when isPass was not changed for
                    // it.
                    if (!CheckAndVerifyFileInfoInfoList.Any(x => x.CheckResult == "未通过"))
                    {
                        //生成文件

                        var generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);

                        // GetVM returns the shared generate view model, whose CurrentProjectInfo
                        // is what GenerateFileBegin packs, not the CurrentProjectInfo parameter of
                        // this method.
                        var generateViewModelSavePath = generateViewModel.SavePath;
                        // The shared generate view model's save path is swapped for a throwaway
                        // temp file. The caller's path is put back once the check finishes, also
                        // when it throws.
                        generateViewModel.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".bid";
                        try
                        {

                        var temptGenInfo = "";
                        // With isShowMsg false the build shows no message boxes; the generation
                        // text is collected but not used by this check.
                        GenerateFileBegin(false, ref temptGenInfo);

                        var checkEbidFile = new CheckEbidFile();
                        // The archive just written to the temp SavePath is handed to the verifier
                        // together with a fresh temp path built from a new GUID.
                        checkEbidFile.Initialize(generateViewModel.SavePath, 4, Path.GetTempPath() + Guid.NewGuid().ToString());
                        checkEbidFile.FileVerify();

                        // A non-empty ErrMsg after FileVerify means the archive failed
                        // verification; the message is passed on to GenEbidFileErrorInfo together
                        // with the result list.
                        if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                        {
                            GenEbidFileErrorInfo(CurrentProjectInfo, CheckAndVerifyFileInfoInfoList, checkEbidFile.ErrMsg, new string[] { "cPbidFileGenInfo_gridControl", "01AF111C65084957BD7A851EA3E8F6D3" });
                            isPass = false;//文件校验失败
                        }


                        // The temp archive is removed only when the build and verify steps
                        // complete; after an exception the finally still restores SavePath but the
                        // temp file stays.
                        File.Delete(generateViewModel.SavePath);
                        }
                        finally
                        {
                            generateViewModel.SavePath = generateViewModelSavePath;
                        }
                    }
                }
 
                // Written back only on this normal path; the early return and the catch block
                // leave the flag as the intermediate calls set it.
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;

                // Field names that can be located are the comma-separated ContainwordFieldName
                // parts plus every BookMark; for example "a,b" adds "a" and "b".
                var hideWordFieldNames = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                hideWordFieldNames.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());

                // This pass overwrites every IsVisibilityLocation set while adding entries, so
                // those earlier values do not reach the caller.
                foreach (var item in CheckAndVerifyFileInfoInfoList)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else
                    {
                        //对比过时的书签编码 -> 新的书签编码
                        if (hideWordFieldNames.Contains(item.WordFieldName))
                        {
                            item.IsVisibilityLocation = Visibility.Visible;
                        }
                        else
                        {
                            // A name not found directly is replaced by the code from
                            // Env_Sl.GetLocationFieldCode and looked up again; an empty result
                            // hides the locate action.
                            item.WordFieldName = Env_Sl.GetLocationFieldCode(item.WordFieldName);

                            if (!string.IsNullOrEmpty(item.WordFieldName))
                            {
                                if (hideWordFieldNames.Contains(item.WordFieldName))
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
                return CheckAndVerifyFileInfoInfoList;
            }
            catch (Exception ex)
            {
                // Reached for any failure above, such as an unreadable date, a failed file copy or
                // bad XML; the earlier results are dropped and only this entry, always numbered
                // "2", is returned.
                var msg = "标书校验DM" + ex;
                LogHelper.WriteLog(msg);
                isPass = false;
                var CheckAndVerifyFileInfoInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                {
                    Idx = (2).ToString(),
                    CheckContent = "文件校验",
                    CheckResult = "未通过",
                    ErrorInfo = ex.Message,
                    IsVisibilityLocation = Visibility.Hidden,
                });
                return CheckAndVerifyFileInfoInfoList;
            }
        }

        /// <summary>
        /// Builds the bid archive from the current project's temp tender folder and attachments and
        /// writes it to the shared view model's SavePath, putting MD5, project codes, SHA1 and
        /// hardware information into genInfo.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            var resultMmsg = "";
            // Without the XML the check generates no archive is built. The function returns with
            // genInfo left unchanged, and any previous archive at SavePath stays in place.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + DataManager.TempTenderDir + generateViewModel.CurrentProjectInfo.ProjectID + "\\" + "电子标书模版.xml"))
            {
                // The check path calls this with isShowMsg false, so this message is then never
                // shown.
                resultMmsg = "电子标书缺少事务所管理端信息！";
                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Error(resultMmsg);
                }
                return;
            }

            var sourceDirPath = AppDomain.CurrentDomain.BaseDirectory + DataManager.TempTenderDir + generateViewModel.CurrentProjectInfo.ProjectID;
            var tempBuildFileDir = "build";
            // Everything packed goes under a "build" folder that is deleted and recreated first,
            // so files from an earlier run never reach the archive.
            var tempDestDir = sourceDirPath + "\\" + tempBuildFileDir;
            if (Directory.Exists(tempDestDir))
                Directory.Delete(tempDestDir, true);

            Directory.CreateDirectory(tempDestDir);
            //多份压缩文件的目录
            var tenderZipFile = tempDestDir + "\\tenderZipFile";
            if (Directory.Exists(tenderZipFile))
                Directory.Delete(tenderZipFile, true);
            Directory.CreateDirectory(tenderZipFile);

            // CreateDirectory also creates the parent "tenderZipFileDir", so attachments land in
            // its "copy" subfolder.
            var tenderZipFileDir = tempDestDir + "\\tenderZipFileDir" + "\\copy";
            if (Directory.Exists(tenderZipFileDir))
                Directory.Delete(tenderZipFileDir, true);

            Directory.CreateDirectory(tenderZipFileDir);

            var tempDestTechnicalSupport = tempDestDir + "\\bidderTechnicalSupport" + "\\copy";
            if (Directory.Exists(tempDestTechnicalSupport))
                Directory.Delete(tempDestTechnicalSupport, true);

            // ProjectCode is used as a name prefix, which keeps the packed XML and list file names
            // tied to the project.
            var tempParentFolderName = generateViewModel.CurrentProjectInfo.ProjectCode;
            //复制电子标书的文件
            foreach (var item in ZipTenderFileListHast)
            {
                File.Copy(sourceDirPath + "\\" + item.Key, tenderZipFile + "\\" + tempParentFolderName + item.Value, true);

                if (item.Key == "电子标书模版.xml")
                {
                    var copyBidFileValue = tenderZipFile + "\\" + tempParentFolderName + item.Value;

                    // The MD5 is taken from the renamed copy inside the staging folder, which has
                    // the same content as the temp tender XML.
                    var md5Str = FileEncryptTool.GetMD5(copyBidFileValue);
                    var xdoc3 = XElement.Load(copyBidFileValue);
                    // Assigned with "=", so any text the caller passed in is replaced; the later
                    // hash line is appended to it.
                    genInfo = string.Format("电子标书pid:{0}\r\n项目编码:{1}\r\n招标编码:{2}\r\n标段编码:{3}\r\n网上传递码:{4}\r\n", md5Str, XmlHelper.GetXmlAttributeValue(xdoc3, "项目编号"), XmlHelper.GetXmlAttributeValue(xdoc3, "招标编码"), XmlHelper.GetXmlAttributeValue(xdoc3, "标段编码"), XmlHelper.GetXmlAttributeValue(xdoc3, "transferCode"));
                }
            }

            var tenderZipFileDestAttchment = tempDestDir + "\\attachmentZipFile";
            if (Directory.Exists(tenderZipFileDestAttchment))
                Directory.Delete(tenderZipFileDestAttchment, true);
            Directory.CreateDirectory(tenderZipFileDestAttchment);

            var sourceAttachmentDir = generateViewModel.CurrentProjectInfo.AttachmentDir;

            var destTechnicalSupport = tempDestDir + "\\bidderTechnicalSupport";
            if (Directory.Exists(destTechnicalSupport))
                Directory.Delete(destTechnicalSupport, true);

            // ToList takes a snapshot of the attachment list before copying; attachments whose
            // file is missing on disk are skipped.
            foreach (var item in generateViewModel.CurrentProjectInfo.AttachmentFileInfoList.ToList())
            {
                string sourceFilePath = sourceAttachmentDir + item.RelativePath;
                if (File.Exists(sourceFilePath))
                {
                    // Service files are copied under their own FileName and FileFormat into
                    // bidderTechnicalSupport\copy, created on first use.
                    if (item.FileType == Common.AttachmentType.招投标书提供的服务)
                    {
                        if (!Directory.Exists(tempDestTechnicalSupport))
                        {
                            Directory.CreateDirectory(tempDestTechnicalSupport);
                        }
                        File.Copy(sourceFilePath, tempDestTechnicalSupport + "\\" + item.FileName + "." + item.FileFormat, true);
                    }
                    else if (item.FileType == Common.AttachmentType.清单文件)
                    {
                        // The list file is always renamed to ProjectCode + ".qdbz2007"; if several
                        // list attachments exist each overwrites the last.
                        File.Copy(sourceFilePath, tenderZipFileDestAttchment + "\\" + tempParentFolderName + ".qdbz2007", true);
                    }
                    else if (item.FileType == Common.AttachmentType.技术偏差表)
                    {
                        // Technical deviation files are packed only when the version test is
                        // false, with ProjectCode prefixed to the original file name.
                        if (!FormatHelper.SortIdxCompare(generateViewModel.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "4.3.1-002", true))
                        {
                            if (!Directory.Exists(destTechnicalSupport))
                            {
                                Directory.CreateDirectory(destTechnicalSupport);
                            }
                            File.Copy(sourceFilePath, destTechnicalSupport + "\\" + tempParentFolderName + Path.GetFileName(sourceFilePath), true);
                        }
                    }
                    else
                    {
                        // Every other attachment type goes to tenderZipFileDir\copy named
                        // FileName.FileFormat; two attachments with the same name overwrite each
                        // other.
                        File.Copy(sourceFilePath, tenderZipFileDir + "\\" + item.FileName + "." + item.FileFormat, true);
                    }
                }
            }

            // This is the same folder as sourceDirPath; the CallBiddingFile subfolder holds the
            // zip only until it is copied out.
            var destBiduments = AppDomain.CurrentDomain.BaseDirectory + DataManager.TempTenderDir + generateViewModel.CurrentProjectInfo.ProjectID;

            var destCallBiddingFile = destBiduments + "\\CallBiddingFile";
            if (!Directory.Exists(destCallBiddingFile))
            {
                Directory.CreateDirectory(destCallBiddingFile);
            }

            // The extension of SavePath is reused for the zip name; in the check path SavePath
            // ends in ".bid", so the zip becomes a timestamp such as yyyyMMddHHmmss followed by
            // ".bid".
            int storageFileIndex = generateViewModel.SavePath.LastIndexOf('.');

            destCallBiddingFile = destCallBiddingFile + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + generateViewModel.SavePath.Substring(storageFileIndex);

            try
            {
                ZipHelper.ZipFiles(tempDestDir, destCallBiddingFile, false, true);
                // Overwrite is on, so an existing file at SavePath is replaced by the new archive.
                File.Copy(destCallBiddingFile, generateViewModel.SavePath, true);

                File.Delete(destCallBiddingFile);
                Directory.Delete(tempDestDir, true);

                // The whole CallBiddingFile folder is removed, including any other files that were
                // placed in it.
                Directory.Delete(destBiduments + "\\" + "CallBiddingFile", true);

                // This SHA1 covers the final archive at SavePath, unlike the MD5 above, which
                // covers only the XML inside it.
                var pid = Ciac.EbidFile.Helper.FileHelper.SHA1File(generateViewModel.SavePath);

                genInfo += string.Format("pid:{0}\r\nMac:{1}\r\nDisk:{2}\r\n", pid, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));

                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Info("技术标书Epk生成成功");
                }
            }
            catch (Exception ex)
            {
                // Only this zip-and-copy block is guarded; a failure in the earlier copy steps
                // escapes to the caller, and here genInfo may still hold only the first part.
                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Info("生成技术标书出错了。请检查标书是否被打开!" + ex.Message);
                }
                // Only the stack trace is logged, not the message, and with isShowMsg false the
                // error is not shown anywhere else.
                LogHelper.WriteLog(ex.StackTrace);
            }
        }
    }
}
