/*
 * Fills a bidder project's bid XML from its template, checks the project data, and packages the
 * result into an archive. GetCheckAndVerifyFileInfoInfoList copies zbwj.xml into
 * GenLegalFile\<ProjectID> and has CheckAndVerifyFileManager fill and check it. It then appends
 * date-rule and staff-table failures. If nothing has failed, it points the GenerateViewModel's
 * SavePath at a temporary .ebid file, has GenerateFileBegin build the package there, and verifies
 * it with CheckEbidFile. GenerateFileBegin takes the project and save path from that view model,
 * and it needs zbwj.xml to be in the project folder already. Last, each result is shown with a
 * location only when its field name resolves to a Word bookmark.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Welvovio;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Welvovio.VmBuss
{
    /// <summary>
    /// 检查并验证service
    /// </summary>
    public class CheckAndVerifyFileBuss_Welvovio : CheckVmBussBase
    {
        /// <summary>
        /// This maps a source name under the project folder to a suffix appended after the project
        /// code in the package; each names a file the check writes there.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;

        /// <summary>
        /// Seeds the map with one entry, so GenerateFileBegin copies zbwj.xml from the project
        /// folder to TenderFile as &lt;ProjectCode&gt;zbwj.xml.
        /// </summary>
        public CheckAndVerifyFileBuss_Welvovio(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            ZipTenderFileListHast = new Dictionary<string, string>();
            // Every entry here is copied by GenerateFileBegin, so its key must exist in the
            // project folder, or File.Copy throws and packaging stops.
            ZipTenderFileListHast.Add("zbwj.xml", "zbwj.xml");
        }

        /// <summary>
        /// 获取检查和验证必填项的list
        /// </summary>
        /// <param name="CurrentProjectInfo"></param>
        /// <param name="isPass"></param>
        /// <param name="isCheckBuildFile"></param>
        /// <returns></returns>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            // Any exception in the steps below goes to the catch at the end, including a non-empty
            // date value that DateTime.Parse rejects. The catch turns it into a one-item failure
            // list with isPass false.
            try
            {
                //解压投标文件模板
                var packgeName = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "PackageName");
                // The package-specific template folder is tried first. If that folder is missing, the
                // template is unzipped and the folder it is unzipped to is used.
                string templatePath = AppDomain.CurrentDomain.BaseDirectory + @"Config\" + CurrentProjectInfo.TemplateFileName + packgeName + @"template\";
                // Example: TemplateFileName "T" with PackageName "P" first looks for
                // Config\TPtemplate\ under the application base directory.
                if (!Directory.Exists(templatePath))
                {
                    templatePath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, packgeName) + "\\";
                }
                // GenerateFileBegin and the encrypted-file step rebuild this same folder path from
                // ProjectID, so both depend on zbwj.xml being copied here. CreateDirectory does
                // nothing if the folder already exists, and the copy overwrites an older zbwj.xml.
                string generatePath = AppDomain.CurrentDomain.BaseDirectory + @"\GenLegalFile\" + CurrentProjectInfo.ProjectID;
                Directory.CreateDirectory(generatePath);
                //将投标人信息添加到模板中
                File.Copy(templatePath + @"zbwj.xml", generatePath + @"\zbwj.xml", true);
                //添加对应集合代码数据

                bool isUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;// 是否更新word
                // Holds the reason GetGenerateFile reports through ref when filling the copied
                // zbwj.xml fails.
                string errMsg = "";
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref errMsg, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, generatePath + @"\zbwj.xml",
                    CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, templatePath))
                {

                    // On a fill failure the caller gets null rather than a list, and isPass is
                    // false.
                    MessageBoxService.Warning(("必填项生成文件失败：" + errMsg));
                    isPass = false;
                    return null;
                }
                // isPass starts true and is narrowed below by the required-field results and by
                // the encrypted-file check.
                isPass = true;
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                // The required-field results come first, in the manager's order. Each later check
                // gives its new item Idx = current count + 1, so numbering continues from them.
                List<CheckAndVerifyFileInfo> checkAndVerifyResult = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> checkAndVerifyValidateResultNew = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();

                //1.必填表是否生成成功判断
                isPass = isPass && checkAndVerifyResult.All(x => x.CheckResult != "失败");
                // isPass is false if any required-field result is "失败". The later date and staff
                // failures leave isPass as it is; they act only by blocking the encrypted-file
                // step at the Any check further down.
                checkAndVerifyValidateResultNew.AddRange(checkAndVerifyResult);

                //检查工期：
                DateTime? startTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "施工天数_开始时间").Select(x => (DateTime?)(string.IsNullOrEmpty(x.Value) ? null : (DateTime?)DateTime.Parse(x.Value))).FirstOrDefault();
                // Each date is the Value of the first field with that name; a blank value or a
                // missing field gives null, and any rule needing that date is skipped. The end of
                // the construction period is read from "施工天数".
                DateTime? endTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "施工天数").Select(x => (DateTime?)(string.IsNullOrEmpty(x.Value) ? null : (DateTime?)DateTime.Parse(x.Value))).FirstOrDefault();

                DateTime? receivesealStartTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "领取标书" + "_开始时间").Select(x => (DateTime?)(string.IsNullOrEmpty(x.Value) ? null : (DateTime?)DateTime.Parse(x.Value))).FirstOrDefault();

                DateTime? buysealStartTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "购买资格预审文件" + "_开始时间").Select(x => (DateTime?)(string.IsNullOrEmpty(x.Value) ? null : (DateTime?)DateTime.Parse(x.Value))).FirstOrDefault();
                DateTime? buysealEndTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "购买资格预审文件" + "_结束时间").Select(x => (DateTime?)(string.IsNullOrEmpty(x.Value) ? null : (DateTime?)DateTime.Parse(x.Value))).FirstOrDefault();


                // Example: start at day 1 08:00 needs an end of at least day 5 08:00; day 5 07:00
                // fails, and day 5 08:00 passes.
                if (startTime != null && endTime != null)
                {//是否符合合理工期
                    if (endTime.Value < startTime.Value.AddDays(4))
                    {
                        // Idx is taken from the count before the Add, so the new item's Idx equals
                        // its 1-based position in the list.
                        checkAndVerifyValidateResultNew.Add(new CheckAndVerifyFileInfo
                        {
                            CheckContent = "合理工期验证",
                            CheckResult = "失败",
                            ErrorInfo = "不符合合理工期",
                            Idx = (checkAndVerifyValidateResultNew.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "施工天数"
                        });
                    }
                }
                // This fails when the bid-collection start is later than the period end read
                // from "施工天数". Equal times pass.
                if (receivesealStartTime != null && endTime != null && receivesealStartTime.Value > endTime.Value)
                {//领取标书时间是否在开标开始时间之前
                    checkAndVerifyValidateResultNew.Add(new CheckAndVerifyFileInfo
                    {
                        CheckContent = "合理工期验证",
                        CheckResult = "失败",
                        ErrorInfo = "领取标书开始时间晚于开标开始时间",
                        Idx = (checkAndVerifyValidateResultNew.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "领取标书" + "_开始时间"
                    });
                }
                // This fails when the purchase start is later than the bid-collection start, as
                // the message says. The check is skipped if either field is blank or missing.
                if (buysealStartTime != null && receivesealStartTime != null && buysealStartTime.Value > receivesealStartTime.Value)
                {//领取标书时间是否在购买资格预审文件开始时间之前
                    checkAndVerifyValidateResultNew.Add(new CheckAndVerifyFileInfo
                    {
                        CheckContent = "合理工期验证",
                        CheckResult = "失败",
                        ErrorInfo = "购买资格预审文件开始时间晚于领取标书开始时间",
                        Idx = (checkAndVerifyValidateResultNew.Count + 1).ToString(),
                        IsVisibilityLocation = Visibility.Visible,
                        WordFieldName = "购买资格预审文件" + "_开始时间"
                    });
                }

                // Example: purchase start at day 1 09:00 needs an end of at least day 15 09:00;
                // any earlier end fails, and exactly 14 days passes.
                if (buysealStartTime != null && buysealEndTime != null)
                {//购买资格预审文件相隔14天
                    if (buysealEndTime.Value < buysealStartTime.Value.AddDays(14))
                    {
                        checkAndVerifyValidateResultNew.Add(new CheckAndVerifyFileInfo
                        {
                            CheckContent = "合理工期验证",
                            CheckResult = "失败",
                            ErrorInfo = "购买资格预审文件结束时间离开始时间应大于14天",
                            Idx = (checkAndVerifyValidateResultNew.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = "购买资格预审文件" + "_结束时间"
                        });
                    }
                }

                //检查表一是否有安管人员
                if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "1.11.0.0304", false))//大于该版本才追踪测试
                {
                    // isHavero is true only when the field "是否有安管人员" exists with the value "无".
                    bool isHavero = CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "是否有安管人员" && x.Value == "无");
                    // C1002 gives the reference keys, each "pl<TAB>bdmc" from a row. The tab joins
                    // the two columns, so a key matches only when both parts match; for example,
                    // pl "A" with bdmc "B" gives "A\tB".
                    var tableInfo = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "C1002");
                    var plItems = tableInfo.TabRows.Select(x => x.TabRows["pl"].Value + "\t" + x.TabRows["bdmc"].Value).Distinct().ToList();
                    // If either field is missing, FirstOrDefault returns null and reading Value
                    // throws, which the outer catch reports. If a field is present with a null
                    // Value, it reaches the null tests below.
                    var bjbh = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "资格预审申请文件_编号").Value;
                    var bdmc = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "资格预审申请文件_名称").Value;
                    var bjbhAndbdmc = bjbh + "\t" + bdmc;
                    // wherePlBdmc keeps keys that differ from this project's number/name pair.
                    // whereOtherPl keeps keys that are not among the C1002 keys.
                    Func<string, bool> wherePlBdmc = x => x != bjbhAndbdmc;
                    Func<string, bool> whereOtherPl = x => !plItems.Contains(x);
                    var tltableInfototal = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "C1001");
                    // C1001 rows are keyed the same way, but from columns lb and bdmc. A table
                    // with no rows is not checked.
                    if (tltableInfototal.TabRows.Count > 0)
                    {
                        List<string> plItems1 = tltableInfototal.TabRows.Select(x => x.TabRows["lb"].Value + "\t" + x.TabRows["bdmc"].Value).Distinct().ToList();
                        //收集有问题的数据检索
                        if (isHavero)
                        {
                            // When the project has "无" safety staff, every C1001 key missing from
                            // C1002 is a failure, and the failing keys are listed joined by
                            // commas.
                            List<string> errorInfo1 = plItems1.Where(whereOtherPl).ToList();
                            if (errorInfo1.Count > 0)
                            {
                                checkAndVerifyValidateResultNew.Add(new CheckAndVerifyFileInfo
                                {
                                    Idx = (checkAndVerifyValidateResultNew.Count + 1).ToString(),
                                    CheckContent = "查看专管人员表中包含建立不急额种类",
                                    CheckResult = "失败",
                                    ErrorInfo = "存在" + string.Join(",", errorInfo1) + "建立不急额种类在造价人员统计汇总表中检查出安管人员"
                                });
                            }
                        }
                        else if (plItems1.Where(wherePlBdmc).ToList().Count > 0 || bjbh == null || bdmc == null)
                        {
                            // Otherwise every row must match the project. Example: bjbh "X" and
                            // bdmc "Y" pass a row with lb "X" and bdmc "Y", but one row with lb
                            // "Z" fails the table. So does a null bjbh or bdmc.
                            checkAndVerifyValidateResultNew.Add(new CheckAndVerifyFileInfo
                            {
                                Idx = (checkAndVerifyValidateResultNew.Count + 1).ToString(),
                                CheckContent = "查看专管人员表中包含建立不急额种类",
                                CheckResult = "失败",
                                ErrorInfo = "存在建立不急额种类在造价人员统计汇总表中检查出安管人员，或建筑类别和本项目不符合"
                            });
                        }
                    }

                    // C1004 gets the same two rules as C1001, keyed by lb and bdmc, with its own
                    // check text.
                    var tableInfocmcc = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "C1004");
                    if (tableInfocmcc.TabRows.Count > 0)
                    {
                        List<string> plItems2 = tableInfocmcc.TabRows.Select(x => x.TabRows["lb"].Value + "\t" + x.TabRows["bdmc"].Value).Distinct().ToList();
                        if (isHavero)
                        {
                            List<string> errorInfo2 = plItems2.Where(whereOtherPl).ToList();
                            if (errorInfo2.Count > 0)
                            {
                                checkAndVerifyValidateResultNew.Add(new CheckAndVerifyFileInfo
                                {
                                    Idx = (checkAndVerifyValidateResultNew.Count + 1).ToString(),
                                    CheckContent = "查看专管人员表中包含不安管类别",
                                    CheckResult = "失败",
                                    ErrorInfo = "存在" + string.Join(",", errorInfo2) + "建立不急额种类在造价人员统计汇总表中检查出安管人员"
                                });
                            }
                        }
                        else if (plItems2.Where(wherePlBdmc).ToList().Count > 0 || bjbh == null || bdmc == null)
                        {
                            checkAndVerifyValidateResultNew.Add(new CheckAndVerifyFileInfo
                            {
                                Idx = (checkAndVerifyValidateResultNew.Count + 1).ToString(),
                                CheckContent = "查看专管人员表中包含不安管类别",
                                CheckResult = "失败",
                                ErrorInfo = "存在建立不急额种类在企业主要人员历史工程业绩证明材料中检查出安管人员，或建筑类别和本项目不符合"
                            });
                        }
                    }

                }

                //检查加密文件
                if (isCheckBuildFile)
                {
                    // The package is built and verified only when no result so far, including the
                    // date and staff checks, is "失败".
                    if (!checkAndVerifyValidateResultNew.Any(x => x.CheckResult == "失败"))
                    {
                        // This copy of zbwj.xml lasts only for the build; the finally block
                        // deletes it together with the temporary package.
                        string saveTempEbidFileP1Path = AppDomain.CurrentDomain.BaseDirectory + @"\GenLegalFile\" + CurrentProjectInfo.ProjectID + @"\ttfjzbwj.xml";
                        File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"\GenLegalFile\" + CurrentProjectInfo.ProjectID + @"\zbwj.xml", saveTempEbidFileP1Path, true);
                        // GenerateFileBegin reads the project from this view model, not from
                        // CurrentProjectInfo. Both must refer to the same project for the check to
                        // test this project's package.
                        GenerateViewModel generateVm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var saveOldPath = generateVm.SavePath;
                        // SavePath is pointed at a new temporary .ebid file, so the test build
                        // never overwrites the user's chosen path. The finally block puts the old
                        // path back even if the build or check throws.
                        generateVm.SavePath = Path.GetTempPath() + System.Guid.NewGuid().ToString() + ".ebid";
                        try
                        {

                        var errorMsg = "";
                        // isShowMsg false keeps the build silent; it writes the package to the
                        // temporary SavePath, and the summary text it produces goes into errorMsg.
                        GenerateFileBegin(false, ref errorMsg);
                        CheckEbidFile checkEbidFile = new CheckEbidFile();
                        checkEbidFile.Initialize(generateVm.SavePath, 6, Path.GetTempPath() + System.Guid.NewGuid().ToString());
                        checkEbidFile.FileVerify();
                        // A non-empty ErrMsg from the verifier is passed to GenEbidFileErrorInfo
                        // with the result list and a title, and the run fails.
                        if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                        {
                            GenEbidFileErrorInfo(CurrentProjectInfo, checkAndVerifyValidateResultNew, checkEbidFile.ErrMsg, "投标加密文件生成失败");
                            isPass = false;
                        }
                        }
                        finally
                        {
                            // The temporary package is removed before SavePath is reset, because
                            // the path to delete is read from SavePath.
                            File.Delete(generateVm.SavePath);
                            generateVm.SavePath = saveOldPath;
                            File.Delete(saveTempEbidFileP1Path);
                        }
                    }
                }
                //恢复是否更新word值
                CurrentProjectInfo.IsNeedUpdateWord = isUpdateWord;

                //循环处理只有msword域能修改的场地
                List<string> allWordBookMarks = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName))
                    .SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                // The bookmark list joins every comma-split ContainwordFieldName and every
                // BookMark. Overlap between the two parts only adds duplicates, which Contains
                // ignores.
                allWordBookMarks.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // A result gets a visible location only if its field name is a bookmark, either as
                // it stands or after mapping by Env_Welvovio.GetLocationFieldCode.
                foreach (var item in checkAndVerifyValidateResultNew)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else if (allWordBookMarks.Contains(item.WordFieldName))
                    {//是否包含书签中
                        item.IsVisibilityLocation = Visibility.Visible;
                    }
                    else
                    {
                        // The mapped code replaces WordFieldName on the item, so anything that
                        // later locates the field uses the mapped name. An empty mapping hides the
                        // location.
                        item.WordFieldName = Env_Welvovio.GetLocationFieldCode(item.WordFieldName);
                        if (!string.IsNullOrEmpty(item.WordFieldName))
                        {//有msword便签
                            if (allWordBookMarks.Contains(item.WordFieldName))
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
                return checkAndVerifyValidateResultNew;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log. The single failure item carries only the
                // message, and its Idx is text rather than a number.
                LogHelper.WriteLog("生成投标文件出错：" + ex.ToString());
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> errorList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                errorList.Add(
                         new CheckAndVerifyFileInfo
                         {
                             Idx = "生成投标文件出错",
                             CheckContent = "投标文件信息生成过程中是否出现异常",
                             CheckResult = "失败",
                             ErrorInfo = ex.Message,
                             IsVisibilityLocation = Visibility.Hidden
                         }
                        );
                return errorList;
            }
        }

        /// <summary>
        /// 获取信息进行保存
        /// </summary>
        /// <returns></returns>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // The project, save path and message service all come from the GenerateViewModel, not
            // from a parameter.
            GenerateViewModel generateVm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            string errMsg = "";
            // Without zbwj.xml the method returns early, genInfo is left as it was, and the error
            // is shown only when isShowMsg is true.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"\GenLegalFile\" + generateVm.CurrentProjectInfo.ProjectID + @"\" + "zbwj.xml"))
            {
                errMsg = "投标文件不存在！";
                if (isShowMsg)
                {
                    generateVm.MessageBoxService.Error(errMsg);
                }
                return;
            }

            string generateTenderFileDir = AppDomain.CurrentDomain.BaseDirectory + @"\GenLegalFile\" + generateVm.CurrentProjectInfo.ProjectID;
            string packageDirName = "TenderPackage";
            string packageDir = generateTenderFileDir + @"\" + packageDirName;
            // The package folder is rebuilt empty each run, so files from an earlier run never
            // enter the archive.
            if (Directory.Exists(packageDir))
            {
                Directory.Delete(packageDir, true);
            }
            Directory.CreateDirectory(packageDir);
            string tenderFileDir = packageDir + @"\TenderFile";
            if (Directory.Exists(tenderFileDir))
            {
                Directory.Delete(tenderFileDir, true);
            }
            Directory.CreateDirectory(tenderFileDir);
            string attachmentFileDir = packageDir + @"\AttachmentFile";
            if (Directory.Exists(attachmentFileDir))
            {
                Directory.Delete(attachmentFileDir, true);
            }
            Directory.CreateDirectory(attachmentFileDir);
            // zbwjsm is not created here. It is made only when an IndividualQualified attachment
            // is copied, so the archive contains it only then.
            string qualifiedFileDir = packageDir + @"\zbwjsm";
            if (Directory.Exists(qualifiedFileDir))
            {
                Directory.Delete(qualifiedFileDir, true);
            }
            // The project code prefixes each copied file name; for example, code "C01" with suffix
            // "zbwj.xml" gives "C01zbwj.xml".
            string currentDjh = generateVm.CurrentProjectInfo.ProjectCode;


            //循环说的文件，一起打包到zip中
            foreach (var item in ZipTenderFileListHast)
            {
                File.Copy(generateTenderFileDir + @"\" + item.Key, tenderFileDir + @"\" + currentDjh + item.Value, true);
                // For zbwj.xml, genInfo is replaced with the MD5 of the copied file plus four
                // attributes read from its root element.
                if (item.Key == "zbwj.xml")
                {
                    var xmlFilePath = tenderFileDir + @"\" + currentDjh + item.Value;
                    var md5In = FileEncryptTool.GetMD5(xmlFilePath);
                    var zbwjXml = XElement.Load(xmlFilePath);
                    genInfo = string.Format("投标文件生成成功，数字证书{0}上传成功；信息为：数字证书上传通知；数字证书序列号为:{1}；数字证书签发机构:{2}；数字证书主体:{3}；数字证书有效期：{4}",
                        md5In, XmlHelper.GetXmlAttributeValue(zbwjXml, "SerialNumber"),
                        XmlHelper.GetXmlAttributeValue(zbwjXml, "IssueUnit"),
                        XmlHelper.GetXmlAttributeValue(zbwjXml, "IssueTo"),
                        XmlHelper.GetXmlAttributeValue(zbwjXml, "ExpireData"));
                }
            }
            //打包附件信息
            List<AttachmentFileInfo> attachmentFileList = generateVm.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            string attachmentDir = generateVm.CurrentProjectInfo.AttachmentDir;
            // Attachments whose file is missing are skipped without notice. Targets are named
            // FileName.FileFormat, and copies overwrite, so a later attachment with the same name
            // wins.
            foreach (var item in attachmentFileList)
            {
                string tempPaht = attachmentDir + item.RelativePath;
                if (File.Exists(tempPaht))
                {
                    if (item.FileType == AttachmentType.IndividualQualified)
                    {
                        if (!Directory.Exists(qualifiedFileDir))
                        {
                            Directory.CreateDirectory(qualifiedFileDir);
                        }
                        File.Copy(tempPaht, qualifiedFileDir + @"\" + item.FileName + "." + item.FileFormat, true);
                    }
                    else
                    {
                        File.Copy(tempPaht, attachmentFileDir + @"\" + item.FileName + "." + item.FileFormat, true);
                    }
                }

            }

            //需要新增一个zip存放文件夹
            string PackageTenderFileZipDir = generateTenderFileDir + @"\PackageTenderFileZip";
            if (!Directory.Exists(PackageTenderFileZipDir))
            {
                Directory.CreateDirectory(PackageTenderFileZipDir);
            }
            //包装投标文件压缩包
            var saveIndex = generateVm.SavePath.LastIndexOf('.');
            // The archive is named with a timestamp plus SavePath's extension from its last dot,
            // for example ".ebid". This line is outside the try, so a SavePath with no dot makes
            // Substring(-1) throw to the caller.
            PackageTenderFileZipDir = PackageTenderFileZipDir + @"\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + generateVm.SavePath.Substring(saveIndex);
            try
            {
                // The package folder is zipped, the archive is copied over SavePath, and then the
                // temporary archive, the package folder and the archive folder are all removed.
                ZipHelper.ZipFiles(packageDir, PackageTenderFileZipDir, false, true);
                File.Copy(PackageTenderFileZipDir, generateVm.SavePath, true);
                File.Delete(PackageTenderFileZipDir);
                Directory.Delete(packageDir, true);
                Directory.Delete(generateTenderFileDir + @"\PackageTenderFileZip", true);
                // The SHA-1 of the final file fills {0} in two places, and all MAC addresses and
                // disk drive values are each joined by commas.
                var SHA1Hash = FileHelper.SHA1File(generateVm.SavePath);
                genInfo += string.Format("\r\n\r\n投标文件哈希值：{0}\r\n\r\n压缩包摘要的HASH摘要值：{0}，\r\n\r\n计算机MAC：{1}；\r\n\r\n硬盘序列号：{2}。",
                    SHA1Hash, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // On a packaging failure only the stack trace is logged, and a message is shown
                // only when isShowMsg is true. genInfo keeps the MD5 text without the hash part.
                if (isShowMsg)
                {
                    generateVm.MessageBoxService.Info("投标文件生成压缩包失败！错误信息：" + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }

            // The success message also depends on isShowMsg, so the silent build in the check
            // gives no dialog.
            if (isShowMsg)
            {
                generateVm.MessageBoxService.Info("投标文件生成成功！");
            }

        }
    }
}
